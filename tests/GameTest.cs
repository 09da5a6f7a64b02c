// The tests' base: each test starts from a fresh data folder and fresh game statics, with the
// output captured, and drives the host's scenes with the host's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter oldOut = Console.Out;
	protected readonly string strDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(strDataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", strDataPath);
		Defines.MyProfile.g_data = new Defines.PlayData();
		Defines.MyProfile.bLite = true;
		Defines.MyProfile.bNaver = false;
		Defines.MyProfile.bEndless = false;
		Defines.MyProfile.nScore = 0;
		Defines.MyProfile.nPlayChapter = 0;
		Defines.MyProfile.BgmMgr = new Defines.BgmManager();
		GooglePlayGames.PlayGamesPlatform.Instance.Reset();
		Time.timeScale = 1f;
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(oldOut);
		try { Directory.Delete(strDataPath, true); } catch (IOException) { }
	}

	/// <summary>Runs host commands and gives back what they printed.</summary>
	protected string Run(params string[] lines)
	{
		int nStart = output.GetStringBuilder().Length;
		foreach (string line in lines) Host.Do(line);
		return output.ToString().Substring(nStart);
	}
	protected string Screen() { return string.Join("\n", Host.Screen()); }
	protected void NoException() { Assert.DoesNotContain("Exception", output.ToString()); }

	/// <summary>Starts the stage at chapter n on a seeded random; a seasoned profile is past its
	/// tutorials and has met every monster, so nothing pauses the run.</summary>
	protected static void StartStage(int nChapter, int nSeed = 1, bool bSeasoned = true)
	{
		Defines.PlayData d = Defines.MyProfile.g_data;
		if (bSeasoned)
		{
			d.bTutorial = d.bTuto4 = d.bTuto5 = d.bTuto6 = d.bTuto7 = d.bTuto8 = d.bTuto9 = d.bTuto10 = d.bTuto11 = true;
			d.listShowMon.AddRange((Defines.MON_TYPE[])Enum.GetValues(typeof(Defines.MON_TYPE)));
		}
		UnityEngine.Random.seed = nSeed;
		Defines.MyProfile.nPlayChapter = nChapter;
		Host.Start(2);
	}

	/// <summary>Runs frames until cond holds, at most fMax seconds.</summary>
	protected static bool Until(Func<bool> cond, float fMax)
	{
		for (int i = 0; i < fMax * 60 && !cond(); i++) Engine.Frame();
		return cond();
	}
}
