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
}
