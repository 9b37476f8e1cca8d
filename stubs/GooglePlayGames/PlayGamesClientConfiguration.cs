// Stand-in for Google Play Games' client configuration and its builder.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool SavedGamesEnabled { get; private set; }

        private PlayGamesClientConfiguration(bool savedGamesEnabled)
        {
            SavedGamesEnabled = savedGamesEnabled;
        }

        public class Builder
        {
            private bool savedGamesEnabled;

            public Builder EnableSavedGames()
            {
                savedGamesEnabled = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(savedGamesEnabled);
            }
        }
    }

    /// <summary>
    /// The real enum also has ReadNetworkOnly.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}
