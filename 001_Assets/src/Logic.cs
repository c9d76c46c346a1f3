/*
 * Runs the core loop of an endless runner and the player account sync around it. Awake loads lives
 * and money and starts a coroutine on GlobalCoroutiner that resolves the country and then signs up
 * or logs in a temporary Parse user. startGame and reset begin a run, and FixedUpdate then
 * advances distance, speed, battery drain and the UI each physics step. Collisions with bonuses
 * and enemies come in through onBonusCollide and onEnemyCollide, and onLifePay continues a run
 * after death. State is shared through static fields and the static `main` instance, which Awake
 * sets.
 */
using UnityEngine;
using System.Collections;
using System;
using Parse;
using System.Threading.Tasks;
using MiniJSON;

public class Logic : MonoBehaviour
{
    /// <summary>
    /// Static so other classes can read it without a Logic reference.
    /// </summary>
    public static int GRAVITY = 2000;
    /// <summary>
    /// Loaded from SaveManager in Awake and pushed to the hearts display there and in every reset.
    /// </summary>
    public static int life = 5;

    /// <summary>
    /// Counts the runs started while the seasonal event is active, stored under this key in
    /// SPlayerPrefs.
    /// </summary>
    private const string PREFS_SPECIAL_EVENT_RUNS_COUNT = "christmasRunsCount";
    private const int CHRISTMAS_RUNS_COUNT_FOR_UNLOCK_SPECIALS = 3;

    /// <summary>
    /// The seasonal flag is computed on the first read and cached for the rest of the process, so a
    /// session that crosses the window edge keeps its first answer.
    /// </summary>
    private static bool specialEventFlagInited;
    private static bool specialEventFlag;

    public static bool IsSpecialEventEnabled
    {
        get
        {
            if (!specialEventFlagInited)
            {
                specialEventFlagInited = true;
                DateTime now = DateTime.Now;
                // The window opens in one calendar year and closes in the next, so in January the
                // start is taken from the previous year's date to keep the window around today.
                // Both bounds are strict, so the exact opening and closing instants count as
                // outside.
                DateTime startDate = new DateTime(now.Month == 1 ? now.Year - 1 : now.Year, 12, 09);
                DateTime endDate = new DateTime(startDate.Year + 1, 01, 26);
                specialEventFlag = startDate < now && now < endDate;
            }
            return specialEventFlag;
        }
    }

    public bool isGameStarted
    {
        get;
        private set;
    }

    public float startSpeed = 100f;
    public float maxSpeed = 300f;
    public float speedIncreasePerSec = 8f;
    public float batteryDegradationPerSec = 2f;
    public float batteryLevel = 100f;
    public float maxAnimationSpeedAtRun = 3f;
    public float invulnerableTime = 3f;

    /// <summary>
    /// Speed is in the same units as startSpeed and maxSpeed, and FixedUpdate turns it into
    /// distance with a factor of 0.09, or 0.2 while boots are active.
    /// </summary>
    public float _currentSpeed = 0;
    public float _distance = 0;
	public static float _bestDistance = 0;
	public int _money = 0;

    public string country;

    private Game game;
    private CharacterLightController _characterLightController;
    private Character _character;
    
    [HideInInspector]
    public int deathPrice = 1;

    public PlayDirector playDirector;

    public bool isInvulnerable = false;
    
    /// <summary>
    /// Static, so a shield or Sigmund defence picked up in one run carries over until a collision
    /// uses it up.
    /// </summary>
    public static bool hasDefence = false;
    public static bool sigmundDefence = false;

    private float bonusLifeCurrent = 0;
    private float bonusLifeWait = 2;

    public bool cutScene = false;
    /// <summary>
    /// When this is 1, enemy collisions are handled. Any other value turns a collision into a cut
    /// scene, and the collision has no other effect.
    /// </summary>
    public static int indexCutScen = 0;

    public bool _pause = false;

    /// <summary>
    /// Set in Awake and then used as the global access point, so nothing should read it before this
    /// component's Awake has run.
    /// </summary>
    public static Logic main;

    public int coinsCount;
    public int batteryCount;
    public int metersLengh;

