/*
 * Runs one enemy through its life: Awake builds an HP slider and a level label under the HpPanel
 * UI object and then calls Die, so the enemy stays inactive until Init places it, sets its level
 * and chooses a random attack height. Each frame Update drives ProcessAttack, a per-type state
 * machine that moves through Idle, Aim, Attack and Over by polling whether the current clip has
 * finished. Update also runs the hit shake, keeps the UI over the enemy, and deactivates the enemy
 * once it is more than 13 units from the camera horizontally. Damage arrives from sword and
 * projectile triggers through the ApplyDmg overloads. These lower fCurHp, update the slider and,
 * on death, play the die clip, turn off colliders and spawn gold. Awake must run before SetLv,
 * because SetLv writes to the label that Awake creates.
 */
using UnityEngine;
using System;
using System.Text;			// For building the level text;
using SmoothMoves;

public class Enemy : MonoBehaviour {
	/// <summary>
	/// Melee types and RangeFly start attacking once player x plus this range exceeds the enemy's
	/// own x.
	/// </summary>
	public float fAttackRange = 1.0f;
	/// <summary>
	/// Seconds added to Time.timeSinceLevelLoad after each shot by RangeNormal and RangeFly.
	/// </summary>
	public float fShootDelay = 2.0f;
	public float fRewardHp;
	/// <summary>
	/// Set by SetLv to fBaseHp + level * fLvHp; for example base 100, per-level 20 and level 3 give
	/// 160.
	/// </summary>
	[HideInInspector] public float fMaxHp;
	public float fBaseHp;
	public float fLvHp;
	[HideInInspector] public float fCurHp;
	public float fBaseDmg;
	public float flvDmg;
	/// <summary>
	/// Set by SetLv to fBaseDmg + level * flvDmg.
	/// </summary>
	public float fDamage;
	/// <summary>
	/// Base of GetCollideDmg, which adds level * flvCDmg.
	/// </summary>
	public float fCollDamage;
	public float flvCDmg;
	/// <summary>
	/// Init applies this as a leftward velocity (-fSpeed on x) for MeleeDash and the flying types.
	/// </summary>
	public float fSpeed;
	public int nBaseGold;
	public int nLvGold;
	/// <summary>
	/// Armor mode for ChangeBodyPart: 0 turns swapping off, 1 armors one random part of three, 2
	/// armors two of three.
	/// </summary>
	public int nArmorPart;

	/// <summary>
	/// While the shake timer is below this many seconds, UpdateShake shows flashShader instead of
	/// the original shader.
	/// </summary>
	public float flashDuration = 0.1f;
	
	private Vector3 vWeaponPos = new Vector3();
	/// <summary>
	/// Offset from the enemy position at which damage numbers are shown.
	/// </summary>
	private Vector3 vDmgPos = new Vector3(1, 0 ,0); 
	/// <summary>
	/// Local scale forced on the HP bar every frame it is shown.
	/// </summary>
	private Vector3 vScale = new Vector3(0.5f,0.5f);
	
	/// <summary>
	/// Gates ProcessAttack. It is cleared on death, by Die, and when the player passes to the right
	/// of a melee enemy; only Init sets it again.
	/// </summary>
	private bool bAttackable = true;
	
	public enum ATTACK_STAGE{Idle, Aim, Attack, Over};
	
	public Defines.MON_TYPE monType;
	public GameObject weapon;
	public GameObject arrow;
	public GameObject weakPoint;			// Add WeakPoint
	public float fSwingSpeed;
	public bool bShowHp;
	public Shader flashShader;
	private Shader originalShader;
	public BodyPart headPart;
	public BodyPart bodyPart;
	public BodyPart underPart;
	public BodyPart shieldPart;
	/// <summary>
	/// Level time after which the next shot is allowed; it starts at 0, so the first shot is not
	/// delayed.
	/// </summary>
	private float fTimeToShoot = 0;
	/// <summary>
	/// Reused builder for the "Lv.N" label text; SetLv clears it before each rebuild.
	/// </summary>
	StringBuilder strLv = new StringBuilder(7);
	
	/// <summary>
	/// Created in Awake as a child of HpPanel; its value is fCurHp / fMaxHp.
	/// </summary>
	private UISlider Hpbar;									// Instaed of showing health bar above enemy. We use this!
	/// <summary>
	/// Scratch world position reused by Update to place both the bar and the level label.
	/// </summary>
	[HideInInspector] public Vector3 m_barPos;
	
	private Vector3 vShootPos;
	private Vector3 vShootDir;
	
	private Quaternion initRotation;
	private Quaternion destRotation1;
	private Quaternion destRotation2;
	private float fSwingDuration;
	
	private ATTACK_STAGE attackStage;
	/// <summary>
	/// Remembers whether the last bone clip started was hit or die, so Update can tell when a hit
	/// clip has ended.
	/// </summary>
	private string strLastAni = string.Empty;
	
