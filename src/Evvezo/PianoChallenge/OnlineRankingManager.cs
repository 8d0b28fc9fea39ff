/*
 * Keeps one shared copy of the global ranking and exposes the list and the player's position once
 * loaded. RequestRankingData throttles calls by time and load state, then LoadLocalRanking reads
 * the ranking from a local file, sets the status and runs the caller's callback before returning.
 * Ranks and MyRank return null and 0 until a load succeeds.
 */
using System;
using System.Collections.Generic;

namespace Evvezo.PianoChallenge
{
    public class OnlineRankingManager : Singleton<OnlineRankingManager>
    {
        private enum Status
        {
            NOT_LOADED,
            LOADING,
            LOADED
        }


        private GlobalRankingUser globalRanking;
        private Status status;
        /// <summary>
        /// Starting at 1970 puts the first call far past the 30-second limit, so the first request
        /// always loads.
        /// </summary>
        private DateTime lastRequestTime = new DateTime(1970, 1, 1);

        private static readonly string LOCAL_RANKING = "global_rank";
        private static readonly double MAX_REQUEST_INTERVAL_IN_SECONDS = 30;

        public bool RankingLoaded
        {
            get
            {
                return status == Status.LOADED;
            }
        }

        public List<GlobalRankingModel> Ranks
        {
            get
            {
                return RankingLoaded ? globalRanking.data : null;
            }
        }

        public int MyRank
        {
            get
            {
                // index_me is zero-based, so index_me 4 gives rank 5; zero means no ranking is
                // held.
                return RankingLoaded ? globalRanking.index_me + 1 : 0;
            }
        }

        public void RequestRankingData(Action<bool> OnRankingDataReceived)
        {
            // Within 30 s of the last request, or while one loads, answer with what is held.
            if (status == Status.LOADING || (DateTime.Now - lastRequestTime).TotalSeconds < MAX_REQUEST_INTERVAL_IN_SECONDS)
            {
                OnRankingDataReceived(RankingLoaded);
                return;
            }
            lastRequestTime = DateTime.Now;
            status = Status.LOADING;
            LoadLocalRanking(OnRankingDataReceived);
        }

        private void LoadLocalRanking(Action<bool> OnFinishedRequestParseCloud)
        {
            UnityEngine.Debug.LogError("Load Local ranking");
            globalRanking = FileUtilities.DeserializeObjectFromFile<GlobalRankingUser>(LOCAL_RANKING);
            if (globalRanking.data != null && globalRanking.data.Count > 0)
            {
                // The first entry is dropped before the list is exposed, so Ranks holds one item
                // fewer than the file.
                globalRanking.data.RemoveAt(0);
                status = Status.LOADED;
                OnFinishedRequestParseCloud(true);
            }
            else
            {
                status = Status.NOT_LOADED;
                OnFinishedRequestParseCloud(false);
            }
        }
    }
}
