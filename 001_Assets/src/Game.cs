/*
 * Runs the scene controller for a Unity runner game. It builds the player character from the
 * chosen shop skin and flips it between two heights by inverting 2D gravity on each tap. It also
 * runs the start, restart and death flows. playGame starts the MoveWorld coroutine, which slides
 * the camera, menu and boosts window; DropBoostsWindow or StartGameAfterWindow then enables the
 * character's mover and calls logic.startGame. RestartAll and RestartCoroutine fade to black,
 * rebuild the character, reset Logic and the GUI, then fade back. The boost coroutines raise and
 * lower Logic.main._currentSpeed while the player is invulnerable, and ShakeCamera reads their
 * shared bootsUsing flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.ZenraNo.UI;
using Parse;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the Game that woke; MakeCharacter and StartGameAfterWindow also reach this
    /// object through it.
    /// </summary>
    public static Game instance;

    public GameObject gameUI;
    /// <summary>
    /// Replaced by each MakeCharacter call; Reset and ReInitCharacter destroy the old one before
    /// building the next.
    /// </summary>
    public GameObject character { get; private set; }
    /// <summary>
    /// Prefabs in this block are picked in MakeCharacter by ShopManager.main.choosenSkin, index 0
    /// for this one and 1 to 7 for the following fields in order.
    /// </summary>
    public GameObject _characterPrefab;
    public GameObject _characterAmmonPrefab;
    public GameObject _characterFurerPrefab;
    public GameObject _characterGroovyPrefab;
    public GameObject _characterSpeedyPrefab;
    public GameObject _characterSigmundPrefab;
    public GameObject _characterSpacePrefab;
    public GameObject _characterFunnyPrefab;
    public GameObject menu;
    public GameObject achivmentsWindow;
    public GameObject boostsWindow;
    public GameObject lightPart;
    public FlexibleCamera cameraFlex;
    public Transform cloudHolder;
    /// <summary>
    /// Set when DropMenu starts and not cleared anywhere in this class, so MoveWorld starts the
    /// menu drop and light fade only on the first play.
    /// </summary>
    private bool menuDropped = false;
    public FieldMover _ground;
    public GameObject tapCatcher;

    /// <summary>
    /// Surface the character runs on; switchCharacter toggles it and sets gravity, height and
    /// vertical scale to match.
    /// </summary>
    public CharacterPosition position;
    
    public ParallaxController parallaxController { get; private set; }
    public Logic logic { get; private set; }
    public GuiController guiController { get; private set; }
    public bool characterIsDied = false;
    public AnimationController animationController;
    /// <summary>
    /// Counts every flip, including the one MakeCharacter performs when it builds a character.
    /// </summary>
    public int characterSwitchCount = 0;
    public bool isPaused = false;
    public bool inMenu = false;
    
    public GameObject altPauseBtn;
    
    /// <summary>
    /// Toggled between 1 and -1 on each switchCharacter call, starting from 1.
    /// </summary>
    public int CharUp = 1;
    
    /// <summary>
    /// Read once in Awake; RestartAll does nothing while it is 0, and playGame stops all animations
    /// when it is 1.
    /// </summary>
    public int TutorialCompleted;
    
    /// <summary>
    /// Guards playGame against a second start; only Awake sets it back to false.
    /// </summary>
    private bool start = false;

    public static readonly string version = "1.6.0";
    public static readonly string versionWS = Game.version;
    public static readonly string versionAndroid = Game.version;

    /// <summary>
    /// Static, so it must be set before Awake runs for gameUI to be activated.
    /// </summary>
    public static bool enableUI = false;
    
    private MoveTo moveChar;

    public bool autoAnimRun = true;

    /// <summary>
    /// Starts far in the past so the first RestartAll passes the 0.5 second repeat check.
    /// </summary>
    public static float lastTimeRestart = -1000.0f;

    /// <summary>
    /// bootsUsing is true while any boost coroutine runs, and ShakeCamera stops when it turns
    /// false; the two flags below mark which boost is active.
    /// </summary>
    public bool bootsUsing = false;
    public bool startBootsUsing = false;
    public bool finalBootsUsing = false;
    public GameObject speedEffect;

    public SpriteRenderer restartFade;
    public GameObject loadingWindow;

    public Animator camerasAnimator;

    private void Awake()
    {
        if (DebugSettings.IsDebugEnabled)
        {
            new GameObject("DebugConsole").AddComponent<DebugConsole>();
        }

        // Caps rendering at 60 frames per second, which sets the frame size of the Time.deltaTime
        // steps used by every coroutine here.
        Application.targetFrameRate = 60;

        AnalyticsManager.Instance.Initialize();

        if (enableUI)
            gameUI.SetActive(true);
        start = false;
        characterIsDied = false;
        instance = this;
        TutorialCompleted = SPlayerPrefs.GetInt("Tutorial_Completed", 0);
        inMenu = true;
        characterSwitchCount = 0;
        parallaxController = GetComponent<ParallaxController>();
        logic = GetComponent<Logic>();
        guiController = GetComponent<GuiController>();
        tapCatcher.SetActive(false);

        // Deferred by half a second so the loading window and life count have been set up before
        // CheckHeartsCount reads them.
        Invoke("CheckHeartsCount", 0.5f);

        // On the first launch, the camera animator idles until MoveWorldInFirstLaunch fires its
        // trigger, and the stored flag makes later launches skip this.
        if (SPlayerPrefs.GetInt("first_launch", 0) == 0)
        {
            StartCoroutine(MoveWorldInFirstLaunch());
            camerasAnimator.SetTrigger("first_launch_idle");
            SPlayerPrefs.SetInt("first_launch", 1);
        }
    }

    private void Start()
    {
        PurchasesManager.Init();

        // One-time refill: when lives are under 9 and "lives_gave" is unset, a full heart is added
        // and the flag is saved, so this happens once per stored prefs.
        if (LifesMeter.main.livesCount < 9 && SPlayerPrefs.GetInt("lives_gave", 0) == 0)
        {
            LifesMeter.main.AddFullHeart();
            SPlayerPrefs.SetInt("lives_gave", 1);
            SPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Offers more hearts when no lives remain, but only if the loading window is no longer
    /// showing.
    /// </summary>
    private void CheckHeartsCount()
    {
        Debug.Log("CheckHeartsCount " + loadingWindow.name);

        if (!loadingWindow.activeInHierarchy)
        {
            Debug.Log("CheckHeartsCount 1");

            if (Logic.life <= 0)
            {
                Debug.Log("CheckHeartsCount 2");

                UIManager.instant.OpenMoreHeart();
            }
        }
    }

    /// <summary>
    /// An empty string means location 0, and other text goes through Int32.Parse, which throws
    /// FormatException if it is not a number. MoveWorld maps 1, 2 and 3 to a location and treats
    /// any other nonzero value as a teleport with no location change.
    /// </summary>
    public void playGame(string startLocationString)
    {
        int startLocation;
        
        if (startLocationString == string.Empty)
        {
            startLocation = 0;
        }
        else
        {
            startLocation = Int32.Parse(startLocationString);
        }
        
        // Ignored while the shop is open, before lives or the start flag are checked.
        if (UIManager.instant.shopWindow.activeSelf)
        {
            return;
        }

        if (Logic.life <= 0)
        {
            UIManager.instant.OpenMoreHeart();

            return;
        }

        // A second call after a successful start only logs, so a double tap cannot start two runs.
        if (start)
        {
            Debug.Log("Double Tap");
            return;
        }

        start = true;
        
        // The lives counter is shown only when lives are below 9, the same threshold used in Start
        // and RestartCoroutine.
        if (Logic.life < 9)
        {
            UIManager.instant.livesCounter.SetActive(true);
        }

        SoundManager.main.PlayStartGame();
        
        inMenu = false;

        // The pause button is shown here only when the stored tutorial flag is not 1.
        int tutor = SPlayerPrefs.GetInt("Tutorial_Completed", 0);

        if (tutor == 1)
        {
        }
        else
        {
            UIManager.instant.ShowPauseButton();
        }
        
        guiController.MainMenu.GetComponent<MainMenuController>().Hide();
        // StartCoroutine runs MoveWorld up to its first yield before MakeCharacter executes, so
        // that first frame sees no new character yet.
        StartCoroutine(MoveWorld(startLocation));
        MakeCharacter();
        
        if (TutorialCompleted == 1)
            animationController.StopAll();

        // Reports the stored best distance, cast to int, to the leaderboard on each run start.
        LeaderBoardManager.Instance.SendRankOf((int)Logic._bestDistance);
    }

    /// <summary>
    /// The achievement increment happens before any check, so taps while paused or before the run
    /// starts still count.
    /// </summary>
    public void onTap()
    {
        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById("YOUR_TAP_ACHIEVEMENT_ID", 1);
        
        // Taps are ignored while paused or while the pause window is open, and also until Logic
        // reports the game has started.
        if (isPaused || UIManager.instant.pauseWindow.activeSelf)
        {
            return;
        }

        if (!logic.isGameStarted)
        {
            return;
        }

        switchCharacter();
    }

    /// <summary>
    /// The ground is reset and the character destroyed every time, but a new character is built
    /// only when the pause window is closed.
    /// </summary>
    private void Reset()
    {
        Destroy(character);
        _ground.Reset();
        if (!UIManager.instant.pauseWindow.activeSelf)
        {
            MakeCharacter();
            logic.reset(true);
            guiController.Reset();
        }
    }

    /// <summary>
    /// Flipping to DOWN sets gravity to +GRAVITY and flipping to UP sets it to -GRAVITY. Example:
    /// MakeCharacter sets DOWN and then calls this, so a new character ends UP at local y 390 with
    /// scale y 1.
    /// </summary>
    public void switchCharacter()
    {
        if (position == CharacterPosition.UP)
        {
            SoundManager.main.PlayFlip(2);
            position = CharacterPosition.DOWN;
            Physics2D.gravity = new Vector2(0, Logic.GRAVITY);
        }
        else
        {
            SoundManager.main.PlayFlip(2);
            position = CharacterPosition.UP;
            Physics2D.gravity = new Vector2(0, -Logic.GRAVITY);
        }

        // UP places the character at local y 390 with scale y 1; DOWN places it at 165 with scale
        // y -1, mirroring the sprite vertically; z is fixed at -25.
        int startHeight = (position == CharacterPosition.UP ? 390 : 165);
        int direction = (position == CharacterPosition.UP ? 1 : -1);

        if (!autoAnimRun)
        {
            character.transform.localPosition = new Vector3(character.transform.localPosition.x, startHeight, -25);
        }
        else
        {
            character.transform.localPosition = new Vector3(character.transform.localPosition.x, startHeight, -25);
        }
        character.transform.localScale = new Vector3(1, direction, 1);
        characterSwitchCount++;

        // Achivments.main is checked first because the tap counter lives on that object.
        if (Achivments.main)
        {
            Achivments.main.taps++;
        }
        
        if (CharUp == 1)
        {
            this.CharUp = -1;
        }
        else
        {
            this.CharUp = 1;
        }
    }

    /// <summary>
    /// Only skin indices 0 to 7 are handled; each one instantiates the prefab field listed in that
    /// order.
    /// </summary>
    private void MakeCharacter(bool fromOutside = false)
    {
        if (ShopManager.main.choosenSkin == 0)
        {
            character = Instantiate(_characterPrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 1)
        {
            character = Instantiate(_characterAmmonPrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 2)
        {
            character = Instantiate(_characterFurerPrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 3)
        {
            character = Instantiate(_characterGroovyPrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 4)
        {
            character = Instantiate(_characterSpeedyPrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 5)
        {
            character = Instantiate(_characterSigmundPrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 6)
        {
            character = Instantiate(_characterSpacePrefab) as GameObject;
        }
        else if (ShopManager.main.choosenSkin == 7)
        {
            character = Instantiate(_characterFunnyPrefab) as GameObject;
        }
        // Parenting to this object puts the character's localPosition, which switchCharacter
        // writes, in this object's space.
        character.transform.parent = transform;
        // The restart path passes true and places the character off-screen at x -1000 with
        // autoAnimRun on; otherwise it starts at (-350, 0, 0).
        if (fromOutside)
        {
            character.transform.position = new Vector3(-1000, 400, -25);
            instance.autoAnimRun = true;
        }
        else
        {
            character.transform.position = new Vector3(-350, 0, 0);
        }

        // Logic gets the new Character component before the flip, so its reset and start calls act
        // on this character.
        logic.SetCharacter(character.GetComponent<Character>());
        // Forcing DOWN before switchCharacter makes each new character start UP, whatever the
        // previous position was.
        position = CharacterPosition.DOWN;
        guiController.CutSceneWindow();
        switchCharacter();

        characterIsDied = false;
        // Cached so the boosts and start routines can enable the mover once the run begins.
        moveChar = character.GetComponent<MoveTo>();
    }
    
    public void OnMission()
    {
        guiController.showMissionWindow();
    }

    public void OnReviveWindow()
    {
        guiController.showReviveWindow();
    }

    public void OnRankingWindow()
    {
        guiController.showRankingWindow();
    }

    /// <summary>
    /// The camera animator is disabled before the script moves the camera itself.
    /// </summary>
    private IEnumerator MoveWorld(int startLocation = 0)
    {
        camerasAnimator.enabled = false;
        int tutor = SPlayerPrefs.GetInt("Tutorial_Completed", 0);
        if (tutor == 0)
        {
            //Move camera and activate character
            float delta = cameraFlex.height / 2;
            // Moves the camera up by delta at 1500 units per second, and on the last frame shrinks
            // dy so the total is exact. Example: height 1000 gives delta 500, which is 25 units
            // per frame at 60 fps, so about 20 frames.
            float dy = 1500;
            while (delta > 0)
            {
                if (delta >= dy * Time.deltaTime)
                {
                    delta -= dy * Time.deltaTime;
                }
                else
                {
                    dy = delta / Time.deltaTime;
                    delta = 0;
                }
                Vector3 pastPosition = cameraFlex.transform.localPosition;
                cameraFlex.transform.localPosition = new Vector3(pastPosition.x, pastPosition.y + dy * Time.deltaTime, pastPosition.z);
                yield return null;
            }

            if (!menuDropped)
            {
                StartCoroutine(DropMenu());

                if (tutor == 1)
                {
                    StartCoroutine(DropWindow());
                }
                StartCoroutine(FadeLight());
            }



            //activate character
            if (tutor == 0)
            {
                tapCatcher.SetActive(true);
                logic.startGame();
            }



        }
        else
        {
            // Stops 150 short of the tutorial path's rise; DropCameraAfterBoostsCoroutine moves
            // the camera up by exactly 150.
            float delta = cameraFlex.height / 2 - 150;
            float dy = 1500;
            if (startLocation == 0)
            {
                // The boosts window slides in at the same time as the camera rises, and its
                // coroutine starts the run when it finishes.
                StartCoroutine(DropBoostsWindow());
                while (delta > 0)
                {
                    if (delta >= dy * Time.deltaTime)
                    {
                        delta -= dy * Time.deltaTime;
                    }
                    else
                    {
                        dy = delta / Time.deltaTime;
                        delta = 0;
                    }
                    Vector3 pastPosition = cameraFlex.transform.localPosition;
                    cameraFlex.transform.localPosition = new Vector3(pastPosition.x, pastPosition.y + dy * Time.deltaTime, pastPosition.z);
                    yield return null;
                }

                if (!menuDropped)
                {
                    StartCoroutine(DropMenu());

                    StartCoroutine(FadeLight());
                }
            }
            else
            {
                if (!menuDropped)
                {
                    StartCoroutine(DropMenu());

                    StartCoroutine(FadeLight());
                }
                
                // The teleport fade raises alpha by 3 per second, about a third of a second to
                // black. The camera is snapped to y 284 and the location switched while the screen
                // is black, and then the fade reverses.
                UIManager.instant.teleportFade.SetActive(true);
                SpriteRenderer fadeSpriteRenderer = UIManager.instant.teleportFade.GetComponent<SpriteRenderer>();
                fadeSpriteRenderer.color = new Color(0,0,0,0);
                
                while (fadeSpriteRenderer.color.a < 1)
                {
                    float alpha = Mathf.Min(1, fadeSpriteRenderer.color.a + Time.deltaTime * 3);
                    fadeSpriteRenderer.color = new Color(0,0,0, alpha);
                    yield return null;
                }
                
                Vector3 pastPosition = cameraFlex.transform.localPosition;
                cameraFlex.transform.localPosition = new Vector3(pastPosition.x, 140+144, pastPosition.z);
                
                StartCoroutine(DropBoostsWindow());
                if (startLocation == 1)
                {
                    LocationsController.instance.SetLocation(LocationsController.LocationType.CAVE);
                }
                else if (startLocation == 2)
                {
                    LocationsController.instance.SetLocation(LocationsController.LocationType.CITY);
                }
                else if (startLocation == 3)
                {
                    LocationsController.instance.SetLocation(LocationsController.LocationType.CEMETERY);
                }

                while (fadeSpriteRenderer.color.a > 0)
                {
                    float alpha = Mathf.Max(0, fadeSpriteRenderer.color.a - Time.deltaTime * 3);
                    fadeSpriteRenderer.color = new Color(0,0,0, alpha);
                    yield return null;
                }

                // The fade object is hidden first and then left opaque black for the next use.
                UIManager.instant.teleportFade.SetActive(false);
                fadeSpriteRenderer.color = new Color(0,0,0,1);
            }
        }
        
    }

    /// <summary>
    /// Slides the achievements window down by half the camera height plus 40, at the same 1500
    /// units per second with an exact last step.
    /// </summary>
    private IEnumerator DropWindow()
    {
        float delta = cameraFlex.height / 2 + 40;
        float dy = 1500;
        while (delta > 0)
        {
            if (delta >= dy * Time.deltaTime)
            {
                delta -= dy * Time.deltaTime;
            }
            else
            {
                dy = delta / Time.deltaTime;
                delta = 0;
            }
            Vector3 pastPosition = achivmentsWindow.transform.localPosition;
            achivmentsWindow.transform.localPosition = new Vector3(pastPosition.x, pastPosition.y - dy * Time.deltaTime, pastPosition.z);
            yield return null;
        }
    }
    
    /// <summary>
    /// Moves the anchor indent from 800 to 0 at 2000 units per second, about 0.4 seconds. The loop
    /// breaks before y would go negative and then snaps it to 0. After that it enables the mover,
    /// waits one frame and starts the run.
    /// </summary>
    private IEnumerator DropBoostsWindow()
    {
        boostsWindow.GetComponent<Anchor>().indent = new Vector2(0, 800);

        UIManager.instant.ShowBoostsWindow();

        while (boostsWindow.GetComponent<Anchor>().indent.y > 0)
        {
            if (boostsWindow.GetComponent<Anchor>().indent.y - Time.deltaTime*2000 < 0) break;
            boostsWindow.GetComponent<Anchor>().indent -= Vector2.up * Time.deltaTime*2000;
            yield return null;
        }
        boostsWindow.GetComponent<Anchor>().indent = new Vector2(0, 0);
        
        if (moveChar)
        {
            moveChar.enabled = true;
        }
        
        yield return null;
        logic.startGame();
        animationController.UnpauseAll();
    }
    
    /// <summary>
    /// Same slide as DropBoostsWindow but without starting the run, because RestartCoroutine starts
    /// it itself.
    /// </summary>
    private IEnumerator DropBoostsWindowAfterRestart()
    {
        boostsWindow.GetComponent<Anchor>().indent = new Vector2(0, 800);

        UIManager.instant.ShowBoostsWindow();

        while (boostsWindow.GetComponent<Anchor>().indent.y > 0)
        {
            if (boostsWindow.GetComponent<Anchor>().indent.y - Time.deltaTime*2000 < 0) break;
            boostsWindow.GetComponent<Anchor>().indent -= Vector2.up * Time.deltaTime*2000;
            yield return null;
        }
        boostsWindow.GetComponent<Anchor>().indent = new Vector2(0, 0);
    }

    private IEnumerator DropMenuOnButtonDown()
    {
        yield return null;

    }
    /// <summary>
    /// menuDropped is set before the first yield, so MoveWorld calls after this one skip starting a
    /// second drop.
    /// </summary>
    private IEnumerator DropMenu()
    {
        menuDropped = true;
        float delta = cameraFlex.height / 2;
        float dy = 1500;
        while (delta > 0)
        {
            if (delta >= dy * Time.deltaTime)
            {
                delta -= dy * Time.deltaTime;
            }
            else
            {
                dy = delta / Time.deltaTime;
                delta = 0;
            }
            Vector3 pastPosition = menu.transform.localPosition;
            menu.transform.localPosition = new Vector3(pastPosition.x, pastPosition.y - dy * Time.deltaTime, pastPosition.z);
            yield return null;
        }
        // The menu is deactivated once it has moved half the camera height off screen.
        menu.active = false;
    }

    public void DropAfterStart()
    {
        StartCoroutine(DropMenuDown());
    }

    /// <summary>
    /// Lets UIManager.StartGame run for one frame before the character mover, tap catcher and Logic
    /// are started.
    /// </summary>
    private IEnumerator DropMenuDown()
    {
        bool stop = true;

        float botPos = -410;
        float speed = 1500;

        UIManager.instant.StartGame();

        yield return null;
        StartGameAfterWindow();
    }

    public void DropCameraAfterBoosts()
    {
        StartCoroutine(DropCameraAfterBoostsCoroutine());
    }

    /// <summary>
    /// Raises the camera by 150 at 500 units per second, about 0.3 seconds, with the same exact
    /// last step as MoveWorld.
    /// </summary>
    public IEnumerator DropCameraAfterBoostsCoroutine()
    {
        float delta = 150;
        float dy = 500;
        while (delta > 0)
        {
            if (delta >= dy * Time.deltaTime)
            {
                delta -= dy * Time.deltaTime;
            }
            else
            {
                dy = delta / Time.deltaTime;
                delta = 0;
            }
            Vector3 pastPosition = cameraFlex.transform.localPosition;
            cameraFlex.transform.localPosition = new Vector3(pastPosition.x, pastPosition.y + dy * Time.deltaTime, pastPosition.z);
            yield return null;
        }
    }

    /// <summary>
    /// Waits until the splash screen allows continuing and has deactivated, then 0.75 seconds more,
    /// before firing the first-launch camera animation.
    /// </summary>
    public IEnumerator MoveWorldInFirstLaunch()
    {
        while (!SplashScreen.instance.canContinue)
        {
            Debug.Log(SplashScreen.instance.canContinue);
            yield return null;
        }

        while (SplashScreen.instance.gameObject.activeSelf)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.75f);
        
        camerasAnimator.SetTrigger("first_launch");
    }

    /// <summary>
    /// Starts the run directly: enables the mover if one was cached, accepts taps, starts Logic,
    /// resumes animations and shows the gameplay GUI.
    /// </summary>
    public void StartGameAfterWindow()
    {
        if (moveChar)
        {
            moveChar.enabled = true;
        }
        tapCatcher.SetActive(true);
        logic.startGame();
        animationController.UnpauseAll();

        instance.guiController.gui.SetActive(true);
    }

    /// <summary>
    /// Lets the light animation play for 0.9 seconds, then deactivates the light object.
    /// </summary>
    private IEnumerator FadeLight()
    {
        lightPart.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(0.9f);
        lightPart.active = false;
    }

    public void die()
    {
        // While a buy-back is in progress, death is ignored entirely.
        if (logic.buyBackNow)
        {
            return;
        }

        SoundManager.main.PlayLose();
        // Death does not take a life here; MinusLife runs later through onRestart.
        onFinallyDied();
        Debug.Log("Script: Game, Hero die");
        Debug.Log("best distance: " + Logic._bestDistance);

        Animator characterAnimator = character.GetComponent<Character>().animator;
    }

    /// <summary>
    /// Skin 3 never loses lives. Otherwise the new count is shown and saved, and reaching exactly 8
    /// (from 9) records the date and reinitialises LifesMeter; 8 to 7 does not.
    /// </summary>
    public void MinusLife()
    {
        if (ShopManager.main.choosenSkin == 3)
            return;
        
        Logic.life--;
        guiController.HeartsController.setHealth(Logic.life);

        Debug.Log("life--;");

        SaveManager.SaveLivesCount(Logic.life);
        
        if (Logic.life == 8)
        {
            SaveManager.SetLifesDate();
            LifesMeter.main.Init();
        }
    }

    /// <summary>
    /// Saves lives, hides the speed label and pause button, and marks the character dead, which
    /// RestartCoroutine checks before allowing a restart.
    /// </summary>
    public void onFinallyDied()
    {
        Debug.Log("Character is Died ");
        
        SaveManager.SaveLivesCount(Logic.life);

        UIManager.instant.HideSpeedLaybel();
        
        characterIsDied = true;

        UIManager.instant.HidePauseButton();
        
        guiController.showSaveMe();
    }

    public void onPauseTap()
    {
        if (isPaused)
        {
            UnPause();
        }
        else
        {
            Pause();
        }
    }

    /// <summary>
    /// During a run this toggles pause, so opening settings while already paused resumes the game
    /// before settings are shown.
    /// </summary>
    public void onSettingsTap()
    {
        if (logic.isGameStarted)
        {
            onPauseTap();
        }
        guiController.showSettings();
    }

    public void Pause()
    {
        isPaused = true;
        logic.pause(true);
        SoundManager.main.PauseMusic(true);

        animationController.StopAll();
    }

    public void UnPause()
    {
        isPaused = false;
        logic.pause(false);
        SoundManager.main.PauseMusic(false);

        animationController.StartAll();

        // A pending red-boots use is consumed here, with the flag cleared, and its boost starts as
        // play resumes.
        if (BoostsController.instance.redBootsUsed)
        {
            BoostsController.instance.redBootsUsed = false;
            StartCoroutine(StartBoots());
        }

        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.HideBanner();
        }
    }

    /// <summary>
    /// Costs one life through MinusLife before Reset, and zeroes the death price.
    /// </summary>
    public void onRestart()
    {
        PluginsManager.instant.ShowSmallAD(false);
        UIManager.instant.IsMoreGamesPauseVisible = false;
        UIManager.instant.LoadMainMenu();
        MinusLife();
        logic.deathPrice = 0;
        Reset();
    }

    public void onUnPause()
    {
        UnPause();
    }

    /// <summary>
    /// Used only by RestartCoroutine; it rebuilds the character off-screen through
    /// MakeCharacter(true) and then resets Logic, the GUI and the friend marker.
    /// </summary>
    private void ReInitCharacter()
    {
        Destroy(character);
        _ground.Reset();
        MakeCharacter(true);
        logic.reset(true);
        guiController.Reset();
        OutrunFriend.main.SetFriend();
    }

    public void RestartAll(string fromPlace = "")
    {
        // Restart is unavailable until the tutorial is completed.
        if (TutorialCompleted == 0)
        {
            return;
        }
        // Items are reset and ads hidden before the 0.5 second check, so a repeated call still
        // does these even when the restart itself is skipped.
        BoostsController.instance.ResetUsingItems();
        PluginsManager.instant.ShowSmallAD(false);
        UIManager.instant.IsMoreGamesPauseVisible = false;
        if (Time.time - lastTimeRestart < 0.5f) { return; }
        lastTimeRestart = Time.time;
        StartCoroutine(RestartCoroutine());

        // Analytics records only the "pauseMenu" and "runEndMenu" sources; other values restart
        // without tracking.
        if (!string.IsNullOrEmpty(fromPlace))
        {
            if (fromPlace == "pauseMenu")
            {
                AnalyticsTracker.Instance.RestartClicked(AnalyticsTracker.GamePlaceTypes.Pause);
            }
            else if (fromPlace == "runEndMenu")
            {
                AnalyticsTracker.Instance.RestartClicked(AnalyticsTracker.GamePlaceTypes.RunEnd);
            }
        }
    }

    public IEnumerator RestartCoroutine()
    {
        // A dead character with no lives left goes to the main menu, and the coroutine stops
        // before any fade or rebuild.
        if (characterIsDied)
        {
            if (Logic.life < 9)
            {
                UIManager.instant.livesCounter.SetActive(true);
            }

            if (Logic.life <= 0)
            {
                UIManager.instant.LoadMainMenu();
                yield break;
            }
        }

        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById("YOUR_RESTART_ACHIEVEMENT_ID", 1);

        
        // The fade starts at half alpha and adds 2 per second, reaching opaque in about 0.25
        // seconds, after which it is set to exactly 1.
        restartFade.color = new Color(0,0,0,0.5f);
        while (restartFade.color.a + Time.deltaTime * 2 < 1)
        {
            restartFade.color = new Color(0,0,0, restartFade.color.a + Time.deltaTime * 2);
            yield return null;
        }
        restartFade.color = new Color(0,0,0, 1);


        // Everything below runs while the screen is black, so the rebuild and window changes are
        // hidden.
        ReInitCharacter();
        
        UIManager.instant.HideWindowOnResetGame();
        
        UIManager.instant.ShowMissions(0);

        if (SaveMeWindowController.main)
        {
            SaveMeWindowController.main.Reset();
        }
        // The buy-back price is reset through SetBuyBackPrive(1) on each restart.
        Logic.main.SetBuyBackPrive(1);
        if (SaveMeWindowController.main != null)
        {
            // The ad option on the save-me window follows current video ad availability, and
            // install and invite options are turned off.
            if (AdsManager.IsVideoAdsAvailable)
            {
                SaveMeWindowController.main.canClickOnAds = true;
            }
            else
            {
                SaveMeWindowController.main.canClickOnAds = false;
            }
            SaveMeWindowController.main.canInstallGame = false;
            SaveMeWindowController.main.canInviteFriends = false;
        }
        UIManager.instant.dead = false;
        UIManager.instant.livesCounter.GetComponent<Anchor>().indent = new Vector2(-135, 50);
        // Lowers the camera by 150 while the screen is black.
        cameraFlex.transform.localPosition = new Vector3(cameraFlex.transform.localPosition.x, cameraFlex.transform.localPosition.y - 150, cameraFlex.transform.localPosition.z);

        if (moveChar)
        {
            moveChar.enabled = true;
        }

        yield return null;

        logic.startGame();
        animationController.UnpauseAll();

        // Each restart puts the run back in the forest location.
        LocationsController.instance.SetLocation(LocationsController.LocationType.FOREST);
        
        UIManager.instant.pauseWindow.SetActive(false);
        StartCoroutine(DropBoostsWindowAfterRestart());
        UIManager.instant.GameplaySound2.SetActive(false);
        UIManager.instant.GameplaySound.SetActive(true);
        if (UIManager.instant.GameplaySound.GetComponent<AudioSource>() != null)
        {
            UIManager.instant.GameplaySound.GetComponent<AudioSource>().volume = 1;
        }
        SoundManager.main.PauseMusic(false);

        // Fades out at 2 per second, about half a second from opaque, ending at exactly 0.
        while (restartFade.color.a - Time.deltaTime * 2 > 0)
        {
            restartFade.color = new Color(0,0,0, restartFade.color.a - Time.deltaTime * 2);
            yield return null;
        }
        restartFade.color = new Color(0,0,0, 0);
    }

    /// <summary>
    /// Distance is counted from when the bonus starts: maxDistance = 100 + (level + 1) * 100, so
    /// level 2 gives 400. Speed rises by 100 per second until it reaches 500 or the distance is
    /// covered, holds until the distance is covered, then falls by 200 per second to 180.
    /// </summary>
    public IEnumerator SpeedBonus()
    {
        bootsUsing = true;
        StartCoroutine(ShakeCamera());
        speedEffect.GetComponent<ParticleSystem>().Play();
        UIManager.instant.HidePauseButton();
        Logic.main.isInvulnerable = true;
        character.GetComponent<Character>().speedDefence.color = new Color(1,1,1,1);
        int speedBonusLevel = UpgradesManager.instance.redBootsCurrent;
        float maxDistance = 100 + (speedBonusLevel + 1) * 100;
        
        float startDistance = Logic.main._distance;
        while (Logic.main._currentSpeed < 500 && Logic.main._distance - startDistance < maxDistance)
        {
            Logic.main._currentSpeed += 100*Time.deltaTime;
            // Particle alpha is (speed - 200) / 50 capped at 0.6. Example: at 220 alpha is 0.4,
            // and from 230 upward it is 0.6.
            speedEffect.GetComponent<ParticleSystem>().startColor = new Color(1,1,1, Mathf.Min((Logic.main._currentSpeed - 200) / 50, 0.6f));
            yield return null;
        }
        
        while (Logic.main._distance - startDistance < maxDistance)
        {
            yield return null;
        }
        while (Logic.main._currentSpeed > 180)
        {
            Logic.main._currentSpeed -= 200*Time.deltaTime;
            speedEffect.GetComponent<ParticleSystem>().startColor = new Color(1,1,1, Mathf.Min((Logic.main._currentSpeed - 200) / 50, 0.6f));
            
            yield return null;
        }

        bootsUsing = false;
        speedEffect.GetComponent<ParticleSystem>().Stop();
        UIManager.instant.ShowPauseButton();
        Logic.main.isInvulnerable = false;
        character.GetComponent<Character>().speedDefence.color = new Color(1,1,1, 0);
        
    }
    
    /// <summary>
    /// Unlike SpeedBonus, this measures Logic.main._distance from the run's start rather than from
    /// when the boost began. Skins 4 and 7 add one level. Example: level 1 on skin 4 gives 100 + 3
    /// * 100 = 400.
    /// </summary>
    public IEnumerator StartBoots()
    {
        bootsUsing = true;
        startBootsUsing = true;
        StartCoroutine(ShakeCamera());
        speedEffect.GetComponent<ParticleSystem>().Play();
        UIManager.instant.HidePauseButton();
        Logic.main.isInvulnerable = true;
        character.GetComponent<Character>().speedDefence.color = new Color(1,1,1,1);
        int redBootsLevel = UpgradesManager.instance.redBootsCurrent;
        if (ShopManager.main.choosenSkin == 4 || ShopManager.main.choosenSkin == 7)
        {
            redBootsLevel += 1;
        }
        float maxDistance = 100 + (redBootsLevel + 1) * 100;
        
        while (Logic.main._currentSpeed < 500 && Logic.main._distance < maxDistance)
        {
            Logic.main._currentSpeed += 100*Time.deltaTime;
            speedEffect.GetComponent<ParticleSystem>().startColor = new Color(1,1,1, Mathf.Min((Logic.main._currentSpeed - 200) / 50, 0.6f));
            yield return null;
        }

        // Speed is set to 500 after the rise loop, even when the loop ended because the distance
        // was reached.
        Logic.main._currentSpeed = 500;
        
        while (Logic.main._distance < maxDistance)
        {
            yield return null;
        }
        while (Logic.main._currentSpeed > 180)
        {
            Logic.main._currentSpeed -= 200*Time.deltaTime;
            speedEffect.GetComponent<ParticleSystem>().startColor = new Color(1,1,1, Mathf.Min((Logic.main._currentSpeed - 200) / 50, 0.6f));

            yield return null;
        }

        bootsUsing = false;
        startBootsUsing = false;
        speedEffect.GetComponent<ParticleSystem>().Stop();
        UIManager.instant.ShowPauseButton();
        Logic.main.isInvulnerable = false;
        character.GetComponent<Character>().speedDefence.color = new Color(1,1,1, 0);
        
    }

    public void EndBoots()
    {
        StartCoroutine(EndBootsCoroutine());
    }

    /// <summary>
    /// Skins 4 and 1 add one level, and the target is 250 + 50 per level. Speed rises by 25 per
    /// second, so going from 200 to 350 at level 2 takes 6 seconds. The run then ends with a
    /// collision call after invulnerability is removed.
    /// </summary>
    public IEnumerator EndBootsCoroutine()
    {
        bootsUsing = true;
        finalBootsUsing = true;
        StartCoroutine(ShakeCamera());
        speedEffect.GetComponent<ParticleSystem>().Play();
        UIManager.instant.HidePauseButton();
        Logic.main.isInvulnerable = true;
        character.GetComponent<Character>().speedDefence.color = new Color(1,1,1,1);
        int blueBootsLevel = UpgradesManager.instance.blueBootsCurrent;
        if (ShopManager.main.choosenSkin == 4 || ShopManager.main.choosenSkin == 1)
        {
            blueBootsLevel += 1;
        }
        float maxSpeed = 250 + blueBootsLevel * 50;
        while (Logic.main._currentSpeed < maxSpeed)
        {
            Logic.main._currentSpeed += 25 * Time.deltaTime;
            speedEffect.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1, Mathf.Min((Logic.main._currentSpeed - 200) / 50, 0.6f));
            yield return null;
        }

        bootsUsing = false;
        finalBootsUsing = false;
        speedEffect.GetComponent<ParticleSystem>().Stop();
        UIManager.instant.ShowPauseButton();
        character.GetComponent<Character>().speedDefence.color = new Color(1, 1, 1, 0);
        Logic.main.isInvulnerable = false;
        Logic.main.onEnemyCollide();
    }

    /// <summary>
    /// Waits until speed reaches 200, then jitters the camera around its starting position. It
    /// picks a new random integer offset from -5 to 4 on each axis when within 3 units of the
    /// current target, and eases 10 times deltaTime toward it. The camera is restored once
    /// bootsUsing is false or speed drops below 200.
    /// </summary>
    private IEnumerator ShakeCamera()
    {
        while (Logic.main._currentSpeed < 200)
        {
            yield return null;
        }

        Vector3 nextPosition = Vector3.zero;
        Vector3 startPosition = cameraFlex.transform.localPosition;
        while (true)
        {
            // A zero nextPosition marks that no target has been chosen yet, which forces a pick on
            // the first loop.
            if (nextPosition == Vector3.zero || (nextPosition - cameraFlex.transform.localPosition).magnitude < 3)
            {
                nextPosition = startPosition + Vector3.right * UnityEngine.Random.Range(-5, 5) +
                    Vector3.up * UnityEngine.Random.Range(-5, 5);
            }

            if (!bootsUsing || Logic.main._currentSpeed < 200)
            {
                cameraFlex.transform.localPosition = startPosition;
                yield break;
            }
            cameraFlex.transform.localPosition += (nextPosition - cameraFlex.transform.localPosition) * Time.deltaTime*10;
            yield return null;
        }
    }
    
    public enum CharacterPosition { UP, DOWN }

    /// <summary>
    /// Builds a fresh character through MakeCharacter, which places it at the default start and
    /// flips it UP.
    /// </summary>
    public void returnCharToPrevPosition()
    {
        MakeCharacter();
    }
}
