// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): signs in the local player RUNNER_PLAYER_ID,
// keeps the achievement progress reported while signed in, as the service keeps it for the player, in a file of the
// player's data folder, and prints it when the achievements UI is shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        // Each launch activates a new platform; what lasts past a launch is in the player's data folder.
        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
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

        string ProgressFile { get { return Path.Combine(Application.persistentDataPath, "achievements-" + id + ".txt"); } }

        Dictionary<string, double> Progress()
        {
            return File.Exists(ProgressFile) ? File.ReadAllLines(ProgressFile).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => double.Parse(p[1], CultureInfo.InvariantCulture)) : new Dictionary<string, double>();
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
            {
                Dictionary<string, double> kept = Progress();
                kept[achievementID] = progress;
                File.WriteAllLines(ProgressFile, kept.Select(p => p.Key + " " + p.Value.ToString(CultureInfo.InvariantCulture)));
            }
            callback(authenticated);
        }

        public void ShowAchievementsUI()
        {
            Dictionary<string, double> progress = Progress();
            Console.WriteLine("Achievements: " + (progress.Count == 0 ? "none" : string.Join(", ", progress.Select(p => p.Key + " " + p.Value))));
        }
    }
}
