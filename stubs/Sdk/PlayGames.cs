// Stand-in of the Google Play Games plugin for running the game headless; not the plugin. A sign-in stand-in:
// the local player signs in at once, scores are printed and accepted.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            EngineHost.Print("[PlayGames] local player signed in");
            callback?.Invoke(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public ILocalUser localUser => user;

        /// <summary>
        /// The configuration is ignored here; the real plugin applies it to the client that
        /// Activate then installs.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
            EngineHost.Print("[PlayGames] InitializeInstance");
        }

        public static void Activate()
        {
            Social.Active = Instance;
            EngineHost.Print("[PlayGames] Activate");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            EngineHost.Print("[PlayGames] ReportScore " + score + " on " + board);
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            EngineHost.Print("[PlayGames] ShowLeaderboardUI");
        }
    }
}