    public int bonus_coin = 10;
    public int bonus_slow20 = 20;
    public int bonus_slow30 = 30;
    public int bonus_slow40 = 40;
    public int bonus_slow50 = 50;
    public int bonus_slow60 = 60;
    public int bonus_slow70 = 70;
    public int bonus_slow80 = 80;
    public int bonus_slow90 = 90;
    public int bonus_battery = 60;
    public int bonus_battery_one = 30;
    public int bonus_battery_two = 60;

    public int distanceLenght;
    public int obstaclesCount;
    public int tapsCount;
    public bool cherryCollected;
    public bool lighterCollected;

	/// <summary>
	/// Keeps the 500 and 1000 distance milestones from firing more than once while the distance is
	/// inside their narrow trigger bands. It is set back to true just past each band.
	/// </summary>
	bool distanceTask = true;
    /// <summary>
    /// A value of -1 means no slow bonus is active. Any other value is the target speed that
    /// SlowDown lowers toward, and FixedUpdate stops normal acceleration while it is set.
    /// </summary>
    private int speedVal = -1;

    [SerializeField]
    private ParticleSystem snowParticlesEmitter;
    [SerializeField]
    private ParticleSystem snowParticlesEmitterMainMenu;

    public void ResetData(){
		_distance = 0;
		_money = 0;
		EnemyCollider.avoidedEnemy = 0;
	}

    /// <summary>
    /// Needs a Game component on the same GameObject, because game.guiController is used right
    /// away.
    /// </summary>
    void Awake ()
    {
        main = this;
        isGameStarted = false;
		game = GetComponent<Game>();
	    life = SaveManager.GetLivesCount();
		game.guiController.HeartsController.setHealth(life);
		_money = SaveManager.GetMoneyCount();
		game.guiController.setMoney (_money);
        country = SaveManager.Instance.Country;
        // Started on GlobalCoroutiner rather than on this component, so the StopAllCoroutines call
        // in reset does not cancel the login.
        GlobalCoroutiner.Instance.StartCoroutine(FirstParseLogin());
    }

    private int x = 0;

