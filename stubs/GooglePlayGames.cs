// Stand-in of the Google Play Games plug-in: Activate makes Social.Active a local platform that
// signs its player in on the next frame, accepts the scores and achievements its signed-in player
// reports, keeps them, and prints them when its leaderboard or achievements UI is shown. No app id
// is configured.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private readonly BasicApi.PlayGamesLocalUser m_LocalUser = new BasicApi.PlayGamesLocalUser();
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		public static PlayGamesPlatform Activate()
		{
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public ILocalUser localUser
		{
			get { return m_LocalUser; }
		}

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			user.Authenticate(callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (m_LocalUser.authenticated && (!Scores.ContainsKey(board) || Scores[board] < score))
				Scores[board] = score;
			callback(m_LocalUser.authenticated);
		}

		public void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			if (m_LocalUser.authenticated)
				Achievements[achievement] = progress;
			callback(m_LocalUser.authenticated);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("LEADERBOARD: " + (Scores.Count == 0 ? "no scores" : string.Join(", ", Scores)));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("ACHIEVEMENTS: " + (Achievements.Count == 0 ? "none" : string.Join(", ", Achievements)));
		}

		public override string ToString()
		{
			return "PlayGamesPlatform";
		}
	}

	public static class GameInfo
	{
		public static bool ApplicationIdInitialized()
		{
			return false;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			Engine.s_NextFrame.Add(() =>
			{
				authenticated = true;
				callback(true);
			});
		}
	}
}
