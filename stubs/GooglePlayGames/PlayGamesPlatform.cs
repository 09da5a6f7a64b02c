// Stand-in for the Google Play Games platform: a local sign-in service that keeps each leaderboard's
// best score and each achievement's progress, and prints what it does.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		bool m_bSignedIn, m_bSignedOut;
		readonly Dictionary<string, long> m_dicScore = new Dictionary<string, long>();
		readonly Dictionary<string, double> m_dicProgress = new Dictionary<string, double>();


		PlayGamesPlatform() { }

		/// <summary>For tests: signs the player out; sign-in then fails until Reset.</summary>
		public void SignOut() { m_bSignedIn = false; m_bSignedOut = true; }
		/// <summary>For tests: a fresh service, not signed in yet, with no scores and no progress.</summary>
		public void Reset() { m_bSignedIn = m_bSignedOut = false; m_dicScore.Clear(); m_dicProgress.Clear(); }

		public void Authenticate(Action<bool> callback)
		{
			m_bSignedIn = !m_bSignedOut;
			Console.WriteLine(m_bSignedIn ? "sign-in: local player" : "sign-in: failed");
			if (callback != null) callback(m_bSignedIn);
		}
		public bool IsAuthenticated() { return m_bSignedIn; }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (m_bSignedIn)
			{
				long best;
				if (!m_dicScore.TryGetValue(board, out best) || score > best) m_dicScore[board] = best = score;
				Console.WriteLine("leaderboard " + board + ": score " + score + ", best " + best);
			}
			else Console.WriteLine("leaderboard " + board + ": not signed in");
			if (callback != null) callback(m_bSignedIn);
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (m_bSignedIn)
			{
				double old;
				if (!m_dicProgress.TryGetValue(achievementId, out old) || progress > old) m_dicProgress[achievementId] = progress;
				Console.WriteLine("achievement " + achievementId + ": " + m_dicProgress[achievementId] + "%");
			}
			else Console.WriteLine("achievement " + achievementId + ": not signed in");
			if (callback != null) callback(m_bSignedIn);
		}

		public void ShowLeaderboardUI(string board)
		{
			long best;
			Console.WriteLine("leaderboard " + board + ": " + (m_dicScore.TryGetValue(board, out best) ? "best " + best : "no score"));
		}
		public void ShowAchievementsUI()
		{
			if (m_dicProgress.Count == 0) Console.WriteLine("achievements: none");
			foreach (KeyValuePair<string, double> kv in m_dicProgress) Console.WriteLine("achievement " + kv.Key + ": " + kv.Value + "%");
		}
	}
}