    IEnumerator FirstParseLogin()
    {
        Debug.Log("FirstParseLogin");
        // The country lookup runs only when no country is saved yet. A successful lookup is saved,
        // so later launches skip the web request.
        if (String.IsNullOrEmpty(this.country))
        {
          WWW www = new WWW("http://ip-api.com/json");
          while (!www.isDone)
            {
                Debug.Log("Wait www");
                yield return www;
            }

          IDictionary dict = Json.Deserialize(www.text) as IDictionary;
          // Yields null when the response is not a JSON object or has no countryCode. In that case
          // the saved country stays empty and the user is created with a null country.
          string country = dict != null && dict["countryCode"] != null ? dict["countryCode"].ToString().ToLower() : null;
          if (!string.IsNullOrEmpty(country))
          {
          Debug.Log("U r from " + country);
            this.country = country;
			SaveManager.Instance.Country = this.country;
          }
        }        
       
        string username = SaveManager.Instance.TempUsername;

		Debug.Log("This.country = " + this.country + " username = " + username);

		// No saved temporary username means no account yet, so a new one is made with a random
		// number as the name. The password is the same value, and the login branch below depends
		// on that.
		if (String.IsNullOrEmpty (username))
		{
		Debug.Log("tempUsername is null or empty");
			ParseUser user = new ParseUser();
			user.Username = new System.Random ().Next ().ToString ();
			user.Password = user.Username;
			user["name"] = string.Empty;
			user["score"] = SaveManager.GetBestDistance();
			user["country"] = this.country;
			user["fbLogged"] = false;
			user["isTemp"] = true;

			user["platform"] = "Android";
			user["buildVersion"] = Game.versionAndroid;

			Debug.Log("SignUpAsync");
			Task signUpTask = user.SignUpAsync();

            // Polls the task once per frame so the main thread is never blocked. The Task is never
            // awaited.
            while (!signUpTask.IsCompleted) { yield return null; }

Debug.Log("SignUpAsync DONE");

			if (signUpTask.IsFaulted || signUpTask.IsCanceled)
			{
				foreach (var error in signUpTask.Exception.InnerExceptions)
				{
					Debug.Log("Error in FPL when signUp: " + error.Message);
				}
                Debug.Log("error in fpl, username: " + user.Username);
			}
			else
			{
				Debug.Log("signupped");
				// The username is saved only after a successful sign-up. A failed sign-up leaves
				// it empty, so the next launch tries to sign up again.
				SaveManager.Instance.TempUsername = user.Username;
				SaveManager.Instance.Name = user["name"].ToString();
			}
		}
		else
		{
            Debug.Log("temp user id is: " + username + "  temp user local name is: " + SaveManager.Instance.Name);

			// Logs in with the saved username as both name and password, which matches how the
			// account was created above.
			Task<ParseUser> loginTask = ParseUser.LogInAsync(username, username);
			while (!loginTask.IsCompleted) { yield return null; }
			if (loginTask.IsCanceled || loginTask.IsFaulted)
			{
    			foreach (var error in loginTask.Exception.InnerExceptions)
    			{
                    var pError = error as ParseException;
					Debug.Log(error.Message + " Code: " + (pError != null ? pError.Code.ToString() : ""));
					// If the server no longer has this user, the saved username is cleared and the
					// whole coroutine starts again. That second run then takes the sign-up branch.
					if (pError != null && pError.Code == ParseException.ErrorCode.ObjectNotFound)
					{
						SaveManager.Instance.TempUsername = null;
						GlobalCoroutiner.Instance.StartCoroutine(FirstParseLogin());
					}
				}
			} else
			{
				ParseUser user = loginTask.Result;
				Debug.Log("saved in parse user name is: " + user["name"]);
				// The server's display name wins over the local copy.
				if (SaveManager.Instance.Name != user["name"].ToString())
				{
					SaveManager.Instance.Name = user["name"].ToString();
					SaveManager.Instance.SaveSPlayerPrefs();
				}
                Debug.Log("stored in parse score: " +user["score"] + " Current max score: " + SaveManager.GetBestDistance());
				// The local best score wins over the server's. For example, a stored 800 and a
				// local best of 950 makes the user save 950.
				if (SaveManager.GetBestDistance() > int.Parse(user["score"].ToString()))
				{
					user["score"] = SaveManager.GetBestDistance();
					user.SaveAsync().ContinueWith(t => {
						if (t.IsCanceled || t.IsFaulted)
						{
							foreach (var error in t.Exception.InnerExceptions)
							{
								Debug.Log("From first parse login " + error.Message);                                
							}
						} else
						{
							Debug.Log("Updated data have stored");
						}
					});
				}

			}
        }
		SaveManager.Instance.SaveSPlayerPrefs();
Debug.Log("FirstLogin DONE");
	}
                
    public bool IsCanShowChristmasSpecials
    {
        get
        {
            // Counts the runs started during the event. The specials unlock only once the count is
            // greater than 3, so from the fourth run on.
            int christmasRunsCount = SPlayerPrefs.GetInt(PREFS_SPECIAL_EVENT_RUNS_COUNT, 0);
        return christmasRunsCount > CHRISTMAS_RUNS_COUNT_FOR_UNLOCK_SPECIALS;
        }
    }

    IEnumerator RefreshSpecialEventState()
    {
        // Loops every frame while the event flag is true. Because the flag is cached, in practice
        // this runs for the rest of the session.
        while (IsSpecialEventEnabled)
        {
            if (snowParticlesEmitterMainMenu == null || snowParticlesEmitter == null)
            {
            yield return null;
            continue;
        }
            // Menu snow shows while the main menu is visible or missing. In-game snow shows only
            // in the CITY location and only after enough event runs.
            if (MainMenuController.main == null || MainMenuController.main.gameObject.activeSelf)
            {
                if (!snowParticlesEmitterMainMenu.gameObject.activeSelf)
                {
                    snowParticlesEmitterMainMenu.gameObject.SetActive(true);
                }
                if (snowParticlesEmitter.gameObject.activeSelf)
                {
                    snowParticlesEmitter.gameObject.SetActive(false);
                }
            }
            else
            {
                if (snowParticlesEmitterMainMenu.gameObject.activeSelf)
                {
                    snowParticlesEmitterMainMenu.gameObject.SetActive(false);
                }
                if (LocationsController.instance.currentLocation != LocationsController.LocationType.CITY || !IsCanShowChristmasSpecials)
                 {
                     if (snowParticlesEmitter.gameObject.activeSelf)
                     {
                         snowParticlesEmitter.gameObject.SetActive(false);
                     }
                 }
                 else if (!snowParticlesEmitter.gameObject.activeSelf)
                 {
                     snowParticlesEmitter.gameObject.SetActive(true);
                 }
            }

            yield return null;
        }
    }