	// Shake
	private float m_fShakeDuration;
	private float m_fShakeAccum;
	
	// Animation
	private BoneAnimation anim;
	/// <summary>
	/// 2D sprite animator used by enemies without a BoneAnimation; its completion events go to
	/// AnimationCompletedDelegate.
	/// </summary>
	private tk2dSpriteAnimator anim2d;
	[HideInInspector] public int nAtkWhere;				// -1 = Melee, 0 = Head, 1 = Belt, 2 = Under
	/// <summary>
	/// Name of the aim or attack clip now playing; ProcessAttack polls IsPlaying on it to detect
	/// the end of each stage.
	/// </summary>
	private string strAtkWhere;
	/// <summary>
	/// While true, ProcessAttack snaps the weapon each frame to the bone named by strHit.
	/// </summary>
	[HideInInspector] public bool bWeaponGrab = true;

	public Defines.SoundObj hitSound; 
	
	private UILabel lvText;
	private int nLv;
	
	/// <summary>
	/// Level time before which further sword hits are ignored.
	/// </summary>
	private float fSwordOffTime;
	
	void Awake()
	{
		// Placeholder value only; SetLv in Init overwrites both fMaxHp and fCurHp.
		fCurHp = fMaxHp;		// default
		m_fShakeDuration = 0;
		m_fShakeAccum = 0;
		// Kept so UpdateShake can switch back after the flash shader.
		originalShader = renderer.material.shader;
		anim = gameObject.GetComponent<BoneAnimation>();
		anim2d = gameObject.GetComponent<tk2dSpriteAnimator>();
		// Lets the 2D animator report finished hit and die clips, since nothing polls it the way
		// ProcessAttack polls the bone animation.
		if(anim2d)
			anim2d.AnimationCompleted = AnimationCompletedDelegate;
		
		// Parent for the bar and label, so they render in the UI rather than in the game world.
		GameObject HpPanel = GameObject.Find("HpPanel");
		
		// Slider Bar UI
		if(Hpbar == null)
		{
			UnityEngine.Object prefab = Resources.Load("Prefabs/UI/HpBar", typeof(GameObject));
			GameObject gObj = NGUITools.AddChild(HpPanel, (GameObject)prefab);
			Hpbar = gObj.GetComponent<UISlider>();
		}
		// Initial bar position; Update overwrites x and y each frame while bShowHp is set.
		m_barPos = new Vector3(gameObject.transform.position.x - 0.3f, gameObject.transform.position.y-0.5f, -1.2f);
		
		if(lvText == null)
		{
			UnityEngine.Object prefab = Resources.Load("Prefabs/UI/LvText", typeof(GameObject));
			GameObject gObj = NGUITools.AddChild(HpPanel, (GameObject)prefab);
			lvText = gObj.GetComponent<UILabel>();
		}
		
		// Leaves the enemy, its bar, label and weapon inactive until Init.
		Die();
	}
	
	public void Init(Vector3 vPos, int nLvInput)
	{
		this.gameObject.SetActive(true);
		this.gameObject.transform.position = vPos;
		
		// Resets the state that death, Die or the player passing behind left set.
		bAttackable = true;
		bWeaponGrab = true;
		attackStage = ATTACK_STAGE.Idle;
		
		// Runs before the rest of setup so HP and damage match the new level before any hit can
		// land.
		SetLv(nLvInput);
			
		// Re-enables the part colliders that OffCollide turned off on the previous death.
		if(headPart)
			headPart.gameObject.collider2D.enabled = true;
		if(bodyPart)
			bodyPart.gameObject.collider2D.enabled = true;
		if(underPart)
			underPart.gameObject.collider2D.enabled = true;
		if(shieldPart)
			shieldPart.gameObject.collider2D.enabled = true;
			
		
		if(Hpbar)		// Set Health Bar
		{
			Hpbar.gameObject.SetActive(true);
			Hpbar.value = 1.0f;
		}
		if(lvText)
		{
			lvText.gameObject.SetActive(true);
		}
	
		if(weapon)
		{
			weapon.GetComponent<Weapon>().Init();
		}
		
		if(weakPoint)
			weakPoint.SetActive(true);
		
		// Reseeds the generator with a value drawn from the generator itself, then draws the
		// attack height.
		UnityEngine.Random.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
		// The integer Range excludes its upper bound, so nAtkWhere is 0, 1 or 2.
		nAtkWhere = UnityEngine.Random.Range(0, 3);
		if(monType == Defines.MON_TYPE.MeleeDash)
		{
			// Dash enemies skip aiming: they enter the Attack stage at once and charge left.
			ReadyToAttack();
			gameObject.rigidbody2D.velocity = Vector2.right * -fSpeed;
		}
		else if(monType == Defines.MON_TYPE.RangeNormal)
		{
			// Ranged enemies aim low only for height 2; heights 0 and 1 both aim high.
			if(nAtkWhere == 2)
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimLow;
			else
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimHigh;
		}
		else if(monType == Defines.MON_TYPE.MeleeFly || monType == Defines.MON_TYPE.RangeFly)
		{
			if(anim2d)
				anim2d.Play(Defines.MyProfile.gStrGlobal.strMove);
			// The body collider is turned back on here because a previous death turned it off.
			gameObject.collider2D.enabled = true;
			gameObject.rigidbody2D.velocity = Vector2.right * -fSpeed;
		}
		else
		{
			// group "Melee" is 0 but group "Range" can't reach group "Under"
			if(monType == Defines.MON_TYPE.MeleeNormal && nAtkWhere == 2)
				nAtkWhere = 1;
				
			// Maps the height to a clip: 0 high, 1 mid, anything else low.
			if(nAtkWhere == 0)
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimHigh;
			else if(nAtkWhere == 1)
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimMid;
			else
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimLow;
				
			// Shield soldiers begin in their attack pose; every other bone-animated type walks.
			if(anim)
			{
				// Shield Soldier.
				if(monType == Defines.MON_TYPE.ShieldFix)
				{
					ReadyToAttack();
				}
				else
				{
					anim.Play(Defines.MyProfile.gStrGlobal.strMove);
				}
			}
		}
		
		ChangeBodyPart();
	}
	
