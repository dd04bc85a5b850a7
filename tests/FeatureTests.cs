/*
 * Plays the game's scenes end to end through the Play and Host helpers, then checks what the
 * screen lines, log output, saved data and singletons show. Each test first brings the game to a
 * known point with Play.Start, ToMenu, ToGame or Continue. It then drives the game with scripted
 * steps such as "wait", "tap", "hold", "click", "enter" or "escape" passed to Play.Do. Screen
 * lines start with a padded kind, so "label  " and "button " tell shown text apart from something
 * clickable. Some tests write PlayerData or singleton fields directly so they can reach a late
 * state without playing up to it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a feature, played from the example's start.
public class FeatureTests
{
    [Fact]
    public void TitleGoesFromLogoToTapToStartToIntroToMenu()
    {
        Play.Start();
        // By the bounds checked here, the logo lasts between 1 and 2.1 seconds before the tap
        // prompt appears. After the tap, the intro lasts between 1 and 3.1 seconds before the menu
        // appears.
        Play.Do("wait 1");
        Assert.False(Play.Shows("label  Tap to start"));
        Play.Do("wait 1.1");
        Assert.True(Play.Shows("label  Tap to start"));
        Play.Do("tap", "wait 1");
        Assert.False(Play.Shows("label  Tap to start"));
        Assert.False(Play.Shows("button Start playing"));
        Play.Do("wait 2.1");
        Assert.True(Play.Shows("button Start playing"));
    }

    [Fact]
    public void NewGameOffersStartPointsOnceUnlocked()
    {
        Play.ToGame();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(0, GameManager.Instance.currDifficulty);

        // With 200 coins, the 150-coin 5X start can be bought. The 1000-coin 10X start shows only
        // as a label, not a button.
        PlayerData.SetSetting("StartAt5", 1);
        PlayerData.SetSetting("StartAt10", 1);
        PlayerData.SetUpgrade("Coins", 200);
        Play.Do("escape", "click Exit to menu", "wait 0.1", "click Start playing");
        Assert.True(Play.Shows("button Start at 1X"));
        Assert.True(Play.Shows("label  Start at 10X Cost : 1000"));
        Play.Do("click Start at 5X Cost : 150", "wait 0.1");
        // 200 coins minus the 150-coin cost leaves 50. Difficulty is counted from zero, so "5X" is
        // currDifficulty 4, and the next visit offers "Continue (5x)".
        Assert.Equal(50, PlayerData.GetUpgrade("Coins"));
        Assert.Equal(4, GameManager.Instance.currDifficulty);

        Play.Do("escape", "click Exit to menu", "wait 0.1", "click Start playing");
        Assert.True(Play.Shows("button Continue (5x)"));

        // A menu without a shop still offers the continue.
        Host.Set(Play.Get<MenuGUI>("Menu"), "shopGUI", null);
        Play.Do("wait 0.1");
        Assert.True(Play.Shows("button Continue (5x)"));
        Assert.True(Play.Shows("button Back"));
    }

    [Fact]
    public void OptionsSwitchSoundsMusicGlowVisualsAndResetTutorials()
    {
        Play.ToMenu();
        PlayerData.AddTutorial("Tutorial_block_1");
        // Each toggle is clicked once from its default, so every setting flips: sound, music and
        // glow turn off, and visuals drop from High to Normal.
        Play.Do("click Options", "click Sounds: On", "click Music: On", "click Pulsing glow: On", "click Visuals: High", "click Reset tutorials");
        // Turning sounds off is saved as SFX 0 and also mutes the listener.
        Assert.Equal(0, PlayerPrefs.GetInt("SFX", 1));
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(MusicPulseApply.pulseOn);
        Assert.False(PlayerData.TutorialShown("Tutorial_block_1"));
        Assert.True(Play.Shows("button Visuals: Normal"));
        Assert.False(Play.Shows("button Reset tutorials"));

        Play.Do("click Back", "click Start playing", "wait 0.1");
        Bloom bloom = Play.Get<Bloom>("Main Camera");
        Assert.False(bloom.enabled);
        // Normal visuals leave bloom off. Switching back and turning sounds on again from the
        // pause menu takes effect at once, with SFX saved as 1.
        Play.Do("escape", "click Visuals: Normal", "click Sounds: Off");
        Assert.True(bloom.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("SFX", 1));

        // With the music off only the player's sounds are heard.
        Play.Do("click Resume", "enter MusicTrigger", "wait 0.1");
        Protagonist.Instance.TakeDamage(10);
        // Play.Restart keeps PlayerPrefs, so the music and glow settings checked after it come
        // from the file saved earlier.
        Assert.Equal(new[] { "damage" }, Host.sounds);

        Play.Restart();
        Play.Do("wait 2.1", "tap", "wait 3.1", "click Options");
        Assert.True(Play.Shows("button Music: Off"));
        Assert.True(Play.Shows("button Pulsing glow: Off"));
    }

    [Fact]
    public void ExtrasShowAchievementsTheIntroCreditsAndFacebookConnect()
    {
        Play.ToMenu();
        Play.Do("click Extras");
        Assert.Contains("Achievements:", Play.Output("click Achievements"));
        Assert.Contains("Opening http://youtu.be/FI9SiRVF2bk", Play.Output("click Watch intro on YouTube"));
        // Credits replace the Extras menu. Holding for 6 seconds runs them out, and the Extras
        // menu comes back.
        Play.Do("click Credits", "wait 3");
        Assert.Contains(Host.screen, s => s.StartsWith("text   Credits"));
        Assert.False(Play.Shows("label  Extras"));
        Play.Do("hold", "wait 6", "release");
        Assert.True(Play.Shows("label  Extras"));
        Assert.DoesNotContain(Host.screen, s => s.StartsWith("text   Credits"));
        // After connecting, the Connect button is gone, because the login state is checked through
        // FB.IsLoggedIn.
        Play.Do("click Connect");
        Assert.True(FB.IsLoggedIn);
        Assert.False(Play.Shows("button [facebook] Connect"));
    }

    [Fact]
    public void LeaderboardsShowTheReportedScoreAndTopCylinder()
    {
        Play.ToMenu();
        // Before any score is reported, the leaderboard lists nothing. After reaching difficulty 1
        // and dying from 30 damage, both the cylinder count and the final score have been
        // reported.
        Assert.Contains("none yet", Play.Output("click Leaderboards"));
        Play.Do("click Start playing", "wait 0.1");
        Play.DropUntil(() => GameManager.Instance.currDifficulty == 1);
        Play.Do("wait 1.5");
        Protagonist.Instance.TakeDamage(30);
        Play.Do("wait 1");
        string shown = Play.Output("click Leaderboards");
        Assert.Contains("LEADERBOARD_CYLINDER_ID: 1", shown);
        Assert.Contains("LEADERBOARD_SCORE_ID: " + GameManager.Instance.currScore, shown);
    }

    [Fact]
    public void EscapeUnwindsCreditsAndSubmenusThenAsksToQuit()
    {
        Play.ToMenu();
        // Each escape closes one layer: first the credits, then Extras, then it leaves the main
        // menu and asks to quit.
        Play.Do("click Extras", "click Credits", "wait 3", "escape");
        Assert.True(Play.Shows("label  Extras"));
        Play.Do("escape");
        Assert.True(Play.Shows("button Start playing"));
        Play.Do("escape");
        Assert.True(Play.Shows("label  Leaving the tower already?"));
        Play.Do("click No, keep climbing");
        Assert.True(Play.Shows("button Start playing"));
        Play.Do("escape");
        Assert.Contains("Application.Quit", Play.Output("click Yes, quit"));
    }

    [Fact]
    public void ShopPagesListsAndBuysWithConfirmation()
    {
        // Passing debug: true starts with 25000 coins, so paying the 100-coin Health cost leaves
        // 24900, and the next Health level costs 250.
        Play.ToMenu(debug: true);
        Play.Do("click Upgrades & skins");
        Assert.True(Play.Shows("label  Cost : 100"));
        // Clicking a cost opens a confirmation. Escape dismisses it without buying, and only "Yes"
        // spends coins.
        Play.Do("click Reset", "click Cost : 100");
        Assert.True(Play.Shows("label  Upgrade Health for"));
        Play.Do("escape");
        Assert.True(Play.Shows("button Cost : 100"));
        Play.Do("click Cost : 100", "click Yes");
        Assert.Equal(1, PlayerData.GetUpgrade("Health"));
        Assert.Equal(24900, PlayerData.GetUpgrade("Coins"));
        Assert.True(Play.Shows("button Cost : 250"));

        Play.Do("click >>");
        Assert.True(Play.Shows("label  Selected"));
        Assert.False(Play.Shows("label  Mega shield"));
        // On the second page, the 400-coin pack buys the gold pack and also sets Skin to 1.
        Play.Do("click Cost : 400", "click Yes");
        Assert.Equal(1, PlayerData.GetUpgrade("GoldPack"));
        Assert.Equal(1, PlayerData.GetUpgrade("Skin"));

        // Once a run is saved to continue at difficulty 2, the skins page reports that skins are
        // unavailable instead of listing them.
        PlayerData.SetSetting("Continue_difficulty", 2);
        Play.Do("click Back", "click Upgrades & skins", "click >>");
        Assert.False(Play.Shows("label  Gold skin"));
        Assert.Contains(Host.screen, s => s.StartsWith("label  Skins are unavailable"));
        Play.Do("escape");
        Assert.True(Play.Shows("button Start playing"));
    }

    [Fact]
    public void TheRunMovesScoresAndSpinsTheCurrentBlock()
    {
        // Starting at the Menu scene with editor: true, the steps are 2.1 seconds for the logo, a
        // tap, and 3.1 seconds of intro before the menu.
        Play.Start("Menu", editor: true);
        Play.Do("wait 2.1", "tap", "wait 3.1", "click Start playing", "wait 0.1");
        Assert.True(Play.Shows("label  Current block set: Easy"));
        Transform block = Play.Get<Transform>("StartBlock");
        float y = block.position.y;
        Play.Do("wait 1");
        // In its first second, the start block falls 3 units and the score reaches 3.
        Assert.Equal(-3f, block.position.y - y, 1);
        Assert.Equal(3, GameManager.Instance.currScore);
        // A tap at 0.9 across the screen spins the block so its forward points to +x. Two left
        // steps turn it to -x. A tap at the middle, 0.5, leaves it where it is.
        Play.Do("tap 0.9");
        Assert.Equal(1f, block.forward.x, 3);
        Play.Do("left", "left");
        Assert.Equal(-1f, block.forward.x, 3);
        Play.Do("tap 0.5");
        Assert.Equal(-1f, block.forward.x, 3);
    }

    [Fact]
    public void DroppingBlocksProgressesThroughACylinderToTheNextDifficulty()
    {
        Play.ToGame();
        Play.Do("enter DropTrigger", "wait 0.1");
        // One drop trigger adds 0.5 to blockProgress. The next plain block is spawned 10 units
        // above the start block.
        Assert.Equal(0.5f, GameManager.Instance.blockProgress);
        Assert.Equal(10f, Play.Latest("PlainBlock").transform.position.y - Play.Get<Transform>("StartBlock").position.y, 0);
        Play.DropUntil(() => GameManager.Instance.isCylinderMode);
        Assert.True(GameManager.Instance.cylinderSpeedFX.enableEmission);
        Transform cylinder = Play.Latest("CylinderBlock").transform;
        Vector3 turned = Quaternion.Euler(0f, -90f, 0f) * cylinder.forward;
        // Holding for 0.1 seconds sets cylinderSpin to -1. By release, the cylinder has turned 90
        // degrees about y, matching the precomputed turned vector.
        Play.Do("hold 0.1", "wait 0.483");
        Assert.Equal(-1, Protagonist.Instance.cylinderSpin);
        Play.Do("release");
        Assert.Equal(turned.x, cylinder.forward.x, 1);
        Assert.Equal(turned.z, cylinder.forward.z, 1);
        Play.Do("enter DropTrigger", "wait 0.1");
        Assert.Equal(1, GameManager.Instance.currDifficulty);
        Assert.False(GameManager.Instance.isCylinderMode);
        // Leaving the cylinder raises currDifficulty from 0 to 1 and resets progress to 0.01. It
        // also saves 1 as the difficulty to continue from and pays out coins.
        Assert.Equal(0.01f, GameManager.Instance.blockProgress);
        Assert.Equal(1, PlayerData.GetSetting("Continue_difficulty"));
        Assert.True(PlayerData.GetUpgrade("Coins") > 0);
    }

    [Fact]
    public void LeavingATurnTurnsTheRigAndThePlayer()
    {
        Play.ToGame();
        Play.DropUntil(() => Play.Latest("TurnBlock") != null);
        // Leaving a turn block starts the turn and sets the player's "Turn left" animation flag.
        // Two seconds later the turn is done and the rig faces +x.
        Play.Do("exit Turn");
        Assert.True(GameManager.Instance.isTurning);
        Assert.True(Play.Get<Animator>("Player").GetBool("Turn left"));
        Play.Do("wait 2");
        Assert.False(GameManager.Instance.isTurning);
        Assert.Equal(1f, Play.Get<Transform>("Rig").forward.x, 3);
    }

    [Fact]
    public void AnObstacleCostsHealthAndProgressAndShakesTheCamera()
    {
        Play.ToGame();
        Play.DropUntil(() => GameManager.Instance.blockProgress >= 1f && Play.Latest("PlainBlock") != null);
        Transform block = Play.Latest("PlainBlock").transform;
        // Exactly one obstacle belongs to the newest plain block.
        Assert.Single(Host.objects, o => o.name == "Obstacle" && o.transform.root == block);
        Play.Do("enter Obstacle");
        // One obstacle takes 10 of the 30 health and cuts blockProgress from at least 1 back to
        // 0.5.
        Assert.Equal(20, Protagonist.Instance.health);
        Assert.Equal(0.5f, GameManager.Instance.blockProgress, 3);
        Assert.True(Play.Get<Animator>("Main Camera").GetBool("Shake"));
    }

    [Fact]
    public void ThreeHitsKillThePlayerAndGameOverFollows()
    {
        Play.ToGame();
        Play.DropUntil(() => Play.Latest("PlainBlock") != null);
        // The second hit lands while the player is still recovering, so health stays at 20. After
        // 0.6-second waits, the third and fourth hits take 20 to 10 and then 0.
        Play.Do("enter Obstacle", "enter Obstacle");
        Assert.Equal(20, Protagonist.Instance.health);
        Assert.True(Protagonist.Instance.recovering);
        Play.Do("wait 0.6", "enter Obstacle", "wait 0.6", "enter Obstacle", "wait 0.1");
        // At 0 health the player object is deactivated and the game ends. The Try again screen
        // with the final score appears within 0.6 seconds.
        Assert.False(Protagonist.Instance.gameObject.activeSelf);
        Assert.True(GameManager.Instance.gameEnded);
        Play.Do("wait 0.6");
        Assert.True(Play.Shows("button Try again"));
        Assert.True(Play.Shows("text   Final score " + GameManager.Instance.currScore));
    }

    [Fact]
    public void PowerupsSpawnFallExpireAndArePickedUp()
    {
        Play.ToGame();
        // Marking the tutorial as shown keeps it from freezing time during the 13-second wait for
        // the first pickup.
        PlayerData.AddTutorial("Tutorial_block_1");
        Play.DropUntil(() => GameManager.Instance.blockProgress >= 1f);
        Play.Do("wait 13");
        GameObject pickup = Host.objects.First(o => o.name.EndsWith("(Clone)") && o.GetComponent<Powerup>() != null);
        // A pickup spawns high and falls, so after 13 seconds it has dropped below y 8.
        Assert.True(pickup.transform.position.y < 8f);
        Play.Do("enter " + pickup.name);
        Assert.True(pickup.GetComponent<Powerup>().pickedUp);
        Assert.NotNull(Play.Latest("PickupFX"));
        Play.Do("wait 0.3");
        // A picked-up powerup is destroyed within 0.3 seconds. The next one is left untaken and
        // expires on its own within 6.3 seconds.
        Assert.True(pickup == null);
        Play.Do("wait 5.1");
        GameObject next = Host.objects.First(o => o.name.EndsWith("(Clone)") && o.GetComponent<Powerup>() != null);
        Play.Do("wait 6.3");
        Assert.True(next == null);
    }

    [Fact]
    public void HudShowsProgressHeartsShieldsComboScoreAndCoins()
    {
        Play.ToGame();
        Play.Do("enter DropTrigger", "wait 1");
        Assert.True(Play.Shows("image  [progress] width -250"));
        Protagonist.Instance.AddShield(10);
        Protagonist.Instance.TakeDamage(15);
        GameManager.Instance.AddCoins(7);
        Play.Do("wait 0.1");
        // The 10-point shield absorbs 10 of the 15 damage, so health drops from 30 to 25. That
        // shows as two full hearts and one half, with no shield icon left.
        Assert.Equal(2, Host.screen.Count(s => s == "label  [heart-full]"));
        Assert.Single(Host.screen, "label  [heart-half]");
        Assert.DoesNotContain("label  [shield]", Host.screen);
        Assert.True(Play.Shows("label  x1"));
        // Adding 7 coins shows a "+7" popup and a coin total of 7.
        Assert.True(Play.Shows("text   +7"));
        Assert.True(Play.Shows("text   7"));
        Assert.True(Play.Shows("text   " + GameManager.Instance.currScore));
        Assert.Contains(Host.screen, s => s.StartsWith("image  [progress]") && !s.Contains("color"));
        for(int i = 0; i < 3; i++)
        {
            Play.Pick("GreenOrb");
        }
        Play.Do("wait 0.1");
        // Three green orbs turn the progress bar and the glow pure green. A blue orb then shifts
        // the bar's colour so its red channel starts with 0.1.
        Assert.Contains(Host.screen, s => s.StartsWith("image  [progress]") && s.EndsWith(" (color 0.00, 1.00, 0.00, 1.00)"));
        Assert.True(Play.Shows("image  [glow] (color 0.00, 1.00, 0.00, 1.00)"));
        Play.Pick("BlueOrb");
        Play.Do("wait 0.1");
        Assert.Contains(Host.screen, s => s.StartsWith("image  [progress]") && s.Contains(" (color 0.1"));
    }

    [Fact]
    public void PauseStopsTimeAndExitAsksWhenProgressWouldBeLost()
    {
        // Continue(2) resumes a saved run. Because leaving would lose that saved progress, Exit to
        // menu asks for confirmation first.
        Play.Continue(2, editor: true);
        Play.Do("escape");
        // Pausing sets timeScale to 0, and both Resume and exiting to the menu put it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Shows("image  [pause-menu]"));
        Play.Do("click Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Shows("image  [pause-menu]"));
        Play.Do("escape", "click Exit to menu");
        Assert.True(Play.Shows("label  Are you sure you want to exit? Your progress will not be saved."));
        Play.Do("click No", "click Exit to menu", "click Yes", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);

        // Restart run also puts timeScale back to 1. After one more second, the new run has
        // started scoring.
        Play.Do("click Start playing", "click Start at 1X", "wait 0.1", "escape", "click Restart run", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameManager.Instance.currScore > 0);

        // A scene without the unloading animation still pauses.
        GameGUI.Instance.unloadingAnim = null;
        Play.Do("escape");
        Assert.True(Play.Shows("image  [pause-menu]"));
    }

    [Fact]
    public void GameOverOffersTryAgainPostScoreLeaderboardsAndExit()
    {
        Play.ToGame();
        Play.Do("wait 1");
        Protagonist.Instance.TakeDamage(30);
        Play.Do("wait 0.6");
        // One second of play gives a score of 3, and both the feed post and the leaderboard report
        // that score.
        Assert.Contains("Facebook feed post: I scored 3 points!", Play.Output("click Post score"));
        Assert.Contains("LEADERBOARD_SCORE_ID: 3", Play.Output("click Leaderboards"));
        GameManager ended = GameManager.Instance;
        Play.Do("click Try again");
        Assert.False(Play.Shows("button Try again"));
        Play.Do("wait 1.1");
        // Try again hides its button and loads a new game, so GameManager.Instance is a different
        // object. That new game can end and exit to menu in turn.
        Assert.NotSame(ended, GameManager.Instance);
        Assert.False(GameManager.Instance.gameEnded);
        GameManager.Instance.PlayerDied();
        Play.Do("wait 0.6", "click Exit to menu", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void TheTutorialFreezesPagesUnfreezesWhileHeldAndIsRemembered()
    {
        Play.ToGame();
        Play.DropUntil(() => GameManager.Instance.blockProgress >= 1f);
        Play.Do("wait 14");
        // Reaching the first pickups without having seen the tutorial freezes time on its first
        // page.
        Assert.True(MessageFreeze.isFrozen);
        Assert.True(Play.Shows("image  [tutorial-pickups]"));
        // A hold near one end of the screen, at 0.9, leaves the page as it is. A hold at 0.1 turns
        // to the next page.
        Play.Do("hold 0.5 0.9", "wait 0.1", "release");
        Assert.True(Play.Shows("image  [tutorial-pickups]"));
        Play.Do("hold 0.5 0.1");
        Assert.True(Play.Shows("image  [tutorial-colours]"));
        Play.Do("wait 1");
        // While the hold lasts, timeScale climbs partway back toward 1. On release it drops to 0
        // again.
        Assert.InRange(Time.timeScale, 0.1f, 0.9f);
        Play.Do("release");
        Assert.Equal(0f, Time.timeScale);
        Play.Do("hold 0.5 0.1", "wait 1", "release");
        // Holding on the last page until release lets time run again and records the tutorial as
        // shown. After Play.Restart, the Tutorial object no longer has a MessageFreeze.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MessageFreeze.isFrozen);
        Assert.True(PlayerData.TutorialShown("Tutorial_block_1"));

        Play.Restart("Game");
        Play.Do("wait 0.1");
        Assert.Null(Play.Get<MessageFreeze>("Tutorial"));
    }

    [Fact]
    public void MusicStartsWithItsIntroFollowsProgressAndChangesSetWithDifficulty()
    {
        Play.ToGame();
        PlayerData.AddTutorial("Tutorial_block_1");
        Play.Do("wait 1");
        // No music plays until the player enters the music trigger. Then the first calm layer
        // starts.
        Assert.Empty(Host.sounds);
        Play.Do("enter MusicTrigger", "wait 0.1");
        Assert.Equal(new[] { "calm-layer0" }, Host.sounds);
        Play.DropUntil(() => GameManager.Instance.blockProgress >= 1f);
        Play.Do("wait 4.2");
        // The sound list grows in play order. Each progress step brings in more calm pieces, and
        // reaching difficulty 1 switches to the drive set.
        Assert.Equal(new[] { "calm-layer0", "calm-intro", "calm-outro", "calm-layer1" }, Host.sounds);
        Play.DropUntil(() => GameManager.Instance.blockProgress >= 2f);
        Play.Do("wait 2.1");
        Assert.Equal(new[] { "calm-layer2", "calm-break" }, Host.sounds.Skip(4));
        Play.DropUntil(() => GameManager.Instance.currDifficulty == 1);
        Play.Do("wait 2.1");
        Assert.Equal("drive-layer0", Host.sounds.Last());

        MusicPulseApply apply = Play.Get<MusicPulseApply>("Tower");
        // The particle start colour follows the current pulse colour exactly. The shared material
        // keeps a colour other than red, so the per-renderer copy is what changes.
        Assert.Equal(MusicPulse.currentPulseColor, apply.particleSystems[0].startColor);
        // The renderer keeps its floor of the original colour, as the shared material does.
        Assert.Equal(Color.blue * 0.333f + MusicPulse.currentPulseColor * (1f - 0.333f), apply.materialColors[0].renderer.materials[0].GetColor("_EmColor"));
        Assert.NotEqual(Color.red, apply.sharedMaterials[0].sharedMat.GetColor("_EmColor"));
    }

    [Fact]
    public void AchievementsForScoreReach10xFlawlessAndPickupsAreSavedAndReported()
    {
        Play.ToMenu();
        PlayerData.AddTutorial("Tutorial_block_1");
        // Continue_difficulty 8 is offered as "Continue (9x)", because difficulty counts from
        // zero. The 10000 saved score and 30 max health come along with it.
        PlayerData.BatchSettings(new StrInt("StartAt5", 1), new StrInt("Continue_difficulty", 8), new StrInt("Continue_score", 10000), new StrInt("Continue_maxHealth", 30));
        Play.Do("click Start playing", "click Continue (9x)", "wait 0.1");
        // flawlessCount is preset to 5 so that the flawless-cylinders achievement can complete
        // within this short run.
        Host.Set(GameManager.Instance, "flawlessCount", 5);
        Play.DropUntil(() => GameManager.Instance.currDifficulty == 9);
        Play.Pick("ShieldPickup");
        Play.Pick("GreenOrb");
        Play.Pick("BlueOrb");
        Assert.Equal(100, PlayerData.GetAchievement("Score high 1"));
        Assert.Equal(100, PlayerData.GetAchievement("Reach 10x"));
        Assert.Equal(100, PlayerData.GetAchievement("Flawless 5 cylinders"));
        // A shield pickup counts 1 toward powerups, and the green and blue orbs count 2 toward
        // orbs. The Achievements list prints that stored count followed by "%".
        Assert.Equal(1, PlayerData.GetAchievement("Collect powerups"));
        Assert.Equal(2, PlayerData.GetAchievement("Collect orbs"));
        Play.Do("escape", "click Exit to menu", "wait 0.1", "click Extras");
        string shown = Play.Output("click Achievements");
        Assert.Contains("Reach 10x: 100%", shown);
        Assert.Contains("Collect powerups: 1%", shown);
    }

    [Fact]
    public void SceneHelpersDoTheirParts()
    {
        Play.ToGame();
        PlayerData.SetUpgrade("Skin", 1);
        Play.Restart("Game");
        Play.Do("wait 0.1");
        // With Skin set to 1, the restarted scene shows the gold skin and hides the classic one.
        // The GUI skin's label font size is 40.
        Assert.Equal(40, UIsetup.skin.label.fontSize);
        Assert.True(Play.Get<Transform>("GoldSkin").gameObject.activeSelf);
        Assert.False(Play.Get<Transform>("ClassicSkin").gameObject.activeSelf);
        Play.Do("wait 0.6", "send Hint FadeOut", "wait 0.5");
        // The FPS label reads 60.00. After the hint's FadeOut message and half a second, the hint
        // text is at alpha 0.50.
        Assert.True(Play.Shows("label  60.00 FPS"));
        Assert.True(Play.Shows("text   Tap left or right to spin the block (alpha 0.50)"));

        Play.DropUntil(() => Play.Latest("PlainBlock") != null && Play.Latest("StopBlock") != null);
        Transform block = Play.Latest("PlainBlock").transform;
        // The player entering an activator turns on the block's lights and hides its gate.
        Play.Do("enter Activator " + "Player");
        Assert.True(Host.objects.First(o => o.name == "Lights" && o.transform.root == block).activeSelf);
        Assert.False(Host.objects.First(o => o.name == "Gate" && o.transform.root == block).activeSelf);
        // An exit from the remover destroys the start block, and the SelfDestruct message leaves
        // no planet active.
        Play.Do("send Planet SelfDestruct", "exit Remover BlockEnd", "wait 0.1");
        Assert.Null(Host.Find("StartBlock"));
        Assert.DoesNotContain(Host.objects, o => o.name == "Planet" && o.activeInHierarchy);

        Protagonist.Instance.TakeDamage(30);
        GameObject death = Play.Latest("DeathFX");
        Play.Do("wait 0.6");
        // The death effect spawned by fatal damage is destroyed within 0.6 seconds.
        Assert.True(death == null);
    }
}