    void Start ()
    {
      // Outside the event both emitters are switched off once. Inside it, the coroutine takes over
      // their visibility.
      if (!IsSpecialEventEnabled)
       {
           if (snowParticlesEmitter != null)
            {
                snowParticlesEmitter.gameObject.SetActive(false);
            }
            if (snowParticlesEmitterMainMenu != null)
            {
                snowParticlesEmitterMainMenu.gameObject.SetActive(false);
            }
        }
        else
        {
           GlobalCoroutiner.Instance.StartCoroutine(RefreshSpecialEventState());
        }

        // Hot fix, get again bestDistance from storage
        _bestDistance = SaveManager.GetBestDistance();

		// Takes the larger of the two stored best scores and writes it back into SaveManager, so
		// both sources agree before the rank is sent.
		if (SPlayerPrefs.GetInt ("storage_score", 0) > _bestDistance) {
			_bestDistance = SPlayerPrefs.GetInt ("storage_score", 0);
			SaveManager.Instance.Score = (int)_bestDistance;
		}

		LeaderBoardManager.Instance.SendRankOf((int)_bestDistance);

	}

	public void startGame()
	{
        _currentSpeed = startSpeed;
        game.parallaxController.SetMoveSpeed(_currentSpeed);
        // reset(true) also clears distance and refills the level. The run counter below goes up
        // once per started run, but not on a buy-back continue.
        reset(true);
        if (IsSpecialEventEnabled)
        {
            int christmasRunsCount = SPlayerPrefs.GetInt(PREFS_SPECIAL_EVENT_RUNS_COUNT, 0);
            christmasRunsCount++;
            SPlayerPrefs.SetInt(PREFS_SPECIAL_EVENT_RUNS_COUNT, christmasRunsCount);
            SPlayerPrefs.Save();
        }
    }

    public void pause(bool value)
    {
        // Pausing clears isGameStarted, which makes FixedUpdate return early. Unpausing sets the
        // flag again but does not restore the parallax speed, which FixedUpdate then does on the
        // next step.
        isGameStarted = !value;
        _pause = value;
        if (value)
        {
            game.parallaxController.SetMoveSpeed(0);
        }
    }

