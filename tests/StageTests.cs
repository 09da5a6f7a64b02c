// Scene 2, the stage, played through the host: the run, spawning from the chapter tables, the
// enemies' attacks, bonus time and the next chapter; then the rules spawning rests on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Defines;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
	/// <summary>The first screen line that starts so, or null.</summary>
	static string Line(string strStart) { return Host.Screen().FirstOrDefault(s => s.StartsWith(strStart)); }
	/// <summary>The number after the word strKey in a screen line ("hp 80/100" gives 80).</summary>
	internal static float Val(string strLine, string strKey)
	{
		string[] a = strLine.Split(' ');
		return float.Parse(a[Array.IndexOf(a, strKey) + 1].Split('/')[0], CultureInfo.InvariantCulture);
	}

	[Fact]
	public void HeroRunsCameraFollowsGroundLeapfrogsAndTheHudShowsTheRun()
	{
		StartStage(3);
		Run("wait 0.1");
		List<string> screen = Host.Screen();
		// Chapters 0-2 (6 + 7 + 8 long, 2 of bonus time each) are counted as done; 149 in all.
		foreach (string s in new[] { "label textChNum: 3", "label textTotalDist: 149", "label textDist: 27", "label textCurHp: 100",
			"label textMaxHp: / 100", "slider HpBar: 1", "slider energyBar: 0", "ground land0: x 0 uv 0.01" })
			Assert.Contains(s, screen);
		Assert.StartsWith("label textNotice: Chapter 3", Line("label textNotice"));
		Run("wait 2.2");
		// The sky has moved 3/13 of the way to the end sky; the hero runs 5 a second, the camera 12 ahead.
		Assert.Equal("sky: color 0.86 0.84 0.91", Line("sky"));
		float x = Val(Line("hero"), "x");
		Assert.InRange(x, 10.5f, 11.5f);
		Assert.Equal(x + 12, Val(Line("camera"), "x"), 2);
		Assert.Equal(27 + (int)x / 10f, Val(Line("label textDist"), "textDist:"), 2);
		// Past 3 (the chapter's fLvUpDist) the enemies level up.
		Assert.True(Until(() => Line("label textNotice: Enemies grow stronger!") != null, 5));
		Assert.InRange(Val(Line("label textDist"), "textDist:"), 30.1f, 30.7f);
		// Past the first piece's middle, the piece behind moves 40.75 ahead of the other; both scroll.
		Assert.True(Until(() => Line("ground land0: x 81.5") != null, 5));
		Assert.InRange(Val(Line("ground land0"), "uv"), 0.35f, 0.45f);
		Assert.Equal(Val(Line("ground land0"), "uv"), Val(Line("ground land1"), "uv"));
		// The dash enemy was blocked (energy) and ran into the hero (HP); the gauges show both.
		string strHero = Line("hero");
		Assert.Equal(Val(strHero, "hp") / 100, Val(Line("slider HpBar:"), "HpBar:"), 2);
		Assert.Equal(Val(strHero, "stamina") / 100, Val(Line("slider energyBar"), "energyBar:"), 2);
		Assert.True(Val(strHero, "hp") < 100 && Val(strHero, "stamina") > 0);
		NoException();
	}

	[Fact]
	public void ChaptersNewMonsterComesFirstAtItsHeightWithItsBarAndLabel()
	{
		StartStage(5);
		// Chapter 5's new monster, the flying fighter, comes first, 24 ahead, at a flying height.
		Assert.True(Until(() => Line("enemy") != null, 3));
		string e = Line("enemy");
		Assert.StartsWith("enemy MeleeFly(Clone)", e);
		Assert.Contains(Val(e, "y"), new[] { 9.2f, 10f, 11.1f });
		Assert.InRange(Val(e, "x") - Val(Line("hero"), "x"), 22.5f, 24.5f);
		// Its HP bar and level label (the chapter starts at level 3) follow it on the UI camera.
		Assert.Contains("label LvText(Clone): Lv.3", Host.Screen());
		Run("wait 0.1");
		for (int i = 0; i < 2; i++, Run("wait 0.5"))
		{
			Vector3 v = GameObject.Find("MeleeFly(Clone)").transform.position;
			PlayManager pm = MyProfile.g_manager;
			Vector3 vBar = pm.m_UICam.ViewportToWorldPoint(pm.m_cam.WorldToViewportPoint(v + new Vector3(-0.5f, 4.2f)));
			Vector3 vLabel = pm.m_UICam.ViewportToWorldPoint(pm.m_cam.WorldToViewportPoint(v + new Vector3(-0.1f, 4.7f)));
			Assert.Equal(vBar.x, GameObject.Find("HpBar(Clone)").transform.position.x, 3);
			Assert.Equal(vBar.y, GameObject.Find("HpBar(Clone)").transform.position.y, 3);
			Assert.Equal(vLabel.x, GameObject.Find("LvText(Clone)").transform.position.x, 3);
		}
		NoException();
	}

	[Fact]
	public void PicksKeepTheirHeightsAndArmourTrapsLieAtTheEnemyPointBombsCountDown()
	{
		MyProfile.g_data.fMaxHp = 3000;	// a hero upgraded enough to see chapters 6 to 8 through
		StartStage(6, 3);
		// Ground enemies stand at the hero's height with one armoured part (as chapters 6-8 say), flying
		// ones at the three heights, traps lie on the ground at the enemy point, bombs count down.
		HashSet<string> setSeen = new HashSet<string>();
		List<string> listCount = new List<string>();
		for (int i = 0; i < 450 && !(setSeen.Contains("Trap") && listCount.Count > 2 && MyProfile.g_manager.chapterManager.nCurChapter == 7); i++)
		{
			Run("wait 0.2");
			List<string> screen = Host.Screen();
			float xHero = Val(Line("hero"), "x");
			foreach (string s in screen.Where(s => s.StartsWith("enemy ") || s.StartsWith("projectile ")))
			{
				string strName = s.Substring(s.IndexOf(' ') + 1, s.IndexOf('(') - s.IndexOf(' ') - 1);
				if (strName == "MeleeFly" || strName == "RangeFly") Assert.Contains(Val(s, "y"), new[] { 9.2f, 10f, 11.1f });
				else if (s.StartsWith("enemy ")) Assert.True(Val(s, "y") == 9f && s.Split(' ').Count(w => w == "Head" || w == "Body") == 1, s);
				if (strName == "Trap" && setSeen.Add(strName)) Assert.InRange(Val(s, "x") - xHero, 21.5f, 24f);
				if (strName == "Trap") Assert.Equal(8.2f, Val(s, "y"));
				setSeen.Add(strName);
			}
			if (screen.Any(s => s.StartsWith("projectile TimeBomb")))
				listCount = listCount.Union(screen.Where(s => s.StartsWith("label LvText(Clone): ") && s.Length == 22)).ToList();
		}
		Assert.Superset(new HashSet<string> { "ShieldFix", "Trap", "TimeBomb" }, setSeen);
		// The fuse shows the whole seconds left, counting down.
		List<string> listDigit = listCount.ConvertAll(s => s.Substring(21));
		Assert.True(listDigit.IndexOf("2") < listDigit.IndexOf("1") && int.Parse(listDigit[0]) <= 3, string.Join(" ", listDigit));
		NoException();
	}

	[Fact]
	public void MeleeEnemyAimsSwingsAndLeavesAfterItsAttack()
	{
		StartStage(2);
		// The heavy soldier (chapter 2's new monster) aims once the hero is within 5; the hero stops there.
		Assert.True(Until(() => (Line("enemy MeleePower") ?? "").Contains(" Aim"), 8));
		Run("press Stop");
		string strWhere = Line("enemy MeleePower").Split(' ').Last().Substring(3);
		Assert.InRange(Val(Line("enemy MeleePower"), "x") - Val(Line("hero"), "x"), 4.5f, 5.001f);
		Transform enemy = GameObject.Find("MeleePower(Clone)").transform, weapon = enemy.Find("weapon");
		Assert.True(weapon.position.x > enemy.position.x);	// drawn back
		Assert.True(Until(() => Line("enemy MeleePower").EndsWith(" Attack" + strWhere), 0.6f));
		Run("wait 0.05");	// swung in front, at the height it aimed at
		Assert.True(weapon.position.x < enemy.position.x);
		Assert.Equal(new[] { 10.4f, 9.6f, 8.7f }[Array.IndexOf(new[] { "High", "Mid", "Low" }, strWhere)], weapon.position.y, 3);
		Assert.True(Until(() => Line("enemy MeleePower").EndsWith(" Stand"), 0.6f));
		// Three seconds after its swing it leaves the field, unhurt.
		Run("wait 2.7");
		Assert.Contains("hp 260/260", Line("enemy MeleePower"));
		Run("wait 0.4");
		Assert.Null(Line("enemy MeleePower"));
		NoException();
	}

	[Fact]
	public void DasherChargesArcherShootsFlyerFiresOncePastShieldSoldierHolds()
	{
		// Chapter 3 begins with the dash enemy: with a warning it charges, weapon out.
		StartStage(3);
		Assert.True(Until(() => Line("enemy MeleeDash") != null, 3));
		Assert.Contains("sound warning", output.ToString());
		Assert.Contains(" Attack", Line("enemy MeleeDash"));
		float x = Val(Line("enemy MeleeDash"), "x");
		Run("wait 0.5");
		Assert.Equal(x - 3, Val(Line("enemy MeleeDash"), "x"), 1);
		// Chapter 1 begins with the archer: it aims, then shoots an arrow from its bow toward the hero.
		StartStage(1);
		Assert.True(Until(() => Line("projectile Arrow") != null, 3));
		string strArcher = Line("enemy RangeNormal");
		Assert.Contains(" Attack", strArcher);
		x = Val(Line("projectile Arrow"), "x");
		Assert.Equal(Val(strArcher, "x") - 0.5f, x, 0);
		Run("wait 0.3");
		Assert.True(Val(Line("projectile Arrow"), "x") < x - 4);
		// Chapter 4 begins with the flying shooter: it shoots once, when the hero has passed under it.
		StartStage(4, 2);
		Assert.True(Until(() => Line("enemy RangeFly") != null, 3));
		Assert.Equal(11.1f, Val(Line("enemy RangeFly"), "y"));
		int nShots = 0, nLast = 0;
		for (int i = 0; i < 600 && Line("enemy RangeFly") != null; i++, Run("wait 0.0167"))
		{
			int n = Host.Screen().Count(s => s.StartsWith("projectile Arrow"));
			if (n > nLast && nShots++ == 0) Assert.True(Val(Line("enemy RangeFly"), "x") < Val(Line("hero"), "x"));
			nLast = n;
		}
		Assert.Equal(1, nShots);
		// Chapter 6 begins with the shield soldier: it holds its place in its attack pose.
		StartStage(6);
		Assert.True(Until(() => Line("enemy ShieldFix") != null, 3));
		Assert.Contains(" Attack", Line("enemy ShieldFix"));
		x = Val(Line("enemy ShieldFix"), "x");
		Run("wait 1");
		Assert.Equal(x, Val(Line("enemy ShieldFix"), "x"));
		NoException();
	}

	[Fact]
	public void BonusTimeAtTheChaptersEndThenTheNextChapterAndItsAchievement()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(null);
		MyProfile.g_data.fMaxHp = 3000;
		StartStage(5);
		// Chapter 5 is 9 long: then bonus time, the sky turns to the bonus sky, gold items stream in high.
		Assert.True(Until(() => Line("label textNotice: Bonus Time!") != null, 25));
		Assert.InRange(Val(Line("label textDist"), "textDist:"), 57, 57.2f);
		int nGold = MyProfile.g_data.nGold;
		Run("wait 2.1");
		Assert.Equal("sky: color 1 0.8 0.4", Line("sky"));
		List<string> listItem = Host.Screen().Where(s => s.StartsWith("item GItem(Clone)")).ToList();
		Assert.True(listItem.Count >= 3);
		Assert.All(listItem, s => Assert.InRange(Val(s, "y"), 9.7f, 13f));
		Assert.Null(Line("enemy ShieldFix"));
		// After 2 of bonus time chapter 6 begins: its notice, its number, its new monster first, and A2.
		Assert.True(Until(() => Line("label textNotice: Chapter 6") != null, 3));
		Assert.Contains("label textChNum: 6", Host.Screen());
		Run("wait 1.1");
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_A2: 100%", output.ToString());
		Assert.StartsWith("label textNotice: Achievement: Reached chapter 6!", Line("label textNotice"));
		Assert.True(Until(() => Line("enemy ShieldFix") != null, 4));
		// The low gold items meet the hero on the way.
		Assert.True(Until(() => MyProfile.g_data.nGold > nGold, 4));
		// Chapter 12, the last, unlocks A3 as it begins.
		StartStage(12);
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_A3: 100%", Run("wait 1.1"));
		NoException();
	}

	[Fact]
	public void ChapterPicksFollowTheWeightsAndTheTotalsAreTheSums()
	{
		StartStage(1);
		ChapterManager cm = MyProfile.g_manager.chapterManager;
		ChapterInfo ch = cm.listChapter[1];
		// Enemies MeleeNormal 2, RangeNormal 1; throws Dagger 2, Arrow 1; bonuses 1, 1, 2.
		Assert.Equal(new[] { 3f, 3f, 4f }, new[] { ch.fTotalEnemyRate, ch.fTotalThrowRate, ch.fTotalBonus });
		FieldInfo fiEnemy = typeof(ChapterManager).GetField("nextEnemy", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo fiThrow = typeof(ChapterManager).GetField("nextTItemPf", BindingFlags.NonPublic | BindingFlags.Instance);
		int nMelee = 0, nDagger = 0;
		for (int i = 0; i < 3000; i++)
		{
			cm.GetNextEnemy();
			cm.GetNextThrow();
			if (((Enemy)fiEnemy.GetValue(cm)).monType == MON_TYPE.MeleeNormal) nMelee++;
			if (((GameObject)fiThrow.GetValue(cm)).name == "Dagger") nDagger++;
		}
		Assert.InRange(nMelee, 1900, 2100);
		Assert.InRange(nDagger, 1900, 2100);
	}

	[Fact]
	public void EnemyPoolHandsOutItsEnemiesInARingStartingFromTheSecond()
	{
		StartStage(0);
		EnemyPool pool = MyProfile.g_manager.chapterManager.listEnemy.Find(p => p.type == MON_TYPE.ShieldMove);
		Enemy first = pool.GetCurrent();
		Enemy[] arr = { pool.GetNext(), pool.GetNext(), pool.GetNext(), pool.GetNext(), pool.GetNext() };
		Assert.Equal(4, arr.Take(4).Distinct().Count());
		Assert.Same(first, arr[3]);
		Assert.Same(arr[0], arr[4]);
		Assert.All(arr, e => Assert.False(e.gameObject.activeSelf));
	}
}
