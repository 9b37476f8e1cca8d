// Stand-in for Google Play Games: configuration and activation; the saved-game client keeps games in memory.
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        private ISavedGameClient savedGameClient = new InMemorySavedGameClient();

        public static bool DebugLogEnabled { get; set; }

        static PlayGamesPlatform()
        {
            UnityEngine.Host.Reset += delegate
            {
                instance = null;
                configuration = null;
                DebugLogEnabled = false;
                InMemorySavedGameClient.Clear();
            };
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        /// <summary>
        /// The real Activate also sets Social.Active to this platform; this stub only returns
        /// Instance.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public ISavedGameClient SavedGame
        {
            get { return savedGameClient; }
        }
    }
}
