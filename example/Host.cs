// The host: it plays the engine's part. It builds the prefabs and the scene "Game" in code, as the
// engine would load them, runs frames, and passes on the player's presses and the physics' contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine's loading and input. BuildAssets makes the prefabs once. It keeps some
/// in static fields and stores the rest in Engine.resources under the path strings the game passes
/// to Resources.Load. BuildScene, registered as the builder of the scene "Game", makes that scene's
/// objects from them and wires SCR_Gameplay's fields and button listeners, with private fields set
/// by name through Set. Run turns one text command into mouse state, a position or a pair of
/// contact messages, then steps one frame; Screen reads the live objects back as text. Both read
/// SCR_Gameplay.instance and the player, so Start must have loaded the scene first.
/// </summary>
public static class Host
{
    /// <summary>
    /// Sixty frames to a second: Start and Run step the engine by this much, and wait turns seconds
    /// into frames at this rate, so wait 1 is 60 frames.
    /// </summary>
    public const float FRAME = 1 / 60f;
    /// <summary>
    /// Filled by BuildAssets and read by each BuildScene; being static, they outlive a reload of
    /// the scene, so every load wires the same prefab objects.
    /// </summary>
    static GameObject anchorPrefab, wallPrefab, startPrefab, finishPrefab;
    static UnityArmatureComponent[] characters, menuCharacters;
    static RatingPanel ratingPrefab;

    // Builds the prefabs once, then loads the scene "Game" and runs its first frame.
    public static void Start()
    {
        // Only the first call builds: once "Game" is in Engine.scenes, later calls skip
        // BuildAssets, reuse the prefabs already made and just load the scene again.
        if (!Engine.scenes.ContainsKey("Game"))
        {
            Engine.Assets(BuildAssets);
            Engine.scenes["Game"] = BuildScene;
        }
        SceneManager.LoadScene("Game");
        // One frame right after loading, so the scene's objects have run once before Program
        // prints the first screen.
        Engine.Frame(FRAME);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // With false the new object keeps its local values under the parent; a null parent leaves
        // it at the root, where Screen's walk begins.
        go.transform.SetParent(parent, false);
        // An object made inactive here is skipped with all its children by Describe until some
        // code activates it.
        go.SetActive(active);
        return go;
    }

    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var go = Make(name, parent, active);
        go.AddComponent<Image>();
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = Panel(name, parent).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Toggle Switch(string name, Transform parent) => Make(name, parent).AddComponent<Toggle>();