    void FixedUpdate ()
    {
        
        if (!isGameStarted) { 
            return;
        }
        // Distance does not grow while the boosts window is open. It also does not grow when
        // boostsWindow is null, while the lines below expect it to be non-null.
        if (Game.instance.boostsWindow!= null && !Game.instance.boostsWindow.activeSelf)
        {
            if (Game.instance.bootsUsing == false)
            {
                // For example, at speed 100 and a fixed step of 0.02 seconds, each step adds 100 ×
                // 0.02 × 0.09 = 0.18 distance units.
                _distance += Time.fixedDeltaTime * _currentSpeed * 0.09f;
            }
            else
            {
                _distance += Time.fixedDeltaTime * _currentSpeed * 0.2f;
            }
        }

        distanceLenght = (int)_distance;

		// The milestone fires only while distance is inside a band 2 units wide, so it relies on
		// the per-step gain being smaller than that band.
		if (_distance >= 500 && _distance < 502) {
			if(distanceTask == true) {
				Game.instance.guiController.TaskFly(_distance);
				distanceTask  = false;
				GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_500_METERS");
			}
		}else if(_distance > 510 && _distance < 990){
			distanceTask = true;		
		}

		if (_distance >= 1000 && _distance < 1002) {
			if(distanceTask == true) {
				Game.instance.guiController.TaskFly(_distance);
				distanceTask  = false;
				GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_1000_METERS");
			}
		}else if(_distance > 1010 && _distance < 1490){
			distanceTask = true;		
		}
		
		// The 5000 milestone is kept by Achivments across runs, so its reward pays out only once.
		// Only the first of the five flying coins carries the 50-coin value, and the others are
		// visual, each starting 0.1 seconds after the one before.
		if (_distance >= 5000 && !Achivments.IsCompleteMetersTask5000()) {
			Achivments.CompleteMetersTask5000();
            AnalyticsTracker.Instance.RunMetersN(5000);
            // Spawning 5 flying coins
            for (int i = 0; i < 5; ++i)
            {
                FlyingCoin.TakeCoinReward(
                i == 0 ? 50 : 0,
                UIManager.instant.distanceLaybel.transform,
                UIManager.instant.coinsLabel.transform,
                UIManager.instant.flyingCoinPrefab,
                UIManager.instant.coinAlphaCurve,
                UIManager.instant.coinScaleCurve,
                new Vector3(0, -300),
                new Vector3(0, -500),
                i * 0.1f,
                i == 0);
            }
		}

        float speedIncreaseDelta = Time.fixedDeltaTime * speedIncreasePerSec;
        float newSpeed = 0;
        
        // While a slow bonus is active the speed does not grow, except below 80, so the runner
        // cannot stall at a very low speed.
        if (speedVal != -1) {
            speedIncreaseDelta = 0;
        }
		
		if (speedIncreaseDelta == 0 && _currentSpeed < 80f) {
			speedIncreaseDelta = Time.fixedDeltaTime * speedIncreasePerSec;;
		}		

		// The gain per step gets smaller as speed rises. For example, with a per-step delta of
		// 0.16, speed 50 gains 0.8 and speed 200 gains 0.08, and the result is always capped at
		// maxSpeed.
		if (_currentSpeed < 60) {
            newSpeed = Math.Min(maxSpeed, _currentSpeed + speedIncreaseDelta * 5);
        } else if (_currentSpeed < 100) {
			newSpeed = Math.Min(maxSpeed, _currentSpeed + speedIncreaseDelta * 3);
		} else if (_currentSpeed < 125) {
			newSpeed = Math.Min(maxSpeed, _currentSpeed + speedIncreaseDelta * 2);
        } else if (_currentSpeed < 150) {
            newSpeed = Math.Min(maxSpeed, _currentSpeed + speedIncreaseDelta);
        } else if (_currentSpeed < 195) {
            newSpeed = Math.Min(maxSpeed, _currentSpeed + speedIncreaseDelta * 0.75f);
        } else {
            newSpeed = Math.Min(maxSpeed, _currentSpeed + speedIncreaseDelta * 0.5f);
        }

        // Until the tutorial is completed, speed is held at 80 or below.
        if (Game.instance.TutorialCompleted != 1 && newSpeed > 80) {
            newSpeed = 80;
        }

       // While boots are used or the boosts window is open, the computed speed is thrown away and
       // the current speed stays fixed.
       if (Game.instance.bootsUsing == false && Game.instance.boostsWindow.activeSelf == false)
        {
            _currentSpeed = newSpeed;
        }

		game.parallaxController.SetMoveSpeed(_currentSpeed);
		UpdateUIData();

        // Run animation speed grows with speed. For example, at 150 of a maxSpeed of 300 the speed
        // ratio is 0.5, which with the default maxAnimationSpeedAtRun of 3 gives 1.5.
        _character.chengeRunAnimationSpeed(Mathf.Lerp(0f, maxAnimationSpeedAtRun, _currentSpeed / maxSpeed));

        // The battery drains only after the tutorial, and only when the game is not paused, the
        // light is not updating, the chosen skin is not 6 and the boosts window is closed. It
        // never goes below 0.
        if (Game.instance.TutorialCompleted == 1 && !_pause && !CharacterLightController.instance.lightUpdate && ShopManager.main.choosenSkin != 6 && !Game.instance.boostsWindow.activeSelf) {
            batteryLevel = Math.Max(0f, batteryLevel - Time.fixedDeltaTime * batteryDegradationPerSec);
        }

        if (_characterLightController == null)
        {
            _characterLightController = game.character.GetComponent<CharacterLightController>();
        }

        _characterLightController.setLightLevel(batteryLevel);
    }

