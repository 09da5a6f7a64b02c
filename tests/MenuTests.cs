// Scene 1, the menu, played through the host, and the rules its numbers rest on.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>Writes a profile as a former session left it (a fresh one changed by set).</summary>
	internal static void SaveProfile(Action<Defines.PlayData> set)
	{
		Defines.PlayData data = new Defines.PlayData();
		data.Init();
		set(data);
		Defines.MyProfile.g_data = data;
		Defines.MyProfile.Save();
	}
	internal static Defines.PlayData LoadProfile()
	{
		// g_data is replaced with an empty PlayData before Load, so the returned values come from
		// the saved profile and not from what the menu holds in memory.
		Defines.MyProfile.g_data = new Defines.PlayData();
		Defines.MyProfile.Load();
		return Defines.MyProfile.g_data;
	}
	internal static string Text(string strName) { return GameObject.Find(strName).GetComponent<UILabel>().text; }
	static float Alpha(string strName) { return GameObject.Find(strName).GetComponent<UIWidget>().alpha; }

	[Fact]
	public void FreshMenuOpensThenHintsCycleAndBackQuits()
	{
		// Seed 3 fixes the random hint order, so the twelve rounds below see the same texts on
		// every run.
		UnityEngine.Random.seed = 3;
		Host.Start(1);
		string strOut = output.ToString();
		foreach (string s in new[] { "ad banner: shown at Bottom", "analytics: PlayInfo Reached chapter 0", "sign-in: local player" })
			Assert.Contains(s, strOut);
		List<string> screen = Host.Screen();
		foreach (string s in new[] { "label textGold: 0", "label textBonusP: 0", "label textProgress: 0%", "button ConButton: disabled",
			"button BuyButton: enabled", "sprite spriteBack: alpha 1", "label textTalk: Want the full version with no ads?", "hero MainChar: Sit" })
			Assert.Contains(s, screen);
		// A fresh start saves a profile with no bonus points, which is what Load reads back here.
		Assert.Equal(0, LoadProfile().nBonusPoint);
		// After 1.1 seconds the black back sprite has faded from alpha 1 to 0.
		Run("wait 1.1");
		Assert.Contains("sprite spriteBack: alpha 0", Host.Screen());
		// Twelve hints, each a text of its own (none an unknown CHAT key) and not the last one again.
		string strLast = Text("textTalk");
		for (int i = 0; i < 12; i++)
		{
			// Each 9-second wait is expected to bring a new hint, so twelve rounds check twelve
			// changes.
			Run("wait 9");
			Assert.DoesNotContain("CHAT", Text("textTalk"));
			Assert.NotEqual(strLast, Text("textTalk"));
			strLast = Text("textTalk");
		}
		// Escape on the menu prints the quit line instead of loading another scene.
		Assert.Contains("quit", Run("key Escape"));
	}

	[Fact]
	public void SavedProfileShowsItsGoldPointsProgressAndContinue()
	{
		SaveProfile(d => { d.nGold = 1234; d.nBonusPoint = 2; d.nLastChapter = 4; d.fProgress = 37.5f; });
		Host.Start(1);
		Assert.Contains("analytics: PlayInfo Reached chapter 4", output.ToString());
		List<string> screen = Host.Screen();
		foreach (string s in new[] { "label textGold: 1234", "label textBonusP: 2", "label textProgress: 37.5%", "button ConButton: enabled" })
			Assert.Contains(s, screen);
	}

	[Fact]
	public void UpgradeSpendsGoldSavesReddensTooDearAndShowsMax()
	{
		// Worked numbers: damage level 4 shows 130 and its next level costs 2000, so 2050 gold
		// buys it, leaving 50; at level 5 damage shows 150 and the level is the last, so the cost
		// reads MAX and the button is disabled; 50 gold is under the health cost of 100 and the
		// crit cost of 150, so those costs turn red.
		SaveProfile(d => { d.nGold = 2050; d.nDmgLv = 4; });
		Host.Start(1);
		Run("wait 0.1", "click Upgrade");	// the table is read at the menu's first frame
		List<string> screen = Host.Screen();
		foreach (string s in new[] { "panel upgradePanel: shown", "label textDmg: 130", "label textDmgCost: 2000", "button addDmg: enabled",
			"label textHealth: 100", "label textHealthCost: 100", "label textGE: 0 %", "label textGECost: 150", "label textCrit: 0 %" })
			Assert.Contains(s, screen);
		Assert.Contains("sound buy", Run("click addDmg"));
		screen = Host.Screen();
		foreach (string s in new[] { "label textDmg: 150", "label textDmgCost: MAX red", "button addDmg: disabled", "label textGold: 50",
			"label textHealthCost: 100 red", "button addHp: disabled", "label textCritCost: 150 red" })
			Assert.Contains(s, screen);
		Defines.PlayData data = LoadProfile();
		Assert.Equal(5, data.nDmgLv);
		Assert.Equal(50, data.nGold);
	}

	[Fact]
	public void PerkCostsAPointAndIsDisabledWhenOwnedOrWithNoPoints()
	{
		SaveProfile(d => d.nBonusPoint = 1);
		Host.Start(1);
		// With exactly one point, the perk popup's learn button starts enabled.
		Run("click Upgrade", "click Bonus2Button");
		List<string> screen = Host.Screen();
		foreach (string s in new[] { "panel BonusPopPanel: shown", "label textBonusTitle: Sword Shot", "sprite spriteBonusIcon: DBonus_02 alpha 1",
			"button getBonusButton: enabled" })
			Assert.Contains(s, screen);
		Run("click getBonusButton");
		screen = Host.Screen();
		foreach (string s in new[] { "panel BonusPopPanel: hidden", "label textBonusP: 0", "sprite spriteBonus2: Bonus_02 alpha 1" })
			Assert.Contains(s, screen);
		Assert.Equal("Perk learned!", Text("textNotice"));
		// The owned perk now shows a disabled button.
		Run("click Bonus2Button");
		Assert.Contains("button getBonusButton: disabled", Host.Screen());
		// Perk 1 is not owned, but with the only point spent its button is disabled too.
		Run("click CloseBonusPop", "click Bonus1Button");
		Assert.Contains("button getBonusButton: disabled", Host.Screen());
		Defines.PlayData data = LoadProfile();
		Assert.True(data.bBonusSB && !data.bBonusCrit);
		Assert.Equal(0, data.nBonusPoint);
	}

	[Fact]
	public void OptionsChangeVolumesLanguageUiAndTutorialAndAreKept()
	{
		Host.Start(1);
		// Sets SFX 0.3, BGM 0.2, Korean, the Off toggle and the tutorial switch; Confirm then
		// plays its click at the new SFX volume.
		Run("click Option", "slide SfxSlider 0.3", "slide BgmSlider 0.2", "toggle toggleKor", "toggle toggleOff", "click Tutorial");
		Assert.Equal("Off", Text("textTutorial"));
		Assert.Contains("sound click volume 0.3", Run("click Confirm"));
		Assert.Contains("panel optionPanel: hidden", Host.Screen());
		Run("click Credit");
		Assert.Equal("제작: 기사 개발팀", Text("textTalk"));

		// A new BgmManager means the 0.2 read after the restart must come from the saved settings,
		// not from the old object.
		Defines.MyProfile.BgmMgr = new Defines.BgmManager();
		Host.Start(1);
		Assert.Equal("광고 없는 정식 버전을 원하시나요?", Text("textTalk"));
		Assert.Equal(0.2f, Defines.MyProfile.BgmMgr.bgmVolume);
		Run("click Option");
		List<string> screen = Host.Screen();
		foreach (string s in new[] { "slider SfxSlider: 0.3", "slider BgmSlider: 0.2", "toggle toggleKor: on", "toggle toggleEng: off",
			"toggle toggleOff: on", "toggle toggleOn: off", "label textTutorial: Off" })
			Assert.Contains(s, screen);
		Assert.True(Defines.MyProfile.g_data.bTutorial);
		Assert.Equal(0, PlayerPrefs.GetInt("ARUI"));
	}

	[Fact]
	public void PlayAndContinueSetBoughtStatsAndLoadTheStageAfterTheFade()
	{
		SaveProfile(d => { d.nDmgLv = 2; d.nHpLv = 1; d.nGoldLv = 3; d.nCriLv = 4; d.nLastChapter = 5; });
		Host.Start(1);
		Run("wait 1.1", "click ConButton");
		Defines.PlayData data = Defines.MyProfile.g_data;
		// Levels damage 2, health 1, gold 3 and crit 4 are expected to become 95 damage, 120
		// health, 15 extra gold and 12 crit; Continue keeps bEndless off.
		Assert.Equal(new object[] { 95f, 120f, 15, 12, false },
			new object[] { data.fAttackDmg, data.fMaxHp, data.nExtraGoldRate, data.nCritRate, Defines.MyProfile.bEndless });
		// The fade takes about one second: 0.9 seconds after the click the back sprite is near
		// alpha 0.9 and scene 2 is not yet loaded; 0.2 seconds later it is.
		Assert.DoesNotContain("scene 2 loaded", Run("wait 0.9"));
		Assert.InRange(Alpha("spriteBack"), 0.85f, 0.95f);
		string strOut = Run("wait 0.2");
		Assert.Contains("analytics: PlayInfo Played chapter 5", strOut);
		Assert.Contains("scene 2 loaded", strOut);

		// Play starts chapter 0 even though the saved last chapter is 5.
		Host.Start(1);
		Assert.Contains("analytics: PlayInfo Played chapter 0", Run("click Play", "wait 1.1"));
		Assert.Equal(0, Defines.MyProfile.nPlayChapter);
	}

	[Fact]
	public void BuyPopupOpensTheStorePageOrCloses()
	{
		Host.Start(1);
		Run("click BuyButton");
		List<string> screen = Host.Screen();
		Assert.Contains("panel popupPanel: shown", screen);
		Assert.Contains("label textPopText: Want the full version with no ads?", screen);
		Assert.DoesNotContain(screen, s => s.StartsWith("label textPopReward"));
		Assert.DoesNotContain("open URL", Run("click BuyNo"));
		Assert.Contains("panel popupPanel: hidden", Host.Screen());
		// The full edition's store page (the lite one's id ends in Lite).
		Assert.Matches("open URL https://play.google.com/store/apps/details\\?id=\\S+(?<!Lite)\r?\n", Run("click BuyButton", "click BuyYes"));
	}

	[Fact]
	public void CreditShowsDevLineThenTheHintsGoOn()
	{
		Host.Start(1);
		// The credit line is expected to stay at full box alpha 2.9 seconds after the click, be
		// half faded 1.6 seconds later, and give way to a hint after 4.6 more.
		Run("wait 2", "click Credit");
		Assert.Equal("Made by the knight's development team.", Text("textTalk"));
		Run("wait 2.9");
		Assert.Equal(1f, Alpha("talkBox"));
		Run("wait 1.6");
		Assert.InRange(Alpha("talkBox"), 0.45f, 0.55f);
		Run("wait 4.6");
		Assert.NotEqual("Made by the knight's development team.", Text("textTalk"));
		Assert.DoesNotContain("CHAT", Text("textTalk"));
	}

	[Fact]
	public void ToHalfAdjust_RoundsHalfAwayFromZeroToTheDigits()
	{
		// 0.457f * 100 carries float error, yet rounding to one digit must give exactly 45.7f;
		// -1.235 to two digits rounds away from zero to -1.24.
		Assert.Equal(45.7f, Defines.MyProfile.ToHalfAdjust(0.457f * 100, 1));
		Assert.Equal(-1.24f, Defines.MyProfile.ToHalfAdjust(-1.235f, 2));
	}
}