    // Sets a serialized field, private ones too, as the scene file would.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static void BuildAssets()
    {
        anchorPrefab = Make("Anchor");
        var anchor = anchorPrefab.AddComponent<Anchor>();
        anchor.defaultAnchorSprite = new Sprite { name = "anchor" };
        anchor.nextAnchorSprite = new Sprite { name = "next anchor" };
        // The anchor starts with its default sprite, and its Rigidbody2D is what SCR_Player.Hook
        // takes as the rope joint's connected body.
        anchorPrefab.AddComponent<SpriteRenderer>().sprite = anchor.defaultAnchorSprite;
        anchorPrefab.AddComponent<Rigidbody2D>();

        wallPrefab = Make("Wall");
        // This tag is what SCR_Player's collision handler checks to end the game on touching a
        // wall.
        wallPrefab.tag = SCR_Player.WALL_TAG;
        wallPrefab.AddComponent<BoxCollider2D>();

        startPrefab = Make("StartPoint");
        startPrefab.transform.position = new Vector3(0, -2, 0);
        startPrefab.AddComponent<BoxCollider2D>();

        finishPrefab = Make("Finish");
        finishPrefab.transform.position = new Vector3(0, -4, 0);
        var finish = finishPrefab.AddComponent<FinishPos>();
        // Starts inactive; SCR_Player turns it on when it touches the finish while alive in PLAY.
        finish.finishEffect = Make("FinishEffect", finishPrefab.transform, false);
        finish.finishEffect.AddComponent<AutomaticRotation>();
        var sprite = finishPrefab.AddComponent<SpriteRenderer>();
        sprite.size = new Vector2(9.17f, 2);
        var box = finishPrefab.AddComponent<BoxCollider2D>();
        // The collider is one unit narrower than the sprite: 8.17 against 9.17, both 2 high.
        box.size = new Vector2(8.17f, 2);
        // Private fields of FinishPos, set by name; each name must match the field as declared,
        // spelling included, or GetField finds nothing and the call throws.
        Set(finish, "spriteFinish", sprite);
        Set(finish, "colider", box);
        Set(finish, "slowPos", Make("SlowPos", finishPrefab.transform));

        // One entry per '#'-separated level in UNLOCK_SKIN_LV: "0#5#12#20" splits into four, so
        // four hero and four menu hero armatures are made, in that order.
        int skins = Config.Get("UNLOCK_SKIN_LV").ToString().Split('#').Length;
        characters = Enumerable.Range(0, skins).Select(i => Make("Hero" + i).AddComponent<UnityArmatureComponent>()).ToArray();
        menuCharacters = Enumerable.Range(0, skins).Select(i => Make("MenuHero" + i).AddComponent<UnityArmatureComponent>()).ToArray();
        foreach (var armature in characters.Concat(menuCharacters))
        {
            // Each armature gets a Renderer for its sorting component, which is set to the layer
            // "Character" at order 1.
            var sorting = armature.gameObject.AddComponent<SetMeshRendererSortingLayer>();
            Set(sorting, "renderer", armature.gameObject.AddComponent<Renderer>());
            Set(sorting, "sortingLayerName", "Character");
            Set(sorting, "sortingOrder", 1);
        }

        // Enemy stores each prefab under "enemy/" plus its name; the dead effects start as
        // inactive children.
        var flycam = Enemy<FlycamBot>("FlycamEnemy");
        flycam.deadEff = Make("DeadEffect", flycam.transform, false);
        flycam.gameObject.AddComponent<BoxCollider2D>();
        var bot = Enemy<ExploredBot>("ExplosionBot");
        bot.deadEff = Make("DeadEffect", bot.transform, false);
        // The explosion bot gets two colliders: the box becomes its private watchCollider, and the
        // circle is added on its own.
        Set(bot, "watchCollider", bot.gameObject.AddComponent<BoxCollider2D>());
        bot.gameObject.AddComponent<CircleCollider2D>();
        // The target and the player's death effect are made at the root, not under the bot.
        Set(bot, "prefabTarget", Make("Target").AddComponent<TargetEffect>());
        Set(bot, "playerDieEff", Make("PlayerDieEffect"));

        // Intro prefabs for the levels "0" and "-1", stored as Prefabs/Intro_0 and
        // Prefabs/Intro_-1; each holds a floating hand label that IntroFirstTime gets as its only
        // firstIntro entry.
        foreach (var level in new[] { "0", "-1" })
        {
            var intro = Make("Intro_" + level);
            var hand = Label("Hand", intro.transform, "Tap to throw the rope").gameObject;
            hand.AddComponent<FloatEffect>();
            Set(intro.AddComponent<IntroFirstTime>(), "firstIntro", new List<GameObject> { hand });
            Engine.resources["Prefabs/Intro_" + level] = intro;
        }
        // Only Intro_0 gets the flycam guide, fetched back from Engine.resources after the loop;
        // it is also the intro BuildScene gives SCR_Gameplay.
        var guide = Make("FlycamGuide", ((GameObject)Engine.resources["Prefabs/Intro_0"]).transform);
        guide.AddComponent<BoxCollider2D>();
        guide.AddComponent<BeatFlycamGuide>();

        // The hero's story holds a Bubble with a Line label; ReadyStory is a bare text object.
        var hero = Make("HeroStory");
        Label("Line", Make("Bubble", hero.transform).transform);
        Engine.resources["stories/HeroStory"] = hero;
        Engine.resources["ReadyStory"] = Label("ReadyStory", null, "Ready!").gameObject;
        foreach (var name in new[] { "level2", "level5", "level10" })
        {
            // Three story prefabs under stories/level2, stories/level5 and stories/level10, each
            // with a Continue button that gets no listener here.
            var story = Make("Story_" + name).AddComponent<StoryBase>();
            story.btnContinue = Btn("Continue", story.transform, null);
            var talker = Make("Guide", story.transform);
            Label("Line", talker.transform);
            // Two entries: the guide speaks through its own talker transform, while the hero's
            // answer has no talker set, so that field stays null.
            story.story = new List<CharacterStory>
            {
                new CharacterStory { talker = talker.transform, lstStory = new List<string> { name + ": the guide speaks" } },
                new CharacterStory { lstStory = new List<string> { name + ": the hero answers" } }
            };
            Engine.resources["stories/" + name] = story.gameObject;
        }

        // Each clip is named after its path, and its length is in seconds.
        foreach (var (path, length) in new[] { ("audios/hit", 0.5f), ("audios/win", 1f), ("audios/EnemyExplore", 0.5f) })
        {
            Engine.resources[path] = new AudioClip { name = path, length = length };
        }

        // The rating panel starts on its rate view with the thanks view inactive. Range(1, 5)
        // yields 1 to 5, so the stars are Star1 to Star5. Its buttons get no listener here.
        var rating = Panel("RatingPanel", null);
        ratingPrefab = rating.AddComponent<RatingPanel>();
        ratingPrefab.ratePanel = Make("RatePanel", rating.transform);
        ratingPrefab.thanksPanel = Make("ThanksPanel", rating.transform, false);
        ratingPrefab.txtRateContent = Label("RateContent", ratingPrefab.ratePanel.transform);
        Set(ratingPrefab, "lstTogleStar", Enumerable.Range(1, 5).Select(i => Switch("Star" + i, ratingPrefab.ratePanel.transform)).ToList());
        Set(ratingPrefab, "btnLater", Btn("Later", ratingPrefab.ratePanel.transform, null));
        Set(ratingPrefab, "btnSubmit", Btn("Submit", ratingPrefab.ratePanel.transform, null));
        Set(ratingPrefab, "btnThanks", Btn("Thanks", ratingPrefab.thanksPanel.transform, null));
        Set(ratingPrefab, "btnTouchOut", Btn("TouchOut", rating.transform, null));
    }

