// Stand-in for Google Play Games' saved games: nothing opens with nobody signed in; signed in, games are kept in memory by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Here the values count up from 0, whereas the real enum fixes Success at 1 and gives the
    /// errors negative numbers.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success,
        InternalError,
        BadInputError,
        TimeoutError,
        AuthenticationError
    }

    /// <summary>
    /// Only UseOriginal is here; the real enum also has UseLongestPlaytime and UseUnmerged.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseOriginal
    }

    /// <summary>
    /// The real interface also gives IsOpen, Filename, Description and the last-modified time; this
    /// stub gives only TotalTimePlayed.
    /// </summary>
    public interface ISavedGameMetadata
    {
        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public class SavedGameMetadataUpdate
    {
        private TimeSpan? updatedPlayedTime;
        private string updatedDescription;

        internal TimeSpan? UpdatedPlayedTime { get { return updatedPlayedTime; } }
        internal string UpdatedDescription { get { return updatedDescription; } }

        private SavedGameMetadataUpdate(TimeSpan? playedTime, string description)
        {
            updatedPlayedTime = playedTime;
            updatedDescription = description;
        }

        /// <summary>
        /// The real builder can also set a PNG cover image; this one sets only played time and
        /// description.
        /// </summary>
        public class Builder
        {
            private TimeSpan? playedTime;
            private string description;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string newDescription)
            {
                description = newDescription;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(playedTime, description);
            }
        }
    }

    /// <summary>
    /// Saved games by name, for the signed-in player. A game is read or committed through the
    /// metadata its open returned; a commit closes that metadata. Every answer comes on the next
    /// frame.
    /// </summary>
    internal class InMemorySavedGameClient : ISavedGameClient
    {
        private class StoredGame
        {
            public byte[] data = new byte[0];
            public TimeSpan totalTimePlayed;
            public string description = string.Empty;
        }

        private class Metadata : ISavedGameMetadata
        {
            public string filename;
            public bool isOpen;
            public TimeSpan totalTimePlayed;

            public TimeSpan TotalTimePlayed { get { return totalTimePlayed; } }
        }

        private static Dictionary<string, StoredGame> games = new Dictionary<string, StoredGame>();

        public static void Clear()
        {
            games.Clear();
        }

        /// <summary>
        /// source and resolutionStrategy are ignored, since one in-memory copy per name leaves no
        /// cache or conflict; the real client reads by the source and settles conflicts by the
        /// strategy.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!Social.localUser.authenticated)
            {
                Answer(callback, SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (string.IsNullOrEmpty(filename))
            {
                Answer(callback, SavedGameRequestStatus.BadInputError, null);
                return;
            }
            StoredGame game;
            if (!games.TryGetValue(filename, out game))
            {
                game = new StoredGame();
                games[filename] = game;
            }
            Metadata metadata = new Metadata();
            metadata.filename = filename;
            metadata.isOpen = true;
            metadata.totalTimePlayed = game.totalTimePlayed;
            Answer(callback, SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameRequestStatus status = Check(metadata);
            byte[] data = null;
            if (status == SavedGameRequestStatus.Success)
            {
                data = (byte[])games[((Metadata)metadata).filename].data.Clone();
            }
            Host.Post(delegate { completedCallback(status, data); });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(metadata);
            if (status == SavedGameRequestStatus.Success && (updateForMetadata == null || updatedBinaryData == null))
            {
                status = SavedGameRequestStatus.BadInputError;
            }
            if (status != SavedGameRequestStatus.Success)
            {
                Answer(callback, status, null);
                return;
            }

            Metadata opened = (Metadata)metadata;
            StoredGame game = games[opened.filename];
            game.data = (byte[])updatedBinaryData.Clone();
            if (updateForMetadata.UpdatedPlayedTime.HasValue)
            {
                game.totalTimePlayed = updateForMetadata.UpdatedPlayedTime.Value;
            }
            if (updateForMetadata.UpdatedDescription != null)
            {
                game.description = updateForMetadata.UpdatedDescription;
            }
            opened.isOpen = false;

            Metadata committed = new Metadata();
            committed.filename = opened.filename;
            committed.totalTimePlayed = game.totalTimePlayed;
            Answer(callback, SavedGameRequestStatus.Success, committed);
        }

        private static SavedGameRequestStatus Check(ISavedGameMetadata metadata)
        {
            if (!Social.localUser.authenticated)
            {
                return SavedGameRequestStatus.AuthenticationError;
            }
            Metadata opened = metadata as Metadata;
            if (opened == null || !opened.isOpen || !games.ContainsKey(opened.filename))
            {
                return SavedGameRequestStatus.BadInputError;
            }
            return SavedGameRequestStatus.Success;
        }

        private static void Answer(Action<SavedGameRequestStatus, ISavedGameMetadata> callback,
            SavedGameRequestStatus status, ISavedGameMetadata metadata)
        {
            Host.Post(delegate { callback(status, metadata); });
        }
    }
}
