// The scenes "Menu" (index 0) and "Game" (index 1), built in code from the plainest objects; art and sound are blank placeholders.
using System;
using UnityEngine;

// The camera's bloom image effect: a blank placeholder, it only has its enabled switch.
public class Bloom : MonoBehaviour
{
}

/// <summary>
/// Register gives Host a builder for each scene name. The builders create every object, wire the
/// components' fields and keep prefabs as inactive objects.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.AddScene("Menu", Menu);
        Host.AddScene("Game", Game);
    }

    /// <summary>
    /// Creates a named object under parent, or at the root when parent is null, placed at (x, y)
    /// relative to it with z always 0.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    // Never activated: only Instantiate makes live copies.
    static GameObject Prefab(string name)
    {
        GameObject go = Obj(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Adds a component of type T and runs the optional setter on it before returning it, so a
    /// component can be made and configured in one expression. The nested Add calls in Game rely on
    /// getting the component back.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if(set != null)
        {
            set(c);
        }
        return c;
    }

    static Texture2D Tex(string name)
    {
        // A 1 by 1 texture that matters only by its name, which is what an image line on the
        // screen shows, as "image  [name]".
        Texture2D t = new Texture2D(1, 1);
        t.name = name;
        return t;
    }

    static AudioClip Clip(string name, float seconds = 0.5f)
    {
        // A mono clip at 44100 Hz with seconds × 44100 samples, so its length comes back as the
        // seconds: 0.5 gives 22050 samples and a length of 0.5. The int cast drops any fraction of
        // a sample.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    // A clip whose event, if any, is at its end.
    static AnimationClip Anim(string name, float length, string functionName = null)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        if(functionName != null)
        {
            // With the event at exactly the clip's length, Animation sends it in the frame the
            // clip reaches its end. For example, "logo" lasts 2 seconds, so LogoEnded goes to the
            // object holding the Animation once 2 seconds of scaled time have passed.
            clip.AddEvent(new AnimationEvent { functionName = functionName, time = length });
        }
        return clip;
    }

    static Material Mat(string name, Color color)
    {
        Material m = new Material();
        m.name = name;
        m.color = color;
        // The emission colour "_EmColor" starts equal to the main colour. MusicPulseApply is given
        // this same property name for the tower and for the planet glow.
        m.SetColor("_EmColor", color);
        return m;
    }

    static ParticleSystem Effect(string name, Transform parent, bool loop)
    {
        // Looping effects start playing as soon as they wake. One-shot ones wait for Play and stop
        // after their 0.5 second duration.
        return Add<ParticleSystem>(Obj(name, parent), p => { p.loop = loop; p.playOnAwake = loop; p.duration = 0.5f; });
    }

    // A one-shot effect that removes itself when it has played.
    static Transform EffectPrefab(string name)
    {
        GameObject go = Prefab(name);
        ParticleSystem p = Effect("Particles", go.transform, false);
        // Effect leaves one-shots idle, so this turns playOnAwake back on to make every copy play
        // once when it wakes. DeleteOnEnded is told which system to watch.
        p.playOnAwake = true;
        Add<DeleteOnEnded>(go, d => d.playComponent = p);
        return go.transform;
    }

    static GUIText Text(string name, Transform parent, float x, float y, string text = "")
    {
        return Add<GUIText>(Obj(name, parent, x, y), t => t.text = text);
    }

    static GUITexture Image(string name, Transform parent, float x, float y, Texture texture)
    {
        return Add<GUITexture>(Obj(name, parent, x, y), t => t.texture = texture);
    }

    static CostChart Upgrade(string name, string data, params int[] costs)
    {
        // One cost per level, in order: Health has three levels costing 100, 250 and 500.
        return new CostChart { name = name, upgradeData = data, upgradeCosts = costs };
    }

    static CostChart Skin(string name, int index, int cost)
    {
        // A one-price item in the "Skin" group at the given index, with canBuyMidContinue off.
        // Game's skin objects check upgrade "Skin" for the same values: 0 for classic and 1 for
        // gold.
        return new CostChart { name = name, upgradeGroup = new UpgradeGroup { name = "Skin", index = index }, upgradeCosts = new[] { cost }, canBuyMidContinue = false };
    }

    static void Menu()
    {
        GameObject cam = Obj("Main Camera");
        // Camera.main looks for an active, enabled Camera with this tag, so the tag is what makes
        // this the main camera.
        cam.tag = "MainCamera";
        Add<Camera>(cam);

        GameObject menu = Obj("Menu");
        Add<PlayerData>(menu);
        // useSkin is given by name through Host.Set, not assigned directly like the other fields.
        Host.Set(Add<UIsetup>(menu), "useSkin", new GUISkin());
        // The order of the clips matters: MenuGUI takes the logo from index 0 and the intro from
        // index 1. Each clip ends with an event sent to this menu object: LogoEnded after 2
        // seconds and IntroEnded after 3.
        Animation anim = Add<Animation>(menu, a => a.clips = new[] { Anim("logo", 2f, "LogoEnded"), Anim("intro", 3f, "IntroEnded") });
        // At height 0 the credits start off screen. A GUIText hangs below its position, so these
        // four lines at the default 16 pixels fill from -64 to 0. They are not listed until the
        // object moves up.
        GUIText credits = Text("Credits", null, 0.5f, 0f, "Credits\nGame design, code and music\nby the team\nThanks for playing!");
        Add<MenuGUI>(menu, m =>
        {
            m.gameScene = "Game";
            m.logoAnim = anim.clips[0];
            m.introAnim = anim.clips[1];
            m.credits = credits.transform;
            m.facebookIcon = Tex("facebook");
            m.exitTexts = new[] { new MenuGUI.ExitText { query = "Leaving the tower already?", yes = "Yes, quit", no = "No, keep climbing" } };
        });
        Add<ShopGUI>(menu, s =>
        {
            s.inactiveTex = Tex("inactive");
            s.coinsIcon = Tex("coins");
            s.levelOnButton = Tex("level-on");
            s.levelOffButton = Tex("level-off");
            CostChart goldPack = Upgrade("Gold pack", "GoldPack", 400);
            // The gold pack also names the Skin group at index 1, the same index the gold skin is
            // sold under.
            goldPack.alsoUpgrade = new[] { new UpgradeGroup { name = "Skin", index = 1 } };
            goldPack.flavourText = "Comes with the gold skin.";
            CostChart megaShield = Upgrade("Mega shield", "MegaShield", 1000);
            megaShield.listCondition = new ListCondition { upgradeName = "Shield", atLevel = 1, listIfGreater = true };
            s.upgrades = new[] { Upgrade("Health", "Health", 100, 250, 500), Upgrade("Shield", "Shield", 150, 300), Upgrade("Boost", "Boost", 200, 400, 800), Skin("Classic skin", 0, 0), Skin("Gold skin", 1, 300), goldPack, megaShield };
        });
        Add<GPGSinitiate>(menu);
        Add<FacebookFunctions>(menu);
    }

    // A block prefab: its drop trigger, the point the next block drops to, and its end marker.
    static BlockHolder Block(string name, Action<BlockHolder> set)
    {
        GameObject go = Prefab(name);
        // Each block's next spawn point and its end marker both sit 10 units above the block's
        // origin, with the drop trigger halfway up at 5.
        BlockHolder block = Add<BlockHolder>(go, b => b.nextBlockSpawnPoint = Obj("SpawnPoint", go.transform, 0f, 10f).transform);
        // Add returns the Collider, so its gameObject is the DropTrigger object that DropNextBlock
        // goes on.
        Add<Collider>(Obj("DropTrigger", go.transform, 0f, 5f)).gameObject.AddComponent<DropNextBlock>();
        GameObject end = Obj("BlockEnd", go.transform, 0f, 10f);
        end.tag = "End of block";
        Add<Collider>(end);
        set(block);
        return block;
    }

    static BlockPrefabSetHolder Sets(string name, params BlockHolder[] blocks)
    {
        // Wraps the given blocks' transforms as the only BlockPrefabSet in a new holder. Its speed
        // factors keep their defaults of 1.
        Transform[] prefabs = Array.ConvertAll(blocks, b => b.transform);
        return new BlockPrefabSetHolder { blockPrefabSets = new[] { new BlockPrefabSet { name = name, blockPrefabs = prefabs } } };
    }

    /// <summary>
    /// Every pickup is an inactive prefab with a Collider and a Powerup whose defaults are set
    /// first. The caller's set runs after Add returns, so its values replace those defaults, as the
    /// orbs do with their type.
    /// </summary>
    static Transform Pickup(string name, Transform effect, Action<Powerup> set)
    {
        GameObject go = Prefab(name);
        Add<Collider>(go);
        set(Add<Powerup>(go, p =>
        {
            // A powerup; the orbs say Orb.
            p.type = Powerup.PickupType.Powerup;
            // Boost, shield and heal all start at zero, so each pickup has only the effect its
            // caller gives it.
            p.boostTime = p.shieldTime = p.healAmount = 0f;
            p.shieldAmount = 0;
            p.pickupPFX = effect;
            p.pickupSound = Clip(name + "-sound");
        }));
        return go.transform;
    }

    static void Game()
    {
        // First, so the saved data is read before anything asks for it.
        Add<PlayerData>(Obj("PlayerData"));
        // The camera, the speed effect and the player are all children of the rig, and GameManager
        // sits on the rig itself. The camera is 3 units above the rig's origin.
        GameObject rig = Obj("Rig");
        GameObject cam = Obj("Main Camera", rig.transform, 0f, 3f);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Animator camAnimator = Add<Animator>(cam);
        Bloom bloom = Add<Bloom>(cam);
        Add<CameraBloom>(cam, c => c.bloom = bloom);
        ParticleSystem cylinderFX = Effect("CylinderSpeedFX", rig.transform, true);
        // It loops, so it plays from waking, but it emits nothing until enableEmission is turned
        // on.
        cylinderFX.enableEmission = false;

        GameObject player = Obj("Player", rig.transform);
        player.tag = "Player";
        Add<Collider>(player);
        // The body's material is shared; Renderer.materials makes the renderer's own copy on first
        // use.
        Renderer body = Add<Renderer>(player, r => r.sharedMaterials = new[] { Mat("player", Color.white) });
        AudioSource voice = Add<AudioSource>(player);
        Protagonist protagonist = Add<Protagonist>(player, p =>
        {
            p.glowPFX = Effect("Glow", player.transform, true);
            p.trailPFX = Effect("Trail", player.transform, true);
            p.shieldPFX = Effect("ShieldFX", player.transform, false);
            p.hurtPFX = Effect("HurtFX", player.transform, false);
            p.shieldHitPFX = Effect("ShieldHitFX", player.transform, false);
            p.boostPFX = Effect("BoostFX", player.transform, true);
            p.regularGlow = Color.white;
            p.boostGlow = Color.yellow;
            p.playerRenderer = body;
            // The death effect is a prefab, not a child of the player, so it plays only in copies.
            p.deathPFX = EffectPrefab("DeathFX");
            p.soundFX = new PlayerSounds { damage = Clip("damage"), death = Clip("death") };
            p.soundPlayer = voice;
        });
        // Set by name through Host.Set, as with the GameManager's player and startingBlock below.
        Host.Set(protagonist, "animator", Add<Animator>(player));
        // The two skin objects check upgrade "Skin" for 0 and 1, the indexes under which the menu
        // shop sells the classic and the gold skin.
        Add<UpgradeBasedActivation>(Obj("ClassicSkin", player.transform), u => { u.upgradeName = "Skin"; u.upgradeIfValues = new[] { 0 }; });
        Add<UpgradeBasedActivation>(Obj("GoldSkin", player.transform), u => { u.upgradeName = "Skin"; u.upgradeIfValues = new[] { 1 }; });

        // Built first because both cylinder blocks list it as their preferred final block, and its
        // transform must exist before it can be listed.
        BlockHolder cylinderEnd = Block("CylinderEnd", b => b.increaseDifficulty = true);
        BlockHolder cylinder = Block("CylinderBlock", b => { b.isCylinder = true; b.nextBlockSeriesLength = 1; b.preferredFinalBlocks = new[] { cylinderEnd.transform }; });
        // Same as the plain cylinder block, but with progressColor set to green.
        BlockHolder greenCylinder = Block("GreenCylinder", b => { b.isCylinder = true; b.progressColor = Powerup.PickupColor.Green; b.nextBlockSeriesLength = 1; b.preferredFinalBlocks = new[] { cylinderEnd.transform }; });
        BlockHolder plain = Block("PlainBlock", b =>
        {
            GameObject obstacles = Obj("Obstacles", b.transform);
            Transform[] list = new Transform[3];
            for(int i = 0; i < list.Length; i++)
            {
                // Three obstacles at x -1, 0 and 1 (from i - 1), all 3 units up. Each gets a
                // Collider first and then an Obstacle on the same object.
                list[i] = Add<Obstacle>(Add<Collider>(Obj("Obstacle", obstacles.transform, i - 1f, 3f)).gameObject).transform;
            }
            Add<ObstacleGenerator>(obstacles, g =>
            {
                g.obstacles = list;
                // Minimum and maximum counts are given for difficulty 0 (1 and 1) and for
                // difficulty 3 (2 and 3).
                g.difficultyBasedMinMax = new[] { new ObstacleGenerator.NumObstacles { difficulty = 0, min = 1, max = 1 }, new ObstacleGenerator.NumObstacles { difficulty = 3, min = 2, max = 3 } };
            });
            GameObject lights = Obj("Lights", b.transform);
            // The lights start inactive; the activator below lists them to turn on and the gate to
            // turn off.
            lights.SetActive(false);
            GameObject gate = Obj("Gate", b.transform);
            Add<ActivateObjects>(Add<Collider>(Obj("Activator", b.transform, 0f, 1f)).gameObject, a => { a.activate = new[] { lights }; a.deactivate = new[] { gate }; });
        });
        // Built after plain, since it lists plain as its preferred next block, in a series of
        // length 2.
        BlockHolder turn = Block("TurnBlock", b =>
        {
            Add<TurnTrigger>(Add<Collider>(Obj("Turn", b.transform, 0f, 8f)).gameObject, t => t.turnType = TurnTrigger.TurnType.Left);
            b.nextBlockSeriesLength = 2;
            b.preferredNextBlocks = new[] { plain.transform };
        });
        BlockHolder stop = Block("StopBlock", b =>
        {
            b.stopPowerups = true;
            Add<PlanetGlowRemove>(Obj("Planet", b.transform));
        });

        BlockHolder start = Block("StartBlock", b => Add<StartMusic>(Add<Collider>(Obj("MusicTrigger", b.transform, 0f, 1f)).gameObject));
        // The only block made active here, placed 5 units below the origin. It becomes the
        // manager's startingBlock while every other block stays a prefab.
        start.gameObject.SetActive(true);
        start.transform.position = new Vector3(0f, -5f, 0f);

        GameManager manager = Add<GameManager>(rig, g =>
        {
            g.camAnimator = camAnimator;
            g.cylinderSpeedFX = cylinderFX;
            g.lateGameSpeed = new SpeedIncrement { everyDifficulty = 2, increaseBy = 0.25f };
            // Two drop sets, for difficulty 0 and 3. Each has four prefab sets ending on the two
            // cylinder blocks, plus three progress values, and only the second gives comboSpeeds.
            g.blockSets = new[]
            {
                new BlockDropSet { difficulty = 0, progressPerBlock = new[] { 0.5f, 0.5f, 0.5f }, blockPrefabSets = new[] { Sets("Easy", plain, turn), Sets("Warming up", plain, turn, stop), Sets("Busy", plain, turn, stop), Sets("Climax", cylinder, greenCylinder) } },
                new BlockDropSet { difficulty = 3, comboSpeeds = new[] { 5f, 12f, 28f, 45f }, progressPerBlock = new[] { 0.34f, 0.34f, 0.34f }, blockPrefabSets = new[] { Sets("Fast", plain, turn), Sets("Faster", plain, stop), Sets("Fastest", plain, turn, stop), Sets("Fast climax", cylinder, greenCylinder) } }
            };
        });
        Host.Set(manager, "player", protagonist);
        Host.Set(manager, "startingBlock", start);

        GameObject gui = Obj("GUI");
        Host.Set(Add<UIsetup>(gui), "useSkin", new GUISkin());
        // Its single clip sends ReloadLevel to this GUI object after 1 second of playing.
        Animation unloading = Add<Animation>(gui, a => a.clips = new[] { Anim("unloading-reload", 1f, "ReloadLevel") });
        Add<FacebookFunctions>(gui);
        Add<GPGSinitiate>(gui);
        // GUI image positions are fractions of the screen, since GUITexture multiplies them by
        // Screen.width and Screen.height.
        GUITexture glow = Image("Glow", gui.transform, 0.5f, 0.5f, Tex("glow"));
        GUIText coinsGained = Text("CoinsGained", gui.transform, 0.8f, 0.9f);
        Add<Animation>(coinsGained.gameObject, a => a.clip = Anim("coins-gained", 1f));
        GUITexture gameOver = Image("GameOver", gui.transform, 0.5f, 0.6f, Tex("game-over"));
        // With no texture yet, this image is left off the screen listing until one is given.
        GUITexture message = Image("Message", gui.transform, 0.5f, 0.5f, null);
        Add<Animation>(message.gameObject, a => a.clip = Anim("message-fade", 0.5f));
        Add<GameGUI>(gui, g =>
        {
            g.progressBar = Image("ProgressBar", gui.transform, 0.05f, 0.95f, Tex("progress"));
            // A 300 by 20 pixel inset, shown on its screen line as "width 300".
            g.progressBar.pixelInset = new Rect(0f, 0f, 300f, 20f);
            g.healthFull = Tex("heart-full");
            g.healthHalf = Tex("heart-half");
            g.healthShield = Tex("shield");
            g.healthEmpty = Tex("heart-empty");
            g.glowAnimator = Add<Animator>(glow.gameObject);
            g.unloadingAnim = unloading;
            g.comboLocation = new Vector2(0.5f, 0.1f);
            g.scoreText = Text("Score", gui.transform, 0.5f, 0.97f);
            g.coinsText = Text("Coins", gui.transform, 0.9f, 0.97f);
            g.coinsAnimText = coinsGained;
            // A child at local 0,0 of the game over image, so it sits where that image does.
            g.finalScoreText = Text("FinalScore", gameOver.transform, 0f, 0f);
            g.gameOverUI = gameOver;
            g.messageDisplay = message;
            g.pauseMenu = Image("PauseMenu", gui.transform, 0.5f, 0.5f, Tex("pause-menu"));
            g.menuSceneName = "Menu";
            g.facebookIcon = Tex("facebook");
            g.progressColors = new[] { Color.green, Color.yellow, Color.red, Color.blue };
        });
        // FadeGUItext is handed the GUIText on its own object, which Text created just before.
        Add<FadeGUItext>(Text("Hint", gui.transform, 0.5f, 0.3f, "Tap left or right to spin the block").gameObject, f => { f.text = f.GetComponent<GUIText>(); f.fadeTime = 1f; });

        GameObject generator = Obj("Powerups", null, 0f, 8f);
        // Two spawn points 1 unit left and right of the Powerups object, which stands 8 units up.
        // Both fall at speed 1.
        PowerupSpawnpoint[] points = new[] { Add<PowerupSpawnpoint>(Obj("SpawnLeft", generator.transform, -1f, 0f)), Add<PowerupSpawnpoint>(Obj("SpawnRight", generator.transform, 1f, 0f)) };
        Array.ForEach(points, p => p.fallSpeed = 1f);
        // One shared pickup effect prefab serves every pickup and orb.
        Transform sparkle = EffectPrefab("PickupFX");
        Transform heal = Pickup("HealPickup", sparkle, p => p.healAmount = 0.333f);
        Transform boost = Pickup("BoostPickup", sparkle, p => p.boostTime = 3f);
        Transform shield = Pickup("ShieldPickup", sparkle, p => p.shieldAmount = 10);
        Add<CollectableGenerator>(Obj("Collectables"), c =>
        {
            c.pickupSound1 = Clip("orb-1");
            c.pickupSound2 = Clip("orb-2");
            c.pickupSound3 = Clip("orb-3");
            c.pickupResetSound = Clip("orb-reset");
        });
        // The orbs reuse Pickup and then switch their type to Orb, each giving 5 coins and 0.5
        // progress in its colour.
        Transform greenOrb = Pickup("GreenOrb", sparkle, p => { p.type = Powerup.PickupType.Orb; p.pickupColor = Powerup.PickupColor.Green; p.coinsAmount = 5; p.progressAmount = 0.5f; });
        Transform blueOrb = Pickup("BlueOrb", sparkle, p => { p.type = Powerup.PickupType.Orb; p.pickupColor = Powerup.PickupColor.Blue; p.coinsAmount = 5; p.progressAmount = 0.5f; });
        MessageFreeze tutorial = Add<MessageFreeze>(Obj("Tutorial", generator.transform), m =>
        {
            m.checkPlayerPref = "Tutorial_block_1";
            m.messages = new Texture[] { Tex("tutorial-pickups"), Tex("tutorial-colours") };
            m.dismissAreas = new[] { new Rect(0f, 0f, 1f, 0.3f) };
            m.unfreezeTime = 0.5f;
        });
        Add<PowerupGenerator>(generator, g =>
        {
            // The generator gets the tutorial object and the heal pickup as separate fields, apart
            // from its spawn groups.
            g.tutorial = tutorial;
            g.healthPowerup = heal;
            g.spawnAtProgress1 = true;
            // Groups are listed for difficulty 3 before difficulty 0. Both use the same two points
            // and the same four pickups, and only the first sets spawnAtOnce.
            g.spawnGroups = new[]
            {
                new PUSpawnpoints { difficulty = 3, spawnPoints = points, powerupsToSpawn = new[] { boost, shield, greenOrb, blueOrb }, spawnAtOnce = 2, spawnTime = 3f, lifetime = 5f },
                new PUSpawnpoints { difficulty = 0, spawnPoints = points, powerupsToSpawn = new[] { boost, shield, greenOrb, blueOrb }, spawnTime = 4f, lifetime = 6f }
            };
        });

        GameObject musicSets = Prefab("MusicSets");
        // Two music sets, "calm" at difficulty 0 and "drive" at 1, kept in an inactive holder.
        // MusicPulse is given that holder.
        BGMsetHolder holder = Add<BGMsetHolder>(musicSets, h => { h.bgmSets = new[] { MusicSet("calm", 0), MusicSet("drive", 1) }; h.finalLoopIndexes = new[] { 0, 1 }; });
        Add<MusicPulse>(Obj("Music"), m => { m.bgmSetHolders = new[] { holder }; m.shiftOnBeat = 4; });

        GameObject tower = Obj("Tower");
        Renderer towerRenderer = Add<Renderer>(tower, r => r.sharedMaterials = new[] { Mat("tower", Color.blue) });
        Add<MusicPulseApply>(tower, m =>
        {
            // "_EmColor" is the property Mat filled, so the tower's material already holds a value
            // for it.
            m.materialColors = new[] { new RendererColor { renderer = towerRenderer, colorProperty = "_EmColor", minAmount = 0.333f, maxAmount = 1f } };
            m.particleSystems = new[] { Effect("Sparks", tower.transform, true) };
            m.sharedMaterials = new[] { new SharedMaterialColor { sharedMat = Mat("planet-glow", Color.red), colorProperty = "_EmColor", minAmount = 0.3f, applyFactor = 0.7f } };
        });

        Add<HUDFPS>(Obj("FPS"));
        // A collider 20 units below the origin, well under the starting block at -5.
        Add<RemoveBlock>(Add<Collider>(Obj("Remover", null, 0f, -20f)).gameObject);
    }

    // Four layers; the first has a pulse curve and an outro, the second an intro, the third a break.
    static BGMset MusicSet(string name, int difficulty)
    {
        // Every set runs at 120 BPM and fills four layers of 8 seconds each, named after the set
        // and the layer index.
        BGMset set = Add<BGMset>(Prefab("Music " + name), s => { s.difficulty = difficulty; s.BPM = 120f; });
        for(int i = 0; i < 4; i++)
        {
            set.bgms[i] = new BGMHolder { audioClip = Clip(name + "-layer" + i, 8f) };
        }
        set.bgms[0].usePulseCurve = true;
        // The pulse curve falls from 1.5 at its start to 0.5 at 1, over one beat.
        set.bgms[0].pulseCurve = new AnimationCurve(new Keyframe(0f, 1.5f), new Keyframe(1f, 0.5f));
        set.bgms[0].beatsInPulseCurve = 1f;
        set.bgms[0].outroClip = Clip(name + "-outro", 1f);
        set.bgms[1].introClip = Clip(name + "-intro", 2f);
        set.bgms[2].breakClip = Clip(name + "-break", 1f);
        return set;
    }
}
