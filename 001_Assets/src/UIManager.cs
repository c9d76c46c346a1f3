using UnityEngine;

/// <summary>
/// The window layer of the main scene: holds the windows and labels that other scripts reach
/// through instant, opens, closes and refreshes them, and keeps the sound settings.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instant;

    /// <summary>
    /// Sound effects allowed: the saved "SFXEnabled" setting.
    /// </summary>
    public bool sfxEnabled = true;

    /// <summary>
    /// Music playing now: the saved "SoundEnabled" setting, switched off by SoundManager.PauseMusic
    /// while the game is paused.
    /// </summary>
    public bool soundEnabled = true;

    public bool dead = false;

    /// <summary>
    /// 0 forest and cemetery, 1 cave, 2 city; Teleport picks its sprites with it.
    /// </summary>
    public int teleportType = 0;

    public GameObject shopWindow;
    public GameObject pauseWindow;
    public GameObject boostsWindow;
    public GameObject buyFullVersion;
    public GameObject afterAdWindow2;
    public GameObject collectableSkin;
    public GameObject livesCounter;
    public GameObject teleportFade;
    public GameObject GameplaySound;
    public GameObject GameplaySound2;

    /// <summary>
    /// 0 red boots, 1 blue boots, 2 shield; the boosts fly up from here when the run starts.
    /// </summary>
    public GameObject[] boostsLabels;
    public TextMesh[] boostsCounts;
    public GameObject freeBoostButton;

    public GameObject[] upgradesAttentions;

    public GameObject distanceLaybel;
    public GameObject coinsLabel;
    public Transform flyingCoinPrefab;
    public AnimationCurve coinAlphaCurve;
    public AnimationCurve coinScaleCurve;

    public UIWindow missionWindowOnStartScript;

    public GameObject pauseButton;
    public GameObject speedLaybel;
    public GameObject moreGamesPause;
    public GameObject moreHeartWindow;
    public GameObject loseWindow;
    public GameObject cherryAndLighterWindow;
    public GameObject inviteFriendsWindow;
    public GameObject notEnoughMoneyWindow;
    public TextMesh notEnoughMoneyText;
    public GameObject skipTaskWindow;

    /// <summary>
    /// The sound switches; a name containing "music" marks the music one, as in SoundOffEffect.
    /// </summary>
    public SoundOffEffect[] soundSwitches;

    public bool IsMoreGamesPauseVisible
    {
        get { return moreGamesPause.activeSelf; }
        set { moreGamesPause.SetActive(value); }
    }

    void Awake()
    {
        instant = this;
        sfxEnabled = SPlayerPrefs.GetInt("SFXEnabled", 1) == 1;
        soundEnabled = SPlayerPrefs.GetInt("SoundEnabled", 1) == 1;
    }

    void Start()
    {
        // The free-upgrade badges stay until the first upgrade is taken; ShopManager hides them then.
        foreach (GameObject go in upgradesAttentions)
        {
            go.SetActive(SPlayerPrefs.GetInt("free_upgrade_bought", 0) == 0);
        }
        UpdateSoundSwitches();
    }

    #region sound
    public void SwitchMusic()
    {
        int enabled = SPlayerPrefs.GetInt("SoundEnabled", 1) == 1 ? 0 : 1;
        SPlayerPrefs.SetInt("SoundEnabled", enabled);
        SPlayerPrefs.Save();
        // PauseMusic(false) reads the saved setting and keeps the music off while paused.
        SoundManager.main.PauseMusic(false);
        UpdateSoundSwitches();
    }

    public void SwitchSfx()
    {
        sfxEnabled = !sfxEnabled;
        SPlayerPrefs.SetInt("SFXEnabled", sfxEnabled ? 1 : 0);
        SPlayerPrefs.Save();
        UpdateSoundSwitches();
    }

    void UpdateSoundSwitches()
    {
        foreach (SoundOffEffect soundSwitch in soundSwitches)
        {
            soundSwitch.Start();
        }
    }
    #endregion

    #region hud
    public void ShowPauseButton()
    {
        pauseButton.SetActive(true);
    }

    public void HidePauseButton()
    {
        pauseButton.SetActive(false);
    }

    public void ShowSpeedLaybel()
    {
        speedLaybel.SetActive(true);
    }

    public void HideSpeedLaybel()
    {
        speedLaybel.SetActive(false);
    }

    public void SetTeleportType(int type)
    {
        teleportType = type;
    }
    #endregion

    #region pause
    public void ShowPauseWindow()
    {
        Game.instance.Pause();
        pauseWindow.SetActive(true);
    }

    public void HidePauseWindow()
    {
        pauseWindow.SetActive(false);
        Game.instance.UnPause();
    }

    /// <summary>
    /// Back to the main menu: the scene is loaded again, so every run state starts over.
    /// </summary>
    public void LoadMainMenu()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
    #endregion

    #region boosts
    /// <summary>
    /// The game stays paused while the window is open (the music keeps playing, see
    /// SoundManager.PauseMusic); StartGame resumes it.
    /// </summary>
    public void ShowBoostsWindow()
    {
        boostsWindow.SetActive(true);
        HidePauseButton();
        Game.instance.Pause();
        SoundManager.main.PauseMusic(false);
        freeBoostButton.SetActive(AdsManager.IsVideoAdsAvailable);
        UpdateBoostsWindow();
    }

    public void UpdateBoostsWindow()
    {
        boostsCounts[0].text = BoostsController.instance.redBootsCount.ToString();
        boostsCounts[1].text = BoostsController.instance.blueBootsCount.ToString();
        boostsCounts[2].text = BoostsController.instance.shieldsCount.ToString();
    }

    public void SetUIWithoutFree()
    {
        freeBoostButton.SetActive(false);
    }

    /// <summary>
    /// Closes the boosts window and the missions shown with it, sends the chosen boosts flying and
    /// resumes the game; a red-boots use starts on resume (Game.UnPause).
    /// </summary>
    public void StartGame()
    {
        boostsWindow.SetActive(false);
        Game.instance.guiController.MissionWindow.SetActive(false);
        BoostsController.instance.SpawnFlyObjects();
        Game.instance.DropCameraAfterBoosts();
        ShowPauseButton();
        ShowSpeedLaybel();
        // After the button is shown, so that red boots starting here can hide it again.
        Game.instance.UnPause();
    }
    #endregion

    #region windows
    public void OpenMoreHeart()
    {
        moreHeartWindow.SetActive(true);
    }

    public void CloseMoreHeart()
    {
        moreHeartWindow.SetActive(false);
    }

    /// <summary>
    /// 0 at a restart, 1 at a run end with a completed task.
    /// </summary>
    public void ShowMissions(int mode)
    {
        if (mode == 0)
            MainMenuController.misionWindowOpened = MainMenuController.MisionWindowOpened.restart;
        else
            MainMenuController.misionWindowOpened = MainMenuController.MisionWindowOpened.inGameMenu;
        Game.instance.guiController.showMissionWindow();
    }

    public void TapOnScoreList()
    {
        Game.instance.guiController.showRankingWindow();
    }

    public void HideScoreList()
    {
        MainMenuController.main._MainMenuRankingWindow.SetActive(false);
        Game.instance.guiController.RankingWindow.SetActive(false);
    }

    public void ShowShopWindow()
    {
        AnalyticsTracker.GamePlaceTypes place;
        if (Game.instance.inMenu)
            place = AnalyticsTracker.GamePlaceTypes.MainMenu;
        else if (pauseWindow.activeSelf)
            place = AnalyticsTracker.GamePlaceTypes.Pause;
        else
            place = AnalyticsTracker.GamePlaceTypes.RunEnd;
        AnalyticsTracker.Instance.ShopClicked(place);

        shopWindow.SetActive(true);
    }

    /// <summary>
    /// A shop closed after a run end leads to the lose window.
    /// </summary>
    public void HideShopWindow()
    {
        shopWindow.SetActive(false);
        if (dead)
            ShowLoseWindow();
    }

    /// <summary>
    /// Offers the free first upgrade at a run end: the shop opens on the upgrades tab while it is
    /// not taken. False means nothing was opened.
    /// </summary>
    public bool TryShowShopAtRunEnds()
    {
        if (SPlayerPrefs.GetInt("free_upgrade_bought", 0) != 0)
            return false;

        shopWindow.SetActive(true);
        ShopManager.main.SetActiveUpgrades();
        return true;
    }

    public void ShowLoseWindow()
    {
        loseWindow.SetActive(true);
    }

    /// <summary>
    /// Shown once per collected cherry or lighter: the flags are cleared here.
    /// </summary>
    public void ShowCherryAndLighterCongratulationWindow()
    {
        cherryAndLighterWindow.SetActive(true);
        Logic.main.cherryCollected = false;
        Logic.main.lighterCollected = false;
    }

    public void ShowInviteFriendsWindow()
    {
        inviteFriendsWindow.SetActive(true);
    }

    /// <summary>
    /// The main menu's rate-us window; its store button pushes "restart_count" past the triggers.
    /// </summary>
    public void ShowRateUsWindow()
    {
        MainMenuController.main._MainMenuRateUsWindow.SetActive(true);
    }

    public void HideWindowOnResetGame()
    {
        loseWindow.SetActive(false);
        cherryAndLighterWindow.SetActive(false);
        inviteFriendsWindow.SetActive(false);
        MainMenuController.main._MainMenuRateUsWindow.SetActive(false);
        shopWindow.SetActive(false);
        Game.instance.guiController.MissionWindow.SetActive(false);
        Game.instance.guiController.RankingWindow.SetActive(false);
    }

    /// <summary>
    /// taskNum goes to ShopManager.skipTaskNum, which BuySkipTask skips.
    /// </summary>
    public void OpenSkipTask(string taskNum)
    {
        ShopManager.main.skipTaskNum = int.Parse(taskNum);
        skipTaskWindow.SetActive(true);
    }

    public void CloseSkipTask()
    {
        skipTaskWindow.SetActive(false);
    }

    public void OpenEnoutMoneyWindow(int missingCoins)
    {
        notEnoughMoneyText.text = missingCoins.ToString();
        notEnoughMoneyWindow.SetActive(true);
    }

    public void CloseEnoutMoneyWindow()
    {
        notEnoughMoneyWindow.SetActive(false);
    }

    public void ShowBuyFullVersion()
    {
        buyFullVersion.SetActive(true);
    }

    /// <summary>
    /// Teleport pauses the run before it opens this window, so closing it resumes the run.
    /// </summary>
    public void CloseBuyFulleVersion()
    {
        buyFullVersion.SetActive(false);
        if (Game.instance.isPaused)
            Game.instance.UnPause();
    }
    #endregion
}
