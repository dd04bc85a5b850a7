using System.IO;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    [Fact]
    public void SettingsAndUpgradesAreReadBackOnTheNextStart()
    {
        Play.Start();
        PlayerData.SetSetting("StartAt5", 1);
        PlayerData.SetUpgrade("Health", 2);
        Play.Restart();
        Assert.Equal(1, PlayerData.GetSetting("StartAt5"));
        Assert.Equal(2, PlayerData.GetUpgrade("Health"));
    }
}