	public void ChangeBodyPart()
	{
		// Only bone-animated enemies with an armor mode get texture swaps.
		if(nArmorPart == 0 || anim == null)
			return;
			
		// The value 0 to 2 is cast to BodyPart.BODY_PART; only its Head, Body and Leg cases set
		// flags, and any other value keeps the flags from last time.
		int nRand = UnityEngine.Random.Range(0, 3);		// 0 = normal, 1 = special
		// Previous flags are saved so that only parts whose armor actually changed get swapped or
		// restored.
		headPart.bLastArmor = headPart.bArmor;
		bodyPart.bLastArmor = bodyPart.bArmor;
		underPart.bLastArmor = underPart.bArmor;
		if(nArmorPart == 1)
		{
			switch((BodyPart.BODY_PART)nRand)
			{
			case BodyPart.BODY_PART.Head:
				headPart.bArmor = true;
				bodyPart.bArmor = false;
				underPart.bArmor = false;
				break;
			case BodyPart.BODY_PART.Body:
				headPart.bArmor = false;
				bodyPart.bArmor = true;
				underPart.bArmor = false;
				break;
			case BodyPart.BODY_PART.Leg:
				headPart.bArmor = false;
				bodyPart.bArmor = false;
				underPart.bArmor = true;
				break;
			}
		}
		else if(nArmorPart == 2)
		{
			// Mode 2 is the inverse of mode 1: the chosen part is the only unarmored one.
			switch((BodyPart.BODY_PART)nRand)
			{
			case BodyPart.BODY_PART.Head:
				headPart.bArmor = false;
				bodyPart.bArmor = true;
				underPart.bArmor = true;
				break;
			case BodyPart.BODY_PART.Body:
				headPart.bArmor = true;
				bodyPart.bArmor = false;
				underPart.bArmor = true;
				break;
			case BodyPart.BODY_PART.Leg:
				headPart.bArmor = true;
				bodyPart.bArmor = true;
				underPart.bArmor = false;
				break;
			}
		}
		
		// The type picks the source name passed to SwapBoneTexture; types not listed pass an empty
		// string.
		string strRet = string.Empty;
		switch(monType)
		{
		case Defines.MON_TYPE.MeleeNormal:
		case Defines.MON_TYPE.ShieldFix:
		case Defines.MON_TYPE.ShieldMove:
			strRet =  Defines.MyProfile.gStrGlobal.strMeleeNormal;
			break;
		case Defines.MON_TYPE.MeleePower:
			strRet =  Defines.MyProfile.gStrGlobal.strMeleePower;
			break;
		case Defines.MON_TYPE.MeleeDash:
			strRet = Defines.MyProfile.gStrGlobal.strMeleeDash;
			break;
		case Defines.MON_TYPE.RangeNormal:
			strRet = Defines.MyProfile.gStrGlobal.strRangeNormal;
			break;
		}
		
		
		// Check for Head part
		if(headPart.bLastArmor != headPart.bArmor)
		{
			if(headPart.bArmor)
			{
				anim.SwapBoneTexture(Defines.MyProfile.gStrGlobal.strHeadBone,  strRet, 
					Defines.MyProfile.gStrGlobal.strHead, strRet, Defines.MyProfile.gStrGlobal.strArmorHead);
			}
			else
			{
				anim.RestoreBoneTexture(Defines.MyProfile.gStrGlobal.strHeadBone);
			}
		}
		// Check for Body part
		if(bodyPart.bLastArmor != bodyPart.bArmor)
		{
			if(bodyPart.bArmor)
			{
				anim.SwapBoneTexture(Defines.MyProfile.gStrGlobal.strBodyBone,  strRet, 
					Defines.MyProfile.gStrGlobal.strBody, strRet, Defines.MyProfile.gStrGlobal.strArmorBody);
			}
			else
			{
				anim.RestoreBoneTexture(Defines.MyProfile.gStrGlobal.strBodyBone);
			}
		}
		// Check for Under part
		if(underPart.bLastArmor != underPart.bArmor)
		{
			if(underPart.bArmor)
			{
				anim.SwapBoneTexture(Defines.MyProfile.gStrGlobal.strUnderBone, strRet, 
					Defines.MyProfile.gStrGlobal.strUnder, strRet, Defines.MyProfile.gStrGlobal.strArmorUnder);
				anim.SwapBoneTexture(Defines.MyProfile.gStrGlobal.strRLegBone, strRet, 
					Defines.MyProfile.gStrGlobal.strRLeg, strRet, Defines.MyProfile.gStrGlobal.strArmorRLeg);
				anim.SwapBoneTexture(Defines.MyProfile.gStrGlobal.strLLegBone, strRet, 
					Defines.MyProfile.gStrGlobal.strLLeg, strRet, Defines.MyProfile.gStrGlobal.strArmorLLeg);
			}
			else
			{
				anim.RestoreBoneTexture(Defines.MyProfile.gStrGlobal.strUnderBone);
				anim.RestoreBoneTexture(Defines.MyProfile.gStrGlobal.strRLegBone);
				anim.RestoreBoneTexture(Defines.MyProfile.gStrGlobal.strLLegBone);
			}
				
		}
			
	}
	
	
	public void ChangeColor()
	{
	}
	
