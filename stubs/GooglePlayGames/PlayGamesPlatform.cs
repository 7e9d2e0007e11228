// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform, BasicApi.PlayGamesClientConfiguration).
// Sign-in itself goes through UnityEngine.Social.localUser.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            PlayGamesPlatform.configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            // Only creates and returns the shared instance; the plug-in's Activate also makes it
            // Social.Active.
            return instance ?? (instance = new PlayGamesPlatform());
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public readonly bool savedGamesEnabled;

        private PlayGamesClientConfiguration(bool savedGamesEnabled)
        {
            this.savedGamesEnabled = savedGamesEnabled;
        }

        public class Builder
        {
            private bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(savedGames);
            }
        }
    }
}
