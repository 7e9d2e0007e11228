// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms (sign-in is the user named in PLAY_GAMES_USER; reports go to the log).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string userName { get; private set; } = "";
            internal bool authenticated;
            public void Authenticate(Action<bool> callback)
            {
                string user = Environment.GetEnvironmentVariable("PLAY_GAMES_USER");
                // Sign-in succeeds only when PLAY_GAMES_USER holds a non-empty name, unlike Unity,
                // where the active social platform decides; the reports below only log and answer
                // with that state.
                authenticated = !string.IsNullOrEmpty(user);
                userName = authenticated ? user : "";
                Debug.Log(authenticated ? "Signed in to the games service as " + user : "Games service sign-in failed");
                callback?.Invoke(authenticated);
            }
        }

        static ILocalUser user;
        public static ILocalUser localUser => user ??= new LocalUser();
        internal static void Reset() => user = null;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log($"Achievement {achievementID} progress {progress}");
            callback?.Invoke(((LocalUser)localUser).authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"Score {score} reported to leaderboard {board}");
            callback?.Invoke(((LocalUser)localUser).authenticated);
        }
    }
}