	public void UpdateUIData() {
        Game.instance.guiController.setSpeed((int)_currentSpeed);
		game.guiController.setDistance((int)_distance);
		game.guiController.setMoney(_money);
		game.guiController.setBatteryLevel ((int)batteryLevel);
	}

	/// <summary>
	/// Protections are checked in a fixed order, and the first match uses up the hit: tutorial
	/// invulnerability, then active invulnerability, then the clone defence, then the Sigmund
	/// shield, then blue boots. Only when none of these applies does the run end.
	/// </summary>
	public void onEnemyCollide()
	{
        if (Game.instance.bootsUsing) { return; }
        if (indexCutScen == 1)
        {
            cutScene = false;
        }
        else
        {
            cutScene = true;
        }
        if (!cutScene)
        {
            if (Game.instance.TutorialCompleted == 0)
            {
                MakeInvulnerableOutside();
            }
            else if (isInvulnerable)
            {
                BreakInvulnerable();
            }
            else if (hasDefence) {
                SoundManager.main.PlayClonDeath();
                hasDefence = false;
            }
            else if (sigmundDefence)
            {
                sigmundDefence = false;
                BoostsController.instance.shieldUsed = false;
                MakeInvulnerableOutside();
            }
            else if (BoostsController.instance.blueBootsUsed)
            {
                SoundManager.main.PlayLose();
                BoostsController.instance.blueBootsUsed = false;
                Game.instance.EndBoots();
            }
            else
            {
                SoundManager.main.PauseMusic(true);
                SaveManager.SaveCurrentMoneyCount(_money);
                isGameStarted = false;
                game.parallaxController.SetMoveSpeed(0);
                Game.instance.animationController.StopAll();
                _characterLightController.stop();
                Debug.Log("Going to die with distance = " + _distance);
				// The server is updated only when the run beats the stored local score.
				if (SaveManager.Instance.Score < _distance)
				{
					SaveManager.Instance.Score = (int)_distance;
					SaveNewScore((int)_distance);
				}
                game.die();
            }
        }
	}

	private void SaveNewScore(int score){
		if (ParseUser.CurrentUser == null)
		{
			return;
		}
		ParseUser.CurrentUser["score"] = score;
		// Saves only when the assignment actually changed the user, so sending the same score
		// again causes no network call.
		if (ParseUser.CurrentUser.IsDirty) {
			ParseUser.CurrentUser.SaveAsync().ContinueWith(t => {
				if (t.IsCanceled || t.IsFaulted){
					foreach (var error in t.Exception.InnerExceptions)
					{
						Debug.LogError(error.Message);
					}
				} else
				{
					Debug.Log("new score has been saved");
				}
			});
		}
	}
    
    public void SetCharacter(Character character)
	{
		_character = character;
	}

	public void MakeInvulnerableOutside()
	{
        MakeInvulnerable(invulnerableTime);
    }

	private void MakeInvulnerable(float time)
	{
		isInvulnerable = true;
		// Invoke looks up the method by its name as a string, so renaming BreakInvulnerable would
		// quietly break the timer.
		Invoke("BreakInvulnerable", time);
	}

	void BreakInvulnerable()
	{
        isInvulnerable = false;
    }

	/// <summary>
	/// Passing false continues the current run: distance and level content are kept, and only
	/// speed, battery and the light are restored.
	/// </summary>
	public void reset(bool changeContent)
	{
		isGameStarted = true;
        _character = game.character.GetComponent<Character>();
        _characterLightController = game.character.GetComponent<CharacterLightController>();
		_characterLightController.start();
		_currentSpeed = startSpeed;
		batteryLevel = 100;
        bonusLifeCurrent = 0;
		if (changeContent)
		 {
			 _distance = 0;
			 playDirector.Reset();
			 playDirector.initialFilling();
		}
		game.guiController.HeartsController.setHealth(life);
        isInvulnerable = false;        
		// Stops only the coroutines started on this component, such as a running speed bonus. The
		// login and snow coroutines run on GlobalCoroutiner and keep going.
		StopAllCoroutines();
	}

