/*
 * Controls the player character. Each frame, Update moves it right at the shared
 * Defines.MyProfile.fSpeed and keeps the attack collider and sword effect on animation bones. It
 * also fades the caution sprite, falls back to a queued or default animation when playback ends,
 * and ticks stamina and timed buffs. Input handlers change that shared speed and the animation,
 * and schedule follow-up steps with Invoke and CancelInvoke by method name, so renaming those
 * methods silently breaks the timers. Damage arrives through ApplyDmg, ApplyPerDmg and the trigger
 * and collision handlers, and zero HP calls Die, which sets bLockState and so stops Update's
 * movement and every PlayAni call.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class MyPlayer : MonoBehaviour {

	/// <summary>
	/// When true, ApplyDmg, ApplyPerDmg, Defend and Hit return at once; Awake clears it in builds
	/// without bForcedInput, and super dash sets it until OffNeverDie.
	/// </summary>
	public bool bNeverDie;
	/// <summary>
	/// When true, or when running in the editor, Awake keeps the Inspector stats instead of loading
	/// them from the profile data.
	/// </summary>
	public bool bForcedInput;

	/// <summary>
	/// Written to the shared speed during dash and super dash; fSpeed is the walking speed restored
	/// afterwards.
	/// </summary>
	public float fRunSpeed = 1f;
	
	/// <summary>
	/// Kept as a fraction: Awake turns the profile's percentage into one, e.g. nCritRate 15 gives
	/// 0.15, and bBonusCrit raises that to 0.25.
	/// </summary>
	public float fCriticalRate;

	public float fJumpPower;
	
	public float fSpeed = 3f;
	
	public float fMaxHp = 100f;
	[HideInInspector]
	public float fCurHp;

	public float fDecHp = 2f;
	
	/// <summary>
	/// Cap that AddStamina clamps to; reaching it makes ProcessStamina show the super dash button.
	/// </summary>
	public float fMaxStamina = 100f;

	[HideInInspector]
	public float fCurStamina;

	public float fRegenStamina = 2f;
	public float fConsumeStamina = 5f;
	
	/// <summary>
	/// Effective damage, given to bonus projectiles in AttackOff; the AtkUp buff derives it from
	/// fCurAttackDmg and its expiry restores it.
	/// </summary>
	public float fAttackDmg = 50f;
	public float fCurAttackDmg = 50f;

	/// <summary>
	/// Window after the last swing in which OnSword continues the combo instead of restarting it.
	/// </summary>
	public float fComboLimitTime;
	public float fAttackSpeed;
	
	public float fStmCostPerAttack;

	public float fStmAddPerBlock = 5f;

	/// <summary>
	/// Sum of slider values received since the last frame; Update zeroes it on any frame without a
	/// SlideShield call.
	/// </summary>
	[HideInInspector]
	public float fShieldDelta;

	[HideInInspector]
	public float fSliderValue;

	public float fShotSpeed = 0.3f;

	public PlayManager manager;

	public GameObject arm;
	
	public GameObject shield;
	
	public GameObject attackObj;

	public tk2dSprite caution;

	public bool bRangeShot;
	
	public GameObject projPf;

	public bool bAutoAttack;

	/// <summary>
	/// Set to the LifeSteal buff's value and reset to 0 when that buff expires.
	/// </summary>
	[HideInInspector]
	public float fLifeSteal;

	[HideInInspector]
	public List<Defines.Buff> listBuff = new List<Defines.Buff>();

    #region 슈퍼대쉬 필드
    /// <summary>
    /// Total super dash length; during its last fSDOffWarnTime seconds the sphere blinks and
    /// warning sounds play.
    /// </summary>
    public float fSuperDashDuration;
    public tk2dSprite sdSphere;
    public GameObject superDButton;
	public TweenColor sdButtonTween;
	public GameObject shieldSfx;
	public GameObject atkUpSfx;
	public GameObject lifeStealSfx;
	
	private Color neverDieColor = new Color(1f, 1f, 1f, 0.5f);
	/// <summary>
	/// Time since level load at which the super dash sphere starts blinking.
	/// </summary>
	private float fSDOffTime;
    public float fSDOffWarnTime = 2f;
	/// <summary>
	/// Seconds of blinking so far, fed to PingPong in Update.
	/// </summary>
	private float fSDaccum;
    private bool bSuperDash;
    /// <summary>
    /// Edge flag so the full-stamina sound, button tween and tutorial fire once per fill, not every
    /// frame.
    /// </summary>
    private bool bStaminaFull;
    private bool bAtkUpSfx;
    private Color sphereOriginColor;
    private Color sphereCurColor;
    private Color tweenFrom;
    private Color tweenTo;
    #endregion
	
	#region 평타 변수
	/// <summary>
	/// Update ends the dash once level time passes this.
	/// </summary>
	private float fDashOverTime;
	private float fNextShootTime;
	/// <summary>
	/// A second directional attack within 0.2 s of this time becomes a dash attack.
	/// </summary>
	private float fLastAtkTime;
	private int nComboCount;
	/// <summary>
	/// Set when stamina is driven below zero and cleared by a timer 1.5 s later, so that timer is
	/// scheduled once per drain.
	/// </summary>
	private bool bStaminaConsumed;
	private Vector3 vAtkUpSfx;
    #endregion
	#region 회피기 변수
	/// <summary>
	/// Directional attacks are refused until this time (0.5 s after each one); dash attacks use
	/// fNextDashTime (0.65 s).
	/// </summary>
	private float fNextAttackTime;
	private float fNextDashTime;
	private Vector3 vShield = new Vector3();
    private float fLastShieldY;
    #endregion
	private Quaternion initRotation;
	private Quaternion destRotation;

	private bool bDrawSword;
	private bool bbackSword;
	private float fDrawDuration;

	private string strCurAni;
	/// <summary>
	/// Animation Update falls back to when playback ends; OnStop switches it to "Stop" and
	/// OnStopOff back to the move animation.
	/// </summary>
	private string strDefaultAni = Defines.MyProfile.gStrGlobal.strMove;
	/// <summary>
	/// Animation queued to blend in when the current one ends, instead of the default; null when
	/// nothing is queued.
	/// </summary>
	private string strStackedAni;
	
	private Color cautionColor = Color.white;
	
	private BoneAnimation anim;
	/// <summary>
	/// Set only by Die.
	/// </summary>
	private bool bLockState;
	private bool bDash;
	private bool bStop;
	
	private TargetManager targetManager;

	/// <summary>
	/// Handshake with Update: SlideShield sets it, and Update clears it or, when it is already
	/// false, resets fShieldDelta.
	/// </summary>
	private bool bMove;
	/// <summary>
	/// While true, Update keeps attackObj on the hit bone every frame.
	/// </summary>
	private bool bAttack;
	private bool bAtkAniPlay;
	private bool bJumpAni;
	private bool bBlink;

	/// <summary>
	/// Expired buff carried from the search loop to the removal in ProcessBuff, so listBuff is
	/// never changed while foreach enumerates it.
	/// </summary>
	private Defines.Buff delBuff;

	private Vector3 vOriginShieldScale;

	string strAtk1 = "AttackUp";
	string strAtk2 = "AttackMid";
	string strAtk3 = "AttackLow";
	string strDashAtk1 = "DAttackUp";
	string strDashAtk2 = "DAttackMid";
	string strDashAtk3 = "DAttackLow";
	/// <summary>
	/// Starts at 1 so a jump is refused until the first ground contact brings it to 0.
	/// </summary>
	int nJump = 1;
	
	void Awake () {
		anim = gameObject.GetComponentInChildren<BoneAnimation>();
		targetManager = gameObject.GetComponentInChildren<TargetManager>();
		PlayAni(strDefaultAni);
		// The hitbox stays off until AttackOn or a super dash enables it.
		attackObj.collider2D.enabled = false;
		strStackedAni = null;
		vShield = arm.transform.localPosition;
		fLastShieldY = arm.transform.localPosition.y;
		if(!bForcedInput && !Application.isEditor) {
			bNeverDie = false;
			fCurAttackDmg = Defines.MyProfile.g_data.fAttackDmg;
			fAttackDmg = fCurAttackDmg;
			fMaxHp = Defines.MyProfile.g_data.fMaxHp;
			fCriticalRate = Defines.MyProfile.g_data.nCritRate * 0.01f;
			if(Defines.MyProfile.g_data.bBonusCrit) fCriticalRate += 0.1f;
		}
		
		// Publishes the walking speed to the shared value that Update reads.
		Defines.MyProfile.fSpeed = fSpeed;
		fCurHp = fMaxHp;
		// Stamina starts empty, which keeps the super dash button hidden.
		fCurStamina = 0f;
		superDButton.SetActive(false);
		caution.gameObject.SetActive(false);
		
		// Tween endpoints are saved so ProcessStamina can restore them whenever it restarts the
		// button tween.
		tweenFrom = sdButtonTween.from;
		tweenTo = sdButtonTween.to;
		
		sphereOriginColor = sdSphere.color;
		sphereCurColor = sphereOriginColor;

		// Original shield scale, restored when a BigShield buff expires.
		vOriginShieldScale = shield.transform.localScale;
		
		shieldSfx.SetActive(false);
		lifeStealSfx.SetActive(false);
		atkUpSfx.SetActive(false);
	}
	
	void Start() {
		if(Defines.MyProfile.g_manager) {
			Defines.MyProfile.g_manager.textCurHp.text = fCurHp.ToString();
			Defines.MyProfile.g_manager.textMaxHp.text = "/ " + fMaxHp;
		}
	}

	void Update () {
		// In the warning phase the sphere's alpha ping-pongs between 0 and its original alpha;
		// with an original alpha of 1, one cycle takes about 0.67 s.
		if(bSuperDash && fSDOffTime < Time.timeSinceLevelLoad) {
			sphereCurColor.a = Mathf.PingPong(fSDaccum * 3f, sphereOriginColor.a);
			fSDaccum += Time.deltaTime;
			sdSphere.color = sphereCurColor;
		}
		
		if(bBlink) {
			// Fades between half-transparent and white; one cycle takes 0.5 s.
			anim.SetMeshColor(Color.Lerp(neverDieColor, Color.white, Mathf.PingPong(Time.time * 4f, 1f)));
		}

		// During a tutorial, only the visual blinks above keep running.
		if(Defines.MyProfile.g_manager.bTutorial) {
			return;
		}

		if(bLockState) {
			return;
		}
		// Movement reads the shared Defines.MyProfile.fSpeed, so every speed change elsewhere
		// (dash, stop, defend, death) takes effect here, in units a second.
		Vector3 vMove = Vector3.right * (Defines.MyProfile.fSpeed * Time.deltaTime);
		transform.Translate(vMove);
		
		if(bAttack) {
			Transform hitTransform = anim.GetBoneTransform(Defines.MyProfile.gStrGlobal.strHit);
			attackObj.transform.position = hitTransform.position;
			attackObj.transform.rotation = hitTransform.rotation;
		}
		if(bAtkUpSfx) {
			Transform swordTransform = anim.GetBoneTransform(Defines.MyProfile.gStrGlobal.strSword);
			vAtkUpSfx = swordTransform.position;
			vAtkUpSfx.z = -3f;
			atkUpSfx.transform.position = vAtkUpSfx;
			atkUpSfx.transform.rotation = swordTransform.rotation;
		}

		// Alpha drops by 1 each second, so the caution sprite hides about one second after
		// OnCaution.
		if(caution.gameObject.activeInHierarchy) {
			caution.color = cautionColor;
			cautionColor.a -= 1f * Time.deltaTime;
			if(cautionColor.a < 0.01f) {
				caution.gameObject.SetActive(false);
			}
		}
		
		// When a clip finishes, the swing flags are cleared and either the queued animation is
		// blended in or the default one plays.
		if(!anim.isPlaying) {
			bAtkAniPlay = false;
			bDrawSword = false;
			if(strStackedAni != null) {
				anim.Blend(strStackedAni);
				strStackedAni = null;
			} else {
				PlayAni(strDefaultAni);
			}
		}
		
		//Dash가 계속되는 경우 제거
		if(fDashOverTime < Time.timeSinceLevelLoad && bDash) {
			// Returns early unless a dash is active and the player is not locked.
			OnDashOff();
		}


		ProcessStamina();

		ProcessBuff();
		

		// Detects frames where no SlideShield call arrived.
		if(bMove) {
			bMove = false;
		} else {
			fShieldDelta = 0f;
		}
	}

	/// <summary>
	/// Acts only on transitions, showing the super dash button when stamina reaches the cap and
	/// hiding it when stamina drops below; the energy gauge is refreshed every frame.
	/// </summary>
	void ProcessStamina() {
		if(fCurStamina >= fMaxStamina) {
			if(!bStaminaFull) {
				bStaminaFull = true;
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_stamina_full);
				superDButton.SetActive(true);
				sdButtonTween.enabled = true;
				sdButtonTween.to = tweenTo;
				sdButtonTween.from = tweenFrom;
				sdButtonTween.style = UITweener.Style.PingPong;
				sdButtonTween.duration = 1f;
				sdButtonTween.Play();
				// The stamina tutorial starts only once per profile.
				if(!Defines.MyProfile.g_data.bTuto9) {
					Defines.MyProfile.g_manager.StartTutorial(9);
					Defines.MyProfile.g_data.bTuto9 = true;
				}
			}
		} else if(bStaminaFull) {
			bStaminaFull = false;
			superDButton.SetActive(false);
		}
		manager.UpdateEnergyGauge();
	}

	/// <summary>
	/// Removes at most one expired buff per frame, undoing its effect; other buffs that expired at
	/// the same time go on later frames.
	/// </summary>
	void ProcessBuff() {
		foreach(Defines.Buff buff in listBuff) {
			if(buff.fEndTime < Time.timeSinceLevelLoad) {
				delBuff = buff;
				break;
			}
		}

		if(delBuff != null) {
			switch(delBuff.type) {
			case Defines.BUFF_TYPE.AtkUp:
				bAtkUpSfx = false;
				atkUpSfx.SetActive(false);
				anim.RestoreOriginalBoneColor(Defines.MyProfile.gStrGlobal.strSword);
				fAttackDmg = fCurAttackDmg;
				break;
			case Defines.BUFF_TYPE.BigShield:
				shieldSfx.SetActive(false);
				shield.transform.localScale = vOriginShieldScale;
				break;
			case Defines.BUFF_TYPE.LifeSteal:
				lifeStealSfx.SetActive(false);
				fLifeSteal = 0;
				break;
			}

			listBuff.Remove(delBuff);
			delBuff = null;
		}
	}

	/// <summary>
	/// Picking up a buff type that is already active replaces its end time and value instead of
	/// stacking. For AtkUp, damage comes from the base fCurAttackDmg, so 50 with fValue 1.5 gives
	/// 75 after ToHalfAdjust, however often it is refreshed.
	/// </summary>
	public void GetBuff(Defines.BUFF_TYPE newType, float fDuration, float fValue) {
		Defines.Buff newBuff = null;
		foreach(Defines.Buff buff in listBuff) {
			if(buff.type == newType) {
				newBuff = buff;
			} 
		}

		if(newBuff == null) {
			newBuff = new Defines.Buff();
			listBuff.Add(newBuff);
		}

		newBuff.type = newType;
		newBuff.fEndTime = Time.timeSinceLevelLoad + fDuration;
		newBuff.fValue = fValue;

		string strMsg = null;
		switch(newType) {
		case Defines.BUFF_TYPE.AtkUp:
			bAtkUpSfx = true;
			atkUpSfx.SetActive(true);
			anim.SetBoneColor(Defines.MyProfile.gStrGlobal.strSword, Color.yellow, 0.9f);
			fAttackDmg = Defines.MyProfile.ToHalfAdjust(fCurAttackDmg * fValue);
			strMsg = Localization.Get("MsgAtkUp");
			break;
		case Defines.BUFF_TYPE.BigShield:
			shieldSfx.SetActive(true);
			shield.transform.localScale = Vector3.one;
			strMsg = Localization.Get("MsgBigShield");
			break;
		case Defines.BUFF_TYPE.LifeSteal:
			lifeStealSfx.SetActive(true);
			strMsg = Localization.Get("MsgLifeSteal");
			fLifeSteal = fValue;
			break;
		}
		Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + Vector3.up, strMsg, Defines.NotifierType.Type_upward, Defines.NotifierCate.Cate_Heal);
	}

	/// <summary>
	/// Plays the warning sound twice, 0.4 s apart, and shows the caution sprite at full alpha for
	/// Update to fade.
	/// </summary>
	public void OnCaution() {
		Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_warning);
		caution.gameObject.SetActive(true);
		cautionColor.a = 1f;
		caution.color = cautionColor;
		Invoke("CautionSound", 0.4f);
	}

	private void CautionSound() {
		Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_warning);
	}

	/// <summary>
	/// Clamps stamina to 0..fMaxStamina; going below zero also ends an active dash.
	/// </summary>
	public void AddStamina(float fAmount) {
		fCurStamina += fAmount;
		if(fCurStamina > fMaxStamina) {
			fCurStamina = fMaxStamina;
		} else if(fCurStamina < 0f) {
			fCurStamina = 0f;
			OnDashOff();
			if(!bStaminaConsumed) {
				bStaminaConsumed = true;
				Invoke("OnTimeOverConsumedStamina", 1.5f);
			}
		}
	}

	void OnTimeOverConsumedStamina() {
		bStaminaConsumed = false;
	}
	
	/// <summary>
	/// Damage is a fraction of max HP, e.g. fPer 0.25 with fMaxHp 100 removes 25, and a negative
	/// fraction heals. HP is capped at fMaxHp, and zero HP calls Die and then the manager's Lost.
	/// </summary>
	public void ApplyPerDmg(float fPer, bool bHit) {
		if(bNeverDie) {
			return;
		}
		float fDmg = fMaxHp  * fPer;
		fCurHp -= fDmg;

		Defines.NotifierCate eCate;
		if(fDmg > 0f) {
			eCate = Defines.NotifierCate.Cate_DmgEnemy;
		} else {
			eCate = Defines.NotifierCate.Cate_Heal;
		}

		if(bHit) {
			Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + Vector3.up, fDmg, 
			      Defines.NotifierType.Type_bounceL, eCate);
		}
		
		if(fCurHp <= 0) {
			fCurHp = 0;
			Die(bHit);
			Defines.MyProfile.g_manager.Lost();
		} else if(fCurHp > fMaxHp) {
			fCurHp = fMaxHp;
		}
		
		manager.UpdateHpGauge();
	}
	
	/// <summary>
	/// Non-negative damage is cut by 20% with bBonusDR (30 becomes 24 after ToHalfAdjust), while
	/// negative damage heals up to fMaxHp.
	/// </summary>
	public void ApplyDmg(float fDmg, bool bHit) {
		if(bNeverDie) {
			return;
		}
        Defines.NotifierCate eCate;
		if(fDmg >= 0) {
            eCate = Defines.NotifierCate.Cate_DmgEnemy;
			if(Defines.MyProfile.g_data.bBonusDR) {
				fDmg = Defines.MyProfile.ToHalfAdjust(fDmg * 0.8f);
			}
		} else {
			eCate = Defines.NotifierCate.Cate_Heal;
		}

		fCurHp -= fDmg;
		// Keeps HP whole, e.g. 75.6 becomes 75.
		fCurHp = (int)fCurHp;

		if(bHit) {
			Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + Vector3.up,
			                                   fDmg, Defines.NotifierType.Type_bounceL, eCate);
		}

		if(fCurHp <= 0) {
			fCurHp = 0;
			Die(bHit);
			Defines.MyProfile.g_manager.Lost();
		} else if(fCurHp > fMaxHp) {
			fCurHp = fMaxHp;
		}

		manager.UpdateHpGauge();
	}
	
	/// <summary>
	/// Moves the shield arm by deltaY, clamped to local y between -9.4 and -8.5.
	/// </summary>
	public void MoveShield(float deltaY) {
		vShield.y = arm.transform.localPosition.y + deltaY;
		if(vShield.y > -8.5f) vShield.y = -8.5f;
		else if(vShield.y < -9.4f) vShield.y = -9.4f;
		arm.transform.localPosition = vShield;
	}
	
	/// <summary>
	/// Maps the slider value to arm height and tilt, e.g. 0.9 gives y 1.08 and 24°, 0.6 gives y
	/// 0.68 and 6°, 0.2 gives y 0.36 and -18°, and 0.5 leaves it level.
	/// </summary>
	public void SlideShield(float value) {
		fSliderValue = value;
		vShield.y = 0.2f + 0.8f * value;
		float fRatio = 0f;
		if(value > 0.8f) {
			vShield.y = 1.2f * value;
			fRatio = value * 2f - 1f;
			destRotation = Quaternion.Euler(0f, 0f, 30f * fRatio);
		} else if(value <= 0.8f && value > 0.5f) {
			fRatio = value * 2f - 1;
			destRotation = Quaternion.Euler(0f, 0f, 30f * fRatio);
		} else {
			fRatio = 1f - value * 2f;
			destRotation = Quaternion.Euler(0f, 0f, -30f * fRatio);
		}
		arm.transform.localPosition = vShield;
		arm.transform.rotation = destRotation;
		fShieldDelta += value;
		bMove = true;
	}
	
	/// <summary>
	/// A swipe longer than 0.5 units starts one attack; later swipes are ignored until a finished
	/// clip clears bDrawSword in Update.
	/// </summary>
	public void DrawSword(Vector2 vOrigin, Vector2 vEnd) {
		Vector2 v = vEnd - vOrigin;
		if(!bDrawSword) {
			if(v.magnitude > 0.5f) {       
				bDrawSword = true;
				v.Normalize();
				float angle = Vector2.Angle(Vector2.right, v);
				if(v.y > 0f) angle = -angle;
				PlayAni(strAtk1);
				Invoke("AttackOn", 0.2f);
			}
		}
	}

	/// <summary>
	/// Starts a 0.4 s dash with a 0.65 s cooldown, cancelling any pending AttackOn so the hitbox
	/// follows only this newest swing.
	/// </summary>
	public void OnDashAtkUp() {
		if(fNextDashTime > Time.timeSinceLevelLoad) {
			return;
		}
		bAttack = true;
		fNextDashTime = Time.timeSinceLevelLoad + 0.65f;
		fDashOverTime = Time.timeSinceLevelLoad + 0.4f;
		OnDash ();
		CancelInvoke("AttackOn");
		PlayAni(strDashAtk1);
		Invoke("AttackOn", 0.1f);
		Defines.MyProfile.g_manager.atkWhere = BodyPart.BODY_PART.Head;
	}

	public void OnDashAtkMid() {
		if(fNextDashTime > Time.timeSinceLevelLoad) {
			return;
		}
		bAttack = true;
		fNextDashTime = Time.timeSinceLevelLoad + 0.65f;
		fDashOverTime = Time.timeSinceLevelLoad + 0.4f;
		OnDash ();
		CancelInvoke("AttackOn");
		PlayAni(strDashAtk2);
		Invoke("AttackOn", 0.1f);
		Defines.MyProfile.g_manager.atkWhere = BodyPart.BODY_PART.Body;
	}

	public void OnDashAtkLow() {
		if(fNextDashTime > Time.timeSinceLevelLoad) {
			return;
		}
		bAttack = true;
		fNextDashTime = Time.timeSinceLevelLoad + 0.65f;
		fDashOverTime = Time.timeSinceLevelLoad + 0.4f;
		OnDash ();
		CancelInvoke("AttackOn");
		PlayAni(strDashAtk3);
		Invoke("AttackOn", 0.1f);
		Defines.MyProfile.g_manager.atkWhere = BodyPart.BODY_PART.Leg;
	}

	/// <summary>
	/// A press within 0.2 s of the previous attack becomes a dash attack; otherwise it is refused
	/// while either cooldown runs.
	/// </summary>
	public void OnAtkUp() {
		if(bLockState || bSuperDash) {
			return;
		}
		if(fLastAtkTime + 0.2f > Time.timeSinceLevelLoad) {
			OnDashAtkUp();
			return;
		}
		if(fNextAttackTime > Time.timeSinceLevelLoad || fNextDashTime > Time.timeSinceLevelLoad) {
			return;
		}
		bAttack = true;
		fNextAttackTime = Time.timeSinceLevelLoad + 0.5f;
		fLastAtkTime = Time.timeSinceLevelLoad;

		PlayAni(strAtk1);
		Invoke("AttackOn", 0.1f);
		Defines.MyProfile.g_manager.atkWhere = BodyPart.BODY_PART.Head;
	}
	
	public void OnAtkMid() {
		if(bLockState || bSuperDash) {
			return;
		}
		if(fLastAtkTime + 0.2f > Time.timeSinceLevelLoad) {
			OnDashAtkMid();
			return;
		}
		if(fNextAttackTime > Time.timeSinceLevelLoad || fNextDashTime > Time.timeSinceLevelLoad) {
			return;
		}
		
		bAttack = true;
		fNextAttackTime = Time.timeSinceLevelLoad + 0.5f;
		fLastAtkTime = Time.timeSinceLevelLoad;
		PlayAni(strAtk2);
		Invoke("AttackOn", 0.1f);
		Defines.MyProfile.g_manager.atkWhere = BodyPart.BODY_PART.Body;
	}
	
	public void OnAtkLow() {
		if(bLockState || bSuperDash) {
			return;
		}
		if(fLastAtkTime + 0.2f > Time.timeSinceLevelLoad || fNextDashTime > Time.timeSinceLevelLoad) {
			OnDashAtkLow();
			return;
		}
		if(fNextAttackTime > Time.timeSinceLevelLoad) {
			return;
		}
		
		bAttack = true;
		fNextAttackTime = Time.timeSinceLevelLoad + 0.5f;
		fLastAtkTime = Time.timeSinceLevelLoad;
		
		PlayAni(strAtk3);
		Invoke("AttackOn", 0.1f);
		Defines.MyProfile.g_manager.atkWhere = BodyPart.BODY_PART.Leg;
	}

	/// <summary>
	/// Within fComboLimitTime, count 1 plays strAtk2 and counts above 2 play strAtk3, while other
	/// counts leave the current clip. The count then increments and wraps from 4 to 0; in the air,
	/// the clip is always "AirAttack".
	/// </summary>
	public void OnSword() {
		if(bLockState) {
			return;
		}
		if(bAtkAniPlay) {
			return;
		}
		if(fLastAtkTime + fComboLimitTime > Time.timeSinceLevelLoad) {
			if(nJump > 0) {
				PlayAni("AirAttack");
			} else {
				if(nComboCount == 1)
					PlayAni(strAtk2);
				else if(nComboCount > 2)
					PlayAni(strAtk3);
			}
			nComboCount ++;
			if(nComboCount > 3) {
				nComboCount = 0;
			}
		} else {
			if(nJump > 0) {
				PlayAni("AirAttack");
			} else {
				PlayAni(strAtk1);
			}
			nComboCount = 1;
		}
		fLastAtkTime = Time.timeSinceLevelLoad;
		Invoke("AttackOn", 0.1f);
	}

	/// <summary>
	/// nJump counts ground contacts left less those made, so a jump is only allowed on the ground.
	/// </summary>
	public void OnJump() {
		if(bLockState) {
			return;
		}
		if(nJump > 0) {
			return;
		}
		PlayAni("Jump");
		strStackedAni = "AirUp";
		bJumpAni = true;
		Jump ();
	}

	public void Jump() {
		// Replaces the whole rigidbody velocity, so its horizontal part becomes zero; forward
		// motion comes from Translate in Update.
		rigidbody2D.velocity = Vector2.up * fJumpPower;
	}
	
	/// <summary>
	/// Example with duration 8 and warn time 2: blinking and the first warning start at 6 s, the
	/// second warning at 6.5 s, and the dash ends at 8 s. Invulnerability lasts until 9 s.
	/// Cancelling RecoverSpeed stops a pending Defend recovery from overwriting the run speed.
	/// </summary>
	public void OnSuperDash() {
        if (bLockState)
        {
            return;
        }
		
        bBlink = true;

        float fDuration = fSuperDashDuration - fSDOffWarnTime;
		fSDOffTime = Time.timeSinceLevelLoad + fDuration;
		fSDaccum = 0f;
		
		sdSphere.color = sphereOriginColor;
        Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_shield);
		sdSphere.gameObject.SetActive(true);
		bSuperDash = true;
		fCurStamina = 0f;
		Defines.MyProfile.g_manager.CriticalIn();

		CancelInvoke("RecoverSpeed");

		Defines.MyProfile.fSpeed = fRunSpeed;
		bAttack = true;
		bNeverDie = true;
		
		attackObj.collider2D.enabled = true;
		
		PlayAni("SuperDash");
		Invoke("OffSuperDash", fSuperDashDuration);
		Invoke("OffWarnSound", fDuration);
		Invoke("OffWarnSound", fDuration + 0.5f);
	}

	public void OffWarnSound() {
		Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_shield_warning);
	}

	void OffSuperDash() {
		sdSphere.gameObject.SetActive(false);
		bSuperDash = false;
		Defines.MyProfile.fSpeed = fSpeed;
		bAttack = false;
		attackObj.collider2D.enabled = false;
		PlayAni(Defines.MyProfile.gStrGlobal.strMove);
		
		// Invulnerability outlasts the dash by one second.
		Invoke("OffNeverDie", 1f);
	}
	
	void OffNeverDie() {
		bBlink = false;
		anim.SetMeshColor(Color.white);
		bNeverDie = false;
	}

	public void OnDash() {
		if(bLockState) {
			return;
		}
		// A pending Defend recovery would otherwise reset the speed mid-dash.
		CancelInvoke("RecoverSpeed");
		bDash = true;
		Defines.MyProfile.fSpeed = fRunSpeed;
	}

	public void OnDashOff() {
		if(!bDash || bLockState) {
			return;
		}
		bDash = false;
		Defines.MyProfile.fSpeed = fSpeed;
		// If a swing is still playing, the move clip is queued rather than cutting the swing off.
		if(anim.IsPlaying(strAtk1) || anim.IsPlaying(strAtk2) || anim.IsPlaying(strAtk3)) {
			strStackedAni = Defines.MyProfile.gStrGlobal.strMove;
		} else {
			PlayAni(strDefaultAni);
		}
	}

	public void OnStop() {
		if(bLockState) {
			return;
		}
		// Prevents a pending Defend recovery from restarting movement while stopped.
		CancelInvoke("RecoverSpeed");
		bStop = true;
		bAtkAniPlay = false;
		Defines.MyProfile.fSpeed = 0;
		strDefaultAni = "Stop";
		if(anim.IsPlaying(Defines.MyProfile.gStrGlobal.strMove)) {
			PlayAni(strDefaultAni);
		}
	}

	public void OnStopOff() {
		if(bStop) {
			bStop = false;
			Defines.MyProfile.fSpeed = fSpeed;
			strDefaultAni = Defines.MyProfile.gStrGlobal.strMove;
			if(anim.IsPlaying(strAtk1) || anim.IsPlaying(strAtk2) || anim.IsPlaying(strAtk3)) {
				strStackedAni = strDefaultAni;
			} else {
				PlayAni(strDefaultAni);
			}
		}
	}

	public void OnAttack() {
	}

	/// <summary>
	/// Enables the hitbox for 0.4 s; a new AttackOn restarts that window instead of stacking
	/// AttackOff calls.
	/// </summary>
	void AttackOn() {
		Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_att_player);
        Transform hitTransform = anim.GetBoneTransform(Defines.MyProfile.gStrGlobal.strHit);
        attackObj.transform.position = hitTransform.position;
        attackObj.transform.rotation = hitTransform.rotation;
		attackObj.collider2D.enabled = true;
		CancelInvoke("AttackOff");
		Invoke("AttackOff", 0.4f);
	}
	
	/// <summary>
	/// With bBonusSB, each hitbox shutdown has a 20% chance to fire a projectile carrying
	/// fAttackDmg.
	/// </summary>
	public void AttackOff() {
		bAttack = false;
		attackObj.collider2D.enabled = false;
		if(Defines.MyProfile.g_data.bBonusSB) {
			if(Random.Range(0f, 1f) <= 0.2f) {
				GameObject bulletObj = Instantiate(projPf, attackObj.transform.position, gameObject.transform.rotation) as GameObject;
				Bullet b = bulletObj.GetComponent<Bullet>();
				b.m_fDmg = fAttackDmg;
                b.nLv = 0;
                b.Shoot(Vector3.right);
			}
		}
	}

	/// <summary>
	/// A death by hit plays DieByH and moves the player to the "Bonus" layer; otherwise DieByB
	/// plays unless DieByH is already playing. Both use anim.Play directly, as PlayAni would refuse
	/// once locked.
	/// </summary>
	void Die(bool bHit) {
		arm.SetActive(false);
		
		Defines.MyProfile.fSpeed = 0f;
		if(bHit) {
			anim.Play("DieByH");
			gameObject.layer = LayerMask.NameToLayer("Bonus");
		} else if(!anim.IsPlaying("DieByH")) {
			anim.Play("DieByB");
		}
		
		bLockState = true;
	}

	/// <summary>
	/// Does not restart a clip that is already playing, and does nothing once the player is locked.
	/// </summary>
	void PlayAni(string strName) {
		if(bLockState) {
			return;
		}
		if(!anim.IsPlaying(strName)) {
			strCurAni = strName;
			anim.Play(strName);
		}
	}

	/// <summary>
	/// Halts the player for 0.3 s, then RecoverSpeed restores walking speed unless locked.
	/// </summary>
	public void Defend() {
		if(bNeverDie) {
			return;
		}
		
		if(!bAttack) {
			PlayAni("Defend");
		}
		
		Defines.MyProfile.fSpeed = 0;
		Invoke("RecoverSpeed", 0.3f);
	}

	public void RecoverSpeed() {
		if(!bLockState) {
			if(!bAttack) {
				PlayAni(Defines.MyProfile.gStrGlobal.strMove);
			}
			Defines.MyProfile.fSpeed = fSpeed;
		}
	}

	/// <summary>
	/// With bBonusEvade, 20% of hits are dodged, with a sound and an "EVADE" notice.
	/// </summary>
	bool CheckEvade() {
		if(Defines.MyProfile.g_data.bBonusEvade) {
			if(Random.Range(0f, 1f) < 0.2f) {
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_evade);
                Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position, Localization.Get("EVADE"), Defines.NotifierType.Type_upward,
                    Defines.NotifierCate.Cate_Heal);
				return true;
			}
		}
		return false;
	}
	
	void Hit() {
		if(bNeverDie) {
			return;
		}
		if(anim.IsPlaying(strDefaultAni)) {
			PlayAni(Defines.MyProfile.gStrGlobal.strHit);
		}
		Defines.MyProfile.g_manager.FadeIn(Color.red, 0.15f);
	}

	/// <summary>
	/// Projectiles only make a sound during super dash. An evaded projectile fades out instead of
	/// exploding, and Trap projectiles deal damage without Boom.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag == "Proj") {
			if(bSuperDash) {
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_bullet_boom);
				return;
			}
			Bullet b = other.gameObject.GetComponentInParent<Bullet>();
			if(b != null && b) {
				if(!CheckEvade()) {
					Hit();
					ApplyDmg(b.GetDmg(), true);
					if(b.m_BType != Defines.BULLET_TYPE.Trap) {
						b.Boom();
					}
					Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_unarmed_crash);
				} else {
					other.gameObject.layer = LayerMask.NameToLayer("Broken");
					b.FadeOut();
				}
			}
		} else if (other.tag == "Weapon") {
			//적의 무기를 건드림
			Hit();
			Weapon w = other.gameObject.GetComponent<Weapon>();
			other.gameObject.layer = LayerMask.NameToLayer("Broken");
			if(!CheckEvade()) {
				// Weapon contact damage goes through the manager's DoDmg, not ApplyDmg.
				Defines.MyProfile.g_manager.DoDmg(w.GetDmg());
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_unarmed_crash);
			}
		} else if (other.tag == "Enemy") {
		//몸에 닿음
			Enemy e = other.gameObject.GetComponent<Enemy>();
			BodyPart bp = null;
			// On a body part collider, only the head counts.
			if(e == null) {
				bp = other.gameObject.GetComponent<BodyPart>();
				if(bp.partType != BodyPart.BODY_PART.Head) {
					return;
				}
				e = bp.GetEnemy();
			}
			Hit();
			if(bSuperDash) {
				if(bp) {
					Defines.MyProfile.g_manager.PlayHitSfx(e.bodyPart.transform.position);
				} else {
					Defines.MyProfile.g_manager.PlayHitSfx(e.transform.position);
				}
				Defines.MyProfile.g_manager.CriticalIn();
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_hit_p);
			} else {
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_hit_e);
			}
			// Damage scales with the enemy's remaining health, e.g. collide damage 20 at 50 of 100
			// HP deals 10; the enemy is then dealt its current HP and the player pauses via
			// Defend.
			ApplyDmg(e.GetCollideDmg() * (e.fCurHp / e.fMaxHp), true);
			e.ApplyDmg(e.fCurHp, false, true);
			e.OffCollide();
			Defend();
			if(!Defines.MyProfile.g_data.bTuto5) {
				Defines.MyProfile.g_manager.StartTutorial(5);
				Defines.MyProfile.g_data.bTuto5 = true;
			}
		}
	}

	/// <summary>
	/// Leaving the ground adds to nJump and touching it takes one off (OnCollisionEnter2D), so it is
	/// 0 again on landing, and also after running onto the next ground piece (its Enter comes first).
	/// </summary>
	void OnCollisionExit2D(Collision2D coll) {
		if(coll.collider.tag == "Ground") {
			nJump ++;
		}
	}

	/// <summary>
	/// Same projectile and weapon handling as the trigger path, but without the super dash or Trap
	/// checks; ground contact decrements nJump.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll) {
		if(coll.collider.tag == "Proj") {
			Bullet b = coll.gameObject.GetComponentInParent<Bullet>();
			if(b != null && b) {
				if(!CheckEvade()) {
					Hit();
					ApplyDmg(b.GetDmg(), true);
					b.Boom();
					Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_unarmed_crash);
				} else {
					coll.gameObject.layer = LayerMask.NameToLayer("Broken");
					b.FadeOut();
				}
			}
		} else if (coll.collider.tag == "Weapon") {
			Hit();
			Weapon w = coll.gameObject.GetComponent<Weapon>();
			coll.gameObject.layer = LayerMask.NameToLayer("Broken");
			if(!CheckEvade()) {
				Defines.MyProfile.g_manager.DoDmg(w.GetDmg());
				Defines.MyProfile.gSoundManager.PlaySound(Defines.EFFECT.e_unarmed_crash);
			}
		} else if (coll.collider.tag == "Ground") {
			nJump--;
		}
	}
}
