/*
 * Runs one scene of the game: it loads settings and progress from PlayerPrefs, shows the menu or
 * goes straight into play, builds a level of anchors and walls, follows the player with the camera
 * and shows the win or fail panels. SwitchState is the hub for all of this. READY builds the level
 * through Ready, REPLAY puts the player back through Replay, GAME_OVER leads through ShakeCamera
 * and PlayHit to EndGame, and LEVEL_CLEARED shows the win panel and saves the next level.
 * OnReplay, OnNext and OnHome reload the scene, so only the static fields (skipMenu, isEndless,
 * skipPanelUnlockNewSKin, timeShowAds, playCount) carry over between rounds. In endless mode
 * GetNextAnchor moves passed anchors and walls from the front of the lists to the end through
 * AddEndlessNode.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class SCR_Gameplay : MonoBehaviour

{
    /// <summary>
    /// Overlay shown while an interstitial is being opened; DelayShowAds hides it again 0.5 seconds
    /// after showing the ad.
    /// </summary>
    public GameObject adsLoading;
    /// <summary>
    /// UpdateCharacter enables the endless button once currentLevel + 1 reaches this value, so with
    /// 4 it unlocks at currentLevel 3.
    /// </summary>
    private int endLessUnlockAt = 4;
    public bool isVibrate;
    public bool isMusicOn;
    public bool isSoundOn;
    /// <summary>
    /// Loaded from the PlayerPrefs key "aaaaa" in Start, where a missing key counts as on; ShowAds
    /// returns at once when this is false.
    /// </summary>
    private bool isShowAds = true;

    /// <summary>
    /// Countdown panel that EndGame shows instead of the fail panel when the one continue offer
    /// applies.
    /// </summary>
    public WatchAdsContinue watchAdsEndGame;

    public Button btnEndLess;
    public Material greyNormal;

    /// <summary>
    /// Kept in increasing x order, because Ready adds anchors left to right and AddEndlessNode
    /// appends past the last one; GetNextAnchor and currentAnchor depend on this order.
    /// </summary>
    private List<GameObject> anchors = new List<GameObject>();
    /// <summary>
    /// Ready places wall i five units right of anchor i, so Replay can pick a wall by anchor index.
    /// </summary>
    public List<GameObject> walls = new List<GameObject>();

    public GameObject backgrounds;

    /// <summary>
    /// Starting value of timeShowAds, so the timer begins already at this threshold.
    /// </summary>
    public const float TIME_SHOW_ADS = 30f;
    #region Screen Size
    /// <summary>
    /// Width and height of the camera view in world units, set in Awake; LateUpdate uses the width
    /// to place the camera ahead of the player.
    /// </summary>
    public static float SCREEN_WIDTH;
    public static float SCREEN_HEIGHT;
    public const float FINISH_POINT_OFFSET_X = 10f;
    /// <summary>
    /// Horizontal gap between anchors built by Ready, so anchor i sits at x = 7.5 + 10 * i: 7.5,
    /// 17.5, 27.5 and so on.
    /// </summary>
    public const float DISTANCE_ANCHORS = 10f;
    public const float LEVEL_1_WALL_OFFSET_X = -6f;
    public const float LEVEL_1_WALL_OFFSET_Y = -4f;
    public const float ANCHOR_POSITION_Y_MIN = 4f;
    public const float ANCHOR_POSITION_Y_MAX = 6f;
    /// <summary>
    /// Float range for wall heights; Ready and AddEndlessNode raise the upper bound by up to 1.5 as
    /// the level or score grows.
    /// </summary>
    public const float WALL_POSITION_Y_MIN = -12.5f;
    public const float WALL_POSITION_Y_MAX = -9.5f;
    #endregion



    #region Instance
    /// <summary>
    /// Set in Awake, so after each scene reload it points at the new component.
    /// </summary>
    public static SCR_Gameplay instance;
    #endregion

    #region Replay Game
    /// <summary>
    /// Static, so it survives SceneManager.LoadScene: OnReplay and OnNext set it to go straight to
    /// READY, and OnHome clears it so the menu shows.
    /// </summary>
    private static bool skipMenu = false;
    #endregion

    #region Character
    /// <summary>
    /// Index shared by ACL_CHARACTERS, ACL_MENU_CHARACTERS and the list from GetUnlockSkinConfig;
    /// the arrow buttons wrap it over the menu array length.
    /// </summary>
    public int character;
    #endregion

    #region Prefabs
    public GameObject PFB_ANCHOR;
    public GameObject PFB_WALL;
    public GameObject PFB_START_POINT;
    public GameObject PFB_FINISH_POINT;
    public GameObject PFB_INTRO;
    /// <summary>
    /// Ready instantiates the in-game armature under the player; the menu array supplies the
    /// previews on the menu, the end panel and the unlock panel.
    /// </summary>
    public UnityArmatureComponent[] ACL_CHARACTERS;
    public UnityArmatureComponent[] ACL_MENU_CHARACTERS;
    #endregion

    #region GameObjects
    public GameObject player;
    public GameObject highScore;
    public GameObject endLevel;
    public GameObject imgWellDone;
    public GameObject imgKeepGoing;
    #endregion

    #region Components
    public GameObject tmpLevelNumber;
    public GameObject tmpEndlessLevelNumber;
    public GameObject btnReplay;
    public GameObject btnNext;
    public GameObject mainMenu;
    public GameObject btnPlay;
    public GameObject tmpUnlock;

    public SCR_ProgressBar scrProgressBar;
    public SCR_Background scrBackgroundFront;
    public SCR_Background scrBackgroundMiddle;
    public SCR_Background scrBackgroundBack;
    public GameObject imgCharacter;
    public GameObject imgEndGameCharacter;

    public SCR_Tutorial scrTutorial;
    /// <summary>
    /// LateUpdate follows the player only while this is true; Start and Replay set it.
    /// </summary>
    public bool updateCamera;
    #endregion

    #region Variables
    /// <summary>
    /// Loaded with a default of -1, so a fresh save starts on an intro level; the progress bar
    /// shows currentLevel + 1 and the panels show currentLevel + 2.
    /// </summary>
    public int currentLevel;

    /// <summary>
    /// Number of anchors passed in endless mode; reset when READY is entered and raised in
    /// GetNextAnchor.
    /// </summary>
    public int currentEndlessPoint = 0;

    /// <summary>
    /// Static flag that keeps the unlock panel to one showing per recommendation across scene
    /// reloads; it is cleared again when a clear hits a new unlock level.
    /// </summary>
    [Header("Unlock Skin Request")]
    private static bool skipPanelUnlockNewSKin = false;
    public UnlockedNewSkin unlockedNewSkin;

    /// <summary>
    /// Hidden each time READY is entered.
    /// </summary>
    public SpriteRenderer whiteLayer;
    #endregion

    #region Properties
    [HideInInspector]
    public GameObject startPoint;
    private GameObject finishPoint;
    public GameState state;
    /// <summary>
    /// Highest fraction of the start-to-finish distance reached; it only grows, and EndGame needs
    /// more than 0.5 to offer a continue.
    /// </summary>
    private float maxProgress = 0f;
    /// <summary>
    /// Index into anchors of the first anchor not behind the player, as moved forward by
    /// GetNextAnchor.
    /// </summary>
    private int currentAnchor;
    /// <summary>
    /// Skin index suggested after a level clear; 0 means no suggestion.
    /// </summary>
    private int recommendedCharacter;
    #endregion





    #region Public Methods

    public void Awake()
    {
        // A holder object for YAdsController is created only when no object with this name is
        // found.
        if (!GameObject.Find("AndroidCallUnity"))
        {
            var androidBridge = new GameObject()
            {
                name = "AndroidCallUnity"
            };
            androidBridge.AddComponent<YAdsController>();
        }

        // orthographicSize is half the view height, and the width follows the aspect ratio: a size
        // of 10 on a 1920x1080 screen gives a height of 20 and a width of about 35.6.
        SCREEN_HEIGHT = Camera.main.orthographicSize * 2;
        SCREEN_WIDTH = SCREEN_HEIGHT * Screen.width / Screen.height;
        instance = this;
        // Each setting counts as on when its key has never been saved.
        instance.isVibrate = PlayerPrefs.GetInt("vibrate", 1) > 0;
        instance.isMusicOn = PlayerPrefs.GetInt("music", 1) > 0;
        instance.isSoundOn = PlayerPrefs.GetInt("sound", 1) > 0;
        StartCoroutine(DelayShowBanner());
    }

    /// <summary>
    /// Reads the saved level before UpdateCharacter, because the lock checks in UpdateCharacter use
    /// currentLevel.
    /// </summary>
    public void Start()
    {
        HideObjects();
        InitAdmob();
        Application.targetFrameRate = 60;
        currentLevel = PlayerPrefs.GetInt("currentLevel", -1);


        character = PlayerPrefs.GetInt("character", 0);
        recommendedCharacter = PlayerPrefs.GetInt("recommendedCharacter", 0);
        isShowAds = PlayerPrefs.GetInt("aaaaa", 1) >= 1;
        instance.btnNoAds.gameObject.SetActive(false);
        // A suggested skin is put on only when the player enters through the menu, then cleared so
        // it is applied once.
        if (!skipMenu && recommendedCharacter != 0) // nếu tăng level thì gợi ý thay đổi skin
        {
            character = recommendedCharacter;
            PlayerPrefs.SetInt("character", character);
            recommendedCharacter = 0;
            PlayerPrefs.SetInt("recommendedCharacter", recommendedCharacter);
        }

        UpdateCharacter();
        player.SetActive(false);
        scrProgressBar.gameObject.SetActive(false);
        endLevel.SetActive(false);
        mainMenu.SetActive(true);
        maxProgress = 0f;
        scrProgressBar.SetProgress(0f);


        Time.timeScale = 1f;
        // Keeps physics at 0.02 seconds per step when timeScale is 1.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        updateCamera = true;
        scrTutorial.Hide();
        state = GameState.MENU;
        RequestInterstitial();
        // Replays and next-level loads skip the menu, and so does a save whose stored level is 0
        // or below; there the key's default is 0, not the -1 used above.
        if (skipMenu)
            SwitchState(GameState.READY);
        else if (PlayerPrefs.GetInt("currentLevel", 0) <= 0)
        {
            SwitchState(GameState.READY);
        }
        FireBaseAnalytic.init();

        AudioUtility.GetMusic().playBGMusic();
        // When Start has already moved the state to READY, CheckShowRating finds no MENU state and
        // shows nothing.
        if (!skipMenu)
        {
            CheckShowRating();
        }
    }
    public void CheckShowRating()
    {
        // The rating panel opens with the main menu until the player has rated.
        if (state == GameState.MENU && PlayerPrefs.GetInt("RatingMe", 0) == 0)
        {
            Instantiate(prefabRating, mainMenu.transform.parent).show();
        }
    }
    /// <summary>
    /// The hit sound is requested on every call, but the shake runs only once until Replay or
    /// RefreshGuide clears isShaked. During the shake, backgrounds is detached from this transform
    /// so it stays still, and it is reattached when the tween completes.
    /// </summary>
    public void ShakeCamera(bool isOverScene)
    {
        PlayHit(isOverScene);
        if (!isShaked)
        {
            isShaked = true;
            backgrounds.transform.SetParent(null);
            transform
                .DOShakePosition(.1f, 1, 100, 90, false, true)
                .SetEase(Ease.OutElastic).OnComplete(() =>
                {
                    backgrounds.transform.SetParent(transform);
                });
        }
    }

    #endregion

    #region Admob

    public void InitAdmob()
    {
    }

    private void ShowMediationTestSuite()
    {

    }

    private void RequestInterstitial()
    {
    }



    /// <summary>
    /// replayed is an instance field, so the next scene load gives a fresh offer.
    /// </summary>
    private bool CanRePlay()
    {
        // The rewarded continue is offered once per attempt.
        return !replayed;
    }
    #endregion

    /// <summary>
    /// Called after the rewarded continue; REPLAY is the one state SwitchState still accepts after
    /// GAME_OVER.
    /// </summary>
    public void RePlayGame()
    {
        isWatchedAds = true;
        timeShowAds = 0;
        SwitchState(GameState.REPLAY);

    }

    public void EndGame()
    {
        // A continue is offered only when it is still unused, currentLevel is above 3 and more
        // than half the distance was covered; otherwise the fail panel opens at once.
        if (CanRePlay() && currentLevel > 3 && maxProgress > 0.5f)
        {
            replayed = true;

            watchAdsEndGame.showCountDown();
            FireBaseAnalytic.ShowRewardChance();
        }
        else
        {
            YAdsController.ShowInsert(2, "胜利失败插屏");
            scrProgressBar.gameObject.SetActive(false);
            imgWellDone.SetActive(false);
            imgKeepGoing.SetActive(true);
            btnNext.SetActive(false);
            btnNextTutorial.SetActive(false);
            btnReplay.SetActive(true);
            btnReplayTutorial.SetActive(true);
            endLevel.SetActive(true);
            highScore.SetActive(false);

            // Story levels show the level number, while endless mode shows the best score kept
            // under "aaabbb".
            if (!isEndless)
            {
                tmpEndlessLevelNumber.transform.parent.gameObject.SetActive(false);
                tmpLevelNumber.GetComponent<Text>().text = GetCurentLevelText();
                tmpLevelNumber.gameObject.SetActive(true);
                CheckShowEndGame();
            }
            else
            {
                tmpLevelNumber.gameObject.SetActive(false);
                imgKeepGoing.SetActive(false);
                highScore.SetActive(true);
                tmpEndlessLevelNumber.GetComponent<Text>().text = PlayerPrefs.GetInt("aaabbb", 0).ToString();
                // Equal scores also count, so matching the stored best of 12 with 12 stores it
                // again and plays the effect.
                if (currentEndlessPoint >= PlayerPrefs.GetInt("aaabbb", 0))
                {
                    PlayerPrefs.SetInt("aaabbb", currentEndlessPoint);
                    AudioUtility.GetSound().Play("audios/win");
                    // The effect is a copy of the score text that starts at alpha 0.3 and scale 2.
                    // Over 0.7 seconds it fades to 1 and shrinks to 1, then it is destroyed and
                    // the real text comes back with the new best.
                    GameObject effect = Instantiate(tmpEndlessLevelNumber, tmpEndlessLevelNumber.transform.parent);
                    effect.GetComponent<Text>().text = currentEndlessPoint.ToString();
                    effect.GetComponent<CanvasGroup>().alpha = 0.3f;
                    effect.transform.localScale = Vector2.one * 2;

                    float time = 0.7f;
                    // This moves the text to its own x, so the tween only acts as a 0.35-second
                    // timer before the original text is hidden.
                    tmpEndlessLevelNumber.transform.DOMoveX(tmpEndlessLevelNumber.transform.position.x, time / 2).OnComplete(() =>
                    {
                        tmpEndlessLevelNumber.gameObject.SetActive(false);
                    });

                    DOTween.To(() => 0.3f, (vaule) =>
                    {
                        effect.GetComponent<CanvasGroup>().alpha = vaule;
                    }, 1, time).OnComplete(() =>
                    {
                        tmpEndlessLevelNumber.gameObject.SetActive(true);
                        tmpEndlessLevelNumber.GetComponent<Text>().text = PlayerPrefs.GetInt("aaabbb", 0).ToString();
                        Destroy(effect);
                    });
                    effect.transform.DOScale(1, time).SetEase(Ease.InOutBack);
                }
                tmpEndlessLevelNumber.transform.parent.gameObject.SetActive(true);
            }

            scrTutorial.Hide();
        }
    }

    /// <summary>
    /// Does nothing when ads are off or currentLevel is below 2, and does nothing while no
    /// interstitial is ready.
    /// </summary>
    private void ShowAds()
    {
        if (!isShowAds || currentLevel < 2)
        {
            return;
        }
        if (IronSource.Agent.isInterstitialReady())
        {
            instance.adsLoading.gameObject.SetActive(true);
            FireBaseAnalytic.ShowAds();
            StartCoroutine(DelayShowAds());
        }
    }

    /// <summary>
    /// Waits 0.1 seconds so the loading overlay can appear before the ad, then hides the overlay
    /// 0.5 seconds later.
    /// </summary>
    IEnumerator DelayShowAds()
    {
        yield return new WaitForSeconds(0.1f);
        IronSource.Agent.showInterstitial();
        yield return new WaitForSeconds(0.5f);
        instance.adsLoading.gameObject.SetActive(false);
    }




    public void Update()
    {
        // Unscaled time keeps this timer running while timeScale is changed.
        timeShowAds += Time.unscaledDeltaTime;
        if (player != null && startPoint != null && finishPoint != null)
        {
            // Progress is (player x - start x) / (finish x - start x): with start at 0, finish at
            // 105 and the player at 52.5 it is 0.5. Endless levels have no finish point, so this
            // is skipped there.
            var nowPos = player.transform.position.x - startPoint.transform.position.x;
            var totalPos = finishPoint.transform.position.x - startPoint.transform.position.x;
            var progress = nowPos / totalPos;
            if (maxProgress < progress)
            {
                maxProgress = progress;
                scrProgressBar.SetProgress(maxProgress);
            }
        }

        // With sound on, game over waits here until the hit clip stops, then calls EndGame once.
        // isEndPLayClip then lets a later PlayHit end the game directly.
        if (isHandleEndClip && hitSource != null)
        {
            if (!hitSource.isPlaying && state == GameState.GAME_OVER)
            {
                this.isHandleEndClip = false;
                this.isEndPLayClip = true;
                EndGame();
            }
        }
    }

    public void LateUpdate()
    {
        if (player != null)
        {
            if (updateCamera == true)
            {
                // The camera centre is kept 0.3 of the screen width ahead of the player, so the
                // player sits about a fifth of the width from the left edge. The three background
                // layers get the same x change for parallax.
                const float rate = 0.3f;
                var speedPos = rate * SCREEN_WIDTH;
                Transform m_Tranform = Camera.main.gameObject.transform;
                float old_Pos_X = m_Tranform.position.x;
                float new_Pos_X = player.transform.position.x + speedPos;
                m_Tranform.position = new Vector3(new_Pos_X, m_Tranform.position.y, m_Tranform.position.z);
                scrBackgroundFront.Move(new_Pos_X - old_Pos_X);
                scrBackgroundMiddle.Move(new_Pos_X - old_Pos_X);
                scrBackgroundBack.Move(new_Pos_X - old_Pos_X);
            }
        }
    }

    /// <summary>
    /// Puts the player back after a continue without rebuilding the level: it finds the first
    /// anchor ahead of the player and uses the wall before it.
    /// </summary>
    private void Replay()
    {
        if (currentLevel == 0)
        {
            scrTutorial.Show(0);
            scrProgressBar.gameObject.SetActive(false);
        }
        else
        {
            scrProgressBar.SetLevel(currentLevel + 1);
            scrProgressBar.gameObject.SetActive(true);
        }
        scrProgressBar.setProcessBar(isEndless);


        player.SetActive(true);
        int intIndex = 0;
        // The out index is anchors.Count when no anchor is ahead; minus one and clamped to the
        // wall range, a player between anchors 2 and 3 gets index 3 and so wall 2.
        GetNextAnchor(out intIndex);
        intIndex--;
        if (intIndex >= walls.Count)
        {
            intIndex = walls.Count - 1;
        }
        else if (intIndex < 0)
        {
            intIndex = 0;
        }
        var currentWall = walls[intIndex];
        currentAnchor = intIndex;

        // Turns every anchor from that index on back on and hides the walls behind the respawn
        // wall.
        for (int i = currentAnchor; i < anchors.Count; i++)
        {
            anchors[i].gameObject.SetActive(true);
        }
        for (int i = intIndex - 1; i > 0; i--)
        {
            walls[i].gameObject.SetActive(false);
        }
        startPoint = currentWall;
        currentWall.tag = "Untagged"; //Unchecked red if when player on this platformn cant jump 
        player.GetComponent<SCR_Player>().Replay();

        // Each replay moves the respawn wall 3 units left and drops the player 8.5 units above it.
        currentWall.transform.position = new Vector3(currentWall.transform.position.x - 3f, currentWall.transform.position.y, currentWall.transform.position.z);

        player.transform.position = new Vector3(currentWall.transform.position.x, currentWall.transform.position.y + 8.5f, player.transform.position.z);
        player.SetActive(true);

        updateCamera = true;
        isPlayHit = isShaked = false;
        // state is set directly, not through SwitchState, so the READY branch that rebuilds the
        // level does not run.
        state = GameState.READY;
    }

    /// <summary>
    /// Linear scan that relies on anchors being in x order; it returns null and sets the index to
    /// anchors.Count when no anchor is right of the player.
    /// </summary>
    private GameObject GetNextAnchor(out int intIndex)
    {
        intIndex = anchors.Count;
        for (int i = 0; i < anchors.Count; i++)
        {
            if (anchors[i].transform.position.x > player.transform.position.x)
            {
                intIndex = i;
                return anchors[i];
            }
        }
        return null;
    }





    /// <summary>
    /// Builds a fresh level. For the intro level (currentLevel below 0), the start point is an
    /// empty object and play starts at once with isInPlayGuide set, so the PLAY branch leaves the
    /// missing collider alone.
    /// </summary>
    private void Ready()
    {
        mainMenu.SetActive(false);
        if (currentLevel <= 0)
        {
            // Tutorial page 0 is for level 0 and page 1 for the intro level -1.
            scrTutorial.Show(currentLevel == 0 ? 0 : 1);
            scrProgressBar.gameObject.SetActive(false);
        }
        else
        {
            scrProgressBar.SetLevel(currentLevel + 1);
            scrProgressBar.gameObject.SetActive(true);
        }
        if (currentLevel < 0)
        {
            startPoint = new GameObject();
            startPoint.name = "Start Point";
            isInPlayGuide = true;
            instance.SwitchState(GameState.PLAY);
        }
        else
        {
            startPoint = Instantiate(PFB_START_POINT);
        }
        FireBaseAnalytic.PlayLevel(currentLevel + 1, isEndless);

        scrProgressBar.setProcessBar(isEndless);

        player.GetComponent<SCR_Player>().animator = Instantiate(ACL_CHARACTERS[character], player.transform);
        player.SetActive(true);

        // The intro level uses the same table entries as level 0.
        int levelIndex = currentLevel;
        if (levelIndex < 0) levelIndex = 0;

        // The anchor count comes from SCR_Config.NUMBER_ANCHORS, or levelIndex + 1 past the end of
        // the table, and is always 10 in endless mode; levelIndex 40 past the table gives 41
        // anchors.
        int numbers = !isEndless ? (levelIndex >= SCR_Config.NUMBER_ANCHORS.Length ?
            levelIndex + 1 : SCR_Config.NUMBER_ANCHORS[levelIndex]) : 10;
        var distance = 7.5f;

        float offsetX = 0;
        for (var i = 0; i < numbers; i++)
        {
            var anchor = Instantiate(PFB_ANCHOR);
            var x = offsetX + distance + i * DISTANCE_ANCHORS;
            var y = Random.Range(ANCHOR_POSITION_Y_MIN, ANCHOR_POSITION_Y_MAX);

            anchor.transform.position = new Vector3(x, y, anchor.transform.position.z);
            AddAnchor(anchor);
            offsetX = 0;
        }
        currentAnchor = 0;
        // Each wall is placed from anchors[i], so the wall count must not be larger than the
        // anchor count; past the table this gives levelIndex walls against levelIndex + 1 anchors.
        int numWalls = !isEndless ? (levelIndex >= SCR_Config.NUMBER_WALLS.Length ?
            levelIndex : SCR_Config.NUMBER_WALLS[levelIndex]) : 10;
        for (int i = 0; i < numWalls; i++)
        {
            var wall = Instantiate(PFB_WALL);
            float x = anchors[i].transform.position.x + 5;
            // Mathf.Lerp clamps its factor to 0..1, so the upper bound rises by 0.75 at levelIndex
            // 15 and by 1.5 from 30 on, making level 15 heights fall between -12.5 and -8.75.
            float y = Random.Range(WALL_POSITION_Y_MIN, WALL_POSITION_Y_MAX + Mathf.Lerp(0, 1.5f, (levelIndex) / 30f));

            wall.transform.position = new Vector3(x, y, wall.transform.position.z);
            AddWall(wall);
        }

        if (!isEndless)
        {
            // The finish point goes 10 units past the last anchor.
            finishPoint = Instantiate(PFB_FINISH_POINT);
            Vector3 finpos = new Vector3((anchors[anchors.Count - 1].transform.position.x + FINISH_POINT_OFFSET_X), finishPoint.transform.position.y, finishPoint.transform.position.z);
            finishPoint.GetComponent<FinishPos>().initSize(currentLevel, finpos);
            // intro var
            if (currentLevel <= 0)
            {
                // Intro levels load "Prefabs/Intro_" plus the level number from Resources and set
                // the finish point 2 units lower.
                Instantiate(Resources.Load("Prefabs/Intro_" + currentLevel));

                finpos = new Vector3((anchors[anchors.Count - 1].transform.position.x + FINISH_POINT_OFFSET_X), finishPoint.transform.position.y - 2f, finishPoint.transform.position.z);
                finishPoint.GetComponent<FinishPos>().initSize(currentLevel, finpos);

            }
            if (levelIndex == 1)
            {
                // At levelIndex 1 the first wall is moved 4 units right of the first anchor and 4
                // units below the finish point.
                walls[0].transform.position = new Vector3((anchors[0].transform.position.x + 4f),
                    (finishPoint.transform.position.y + LEVEL_1_WALL_OFFSET_Y), walls[0].transform.position.z);
            }



            // Each enemy entry names a Resources prefab whose EnemyBase gets the player, the
            // entry's index and its bot properties.
            List<DifInfo> difInfos = DifficultManager.getDifLevel(levelIndex);
            SCR_Player player = this.player.GetComponent<SCR_Player>();
            for (int i = 0; i < difInfos.Count; i++)
            {
                GameObject eneObj = Instantiate(Resources.Load(difInfos[i].DifPrefab) as GameObject);
                EnemyBase eneBase = eneObj.GetComponent<EnemyBase>();
                eneBase.OnStart(player, difInfos[i].Index, difInfos[i].BotProperties);

            }
            // Story checks use the level number starting from 1.
            StoryBase.checkStory(currentLevel + 1);
        }
        else
        {
            List<DifInfo> difInfos = DifficultManager.getDifEndless(levelIndex);
            for (int i = 0; i < difInfos.Count; i++)
            {
                EnemyBase eneObj = Instantiate(Resources.Load(difInfos[i].DifPrefab) as GameObject).GetComponent<EnemyBase>();
                eneObj.OnStart(player.GetComponent<SCR_Player>(), difInfos[i].Index, difInfos[i].BotProperties);
            }
        }
    }

    /// <summary>
    /// Recycles the first anchor and the first wall to the far end, so both lists keep their
    /// length. The new anchor x is the last anchor x + 12.5 (97.5 gives 110), and the wall goes 5
    /// units right of it. Wall heights rise with the endless score up to the clamp at 60.
    /// </summary>
    public void AddEndlessNode()
    {
        GameObject anchor = anchors[0];
        float distance = 7.5f;
        anchors.RemoveAt(0);
        float x = distance + anchors[anchors.Count - 1].transform.position.x + 5;
        float y = Random.Range(ANCHOR_POSITION_Y_MIN, ANCHOR_POSITION_Y_MAX);
        anchor.transform.position = new Vector3(x, y, anchor.transform.position.z);
        AddAnchor(anchor);
        anchor.gameObject.SetActive(true);

        GameObject wall = walls[0];
        walls.RemoveAt(0);
        var x2 = anchors[anchors.Count - 1].transform.position.x + 5;
        var y2 = Random.Range(WALL_POSITION_Y_MIN, WALL_POSITION_Y_MAX + Mathf.Lerp(0, 1.5f, (currentEndlessPoint) / 60f));

        wall.transform.position = new Vector3(x2, y2, wall.transform.position.z);

        AddWall(wall);

    }



    public void AddAnchor(GameObject anchor)
    {
        anchors.Add(anchor);
    }

    public void AddWall(GameObject wall)
    {
        walls.Add(wall);
    }

    /// <summary>
    /// GAME_OVER and LEVEL_CLEARED accept no change but REPLAY, and asking for the current state
    /// does nothing. Entering READY counts a play in the static playCount and resets the endless
    /// score.
    /// </summary>
    public void SwitchState(GameState s)
    {
        if (state == GameState.GAME_OVER || state == GameState.LEVEL_CLEARED)
        {
            if (s != GameState.REPLAY)
                return;
        }
        if (state == s) return;
        state = s;
        if (state == GameState.READY)
        {
            whiteLayer.gameObject.SetActive(false);
            playCount++;
            isEndPLayClip = isHandleEndClip = false;
            currentEndlessPoint = 0;
            Ready();
        }
        else if (state == GameState.REPLAY)
        {
            isEndPLayClip = isHandleEndClip = false;
            Replay();
        }
        else if (state == GameState.PLAY)
        {
            // Turns off the start point collider once play begins, except on the intro level where
            // the start point has none.
            if (!isInPlayGuide)
                startPoint.GetComponent<Collider2D>().enabled = false;
        }
        else if (state == GameState.GAME_OVER)
        {
            // ShakeCamera calls PlayHit(true), which starts the way to EndGame.
            instance.ShakeCamera(true);
        }
        else if (state == GameState.LEVEL_CLEARED)
        {
            AudioUtility.GetSound().Play("audios/win");
            YAdsController.ShowInsert(2, "胜利失败插屏");
            scrProgressBar.gameObject.SetActive(false);
            tmpLevelNumber.GetComponent<Text>().text = GetCurentLevelText();
            imgWellDone.SetActive(true);
            imgKeepGoing.SetActive(false);
            btnNext.SetActive(true);
            btnNextTutorial.SetActive(true);
            btnReplay.SetActive(false);
            btnReplayTutorial.SetActive(false);
            endLevel.SetActive(true);

            if (!isEndless)
            {
                tmpEndlessLevelNumber.transform.parent.gameObject.SetActive(false);
                tmpLevelNumber.GetComponent<Text>().text = GetCurentLevelText();
                tmpLevelNumber.gameObject.SetActive(true);
                CheckShowEndGame();
            }
            highScore.SetActive(false);
            scrTutorial.Hide();
            ////Check Unlock New Skint
            List<int> skinConfgs = GetUnlockSkinConfig();
            // GetUnlockSkinConfig lists unlock levels by skin index; a skin whose level equals
            // currentLevel + 3 becomes the suggestion. With the config "0#5#9", clearing
            // currentLevel 2 suggests skin 1.
            for (int i = 0; i < skinConfgs.Count; i++)
            {
                if (currentLevel + 3 == skinConfgs[i])
                {
                    recommendedCharacter = i;
                    skipPanelUnlockNewSKin = false;
                    PlayerPrefs.SetInt("recommendedCharacter", recommendedCharacter);
                    break;
                }
            }

            // Because the flag is static, a suggestion kept after a replay does not open the panel
            // a second time.
            if (recommendedCharacter != 0 && !skipPanelUnlockNewSKin)
            {
                skipPanelUnlockNewSKin = true;
                unlockedNewSkin.gameObject.SetActive(true);
                unlockedNewSkin.Setup(ACL_MENU_CHARACTERS[recommendedCharacter]);
            }
            else
            {
                unlockedNewSkin.gameObject.SetActive(false);
            }
            // The level is advanced and saved at the clear, and the scene load in OnNext or
            // OnReplay reads it in Start.
            currentLevel++;
            PlayerPrefs.SetInt("currentLevel", currentLevel);
        }
    }

    /// <summary>
    /// Splits the config value on '#' into one integer per skin index; int.Parse throws if any
    /// piece is not a number.
    /// </summary>
    public List<int> GetUnlockSkinConfig()
    {
        List<int> configs = new List<int>();
        string[] s = Config.Get("UNLOCK_SKIN_LV").ToString().Split('#');
        for (int i = 0; i < s.Length; i++)
        {
            configs.Add(int.Parse(s[i]));
        }
        return configs;
    }

    private string GetCurentLevelText()
    {
        // "D2" pads to two digits, so currentLevel 3 shows "05".
        return (currentLevel + 2).ToString("D2");
    }

    private void CheckShowEndGame()
    {
        if (!isEndless)
        {
            // Levels below 3 show the tutorial end-panel buttons; later levels show the normal
            // ones.
            var isTutorial = currentLevel < 3;
            tutorialButton.gameObject.SetActive(isTutorial);
            normalButton.gameObject.SetActive(!isTutorial);
        }
    }

    /// <summary>
    /// isShaked and isPlayHit are cleared by Replay and RefreshGuide so the next hit shakes and
    /// sounds again.
    /// </summary>
    bool isShaked;
    bool isPlayHit = false;
    public static bool initedAdsMob = false;
    bool replayed;
    bool isWatchedAds = false;
    private bool isHandleEndClip = false;
    private bool isEndPLayClip = false;
    public bool isInPlayGuide = false;
    private AudioSource hitSource;
    /// <summary>
    /// Static, so this time count carries over between scene loads.
    /// </summary>
    private static float timeShowAds = TIME_SHOW_ADS;
    /// <summary>
    /// Static, so a reload through OnReplay or OnNext keeps the mode chosen by OnPlay or
    /// OnPlayEndless.
    /// </summary>
    public static bool isEndless = false;
    public static int playCount = 0;
    public AudioSource backgroundMusic;
    public RatingPanel prefabRating;

    /// <summary>
    /// With sound off there is no clip to wait for, so a game-over hit ends the game right away.
    /// The first hit plays the clip, and with sound on Update waits for it to end. A later hit
    /// calls EndGame only once the clip has been handled.
    /// </summary>
    public void PlayHit(bool isOverScene)
    {
        if (!isSoundOn && isOverScene)
        {

            EndGame();

        }
        if (!isPlayHit)
        {
            isPlayHit = true;
            hitSource = AudioUtility.GetSound().Play("audios/hit");
            if (isSoundOn)
            {
                this.isHandleEndClip = true;
            }
        }
        else//khi cham lan 2
        {
            if (isEndPLayClip)//khi music da hit co 1 lan va da dinh music
            {
                EndGame();
            }
        }
    }

    /// <summary>
    /// Resets the anchor index and the hit and shake flags for another try at the guide.
    /// </summary>
    public void RefreshGuide()
    {
        currentAnchor = 0;
        isPlayHit = false;
        isShaked = false;
    }

    /// <summary>
    /// Index 0 also gives null, because the check needs currentAnchor above 0.
    /// </summary>
    public GameObject GetCurrentAnchor()
    {
        if (currentAnchor > 0 && currentAnchor < anchors.Count)
        {
            return anchors[currentAnchor];
        }
        return null;
    }

    /// <summary>
    /// Moves currentAnchor past every anchor left of the player and counts them in cnt. In endless
    /// mode, once the index is 5 or more, it recycles cnt front nodes and moves the index back by
    /// cnt, so it still points at the same object: index 6 after passing 2 becomes 4 again. The
    /// anchor is read before recycling, and once every anchor is behind the player the last one is
    /// returned.
    /// </summary>
    public GameObject GetNextAnchor()
    {
        var cnt = 0;
        while (currentAnchor < anchors.Count && anchors[currentAnchor].transform.position.x < player.transform.position.x)
        {
            currentAnchor++;
            cnt++;
        }
        if (currentAnchor < anchors.Count)
        {
            var result = anchors[currentAnchor];
            if (isEndless && currentAnchor >= 5)
            {
                for (int i = 0; i < cnt; i++)
                    AddEndlessNode();
                currentAnchor -= cnt;
            }
            if (isEndless)
            {
                currentEndlessPoint += cnt;
            }
            return result;
        }
        else if (currentAnchor == anchors.Count)
        {
            return anchors[currentAnchor - 1];
        }
        return null;
    }

    /// <summary>
    /// True only when the body belongs to the last anchor in the list.
    /// </summary>
    public bool IsLastAnchor(Rigidbody2D rb)
    {
        return rb.gameObject == anchors[anchors.Count - 1];
    }

    /// <summary>
    /// Reloads the scene with skipMenu set, so the new Start goes straight to READY with the same
    /// endless setting.
    /// </summary>
    public void OnReplay()
    {
        skipMenu = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void OnNext()
    {
        skipMenu = true;  // Bỏ qua màn mainmenu
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        if (UnityEngine.Random.Range(0, 100) <= 20)//chỉ show ads quảng cáo 20% số lần next lv
        {
            YAdsController.ShowInsert(3, "下一关插屏");
        }
    }

    /// <summary>
    /// Returns to the menu, where Start can apply a suggested skin and check the rating panel.
    /// </summary>
    public void OnHome()
    {
        skipMenu = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        YAdsController.ShowInsert(4, "主界面插屏");
    }

    public void OnAcceptEquipNewSkin()
    {
        unlockedNewSkin.gameObject.SetActive(false);
        // Only saves the choice; the new skin is used once Start reads "character" after the next
        // scene load.
        PlayerPrefs.SetInt("character", recommendedCharacter);
    }

    public void OnCloseEquipNewSkin()
    {
        unlockedNewSkin.gameObject.SetActive(false);
    }

    public void OnArrowLeft()
    {
        // Wraps around, so moving left from 0 goes to the last menu character and moving right
        // from the last goes back to 0.
        character--;
        if (character < 0)
        {
            character = ACL_MENU_CHARACTERS.Length - 1;
        }
        UpdateCharacter();
        PlayerPrefs.SetInt("character", character);
    }

    public void OnArrowRight()
    {
        character++;
        if (character >= ACL_MENU_CHARACTERS.Length)
        {
            character = 0;
        }
        UpdateCharacter();
        PlayerPrefs.SetInt("character", character);
    }

    /// <summary>
    /// Swaps the two preview children; Destroy runs at the end of the frame, so the old child goes
    /// after the new one is added.
    /// </summary>
    private void UpdateCharacter()
    {
        if (imgEndGameCharacter.transform.childCount > 0)
        {
            Destroy(imgEndGameCharacter.transform.GetChild(0).gameObject);
        }
        if (imgCharacter.transform.childCount > 0)
        {
            Destroy(imgCharacter.transform.GetChild(0).gameObject);
        }
        Instantiate(ACL_MENU_CHARACTERS[character], imgEndGameCharacter.transform);
        Instantiate(ACL_MENU_CHARACTERS[character], imgCharacter.transform);

        if (currentLevel + 1 >= endLessUnlockAt)
        {
            btnEndLess.interactable = true;
            btnEndLess.image.material = null;
            btnEndLess.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            btnEndLess.interactable = false;
            btnEndLess.image.material = greyNormal;
            btnEndLess.transform.GetChild(0).gameObject.SetActive(true);

        }


        List<int> skinConfgs = GetUnlockSkinConfig();
        // A skin can be played once currentLevel + 2 reaches its unlock level; a fresh save at -1
        // has 1, so a skin that unlocks at 5 stays locked.
        if (currentLevel + 2 >= skinConfgs[character])//Level hien tai cua ngươi choi
        {
            //Check Level Lock
            btnPlay.SetActive(true);
            tmpUnlock.transform.parent.gameObject.SetActive(false);
        }
        else
        {

            // The locked text joins the fixed prefix with the skin's unlock level.
            tmpUnlock.GetComponent<Text>().text = "解锁等级 " + skinConfgs[character];
            btnPlay.SetActive(false);
            tmpUnlock.transform.parent.gameObject.SetActive(true);
        }
    }

    #region ScreenShoot & social share

    /// <summary>
    /// Logs the share, then takes the screenshot in a coroutine so it can wait for the frame to
    /// finish.
    /// </summary>
    public void TakeScreenShootAndShare()
    {
        FireBaseAnalytic.SendShare();
        StartCoroutine(TakeSSAndShare());

    }

    private IEnumerator TakeSSAndShare()
    {
        // ShareObject is visible only for the captured frame, because the pixels are read after
        // rendering at WaitForEndOfFrame.
        this.ShareObject.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();

        // ReadPixels copies the full screen into an RGB24 texture with no alpha; the PNG goes to
        // the temporary cache before NativeShare gets the path.
        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(filePath, ss.EncodeToPNG());

        // To avoid memory leaks
        ShareObject.gameObject.SetActive(false);
        Destroy(ss);

        new NativeShare().AddFile(filePath)
            .Share();
    }
    #endregion
    public Button btnNoAds;
    public void BuyNoAds()
    {
    }

    public void OnPlay()
    {
        // The static isEndless is set before READY, so Ready builds the chosen mode.
        isEndless = false;
        SwitchState(GameState.READY);
    }
    public void OnPlayEndless()
    {
        isEndless = true;
        SwitchState(GameState.READY);
    }
    string noAdsID = "YOUR_NO_ADS_PRODUCT_ID";
    public void OnInitializeFailed(object error)
    {

    }
    public void OnPurchaseFailed(object i, object p)
    {
    }
    public void OnInitialized(object controlleree, object extensions)
    {
    }
    public object ProcessPurchase(object e)
    {
        return null;
    }



    /// <summary>
    /// The paths are looked up by name in the panel hierarchy, so renaming those children breaks
    /// Start. The share button is hidden and the unlock panel titles are set here.
    /// </summary>
    void HideObjects()
    {
        endLevel.transform.Find("BtnNormal/BTN_Share").gameObject.SetActive(false);
        unlockedNewSkin.transform.Find("Panel/LevelTitle").GetComponent<Text>().text = "新皮肤";
        unlockedNewSkin.transform.Find("Panel/LevelTitle (1)").GetComponent<Text>().text = "已解锁";
    }

    /// <summary>
    /// / gọi hàm show ads sau 0.3s để full ads load xong
    /// </summary>
    IEnumerator DelayShowBanner()
    {
        // Shows the banner 0.3 seconds after Awake.
        yield return new WaitForSeconds(0.3f);
        YAdsController.ShowBanner();
    }
    /// <summary>
    /// Shown only while TakeSSAndShare captures the screen.
    /// </summary>
    public GameObject ShareObject;
    public GameObject btnNextTutorial;
    public GameObject btnReplayTutorial;

    /// <summary>
    /// CheckShowEndGame shows one of these two button sets, depending on whether the level is below
    /// 3.
    /// </summary>
    public GameObject tutorialButton;
    public GameObject normalButton;
}