	public int GetGold()
	{
		// For example, level 3 with nLvGold 5 and nBaseGold 10 gives 25.
		return nLv * nLvGold + nBaseGold;
	}
	
	/// <summary>
	/// Needs lvText, which Awake creates. Level 2 with fBaseDmg 10 and flvDmg 4 sets fDamage to 18,
	/// refills HP and shows "Lv.2".
	/// </summary>
	public void SetLv(int nLvInput)
	{
		nLv = nLvInput;
		
		fDamage = fBaseDmg + nLv * flvDmg;
		fMaxHp = fBaseHp + nLv * (fLvHp);
		fCurHp = fMaxHp;
		
		strLv.Remove(0, strLv.Length);
		strLv.Append("Lv.");
		strLv.Append(nLv);
		lvText.text = strLv.ToString();
		
	}
	
	void Update()
	{
		
		// Nothing moves, attacks or repositions while the tutorial is running.
		if(Defines.MyProfile.g_manager.bTutorial)
			return;
		
		ProcessAttack();
		UpdateShake();
		
		if(bShowHp)
		{
			m_barPos.x = gameObject.transform.position.x - 0.5f;
			m_barPos.y =gameObject.transform.position.y + 4.2f;
			// Converts world to viewport on the game camera, then viewport to world on the UI
			// camera, so the bar tracks the enemy on screen.
			Hpbar.transform.position = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(m_barPos));
			Hpbar.transform.localScale = vScale;
			
			m_barPos.x = gameObject.transform.position.x - 0.1f;
			m_barPos.y = gameObject.transform.position.y + 4.7f;
			// Same conversion for the label, placed 0.5 higher and closer to centre than the bar.
			lvText.transform.position = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(m_barPos));
			
		}
		else
		{
			// Only the bar is hidden; the level label stays active.
			Hpbar.gameObject.SetActive(false);
		}
		
		// When was hitted and didn't die, Back to move proper.
		if(anim && !anim.isPlaying &&
			strLastAni == Defines.MyProfile.gStrGlobal.strHit)
		{
			// Once the hit clip has stopped, MeleePower returns to standing and MeleeNormal blends
			// back into walking; other types keep their pose.
			if(monType == Defines.MON_TYPE.MeleePower)
			{
				anim.Play(Defines.MyProfile.gStrGlobal.strStand);
			}
			else if(monType == Defines.MON_TYPE.MeleeNormal)
			{
				anim.Blend(Defines.MyProfile.gStrGlobal.strMove);
			}
		}
		
		// Die
		if(Mathf.Abs(gameObject.transform.position.x - Defines.MyProfile.g_manager.m_cam.transform.position.x) > 13)
		{
			// Disables enemies that have drifted off screen in either direction.
			Die();
		}
	}
	
	private void ProcessAttack()
	{
		if(bAttackable == false)
			return;
		
		// A dying enemy still finishes this frame's processing; bAttackable takes effect on the
		// next frame.
		if(fCurHp < 0.01f)
			bAttackable = false;
		
		switch(monType)
		{
		case Defines.MON_TYPE.ShieldFix:
			
			if(shieldPart != null)
			{
				// ShieldFix does nothing but keep its shield collider on the "Shield" bone.
				Transform bone = anim.GetBoneTransform("Shield");
				shieldPart.gameObject.transform.position = bone.position;
				shieldPart.gameObject.transform.rotation = bone.rotation;
			}
			
			break;
		case Defines.MON_TYPE.MeleeNormal:
		case Defines.MON_TYPE.MeleePower:
		case Defines.MON_TYPE.MeleeDash:
		case Defines.MON_TYPE.ShieldMove:
			
			// 플레이어가 뒤에 있을 때는 전투 무시.
			if(Defines.MyProfile.g_manager.m_player.transform.position.x > gameObject.transform.position.x)
			{
				// Enemies move left, so a player with greater x is behind them; attacking then
				// stops for good until the next Init.
				bAttackable = false;
			}
			
			// Shield Processing.
			if(shieldPart != null)
			{
				Transform bone = anim.GetBoneTransform("Shield");
				shieldPart.gameObject.transform.position = bone.position;
				shieldPart.gameObject.transform.rotation = bone.rotation;
			}
			
			if(weapon && bWeaponGrab)
			{
				Transform bone = anim.GetBoneTransform(Defines.MyProfile.gStrGlobal.strHit);
				weapon.transform.position = bone.position;
				weapon.transform.rotation = bone.rotation;
			}

			if(attackStage == ATTACK_STAGE.Idle)
			{
				// For example, player at 2 with range 1 gives 3, which exceeds an enemy at 2.8, so
				// the aim clip starts.
				if(Defines.MyProfile.g_manager.m_player.transform.position.x + fAttackRange > gameObject.transform.position.x)
				{
					if(anim)
					{
						anim.Play(strAtkWhere);
						attackStage = ATTACK_STAGE.Aim;
					}
				}
						
			}
			else if(attackStage == ATTACK_STAGE.Aim)
			{
				if(!anim.IsPlaying(strAtkWhere))
				{
					// The aim clip finished, so the enemy switches to the matching attack clip and
					// arms its weapon.
					ReadyToAttack();
				}
			}
			else if(attackStage == ATTACK_STAGE.Attack)
			{
				if(anim && !anim.IsPlaying(strAtkWhere))
				{
					// MeleeDash stays in the Attack stage after its clip; only Stuck changes it.
					if(monType != Defines.MON_TYPE.MeleeDash)
					{
						if(monType == Defines.MON_TYPE.MeleeNormal)
							anim.Play(Defines.MyProfile.gStrGlobal.strMove);
						else
							anim.Play(Defines.MyProfile.gStrGlobal.strStand);

						attackStage = ATTACK_STAGE.Over;
						if(monType == Defines.MON_TYPE.MeleeNormal)
							weapon.GetComponent<Weapon>().InitPos();
						// Calls the method named by strDie after 3 seconds, through Unity's
						// name-based Invoke.
						Invoke(Defines.MyProfile.gStrGlobal.strDie, 3.0f);
					}
				}
			}
			break;
		case Defines.MON_TYPE.RangeNormal:
		{
			if(arrow)
			{
				// Cycle: wait for the shot timer, play the aim clip, fire when it ends, play the
				// attack clip, then return to Idle with the next shot delayed.
				if(attackStage == ATTACK_STAGE.Idle)
				{
					if(fTimeToShoot < Time.timeSinceLevelLoad)
					{
						anim.Play(strAtkWhere);
						attackStage = ATTACK_STAGE.Aim;
					}
				}
				else if(attackStage == ATTACK_STAGE.Aim)
				{
					if(!anim.IsPlaying(strAtkWhere))
					{
						Transform bone = anim.GetBoneTransform("Weapon");
						// The arrow spawns at the "Weapon" bone, not at the enemy origin.
						Vector3 vShootPos = bone.position;
						GameObject tempArrow = (GameObject)Instantiate(arrow, vShootPos, gameObject.transform.rotation);
						Bullet temp = tempArrow.GetComponent<Bullet>();
						// The target is the player's x at a random height of 10 to 13. Subtracting
						// the spawn point and normalising gives a unit direction up toward that
						// point.
						vShootDir.x = Defines.MyProfile.g_manager.m_player.transform.position.x;
						vShootDir.y = UnityEngine.Random.Range(10f,13f);
						vShootDir = vShootDir - tempArrow.transform.position;	// vShootDir을 벡터로 만듦.
						vShootDir.Normalize();
						
						// Passes the level on so the bullet can scale its effect.
						temp.nLv = nLv;
						temp.Shoot(vShootDir);
						
						if(nAtkWhere == 2)
							strAtkWhere = Defines.MyProfile.gStrGlobal.strAtkLow;
						else
							strAtkWhere = Defines.MyProfile.gStrGlobal.strAtkHigh;
						
						anim.Play(strAtkWhere);
						attackStage = ATTACK_STAGE.Attack;
						fTimeToShoot = Time.timeSinceLevelLoad + fShootDelay;
					}
				}
				else if(attackStage == ATTACK_STAGE.Attack)
				{
					if(!anim.IsPlaying(strAtkWhere))
					{
						anim.Play(Defines.MyProfile.gStrGlobal.strMove);
						attackStage = ATTACK_STAGE.Idle;
					}
				}
			}
		}	break;
		case Defines.MON_TYPE.MeleeFly:
			break;
		case Defines.MON_TYPE.RangeFly:
		{
			if(attackStage == ATTACK_STAGE.Idle)
			{
				if(Defines.MyProfile.g_manager.m_player.transform.position.x + fAttackRange > gameObject.transform.position.x)
				{
					// Since the range is added to the player x, this inner test passes only once
					// the player is to the right of the flying enemy.
					if(Defines.MyProfile.g_manager.m_player.transform.position.x > gameObject.transform.position.x)
					{
						if(fTimeToShoot < Time.timeSinceLevelLoad)
						{
							attackStage = ATTACK_STAGE.Attack;
						}
					}
				}
			}
			else if(attackStage == ATTACK_STAGE.Attack)
			{
				// Just Throw
				{
					// The shot fires on the frame after the Attack stage is entered, straight at
					// the player's current position.
					GameObject tempArrow = (GameObject)Instantiate(arrow, gameObject.transform.position, gameObject.transform.rotation);
					Bullet temp = tempArrow.GetComponent<Bullet>();
					
					vShootDir = Defines.MyProfile.g_manager.m_player.transform.position - gameObject.transform.position;
					vShootDir.Normalize();
					
					temp.Shoot(vShootDir);
					attackStage = ATTACK_STAGE.Idle;
					fTimeToShoot = Time.timeSinceLevelLoad + fShootDelay;
				}
			}
		}	break;
		}
		
	}
	
	/// <summary>
	/// Shared by Init for dash and shield types and by the end of a melee Aim stage. It chooses the
	/// attack clip for nAtkWhere and enables the weapon and its collider.
	/// </summary>
	private void ReadyToAttack()
	{
		attackStage = ATTACK_STAGE.Attack;
		
		if(nAtkWhere == 0)
			strAtkWhere = Defines.MyProfile.gStrGlobal.strAtkHigh;
		else if(nAtkWhere == 1)
			strAtkWhere = Defines.MyProfile.gStrGlobal.strAtkMid;
		else
			strAtkWhere = Defines.MyProfile.gStrGlobal.strAtkLow;
		
		if(anim)
		{
			anim.Play(strAtkWhere);
		}
		if(weapon)
		{
			weapon.SetActive(true);
			weapon.collider2D.enabled = true;
		}
	}
	
	public void Stuck()
	{
		// Only a dash enemy that can still attack reacts: it returns to the aim clip, hides its
		// weapon and stops moving.
		if(monType == Defines.MON_TYPE.MeleeDash && bAttackable)
		{
			if(nAtkWhere == 0)
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimHigh;
			else if(nAtkWhere == 1)
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimMid;
			else
				strAtkWhere = Defines.MyProfile.gStrGlobal.strAimLow;
			
			anim.Play(strAtkWhere);
			weapon.SetActive(false);
			gameObject.rigidbody2D.velocity = Vector2.zero;
		}
	}
	
	/// <summary>
	/// Restarts the shake from zero, even when one is already running.
	/// </summary>
	public void Shake(float fDuration)
	{
		m_fShakeDuration = fDuration;
		m_fShakeAccum = 0.0f;
	}
	
	void UpdateShake()
	{
		if(m_fShakeDuration > m_fShakeAccum)
		{
			m_fShakeAccum += Time.deltaTime;
			
			Vector3 offset = Vector3.left;
			
			// The factor fades from 1 to 0 over the shake, and sin(accum * 450) flips the sign
			// each few frames.
			float fDestroyFactor = 1f - (m_fShakeAccum / m_fShakeDuration);
			// For example, a duration of 0.4 and an accum of 0.1 give a factor of 0.75; sin(45) is
			// about 0.85, so x moves by about -0.019.
			float decay = (Mathf.Sin(m_fShakeAccum*450)) * fDestroyFactor;
			
			offset *= decay * 0.03f;
			
			// Offsets add up in localPosition each frame and are not undone when the shake ends.
			gameObject.transform.localPosition += offset;
			
			if(flashDuration > m_fShakeAccum)
			{
				gameObject.renderer.material.shader = flashShader;
			}
			else
			{
				gameObject.renderer.material.shader = originalShader;
			}
		}
	}
	
	/// <summary>
	/// Handles clip ends for 2D enemies: hit goes back to walking, and die stops the animator and
	/// deactivates the enemy.
	/// </summary>
	public void AnimationCompletedDelegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if(clip.name == Defines.MyProfile.gStrGlobal.strHit)
		{
			anim2d.Play(Defines.MyProfile.gStrGlobal.strMove);
		}
		else if(clip.name == Defines.MyProfile.gStrGlobal.strDie)
		{
			anim2d.Stop();
			Die();
		}
	}
	
	/// <summary>
	/// Variant that applies no critical roll, life steal, shake or score. With bBump set, a kill
	/// gives no gold.
	/// </summary>
	public void ApplyDmg(float fDmg, bool bCritical, bool bBump)
	{
		Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + vDmgPos, fDmg, 
			Defines.NotifierType.Type_bounceG, Defines.NotifierCate.Cate_Dmg);
		
		
		// Damage Apply.
		fCurHp -= fDmg;
		// Uses fMaxHp from SetLv. Negative damage can push fCurHp above the maximum, and the clamp
		// below happens only after the slider is set.
		Hpbar.value = fCurHp / fMaxHp;
		
		if(fCurHp <= 0)
		{
			if(anim)
			{
				strLastAni = Defines.MyProfile.gStrGlobal.strDie;
				anim.Play(Defines.MyProfile.gStrGlobal.strDie);
			}
			else if(anim2d)
				anim2d.Play(Defines.MyProfile.gStrGlobal.strDie);
			
			if(weakPoint)
				weakPoint.SetActive(false);
			
			bAttackable = false;
			
			OffCollide();
			gameObject.collider2D.enabled = false;		// Disable Coll
			
			// Disable weapon
			if(weapon)
				weapon.GetComponent<Weapon>().OnShielded();
				
			// Death handling is already done above, so returning here only skips the coin drop.
			if(bBump == true)
				return;
			
			// Gold
			if(monType == Defines.MON_TYPE.MeleeFly)
			{
				Defines.MyProfile.g_manager.CreateGoldCoin(gameObject.transform.position, 
				this.GetGold(), true);
			}
			else
			{
				Defines.MyProfile.g_manager.CreateGoldCoin(gameObject.transform.position, 
					this.GetGold(), false);
			}
		}
		else if(fCurHp > fMaxHp)
		{
			fCurHp = fMaxHp;
		}
		else
		{
			// The first non-lethal hit starts tutorial 8, and the flag stops it from starting
			// again.
			if(!Defines.MyProfile.g_data.bTuto8)
			{
				Defines.MyProfile.g_manager.StartTutorial(nId:8);
				Defines.MyProfile.g_data.bTuto8 = true;
			}
			
			// Hit
			if(anim)
			{
				// Shield types play no hit reaction; MeleePower also loses its weapon when hit.
				if(monType != Defines.MON_TYPE.ShieldFix && monType != Defines.MON_TYPE.ShieldMove)
				{
					if(monType == Defines.MON_TYPE.MeleePower)
						weapon.SetActive(false);
				
					strLastAni = Defines.MyProfile.gStrGlobal.strHit;
					anim.Blend(Defines.MyProfile.gStrGlobal.strHit);
				}
			}
			else if(anim2d)
			{
				anim2d.Play(Defines.MyProfile.gStrGlobal.strHit);
			}
		}
	}
	
	public void ApplyDmg(float fDmg, bool bCritical)
	{
		// Only heavy hits above 20 shake the enemy.
		if(fDmg > 20)
			Shake(0.4f);

		if(bCritical)
		{
			if(UnityEngine.Random.Range(0f, 1f) < Defines.MyProfile.g_manager.player.fCriticalRate)
			{
				// A successful roll against the player's fCriticalRate doubles the damage: 15
				// becomes 30, shown as a critical.
				fDmg = fDmg * 2;
				Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + vDmgPos, fDmg, 
					Defines.NotifierType.Type_bounceG, Defines.NotifierCate.Cate_Dmg, true);
				Defines.MyProfile.g_manager.CriticalIn();
			}
			else
			{
				Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + vDmgPos, fDmg, 
					Defines.NotifierType.Type_bounceG, Defines.NotifierCate.Cate_Dmg);
			}
		}
		else
		{
			Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position + vDmgPos, fDmg, 
				Defines.NotifierType.Type_bounceG, Defines.NotifierCate.Cate_Dmg);
		}

		// If LifeSteal is more then 0.1%
		if(Defines.MyProfile.g_manager.player.fLifeSteal > 0.001f)
		{
			// Overkill
			if(fCurHp < fDmg)
				fDmg = fCurHp;
			
			// Recover = Dmg * LifeStealPercent;
			float fRecover = Defines.MyProfile.ToHalfAdjust(fDmg*Defines.MyProfile.g_manager.player.fLifeSteal, 0);
			
			// Give Recover Value
			Defines.MyProfile.g_manager.player.ApplyDmg(-fRecover, true);
		}
		
		// If the player has life steal, fDmg may already be capped to the remaining HP. With 10 HP
		// left, a 30 hit and life steal 0.2, the player gets 10 * 0.2 = 2 (through ToHalfAdjust)
		// as negative damage.
		fCurHp -= fDmg;
		Hpbar.value = fCurHp / fMaxHp;
		
		if(fCurHp <= 0)
		{
			if(anim)
			{
				strLastAni = Defines.MyProfile.gStrGlobal.strDie;
				anim.Play(Defines.MyProfile.gStrGlobal.strDie);
			}
			else if(anim2d)
				anim2d.Play(Defines.MyProfile.gStrGlobal.strDie);
			
			if(weakPoint)
				weakPoint.SetActive(false);
			
			// Endless mode scores 10 per kill, and only through this overload.
			if(Defines.MyProfile.bEndless == true)
				Defines.MyProfile.g_manager.AddScore(10);
			
			bAttackable = false;
			
			OffCollide();
			gameObject.collider2D.enabled = false;		// Disable Coll
			
			// Disable weapon
			if(weapon)
				weapon.GetComponent<Weapon>().OnShielded();
				
			// Gold
			if(monType == Defines.MON_TYPE.MeleeFly)
			{
				Defines.MyProfile.g_manager.CreateGoldCoin(gameObject.transform.position, 
					this.GetGold(), true);
			}
			else
			{
				Defines.MyProfile.g_manager.CreateGoldCoin(gameObject.transform.position, 
					this.GetGold(), false);
			}
		}
		else if(fCurHp > fMaxHp)
		{
			fCurHp = fMaxHp;
		}
		else
		{
			// Same one-time tutorial trigger as the other overload.
			if(!Defines.MyProfile.g_data.bTuto8)
			{
				Defines.MyProfile.g_manager.StartTutorial(nId:8);
				Defines.MyProfile.g_data.bTuto8 = true;
			}
			
			// Hit
			if(anim)
			{
				if(monType != Defines.MON_TYPE.ShieldFix && monType != Defines.MON_TYPE.ShieldMove)
				{
					if(monType == Defines.MON_TYPE.MeleePower)
					{
						weapon.SetActive(false);
						// Unlike the other overload, a hit here also ends a MeleePower enemy's
						// attack cycle.
						attackStage = ATTACK_STAGE.Over;
					}
				
					strLastAni = Defines.MyProfile.gStrGlobal.strHit;
					anim.Blend(Defines.MyProfile.gStrGlobal.strHit);
				}
			}
			else if(anim2d)
			{
				anim2d.Play(Defines.MyProfile.gStrGlobal.strHit);
			}
		}
		
	}
	
	public float GetCollideDmg()
	{
		// For example, fCollDamage 5, level 4 and flvCDmg 2 give 13.
		return fCollDamage + nLv * flvCDmg;
	}
	
	public void Die()
	{
		// Deactivating the GameObject stops Update, and with it ProcessAttack; Init is what
		// reactivates the enemy.
		bAttackable = false;
		
		if(Hpbar)
			Hpbar.gameObject.SetActive(false);
		if(lvText)
			lvText.gameObject.SetActive(false);
		
		if(weapon)
			weapon.SetActive(false);
		
		this.gameObject.SetActive(false);
	}
	
	public void OffCollide()
	{
		// Turns off the hit colliders of each assigned part; Init turns them back on.
		if(this.headPart)
			this.headPart.gameObject.collider2D.enabled = false;
		if(this.bodyPart)
			this.bodyPart.gameObject.collider2D.enabled = false;
		if(this.underPart)
			this.underPart.gameObject.collider2D.enabled = false;
		if(this.shieldPart)
			this.shieldPart.gameObject.collider2D.enabled = false;
	}
	
	// 몸체 충돌시 충돌 시작.
	void OnTriggerEnter2D(Collider2D other)
	{
		
		// A sword can hit at most once every 0.3 seconds: a hit at 5.0 blocks all others until
		// 5.3.
		if(other.tag == "Sword") 
		{
			if(fSwordOffTime > Time.timeSinceLevelLoad)
				return;
			
			fSwordOffTime = Time.timeSinceLevelLoad + 0.3f;
			
			Defines.MyProfile.g_manager.PlayHitSfx( transform.position);
			
			// Sword hits use the player's attack damage and may roll a critical.
			ApplyDmg(Defines.MyProfile.g_manager.player.fAttackDmg, true);

			Defines.MyProfile.gSoundManager.PlaySound(5);
			
			
			return;
		}
		
		// Collide with projectiles
		if(other.tag == "Proj")
		{
			Defines.MyProfile.gSoundManager.PlaySound(5);
			
			// The Bullet is looked up on the projectile's parents, and its damage is applied
			// without a critical roll.
			Bullet temp = other.gameObject.GetComponentInParent<Bullet>();
			ApplyDmg(temp.GetDmg(), false);
			return;
		}

		
	}	// End of function
	
	/// <summary>
	/// Sets the time scale back to normal speed.
	/// </summary>
	void RecoverTime()
	{
		Time.timeScale = 1;
	}
}	// End of Script
