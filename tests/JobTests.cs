/*
 * Drives the game through Host commands and checks what each feature leaves behind: objects shown
 * by name, the game state, saved PlayerPrefs, component fields and the console log. Each test
 * starts from GameTest's fresh start and calls StartAt to restart at a saved level. Level 0 and
 * the first start open the guides, and higher levels open the menu. Run fails on any command that
 * returns a message, so a test that expects a refusal calls Host.Run directly and compares the
 * text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, driven as the program drives the game: frames, presses, clicks, moves, contacts.
public class JobTests : GameTest
{
    /// <summary>
    /// Names must match exactly, so prefab instances are counted with their "(Clone)" suffix.
    /// </summary>
    static int Count(string name) => Engine.Active().Count(g => g.name == name);

    static string TextOf(string name) => Shown(name).GetComponent<Text>().text;

    /// <summary>
    /// Takes an instance from the pool registered under the prefab path and starts it on the given
    /// wall index, without waiting for the endless spawner. Because the instance comes from the
    /// pool, the flycam test can get the same object back after it is recycled.
    /// </summary>
    static T Spawn<T>(string path, int wall) where T : EnemyBase
    {
        var enemy = PoolManager.dicPools[path].GetObjectInstance().GetComponent<T>();
        enemy.OnStart(null, wall, "");
        return enemy;
    }

    [Fact]
    public void FirstStartLandsInTheFirstTutorialLevel()
    {
        // The first level is the play guide, which goes on to PLAY at once.
        Assert.Equal(-1, Game.currentLevel);
        // With no level saved, the game is expected at level -1, with the guide's second step and
        // the hand already shown.
        Assert.Equal(GameState.PLAY, Game.state);
        Assert.False(Game.mainMenu.activeSelf);
        Assert.Equal("Tutorial step 2", TextOf("Step1"));
        Assert.NotNull(Shown("Hand"));
    }

    [Fact]
    public void IntroGuideMovesOnAtThePressAndSavesTheFlycamGuide()
    {
        // Level 0 opens the intro guide at its first step. One press swaps Step0 and the hand for
        // Step1, and entering the FlycamGuide trigger saves that guide as seen.
        StartAt(0);
        Assert.Equal("Tutorial step 1", TextOf("Step0"));
        Assert.NotNull(Shown("Hand"));
        Run("press");
        Assert.Null(Shown("Hand"));
        Assert.Null(Shown("Step0"));
        Assert.Equal("Tutorial step 2", TextOf("Step1"));
        Run("enter FlycamGuide");
        Assert.Equal(1, PlayerPrefs.GetInt("FlycamGuide"));
    }

    [Fact]
    public void SceneEffectsFloatTheHandPulsePlayTurnTheFinishAndSortTheHero()
    {
        // The hand's height is read before half a second of frames, so a higher value afterwards
        // shows that it floats.
        float hand = Shown("Hand").transform.localPosition.y;
        Run("wait 0.5");
        Assert.True(Shown("Hand").transform.localPosition.y > hand);
        var renderer = Player.animator.GetComponent<Renderer>();
        Assert.Equal(("Character", 1), (renderer.sortingLayerName, renderer.sortingOrder));
        // After the level is cleared, the finish effect must have turned about z. On the menu at
        // level 3, the Play button must scale above 1 within 0.1 s.
        Run("press", "touch Finish(Clone)", "wait 0.5");
        Assert.NotEqual(0, Shown("FinishEffect").transform.localEulerAngles.z);
        StartAt(3);
        Run("wait 0.1");
        Assert.True(Shown("Play").transform.localScale.x > 1);
    }

    [Fact]
    public void MenuArrowsWrapAndLockedSkinsAndEndless()
    {
        StartAt(2);
        Assert.Equal(GameState.MENU, Game.state);
        // Endless is locked at level 2, so the click is expected to return a refusal message.
        Assert.Equal("Endless is locked", Host.Run("click Endless"));
        StartAt(3);
        Assert.True(Game.btnEndLess.interactable);
        // From character 0 the left arrow wraps to 3, which is locked: Play hides and the unlock
        // label shows. The right arrow then wraps back to 0.
        Run("click ArrowLeft");
        Assert.Equal(3, PlayerPrefs.GetInt("character"));
        Assert.Null(Shown("Play"));
        Assert.Equal("解锁等级 20", TextOf("UnlockLevel"));
        Run("click ArrowRight");
        Assert.Equal(0, PlayerPrefs.GetInt("character"));
        Assert.NotNull(Shown("Play"));
        Assert.Null(Shown("Unlock"));
    }

    [Fact]
    public void StoryLevelStartsWithItsAnchorsWallsFinishAndEnemies()
    {
        StartAt(3);
        Run("click Play");
        Assert.Equal(GameState.READY, Game.state);
        Assert.Equal(SCR_Config.NUMBER_ANCHORS[3], Count("Anchor(Clone)"));
        Assert.Equal(SCR_Config.NUMBER_WALLS[3], Game.walls.Count);
        Assert.Equal(18f, Shown("Finish(Clone)").GetComponent<SpriteRenderer>().size.x);

        // Finds the first level in 1..40 with obstacles (First throws if there is none). It
        // expects one active enemy per obstacle, named from the second segment of the DifPrefab
        // path; both lists are sorted, so only the multiset is compared.
        int level = Enumerable.Range(1, 40).First(i => DifficultManager.getDifLevel(i).Count > 0);
        StartAt(level);
        Run("click Play");
        var expected = DifficultManager.getDifLevel(level).Select(d => d.DifPrefab.Split('/')[1] + "(Clone)").OrderBy(n => n);
        Assert.Equal(expected, Engine.Active().Where(g => g.GetComponent<EnemyBase>() != null).Select(g => g.name).OrderBy(n => n));
    }

    [Fact]
    public void PressHooksReleaseLetsGoMoveUpdatesTheLevel()
    {
        StartAt(3);
        Run("click Play", "press");
        // The press in READY must hook the first anchor, at x 7.5, and start PLAY.
        var joint = Player.distanceJoint2D;
        var first = joint.connectedBody.GetComponent<Anchor>();
        Assert.True(joint.enabled);
        Assert.Equal(7.5f, first.transform.position.x);
        Assert.Equal(AnchorState.Grabbing, first.state);
        Assert.Equal(GameState.PLAY, Game.state);
        // After moving to x 30, anchors behind the player are Grabbed and the one at 37.5 is
        // NextGrab. The camera sits at 30 + 0.3 × SCREEN_WIDTH, and the bar fills to 30 / finish
        // x, so a finish at 60 would give 0.5.
        Run("release", "move 30 2");
        Assert.False(joint.enabled);
        Assert.Equal(AnchorState.Grabbed, first.state);
        var anchors = Engine.Active().Select(g => g.GetComponent<Anchor>()).Where(a => a != null).ToList();
        Assert.All(anchors.Where(a => a.transform.position.x < 30), a => Assert.Equal(AnchorState.Grabbed, a.state));
        Assert.Equal(AnchorState.NextGrab, anchors.Single(a => a.transform.position.x == 37.5f).state);
        Assert.Equal(30 + 0.3f * SCR_Gameplay.SCREEN_WIDTH, Camera.main.transform.position.x, 3);
        float finish = Shown("Finish(Clone)").transform.position.x;
        Assert.Equal(30 / finish, Game.scrProgressBar.fill.localScale.x, 3);
    }

    [Fact]
    public void ClearingShowsTheEndScreenSavesTheLevelAndUnlocksASkin()
    {
        StartAt(2);
        // Clearing level 2 saves 3 and shows "04", which is the saved level plus one in two
        // digits.
        Run("click Play", "press", "touch Finish(Clone)");
        Assert.Equal(GameState.LEVEL_CLEARED, Game.state);
        Assert.NotNull(Shown("WellDone"));
        Assert.Equal("04", TextOf("Level"));
        Assert.Equal(TextOf("Level"), Game.scrProgressBar.txtLevel.text);
        Assert.Equal(3, PlayerPrefs.GetInt("currentLevel"));
        Assert.True(Game.unlockedNewSkin.gameObject.activeSelf);
        Run("click Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("character"));
        Assert.False(Game.unlockedNewSkin.gameObject.activeSelf);
        // The press held since the finish is released before Next.
        Run("release", "click Next", "wait 0.1");
        Assert.Equal(GameState.READY, Game.state);
        Assert.Equal(3, Game.currentLevel);
        Assert.Equal(1, Game.character);
    }

    [Fact]
    public void LosingShowsKeepGoingAfterTheHitAndReplayReloads()
    {
        // On the first start, falling to y -11 ends the game, and Replay reloads a level with one
        // anchor.
        Run("move 10 -11", "wait 0.6", "click Replay", "wait 0.1");
        Assert.Equal(1, Count("Anchor(Clone)"));
        StartAt(3);
        // A wall hit sets GAME_OVER at once, but KeepGoing only appears within half a second.
        Run("click Play", "press", "release", "touch Wall(Clone)");
        Assert.Equal(GameState.GAME_OVER, Game.state);
        Assert.Null(Shown("EndLevel"));
        Run("wait 0.5");
        Assert.NotNull(Shown("KeepGoing"));
        Run("click Replay", "wait 0.1");
        Assert.Equal(GameState.READY, Game.state);
        Assert.Equal(3, Game.currentLevel);

        PlayerPrefs.SetInt("sound", 0);
        StartAt(3);
        Run("click Play", "press", "release", "move 20 -11");
        Assert.Equal(GameState.GAME_OVER, Game.state);
        Assert.NotNull(Shown("KeepGoing"));
    }

    [Fact]
    public void EndlessCountsPassedAnchorsRecyclesAndKeepsTheBest()
    {
        StartAt(3);
        // In endless mode, reaching x 60 scores 6 passed anchors. The count stays at 10 because
        // passed anchors are moved ahead, one past x 97.5.
        Run("click Endless", "press", "release", "move 60 2");
        Assert.Equal(6, Game.currentEndlessPoint);
        Assert.Equal("6", TextOf("Score"));
        Assert.Equal(10, Count("Anchor(Clone)"));
        Assert.Contains(Engine.Active(), g => g.name == "Anchor(Clone)" && g.transform.position.x > 97.5f);
        Run("move 60 -20", "wait 1.5");
        Assert.Equal(6, PlayerPrefs.GetInt("aaabbb"));
        Assert.Equal("6", TextOf("BestScore"));
        Assert.NotNull(Shown("HighScore"));
    }

    [Fact]
    public void FlycamStompedOrDeadlyAndBotChasesAndExplodes()
    {
        StartAt(3);
        Run("click Play", "press");
        // A wall-0 flycam is approached from up and left while the player moves down and right.
        // That makes it a stomp: the flycam dies and is knocked right, and the player bounces up
        // alive.
        var stomped = Spawn<FlycamBot>(DifficultEndlessManager.flycam, 0);
        Game.player.transform.position = stomped.transform.position + new Vector3(-1, 1, 0);
        Player.rb.velocity = new Vector2(5, -5);
        Run("touch FlycamEnemy(Clone)");
        Assert.True(stomped.isDead);
        Assert.True(stomped.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.True(Player.rb.velocity.y > 0);
        Assert.False(Player.IsDead);
        // Hitting DestroyEnemy returns the flycam to the pool. The next spawn gives the same
        // instance, revived and without the Rigidbody2D it had after the stomp.
        stomped.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Shown("DestroyEnemy") });
        Run("wait 0.1");
        Assert.Same(stomped, Spawn<FlycamBot>(DifficultEndlessManager.flycam, 0));
        Run("wait 0.1");
        Assert.False(stomped.isDead);
        Assert.Null(stomped.GetComponent<Rigidbody2D>());

        // The bot on wall 2 starts chasing once its trigger is entered. Touching it explodes it,
        // and 2.1 s later it must be destroyed.
        var bot = Spawn<ExploredBot>(DifficultEndlessManager.explosionBot, 2);
        var start = bot.transform.position;
        Run("enter ExplosionBot(Clone)", "wait 0.5");
        Assert.True((bot.transform.position - Game.player.transform.position).magnitude < (start - Game.player.transform.position).magnitude);
        Assert.NotNull(Shown("Target(Clone)"));
        Run("touch ExplosionBot(Clone)");
        Assert.True(bot.isDead);
        Assert.NotNull(Shown("PlayerDieEffect(Clone)"));
        Run("wait 2.1");
        Assert.True(bot == null);

        // A wall-1 flycam met from below kills the player and releases the joint.
        var deadly = Spawn<FlycamBot>(DifficultEndlessManager.flycam, 1);
        Game.player.transform.position = deadly.transform.position + new Vector3(0, -1, 0);
        Run("touch FlycamEnemy(Clone)");
        Assert.True(Player.IsDead);
        Assert.False(Player.distanceJoint2D.enabled);
    }

    [Fact]
    public void SettingsTogglesSaveAndSwitchTheMusic()
    {
        Run("click MuteMusic");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.False(Game.backgroundMusic.isPlaying);
        Run("click MuteMusic", "click MuteSound", "click NoVibrate");
        Assert.True(Game.backgroundMusic.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("vibrate"));
        Assert.False(Game.isSoundOn);
    }

    [Fact]
    public void RatingPromptsThanksOpensTheStoreAndCloses()
    {
        StartAt(3);
        Run("click Submit");
        Assert.Equal("<color=#FF7575>Please Select Star</color>", TextOf("RateContent"));
        Run("click Later");
        Assert.Null(Shown("RatingPanel(Clone)"));
        StartAt(3);
        // Three stars thank the player without opening the store, and the panel stays hidden at
        // the next start. After all settings are cleared, five stars must log the store URL.
        Run("click Star3", "click Submit");
        Assert.NotNull(Shown("Thanks"));
        Assert.Equal(1, PlayerPrefs.GetInt("RatingMe"));
        Assert.DoesNotContain("OpenURL", log.ToString());
        StartAt(3);
        Assert.Null(Shown("RatingPanel(Clone)"));

        PlayerPrefs.DeleteAll();
        StartAt(3);
        Run("click Star5", "click Submit");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, log.ToString());
    }

    [Fact]
    public void StoryPlaysOnceALinePerPressThenReady()
    {
        // While the story shows, a press hooks nothing. Each Continue shows the next line, the
        // last one gives the ready screen, and the story does not return at the next start.
        StartAt(0);
        Assert.True(StoryBase.StoryShowing);
        Run("press");
        Assert.False(Player.distanceJoint2D.enabled);
        Run("release", "wait 0.6", "click Continue", "wait 0.6");
        Assert.Contains(Engine.Active(), g => g.name == "Line" && g.GetComponent<Text>().text == "level2: the hero answers");
        Run("click Continue");
        Assert.False(StoryBase.StoryShowing);
        Assert.NotNull(Shown("ReadyStory(Clone)"));
        Assert.Null(Shown("Story_level2(Clone)"));
        StartAt(0);
        Assert.False(StoryBase.StoryShowing);
    }

    [Fact]
    public void RewardedContinueCountsDownOrReplaysFromTheLastWall()
    {
        // On level 4, a wall hit offers a continue, which gives way to KeepGoing after 10 s.
        StartAt(4);
        Run("click Play", "press", "release", "move 40 0", "touch Wall(Clone)", "wait 0.6");
        Assert.NotNull(Shown("WatchAdsContinue"));
        Assert.Null(Shown("EndLevel"));
        Run("wait 10");
        Assert.Null(Shown("WatchAdsContinue"));
        Assert.NotNull(Shown("KeepGoing"));

        // Watching the ad puts the player in READY, 8.5 above the start point, and clears the
        // start point's tag.
        Run("click Replay", "wait 0.1", "press", "release", "move 40 0", "touch Wall(Clone)", "wait 0.6", "click WatchAds");
        Assert.Equal(GameState.READY, Game.state);
        Assert.Null(Shown("EndLevel"));
        Assert.Equal(Game.startPoint.transform.position.y + 8.5f, Game.player.transform.position.y, 3);
        Assert.Equal("Untagged", Game.startPoint.tag);
        Run("press", "release", "move 40 -20", "wait 0.6");
        Assert.NotNull(Shown("KeepGoing"));
    }

    [Fact]
    public void ShareWritesAPngAndHandsItOn()
    {
        // After 0.1 s the cached file must begin with the expected header bytes and the share must
        // be logged.
        Game.TakeScreenShootAndShare();
        Run("wait 0.1");
        string path = Path.Combine(Application.temporaryCachePath, "shared img.png");
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
        Assert.Contains("NativeShare: sharing " + path, log.ToString());
    }
}
