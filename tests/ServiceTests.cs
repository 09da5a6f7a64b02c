// The menu's jobs that run through the Play Games, analytics and store stand-ins.
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
	[Fact]
	public void CompetitiveModeStartsWithFixedStatsOnlyWhenSignedIn()
	{
		// All four levels are saved at 5 to show that competitive mode ignores them and uses fixed
		// stats of 80 damage, 100 health and no gold or crit bonus.
		MenuTests.SaveProfile(d => { d.nDmgLv = 5; d.nHpLv = 5; d.nGoldLv = 5; d.nCriLv = 5; });
		Host.Start(1);
		Run("click CompMode");
		Assert.Contains("panel popupPanel: shown", Host.Screen());
		Assert.StartsWith("Competitive mode", MenuTests.Text("textPopText"));
		Run("click BuyYes");
		Defines.PlayData data = Defines.MyProfile.g_data;
		Assert.Equal(new object[] { 80f, 100f, 0, 0, true },
			new object[] { data.fAttackDmg, data.fMaxHp, data.nExtraGoldRate, data.nCritRate, Defines.MyProfile.bEndless });
		string strOut = Run("wait 1.1");
		Assert.Contains("analytics: PlayInfo Played chapter 0", strOut);
		Assert.Contains("scene 2 loaded", strOut);

		// Signed out, the same clicks only show the sign-in notice and leave bEndless false, so no
		// stage loads.
		PlayGamesPlatform.Instance.SignOut();
		Defines.MyProfile.bEndless = false;
		Host.Start(1);
		Run("click CompMode", "click BuyYes");
		Assert.Equal("Please sign in first.", MenuTests.Text("textNotice"));
		Assert.False(Defines.MyProfile.bEndless);
		Assert.DoesNotContain("scene 2 loaded", Run("wait 1.1"));
	}

	[Fact]
	public void ScoreBackInTheMenuIsReportedShownAndCleared()
	{
		// A score of 500 beats the saved 300: it is sent to the leaderboard, becomes the high
		// score, and nScore is cleared to 0.
		MenuTests.SaveProfile(d => d.nHighScore = 300);
		Defines.MyProfile.nScore = 500;
		Host.Start(1);
		Assert.Contains("leaderboard LEADERBOARD_ID: score 500, best 500", output.ToString());
		Assert.Equal(500, Defines.MyProfile.g_data.nHighScore);
		Assert.Equal(0, Defines.MyProfile.nScore);
		Run("wait 1.1");
		Assert.Equal("Score: 500", MenuTests.Text("textNotice"));

		Defines.MyProfile.nScore = 200;
		// This start reads the saved profile, which still holds 300, while the leaderboard keeps
		// the best of 500 it was sent earlier, so 200 changes neither.
		Host.Start(1);
		Assert.Equal(300, Defines.MyProfile.g_data.nHighScore);
		Assert.Contains("leaderboard LEADERBOARD_ID: score 200, best 500", output.ToString());
		Run("wait 1.1");
		Assert.Equal("Score: 200", MenuTests.Text("textNotice"));
	}

	[Fact]
	public void RatingPopupOpensAtTheThresholdAndNoMovesIt()
	{
		MenuTests.SaveProfile(d => d.nLastChapter = 5);
		// At chapter 5 with a threshold of 3 the rating popup opens and offers 2000 gold;
		// declining raises the stored threshold to 8, so the next start shows no popup.
		PlayerPrefs.SetInt("Rated", 3);
		Host.Start(1);
		Run("wait 0.6");
		Assert.Contains("panel popupPanel: shown", Host.Screen());
		Assert.Equal("Reward : 2000 Gold", MenuTests.Text("textPopReward"));
		Assert.Contains("sound cancel", Run("click BuyNo"));
		Assert.Equal(8, PlayerPrefs.GetInt("Rated"));
		Host.Start(1);
		Run("wait 0.6");
		Assert.Contains("panel popupPanel: hidden", Host.Screen());
	}

	[Fact]
	public void RatingYesPaysAtLeast1000SavesOpensStoreHidesRateAndUnlocksA1()
	{
		// A fresh start stores 3 as the threshold; chapter 2 is under it, so the popup stays
		// hidden and has to be opened with the rate button, which offers 1000 gold, making 10 +
		// 1000 = 1010.
		MenuTests.SaveProfile(d => { d.nGold = 10; d.nLastChapter = 2; });
		Host.Start(1);
		Assert.Equal(3, PlayerPrefs.GetInt("Rated"));
		Run("wait 0.6");
		Assert.Contains("panel popupPanel: hidden", Host.Screen());
		Run("click RateButton");
		Assert.Equal("Reward : 1000 Gold", MenuTests.Text("textPopReward"));
		Assert.Matches("open URL https://play.google.com/store/apps/details\\?id=\\S+Lite\r?\n", Run("click BuyYes"));
		List<string> screen = Host.Screen();
		Assert.Contains("label textGold: 1010", screen);
		Assert.DoesNotContain(screen, s => s.StartsWith("button RateButton"));
		Assert.Equal(1010, MenuTests.LoadProfile().nGold);
		Assert.Contains("achievement ACHIEVEMENT_ID_1: 100%", Run("wait 1.1"));
		Host.Start(1);
		Assert.DoesNotContain(Host.Screen(), s => s.StartsWith("button RateButton"));
	}

	[Fact]
	public void AchievementAndRankScreensNeedSignIn()
	{
		Host.Start(1);
		// Signed in by default, the two screens report only that nothing is recorded yet.
		Assert.Contains("achievements: none", Run("click ShowA"));
		Assert.Contains("leaderboard LEADERBOARD_ID: no score", Run("click ShowRank"));
		PlayGamesPlatform.Instance.SignOut();
		Host.Start(1);
		Assert.DoesNotContain("leaderboard", Run("click ShowRank"));
		Assert.Equal("Please sign in first.", MenuTests.Text("textNotice"));
		// After 3.5 seconds ShowA sends nothing but shows the sign-in notice again, so its alpha
		// is back above 0.9.
		Assert.DoesNotContain("achievement", Run("wait 3.5", "click ShowA"));
		Assert.True(GameObject.Find("textNotice").GetComponent<UILabel>().alpha > 0.9f);
	}

	[Fact]
	public void FirstClearUnlocksA4AndThirdA5EachOnce()
	{
		// One clear unlocks achievement 4 once; restarting with the same profile unlocks nothing,
		// and three clears unlock achievement 5 the same way.
		MenuTests.SaveProfile(d => d.nClearCount = 1);
		Host.Start(1);
		Assert.Contains("achievement ACHIEVEMENT_ID_4: 100%", Run("wait 1.1"));
		Assert.Equal("Achievement: First clear!", MenuTests.Text("textNotice"));
		Host.Start(1);
		Assert.DoesNotContain("achievement", Run("wait 1.1"));
		MenuTests.SaveProfile(d => d.nClearCount = 3);
		Host.Start(1);
		Assert.Contains("achievement ACHIEVEMENT_ID_5: 100%", Run("wait 1.1"));
		Host.Start(1);
		Assert.DoesNotContain("achievement", Run("wait 1.1"));
	}
}