    /// <summary>
    /// Makes an enemy with an Armature child as its animator and stores the root under "enemy/"
    /// plus the name, e.g. enemy/FlycamEnemy.
    /// </summary>
    static T Enemy<T>(string name) where T : EnemyBase
    {
        var go = Make(name);
        var enemy = go.AddComponent<T>();
        enemy.animator = Make("Armature", go.transform).AddComponent<UnityArmatureComponent>();
        Engine.resources["enemy/" + name] = go;
        return enemy;
    }

    static void BuildScene()
    {
        var camera = Make("Main Camera");
        // The MainCamera tag is what Camera.main finds, and SCR_Player uses that camera to tell
        // when the player has fallen out of view.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 10;
        var destroyEnemy = Make("DestroyEnemy", camera.transform);
        destroyEnemy.tag = "DestroyEnemy";
        // With the camera at (0, 0, -10), this local offset puts the box at world (0, -15, 0).
        // That is five units below the view's bottom edge, which orthographic size 10 sets at y
        // -10.
        destroyEnemy.transform.localPosition = new Vector3(0, -15, 10);
        destroyEnemy.AddComponent<BoxCollider2D>();

        var game = Make("Gameplay").AddComponent<SCR_Gameplay>();
        game.PFB_ANCHOR = anchorPrefab;
        game.PFB_WALL = wallPrefab;
        game.PFB_START_POINT = startPrefab;
        game.PFB_FINISH_POINT = finishPrefab;
        game.PFB_INTRO = (GameObject)Engine.resources["Prefabs/Intro_0"];
        game.ACL_CHARACTERS = characters;
        game.ACL_MENU_CHARACTERS = menuCharacters;
        game.prefabRating = ratingPrefab;
        game.greyNormal = new Material { name = "grey" };
        game.backgrounds = Make("Backgrounds", game.transform);
        // Parallax layers: since SCR_Background.Move shifts by dx times rate, a move of 10 shifts
        // them 9, 6 and 3 units.
        game.scrBackgroundBack = Layer("Back", game.backgrounds.transform, 0.9f);
        game.scrBackgroundMiddle = Layer("Middle", game.backgrounds.transform, 0.6f);
        game.scrBackgroundFront = Layer("Front", game.backgrounds.transform, 0.3f);
        game.whiteLayer = Make("WhiteLayer", game.transform).AddComponent<SpriteRenderer>();
        game.backgroundMusic = Make("BackgroundMusic", game.transform).AddComponent<AudioSource>();
        game.backgroundMusic.clip = new AudioClip { name = "music", length = 60 };
        // The controller starts with an empty anchor list.
        Make("AnchorController").AddComponent<AnchorController>().anchorList = new List<Anchor>();

        var player = Make("Player");
        player.tag = "Player";
        var scrPlayer = player.AddComponent<SCR_Player>();
        scrPlayer.rb = player.AddComponent<Rigidbody2D>();
        scrPlayer.distanceJoint2D = player.AddComponent<DistanceJoint2D>();
        // The rope joint stays off until Hook connects and enables it.
        scrPlayer.distanceJoint2D.enabled = false;
        player.AddComponent<CircleCollider2D>();
        // Screen and Run reach the player through this field.
        game.player = player;

        var canvas = Make("Canvas").transform;
        // The main menu's buttons call SCR_Gameplay's handlers directly; Lock sits under Endless,
        // and Unlock holds the unlock level text.
        var menu = Panel("MainMenu", canvas);
        game.mainMenu = menu;
        game.btnPlay = Btn("Play", menu.transform, game.OnPlay).gameObject;
        game.btnPlay.AddComponent<ScaleLoopEffect>();
        game.btnEndLess = Btn("Endless", menu.transform, game.OnPlayEndless);
        Panel("Lock", game.btnEndLess.transform);
        Btn("ArrowLeft", menu.transform, game.OnArrowLeft);
        Btn("ArrowRight", menu.transform, game.OnArrowRight);
        game.imgCharacter = Make("Character", menu.transform);
        game.tmpUnlock = Label("UnlockLevel", Panel("Unlock", menu.transform).transform).gameObject;
        game.btnNoAds = Btn("NoAds", menu.transform, game.BuyNoAds);

        var settings = Make("SettingsBar", canvas).AddComponent<SettingsBar>();
        settings.togSetting = Switch("Settings", settings.transform);
        settings.togVibrate = Switch("NoVibrate", settings.transform);
        settings.togMusic = Switch("MuteMusic", settings.transform);
        settings.togSound = Switch("MuteSound", settings.transform);

        var bar = Make("ProgressBar", canvas).AddComponent<SCR_ProgressBar>();
        bar.levelBar = Panel("LevelBar", bar.transform);
        // SetProgress scales this fill's x from 0 to 1, and Screen reads that scale back as a
        // percentage.
        bar.fill = Panel("Fill", bar.levelBar.transform).transform;
        bar.txtLevel = Label("BarLevel", bar.levelBar.transform);
        bar.txtScore = Label("Score", bar.transform);
        game.scrProgressBar = bar;

        var tutorial = Make("Tutorial", canvas).AddComponent<SCR_Tutorial>();
        // SCR_Tutorial.Show activates just the step at its index.
        tutorial.steps = new List<GameObject>
        {
            Label("Step0", tutorial.transform, "Tutorial step 1").gameObject,
            Label("Step1", tutorial.transform, "Tutorial step 2").gameObject
        };
        game.scrTutorial = tutorial;

        // The end panel starts inactive; its two button sets both call OnNext and OnReplay, and
        // the tutorial set starts hidden.
        var end = Panel("EndLevel", canvas, false);
        game.endLevel = end;
        game.imgWellDone = Panel("WellDone", end.transform);
        game.imgKeepGoing = Panel("KeepGoing", end.transform);
        game.tmpLevelNumber = Label("Level", end.transform).gameObject;
        game.tmpEndlessLevelNumber = Label("BestScore", Panel("Best", end.transform).transform).gameObject;
        game.tmpEndlessLevelNumber.AddComponent<CanvasGroup>();
        game.highScore = Panel("HighScore", end.transform);
        game.imgEndGameCharacter = Make("EndCharacter", end.transform);
        game.normalButton = Make("BtnNormal", end.transform);
        // Next and Replay exist twice under the same names, so click picks whichever copy
        // Engine.Active yields nearest the player.
        game.btnNext = Btn("Next", game.normalButton.transform, game.OnNext).gameObject;
        game.btnReplay = Btn("Replay", game.normalButton.transform, game.OnReplay).gameObject;
        Btn("Home", game.normalButton.transform, game.OnHome);
        Btn("BTN_Share", game.normalButton.transform, game.TakeScreenShootAndShare);
        game.tutorialButton = Make("BtnTutorial", end.transform, false);
        game.btnNextTutorial = Btn("Next", game.tutorialButton.transform, game.OnNext).gameObject;
        game.btnReplayTutorial = Btn("Replay", game.tutorialButton.transform, game.OnReplay).gameObject;

        game.unlockedNewSkin = Panel("UnlockedNewSkin", canvas, false).AddComponent<UnlockedNewSkin>();
        var skinPanel = Make("Panel", game.unlockedNewSkin.transform).transform;
        Label("LevelTitle", skinPanel);
        Label("LevelTitle (1)", skinPanel);
        Set(game.unlockedNewSkin, "container", Make("Container", skinPanel).transform);
        Btn("Accept", skinPanel, game.OnAcceptEquipNewSkin);
        Btn("Close", skinPanel, game.OnCloseEquipNewSkin);

        // NoThanks calls the panel's own cancelWatchAds, while WatchAds gets no listener here.
        var watch = Panel("WatchAdsContinue", canvas, false).AddComponent<WatchAdsContinue>();
        watch.txtTimecountDown = Label("Countdown", watch.transform);
        watch.btnWatchAds = Btn("WatchAds", watch.transform, null);
        Btn("NoThanks", watch.transform, watch.cancelWatchAds);
        game.watchAdsEndGame = watch;
        // Both start hidden.
        game.adsLoading = Panel("AdsLoading", canvas, false);
        game.ShareObject = Panel("ShareObject", canvas, false);
    }

