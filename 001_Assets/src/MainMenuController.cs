/*
 * Drives the main menu screen: it opens and closes its popup windows, hides the menu's background
 * buttons while any popup is up, and shows a rate-us or coming-soon popup on set launch counts.
 * Update polls the window states each frame, routes Escape to BackButton, and reacts to the
 * needUpdate flag. That flag is set by CheckVersionEnd once CheckVersion has waited for the
 * network check and the server's version has been compared with the game's. The static main field
 * and misionWindowOpened let other code reach the live instance and learn where the mission window
 * was opened from.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
    public GameObject advancedSettings;
    public Animator _animator;

    public GameObject _MainMenuMissionWindow;
    public GameObject _MainMenuRankingWindow;
    public GameObject _MainMenuExitWindow;
    public GameObject _MainMenuShopWindow;
    public GameObject _MainMenuUpdateWindow;
    public GameObject _MainMenuRateUsWindow;
    public GameObject _MainMenuResetWindow;
    public GameObject _MainMenuComingSoonWindow;
    public GameObject _MainMenuCongratulationsWindow;
    public bool needUpdate = false;

    public GameObject moreGames;
    public GameObject moreGames1;
    public GameObject copyright;
    public GameObject versionLabel;
    public GameObject missionButton;
    public GameObject rankingButton;
    public GameObject settingsButton;
    public GameObject shopButton;
    public GameObject light;
    public GameObject upAndDownButton;
    public GameObject adsButton;
    public GameObject skinInfo;
    public GameObject[] closeButtons;
    public GameObject[] openButtons;
    /// <summary>
    /// Toggle state behind showAdvancedSettings; kept in step with the advancedSettings object by
    /// hideAdvancedSettings.
    /// </summary>
    private bool advanceSettings = false;

    public enum MisionWindowOpened
    {
        mainMenu,
        start,
        inGameMenu,
        tutorial,
        restart
    }

    /// <summary>
    /// Static, so it is shared across scene loads; HideMissionWindow's delayed reset returns it to
    /// start.
    /// </summary>
    public static MisionWindowOpened misionWindowOpened;

    public Vector3 missionWindowPositionInGameMenu;
    private Vector3 missionWindowPositionInMainMenu;
    private Vector3 missionWindowPositionOnStart;

    /// <summary>
    /// Static, so the launch counter below is bumped once per app run even if this menu is created
    /// again when the scene reloads.
    /// </summary>
    static private bool alreadyAwaked = false;

    public static MainMenuController main;

    /// <summary>
    /// Time.time of the last accepted back press, used by BackButton to drop presses that come
    /// within one second.
    /// </summary>
    public float lastTimePressedBackButton = 0;
    void Awake()
    {
        main = this;

        hideAdvancedSettings();

        missionWindowPositionInMainMenu = new Vector3(0, -75, -50);
        // z is -50 + 48 = -2.
        missionWindowPositionInGameMenu = new Vector3(0, -2000, missionWindowPositionInMainMenu.z + 48);
        // Remembers where the window sits in the scene so ReinitMissionWindow can put it back.
        missionWindowPositionOnStart = _MainMenuMissionWindow.transform.position;
        misionWindowOpened = MisionWindowOpened.start;

        if (!alreadyAwaked)
        {
            alreadyAwaked = true;
            int launchCount = SPlayerPrefs.GetInt("launch_count_coming_soon_multiplayer", 0);
            // The stored count starts at 0, so the popup appears on the second and the eleventh
            // run and on no other.
            if (launchCount == 1 || launchCount == 10)
            {
                _MainMenuComingSoonWindow.SetActive(true);
                SPlayerPrefs.SetInt("launch_count_coming_soon_multiplayer", launchCount + 1);
            }
            else
            {
                SPlayerPrefs.SetInt("launch_count_coming_soon_multiplayer", launchCount + 1);
            }
        }
    }
    void Start()
    {
        StartCoroutine(CheckVersion());
    }

    void OnEnable()
    {
        int loadedMainMenuCount = SPlayerPrefs.GetInt("loaded_main_menu_count", 0);
        // Checked before the increment, so the rate-us prompt comes on the 7th and 16th enable;
        // GoToStoreFromRateUs sets the count to 100 so these values are not reached again.
        if (loadedMainMenuCount == 6 || loadedMainMenuCount == 15)
        {
            MainMenuRateUsWindow();
        }
        loadedMainMenuCount++;
        SPlayerPrefs.SetInt("loaded_main_menu_count", loadedMainMenuCount);
        SPlayerPrefs.Save();


        UpdateCloseAndOpenButtons();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
        if (needUpdate)
        {
            // The activeSelf check keeps CloseEverything from running again on every frame once
            // the update window is up.
            if (!_MainMenuUpdateWindow.activeSelf)
            {
                CloseEverything();
                _MainMenuUpdateWindow.SetActive(true);
            }
        }
        if (_MainMenuMissionWindow.activeSelf
            || _MainMenuRankingWindow.activeSelf
            || _MainMenuExitWindow.activeSelf
            || _MainMenuShopWindow.activeSelf
            || _MainMenuUpdateWindow.activeSelf
            || _MainMenuRateUsWindow.activeSelf
            || _MainMenuResetWindow.activeSelf
            || _MainMenuComingSoonWindow.activeSelf
            || _MainMenuCongratulationsWindow.activeSelf
            || UIManager.instant.buyFullVersion.activeSelf
            || UIManager.instant.afterAdWindow2.activeSelf)
        {
            // light doubles as the marker for whether the background is shown, so hiding and
            // showing each run once per change rather than on every frame.
            if (light.activeSelf || settingsButton.activeSelf)
            {
                HideBackground();
            }
        }
        else if (!light.activeSelf)
        {
            ShowBackground();
        }
    }



    public void UpdateCloseAndOpenButtons()
    {
        // Toggles every entry of both arrays, while HideBackground and ShowBackground touch only
        // index 0.
        if (ShopManager.main.fullVersionBought)
        {
            foreach (GameObject go in closeButtons)
            {
                go.SetActive(false);
            }
            foreach (GameObject go in openButtons)
            {
                go.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject go in closeButtons)
            {
                go.SetActive(true);
            }
            foreach (GameObject go in openButtons)
            {
                go.SetActive(false);
            }
        }
    }

    IEnumerator CheckVersion()
    {
        yield return null;
        // Polls once per frame until the connection test has finished; when offline the version is
        // never checked and needUpdate stays false.
        while (TestNetworckConnetion.isChecked == false)
        {
            yield return null;
        }
        if (!TestNetworckConnetion.isConnected)
        {
            yield break;
        }
        yield return null;

        CheckVersionEnd();

    }

    void CheckVersionEnd()
    {
        // Create the query
        Parse.ParseQuery<Parse.ParseObject> query = Parse.ParseObject.GetQuery("AppInfo");

        // The callback only sets needUpdate; the next Update reads it, closes every popup and
        // shows the update window. A failed query is ignored and leaves the flag false.
        query.GetAsync("ni4sBGHsAy").ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                return;
            }

            // Use the returned object
            Parse.ParseObject appInfo = t.Result;
            string versionAndroid = appInfo.Get<string>("VersionAndroid");
            string gameV = Game.versionAndroid;
            int versionAndroidCurrentPoz = 0;
            int gameVCurrentPoz = 0;
            // Compares up to four dot-separated numeric parts from left to right. Server "1.2.10"
            // against game "1.2.9": parts 1 and 2 match, 10 > 9 sets needUpdate. A lower server
            // part breaks out, but a flag already set by an earlier part stays true.
            for (int i = 0; i < 4; i++)
            {
                int tempVersionAndroid = 0;
                int tempGameV = 0;
                while (versionAndroidCurrentPoz < versionAndroid.Length && versionAndroid[versionAndroidCurrentPoz] != '.')
                {
                    tempVersionAndroid *= 10;
                    // Builds the number digit by digit: '1','0' gives 1*10 + 0 = 10.
                    tempVersionAndroid += versionAndroid[versionAndroidCurrentPoz] - '0';
                    versionAndroidCurrentPoz++;
                }
                while (gameVCurrentPoz < gameV.Length && gameV[gameVCurrentPoz] != '.')
                {
                    tempGameV *= 10;
                    tempGameV += gameV[gameVCurrentPoz] - '0';
                    gameVCurrentPoz++;
                }
                if (tempVersionAndroid < tempGameV)
                {
                    break;
                }
                else if (tempVersionAndroid > tempGameV)
                {
                    needUpdate = true;
                }
                // Steps past the dot. At the end of the string this moves past Length, and the
                // while test (<) then reads no more, so the missing parts count as 0.
                versionAndroidCurrentPoz++;
                gameVCurrentPoz++;
            }
        });
    }

    public static void ShowGamePageInStore()
    {
        Application.OpenURL(string.Format("market://details?id={0}&reviewId=0", ShopManager.ApplicationStoreId));
    }

    public void GoToStore()
    {
        ShowGamePageInStore();
    }

    public void GoToStoreFromRateUs()
    {
        _MainMenuRateUsWindow.SetActive(false);
        ShowGamePageInStore();
        // Raising the counters to 100 puts them past the trigger values, so the prompt does not
        // come back.
        SPlayerPrefs.SetInt("loaded_main_menu_count", 100);
        SPlayerPrefs.SetInt("restart_count", 100);
        SPlayerPrefs.Save();
    }

    public void hideAdvancedSettings()
    {
        advanceSettings = false;
        advancedSettings.SetActive(false);
    }

    public void showAdvancedSettings()
    {
        // Acts as a toggle: a second call hides the panel.
        if (advanceSettings)
        {
            hideAdvancedSettings();
            return;
        }
        advanceSettings = true;
        advancedSettings.SetActive(true);
    }

    public void Hide()
    {
        hideAdvancedSettings();

        // Deactivating this object also stops its running coroutines, such as a pending rate-us
        // wait.
        _animator.Play("fade_1");
        moreGames.SetActive(false);
        gameObject.SetActive(false);
        
    }

    void HideBackground()
    {

        light.SetActive(false);
        moreGames.SetActive(false);
        moreGames1.SetActive(false);
        hideAdvancedSettings();
        missionButton.SetActive(false);
        rankingButton.SetActive(false);
        settingsButton.SetActive(false);
        shopButton.SetActive(false);
        copyright.SetActive(false);
        versionLabel.SetActive(false);
        upAndDownButton.SetActive(false);
        skinInfo.SetActive(false);
        adsButton.SetActive(false);
        // Needs both arrays to hold at least one element.
        closeButtons[0].SetActive(false);
        openButtons[0].SetActive(false);

    }

    void ShowBackground()
    {
        light.SetActive(true);
        moreGames.SetActive(true);
        moreGames1.SetActive(true);
        missionButton.SetActive(true);
        rankingButton.SetActive(true);
        settingsButton.SetActive(true);
        shopButton.SetActive(true);
        copyright.SetActive(true);
        versionLabel.SetActive(true);
        upAndDownButton.SetActive(true);
        skinInfo.SetActive(true);
        adsButton.SetActive(true);
        // Shows the same pair UpdateCloseAndOpenButtons picks for index 0, based on the full
        // version purchase.
        if (ShopManager.main.fullVersionBought)
        {
            openButtons[0].SetActive(true);
            closeButtons[0].SetActive(false);
        }
        else
        {
            openButtons[0].SetActive(false);
            closeButtons[0].SetActive(true);
        }
    }

    public void MainMenuMissionWindow()
    {
        // Marks the window as opened from the main menu; HideMissionWindow later restores its
        // scene position and the start state.
        _MainMenuMissionWindow.transform.position = missionWindowPositionInGameMenu;
        misionWindowOpened = MisionWindowOpened.mainMenu;
        _MainMenuMissionWindow.SetActive(true);
        _MainMenuRankingWindow.SetActive(false);
        _MainMenuExitWindow.SetActive(false);
        _MainMenuShopWindow.SetActive(false);
        _MainMenuRateUsWindow.SetActive(false);
        _MainMenuResetWindow.SetActive(false);
    }

    void CloseEverything()
    {
        HideExitWindow();
        HideMissionWindow();
        HideRateUsWindow();
        HideResetWindow();
        CloseComingSoon();
        // Shop, ranking and congratulations windows are not closed here.
        UIManager.instant.CloseMoreHeart();
    }

    public void HideMissionWindow()
    {
        // Hands the closing to the window's own script, then resets position and state 0.2 seconds
        // of scaled time later through Invoke, which finds ReinitMissionWindow by its name string.
        UIManager.instant.missionWindowOnStartScript.Deactive(false, -555);
        Invoke("ReinitMissionWindow", 0.2f);
    }

    void ReinitMissionWindow()
    {
        _MainMenuMissionWindow.transform.position = missionWindowPositionOnStart;
        misionWindowOpened = MisionWindowOpened.start;
    }

    public void MainMenuRankingWindow()
    {
        _MainMenuMissionWindow.SetActive(false);
        _MainMenuRankingWindow.SetActive(true);
        _MainMenuExitWindow.SetActive(false);
        _MainMenuShopWindow.SetActive(false);
        _MainMenuRateUsWindow.SetActive(false);
        _MainMenuResetWindow.SetActive(false);
    }

    public void MainMenuExitWindow()
    {
        _MainMenuMissionWindow.SetActive(false);
        _MainMenuRankingWindow.SetActive(false);
        _MainMenuExitWindow.SetActive(true);
        _MainMenuShopWindow.SetActive(false);
        _MainMenuRateUsWindow.SetActive(false);
        _MainMenuResetWindow.SetActive(false);
        
    }

    public void MainMenuRateUsWindow()
    {
        // No prompt when life is 0; the count in OnEnable still moves on, so that trigger is used
        // up.
        if (Logic.life == 0)
        {
            return;
        }
        _MainMenuMissionWindow.SetActive(false);
        _MainMenuRankingWindow.SetActive(false);
        _MainMenuExitWindow.SetActive(false);
        _MainMenuShopWindow.SetActive(false);
        _MainMenuResetWindow.SetActive(false);
        // Waits for the coming-soon popup to close rather than stacking both; the wait is a
        // coroutine, so it ends if this object is disabled first.
        if (_MainMenuComingSoonWindow.activeSelf)
        {
            StartCoroutine(WaitConditionAndContinue(() => { return !_MainMenuComingSoonWindow.activeSelf; }, () => { _MainMenuRateUsWindow.SetActive(true); }));
        }
        else
        {
            _MainMenuRateUsWindow.SetActive(true);
        }
    }
    IEnumerator WaitConditionAndContinue(System.Func<bool> canContinue, System.Action continueAction)
    {
        // Checks once per frame; a null condition continues at once and a null action does
        // nothing.
        while (canContinue != null && !canContinue())
        {
            yield return null;
        }
        if(continueAction != null)
            continueAction();
    }

    public void MainMenuResetWindow()
    {
        _MainMenuMissionWindow.SetActive(false);
        _MainMenuRankingWindow.SetActive(false);
        _MainMenuExitWindow.SetActive(false);
        _MainMenuShopWindow.SetActive(false);
        _MainMenuRateUsWindow.SetActive(false);
        _MainMenuResetWindow.SetActive(true);
    }

    public void MainMenuRestorePurchase()
    {
    }

    public void HideExitWindow()
    {
        _MainMenuExitWindow.SetActive(false);
    }

    public void HideRateUsWindow()
    {
        _MainMenuRateUsWindow.SetActive(false);
    }

    public void HideResetWindow()
    {
        _MainMenuResetWindow.SetActive(false);
    }

    public void CloseComingSoon()
    {
        _MainMenuComingSoonWindow.SetActive(false);
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    public void BackButton()
    {
        // Time.time is scaled, so with timeScale at 0 it does not advance and presses stay
        // blocked.
        if (Time.time - lastTimePressedBackButton < 1f)
        {
            return;
        }
        // Stamped before the update-window check, so a press there also starts the one-second
        // lockout.
        lastTimePressedBackButton = Time.time;
        // The update window cannot be dismissed with back.
        if (_MainMenuUpdateWindow.activeSelf)
        {
            return;
        }
        // Only the first open window in this order is closed per press; when none is open, back
        // opens the exit window.
        if (_MainMenuComingSoonWindow.activeSelf)
        {
            CloseComingSoon();
        }
        else if (_MainMenuResetWindow.activeSelf)
        {
            HideResetWindow();
        }
        else if (_MainMenuMissionWindow.activeSelf)
        {
            HideMissionWindow();
        }
        else if (_MainMenuRankingWindow.activeSelf)
        {
            UIManager.instant.HideScoreList();
        }
        else if (_MainMenuExitWindow.activeSelf)
        {
            HideExitWindow();
        }
        else if (_MainMenuShopWindow.activeSelf)
        {
            UIManager.instant.HideShopWindow();
        }
        else if (_MainMenuCongratulationsWindow.activeSelf)
        {
            _MainMenuCongratulationsWindow.SetActive(false);
        }
        else
        {
            MainMenuExitWindow();
        }
    }

}
