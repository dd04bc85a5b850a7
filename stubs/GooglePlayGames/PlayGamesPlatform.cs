// Stand-in for the Play Games plug-in: a local player signs in, scores and achievement progress are kept for the run, saved-game slots are kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform instance;

        bool signedIn;
        Dictionary<string, long> scores = new Dictionary<string, long>();
        Dictionary<string, double> achievements = new Dictionary<string, double>();
        Dictionary<int, byte[]> slots = new Dictionary<int, byte[]>();

        public static void Activate()
        {
            Social.Active = instance = instance ?? new PlayGamesPlatform();
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds at once and calls back true, whereas the real plug-in can
            // fail or be cancelled.
            signedIn = true;
            callback(true);
        }

        // A leaderboard keeps the best score reported to it.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if(signedIn && (!scores.TryGetValue(board, out best) || score > best))
            {
                scores[board] = score;
            }
            callback(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if(signedIn)
            {
                achievements[achievementID] = progress;
            }
            callback(signedIn);
        }

        public void ShowLeaderboardUI()
        {
            // Only logs the kept scores, where the plug-in opens its leaderboard screen.
            Debug.Log("Leaderboards:" + (scores.Count == 0 ? " none yet" : ""));
            foreach(KeyValuePair<string, long> s in scores)
            {
                Debug.Log("  " + s.Key + ": " + s.Value);
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements:" + (achievements.Count == 0 ? " none yet" : ""));
            foreach(KeyValuePair<string, double> a in achievements)
            {
                Debug.Log("  " + a.Key + ": " + a.Value + "%");
            }
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            // Slots stay in memory for this run and never conflict.
            slots[slot] = data;
            listener.OnStateSaved(true, slot);
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            byte[] data;
            slots.TryGetValue(slot, out data);
            listener.OnStateLoaded(true, slot, data);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
        void OnStateSaved(bool success, int slot);
    }
}