    static SCR_Background Layer(string name, Transform parent, float rate)
    {
        var layer = Make(name, parent).AddComponent<SCR_Background>();
        layer.rate = rate;
        return layer;
    }

    /// <summary>
    /// Among the objects Engine.Active() yields with exactly this name, finds the one nearest the
    /// player. OrderBy keeps equal distances in their first order, and with no match the result is
    /// null.
    /// </summary>
    static GameObject Nearest(string name)
    {
        var player = SCR_Gameplay.instance.player.transform.position;
        return Engine.Active().Where(g => g.name == name).OrderBy(g => (g.transform.position - player).magnitude).FirstOrDefault();
    }

    /// <summary>
    /// Invariant culture with NumberStyles.Float, so "0.5" and "-2" read the same under any system
    /// locale; text that is not a number gives false.
    /// </summary>
    static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    // Runs one command and then a frame; returns what went wrong, or null.
    public static string Run(string line)
    {
        // Splits once: the first word is the command and the rest stays whole, so "move 1.5 -2"
        // gives "1.5 -2" and "click LevelTitle (1)" keeps the space in the name.
        var words = line.Trim().Split(' ', 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        var player = SCR_Gameplay.instance.player;
        // Looked up for every command, even those that ignore it.
        var target = Nearest(arg);
        switch (words[0])
        {
            case "press":
            case "release":
                // Press holds the mouse and release lets go; the state lasts until the next of
                // these commands, and the frame at the end of Run is the first to run with it.
                Engine.mouse = words[0] == "press";
                break;
            case "wait":
                if (!Number(arg, out var seconds)) return "wait takes a number of seconds";
                // Runs one frame fewer than the rounded count, since Run adds one at the end: wait
                // 0.5 rounds to 30, loops 29 times and ends on the 30th. A zero or negative wait
                // still runs that last frame.
                for (int i = 1; i < Math.Round(seconds * 60); i++) Engine.Frame(FRAME);
                break;
            case "move":
                var xy = arg.Split(' ');
                // Needs exactly two numbers after the command; anything else returns the message,
                // and like every returned message it runs no frame.
                if (xy.Length != 2 || !Number(xy[0], out var x) || !Number(xy[1], out var y)) return "move takes X Y";
                // Only the position changes; the rigidbody's velocity stays as it was.
                player.transform.position = new Vector3(x, y, 0);
                break;
            case "click":
                var toggle = target?.GetComponent<Toggle>();
                var button = target?.GetComponent<Button>();
                // A toggle flips whether or not it is interactable. A button must exist and be
                // interactable, and then its listeners run at once, before the frame.
                if (toggle != null)
                    toggle.isOn = !toggle.isOn;
                else if (button == null)
                    return "no button " + arg + " on the screen";
                else if (!button.interactable)
                    return arg + " is locked";
                else
                    button.onClick.Invoke();
                break;
            case "touch":
                if (target == null) return "no " + arg + " in the scene";
                // The normal points from the target to the player, e.g. a target at (0, 0) and the
                // player at (0, 3) give (0, 1).
                Vector2 normal = (player.transform.position - target.transform.position).normalized;
                // Each side receives the other as the collision's object, player first, with
                // opposite normals.
                player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = target, contacts = new[] { new ContactPoint2D { normal = normal } } });
                target.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = player, contacts = new[] { new ContactPoint2D { normal = normal * -1 } } });
                break;
            case "enter":
                if (target == null) return "no " + arg + " in the scene";
                // Trigger entry passes each side the other's Collider2D, player first.
                player.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
                target.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
                break;
            default:
                return "unknown command " + words[0] + " (click NAME, press, release, wait SECONDS, move X Y, touch NAME, enter NAME, quit)";
        }
        // Every command that succeeds ends with one frame, press and release included.
        Engine.Frame(FRAME);
        return null;
    }

    // What the screen shows: the state, every visible button, toggle, text and image, the player
    // and the enemies.
    public static string Screen()
    {
        var game = SCR_Gameplay.instance;
        var shown = new List<string>();
        foreach (var root in Engine.Active().Where(g => g.transform.parent == null)) Describe(root, shown);
        // The first line reads like "state PLAY endless, music playing, progress 50%": "endless"
        // appears only in endless mode, and progress only while the level bar is shown.
        var lines = new List<string> { $"state {game.state}{(SCR_Gameplay.isEndless ? " endless" : "")}", "shown: " + string.Join(" ", shown) };
        lines[0] += game.backgroundMusic.isPlaying ? ", music playing" : ", music off";
        if (game.scrProgressBar.levelBar.activeInHierarchy) lines[0] += $", progress {game.scrProgressBar.fill.localScale.x:P0}";
        var scrPlayer = game.player.GetComponent<SCR_Player>();
        if (game.player.activeInHierarchy)
        {
            var joint = scrPlayer.distanceJoint2D;
            // The Vector2 cast drops z. The anchor's position comes from the joint's connected
            // body, which Hook sets before enabling the joint.
            lines.Add($"player at {(Vector2)game.player.transform.position}"
                + (joint.enabled ? $" hanging from the anchor at {(Vector2)joint.connectedBody.transform.position}" : "")
                + (scrPlayer.IsDead ? ", dead" : ""));
        }
        // Lists every object with an EnemyBase on itself, with dead ones marked, whether or not
        // the walk above showed it.
        foreach (var enemy in Engine.Active().Select(g => g.GetComponent<EnemyBase>()).Where(e => e != null))
        {
            lines.Add($"enemy {enemy.name} at {(Vector2)enemy.transform.position}{(enemy.isDead ? ", dead" : "")}");
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Walks down from each root, and an object inactive in itself or with x scale 0 hides with all
    /// its children. Each object gives at most one entry, in the order toggle, button, text, then
    /// image or armature. So a button built on a Panel shows as a button, not as its Image, and an
    /// object with none of these adds nothing, though its children are still walked.
    /// </summary>
    static void Describe(GameObject go, List<string> shown)
    {
        if (!go.activeSelf || go.transform.localScale.x == 0) return;
        var toggle = go.GetComponent<Toggle>();
        var button = go.GetComponent<Button>();
        var label = go.GetComponent<Text>();
        if (toggle != null)
            shown.Add($"[{go.name} {(toggle.isOn ? "on" : "off")}]");
        else if (button != null)
            shown.Add(button.interactable ? $"[{go.name}]" : $"[{go.name} locked]");
        else if (label != null)
            shown.Add($"{go.name} \"{label.text}\"");
        else if (go.GetComponent<Image>() != null || go.GetComponent<UnityArmatureComponent>() != null)
            shown.Add(go.name);
        for (int i = 0; i < go.transform.childCount; i++) Describe(go.transform.GetChild(i).gameObject, shown);
    }
}
