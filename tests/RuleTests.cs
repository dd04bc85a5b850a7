/*
 * Exercises the game's rules through scripted play: damage, shields and boosts, block progress and
 * continues, colour and powerup spawning, shop offers, music layer timing and a cloud save round
 * trip. Each test first brings the game to a scene with Play.Start, ToGame, ToMenu or Continue. It
 * then drives time and input with Play.Do, Pick and DropUntil. Finally it checks public state,
 * named private fields read through Play.Private, and the sounds and objects recorded on Host.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the features rest on.
public class ProtagonistTests
{
    [Fact]
    public void ShieldPointsTakeTheHitFirstATimedShieldTakesAllAndHalfDamageRoundsDown()
    {
        Play.ToGame();
        Protagonist p = Protagonist.Instance;
        p.AddShield(4);
        // The 4 shield points absorb 4 of the 10 damage and the other 6 come off health, leaving
        // 24, yet the result still reports Shield.
        Assert.Equal(Protagonist.DamageTaken.Shield, p.TakeDamage(10));
        Assert.Equal(24, p.health);
        Assert.Equal(0, p.shield);
        // A second hit straight away does nothing, so the 0.6 s waits below let each later hit
        // land.
        Assert.Equal(Protagonist.DamageTaken.None, p.TakeDamage(10));
        Play.Do("wait 0.6");
        p.AddShieldTime(2f);
        // A timed shield absorbs the whole hit, so health stays at 24.
        Assert.Equal(Protagonist.DamageTaken.Shield, p.TakeDamage(10));
        Assert.Equal(24, p.health);
        // Waiting past the 2 s shield lets the next hit reach health.
        Play.Do("wait 2.1");
        p.takeHalfDamage = true;
        // Half damage rounds down: 15 becomes 7, and 24 minus 7 leaves 17.
        Assert.Equal(Protagonist.DamageTaken.Health, p.TakeDamage(15));
        Assert.Equal(17, p.health);
        Play.Do("wait 0.6");
        // Damage beyond the remaining health stops at 0 and ends the game.
        p.TakeDamage(40);
        Assert.Equal(0, p.health);
        Assert.True(GameManager.Instance.gameEnded);
    }

    [Fact]
    public void OvershieldRisesAboveTheMaximumAndAFillStopsThere()
    {
        Play.ToGame();
        Protagonist p = Protagonist.Instance;
        // A plain fill stops at the maximum of 10, so 25 only gives 10.
        p.AddShield(25);
        Assert.Equal(10, p.shield);
        // The overshield flag lets the shield rise past the maximum, here to 15.
        p.AddShield(5, true);
        Assert.Equal(15, p.shield);
        // A plain fill never lowers an overshield: above the maximum it leaves 15 unchanged.
        p.AddShield(5);
        Assert.Equal(15, p.shield);
    }

    [Fact]
    public void ABoostKeepsThePlayerInvincibleUntilHalfASecondAfterItEnds()
    {
        Play.ToGame();
        Protagonist p = Protagonist.Instance;
        p.BoostForSeconds(1f);
        Assert.True(p.isBoosting);
        Assert.Equal(Protagonist.DamageTaken.None, p.TakeDamage(10));
        // The one-second boost has ended, but invincibility lasts another half second.
        Play.Do("wait 1.1");
        Assert.False(p.isBoosting);
        Assert.True(p.isInvincible);
        // A new boost within that half second keeps it.
        p.BoostForSeconds(1f);
        Play.Do("wait 0.5");
        // Half a second into the renewed boost, the hit is still ignored.
        Assert.Equal(Protagonist.DamageTaken.None, p.TakeDamage(10));
        Play.Do("wait 1.1");
        // At 1.6 s after the renewal, both the boost and its extra half second are over, so the
        // hit reaches health.
        Assert.Equal(Protagonist.DamageTaken.Health, p.TakeDamage(10));
    }
}

public class GameManagerTests
{
    [Fact]
    public void ProgressGainsScaleWithColourPowerupProgressWithTheLevelAndTheComboFollows()
    {
        Play.ToGame();
        PlayerData.AddTutorial("Tutorial_block_1");
        GameManager gm = GameManager.Instance;
        // A full gain adds all of 1.2.
        gm.AdjustProgress(1.2f);
        Assert.Equal(1.2f, gm.blockProgress, 4);
        // With false the same 1 adds only 0.5, so 1.2 becomes 1.7.
        gm.AdjustProgress(1f, false);
        Assert.Equal(1.7f, gm.blockProgress, 4);
        // Progress never drops below 0.
        gm.AdjustProgress(-5f);
        Assert.Equal(0f, gm.blockProgress);
        for(int i = 0; i < 4; i++)
        {
            Play.Pick("GreenOrb");
        }
        // Four green orbs, picked with full colour reached along the way, raise progress to 1.125.
        Assert.Equal(1.125f, gm.blockProgress, 4);
        // The combo counter shows the four pickups after a short wait.
        Play.Do("wait 0.1");
        Assert.Equal(4, gm.currCombo);
        // Progress is capped at 3, and reaching the cap starts a boost.
        gm.AdjustProgress(2f);
        Assert.Equal(3f, gm.blockProgress);
        Assert.True(Protagonist.Instance.isBoosting);
    }

    [Fact]
    public void AContinueRestoresItsSaveOnceAndPicksTheBlockSetOfItsDifficulty()
    {
        Play.Start("Menu", false, true);
        // These Continue_ settings are read when the Game scene starts after the restart.
        PlayerData.BatchSettings(new StrInt("Continue_difficulty", 4), new StrInt("Continue_score", 1234), new StrInt("Continue_maxHealth", 40), new StrInt("Continue_maxShield", 20), new StrInt("Continue_shield", 5), new StrInt("Continue_boostLevel", 2));
        Play.Restart("Game", false, true);
        Play.Do("wait 0.1");
        Assert.Equal(4, GameManager.Instance.currDifficulty);
        // Score keeps rising during the 0.1 s wait, hence a range that starts at the saved 1234.
        Assert.InRange(GameManager.Instance.currScore, 1234, 1300);
        Assert.Equal(40, Protagonist.Instance.health);
        Assert.Equal(25, Protagonist.Instance.shield);
        Assert.Equal(2, Powerup.boostLevel);
        // Difficulty 4 selects the Fast block set, which appears as a label.
        Assert.True(Play.Shows("label  Current block set: Fast"));
        // The continue difficulty is cleared once used, so a later start does not restore it
        // again.
        Assert.Equal(0, PlayerData.GetSetting("Continue_difficulty"));
    }

    [Fact]
    public void AStartPointIsCappedAtTenXAndSavedAsAContinueWhileUpgradesApply()
    {
        Play.Start();
        PlayerData.SetSetting("StartAt", 12);
        PlayerData.SetUpgrade("Health", 1);
        Play.Restart("Game");
        Play.Do("wait 0.1");
        // A start point of 12 is capped, and the run begins at difficulty 9.
        Assert.Equal(9, GameManager.Instance.currDifficulty);
        // The start point is consumed and saved as a continue at the same difficulty.
        Assert.Equal(0, PlayerData.GetSetting("StartAt"));
        Assert.Equal(9, PlayerData.GetSetting("Continue_difficulty"));
        // Health upgrade level 1 gives a maximum health of 40.
        Assert.Equal(40, Protagonist.Instance.maxHealth);
    }

    [Fact]
    public void WithoutAFurtherBlockSetTheRunSpeedsUpEveryFewCylinders()
    {
        Play.Continue(2);
        GameManager gm = GameManager.Instance;
        Play.DropUntil(() => gm.currDifficulty == 4);
        // At difficulty 4 the speed factor is still 1; reaching 5 raises it to 1.25.
        Assert.Equal(1f, Play.Private<float>(gm, "lateGameSpeedFactor"));
        Play.DropUntil(() => gm.currDifficulty == 5);
        Assert.Equal(1.25f, Play.Private<float>(gm, "lateGameSpeedFactor"));

        // A run that starts past the last set gets what a run that climbed there has.
        Play.Continue(4);
        gm = GameManager.Instance;
        // Continuing straight from 4 gives the same 1, and climbing to 5 gives the same 1.25.
        Assert.Equal(1f, Play.Private<float>(gm, "lateGameSpeedFactor"));
        Play.DropUntil(() => gm.currDifficulty == 5);
        Assert.Equal(1.25f, Play.Private<float>(gm, "lateGameSpeedFactor"));
    }

    [Fact]
    public void EnteringABlockThatStopsPowerupsCutsABoost()
    {
        Play.ToGame();
        PlayerData.AddTutorial("Tutorial_block_1");
        GameManager gm = GameManager.Instance;
        Protagonist p = Protagonist.Instance;
        // The loop stops once a dropped block has stopPowerups set, or after 40 tries.
        for(int i = 0; i < 40 && !(gm.newDroppedBlock != null && gm.newDroppedBlock.stopPowerups); i++)
        {
            // Below max progress, whose own boost would hide the cut.
            gm.AdjustProgress(1.1f - gm.blockProgress);
            // Each pass starts a fresh 2.9 s boost, so one is always running when a block is
            // entered.
            p.BoostForSeconds(2.9f, true);
            Play.Do("wait 0.1", "enter DropTrigger");
        }
        Assert.True(gm.newDroppedBlock.stopPowerups);
        // Entering the block cut the boost to a short remainder, well under its 2.9 s.
        Assert.InRange(p.boostTime, 0.01f, 0.65f);
    }
}

public class PowerupTests
{
    [Fact]
    public void ColourFillsWithOneColourDrainsWithAnotherAndFullColourDoublesCoins()
    {
        Play.Continue(2);
        Play.Pick("GreenOrb");
        // Two green orbs pay 15 coins each, 30 in all, without aligning the colour yet.
        Play.Pick("GreenOrb");
        Assert.Equal(Powerup.PickupColor.None, Powerup.currentColorAlignment);
        Assert.Equal(30, PlayerData.GetUpgrade("Coins"));
        Play.Pick("GreenOrb");
        // The third green orb aligns the colour and pays another 15.
        Assert.Equal(Powerup.PickupColor.Green, Powerup.currentColorAlignment);
        Assert.Equal(45, PlayerData.GetUpgrade("Coins"));
        Play.Pick("GreenOrb");
        // At full colour the fourth orb pays double, 30, bringing the total to 75.
        Assert.Equal(75, PlayerData.GetUpgrade("Coins"));
        Play.Pick("BlueOrb");
        // One blue orb drains the green amount to 0.65 and drops the alignment.
        Assert.Equal(0.65f, Powerup.currColorAmount, 4);
        Assert.Equal(Powerup.PickupColor.None, Powerup.currentColorAlignment);
        Play.Pick("BlueOrb");
        Play.Pick("BlueOrb");
        // Two more blue orbs empty the colour to 0; three further ones then align it to blue.
        Assert.Equal(0f, Powerup.currColorAmount);
        for(int i = 0; i < 3; i++)
        {
            Play.Pick("BlueOrb");
        }
        Assert.Equal(Powerup.PickupColor.Blue, Powerup.currentColorAlignment);
        // Filling picks play orb-1 to orb-3, a pick at full colour repeats orb-3, and each
        // draining pick plays orb-reset.
        Assert.Equal(new[] { "orb-1", "orb-2", "orb-3", "orb-3", "orb-reset", "orb-reset", "orb-reset", "orb-1", "orb-2", "orb-3" }, Host.sounds);
    }

    [Fact]
    public void HigherDifficultiesKeepMoreObstaclesAndSpawnSeveralPowerupsAtOnce()
    {
        Play.Continue(3);
        // Waits for a plain block once progress has reached 1.
        Play.DropUntil(() => Play.Latest("PlainBlock") != null && GameManager.Instance.blockProgress >= 1f);
        Transform block = Play.Latest("PlainBlock").transform;
        // At difficulty 3 that block keeps 2 or 3 of its obstacles.
        Assert.InRange(Host.objects.Count(o => o.name == "Obstacle" && o.transform.root == block), 2, 3);
        // Polls for up to 20 s until a spawned powerup appears.
        for(int i = 0; i < 200 && !Host.objects.Any(o => o.name.EndsWith("(Clone)") && o.GetComponent<Powerup>() != null); i++)
        {
            Play.Do("wait 0.1");
        }
        // Powerups appear two at a time at this difficulty.
        Assert.Equal(2, Host.objects.Count(o => o.name.EndsWith("(Clone)") && o.GetComponent<Powerup>() != null));
    }

    [Fact]
    public void WithoutConcurrentPowerupsASpawnOfNothingWaitsForTheNext()
    {
        Play.ToGame();
        PlayerData.AddTutorial("Tutorial_block_1");
        PowerupGenerator generator = PowerupGenerator.Instance;
        generator.concurrentPowerups = false;
        PUSpawnpoints group = generator.spawnGroups[0];
        PowerupSpawnpoint[] points = group.spawnPoints;
        // With its spawn points removed, the first group's spawns produce nothing.
        group.spawnPoints = new PowerupSpawnpoint[0];
        Play.DropUntil(() => GameManager.Instance.blockProgress >= 1f);
        Play.Do("wait 13");
        // After 13 s, the empty spawns have not left the generator stuck in noSpawning.
        Assert.False(PowerupGenerator.noSpawning);
        group.spawnPoints = points;
        // With the points restored, a powerup appears within the next 5.1 s.
        Play.Do("wait 5.1");
        Assert.Contains(Host.objects, o => o.name.EndsWith("(Clone)") && o.GetComponent<Powerup>() != null);
    }
}

public class ShopTests
{
    [Fact]
    public void PagesStartAtZeroAndEndWithTheList()
    {
        Play.Start();
        ShopGUI shop = Play.Get<ShopGUI>("Menu");
        shop.nextPageAt = new[] { 5 };
        shop.listUpto = 4;
        // Waits through the menu intro, taps, and opens the shop.
        Play.Do("wait 2.1", "tap", "wait 3.1", "click Upgrades & skins");
        Assert.True(Play.Shows("label  Health"));
        Assert.True(Play.Shows("label  Gold skin"));
        // The only page break is at 5 and the list ends at 4, so no >> button is offered.
        Assert.False(Play.Shows("button >>"));
    }

    [Fact]
    public void LevelsCoinsAndListConditionsDecideWhatIsOffered()
    {
        Play.ToMenu();
        PlayerData.SetUpgrade("Health", 3);
        PlayerData.SetUpgrade("Shield", 2);
        Play.Do("click Upgrades & skins");
        // At these levels, one upgrade shows as maxed out and another costs 200.
        Assert.True(Play.Shows("label  Maxed out"));
        Assert.True(Play.Shows("label  Cost : 200"));
        Play.Do("click >>");
        Assert.True(Play.Shows("label  Mega shield"));
        // Flipping listIfGreater on the seventh upgrade's list condition removes Mega shield from
        // the page.
        Play.Get<ShopGUI>("Menu").upgrades[6].listCondition.listIfGreater = false;
        Play.Do("wait 0.1");
        Assert.False(Play.Shows("label  Mega shield"));
    }
}

public class MusicTests
{
    [Fact]
    public void ALayerChangeWaitsForABeatDivisibleByShiftOnBeatAndAnUnknownLayerIsDropped()
    {
        Play.ToGame();
        PlayerData.AddTutorial("Tutorial_block_1");
        // Entering the trigger starts the music.
        Play.Do("enter MusicTrigger", "wait 0.6");
        MusicPulse.SetBGM(1);
        Play.Do("wait 1");
        // The change to layer 1 waits for a suitable beat, so after a second only layer 0 has
        // played.
        Assert.Equal(new[] { "calm-layer0" }, Host.sounds);
        Play.Do("wait 0.5");
        Assert.Contains("calm-intro", Host.sounds);
        // The old layer fades out as the new one fades in.
        BGMHolder[] layers = Play.Private<BGMHolder[]>(Play.Get<MusicPulse>("Music"), "bgms");
        // During the cross-fade the two volumes add up to 1.
        Assert.Equal(1f, layers[0].source.volume + layers[1].source.volume, 3);
        // Layer 7 does not exist, so the request is dropped and no higher layer starts.
        MusicPulse.SetBGM(7);
        Play.Do("wait 4.5");
        Assert.DoesNotContain(Host.sounds, s => s.Contains("layer3") || s.Contains("layer2"));
    }

    [Fact]
    public void ANewLayerStartsAtTheSamePlaceInItsBar()
    {
        Play.ToGame();
        PlayerData.AddTutorial("Tutorial_block_1");
        Play.Do("enter MusicTrigger", "wait 4.5");
        MusicPulse.SetBGM(3);
        // The switch to layer 3 waits for an allowed beat before it plays.
        Play.Do("wait 1.6");
        Assert.Contains("calm-layer3", Host.sounds);
        // Changed at 6 s, two seconds into its four-second bar of 8 beats.
        Assert.InRange(MusicPulse.currentBeat, 4, 5);
    }

    [Fact]
    public void AnIntroWaitsForTheMusicAndSetsMayHaveFewerLayersAndAnotherTempo()
    {
        Play.Start("Game");
        BGMset calm = Host.Find("Music calm").GetComponent<BGMset>();
        BGMset drive = Host.Find("Music drive").GetComponent<BGMset>();
        // Calm keeps 3 layers and borrows drive's intro for its first layer; drive keeps 2 layers
        // at 60 BPM.
        calm.bgms = calm.bgms.Take(3).ToArray();
        calm.bgms[0].introClip = drive.bgms[1].introClip;
        drive.bgms = drive.bgms.Take(2).ToArray();
        drive.BPM = 60f;
        PlayerData.AddTutorial("Tutorial_block_1");
        Play.Do("wait 1");
        // Nothing plays before the trigger is entered.
        Assert.Empty(Host.sounds);
        Play.Do("enter MusicTrigger", "wait 0.1");
        // Entering the trigger plays only the intro given to the first layer.
        Assert.Equal(new[] { "drive-intro" }, Host.sounds);
        // Reaching difficulty 1 moves the music on to the next set.
        Play.DropUntil(() => GameManager.Instance.currDifficulty == 1);
        Play.Do("wait 0.1");
        // The second layer, not playing, takes the next set's at once, tempo and all.
        BGMHolder second = Play.Private<BGMHolder[]>(Play.Get<MusicPulse>("Music"), "bgms")[1];
        Assert.Equal("drive-layer1", second.audioClip.name);
        Assert.Equal(60f, second.bpm);
    }
}

public class CloudSaveTests
{
    [Fact]
    public void ALoadedSaveKeepsItsValues()
    {
        Play.Start();
        GameObject cloud = new GameObject("Cloud");
        cloud.AddComponent<GUIText>();
        GPGSinitiate gpgs = cloud.AddComponent<GPGSinitiate>();
        PlayGamesPlatform.Activate();
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
        // Writes a JSON save holding 5 coins to state 0 and then loads it back into the component.
        platform.UpdateState(0, System.Text.Encoding.Default.GetBytes("{\"Coins\":5}"), gpgs);
        platform.LoadState(0, gpgs);
        Assert.Equal(5, Play.Private<Dictionary<string, int>>(gpgs, "saveData")["Coins"]);
    }
}
