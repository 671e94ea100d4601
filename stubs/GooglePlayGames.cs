// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): signs in the local player RUNNER_PLAYER_ID,
// keeps the achievement progress reported while signed in and prints it when the achievements UI is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get; private set; }

        public string id
        {
            get
            {
                string playerId = Environment.GetEnvironmentVariable("RUNNER_PLAYER_ID");
                return string.IsNullOrEmpty(playerId) ? "local-player" : playerId;
            }
        }

        public string userName { get { return id; } }

        // Sign-in answers on the next frame, as the real sign-in is asynchronous.
        public void Authenticate(Action<bool> callback)
        {
            Action answer = null;
            answer = () =>
            {
                EngineLoop.FrameDone -= answer;
                authenticated = true;
                callback(true);
            };
            EngineLoop.FrameDone += answer;
        }

        public void SignOut() { authenticated = false; }

        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated) this.progress[achievementID] = progress;
            callback(authenticated);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements: " + (progress.Count == 0 ? "none" : string.Join(", ", progress.Select(p => p.Key + " " + p.Value))));
        }
    }
}
