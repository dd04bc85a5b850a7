/*
 * Checks that PlayerData keeps what it stores across a restart, deletes a category's file once it
 * is emptied or reset, and that AchievementsManager either overwrites or adds to achievement
 * progress.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    [Fact]
    public void TutorialsSettingsUpgradesAndAchievementsAreReadBackOnTheNextStart()
    {
        Play.Start();
        PlayerData.AddTutorial("Tutorial_block_1");
        PlayerData.SetSetting("StartAt5", 1);
        PlayerData.SetUpgrade("Health", 2);
        PlayerData.SetAchievement("Reach 10x", 100);
        // The restart makes each getter below return the value stored before it.
        Play.Restart();
        Assert.True(PlayerData.TutorialShown("Tutorial_block_1"));
        Assert.Equal(1, PlayerData.GetSetting("StartAt5"));
        Assert.Equal(2, PlayerData.GetUpgrade("Health"));
        Assert.Equal(100, PlayerData.GetAchievement("Reach 10x"));
    }

    [Fact]
    public void RemovingTheLastEntryOrResettingDeletesTheFile()
    {
        Play.Start();
        string settings = Path.Combine(Application.persistentDataPath, "settings.pd");
        PlayerData.SetSetting("A", 1);
        PlayerData.SetSetting("B", 2);
        PlayerData.RemoveSetting("A");
        // Removing A rewrites the file as JSON that holds only the remaining key.
        Assert.Equal("{\"B\":2}", File.ReadAllText(settings));
        PlayerData.RemoveSetting("B");
        // With its last key gone, the file itself is deleted rather than left as an empty object.
        Assert.False(File.Exists(settings));
        PlayerData.SetUpgrade("Coins", 5);
        PlayerData.ResetUpgrades();
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "upgrades.pd")));
        Play.Restart();
        // Missing keys read as 0, both for the reset upgrade and for the removed setting.
        Assert.Equal(0, PlayerData.GetUpgrade("Coins"));
        Assert.Equal(0, PlayerData.GetSetting("B"));
    }

    [Fact]
    public void AchievementProgressIsSetWhenAbsoluteAndAddedOtherwise()
    {
        Play.Start();
        AchievementsManager.UpdateAchievement("Collect orbs", 1, false);
        AchievementsManager.UpdateAchievement("Collect orbs", 2, false);
        // Non-absolute updates add, so 1 then 2 gives 3, while the absolute 100 below replaces the
        // total.
        Assert.Equal(3, PlayerData.GetAchievement("Collect orbs"));
        AchievementsManager.UpdateAchievement("Collect orbs", 100, true);
        Assert.Equal(100, PlayerData.GetAchievement("Collect orbs"));
    }
}