    /// <summary>
    /// Lowers speed by 5 every 0.1 seconds until it reaches speedVal. For example, from 150 with
    /// SLOW_50 the target is 100, which takes ten steps, about one second, and then the slow state
    /// is cleared with -1.
    /// </summary>
    private void SlowDown()
    {
        if (_currentSpeed > speedVal)
        {
            _currentSpeed -= 5;
            Invoke("SlowDown", 0.1f);
        } else {
            speedVal = -1;
        }
    }

    public void onBonusCollide(Bonus bonus)
	{
        // Slow bonuses do nothing while boots are used. All other bonus types are still handled
        // below.
        if (!Game.instance.bootsUsing)
        {
            // Slow bonus
            if (bonus.type == Bonus.BonusType.SLOW_20)
            {
                SoundManager.main.PlaySlow();
                // The target speed never goes below 20, however large the slow value is.
                speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow20));
                SlowDown();
            }
            else if (bonus.type == Bonus.BonusType.SLOW_30)
            {
                SoundManager.main.PlaySlow();
                speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow30));
                SlowDown();
            }
            else if (bonus.type == Bonus.BonusType.SLOW_40)
            {
                SoundManager.main.PlaySlow();
                speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow40));
                SlowDown();
            }
            else if (bonus.type == Bonus.BonusType.SLOW_50)
            {
                SoundManager.main.PlaySlow();
                speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow50));
                SlowDown();
            }
			else if (bonus.type == Bonus.BonusType.SLOW_60)
			{
				SoundManager.main.PlaySlow();
				speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow60));
				SlowDown();
			}
			else if (bonus.type == Bonus.BonusType.SLOW_70)
			{
				SoundManager.main.PlaySlow();
				speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow70));
				SlowDown();
			}
			else if (bonus.type == Bonus.BonusType.SLOW_80)
			{
				SoundManager.main.PlaySlow();
				speedVal = System.Math.Max(20, (int)(_currentSpeed - bonus_slow80));
				SlowDown();
			}
        }
		if (bonus.type == Bonus.BonusType.COIN)
		{
			SoundManager.main.PlayCoin();
			_money += bonus_coin;
            coinsCount += bonus_coin;
			game.guiController.setMoney(_money);
			if (Achivments.main) Achivments.main.coins += bonus_coin;
		}
        else if (bonus.type == Bonus.BonusType.BATTERY)
        {
            // A full battery pickup fills to 100. The partial ones add 30 or 60, capped at 100, so
            // a level of 85 plus 30 gives 100 and a level of 40 plus 30 gives 70.
            CharacterLightController.instance.FadeUpOnBonus(100);
			SoundManager.main.PlayBattery();
            batteryCount += 1;
            if (Achivments.main) Achivments.main.battary += 1;
        }

        else if (bonus.type == Bonus.BonusType.BATTERY_One_part)
        {
            CharacterLightController.instance.FadeUpOnBonus((int)Math.Min(100, batteryLevel + bonus_battery_one));
			SoundManager.main.PlayBattery();
            batteryCount += 1;
            if (Achivments.main) Achivments.main.battary += 1;
        }
        else if (bonus.type == Bonus.BonusType.BATTERY_Two_part)
        {
            CharacterLightController.instance.FadeUpOnBonus((int)Math.Min(100, batteryLevel + bonus_battery_two));
			SoundManager.main.PlayBattery();
            batteryCount += 1;
            if (Achivments.main) Achivments.main.battary += 1;
        }
        else if (bonus.type == Bonus.BonusType.DEF && !Game.instance.finalBootsUsing) {
            SoundManager.main.PlayClon();
            hasDefence = true;
        } else if (bonus.type == Bonus.BonusType.LETTER) {
			SoundManager.main.PlayLetter();
			 // Expects a GameObject named exactly "word" in the scene and a TextMesh on the
			 // bonus's first child, and passes the first character of that text.
			 GameObject.Find("word").GetComponent<Word>().CollectedLetter(bonus.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text[0]);
		} else if (bonus.type == Bonus.BonusType.CHERRY) {
            SoundManager.main.PlayCherry();
			ShopManager.main.AddItem ("cherry");
            cherryCollected = true;
        } else if (bonus.type == Bonus.BonusType.LIGHTER) {
            SoundManager.main.PlayLighter();
            ShopManager.main.AddItem ("lighter");
            lighterCollected = true;
        } else if (bonus.type == Bonus.BonusType.SPEED) {
            StartCoroutine(Game.instance.SpeedBonus());
        } else if (bonus.type == Bonus.BonusType.DIAMOND) {
            TeleportLabel.instance.NextSegment();
            SoundManager.main.PlayDiamond();
        } else if (bonus.type == Bonus.BonusType.SPECIAL_BONUS_1 || bonus.type == Bonus.BonusType.SPECIAL_BONUS_2 || bonus.type == Bonus.BonusType.SPECIAL_BONUS_3 || bonus.type == Bonus.BonusType.SPECIAL_BONUS_4) {
            SoundManager.main.PlaySpecialBonus(bonus.type);
            ShopManager.main.AddSpecialBonus(bonus.type);
        }
    }

	public void WordCollected()
	{
		_money++;
        coinsCount++;
		game.guiController.setMoney(_money);
        if (Achivments.main) Achivments.main.coins++;
	}

	public void SetBuyBackPrive(int price)
	{
		deathPrice = price;
	}

	/// <summary>
	/// With increaseDeathPrice set, the continue costs coins and the price doubles after each paid
	/// use (1, 2, 4, …). Without it, the run continues for free.
	/// </summary>
	public void onLifePay(bool increaseDeathPrice = false)
	{
	    if (increaseDeathPrice)
	    {
            if (_money >= deathPrice)
            {
                UIManager.instant.ShowPauseButton();
                SoundManager.main.PauseMusic(false);
                Debug.Log("Try bayback");
                UIManager.instant.ShowSpeedLaybel();
				_money -= deathPrice;
				SaveManager.SaveCurrentMoneyCount(_money);
                deathPrice = deathPrice * 2;
                // The continue keeps the run's distance, blocks repeated buy-backs for one second
                // through buyBackNow, and gives the usual invulnerability time.
                reset(false);
                buyBackNow = true;
                Invoke("ResetBuyBeck", 1f);
				MakeInvulnerableOutside();
				AnalyticsTracker.Instance.SaveMeSuccess(AnalyticsTracker.SaveMeSuccessTypes.Coins);
			}
			else
			{
				string title = "Not enought coins";
				string message = "You need " + (deathPrice - _money).ToString() + " coins, do you want to buy 140?";
				string yes = "Buy";
				string no = "Cancel";
				// When coins are short, the player is asked to buy a coin pack and the save-me
				// timer is frozen while the dialog is open. The close handler unfreezes the timer.
				dialog = AndroidDialog.Create(title, message, yes, no);
				dialog.OnComplete += onNotEnoughtMoneyDialogClose;
                SaveMeWindowController.main.timerFreezed = true;
            }
        }
        else
        {
            UIManager.instant.ShowPauseButton();
            SoundManager.main.PauseMusic(false);
            Debug.Log("Try bayback");
            UIManager.instant.ShowSpeedLaybel();
            reset(false);
            buyBackNow = true;
            Invoke("ResetBuyBeck", 1f);
            MakeInvulnerableOutside();
        }
	}

	private void onNotEnoughtMoneyDialogClose(AndroidDialogResult result)
	{
		SaveMeWindowController.main.timerFreezed = false;
		switch (result)
		{
			case AndroidDialogResult.YES:
				// Starts a purchase of the product with id "140". The coins are not added here.
				ShopManager.main.BuyProduct("140");
				break;
			case AndroidDialogResult.NO:
				break;	
		}
	}

	public bool buyBackNow = false;
	
	private void ResetBuyBeck() {
		buyBackNow = false;
	}

	AndroidDialog dialog;
}
