using UnityEngine;

/// <summary>
/// Keeps achievement progress in PlayerData (100 = unlocked) and reports it while signed in.
/// </summary>
public static class AchievementsManager
{
    public static void UpdateAchievement(string id, int amount, bool absolute)
    {
        int progress = absolute ? amount : PlayerData.GetAchievement(id, 0) + amount;
        PlayerData.SetAchievement(id, progress);

        if(Social.localUser.authenticated)
        {
            Social.ReportProgress(id, progress, (bool success) => { });
        }
    }
}
