// The player's side of the stage played through the host's scene 2, and the
// rules those jobs rest on. The player taps, holds, drags and waits; where a job needs a thing the
// chapters bring only now and then, the test brings it in as the chapters do (an enemy from its
// pool, a projectile or an item from the stage's prefabs), in front of the hero.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Defines;
using SmoothMoves;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	static PlayManager Pm { get { return MyProfile.g_manager; } }
	static MyPlayer Hero { get { return Pm.player; } }

	/// <summary>The stage's prefab of that name put at the hero + (dx, dy); a projectile is thrown along dir.</summary>
	static GameObject Throw(string strName, float dx, float dy, float dirX = -1f, float dirY = 0f)
	{
		GameObject pf = Engine.Objects.First(go => go.name == strName && go.transform.parent != null && go.transform.parent.name == "Prefabs");
		GameObject o = (GameObject)UnityEngine.Object.Instantiate(pf, Hero.transform.position + new Vector3(dx, dy, 0), Quaternion.identity);
		if (o.GetComponent<Bullet>()) o.GetComponent<Bullet>().Shoot(new Vector3(dirX, dirY, 0));
		return o;
	}

	/// <summary>The next enemy of that type from its pool, brought in at the hero + dx as ChapterManager does.</summary>
	static Enemy Bring(MON_TYPE type, float dx, int nArmour = 0)
	{
		Enemy e = Pm.chapterManager.listEnemy.First(p => p.type == type).GetNext();
		e.nArmorPart = nArmour;
		e.Init(Hero.transform.position + Vector3.right * dx, 1);
		return e;
	}

	static int Count(string s, string strPart) { return Regex.Matches(s, Regex.Escape(strPart)).Count; }

	[Fact]
	public void DragMovesTheShieldThatBlocksEverythingForStaminaAndTilts()
	{
		MyProfile.g_data.bBonusDR = true;
		StartStage(0);
		float fY = Hero.shield.transform.position.y;
		Run("drag 900 300 900 700");	// the right half is the attack buttons' area
		Assert.Equal(fY, Hero.shield.transform.position.y);
		Run("drag 300 300 300 700");
		Assert.Contains("shield: x " + Math.Round(Hero.transform.position.x + 0.8f, 2) + " y 10.2 angle 50", Screen());	// at its raised rest
		// Raised, it takes an arrow falling from behind its middle: knocked away.
		Throw("Arrow", 0.75f, 3f, 0f, -1f);
		float fTilt = Hero.shield.GetComponent<Shield>().fTiltMax;
		string s = "";
		for (int i = 0; i < 12; i++)	// it tilts off its rest, never past fTiltMax
		{
			s += Run("wait 0.0167");
			Assert.InRange(StageTests.Val(Host.Screen().First(l => l.StartsWith("pet:")), "angle"), 50 - fTilt, 50 + fTilt);
		}
		Assert.Contains("sound arrow knocked", s);
		Assert.Equal(10f, Hero.fCurStamina);
		Assert.Contains(Host.Screen(), l => l.StartsWith("pet:") && !l.EndsWith(" angle 50"));	// tilting off it
		Run("drag 300 700 300 300", "wait 0.4");
		Assert.Contains(Host.Screen(), l => l.StartsWith("pet:") && l.EndsWith(" angle 0"));
		GameObject arrow = Throw("Arrow", 6f, 0.6f);
		Assert.Contains("sound arrow stuck", Run("wait 0.4"));
		Assert.Equal(Hero.shield.transform, arrow.transform.parent);
		Throw("Dagger", 6f, 0.6f);
		Assert.Contains("sound dagger bounce", Run("wait 0.6"));
		Throw("Axe", 6f, 0.6f);
		Assert.Contains("sound clang", Run("wait 0.6"));
		Assert.Equal(40f, Hero.fCurStamina);
		Assert.Equal(0.4f, Pm.energyBar.value, 3);
		// A low swing at the lowered shield is blocked: the weapon is knocked away, and with the DR
		// perk its enemy takes 20 % back. A high one goes over it and hurts, the weapon still in hand.
		Enemy e = Bring(MON_TYPE.MeleePower, 6f);
		e.nAtkWhere = 2;	// the height Init draws
		GameObject weapon = e.weapon;
		Assert.True(Until(() => weapon.tag == "Broken", 2));
		Assert.Null(weapon.transform.parent);
		Assert.Equal(e.fMaxHp - e.fDamage * 0.2f, e.fCurHp, 3);
		Assert.Equal(50f, Hero.fCurStamina);
		Run("wait 1");
		float fHp = Hero.fCurHp;
		e = Bring(MON_TYPE.MeleePower, 6f);
		e.nAtkWhere = 0;
		Assert.True(Until(() => Hero.fCurHp < fHp, 2));
		Assert.Contains("sound unarmed crash", output.ToString());
		Assert.Equal(e.transform, e.weapon.transform.parent);
		Assert.Equal(50f, Hero.fCurStamina);
		// The soldier whose weapon was knocked away holds it again when the pool sends it back.
		while (Bring(MON_TYPE.MeleePower, 20f).weapon != weapon) { }
		Assert.Equal(weapon.transform.parent.position, weapon.transform.position);
		NoException();
	}

	[Fact]
	public void AimedTapsHitDoubleTapDashesAndAKillDropsGold()
	{
		StartStage(0);
		Run("press Stop", "wait 0.3");	// held: the hero stands and fights
		Enemy e = Bring(MON_TYPE.MeleePower, 1.5f);	// a hit shakes it in place
		Run("click AtkMid", "wait 0.3");
		Assert.Equal(e.fMaxHp - 100f, e.fCurHp);	// the body only: a strike reaches one height
		Assert.Contains("label DN0: -100 red", Screen());
		Run("wait 0.3", "click AtkUp", "wait 0.3");
		Assert.Equal(e.fMaxHp - 200f, e.fCurHp);	// then the head
		e = Bring(MON_TYPE.RangeNormal, 2.2f);
		Run("wait 0.3", "click AtkUp", "wait 0.3");
		Assert.True(e.fCurHp <= 0);
		Assert.Contains("item goldCoin(Clone)", Screen());	// chapter 0 always drops a coin
		Run("release Stop", "wait 0.3", "click AtkLow", "click AtkLow");
		Assert.Equal(Hero.fRunSpeed, MyProfile.fSpeed);	// the second tap within 0.2 s: a dash attack
		Assert.True(Hero.GetComponent<BoneAnimation>().IsPlaying("DAttackLow"));
		Run("wait 0.5");
		Assert.Equal(Hero.fSpeed, MyProfile.fSpeed);
		NoException();
	}

	[Fact]
	public void Swings_ArmourTakesHalfLifeStealHealsCritsDoubleSbShootsEndlessScores()
	{
		MyProfile.g_data.bBonusSB = true;
		MyProfile.bEndless = true;
		StartStage(5, 2);	// a chapter with armour: the target finder marks the open parts
		Run("press Stop", "wait 0.3");
		Enemy e = Bring(MON_TYPE.MeleePower, 2.2f, 1);
		BodyPart armoured = new[] { e.headPart, e.bodyPart, e.underPart }.Single(p => p.bArmor);
		Run("wait 0.05");
		string[] arrMark = { "Top", "Mid", "Low" };
		for (int i = 0; i < 3; i++)
			Assert.Contains(Host.Screen(), l => l == "sprite target" + arrMark[i] + ": Target alpha 0" == (i == (int)armoured.partType) && l.StartsWith("sprite target" + arrMark[i]));
		Run(armoured.partType == BodyPart.BODY_PART.Head ? "click AtkUp" : "click AtkMid", "wait 0.3");
		Assert.Equal(e.fMaxHp - 50f, e.fCurHp);
		// Life steal from the item the shield takes: a fifth of the damage back, as a heal number.
		Throw("ItemLS", 1.2f, 0.6f);
		Run("wait 0.3");
		Assert.Equal(0.2f, Hero.fLifeSteal);
		e = Bring(MON_TYPE.RangeNormal, 2.2f);
		Run("click AtkMid", "wait 0.3");
		Assert.Matches("label MyDN\\d: \\+19 color 0 1 0 1", Screen());	// 95 hp left: the overkill does not count
		Assert.Equal(10, Pm.nScore);	// an endless kill
		// With the SB perk a swing may shoot, with the sword's damage.
		Assert.True(Until(() => { Run("click AtkMid", "wait 0.55"); return Engine.Objects.Any(go => go.name == "HeroShot(Clone)"); }, 10));
		Assert.Equal(Hero.fAttackDmg, Engine.Objects.First(go => go.name == "HeroShot(Clone)").GetComponent<Bullet>().m_fDmg);
		// Crits: the upgrade's rate (here all) doubles a hit, flashes and highlights its number.
		MyProfile.g_data.nCritRate = 100;
		StartStage(0);
		Run("press Stop", "wait 0.3");
		e = Bring(MON_TYPE.MeleePower, 2.2f);
		Run("click AtkMid", "wait 0.12");
		Assert.Equal(e.fMaxHp - 200f, e.fCurHp);
		Color c = Pm.spriteBack.color;
		Assert.Equal(new Color(1, 1, 1, c.a), c);
		Assert.Equal(UILabel.Effect.Shadow, Pm.listDNotifier[0].GetComponent<UILabel>().effectStyle);
		NoException();
	}

	[Fact]
	public void FullGaugeBringsTheSuperDashFastUnhurtDeadlyWithWarnings()
	{
		MyProfile.g_data.fMaxHp = 100000;
		StartStage(4, 5);
		Assert.True(Until(() => Hero.superDButton.activeSelf, 60));	// from blocks alone
		Assert.Contains("sound stamina full", output.ToString());
		Assert.Contains("button superDButton: enabled", Screen());
		Assert.Equal(1f, Pm.energyBar.value);
		Assert.True(Hero.sdButtonTween.enabled);	// pulsing
		Run("click superDButton");
		float fHp = Hero.fCurHp;
		Assert.Equal(Hero.fRunSpeed, MyProfile.fSpeed);
		Assert.True(Hero.sdSphere.gameObject.activeSelf);
		Assert.False(Hero.superDButton.activeSelf);
		Enemy e = Bring(MON_TYPE.MeleePower, 4f);
		string s = Run("wait 3.1");
		Assert.True(e.fCurHp <= 0);
		Assert.Contains("sound player hit", s);
		Assert.Equal(fHp, Hero.fCurHp);
		Assert.Equal(1, Count(s, "sound shield warning"));	// 2 s before the end, and again 0.5 s later
		s = Run("wait 2");
		Assert.Equal(1, Count(s, "sound shield warning"));
		Assert.False(Hero.sdSphere.gameObject.activeSelf);
		Assert.Equal(Hero.fSpeed, MyProfile.fSpeed);
		NoException();
	}

	[Fact]
	public void TouchedItemsPayShieldTakesBuffsThatWearOff()
	{
		MyProfile.g_data.fMaxHp = 100000;
		StartStage(0, 3);
		// The floating bonuses: each touched where the screen shows it gives its HP, stamina or gold.
		string strSeen = "";
		while (strSeen.Length < 3 && Until(() => Pm.listBonus.Count > 0, 40))
		{
			BonusObj b = Pm.listBonus[0];
			Match m = Regex.Match(Screen(), "item " + Regex.Escape(b.name) + ":.* screen (-?\\d+) (-?\\d+)");
			float fHp = Hero.fCurHp, fStm = Hero.fCurStamina;
			int nGold = MyProfile.g_data.nGold;
			Run("touch " + m.Groups[1] + " " + m.Groups[2]);
			int nLv = MyProfile.nEnemyLv;
			if (b.type == BONUS_TYPE.HP) Assert.Equal(fHp + 20f + nLv, Hero.fCurHp);	// 20 and 1 a level
			else if (b.type == BONUS_TYPE.STM) Assert.Equal(Math.Min(fStm + 30f, Hero.fMaxStamina), Hero.fCurStamina);
			else
			{
				Assert.Equal(nGold + 10 + nLv, MyProfile.g_data.nGold);	// 10 and 1 a level, shown as paid
				Assert.Matches("(?m)^label DN\\d: \\+" + (10 + nLv) + " yellow$", Screen());
			}
			if (!strSeen.Contains(b.type.ToString()[0])) strSeen += b.type.ToString()[0];
			Run("wait 3");
		}
		Assert.Equal(3, strSeen.Length);
		// Buff items that meet the shield, each for its time.
		Run("press Stop");
		Throw("ItemAtk", 1.2f, 0.6f);
		Throw("ItemBS", 1.2f, 0.6f);
		Throw("ItemLS", 1.2f, 0.6f);
		Run("wait 0.2");
		Assert.Equal(150f, Hero.fAttackDmg);
		Assert.Equal(Vector3.one, Hero.shield.transform.localScale);
		Assert.Equal(0.2f, Hero.fLifeSteal);
		Assert.Matches("label MyDN\\d: Attack Up!", Screen());
		Run("wait 10");
		Assert.Equal(100f, Hero.fAttackDmg);
		Assert.Equal(new Vector3(0.7f, 0.7f, 1), Hero.shield.transform.localScale);
		Assert.Equal(0f, Hero.fLifeSteal);
		NoException();
	}

	[Fact]
	public void GoldCoin_PaysByTheShieldSwing()
	{
		// Still, 1x; struck during a short swing 1.3x; during a long one 1.5x (6 gold: 6, 7, 9).
		foreach (var c in new[] { Tuple.Create("wait 0.5", 6), Tuple.Create("wait 0.25", 7), Tuple.Create("wait 0.2", 9) })
		{
			MyProfile.g_data.nGold = 0;
			StartStage(0);
			Run("drag 300 700 300 100");
			Throw("goldCoin", 3f, 0.6f);
			Run(c.Item1, "drag 300 300 300 340", "wait 0.5");
			Assert.Equal(c.Item2, MyProfile.g_data.nGold);
		}
		NoException();
	}

	[Fact]
	public void HitsHurtAndFlashThenLoseSavesAndTheAdLeadsToTheMenu()
	{
		MyProfile.g_data.fMaxHp = 30;
		StartStage(1);
		Assert.True(Until(() => Hero.fCurHp < 30, 20));
		DamageNotifier dn = Pm.listMyDNotifier.First(n => n.gameObject.activeSelf);	// the damage bounces off up-left
		Assert.Equal((Vector2.up - Vector2.right).normalized * dn.fSpeed, dn.rigidbody2D.velocity);
		Color c = Pm.spriteBack.color;
		Assert.Equal(new Color(1, 0, 0, c.a), c);
		Assert.Equal(Hero.fCurHp / 30f, Pm.HpBar.value);
		Assert.True(Until(() => Pm.bEnd, 60));
		Assert.Contains("label textError: Defeat...", Screen());
		Assert.Equal(0f, Hero.fCurHp);
		Assert.True(Until(() => Engine.nLevel == 1, 4));
		string s = output.ToString();
		int i = s.IndexOf("ad interstitial: shown");
		Assert.True(i > 0 && i < s.IndexOf("ad interstitial: closed") && s.IndexOf("ad interstitial: closed") < s.IndexOf("scene 1 loaded"));
		PlayData d = MenuTests.LoadProfile();
		Assert.Equal(1, d.nLastChapter);
		Assert.True(d.fProgress > 0);
		NoException();
	}

	[Fact]
	public void HeroDamage_DrTakesAFifthOffRoundedEvadeDodgesSome()
	{
		MyProfile.g_data.bBonusDR = true;
		MyProfile.g_data.bBonusEvade = true;
		StartStage(0, 7);
		Run("press Stop", "drag 300 300 300 700");	// the shield up, the body open
		int nEvade = 0;
		for (int i = 0; i < 12; i++)
		{
			float fHp = Hero.fCurHp;
			Throw("Dagger", 4f, -0.5f);
			string s = Run("wait 0.5");
			if (s.Contains("sound evade")) { nEvade++; Assert.Equal(fHp, Hero.fCurHp); }
			else Assert.Equal(fHp - 5f, Hero.fCurHp);	// 6 less a fifth is 4.8, rounded
		}
		Assert.InRange(nEvade, 1, 6);
		Assert.Matches("label MyDN\\d: Evade", Screen());
		NoException();
	}

	[Fact]
	public void PastTheLastChapterClearWinPopupOrEndingThenResetAndMenu()
	{
		foreach (int nCleared in new[] { 0, 3 })
		{
			PlayData d = MyProfile.g_data;
			d.fMaxHp = 100000; d.nGold = 500; d.nBonusPoint = 1; d.nClearCount = nCleared; d.nLastChapter = 12;
			StartStage(12);
			GameObject popup = nCleared < 3 ? Pm.winPopup : Pm.endingPopup;
			Assert.True(Until(() => Pm.textNotice.text == "Clear!", 40));
			Assert.Contains("sound clear", output.ToString());
			Assert.True(Until(() => popup.activeSelf, 3.1f));
			Assert.Contains("label textNotice: Clear!", Screen());	// no bonus time or level-up over it
			Assert.False((nCleared < 3 ? Pm.endingPopup : Pm.winPopup).activeSelf);
			Assert.Contains("label textBonus: " + (nCleared < 3 ? 2 : 1), Screen());
			if (nCleared < 3) Run("click WinOk");
			else
			{
				Run("touch 600 400");	// not yet: the ending takes a tap after 1 s
				Assert.True(popup.activeSelf);
				Run("wait 1", "touch 600 400");
			}
			Assert.Equal(0, MyProfile.g_data.nGold);	// reset; items still on the field may pay before the save
			Assert.True(Until(() => Engine.nLevel == 1, 3.2f));
			Assert.Contains("ad interstitial: shown", output.ToString());
			d = MenuTests.LoadProfile();
			Assert.Equal(new[] { nCleared + 1, nCleared < 3 ? 2 : 1, 0 }, new[] { d.nClearCount, d.nBonusPoint, d.nLastChapter });
			Assert.Equal(100f, d.fMaxHp);
		}
		NoException();
	}

	[Fact]
	public void BackKeyOrMenuPausesCloseResumesQuitSavesTheChapter()
	{
		StartStage(3);
		Run("wait 0.5", "key Escape");
		float fX = Hero.transform.position.x;
		Assert.Contains("panel OptionPanel: shown", Screen());
		Assert.Equal(0f, Time.timeScale);
		Run("wait 1");
		Assert.Equal(fX, Hero.transform.position.x);
		Run("click Close", "wait 0.5");
		Assert.Contains("panel OptionPanel: hidden", Screen());
		Assert.True(Hero.transform.position.x > fX + 2);
		Run("click Menu");
		Assert.Equal(0f, Time.timeScale);
		Run("key Escape");
		Assert.Equal(1f, Time.timeScale);
		Run("click Menu", "click Quit", "wait 0.1");
		Assert.Equal(1, Engine.nLevel);
		Assert.Equal(3, MenuTests.LoadProfile().nLastChapter);
		NoException();
	}

	[Fact]
	public void FreshProfileGetsTutorialsThatPauseSwitchedOffNoChapterOnes()
	{
		StartStage(0, 1, false);
		Assert.True(Until(() => Pm.talkBox.activeSelf, 2));
		Assert.Contains("label textTuto: The knight runs on his own.", Screen());
		Assert.Equal(0.001f, Time.timeScale);
		float fX = Hero.transform.position.x;
		Assert.Contains("no continueButton", Run("wait 1.1", "click continueButton"));
		Run("wait 0.15");
		Assert.Contains("button continueButton: enabled", Screen());
		Assert.Equal(fX, Hero.transform.position.x);
		Run("click continueButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Pm.talkBox.activeSelf);
		Assert.True(Until(() => Pm.talkBox.activeSelf, 3));	// 1: the shield, with the sweeping pointer
		Assert.Contains("label textTuto: Drag up and down", Screen());
		Vector3 v = Pm.pointMark.transform.position;
		Run("wait 0.5");
		Assert.NotEqual(v, Pm.pointMark.transform.position);
		Run("wait 0.8", "click continueButton");
		Assert.True(Until(() => Pm.talkBox.activeSelf, 8));	// the new monster, marked
		Assert.Contains("label textTuto: Swordsman", Screen());
		Assert.True(Pm.arrowMark.gameObject.activeSelf);
		Run("wait 1.3", "click continueButton");
		// Chapter 1 brings 2 and 3, which ends the chapter tutorials.
		StartStage(1, 1, false);
		Assert.True(Until(() => Pm.talkBox.activeSelf, 1));
		Assert.Contains("label textTuto: Tap high, mid or low", Screen());
		Run("wait 1.3", "click continueButton");
		Assert.Contains("label textTuto: Strike enemies", Screen());
		Assert.True(MyProfile.g_data.bTutorial);
		// Switched off (in the menu), chapter 0 has none.
		StartStage(0, 1, false);
		Assert.False(Until(() => Pm.talkBox.activeSelf, 3));
		NoException();
	}

	[Fact]
	public void JumpAgainAfterLandingHoldStopDashSwordComboAndThePet()
	{
		StartStage(0);
		Run("wait 0.2", "click Jump", "wait 0.3");
		Assert.True(Hero.transform.position.y > 10.5f);
		Assert.True(Until(() => Hero.transform.position.y < 9.01f, 2));
		Run("wait 3", "click Jump", "wait 0.3");	// landed, and ran on from one ground piece onto the next
		Assert.True(Hero.transform.position.x > 21f && Hero.transform.position.y > 10.5f);
		Assert.True(Until(() => Hero.transform.position.y < 9.01f, 2));
		Run("press Stop", "wait 0.5");
		float fX = Hero.transform.position.x;
		Run("wait 0.5");
		Assert.Equal(fX, Hero.transform.position.x);
		Run("release Stop", "wait 0.3");
		Assert.True(Hero.transform.position.x > fX + 1.4f);
		fX = Hero.transform.position.x;
		Run("press Dash");	// the run speed, for as long as the dash lasts (it ends the same frame)
		Assert.Equal(fX + Hero.fRunSpeed * Time.deltaTime, Hero.transform.position.x, 3);
		Run("release Dash", "wait 0.5");
		Assert.Equal(Hero.fSpeed, MyProfile.fSpeed);
		BoneAnimation anim = Hero.GetComponent<BoneAnimation>();
		string s = "";
		for (int i = 0; i < 4; i++) { Run("click Sword", "wait 0.1"); s += anim.IsPlaying("AttackUp") ? "U" : anim.IsPlaying("AttackMid") ? "M" : anim.IsPlaying("AttackLow") ? "L" : "-"; }
		Assert.Equal("UMML", s);
		// The pet keeps to the shield's height, shoots right, and a hit on it ends the run.
		Run("drag 300 300 300 700");
		Assert.Equal(Hero.shield.transform.position.y, Pm.pet.transform.position.y);
		Assert.True(Until(() => Engine.Objects.Any(go => go.name == "PetShot(Clone)" && go.GetComponent<Bullet>().m_child.rigidbody2D.velocity.x > 0), 10));
		Throw("Dagger", -0.9f, Pm.pet.transform.position.y - Hero.transform.position.y, 1f);
		Run("wait 0.1");
		Assert.Contains("label textError: Defeat...", Screen());
		Assert.True(Until(() => Engine.nLevel == 1, 3.5f));
		NoException();
	}
}
