/*
 * Runs the save-me offer that stands between a fatal hit and the death sequence. While the window
 * is enabled, a coroutine drains a progress bar over waitTime seconds. If it empties first, the
 * death path runs: best distance, lives, restart counter, interstitials and the next screen.
 * onBtnPay handles every buy or offer button. A coin payment or a completed offer stops that
 * coroutine, closes the window and resumes play through onLifePay. OnEnable picks which offer
 * labels appear, and ShowNextWindow chooses the follow-up screen after death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31.WinPhoneEssentials;

public class SaveMeWindowController : MonoBehaviour
{
    public UIWindow win;

    /// <summary>
    /// Seconds the countdown lasts and the divisor of the bar fraction; Settings' saveTime row
    /// changes it at runtime in steps of 0.5.
    /// </summary>
    public float waitTime = 2f;
    public TextMesh coinPrice;

    public Transform progressBar;

    /// <summary>
    /// Working copy of the bar scale: InitStartData restores it from the std values and OnDisable
    /// captures the bar's current scale into it.
    /// </summary>
    private float progressScaleX;
    private Vector3 progressScale; 

    public string[] urls;

    /// <summary>
    /// Write-only: the value becomes progressBar's x scale directly, with y and z kept, so
    /// WaitForTime's fraction from 1 to 0 maps straight onto the x scale.
    /// </summary>
    private float _progress
    {
        set 
        {
            progressScale = progressBar.localScale;
            progressScale.x = value;
            progressBar.localScale = progressScale;
        }
    }

    /// <summary>
    /// Bar scale captured in Awake before any countdown runs; used to restore the bar after a
    /// purchase or Reset.
    /// </summary>
    private float stdProgressScaleX;
    private Vector3 stdProgressScale;

    public GameObject inviteFriendsLabel;
    public GameObject clickOnAdsLabel;
    public GameObject installGameLabel;
    public GameObject loginLabel;

    /// <summary>
    /// Offer availability: OnEnable shows a label only while its flag is set, and onBtnPay clears
    /// the flag when that offer pays out, so each offer is used up until it is set again.
    /// </summary>
    public bool canInviteFriends;
    public bool canClickOnAds;
    public bool canInstallGame;

    private Rect bannerRect;

    private bool bannerClicked;
    private bool installGameClicked;
    private bool inviteFriendsClicked;

    public float textOffsetX = 1f;

    public GameObject teleportProgress;
    public GameObject teleportProgressHero;
	public float maxTeleportProgressScale;
    public GameObject skipLabel;

    /// <summary>
    /// Set by the install-game offer; while true, WaitForTime neither counts down nor honours
    /// close, skip or Escape. OnEnable clears it.
    /// </summary>
    public bool timerFreezed;
    /// <summary>
    /// Raised by SkipSavaMe (and windowClosed by CloseButton); WaitForTime consumes both on its
    /// next frame.
    /// </summary>
    public bool saveMeSkipped;

    private bool windowClosed;

    /// <summary>
    /// Captures the bar's current scale into the working fields and hides the skip label, which
    /// OnEnable turns back on.
    /// </summary>
    void OnDisable()
    {
        progressScale = progressBar.localScale;
        progressScaleX = progressBar.localScale.x;
        if (skipLabel!=null)
            skipLabel.SetActive(false);
    }

    /// <summary>
    /// Assigned in Awake, so it holds the last instance to wake.
    /// </summary>
    public static SaveMeWindowController main = null;

    /// <summary>
    /// Set by WaitForTime when the finished run beat the stored best distance; ShowNextWindow reads
    /// it to open the score list.
    /// </summary>
    public static bool newRecord;

    /// <summary>
    /// Resets only the cached fields; callers set progressBar itself where needed.
    /// </summary>
    private void InitStartData()
    {
        progressScale = stdProgressScale;
        progressScaleX = stdProgressScaleX;
    }

    private FacebookManager FBManager;

    /// <summary>
    /// Button entry, with the type as a numeric string (int.Parse throws on anything else). Types
    /// 4, 3 and 7 start an asynchronous step and return. Types 4 and 7 re-enter here as 2 and 8
    /// when their callback succeeds. Positive types skip the money check; type 0 is the coin path.
    /// </summary>
    public void onBtnPay(string strType)
    {
        int type = int.Parse(strType);
        if (type == 4) {
            AnalyticsTracker.Instance.ShowVideoAdClicked (AnalyticsTracker.GamePlaceTypes.SaveMe);
            if (AdsManager.IsVideoAdsAvailable) {
                // The completion callback re-enters as type 2, the rewarded path that clears
                // canClickOnAds.
                AdsManager.Instance.ShowVideoAd(() => onBtnPay("2"));
            }
            return;
        }
        if (type == 3) {
            // Freezing the timer keeps the death countdown from finishing while the store page is
            // open; no reward is given at this point.
            timerFreezed = true;
            installGameClicked = true;
            
            int k = UnityEngine.Random.Range (0, urls.Length);
            Sharing.showMarketplaceDetailPage (urls[k]);
            return;
        }
        if (type == 6) {
                        return;
        }

        if (type == 7) {
            // Success re-enters as type 8; failure does nothing, so the countdown simply
            // continues.
            FBManager.Login (()=>SuccessfulLogin(), ()=> FailedLogin());
                        return;
        }

        if (type == 1) {
            canInviteFriends = false;
            AnalyticsTracker.Instance.SaveMeSuccess (AnalyticsTracker.SaveMeSuccessTypes.FriendsInvite);
        } else if (type == 2) {
            canClickOnAds = false;
            AnalyticsTracker.Instance.SaveMeSuccess (AnalyticsTracker.SaveMeSuccessTypes.VideoAd);
        }
        else if (type == 5) {
            canInstallGame = false;
            AnalyticsTracker.Instance.SaveMeSuccess (AnalyticsTracker.SaveMeSuccessTypes.MoreGames);
        } else if (type == 8) {
            // The persisted flag keeps OnEnable from offering the login again, whatever the later
            // session state.
            SPlayerPrefs.SetInt("facebook_loggined", 1);
            SPlayerPrefs.Save();
            AnalyticsTracker.Instance.SaveMeSuccess (AnalyticsTracker.SaveMeSuccessTypes.FacebookLogin);
        }
        UIManager.instant.IsMoreGamesPauseVisible = false;
        Debug.Log("Need Save money after BUYBACK");
        // Stopping all coroutines aborts WaitForTime, so the death sequence never runs for this
        // fall.
        if (Game.instance.logic._money >= Game.instance.logic.deathPrice || type > 0)
        {            
            StopAllCoroutines();
            InitStartData(); 
            
            win.Deactive(false, -555f);

			progressBar.localScale = new Vector3(stdProgressScaleX, progressBar.localScale.y, progressBar.localScale.z);
			progressBar.localScale = stdProgressScale;
			Game.instance.animationController.StartAll();
        }

        // Every type that reaches this point calls onLifePay; the flag is true only for type 0 or
        // below, the coin purchase.
        if (type > 0)
        {
           Game.instance.logic.onLifePay(false);
        }
        else
        {
            Game.instance.logic.onLifePay(true); 
        }

        if (AdsManager.Instance != null) {
            AdsManager.Instance.HideBanner();
        }
    }

    private void SuccessfulLogin()
    {
        onBtnPay ("8");
    }

    private void FailedLogin()
    {

    }

    private void SuccessfulInviteFriends()
    {
    }

    /// <summary>
    /// Sizes the price text by magnitude. For example, 20000 gets font 50 and 2000 gets font 60. A
    /// price of 500 keeps its font but is shifted right by textOffsetX. Below 128 only the text
    /// changes.
    /// </summary>
    public void setPrice(int price) {
        if (price >= 16384)
        {
            coinPrice.fontSize = 50;
        }
        else if (price >= 1024)
        {
            coinPrice.fontSize = 60; 
        }
        else if (price >= 128)
        {
            Vector3 textPosition = coinPrice.transform.position;
            textPosition.x += textOffsetX; 
            coinPrice.transform.position = textPosition;
        }
        coinPrice.text = price + "";
    }

    /// <summary>
    /// Starts the countdown coroutine; OnEnable also starts one on each activation.
    /// </summary>
    public void StartWaiting()
    {
        StartCoroutine(WaitForTime());
    }

    /// <summary>
    /// Captures the prefab's bar scale before any countdown changes it. Only the video offer can
    /// start available, and only if video ads are ready now. bannerRect is a 480x80 area centred at
    /// the top; on an 800-wide screen its x is 160.
    /// </summary>
    void Awake()
    {
        main = this;
        stdProgressScaleX = progressBar.localScale.x;
        stdProgressScale = progressBar.localScale;
        canInviteFriends = false;
        if (AdsManager.IsVideoAdsAvailable) {
            canClickOnAds = true;
        } else {
            canClickOnAds = false;
        }
        canInstallGame = false;
        installGameClicked = false;
        inviteFriendsClicked = false;

        bannerClicked = false;
        bannerRect = new Rect(Screen.width / 2 - 240, 0, 480, 80);
        timerFreezed = false;
        FBManager = FacebookManager.Instance;
        InitStartData();
    }

    /// <summary>
    /// Stops any running countdown and reactivates the bar object; the bar's scale is left as it
    /// is.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        InitStartData();
        progressBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each activation starts the countdown, draws the teleport progress and decides which offer
    /// labels appear and in which slot.
    /// </summary>
    void OnEnable()
    {
        if (AdsManager.Instance != null) {
            AdsManager.Instance.ShowBanner();
        }
        #region  RefactNotify
        // k picks one offer group at random: 0 is invite and login, 1 is video, 2 is install. An
        // available video offer always wins. Before the first restart k is -1, so no offer label
        // is shown.
        int k = UnityEngine.Random.Range (0,3);
        if (canClickOnAds) {
            k = 1;
        }
        if (SPlayerPrefs.GetInt ("restart_count", 0) == 0) {
            k = -1;
        }
        StartCoroutine(WaitForTime());
        #endregion      
    
        timerFreezed = false;

        // Fraction of the teleport route done: at segment 2 of 3 it is 2/4 = 0.5, giving half of
        // maxTeleportProgressScale and hero x = -250 + 0.5*457 = -21.5.
        float progress = (float)TeleportLabel.instance.currentSegment / (float)(TeleportLabel.instance.segmentsCount + 1);
		teleportProgress.transform.localScale = new Vector3 (progress * maxTeleportProgressScale, teleportProgress.transform.localScale.y, teleportProgress.transform.localScale.z);
        teleportProgressHero.transform.position = new Vector3(-250f + progress * 457f, teleportProgressHero.transform.position.y, teleportProgressHero.transform.position.z);

        
        // n counts labels already shown and picks the next slot at y -118.5, -216.4, -314.7 or
        // -412.4; each label keeps its own z.
        int n = 0;//позиция на экране
        if (TestNetworckConnetion.isConnected && FBManager.IsLoggedIn && canInviteFriends && k == 0)
        {
            inviteFriendsLabel.SetActive(true);
			inviteFriendsLabel.transform.localPosition = new Vector3(0f, -118.5f, -0.01f);
            n++;
        }
        else
        {
            inviteFriendsLabel.SetActive(false);
        }

        if (canClickOnAds && k == 1)
        {
            clickOnAdsLabel.SetActive(true);
            if (n == 0)
            {
			clickOnAdsLabel.transform.localPosition = new Vector3(0f, -118.5f, -0.02f ) ;
            }
            else
            {
			clickOnAdsLabel.transform.localPosition = new Vector3(0f, -216.4f, -0.02f );
            }  

            n++;
        }
        else
        {
            clickOnAdsLabel.SetActive(false);
        }

        if (TestNetworckConnetion.isConnected && canInstallGame && k == 2)
        {
            installGameLabel.SetActive(true);
            if (n == 0)
            {
			installGameLabel.transform.localPosition = new Vector3(0f, -118.5f, -0.03f ) ;
            }
            else if (n == 1)
            {
			installGameLabel.transform.localPosition = new Vector3(0f, -216.4f, -0.03f );
            }
            else
            {
			installGameLabel.transform.localPosition = new Vector3(0f, -314.7f, -0.03f );
            }
            n++;
        }
        else
        {
            installGameLabel.SetActive(false);
        }

        // Login shares k == 0 with invites, but appears only while not logged in and when the
        // login reward was never granted.
        if (TestNetworckConnetion.isConnected && !FBManager.IsLoggedIn && !(SPlayerPrefs.GetInt("facebook_loggined",0) != 0) && k == 0)
        {
            loginLabel.SetActive(true);
            if (n == 0)
            {
			loginLabel.transform.localPosition = new Vector3(0f, -118.5f, -0.04f ) ;
            }
            else if (n == 1)
            {
                loginLabel.transform.localPosition = new Vector3(0f, -216.4f, -0.04f ) ;
            }
            else if (n == 2)
            {
			loginLabel.transform.localPosition = new Vector3(0f, -314.7f, -0.04f );
            }
            else
            {
			loginLabel.transform.localPosition = new Vector3(0f, -412.4f, -0.04f );
            }
            n++;
        }
        else
        {
            loginLabel.SetActive(false);
        }

//в зависимости от количества действий в окне, меняем высоту
        if (n == 3 || n == 4)
        {
			gameObject.GetComponent<Assets.ZenraNo.UI.Anchor>().SetPosition(new Vector2(0f, 155f));
        }
        else
            if (n == 2)
            {
			gameObject.GetComponent<Assets.ZenraNo.UI.Anchor>().SetPosition(new Vector2(0f, 100f));
            }
            else
                if (n == 1)
                {
			gameObject.GetComponent<Assets.ZenraNo.UI.Anchor>().SetPosition(new Vector2(0f, 65f));
                }
                else
                {
                    gameObject.GetComponent<Assets.ZenraNo.UI.Anchor>().SetPosition(new Vector2(0f, 0f));
                }

        // OnDisable hides the skip label again.
        skipLabel.SetActive(true);
        UIManager.instant.IsMoreGamesPauseVisible = false;
        AnalyticsTracker.Instance.SaveMeShow ();

        
    }

    public void CloseButton()
    {
        windowClosed = true;
    }

    public void SkipSavaMe()
    {
        saveMeSkipped = true;
    }

    /// <summary>
    /// Counts down waitTime seconds, one frame per loop. Escape, CloseButton or SkipSavaMe end it
    /// at once unless the timer is frozen. On expiry it runs the death sequence and deactivates the
    /// window, which also ends this coroutine.
    /// </summary>
    IEnumerator WaitForTime()
    {
        float timeLeft = waitTime;
        while (timeLeft > 0)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || windowClosed || saveMeSkipped)
            {
                if (!timerFreezed)
                {
                    timeLeft = 0;
                }
            }

            // Cleared every frame, so a close or skip that arrives while frozen is dropped rather
            // than queued.
            windowClosed = false;
            saveMeSkipped = false;

            // The bar shows the remaining fraction: with waitTime 2, after 0.5 s it is 0.75.
            _progress = timeLeft / waitTime;
            if (!timerFreezed)
            {
                timeLeft -= Time.deltaTime;
            }
            yield return null;
        }

        UIManager.instant.IsMoreGamesPauseVisible = true;

        newRecord = false;
        // Compared against the best distance before the next line updates it.
        if(Logic._bestDistance < Game.instance.logic._distance)
            newRecord = true;
        Logic._bestDistance = Game.instance.logic._distance > Logic._bestDistance ? Game.instance.logic._distance : Logic._bestDistance;

        LeaderBoardManager.Instance.SendRankOf((int)Logic._bestDistance);
        if (Logic._bestDistance > 1000) SaveManager.SaveBestDistance((int)Logic._bestDistance);


        Game.instance.MinusLife();
        UIManager.instant.dead = true;
        PluginsManager.instant.ShowSmallAD(false);

        // restart_count is held at 3, 10 and 20 here; ShowNextWindow moves it past those values
        // when it shows the rate window.
        int restartCount  = SPlayerPrefs.GetInt("restart_count", 0);
        if (restartCount != 3 && restartCount != 10 && restartCount != 20)
        {
            restartCount++;
            SPlayerPrefs.SetInt("restart_count", restartCount);
        }

        bool restart = false;

        // Interstitial on restart counts 5, 12, 17, 22 and so on: 5, plus every count ending in 2
        // or 7 except 2 and 7 themselves.
        if (restartCount == 5 || (restartCount != 2 && restartCount != 7 && restartCount % 5 == 2))
			AdsManager.Instance.ShowInterstitialAd();

        PlayDirector.main.Death();

        // The character is thrown only when ShowNextWindow did not restart the run.
        if (!ShowNextWindow())
        {
            Game.instance.character.GetComponent<Character>().ThrowCharacter();
        }

        gameObject.SetActive(false);

        yield break;
    }

    /// <summary>
    /// Chooses one follow-up screen by priority: completed missions, then the cherry or lighter
    /// congratulation, then the one-time invite window at restart count 3. Next come the score list
    /// on a new record with a non-zero level, and the rate window at counts 3, 10 and 20. Last is
    /// the lose window or a restart. Returns true only when RestartAll was called.
    /// </summary>
    public bool ShowNextWindow()
    {
        bool restart = false;
        int restartCount  = SPlayerPrefs.GetInt("restart_count", 0);

        if (LevelWindow.somethingCompleded)
        {
            UIManager.instant.ShowMissions(1);
        }
        else if (Logic.main.cherryCollected || Logic.main.lighterCollected)
        {
            UIManager.instant.ShowCherryAndLighterCongratulationWindow();
        }
        else if(restartCount == 3 && SPlayerPrefs.GetInt("invite_friends_window_showed", 0) == 0)
        {
            UIManager.instant.ShowInviteFriendsWindow();
            SPlayerPrefs.SetInt("invite_friends_window_showed", 1);
        }
        else if(newRecord && Achivments.main.currentLevel != 0)
        {
            UIManager.instant.TapOnScoreList();
        }
        else
        {

            // Incrementing moves the count off 3, 10 or 20, so the rate window appears once per
            // milestone. If an earlier branch won, the count stays put and the rate window is
            // tried on the next death.
            if (restartCount == 3 || restartCount == 10 || restartCount == 20)
            {
                restartCount++;
                SPlayerPrefs.SetInt("restart_count", restartCount);


                UIManager.instant.ShowRateUsWindow();
            }
            else
            {
                if (Achivments.main.currentLevel != 0)
                {
                    UIManager.instant.ShowLoseWindow();
                }
                else
                if (Logic.life != 0)
                {
                    // At level 0 with lives left, the shop may take over; otherwise the run
                    // restarts immediately.
                    if(!UIManager.instant.TryShowShopAtRunEnds()) 
                    {
                        restart = true;
                        Game.instance.RestartAll(String.Empty);
                    }
                }
                else
                {
                    UIManager.instant.ShowLoseWindow();
                }
            }
        }
        return restart;
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
}
