/*
 * Runs an endless tile-hopping game and its menus from one singleton MonoBehaviour. StartGame
 * seeds the random generator and fills gameData with 10000 tile types and coin flags. It then
 * hands 32-tile chunks to a ring of Element objects, which SpawnNextElement keeps refilling ahead
 * of the player. Update turns taps in the lower screen into one- or two-tile Jump calls; each call
 * advances currentDistance, scores points, picks the landing Box and raises camera speed.
 * Meanwhile a camera target drifts forward and opens the game-over popup once it outruns the
 * player by more than 30 units, after which ResumeGame or GameOver continues or ends the run.
 * SwitchBoard moves between menu boards, ads and plugin game states, and PMIsReady applies remote
 * parameters for reward sizes and which buttons appear.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the component that woke; ButtonUp and AndroidBack also go through it rather
    /// than this.
    /// </summary>
    public static GameScript Instance;
    
    public float speed = 8f;
    public float cameraLerpSpeed = 8f;
    public bool allowToRotateCamera = false;
    /// <summary>
    /// Seconds after a hop during which taps are ignored and jump stays set; Update clears jump
    /// once Time.time passes lastJumpTime plus this value.
    /// </summary>
    public float jumpTime = 0.1f;
    /// <summary>
    /// Touch colliders in the same order as the Button enum: GetButton casts a collider's index in
    /// this array to a Button, so the order here must match the enum, and buttonsHi and
    /// buttonsDisableOnHi are indexed the same way.
    /// </summary>
    public ObserverCollider[] buttons;
    public GameMode gameMode = GameMode.single;
    public bool challenged = false;
    public CharacterSoundsController characterSoundController;
    public ModeButtonController modeButtonController;
    public MultiplayerPopup mpPopup;
    public GameObject beforeRateObj, afterRateObj, beforeFbObj, afterFbObj, beforeTwObj, afterTwObj, beforeMpObj, afterMpObj;
    public exSpriteFont rateReward, videoReward, fbReward, twReward, mpReward, mpReward2;
    public GhostsManager ghostManager;
    public Action OnGameOverPopup;
    public Action OnResumeGameAfterGameOver;
    public Action OnGamePause;
    public Action OnGameUnpause;
    public Action OnGameStart;
    public Action OnGameOver;
    #region for disabling on highlight property
    public GameObject[] buttonsHi; // button image hi
    public GameObject[] buttonsDisableOnHi; // button image normal
    #endregion
    public GameObject[] tutorialObjects;
    public Transform tutorialLeftTxtTrans, tutorialRightTxtTrans;
    public GameObject sceneryPrefab;
    public Player player, screenshotPlayer;
    public Label pointsTxt, coinsTxt, lastTxt, bestTxt, gamesPlayedTxt;
    public WaterSplash waterSplash;
    public Label hiScoreTxt;
    public GuiAnim hiScoreGuiAnim;
    public Transform hiScoreParent;
    public GuiAnim pauseButton;
    public PausePopup pausePopup;
    public bool paused = false;
    public Transform playerParent;
    /// <summary>
    /// Tile plan for the current run, one entry per tile along the path; StartGame rebuilds it with
    /// 10000 entries.
    /// </summary>
    public GameDataStructure[] gameData;
    /// <summary>
    /// Ring of Element objects that each show 32 tiles; buforIndex is the next slot
    /// SpawnNextElement refills, and currentElementIndexInBufor is the slot holding the tile under
    /// the player.
    /// </summary>
    public Element[] elementBufor;
    int buforIndex;
    /// <summary>
    /// currentSpawnElementIndex is the next 32-tile element to build; currentDistance counts tiles
    /// moved since the start, including the eight intro hops and moving-box shifts.
    /// </summary>
    public int currentSpawnElementIndex, currentDistance;
    /// <summary>
    /// Screen split point: only touches below 90 percent of the height count, and the half-width
    /// line chooses a one- or two-tile hop.
    /// </summary>
    Vector2 inputControlPointOnScreen;
    Vector3 playerStartPos, targetPlayerPosition;
    Transform targetPlayerPositionTransform;
    public bool jump, gameOver;
    Vector3 cameraStartPos;
    Quaternion camearStartRot;
    public Transform cameraTargetTransform, cameraParentTrans;
    public CoinAnim coinAnim;
    public GameObject[] newBestBadges;
    float currentCameraSpeed;
    Element currentElement;
    public HiscoreIndicator hiscoreIndicator;

    public GameObject menuBgAnimsParent;
    public SpriteAnim menuBgAnim;
    public Transform vinietteTrans;

    float boxDrawningSpeed;
    public float currentBoxDrawningSpeed;
    string[] names;
    bool disableQualitySettingsMenu;
    bool allowExitFromGameOverPopup;
    int rewardMP;
    public GameObject moregamesButtonGameObject;
    public GameObject shareButtonGameObject;
    public GameObject[] objectsToDisableOnFb;
    public Label saveMePriceTxt;
    public int gameSeed;
    bool showTutorial1;
    bool showTutorial2;
    bool showQuickTutorial;
    bool allowInput;
    int jumpBufor;

    /// <summary>
    /// Backing value for points, kept encoded: n points is stored as (n + 2) * 7 + 3, so the
    /// initial 17 reads back as 0, and 5 points is stored as 52 and read as (52 - 3) / 7 - 2 = 5.
    /// </summary>
    private int pH = 17;
    /// <summary>
    /// Backing value for coins, stored as (n + 4) * 9 + 3; the initial 39 reads back as (39 - 3) /
    /// 9 - 4 = 0.
    /// </summary>
    private int cH = 39;
    private int points
    {
        set
        {
            pH = ((value + 2) * 7) + (3);
        }
        get
        {
            return ((pH - 3) / 7) - 2;
        }
    }

    private int coins
    {
        set
        {
            cH = ((value + 4) * 9) + (3);
        }
        get
        {
            return ((cH - 3) / 9) - 4;
        }
    }

    /// <summary>
    /// Formats with the N0 pattern and then turns commas into dots, so 1234567 becomes 1.234.567
    /// under a culture whose group separator is a comma.
    /// </summary>
    public static string GetStringWithComma(int val)
    {
        return val.ToString("N0").Replace(",", ".");
    }

    /// <summary>
    /// Does the same check for the rated, liked, followed and playedMP flags in turn. The after
    /// object shows and the before object hides once the reward is claimed, when its amount is
    /// zero, or while the plugin manager reports review mode.
    /// </summary>
    private void  UpdateBirbButtons()
    {
        if ((GameData.Instance.data.rated) || (rateBirb == 0) || (PluginManager.IsInReview()))
        {
            afterRateObj.SetActive(true);
            beforeRateObj.SetActive(false);
        }
        else
        {
            afterRateObj.SetActive(false);
            beforeRateObj.SetActive(true);
        }

        if ((GameData.Instance.data.liked) || (fbBirb == 0) || (PluginManager.IsInReview()))
        {
            afterFbObj.SetActive(true);
            beforeFbObj.SetActive(false);
        }
        else
        {
            afterFbObj.SetActive(false);
            beforeFbObj.SetActive(true);
        }

        if ((GameData.Instance.data.followed) || (twBirb == 0) || (PluginManager.IsInReview()))
        {
            afterTwObj.SetActive(true);
            beforeTwObj.SetActive(false);
        }
        else
        {
            afterTwObj.SetActive(false);
            beforeTwObj.SetActive(true);
        }

        if ((GameData.Instance.data.playedMP) || (rewardMP == 0) || (PluginManager.IsInReview()))
        {
            afterMpObj.SetActive(true);
            beforeMpObj.SetActive(false);
        }
        else
        {
            afterMpObj.SetActive(false);
            beforeMpObj.SetActive(true);
        }
    }

    public void MultiplayerInitialized()
    {
    }

    void ShowHiScoreGui()
    {
        hiScoreTxt.text = ("hiscore " + bestTxt.text);
    }

    #region input panel
    /// <summary>
    /// Only acts on the game board. Pausing sets Time.timeScale to 0, which freezes scaled-time
    /// movement and coroutines, swaps the pause button for the pause popup, raises OnGamePause and
    /// stops the ambient loop; unpausing reverses each step.
    /// </summary>
    void SetGamePause(bool newPauseState)
    {
        if (currentBoard != Boards.game) return;

        paused = newPauseState;

        if (newPauseState)
        {
            // The pause popup is never opened over the game-over popup; timeScale and the pause UI
            // are left as they are.
            if (gameOverPopup.show) return;

            Time.timeScale = 0;

            pauseButton.Hide();
            pausePopup.Show();

            if (OnGamePause != null)
            {
                OnGamePause();
            }
            SoundManager.Instance.Stop(SoundManager.Sound.jungleAmbient);
        }
        else
        {
            Time.timeScale = 1;

            pauseButton.Show();
            pausePopup.Hide();

            if (OnGameUnpause != null)
            {
                OnGameUnpause();
            }
            SoundManager.Instance.Play(SoundManager.Sound.jungleAmbient);
        }
    }
    #endregion

    #region private debug methods
    string l0 = "camera speed (LINEAR): ";
    string l1 = "camera speed (NON LINEAR: x^0.5): ";
    string l2 = "box drawning speed increase: ";

    string guiStartSpeed;
    string guiAcceleration;
    string guiInterwal;

    string lcc = "current camera speed in game is: ";

    float accelerationLinear;
    float accelerationNonLinear;
    float lastJumpTime;

    /// <summary>
    /// Armed by a backward carry from a moving box; the next Jump call consumes it.
    /// </summary>
    bool needToFixSmallJumpAfterBackward = false;
    /// <summary>
    /// Box the player stands on; ResumeGameCor and GameOver call into it, so at least one Jump must
    /// have run first.
    /// </summary>
    Box currentBox;
    /// <summary>
    /// Landing tile within currentElement, kept between 0 and 31 by Jump's wraparound.
    /// </summary>
    int currentBoxInCurrentElementIndex;
    int currentElementIndexInBufor;

    /// <summary>
    /// Immediate-mode sliders for the non-linear acceleration, the camera rotation speed and the
    /// points interval between camera turns; the interval is rounded to a whole number between 1
    /// and 20.
    /// </summary>
    void OnGUI33()
    {
        GUILayout.BeginVertical();

        GUILayout.Label(l1 + accelerationNonLinear);
        accelerationNonLinear = GUILayout.HorizontalSlider(accelerationNonLinear, 0.0f, 10, GUILayout.MinWidth(screenWidth));
        GUILayout.Space(20);
        GUILayout.Label(camRotLabel + changeCameraRotationSpeed);
        changeCameraRotationSpeed = GUILayout.HorizontalSlider(changeCameraRotationSpeed, 0.0f, 10, GUILayout.MinWidth(screenWidth));
        GUILayout.Space(20);
        GUILayout.Label(camChangeIntervalLabel1 + (int)changeCameraPointsInterval + camChangeIntervalLabel2);
        changeCameraPointsInterval = GUILayout.HorizontalSlider(Mathf.Round(changeCameraPointsInterval), 1.0f, 20, GUILayout.MinWidth(screenWidth));

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Quality menu that offers only the levels at index 0 and 6 of QualitySettings.names; HIDE
    /// sets disableQualitySettingsMenu, so later calls draw nothing.
    /// </summary>
    void OnGUI2()
    {
        if (disableQualitySettingsMenu)
        {
            return;
        }

        GUILayout.BeginVertical();

        int i = 0;

        GUILayout.Space(spaceSize);
        GUILayout.Label("Quality settings:");

        for (; i < names.Length; i++)
        {
            if ((i == 0) || (i == 6))
            {
                if (GUILayout.Button(names[i], GUILayout.MinHeight(screenWidth * 0.1f), GUILayout.MinWidth(screenWidth * 0.15f)))
                {
                    QualitySettings.SetQualityLevel(i, true);
                }
            }
        }

        GUILayout.Space(spaceSize * 0.1f);
        if (GUILayout.Button("HIDE", GUILayout.MinHeight(screenWidth * 0.1f)))
        {
            disableQualitySettingsMenu = true;
        }

        GUILayout.EndVertical();
    }
    #endregion

    public Boards currentBoard = Boards.none;

    public enum Boards { mainMenu, shop, game, coinsShop, settings, none }

    /// <summary>
    /// Reward amounts used until PMIsReady runs; after that they hold the remote values, or 10 when
    /// a value is missing or not an integer. A zero amount marks the reward as done in
    /// UpdateBirbButtons.
    /// </summary>
    private int fbBirb = 20, twBirb = 20, rateBirb = 20, coinsForVideo = 10;
    /// <summary>
    /// Starts at 1, so the first UpdateSocialButton(true) shows index 2, or index 0 when the array
    /// has two entries or fewer.
    /// </summary>
    private int socialButtonIndex = 1;

    private Color disabledColor = new Color(1, 1, 1, 0), enabledColor = new Color(1, 1, 1, 1);
    private Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

    #region switch boards
    /// <summary>
    /// Tears down the board being left, then builds the target board, and records it as current
    /// only at the end, so the teardown switch always sees the old board. Asking for the board
    /// already shown does nothing.
    /// </summary>
    public void SwitchBoard(Boards targetBoard)
    {
        if (currentBoard == targetBoard) return;

        // showMenuAd stays true only when leaving a board other than the main menu or the game,
        // so coming back from a match or reopening the menu does not show the main-menu ad.
        bool showMenuAd = true;

        switch (currentBoard)
        {
            case Boards.mainMenu:
                {
                    for (int i = 0; i < mainBoard.Length; i++)
                    {
                        mainBoard[i].Hide();
                    }

                    SetChallangeAFriendButtonState(false);
                    UpdateSocialButton(false);

                    showMenuAd = false;
                    break;
                }
            case Boards.game:
                {
                    // Stops Update and LateUpdate from moving the player and camera while a menu
                    // is up.
                    thisEnabled = false;
                    showMenuAd = false;
                    break;
                }
            case Boards.shop:
                {
                    shop.Hide();
                    break;
                }
            case Boards.coinsShop:
                {
                    for (int i = 0; i < coinShopBoard.Length; i++)
                    {
                        coinShopBoard[i].Hide();
                    }
                    break;
                }
            case Boards.settings:
                {
                    for (int i = 0; i < settingsBoard.Length; i++)
                    {
                        settingsBoard[i].Hide();
                    }
                    break;
                }
        }

        switch (targetBoard)
        {
            case Boards.mainMenu:
                {
                    // Entry 0 appears only with multiplayer enabled and entry 8 only with the menu
                    // video enabled; both flags come from PMIsReady, so these entries stay hidden
                    // until it has run.
                    for (int i = 0; i < mainBoard.Length; i++)
                    {
                        if (i == 0)
                        {
                            if (enableMultiplayerButton)
                            {
                                mainBoard[i].Show();
                            }
                        }
                        else if (i == 8)
                        {
                            if (enableVideoButton)
                            {
                                mainBoard[i].Show();
                            }
                        }
                        else
                        {
                            mainBoard[i].Show();
                        }

                    }

                    SetChallangeAFriendButtonState(true);
                    UpdateSocialButton(true);
                    menuBgAnim.Show();

                    if (gameMode == GameMode.single)
                    {
                        PluginsBinding.Instance.ShowBanner();
                        PluginsBinding.Instance.ShowIconAds(0.5f);
                    }

                    // The first main-menu entry of the session shows no ad; this consumes the
                    // flag.
                    if (bypasFirstMenuAd)
                    {
                        bypasFirstMenuAd = false;
                    }
                    else if (showMenuAd)
                    {
                        PluginsBinding.Instance.ShowMainMenuAd(0.75f);
                    }
                    PluginManager.SetGameState(PMGameState.main_menu);

                    break;
                }
            case Boards.game:
                {
                    menuBgAnim.Hide();
                    // Each entry to the game board builds a fresh run.
                    StartGame();
                    thisEnabled = true;

                    PluginsBinding.Instance.HideAllIconAds(0.2f);
                    PluginManager.SetGameState(PMGameState.gameplay);

                    break;
                }
            case Boards.shop:
                {
                    shop.Show();
                    PluginsBinding.Instance.HideBanner();
                    PluginsBinding.Instance.HideAllIconAds(0.2f);
                    // Restarting by name keeps only one banner watcher running.
                    StopCoroutine("FixBannerInShop");
                    StartCoroutine("FixBannerInShop");
                    PluginManager.SetGameState(PMGameState.store);
                    break;
                }
            case Boards.coinsShop:
                {
                    for (int i = 0; i < coinShopBoard.Length; i++)
                    {
                        coinShopBoard[i].Show();
                    }
                    PluginsBinding.Instance.HideBanner();
                    PluginsBinding.Instance.HideAllIconAds(0.2f);
                    StopCoroutine("FixBannerInShop");
                    StartCoroutine("FixBannerInShop");
                    PluginManager.SetGameState(PMGameState.store);
                    break;
                }
            case Boards.settings:
                {
                    for (int i = 0; i < settingsBoard.Length; i++)
                    {
                        settingsBoard[i].Show();
                    }
                    PluginsBinding.Instance.HideBanner();
                    PluginsBinding.Instance.HideAllIconAds(0.2f);
                    StopCoroutine("FixBannerInShop");
                    StartCoroutine("FixBannerInShop");
                    PluginManager.SetGameState(PMGameState.main_menu);
                    break;
                }
        }

        currentBoard = targetBoard;

        PluginsBinding.Instance.UpdatePMGameState(0.85f);
    }

    /// <summary>
    /// Used by the shop, coin shop and settings boards. Hides the banner every 0.75 s for about 4
    /// s, so a banner shown during that window is hidden again. It stops early once the main menu
    /// or the game is current.
    /// </summary>
    System.Collections.IEnumerator FixBannerInShop()
    {
        float endTime = Time.time + 4f;
        do
        {
            yield return new WaitForSeconds(0.75f);
            if ((currentBoard == Boards.mainMenu) || (currentBoard == Boards.game))
            {
                yield break;
            }
            PluginsBinding.Instance.HideBanner();
        }
        while (endTime > Time.time);
    }
    #endregion

    public GuiAnim[] mainBoard, settingsBoard, coinShopBoard;

    bool enableMultiplayerButton, enableShareButton, enableMoreGamesButton, enableVideoButton;
    public NewShop shop;
    public Popup popup;
    public GameOverPopup gameOverPopup;

    public int currentCharacterId = 0;

    public enum GameMode { single, multiplayer }

    /// <summary>
    /// Holding R while the editor starts wipes all PlayerPrefs. The start position and rotation of
    /// the player and camera are captured here, before anything moves them; StartGame and
    /// GetTargetPosition reuse them for every run.
    /// </summary>
    void Awake()
    {
        if ((Application.isEditor) && (Input.GetKey(KeyCode.R)))
        {
            PlayerPrefs.DeleteAll();
        }

        Instance = this;

        inputControlPointOnScreen = new Vector2(Screen.width * 0.5f, Screen.height * 0.9f);

        playerStartPos = playerParent.position;
        targetPlayerPosition = playerStartPos;

        cameraStartPos = cameraParentTrans.position;
        camearStartRot = cameraParentTrans.rotation;

        // PMIsReady runs later, when the plugin manager raises its ready event, and overrides
        // defaults that Start sets.
        PluginManager.PluginManagerIsReadyEvent += PMIsReady;
    }

    public GameObject sndON;
    public GuiAnim playerScoreOnScene;

    /// <summary>
    /// Order must match the buttons array; none has the value 38, which GetButton returns when no
    /// collider matches.
    /// </summary>
    public enum Button
    {
        multiplayer
        , settings
        , shopCharacter
        , shopCoin
        , share
        , rateMe
        , moreGames
        , leaderboards
        , coinPack0
        , coinPack1
        , coinPack2
        , coinPack3
        , unlockAllCoinShop
        , backCoinShop
        , backCharacterShop
        , backSettings
        , settingsSound
        , settingsRestore
        , achievements
        , shopLeft
        , shopRight
        , shopChoose
        , socialFacebook
        , socialTwitter
        , menuVideoFreeCoins
        , gameoverVideo
        , gameoverExit
        , gameoverSaveMe
        , play
        , gameDifficulty
        , androidNotifications
        , androidGameCenter
        , androidLoadGame
        , pause
        , pauseMenu
        , pauseResume
        , mpPopupOk
        , challangeAFriend
        , none
    }

    /// <summary>
    /// Last layout applied by each toggle. Both toggles edit transforms relative to their current
    /// values, so their two branches must alternate.
    /// </summary>
    bool lastEnableMutiButtonState = false;
    bool lastEnableVideoButtonState = false;

    /// <summary>
    /// Enabling mirrors the Bg and Hi children of mainBoard[1] across x, nudges its Ico child 5
    /// units left and quarters the collider width. Disabling mirrors back, nudges 5 right and
    /// multiplies the width by 4. The state guard stops a branch from applying twice unless force
    /// is set. Start forces the disabled branch once, so the authored scene must hold the enabled
    /// layout for the branches to line up.
    /// </summary>
    private void EnableMutiButton(bool state, bool force = false)
    {
        if (!force && state == lastEnableMutiButtonState)
        {
            return;
        }

        if (state)
        {
            Transform t = mainBoard[1].trans.FindChild("Bg");
            Vector3 v = t.localPosition;
            v.x = -v.x;
            t.localPosition = v;

            t = mainBoard[1].trans.FindChild("Hi");
            v = t.localPosition;
            v.x = -v.x;
            t.localPosition = v;

            t = mainBoard[1].trans.FindChild("Ico");
            v = t.localPosition;
            v.x -= 5f;
            t.localPosition = v;

            BoxCollider bc = mainBoard[1].collider as BoxCollider;
            v = bc.size;
            v.x /= 4f;
            bc.size = v;
        }
        else
        {
            Transform t = mainBoard[1].trans.FindChild("Bg");
            Vector3 v = t.localPosition;
            v.x = -v.x;
            t.localPosition = v;

            t = mainBoard[1].trans.FindChild("Hi");
            v = t.localPosition;
            v.x = -v.x;
            t.localPosition = v;

            t = mainBoard[1].trans.FindChild("Ico");
            v = t.localPosition;
            v.x += 5f;
            t.localPosition = v;

            BoxCollider bc = mainBoard[1].collider as BoxCollider;
            v = bc.size;
            v.x *= 4f;
            bc.size = v;
        }

        lastEnableMutiButtonState = state;
    }

    /// <summary>
    /// Enabling moves mainBoard[7] by -2.8 on x and halves the x scale of its Bg and Hi children
    /// and the width of its collider; disabling moves it +2.8 and doubles them. The same
    /// relative-edit rule as EnableMutiButton applies, and Start also forces the disabled branch
    /// first.
    /// </summary>
    private void EnableVideoButton(bool state, bool force = false)
    {
        if (!force && state == lastEnableVideoButtonState)
        {
            return;
        }

        if (state)
        {
            mainBoard[7].EditPosition(new Vector2(-2.8f, 0f));

            Transform t = mainBoard[7].trans.FindChild("Bg");
            Vector3 v = t.localScale;
            v.x /= 2f;
            t.localScale = v;

            t = mainBoard[7].trans.FindChild("Hi");
            v = t.localScale;
            v.x /= 2f;
            t.localScale = v;

            BoxCollider bc = mainBoard[7].collider as BoxCollider;
            v = bc.size;
            v.x /= 2f;
            bc.size = v;
        }
        else
        {
            mainBoard[7].EditPosition(new Vector2(2.8f, 0f));

            Transform t = mainBoard[7].trans.FindChild("Bg");
            Vector3 v = t.localScale;
            v.x *= 2f;
            t.localScale = v;

            t = mainBoard[7].trans.FindChild("Hi");
            v = t.localScale;
            v.x *= 2f;
            t.localScale = v;

            BoxCollider bc = mainBoard[7].collider as BoxCollider;
            v = bc.size;
            v.x *= 2f;
            bc.size = v;
        }

        lastEnableVideoButtonState = state;
    }

    /// <summary>
    /// Reads remote settings once the plugin manager is ready. It then updates reward labels,
    /// button visibility, crosspromo shop entries, save-me video limits and camera movement. It can
    /// run while any board is current, so the board-specific steps check currentBoard.
    /// </summary>
    void PMIsReady()
    {
        if (Logger.DEBUG)
        {
            Debug.LogWarning(":>:>:>:>:>:>:> PMIsReady: xmlUrl = " + PluginManager.GetLocalParameter("xmlUrl"));
        }

        // TryParse writes 0 to the field when it fails, so each failure has to restore the default
        // explicitly.
        if (!int.TryParse(PluginManager.GetRemoteParameter("REWARD_FB"), out fbBirb))
        {
            fbBirb = 10;
        }

        if (!int.TryParse(PluginManager.GetRemoteParameter("REWARD_TWITTER"), out twBirb))
        {
            twBirb = 10;
        }

        if (!int.TryParse(PluginManager.GetRemoteParameter("REWARD_RATE"), out rateBirb))
        {
            rateBirb = 10;
        }

        if (!int.TryParse(PluginManager.GetRemoteParameter("REWARD_VIDEOFORCOINS"), out coinsForVideo))
        {
            coinsForVideo = 10;
        }

        if (!int.TryParse(PluginManager.GetRemoteParameter("REWARD_MP"), out rewardMP))
        {
            rewardMP = 10;
        }

        if (!int.TryParse(PluginManager.GetRemoteParameter("MULTIPLAYER_REMINDERS_INTERVAL"), out mpPopupInterval))
        {
            mpPopupInterval = 5;
        }

        if (!int.TryParse(PluginManager.GetRemoteParameter("MULTIPLAYER_REMINDERS_MAX_SHOW_IN_ONE_SESSION"), out mpPopupMaxShowInOneSession))
        {
            mpPopupMaxShowInOneSession = 3;
        }

        // Editor runs show the multiplayer reminder every second finished game.
        if (Application.isEditor)
        {
            mpPopupInterval = 2;
        }

        // The leading newline and trailing spaces place the amount in the label; a REWARD_RATE of
        // 25 shows as +25 on the second line.
        rateReward.text = ("\n+" + rateBirb + "  ");
        videoReward.text = ("\n+" + coinsForVideo + "  ");
        fbReward.text = ("\n+" + fbBirb + "  ");
        twReward.text = ("\n+" + twBirb + "  ");
        mpReward.text = ("\n+" + rewardMP + "  ");
        mpReward2.text = ("\n+" + rewardMP + "  ");

        UpdateBirbButtons();

        if (currentBoard == Boards.mainMenu)
        {
            if (!PluginManager.IsInReview())
            {
                PluginsBinding.Instance.ShowIconAds();
                PluginsBinding.Instance.ShowBanner();
            }
        }

        allowExitFromGameOverPopup = CheckRemoteBoolParameterValue("ENABLE_EXIT_BUTTON_ON_GAMEOVER_POPUP");
        if (!allowExitFromGameOverPopup)
        {
            gameOverPopup.buttonExitObj.SetActive(false);
        }

        enableMultiplayerButton = CheckRemoteBoolParameterValue("ENABLE_MULTIPLAYER");
        // If the main menu is already up, the multiplayer entry is shown now, since SwitchBoard
        // checked the flag only on entry.
        if ((enableMultiplayerButton) && (currentBoard == Boards.mainMenu))
        {
            mainBoard[0].Show();
            SetChallangeAFriendButtonState(true);
        }
        EnableMutiButton(enableMultiplayerButton);

        enableVideoButton = CheckRemoteBoolParameterValue("SHOW_VIDEO_IN_MAIN_MENU");
        // A zero video reward hides the video button even when the remote switch is on.
        if (coinsForVideo == 0)
        {
            enableVideoButton = false;
        }

        if ((enableVideoButton) && (currentBoard == Boards.mainMenu))
        {
            mainBoard[8].Show();
        }
        EnableVideoButton(enableVideoButton);

        moregamesButtonGameObject.SetActive(PluginManager.IsFunctionalityEnable(PMFunctionality.more_games));
        shareButtonGameObject.SetActive(CheckRemoteBoolParameterValue("SHOW_SHARE_IN_MAIN_MENU"));

        // Five crosspromo slots. A value must split on ';' into exactly three parts; a missing
        // value, or one with two parts for example, fills the slot with empty strings and false.
        for (int i = 0; i < 5; i++)
        {
            string pmCrossPromoCharacter = PluginManager.GetRemoteParameter("CROSSPROMO_CHARACTER_" + i);

            if (String.IsNullOrEmpty(pmCrossPromoCharacter))
            {
                shop.InitCrosspromoCharacters(i, String.Empty, String.Empty, "false");
            }
            else
            {
                string[] values = pmCrossPromoCharacter.Split(';');

                if (values.Length == 3)
                {
                    shop.InitCrosspromoCharacters(i, values[0], values[1], values[2]);
                }
                else
                {
                    shop.InitCrosspromoCharacters(i, String.Empty, String.Empty, "false");
                }
            }
        }

        // Defaults of one save-me video per game and two tries apply when a value is missing or
        // not an integer.
        int pmMaxSaveMeVideo = 1;
        if (!int.TryParse(PluginManager.GetRemoteParameter("VIDEO_SAVE_ME_IN_ONE_GAME_COUNT"), out pmMaxSaveMeVideo))
        {
            pmMaxSaveMeVideo = 1;
        }

        int pmMaxSaveMeVideoTry = 2;
        if (!int.TryParse(PluginManager.GetRemoteParameter("VIDEO_SAVE_ME_MAX_TRY_NUMBER"), out pmMaxSaveMeVideoTry))
        {
            pmMaxSaveMeVideoTry = 2;
        }

        gameOverPopup.videoSaveInOneGameCount = pmMaxSaveMeVideo;
        gameOverPopup.videoSaveMaxTry = pmMaxSaveMeVideoTry;

        allowToRotateCamera = CheckRemoteBoolParameterValue("ENABLE_CAMERA_MOVEMENT");
        shop.CheckInitShop();

        shop.UpdateLockedCharactersInShop();

        if (enableMultiplayerButton)
        {
            AMPWFHandler.AllowPushStartsGame(true);
        }

        if (currentBoard == Boards.game)
        {
            PluginManager.SetGameState(PMGameState.gameplay);
        }
    }

    /// <summary>
    /// Case-insensitive: TRUE or YES in any case gives true; a missing or empty value, or anything
    /// else such as 1, gives false.
    /// </summary>
    private bool CheckRemoteBoolParameterValue(string key)
    {
        string value = PluginManager.GetRemoteParameter(key);

        if (String.IsNullOrEmpty(value))
        {
            return false;
        }

        value = value.ToUpper();

        return ((value == "TRUE") || (value == "YES"));
    }

    /// <summary>
    /// Pays whatever coinsForVideo holds at call time, so the remote value applies once PMIsReady
    /// has run.
    /// </summary>
    public void AddVideoCoin()
    {
        AddCoin(coinsForVideo);
    }

    /// <summary>
    /// Wires button events, dims and hides highlight images, lays out the UI for the screen, and
    /// starts AppStartCoroutine, which opens the main menu 0.5 s later.
    /// </summary>
    void Start()
    {
        if (Application.isEditor)
        {
            // Editor runs always show ads.
            GameData.Instance.data.noAds = false;
        }

        names = QualitySettings.names;

        if (GameData.Instance.data.firstAppRun)
        {
            PluginsBinding.Instance.loadGameOnFirstStart = true;
            GameData.Instance.data.firstAppRun = false;
        }

        SetDefaults();
        SetTxts();

        for (int i = 0; i < buttons.Length; i++)
        {
            // Empty slots are skipped, but their index still counts in GetButton's mapping.
            if (buttons[i])
            {
                buttons[i].TouchDown += ButtonDown;
                buttons[i].TouchUp += ButtonUp;
            }
        }

        for (int i = 0; i < tutorialObjects.Length; i++)
        {
            tutorialObjects[i].SetActive(false);
        }

        sndON.SetActive(GameData.Instance.data.sfx);

        StartCoroutine("AppStartCoroutine");
        // Adding zero only refreshes the coin label from saved data.
        AddCoin(0);

        #region for highlight highlight pattern
        // Highlight images are tinted to 66 percent grey and hidden until a press shows them.
        for (int i = 0; i < buttonsHi.Length; i++)
        {
            if (buttonsHi[i])
            {
                exSprite exS = buttonsHi[i].GetComponent<exSprite>();

                if (exS != null)
                {
                    exS.color = new Color(0.66f, 0.66f, 0.66f);
                }
                else
                {
                    exSpriteFont exSF = buttonsHi[i].GetComponent<exSpriteFont>();

                    if (exSF != null)
                    {
                        exSF.botColor = new Color(0.66f, 0.66f, 0.66f);
                        exSF.topColor = new Color(0.66f, 0.66f, 0.66f);
                    }
                }

                buttonsHi[i].SetActive(false);
            }
        }
        #endregion

        CheckDeviceOrientation(true);
        // Tutorial texts move apart symmetrically by 0.045 times the screen factor; a factor of 2
        // shifts each one by 0.09 units.
        Vector3 cv3 = new Vector3(0.045f * GalmeLorLibrary.ScreenProportiesNormalizedFactor2, 0f, 0f);
        tutorialLeftTxtTrans.localPosition -= cv3;
        tutorialRightTxtTrans.localPosition += cv3;

        UpdateBirbButtons();

        thisEnabled = false;

        // Hidden until PMIsReady decides from remote settings.
        moregamesButtonGameObject.SetActive(false);
        shareButtonGameObject.SetActive(false);
        
        for (int i = 0; i < newBestBadges.Length; i++)
        {
            newBestBadges[i].SetActive(false);
        }

        screenshotPlayer.DisableHero();
        EnableMutiButton(false, true);
        EnableVideoButton(false, true);
    }

    /// <summary>
    /// Restarting the coroutine by name drops an earlier attempt that is still in its 0.5 s wait.
    /// </summary>
    public void OpenValtaroFacebook()
    {
        StopCoroutine("OpenFacebookPage");
        StartCoroutine("OpenFacebookPage");
    }

    /// <summary>
    /// Tries the app link first. leftApp is set only when OnApplicationPause sees the app return,
    /// so if it is still false after 0.5 s the app link counts as not opened and the web page opens
    /// instead. waitForLike and the timestamp arm the reward check in OnApplicationPause.
    /// </summary>
    IEnumerator OpenFacebookPage()
    {
        leftApp = false;
        waitForLike = true;
        waitForLikeFollowTime = Time.realtimeSinceStartup;

        Application.OpenURL("fb://page/123456789012345");

        yield return new WaitForSeconds(0.5f);

        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            waitForLike = true;
            waitForLikeFollowTime = Time.realtimeSinceStartup;

            Application.OpenURL("http://www.facebook.com/examplestudio");
        }
    }

    public void OpenValtaroTwitter()
    {
        StopCoroutine("OpenTwitterPage");
        StartCoroutine("OpenTwitterPage");
    }

    /// <summary>
    /// Same two-step opening as OpenFacebookPage, but it arms waitForFollow.
    /// </summary>
    IEnumerator OpenTwitterPage()
    {
        leftApp = false;
        waitForFollow = true;
        waitForLikeFollowTime = Time.realtimeSinceStartup;

        Application.OpenURL("twitter://user?id=1234567890");

        yield return new WaitForSeconds(0.5f);

        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            waitForFollow = true;
            waitForLikeFollowTime = Time.realtimeSinceStartup;

            Application.OpenURL("https://twitter.com/intent/follow?screen_name=examplestudio");
        }
    }

    bool IsLiked()
    {
        return (GameData.Instance.data.liked);
    }

    /// <summary>
    /// Grants the like reward once. With no network it returns and the reward stays available.
    /// </summary>
    void Like()
    {
        if (IsLiked() || (Application.internetReachability == NetworkReachability.NotReachable))
        {
            return;
        }

        GameData.Instance.data.liked = true;
        AddCoin(fbBirb);

        UpdateBirbButtons();

        UpdateSocialButton(true);
    }

    bool IsFollowed()
    {
        return (GameData.Instance.data.followed);
    }

    /// <summary>
    /// Grants the follow reward once, under the same network condition as Like.
    /// </summary>
    void Follow()
    {
        if (IsFollowed() || (Application.internetReachability == NetworkReachability.NotReachable))
        {
            return;
        }

        GameData.Instance.data.followed = true;
        AddCoin(twBirb);

        UpdateBirbButtons();

        UpdateSocialButton(true);
    }

    /// <summary>
    /// Marks the app as rated, pays rateBirb, and refreshes the reward buttons and the rotating
    /// social button.
    /// </summary>
    public void Rated()
    {
        GalmeLorLibrary.LogE("Rated", false);

        GameData.Instance.data.rated = true;
        AddCoin(rateBirb);

        UpdateBirbButtons();

        UpdateSocialButton(true);
    }

    bool waitForLike = false;
    bool waitForFollow = false;
    float waitForLikeFollowTime;
    bool leftApp = false;

    /// <summary>
    /// While PluginManager reports a game in progress, this does nothing. Otherwise, returning to
    /// the app during a run opens the pause popup unless a tutorial or the game-over popup is
    /// showing.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (PluginManager.CashPlayIsGameInProgress())
        {
            return;
        }

        if ((!pause) && (currentBoard == Boards.game))
        {
            if ((showQuickTutorial) || (showTutorial1) || (showTutorial2) || (gameOverPopup.show))
            {
            }
            else
            {
                SetGamePause(true);
            }
        }

        // Settles a pending like or follow on return. The reward is paid only if more than 5 s of
        // real time passed since the page opened: opened at 100 s and back at 106 s pays, back at
        // 103 s does not. Either way both wait flags are cleared.
        if ((waitForLike) || (waitForFollow))
        {
            if (!pause)
            {
                leftApp = true;
                if ((waitForLikeFollowTime + 5) < Time.realtimeSinceStartup)
                {
                    if (waitForLike)
                    {
                        Like();
                    }
                    else if (waitForFollow)
                    {
                        Follow();
                    }
                }
                waitForLike = false;
                waitForFollow = false;
            }
        }
    }

    public void SwitchSnd()
    {
        GameData.Instance.data.sfx = !GameData.Instance.data.sfx;
        sndON.SetActive(GameData.Instance.data.sfx);
    }

    #region periodical methods
    /// <summary>
    /// Blocks buttons for the first 1.16 s: the main menu appears at 0.5 s and input returns 0.66 s
    /// after that.
    /// </summary>
    IEnumerator AppStartCoroutine()
    {
        PluginsBinding.Instance.ForceSetDisableButton(true);

        yield return new WaitForSeconds(0.5f);

        SwitchBoard(Boards.mainMenu);

        yield return (new WaitForSeconds(0.66f));

        PluginsBinding.Instance.ForceSetDisableButton(false);
    }

    /// <summary>
    /// Linear search of buttons for the touched collider; the array index is cast to Button, and a
    /// miss yields Button.none.
    /// </summary>
    GameScript.Button GetButton(ObserverTouch touch)
    {
        int index = (int)GameScript.Button.none;

        for (int i = 0; i < buttons.Length; i++)
        {
            if (touch.TouchCollider == buttons[i])
            {
                index = i;

                break;
            }
        }

        return (GameScript.Button)index;
    }

    /// <summary>
    /// Pairs presses with releases: ButtonUp acts only after a ButtonDown that passed the disabled
    /// check.
    /// </summary>
    bool buttonDown = false;

    /// <summary>
    /// On press, lights the button's highlight image, hides its normal image and, for the choose
    /// button, freezes the shop scroller until release.
    /// </summary>
    void ButtonDown(ObserverTouch touch)
    {
        if (Logger.DEBUG || Application.isEditor)
        {
            GalmeLorLibrary.Log("ButtonDown " + GetButton(touch) + " (PluginsBinding.Instance.DisabledButtons = " + PluginsBinding.Instance.DisabledButtons + ")");
        }

        if (PluginsBinding.Instance.DisabledButtons)
        {
            return;
        }

        buttonDown = true;
        GameScript.Button b = GetButton(touch);

        #region for highlight highlight pattern
        if (buttonsHi[(int)b])
        {
            buttonsHi[(int)b].SetActive(true);
        }

        if (buttonsDisableOnHi[(int)b])
        {
            buttonsDisableOnHi[(int)b].SetActive(false);
        }
        #endregion

        switch (b)
        {
            case GameScript.Button.shopChoose:
                shop.SetScrollerActive(false);
                break;
        }

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
    }

    void EnableButtons()
    {
        PluginsBinding.Instance.ForceSetDisableButton(false);
    }

    /// <summary>
    /// Locks buttons for 0.85 s. Restarting the coroutine by name makes a new lock run from now
    /// instead of ending with an earlier one.
    /// </summary>
    void DisableButtons()
    {
        PluginsBinding.Instance.ForceSetDisableButton(true);
        StopCoroutine("RealTimeCoroutineWaitingToEnableButtons");
        StartCoroutine("RealTimeCoroutineWaitingToEnableButtons");
    }

    /// <summary>
    /// Counts real time rather than using WaitForSeconds, so the unlock still happens while
    /// Time.timeScale is 0 during pause.
    /// </summary>
    IEnumerator RealTimeCoroutineWaitingToEnableButtons()
    {
        float realTimeEndCor = Time.realtimeSinceStartup + 0.85f;

        do
        {
            yield return 0;
        }
        while (realTimeEndCor > Time.realtimeSinceStartup);

        EnableButtons();
    }

    /// <summary>
    /// Restores the released button's normal image and dispatches on it. The switch uses the button
    /// under the finger at release, which need not be the one that was pressed.
    /// </summary>
    void ButtonUp(ObserverTouch touch)
    {
        if (Logger.DEBUG || Application.isEditor)
        {
            GalmeLorLibrary.Log("ButtonUp " + GetButton(touch) + " (PluginsBinding.Instance.DisabledButtons = " + PluginsBinding.Instance.DisabledButtons + "), buttonDown = " + buttonDown);
            GalmeLorLibrary.Log("touch.TouchCollider.name = " + touch.TouchCollider.name);
        }

        if (PluginsBinding.Instance.DisabledButtons)
        {
            return;
        }
        
        if (buttonDown)
        {
            buttonDown = false;
        }
        else
        {
            return;
        }

        GameScript.Button b = GetButton(touch);

        #region for highlight highlight pattern
        if (buttonsHi[(int)b])
        {
            buttonsHi[(int)b].SetActive(false);
        }

        if (buttonsDisableOnHi[(int)b])
        {
            buttonsDisableOnHi[(int)b].SetActive(true);
        }
        #endregion

        switch (b)
        {
            case GameScript.Button.play:
                {
                    Instance.gameMode = GameMode.single;
                    EventManager.Instance.LogEventMainMenuBigButton();
                    SwitchBoard(Boards.game);
                    DisableButtons();
                }
                break;
            case GameScript.Button.multiplayer:
                {
                    PluginsBinding.Instance.ShowMultiplayerScreen();
                    DisableButtons();
                }
                break;
            case GameScript.Button.leaderboards:
                PluginsBinding.Instance.ShowLeaderboards();
                break;
            case GameScript.Button.moreGames:
                EventManager.Instance.LogEvent(EventManager.FlurryEvents.MORE_GAMES);
                PluginsBinding.Instance.ShowMoreGames();
                break;
            case GameScript.Button.rateMe:
                // Once the app is rated, or with a zero reward, the button opens the store page
                // instead of the rate prompt.
                if ((GameData.Instance.data.rated) || (rateBirb == 0))
                {
                    PluginsBinding.Instance.DisplayThisAppInStore();
                }
                else
                {
                    PluginsBinding.Instance.ShowRateThisApp();
                }
                break;
            case GameScript.Button.share:
                EventManager.Instance.LogEvent(EventManager.FlurryEvents.SHARE);
                // Shares the current run's points, decoded from pH.
                PluginsBinding.Instance.ShowShare(points);
                break;
            case GameScript.Button.achievements:
                PluginsBinding.Instance.ShowAchievements();
                break;
            case GameScript.Button.shopCharacter:
                {
                    SwitchBoard(Boards.shop);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.shopCoin:
                {
                    SwitchBoard(Boards.coinsShop);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.settings:
                {
                    SwitchBoard(Boards.settings);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.backCharacterShop:
                {
                    SwitchBoard(Boards.mainMenu);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.backCoinShop:
            case GameScript.Button.backSettings:
                {
                    SwitchBoard(Boards.mainMenu);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.gameoverExit:
                {
                    gameOverPopup.Hide();
                    GameOver();
                    DisableButtons();
                    break;
                }
            case GameScript.Button.settingsSound:
                SwitchSnd();
                break;
            case GameScript.Button.settingsRestore:
                PluginsBinding.Instance.RestoreInapps();
                break;
            // Editor builds grant coins directly and save; devices go through the store purchase.
            case GameScript.Button.coinPack0:
                if (Application.isEditor)
                {
                    AddCoin(1000);
                    GameData.Instance.Save();
                }
                else
                {
                    PluginsBinding.Instance.BuyProduct(ProductName.SmallCoinsPack);
                }
                break;
            case GameScript.Button.coinPack1:
                if (Application.isEditor)
                {
                    AddCoin(2000);
                    GameData.Instance.Save();
                }
                else
                {
                    PluginsBinding.Instance.BuyProduct(ProductName.MediumCoinPack);
                }
                break;
            case GameScript.Button.coinPack2:
                if (Application.isEditor)
                {
                    AddCoin(5000);
                    GameData.Instance.Save();
                }
                else
                {
                    PluginsBinding.Instance.BuyProduct(ProductName.BigCoinsPack);
                }
                break;
            case GameScript.Button.coinPack3:
                if (Application.isEditor)
                {
                    AddCoin(10000);
                    GameData.Instance.Save();
                }
                else
                {
                    PluginsBinding.Instance.BuyProduct(ProductName.MegaCoinPack);
                }
                break;
            case GameScript.Button.unlockAllCoinShop:
                if (Application.isEditor)
                {
                    shop.UnlockAllCharacters();
                }
                else
                {
                    PluginsBinding.Instance.BuyProduct(ProductName.UnlockAll);
                }
                break;
            case GameScript.Button.gameoverVideo:
                if (gameOverPopup.show)
                {
                    EventManager.Instance.LogEvent(EventManager.FlurryEvents.SAVE_ME_VIDEO_AD);
                    PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.ContinueGame);
                    DisableButtons();
                }
                break;
            case GameScript.Button.gameoverSaveMe:
                if (gameOverPopup.show)
                {
                    GalmeLorLibrary.Log("saveMePrice = " + saveMePrice + ", GameData.Instance.data.coins = " + GameData.Instance.data.coins);
                    // Paying deducts the current price, saves, refreshes the label and resumes the
                    // run. UpdateGameOverPopup then doubles the price after 1 s and lowers the
                    // popup without the free video option. Starting from the 20 that StartGame
                    // leaves, a first save costs 20 and the next 40.
                    if (saveMePrice <= GameData.Instance.data.coins)
                    {
                        AchievementsManager.Instance.CheckSaveForPriceAchievement(saveMePrice);
                        EventManager.Instance.LogEvent(EventManager.FlurryEvents.SAVE_ME);
                        GameData.Instance.data.coins -= saveMePrice;
                        GameData.Instance.Save();
                        AddCoin(0);

                        StartCoroutine(UpdateGameOverPopup(false, 1f));
                        gameOverPopup.Hide();
                        ResumeGame(false);
                    }
                    else
                    {
                        // With too few coins, the shop handles the missing amount and the run
                        // stays on the popup.
                        shop.MissingMoney(saveMePrice);
                    }

                    DisableButtons();
                }
                break;
            case GameScript.Button.socialFacebook:
                {
                    OpenValtaroFacebook();
                    break;
                }
            case GameScript.Button.socialTwitter:
                {
                    OpenValtaroTwitter();
                    break;
                }
            case GameScript.Button.menuVideoFreeCoins:
                {
                    if (Application.isEditor)
                    {
                        AddCoin(20);
                        GameData.Instance.Save();
                    }
                    else
                    {
                        Debug.Log("GalmeLor0");
                        EventManager.Instance.LogEvent(EventManager.FlurryEvents.VIDEO_AD_COINS);
                        Debug.Log("IsAnyVideoAdAvaileable: " + PluginsBinding.Instance.IsAnyVideoAdAvaileable("COINS"));
                        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.FreeCoins);
                    }

                    break;
                }
            case GameScript.Button.shopChoose:
                {
                    // Re-enables the scroller frozen on press before choosing.
                    shop.SetScrollerActive(true);
                    shop.Choose();
                    DisableButtons();
                    break;
                }
            case GameScript.Button.shopLeft:
                {
                    shop.Left();
                    break;
                }
            case GameScript.Button.shopRight:
                {
                    shop.Right();
                    break;
                }
            case GameScript.Button.gameDifficulty:
                {
                    // When easy mode is locked, the button starts its purchase instead of
                    // switching modes.
                    if (GameData.Instance.data.easyModeUnlocked)
                    {
                        modeButtonController.SwitchMode();
                    }
                    else
                    {
                        PluginsBinding.Instance.BuyProduct(ProductName.EasyMode);
                    }
                    break;
                }
            case GameScript.Button.pause:
                {
                    SetGamePause(true);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.pauseResume:
                {
                    SetGamePause(false);
                    DisableButtons();
                    break;
                }
            case GameScript.Button.pauseMenu:
                {
                    // Unpauses first so that timeScale is back to 1 before GameOver ends the run.
                    SetGamePause(false);
                    GameOver();
                    DisableButtons();
                    break;
                }
            case GameScript.Button.androidLoadGame:
                {
                    AndroidButtonsManager.Instance.AndroidLoadGame();
                    break;
                }
            case GameScript.Button.androidGameCenter:
                {
                    AndroidButtonsManager.Instance.AndroidGameCenter();
                    break;
                }
            case GameScript.Button.androidNotifications:
                {
                    AndroidButtonsManager.Instance.AndroidNotificationButton();
                    break;
                }
            case GameScript.Button.mpPopupOk:
                {
                    mpPopup.Hide();
                    DisableButtons();
                    break;
                }
            case GameScript.Button.challangeAFriend:
                {
                    PluginsBinding.Instance.ChallangeAFriend();
                    break;
                }
            default:
                break;
        }
        SoundManager.Instance.Play(SoundManager.Sound.buttonUp);
    }

    public GuiAnim challangeAFriendButtonGuiAnim;

    /// <summary>
    /// Shows the button only when asked to, with multiplayer enabled remotely and the plugin
    /// binding allowing it; every other case hides it.
    /// </summary>
    public void SetChallangeAFriendButtonState(bool state)
    {

        if ((state) && (enableMultiplayerButton) && (PluginsBinding.Instance.CanShowChallangeAFriendButton()))
        {
            challangeAFriendButtonGuiAnim.Show();
        }
        else
        {
            challangeAFriendButtonGuiAnim.Hide();
        }
    }

    /// <summary>
    /// Saves the unlock before switching the mode button.
    /// </summary>
    public void UnlockEasyMode()
    {
        GameData.Instance.data.easyModeUnlocked = true;
        GameData.Instance.Save();
        modeButtonController.SwitchMode();
    }

    public GameObject[] socialButtonsObj;

    /// <summary>
    /// Rotates through socialButtonsObj, showing one entry per call and hiding the others; with
    /// three entries the visible index goes 2, 0, 1, 2. With show false nothing changes.
    /// </summary>
    public void UpdateSocialButton(bool show = true)
    {
        GalmeLorLibrary.Log("socialButtonIndex = " + socialButtonIndex + ", liked = " + GameData.Instance.data.liked + ", followed = " + GameData.Instance.data.followed + ", rated = " + GameData.Instance.data.rated);

        if (show)
        {
            socialButtonIndex++;
            if (socialButtonIndex >= socialButtonsObj.Length)
            {
                socialButtonIndex = 0;
            }

            for (int i = 0; i < socialButtonsObj.Length; i++)
            {
                if (socialButtonIndex == i)
                {
                    socialButtonsObj[i].SetActive(true);
                }
                else
                {
                    if (socialButtonsObj[i].activeSelf)
                    {
                        socialButtonsObj[i].SetActive(false);
                    }
                }
            }
        }
    }

    public Transform gameOverPopupParent;

    public GameObject gameOverPopupVideoButton;

    /// <summary>
    /// After the delay, allowFree puts the popup at its base position with the video button;
    /// otherwise the popup moves down one unit and the video button hides. Every call doubles
    /// saveMePrice and reprints it.
    /// </summary>
    IEnumerator UpdateGameOverPopup(bool allowFree, float delay = 1f)
    {
        yield return new WaitForSeconds(delay);

        if (allowFree)
        {
            gameOverPopupParent.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            gameOverPopupParent.localPosition = new Vector3(0, -1, 0);
        }

        gameOverPopupVideoButton.SetActive(allowFree);
        saveMePrice *= 2;
        saveMePriceTxt.text = saveMePrice.ToString("N0");
    }

    /// <summary>
    /// Highlighted text gets a transparent fill and an opaque white shadow; normal text is opaque
    /// white with a half-transparent black shadow.
    /// </summary>
    private void SetExSpriteHighlight(exSpriteFont sprite, bool state)
    {
        if (state)
        {
            sprite.botColor = disabledColor;
            sprite.topColor = disabledColor;
            sprite.shadowColor = enabledColor;
        }
        else
        {
            sprite.botColor = enabledColor;
            sprite.topColor = enabledColor;
            sprite.shadowColor = shadowColor;
        }
    }
    #endregion

    /// <summary>
    /// Tile position along z, 2.75 units per tile, starting one tile past the start: index 0 is
    /// 2.75 ahead, index 3 is 11 ahead, and index -1 is the start point.
    /// </summary>
    Vector3 GetTargetPosition(int index) { return playerStartPos + new Vector3(0, 0, 2.75f * (index + 1)); }

    string camRotLabel = "camera rotation speed is now: ";

    /// <summary>
    /// These values are taken from the screen when the component is created.
    /// </summary>
    private float screenWidth = Screen.width;
    private float spaceSize = Screen.height * 0.25f;
    float changeCameraPointsInterval = 10;
    string camChangeIntervalLabel1 = "camera changes every ";
    string camChangeIntervalLabel2 = " points";
    bool bypasFirstMenuAd = true;
    private int saveMePrice = 10;
    private float minH = Screen.height * 0.06f;
    private float minW = Screen.width * 0.1f;
    Vector3 lastCameraEulerRotation = Vector3.zero;
    Quaternion targetCameraEulerRotation = Quaternion.identity;
    Quaternion ident = Quaternion.identity;

    /// <summary>
    /// Resets run state and builds the whole 10000-tile plan up front from gameSeed. It then fills
    /// the element ring from element 0, starts the eight-hop intro, picks the hero and shows a
    /// tutorial. The plan depends only on the seed, the easy-mode flag and Box.allowMask, so a
    /// challenged multiplayer run that reuses a received seed gets the same tiles.
    /// </summary>
    void StartGame()
    {
        PluginsBinding.Instance.CancelShowAd();

        for (int i = 0; i < newBestBadges.Length; i++)
        {
            newBestBadges[i].SetActive(false);
        }

        paused = false;

        ShowHiScoreGui();

        playerScoreOnScene.HideImmediately();

        #region initialize gamedata
        GalmeLorLibrary.Log("StartGame");

        SetTxts();

        saveMePrice = 10;
        // A zero delay still waits one frame; the popup is reset with the free video option, and
        // the price ends at 20.
        StartCoroutine(UpdateGameOverPopup(true, 0f));

        fixCameraAfterGameOverResume = false;
        targetCameraEulerRotation = ident;
        changeCameraRotation = false;
        cameraParentTrans.rotation = targetCameraEulerRotation;
        cameraRotationsIndex = 0;
        #endregion

        targetPlayerPosition = playerStartPos;
        playerParent.position = playerStartPos;
        targetPlayerPositionTransform = null;
        cameraParentTrans.position = cameraStartPos;
        cameraTargetTransform.position = cameraStartPos;
        currentCameraSpeed = 0;
        allowInput = false;
        gameOver = false;

        gameData = new GameDataStructure[10000];

        #region Game Mode
        // Single games and unchallenged multiplayer games draw a fresh seed; a challenge takes its
        // seed from PluginsBinding and starts ghost playback. The first multiplayer game ever pays
        // rewardMP once.
        switch (gameMode)
        {
            case GameMode.single:
                gameSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                break;
            case GameMode.multiplayer:
                modeButtonController.SetNormalMode();
                if (!GameData.Instance.data.playedMP)
                {
                    AddCoin(rewardMP);
                    GameData.Instance.data.playedMP = true;
                    afterMpObj.SetActive(true);
                    beforeMpObj.SetActive(false);
                }
                if (challenged)
                {
                    gameSeed = PluginsBinding.Instance.currentSeed;
                    ghostManager.StartPlaying();
                }
                else
                {
                    gameSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                }
                break;
        }

        // Recording starts in every mode.
        ghostManager.StartRecording();
        #endregion

        #region Game Dynamic Variables Init
        GalmeLorLibrary.Log("gameMode = " + gameMode + ", gameSeed = " + gameSeed + ", challenged = " + challenged);

        // Counters gate the rarer types: 10 and 11 need specialActive, and 9 needs maskActive. A
        // special unlocks after delayToNextSpecial tiles, and outside easy mode that delay drops
        // by one at each unlock, from 3 down to 0. Easy mode fixes it at 15 and spaces mask
        // unlocks 20 tiles apart instead of 10.
        int delayToNextSpecial = 3;
        int currentSpecialDelay = 0;

        bool specialActive = false, maskActive = false;
        int specialDelay = 10;
        int maskDelay = 0;

        // Seeding here makes every later Random call in this method follow from gameSeed,
        // including the coin gaps and the random hero pick.
        UnityEngine.Random.seed = gameSeed;

        if (GameData.Instance.data.easyMode)
        {
            delayToNextSpecial = 15;
            specialDelay = 20;
        }

        int maskColumn = -1;
        #endregion

        #region Get Game Data
        for (int i = 0; i < gameData.Length; i++)
        {
            gameData[i] = new GameDataStructure();

            // Every 64 tiles the allowMask column maskColumn cycles from 0 to 3, which changes
            // which tile types are allowed.
            if ((i % 64) == 0)
            {
                // i = 0 gives column 0, i = 64 column 1, i = 192 column 3, and i = 256 wraps back
                // to column 0.
                maskColumn = ((maskColumn + 1) % 4);
            }

            int t = 0;
            int watchdogCounter = 0;
            bool watchdogExpired = false;

            // The first 15 tiles are fixed: type 1 at tiles 8 to 11 and type 0 elsewhere, so the
            // intro hops never meet a random tile.
            if (i < 15)
            {
                if ((i == 8) || (i == 9) || (i == 10) || (i == 11))
                {
                    gameData[i].elementTypeIndex = 1;
                }
                else
                {
                    gameData[i].elementTypeIndex = 0;
                }
            }
            else
            {
                // Tiles 0 and 31 of each 32-tile element cancel any pending special.
                if (((i % 32) == 0) || (((i + 1) % 32) == 0))
                {
                    specialActive = false;
                }

                // After a negative tile or a type 11, the next tile is drawn from 0 to 11, so no
                // negative follows; a 10 two tiles back lifts this rule. Types 10 and 11 still
                // need an active special here.
                if ((gameData[i - 2].elementTypeIndex != 10) && ((gameData[i - 1].elementTypeIndex < 0) || (gameData[i - 1].elementTypeIndex == 11)))
                {
                    do
                    {
                        do
                        {
                            do
                            {
                                do
                                {
                                    // One counter serves all four loops for this tile; after 10000
                                    // draws the last t is kept even if it breaks a rule.
                                    if ((watchdogCounter++) > 10000)
                                    {
                                        GalmeLorLibrary.LogE("wd exp");
                                        watchdogExpired = true;
                                        break;
                                    }

                                    t = UnityEngine.Random.Range(0, 12);
                                    if (t < 0)
                                    {
                                        break;
                                    }
                                }
                                while (!Box.allowMask[t, maskColumn]);
                            }
                            while (!watchdogExpired && !specialActive && ((t == 10) || (t == 11)));
                        }
                        while (!watchdogExpired && !maskActive && (t == 9));
                    }
                    while
                        (
                            !watchdogExpired &&
                            GameData.Instance.data.easyMode &&
                            (
                                (t == 2)
                                ||
                                (t == 8)
                            )
                        );

                    gameData[i].elementTypeIndex = t;
                }
                else if (gameData[i - 1].elementTypeIndex == 4)
                {
                    gameData[i].elementTypeIndex = 5;
                }
                else if (gameData[i - 1].elementTypeIndex == 5)
                {
                    gameData[i].elementTypeIndex = 6;
                }
                else if (gameData[i - 1].elementTypeIndex == 6)
                {
                    gameData[i].elementTypeIndex = 7;
                }
                else if (gameData[i - 1].elementTypeIndex == 10)
                {
                    gameData[i].elementTypeIndex = -1;
                }
                else
                {
                    // The general case draws from -6 to 11, and each of the six negatives is
                    // accepted without the mask test. Type 11 is never taken here, so it appears
                    // only right after a negative or another 11.
                    do
                    {
                        do
                        {
                            do
                            {
                                do
                                {
                                    if ((watchdogCounter++) > 10000)
                                    {
                                        GalmeLorLibrary.LogE("wd exp");
                                        watchdogExpired = true;
                                        break;
                                    }
                                    t = UnityEngine.Random.Range(-6, 12);
                                    if (t < 0)
                                    {
                                        break;
                                    }
                                }
                                while (!Box.allowMask[t, maskColumn] || (t == 11));
                            }
                            while (!watchdogExpired && !specialActive && (t == 10));
                        }
                        while (!watchdogExpired && !maskActive && (t == 9));
                    }
                    while
                        (
                            !watchdogExpired &&
                            GameData.Instance.data.easyMode &&
                            ((t == 2) || (t == 8))
                        );

                    gameData[i].elementTypeIndex = t;
                }

                // Placing a special or a 9 uses up its unlock.
                if ((gameData[i].elementTypeIndex == 10) || (gameData[i].elementTypeIndex == 11))
                {
                    specialActive = false;
                }
                else if (gameData[i].elementTypeIndex == 9)
                {
                    maskActive = false;
                }

                // Outside easy mode, counting from tile 15, the first special unlocks at tile 17,
                // the next at 19, then 20, and from tile 21 on at every tile.
                currentSpecialDelay++;
                if (currentSpecialDelay >= delayToNextSpecial)
                {
                    if (!GameData.Instance.data.easyMode)
                    {
                        if (delayToNextSpecial > 0)
                        {
                            delayToNextSpecial--;
                        }
                    }
                    currentSpecialDelay = 0;
                    specialActive = true;
                }
                // Mask unlocks every specialDelay tiles; with 10 that is tiles 24, 34, 44 and so
                // on.
                maskDelay++;
                if (maskDelay >= specialDelay)
                {
                    maskDelay = 0;
                    maskActive = true;
                }
            }
        }
        #endregion

        #region Round Coins Init
        // The first coin lands between tiles 15 and 24, since integer Random.Range excludes its
        // upper bound; gaps start at 5 to 14 tiles.
        int changeDistance1, changeDistance2, nextCoinIndex = (10 + UnityEngine.Random.Range(changeDistance1 = 5, changeDistance2 = 15));
        // Gaps narrow on every other coin: the lower bound drops from 5 to 1 first, then the upper
        // bound drops toward 2. The first coin narrows the range to 4..14, and the third to 3..14.
        bool narrowOnThisCoin = true;

        for (int i = 0; i < gameData.Length; i++)
        {
            if (i == nextCoinIndex)
            {
                // A coin moves off a negative tile or a type 4 by up to two tiles forward, staying
                // inside the array; after two moves it is placed even if that tile also fails.
                // Advancing i also moves the scan, so the next gap counts from the placed coin.
                if ((gameData[i].elementTypeIndex < 0) || (gameData[i].elementTypeIndex == 4))
                {
                    if (i < gameData.Length - 1)
                    {
                        i++;
                    }

                    if ((gameData[i].elementTypeIndex < 0) || (gameData[i].elementTypeIndex == 4))
                    {
                        if (i < gameData.Length - 1)
                        {
                            i++;
                        }
                    }
                }

                gameData[i].coin = true;
                nextCoinIndex = i + UnityEngine.Random.Range(changeDistance1, changeDistance2);

                if (narrowOnThisCoin)
                {
                    if (changeDistance1 > 1)
                    {
                        changeDistance1--;
                    }
                    else if (changeDistance2 > 2)
                    {
                        changeDistance2--;
                    }
                }

                narrowOnThisCoin = !narrowOnThisCoin;
            }
        }
        #endregion

        // Fills the ring with elements 0, 1, 2 and so on, leaving currentSpawnElementIndex equal
        // to the ring length, the next element to build.
        currentSpawnElementIndex = 0;
        for (int i = 0; i < elementBufor.Length; i++)
        {
            elementBufor[i].Init(currentSpawnElementIndex++);
        }

        currentElementIndexInBufor = 0;
        currentElement = elementBufor[currentElementIndexInBufor];

        #region More starting variables init
        // points is encoded through pH, so assigning 0 stores 17.
        points = 0;
        currentDistance = 0;
        buforIndex = 0;
        targetPlayerPosition = GetTargetPosition(currentDistance);
        lastCameraEulerRotation = camearStartRot.eulerAngles;
        #endregion

        StartCoroutine("StartAnim");

        #region randomization special character

        // A random-hero choice draws unlocked characters below RANDOM_HERO and falls back to
        // character 1 after 10000 failed draws. backToRandomId makes GameOver restore the random
        // choice for the next run.
        if (currentCharacterId == (int)Player.Hero.RANDOM_HERO)
        {
            backToRandomId = true;
            int watchdogCounter = 0;
            int ch = -1;

            do
            {
                if ((watchdogCounter++) > 10000)
                {
                    ch = 1;
                    GalmeLorLibrary.LogE("wd exp!!");
                    break;
                }

                ch = UnityEngine.Random.Range(0, (int)Player.Hero.RANDOM_HERO);
            }
            while (!shop.IsCharacterOrSpecialCharacterUnlocked(ch));

            currentCharacterId = ch;
        }
        #endregion

        player.EnableHero((Player.Hero)currentCharacterId);
        EventManager.Instance.LogEvent(EventManager.FlurryEvents.GAME_STARTED);

        currentCameraSpeed = 0f;
        jumpBufor = 0;
        currentBoxInCurrentElementIndex = 0;
        currentBox = null;
        thisEnabled = true;

        // The first run ever shows the two-step tutorial; later runs show the quick one.
        if (GameData.Instance.data.notFirstGame)
        {
            ShowQuickTutorial();
        }
        else
        {
            ShowTutorial1();
        }

        PluginsBinding.Instance.ShowBanner();

        hiscoreIndicator.Show(GameData.Instance.data.best);

        if (OnGameStart != null)
        {
            OnGameStart();
        }

        SoundManager.Instance.Play(SoundManager.Sound.jungleAmbient);
    }

    /// <summary>
    /// Step one shows only tutorial object 0.
    /// </summary>
    void ShowTutorial1()
    {
        tutorialObjects[0].SetActive(true);
        tutorialObjects[1].SetActive(false);
        showTutorial1 = true;
    }

    /// <summary>
    /// Step two shows only tutorial object 1.
    /// </summary>
    void ShowTutorial2()
    {
        tutorialObjects[0].SetActive(false);
        tutorialObjects[1].SetActive(true);
        showTutorial2 = true;
    }

    /// <summary>
    /// Ends any tutorial and reveals the in-scene score and the pause button.
    /// </summary>
    void HideTutorial()
    {
        tutorialObjects[0].SetActive(false);
        tutorialObjects[1].SetActive(false);
        playerScoreOnScene.Show();
        pauseButton.Show();
    }

    /// <summary>
    /// The quick tutorial shows both objects at once.
    /// </summary>
    void ShowQuickTutorial()
    {
        showQuickTutorial = true;
        tutorialObjects[0].SetActive(true);
        tutorialObjects[1].SetActive(true);
    }

    /// <summary>
    /// Eight one-tile hops 0.2 s apart run with allowInput false, so they move the player but score
    /// no points, play no jump sounds and bypass the tutorial gate. The player ends on tile 8, and
    /// input opens after that.
    /// </summary>
    IEnumerator StartAnim()
    {
        yield return new WaitForSeconds(0.2f);
        GalmeLorLibrary.Log("StartAnim 1");
        for (int i = 0; i < 8; i++)
        {
            Jump(1);
            yield return new WaitForSeconds(0.2f);
        }
        GalmeLorLibrary.Log("StartAnim 2");
        allowInput = true;

        pointsTxt.text = points.ToString("N0");
    }

    /// <summary>
    /// On press, plays the player's Kuc animation, except when the tutorial step would reject the
    /// matching release: a two-tile press in step one, or a one-tile press in step two.
    /// </summary>
    void Down(int distance)
    {
        if (allowInput && showTutorial1)
        {
            if (distance != 1)
            {
                return;
            }
        }
        else if (allowInput && showTutorial2)
        {
            if (distance == 1)
            {
                return;
            }
        }
        player.PlayKucAnim();
    }

    /// <summary>
    /// Loads tuning from PlayerPrefs; accelerationNonLinear is then set to 0.5 whatever was stored,
    /// and that is the value the camera speed formula uses.
    /// </summary>
    void SetDefaults()
    {
        accelerationLinear = PlayerPrefs.GetFloat("accelerationLinear", 0);
        accelerationNonLinear = PlayerPrefs.GetFloat("accelerationNonLinear", 2);
        boxDrawningSpeed = PlayerPrefs.GetFloat("boxDrawningSpeed", 0);
        accelerationNonLinear = 0.5f;
    }

    /// <summary>
    /// Saves the linear value under "accelerationLinear", the key SetDefaults reads.
    /// </summary>
    void SavePrefs()
    {
        PlayerPrefs.SetFloat("accelerationLinear", accelerationLinear);
        PlayerPrefs.SetFloat("accelerationNonLinear", accelerationNonLinear);
        PlayerPrefs.SetFloat("boxDrawningSpeed", boxDrawningSpeed);
    }
    #region Jumping
    /// <summary>
    /// Advances the player by distance tiles: 1 or 2 from input, or +1 or -1 from a moving box with
    /// moveOnMovingBox set. It settles the tutorial, scores, may turn the camera, sets camera speed
    /// from the score and spawns elements as needed. It also finds the skipped and landing boxes,
    /// notifies them and makes the landing box the follow target.
    /// </summary>
    void Jump(int distance, bool moveOnMovingBox = false)
    {
        if (Logger.DEBUG)
        {
            Debug.Log("Jump: distance = " + distance + ", moveOnMovingBox = " + moveOnMovingBox + ", allowInput = " + allowInput + ", needToFixSmallJumpAfterBackward = " + needToFixSmallJumpAfterBackward + ", jump = " + jump + ", jumpTime = " + jumpTime + ", lastJumpTime = " + lastJumpTime);
        }
        #region Disable tutorial
        // The quick tutorial ends on any hop. Step one accepts only one-tile hops and step two
        // only two-tile hops, and a rejected hop returns before anything moves.
        if (allowInput && showQuickTutorial)
        {
            showQuickTutorial = false;
            showTutorial1 = false;
            showTutorial2 = false;
            HideTutorial();
        }
        else if (allowInput && showTutorial1)
        {
            if (distance != 1)
            {
                return;
            }
            showTutorial1 = false;
            ShowTutorial2();
        }
        else if (allowInput && showTutorial2)
        {
            if (distance == 1)
            {
                return;
            }
            showTutorial2 = false;
            HideTutorial();
        }
        #endregion
        #region Smallest jump after small revers jump fix

        // Any hop other than one tile disarms the backward-carry flag, so it lands normally.
        if (needToFixSmallJumpAfterBackward)
        {
            if (distance != 1)
            {
                needToFixSmallJumpAfterBackward = false;
            }
        }
        #endregion

        // Moving-box shifts don't start the jump lockout.
        if (!moveOnMovingBox)
        {
            jump = true;
            lastJumpTime = Time.time;
        }

        currentDistance += distance;

        if (distance == 2)
        {
            if (!moveOnMovingBox)
            {
                player.PlayHighJumpAnim();
            }
        }
        else
        {
            if (!moveOnMovingBox)
            {
                player.PlayJumpAnim();
            }
        }

        #region Play jump sound
        if (allowInput)
        {
            if (!moveOnMovingBox)
            {
                if (distance == 2)
                {
                    characterSoundController.PlayBigJump();
                }
                else
                {
                    characterSoundController.PlaySmallJump();
                }
            }
        }
        #endregion

        #region Points counting & Camera Change
        // Points count only once input is open; a moving-box shift also changes them, by +1 or -1.
        if (allowInput)
        {
            AchievementsManager.Instance.AddTap();
            points += distance;
            pointsTxt.text = points.ToString("N0");
        }

        if (allowToRotateCamera)
        {
            // Turns happen only on exact multiples of the interval, so a two-tile hop from 9 to 11
            // skips the turn at 10.
            if ((points > 0) && ((points % (int)changeCameraPointsInterval) == 0))
            {
                ChangeCameraRotation();
            }
        }

        if (allowInput)
        {
            if (currentCameraSpeed == 0)
            {
                currentCameraSpeed = 0;
            }
        }

        // Speed grows with the square root of the score. With accelerationNonLinear at 0.5, 50
        // points give sqrt(25) = 5 units per second; easy mode scales points by 0.1 and gives
        // sqrt(2.5), about 1.58.
        if (allowInput && !moveOnMovingBox && !showTutorial1 && !showTutorial2)
        {
            if (GameData.Instance.data.easyMode)
            {
                currentCameraSpeed = Mathf.Pow((accelerationNonLinear * (points * 0.1f)), 0.5f);
                currentBoxDrawningSpeed = (boxDrawningSpeed * (points * 0.1f));
            }
            else
            {
                currentCameraSpeed = Mathf.Pow((accelerationNonLinear * points), 0.5f);
                currentBoxDrawningSpeed = (boxDrawningSpeed * points);
            }
        }
        #endregion

        // Builds the next element once the player passes its threshold: with a ring of three,
        // element 3 is built when currentDistance passes 65, reusing the slot that held element 0.
        if (currentDistance > ((currentSpawnElementIndex * 32) - 31))
        {
            SpawnNextElement();
        }

        #region Detect box in front of player
        Box backBox = null;
        // backBox is the tile skipped by a two-tile hop, when there is one.
        currentBoxInCurrentElementIndex += distance;
        // Crossing a 32-tile element boundary wraps the index and moves to the next buffered
        // element. A 2-hop that lands exactly on 32 still sets the skipped box to tile 31 of the
        // old element; one that lands on 33 sets it to tile 0 of the new one.
        if (currentBoxInCurrentElementIndex >= 32)
        {
            if (distance == 2)
            {
                if (currentBoxInCurrentElementIndex == 32)
                {
                    backBox = currentElement.GetBox(currentBoxInCurrentElementIndex - 1);
                }
            }

            currentBoxInCurrentElementIndex -= 32;
            GetNextCurrent();
            if (distance == 2 && currentBoxInCurrentElementIndex == 1)
                backBox = currentElement.GetBox(0);
        }
        else
        {
            if (distance == 2)
            {
                backBox = currentElement.GetBox(currentBoxInCurrentElementIndex - 1);
            }
        }

        // While armed by ResumeGameCor, a two-tile hop keeps the flag only when it skips a
        // backward-moving box that has not moved yet; any other skipped box clears it. One-tile
        // hops leave it unchanged.
        if (ifSmallJumpThenDisableBackwardMovingBox)
        {
            if (backBox != null)
            {
                if (distance != 1)
                {
                    if (backBox.myType == (int)Box.BoxType.movingBackward)
                    {
                        if (!backBox.movingBackward.moved)
                        {
                            ifSmallJumpThenDisableBackwardMovingBox = true;
                        }
                        else
                        {
                            ifSmallJumpThenDisableBackwardMovingBox = false;
                        }
                    }
                    else
                    {
                        ifSmallJumpThenDisableBackwardMovingBox = false;
                    }
                }
            }
        }
        #endregion

        #region Compute target position
        // The skipped box gets JumpOver and the old box JumpOff before currentBox is replaced.
        if (!moveOnMovingBox)
        {
            if (backBox != null)
            {
                backBox.JumpOver();
            }

            if (currentBox != null)
            {
                currentBox.JumpOff();
            }
        }

        currentBox = currentElement.GetBox(currentBoxInCurrentElementIndex);

        // Moving-box shifts update only the logical tile; the player keeps following the same box
        // transform.
        if (!moveOnMovingBox)
        {
            targetPlayerPositionTransform = currentBox.trans;
        }
        #endregion

        #region allow to resume game after gameover
        // A one-tile hop right after a backward carry opens the game-over popup instead of
        // landing; otherwise an input hop lands with JumpOn.
        if (needToFixSmallJumpAfterBackward)
        {
            if (distance == 1)
            {
                GameOverPopup();
            }
        }
        else if (allowInput && !moveOnMovingBox)
        {
            currentBox.JumpOn();
        }
        #endregion
        if (needToFixSmallJumpAfterBackward)
        {
            needToFixSmallJumpAfterBackward = false;
        }
    }

    /// <summary>
    /// Called as a box carries the player: forward counts as a one-tile shift, and backward as a
    /// minus-one shift that arms the flag for the next hop. The flag is set after Jump returns,
    /// because Jump clears it at its end.
    /// </summary>
    public void MoveOnBox(MovingBox.Move move)
    {
        switch (move)
        {
            case MovingBox.Move.forward:
                Jump(1, true);
                break;
            case MovingBox.Move.backward:
                Jump(-1, true);
                needToFixSmallJumpAfterBackward = true;
                break;
            default:
                break;
        }
    }
    #endregion
    #region AddCoin
    /// <summary>
    /// Changes the saved coins by val (negative values work) and refreshes the label; saving is
    /// left to callers.
    /// </summary>
    public void AddCoin(int val = 1)
    {
        GameData.Instance.data.coins += val;
        coinsTxt.text = GameData.Instance.data.coins.ToString("N0");
    }
    #endregion

    #region Elements loopimg
    /// <summary>
    /// Steps the player to the next slot of the ring, wrapping to 0.
    /// </summary>
    void GetNextCurrent()
    {
        currentElementIndexInBufor++;
        if (currentElementIndexInBufor >= elementBufor.Length)
        {
            currentElementIndexInBufor = 0;
        }
        currentElement = elementBufor[currentElementIndexInBufor];
    }
    #endregion

    #region camera rotation
    bool changeCameraRotation = false;

    int cameraRotationsIndex;
    /// <summary>
    /// Targets are visited in order as points cross each interval, wrapping after the sixth;
    /// StartGame resets the index to 0, so the first turn goes to 25 degrees of yaw.
    /// </summary>
    Quaternion[] cameraRotations = new Quaternion[] {
        Quaternion.Euler(0, 0, 0),
        Quaternion.Euler(0, 25, 0),
        Quaternion.Euler(0, 0, 0),
        Quaternion.Euler(0, 225, 0),
        Quaternion.Euler(0, 215, 0),
        Quaternion.Euler(0, 225, 0)};
    float changeCameraRotationSpeed = 4;

    /// <summary>
    /// A speed of 0 disables turning, since Update's lerp would never reach the target.
    /// </summary>
    void ChangeCameraRotation()
    {
        if (changeCameraRotationSpeed == 0)
        {
            return;
        }

        cameraRotationsIndex++;

        if (cameraRotationsIndex == cameraRotations.Length)
        {
            cameraRotationsIndex = 0;
        }

        targetCameraEulerRotation = cameraRotations[cameraRotationsIndex];

        changeCameraRotation = true;
    }
    #endregion

    float gameOverPopupCameraSpeed;

    #region GameOverPopup
    /// <summary>
    /// Stops the run without ending it. It saves the camera speed for a possible resume, blocks
    /// input and lets the player sink from the previous tile; GameOverCor then shows the popup
    /// after its delays. The new-best badges compare the score with the saved best.
    /// </summary>
    public void GameOverPopup()
    {
        GalmeLorLibrary.LogW("!!GameOverPopup!!");
        if (points > GameData.Instance.data.best)
        {
            for (int i = 0; i < newBestBadges.Length; i++)
            {
                newBestBadges[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < newBestBadges.Length; i++)
            {
                newBestBadges[i].SetActive(false);
            }
        }

        // Restored 0.5 s after the first touch in ResumeGameCor.
        gameOverPopupCameraSpeed = currentCameraSpeed;
        currentCameraSpeed = 0;
        allowInput = false;
        gameOver = true;

        // Sinking starts at the tile behind the current one.
        targetPlayerPosition = GetTargetPosition(currentDistance - 1);

        StopCoroutine("GameOverCor");
        StartCoroutine("GameOverCor");

        pauseButton.Hide();

        if (OnGameOverPopup != null)
        {
            OnGameOverPopup();
        }
    }
    #endregion

    [HideInInspector]
    public bool ifSmallJumpThenDisableBackwardMovingBox = false;

    public void ResumeGame(bool watchedVideo = false)
    {
        pauseButton.Show();
        thisEnabled = true;
        // Stopping GameOverCor first keeps a pending popup from appearing over the resumed run.
        StopCoroutine("GameOverCor");
        StopCoroutine("ResumeGameCor");
        StartCoroutine("ResumeGameCor");

        if (watchedVideo)
        {
            gameOverPopup.UsedSaveMeVideo();
        }

        SoundManager.Instance.Play(SoundManager.Sound.jungleAmbient);

        if (OnResumeGameAfterGameOver != null)
        {
            OnResumeGameAfterGameOver();
        }
    }

    bool fixCameraAfterGameOverResume = false;

    /// <summary>
    /// The death tile becomes stone, and the player lands on it. The camera moves back to three
    /// tiles behind, and the saved speed comes back only 0.5 s after the first touch.
    /// </summary>
    IEnumerator ResumeGameCor()
    {
        currentBox.JumpOff();
        currentBox.SetState(new GameDataStructure((int)Box.BoxType.stone), true);
        currentBox.JumpOn(false);

        allowInput = true;
        gameOver = false;
        ifSmallJumpThenDisableBackwardMovingBox = true;
        // The camera target goes back to GetTargetPosition(currentDistance - 3), which is the
        // start plus 2.75 * (currentDistance - 2) on z; from tile 40 that is 104.5 units ahead of
        // the start.
        targetPlayerPosition = GetTargetPosition(currentDistance - 3);
        fixCameraAfterGameOverResume = true;

        // Snaps the player onto the box at once instead of lerping up from the fall.
        playerParent.position = targetPlayerPositionTransform.position;

        // Polls each fixed step until a touch or click is held; camera speed stays at 0 until
        // then.
        do
        {
            yield return new WaitForFixedUpdate();
        }
        while (!Input.GetMouseButton(0));

        yield return new WaitForSeconds(0.5f);
        currentCameraSpeed = gameOverPopupCameraSpeed;
    }

    /// <summary>
    /// Ends the run: reports scores, updates best and last, saves, returns to the main menu and may
    /// show the multiplayer reminder. Challenged duels report only the score; other duels and the
    /// highscore send the seed and character id joined as seed;id, along with the ghost string.
    /// </summary>
    public void GameOver()
    {
        EventManager.Instance.LogEvent(EventManager.FlurryEvents.GAME_FINISHED);
        if (backToRandomId)
        {
            currentCharacterId = (int)Player.Hero.RANDOM_HERO;
            backToRandomId = false;
        }

        GameData.Instance.data.gamesPlayed++;

        switch (gameMode)
        {
            case GameMode.single:
                if (Application.isEditor)
                {
                    ghostManager.EditorEndGame();
                }
                break;
            case GameMode.multiplayer:
                if (challenged)
                {
                    PluginsBinding.Instance.ReportDuelScore(points);
                }
                else
                {
                    PluginsBinding.Instance.ReportDuelScore(points, gameSeed + ";" + currentCharacterId, ghostManager.GetGhostString());
                }
                break;
        }

        ghostManager.StopGhosts();

        PluginsBinding.Instance.ReportHighscore(points, gameSeed + ";" + currentCharacterId, ghostManager.GetGhostString());

        StopCoroutine("GameOverCor");
        // Persists the tuning values read in SetDefaults.
        SavePrefs();
        currentBox.JumpOff();
        currentCameraSpeed = 0;
        allowInput = false;
        gameOver = true;
        needToFixSmallJumpAfterBackward = false;
        ifSmallJumpThenDisableBackwardMovingBox = false;
        if (points > GameData.Instance.data.best)
        {
            GameData.Instance.data.best = points;
        }
        GameData.Instance.data.last = points;

        PluginsBinding.Instance.ReportScore(points, LeaderboardName.TotalScore);

        SetTxts();
        SwitchBoard(Boards.mainMenu);
        hiscoreIndicator.Hide();

        for (int i = 0; i < elementBufor.Length; i++)
        {
            elementBufor[i].HideObjectsBecauseGameOver();
        }

        playerScoreOnScene.Hide();
        pauseButton.Hide();

        // Resets the camera rotation 0.5 s later.
        Invoke("FixCameraAngleForSlider", 0.5f);
        if (!GameData.Instance.data.notFirstGame)
        {
            GameData.Instance.data.notFirstGame = true;
        }

        GameData.Instance.Save();

        // With interval 5 and a limit of 3, the reminder shows after the 5th, 10th and 15th
        // finished games; at the 20th the limit is 0, so it only keeps counting down. A zero
        // multiplayer reward skips showing but still uses a slot.
        if (!GameData.Instance.data.playedMP)
        {
            if (!PluginManager.IsInReview())
            {
                mpPopupCounter++;

                if (mpPopupCounter == mpPopupInterval)
                {
                    if (mpPopupMaxShowInOneSession > 0)
                    {
                        if (rewardMP != 0)
                        {
                            mpPopup.Show();
                        }
                    }
                    mpPopupCounter = 0;
                    mpPopupMaxShowInOneSession--;
                }
            }
        }

        if (OnGameOver != null)
        {
            OnGameOver();
        }

        SoundManager.Instance.Stop(SoundManager.Sound.jungleAmbient);

        PluginsBinding.Instance.ShowGameEndAd(0.85f);
    }

    int mpPopupCounter = 0;
    int mpPopupInterval = 5;
    int mpPopupMaxShowInOneSession = 3;

    /// <summary>
    /// Puts the camera back to identity rotation and stops any turn in progress.
    /// </summary>
    void FixCameraAngleForSlider()
    {
        targetCameraEulerRotation = ident;
        changeCameraRotation = false;
        cameraParentTrans.rotation = targetCameraEulerRotation;
    }
    #region SetTxtsMethod
    /// <summary>
    /// Refreshes the last, best and games-played labels from saved data.
    /// </summary>
    void SetTxts()
    {
        lastTxt.text = GetStringWithComma(GameData.Instance.data.last);
        bestTxt.text = GetStringWithComma(GameData.Instance.data.best);
        gamesPlayedTxt.text = GetStringWithComma(GameData.Instance.data.gamesPlayed);
    }
    #endregion
    #region GameOverCoroutine
    /// <summary>
    /// 0.36 s after the fall starts, plays a splash at the tile behind, using the blood variant
    /// once if showBlood was set. 1 s later it shows the popup if the run is still over. The first
    /// time in a session it also starts ad caching 0.33 s after that.
    /// </summary>
    IEnumerator GameOverCor()
    {
        yield return new WaitForSeconds(0.36f);

        if (showBlood)
        {
            SoundManager.Instance.Play(SoundManager.Sound.splash2);
            showBlood = false;
            waterSplash.ShowBlood(GetTargetPosition(currentDistance - 1));
        }
        else
        {
            SoundManager.Instance.Play(SoundManager.Sound.splash1);
            waterSplash.Show(GetTargetPosition(currentDistance - 1));
        }

        yield return new WaitForSeconds(1f);

        if (gameOver)
        {
            gameOverPopup.Show();
        }

        if (firstAdCache)
        {
            firstAdCache = false;
            yield return new WaitForSeconds(0.33f);
            PluginsBinding.Instance.FirstCacheAllVariants();
        }
    }

    bool firstAdCache = true;
    #endregion

    #region Spawn next element
    /// <summary>
    /// Builds the next element into the oldest ring slot and advances buforIndex, wrapping to 0.
    /// </summary>
    void SpawnNextElement()
    {
        elementBufor[buforIndex++].Init(currentSpawnElementIndex++);

        if (buforIndex >= elementBufor.Length)
        {
            buforIndex = 0;
        }
    }
    #endregion

    public bool showBlood = false;

    public Transform coinGuiTrans;
    public Transform pauseButtonTrans;

    public Action OnDeviceOrientationChange;

    DeviceOrientation currentDeviceOrientation;

    /// <summary>
    /// Re-lays out screen-edge UI from the screen proportion factor when forced or when the device
    /// orientation has changed. A factor of 1 gives a vignette x scale of 1, a coin x of 7.5 and a
    /// pause x of -3.
    /// </summary>
    void CheckDeviceOrientation(bool force = false)
    {
        if ((force) || (currentDeviceOrientation != Input.deviceOrientation))
        {
            currentDeviceOrientation = Input.deviceOrientation;

            if (OnDeviceOrientationChange != null)
            {
                OnDeviceOrientationChange();
            }

            vinietteTrans.localScale = new Vector3(0.75f + GalmeLorLibrary.ScreenProportiesNormalizedFactor2 * 0.25f, 1f, 1f);
            coinGuiTrans.localPosition = new Vector3(4.5f + GalmeLorLibrary.ScreenProportiesNormalizedFactor2 * 3f, 14.4f, 1.76f);
            pauseButtonTrans.localPosition = new Vector3(0 + GalmeLorLibrary.ScreenProportiesNormalizedFactor2 * -3f, 0, 0);
        }
    }
    #region Main Update
    /// <summary>
    /// Gates Update's movement and LateUpdate; SwitchBoard, StartGame and ResumeGame turn it on and
    /// off.
    /// </summary>
    bool thisEnabled = false;
    /// <summary>
    /// Makes the player follow its box 20 times faster.
    /// </summary>
    public bool stickToBox = false;

    /// <summary>
    /// Handles the back key first, even while paused or in menus. During a run it turns touches
    /// into hops, moves the player toward its box or down after a fall, turns the camera and
    /// advances the camera target.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AndroidBack();
            return;
        }

        if (paused)
        {
            return;
        }

        if (!thisEnabled)
        {
            return;
        }

        #region object moving & input button press check
        // Only between hops: a release in the lower 90 percent of the screen hops two tiles on the
        // right half and one on the left, and a press there plays the press animation.
        if (allowInput && !jump)
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (Input.mousePosition.y < inputControlPointOnScreen.y)
                {
                    if (Input.mousePosition.x > inputControlPointOnScreen.x)
                    {
                        Jump(2);
                    }
                    else
                    {
                        Jump(1);
                    }
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.y < inputControlPointOnScreen.y)
                {
                    if (Input.mousePosition.x > inputControlPointOnScreen.x)
                    {
                        Down(2);
                    }
                    else
                    {
                        Down(1);
                    }
                }
            }
        }
        #endregion
        #region player and camera position lerping
        if (jump)
        {
            if (Time.time > (lastJumpTime + jumpTime))
            {
                jump = false;
                targetPlayerPosition.y = playerStartPos.y;
            }
        }

        // After a fall the target sinks at speed * 3 units per second (24 with speed 8) until it
        // reaches y -10, while the player lerps toward it.
        if (gameOver)
        {
            if (targetPlayerPosition.y > -10f)
            {
                if (Time.time > (lastJumpTime + jumpTime))
                {
                    targetPlayerPosition.y -= speed * 3f * Time.deltaTime;
                }
            }
            playerParent.position = Vector3.Lerp(playerParent.position, targetPlayerPosition, speed * Time.deltaTime);
        }
        else if (targetPlayerPositionTransform)
        {
            if (stickToBox)
            {
                playerParent.position = Vector3.Lerp(playerParent.position, targetPlayerPositionTransform.position, speed * 20f * Time.deltaTime);
            }
            else
            {
                playerParent.position = Vector3.Lerp(playerParent.position, targetPlayerPositionTransform.position, speed * Time.deltaTime);
            }
        }


        if (changeCameraRotation)
        {
            cameraParentTrans.rotation = Quaternion.Lerp(cameraParentTrans.rotation, targetCameraEulerRotation, Time.deltaTime * changeCameraRotationSpeed);

            if (Quaternion.Angle(cameraParentTrans.rotation, targetCameraEulerRotation) < 1f)
            {
                changeCameraRotation = false;
            }
        }

        // While the camera target returns after a resume, it lerps toward the tile three behind
        // and the rest of Update is skipped, so the target does not advance; the return ends
        // within 0.1 units.
        if (fixCameraAfterGameOverResume)
        {
            cameraTargetTransform.position = Vector3.Lerp(cameraTargetTransform.position, targetPlayerPosition, 4.0f * Time.deltaTime);

            if (Vector3.Distance(cameraTargetTransform.position, targetPlayerPosition) < 0.1f)
            {
                fixCameraAfterGameOverResume = false;
            }

            return;
        }

        if (!gameOver)
        {
            if (allowInput)
            {
                cameraTargetTransform.Translate(0, 0, Time.deltaTime * currentCameraSpeed);
                // dot is how far the player is ahead of the camera target along the player's
                // forward axis. When the player is ahead, the target is pulled toward it faster as
                // the gap grows; a gap of 4 at 60 fps moves it about 3 percent per frame. When the
                // player falls more than 30 behind a moving camera, the game-over popup opens.
                dot = Vector3.Dot(playerParent.forward, playerParent.position - cameraTargetTransform.position);
                if (dot > 0)
                {
                    cameraTargetTransform.position = Vector3.Lerp(cameraTargetTransform.position, playerParent.position, 0.5f * dot * Time.deltaTime);
                }
                else
                {
                    if (currentCameraSpeed > 0)
                    {
                        if (dot < -30f)
                        {
                            GameOverPopup();
                        }
                    }
                }
            }
        }

        #endregion
    }

    float dot;

    /// <summary>
    /// The camera parent follows the target after all Update moves; it holds still during a fall,
    /// so the camera stays put while the player sinks.
    /// </summary>
    void LateUpdate()
    {
        if (!thisEnabled)
        {
            return;
        }

        if (!gameOver)
        {
            cameraParentTrans.position = Vector3.Lerp(cameraParentTrans.position, cameraTargetTransform.position, Time.deltaTime * cameraLerpSpeed);
        }
    }
    #endregion

    /// <summary>
    /// Refreshes the mode button, labels, coins and shop locks from loaded data, then saves.
    /// </summary>
    public void RefreshLoadGame()
    {
        modeButtonController.RefreshAfterLoadGame();
        SetTxts();
        AddCoin(0);
        shop.UpdateLockedCharactersInShop();
        GameData.Instance.Save();
    }

    /// <summary>
    /// In a run the back key dismisses a tutorial, ends the run from the game-over popup, or
    /// toggles pause, in that priority. The shop and settings boards go back to the main menu, and
    /// any other board asks to quit.
    /// </summary>
    public void AndroidBack()
    {
        if (PluginsBinding.Instance.DisabledButtons)
        {
            return;
        }

        if (currentBoard == Boards.game)
        {
            if ((showQuickTutorial) || (showTutorial1) || (showTutorial2))
            {
                showQuickTutorial = false;
                showTutorial1 = false;
                showTutorial2 = false;
                HideTutorial();
                return;
            }
            if (gameOverPopup.show)
            {
                GameOver();
                gameOverPopup.Hide();
            }
            else if (paused)
            {
                if (!gameOverPopup.show)
                {
                    Instance.SetGamePause(false);
                }
            }
            else
            {
                if (!gameOverPopup.show)
                {
                    Instance.SetGamePause(true);
                }
            }
            return;
        }
        else if ((currentBoard == Boards.settings) || (currentBoard == Boards.shop) || (currentBoard == Boards.coinsShop))
        {
            SwitchBoard(Boards.mainMenu);
            return;
        }
        else
        {
            AndroidQuitGame();
        }
    }

    bool backToRandomId = false;

    /// <summary>
    /// The handler unsubscribes itself on the first answer, and only YES quits.
    /// </summary>
    void AndroidQuitGame()
    {
        PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;
        PluginManager.ShowPopup("Exit Game", "Do you want to exit the game?", new string[] { "YES", "NO" });
    }

    private void HandlePluginManagerPopupButtonClickEvent(string value)
    {
        PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;
        if (value == "YES")
        {
            Application.Quit();
        }
    }
}
