/*
 * Shows a ranking window with three tabs (friends, global, own country) as a scroll list in which
 * only the rows near the current scroll position exist as instantiated prefabs. Each frame,
 * CheckNewUsers turns the content's scroll offset into a central place and adds or destroys rows
 * around it. Each new row reads its data from that tab's UserRank cache. The global and country
 * caches hold a window of ranks fetched around the central place, while the friends cache is
 * indexed by place directly. The flags creatingScrollList, gettingFriends and loginProcess hold
 * back scrolling updates and tab switches while a build, a friends fetch or a login is pending.
 * Parse count queries fill usersCount and userPlace later, from their continuations.
 */
using Parse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public partial class RankingWindow : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened window.
	/// </summary>
	public static RankingWindow instance;

	public FacebookManager FBManager;
	public GameObject loginButton;
	public GameObject logoutButton;
	public GameObject globalActiveText;
	public GameObject friendsActiveText;
	public GameObject localActiveText;
	public GameObject friendsScrollListContent;
	public GameObject globalScrollListContent;
	public GameObject localScrollListContent;
	public GameObject fades;
	public GameObject userPrefab;
	public GameObject text1;
	public GameObject text2;
	public GameObject text3;
	public GameObject loadingText;
	public GameObject networkText;
	public Color activeColor;
	public Color passiveColor;

	/// <summary>
	/// Rows currently instantiated, ordered from topUserPlace to bottomUserPlace; AddUser and
	/// DeleteUser change the list and those two bounds together.
	/// </summary>
	public List<GameObject> createdUsers = new List<GameObject>();
	private LeaderBoardManager leaderBoardManager;

	/// <summary>
	/// Zero-based place of the first instantiated row; bottomUserPlace is the place of the last
	/// one.
	/// </summary>
	private int topUserPlace;
	private int bottomUserPlace;
	/// <summary>
	/// Row height in pixels: the row for place p sits at y = -p * 80, and the content offset
	/// divided by 80 gives the central place.
	/// </summary>
	private float userHeight = 80;
	/// <summary>
	/// Stays at -1 until a count arrives; while it does, the downward loop in CheckNewUsers needs
	/// bottomUserPlace &lt; -2, so no rows are added below.
	/// </summary>
	private int usersCount = -1;
	private int userPlace = -1;
	/// <summary>
	/// Place of globalCache[0]; together with bottomGlobalCache it bounds the fetched window. A row
	/// at place p reads globalCache[p - topGlobalCache], so with top 50, place 120 reads index 70.
	/// </summary>
	private int topGlobalCache = -1;
	private int bottomGlobalCache = -1;
	private int topLocalCache = -1;
	private int bottomLocalCache = -1;
	/// <summary>
	/// No screen has a size of -1, so the first Update always calls UpdateUISizes.
	/// </summary>
	private int oldScreenWidth = -1;
	private int oldScreenHeight = -1;
	private float oldScale = -1f;
	private bool creatingScrollList;
	private bool gettingFriends;
	/// <summary>
	/// Static, so a login started from one window still blocks updates after the window is disabled
	/// and enabled again.
	/// </summary>
	public static bool loginProcess;
	public List<UserRank> globalCache = new List<UserRank>();
	public List<UserRank> friendsCache = new List<UserRank>();
	public List<UserRank> localsCache = new List<UserRank>();
	private List<long> friendsIdList = new List<long>();
	/// <summary>
	/// Static and read by every row update, so it must be set before a list build or row creation
	/// for the new tab.
	/// </summary>
	private static int rankingType;

	private void Awake()
	{
		instance = this;

		leaderBoardManager = LeaderBoardManager.Instance;
		rankingType = RankingType.FRIENDS;

		loginProcess = false;
	}

	/// <summary>
	/// Reapplies row layout on any resolution change, shows the loading text only while a build has
	/// produced no rows yet, then updates the visible rows.
	/// </summary>
	private void Update()
	{
		if(Screen.width != oldScreenWidth || Screen.height != oldScreenHeight)
		{
			oldScreenWidth = Screen.width;
			oldScreenHeight = Screen.height;
			
			UpdateUISizes();
		}

		if(creatingScrollList && createdUsers.Count == 0)
		{
			loadingText.SetActive(true);
		}
		else
		{
			loadingText.SetActive(false);
		}

		CheckNewUsers();

		// The A key starts a build without checking or setting creatingScrollList.
		if(Input.GetKeyDown(KeyCode.A))
		{
			StartCoroutine(CreateScrollList());
		}
	}

	/// <summary>
	/// Resets to the friends tab and starts a fresh build unless a login is pending.
	/// </summary>
	private void OnEnable()
	{
		creatingScrollList = false;
		gettingFriends = false;	
		rankingType = RankingType.FRIENDS;
		ActiveFriends();

		FBManager = FacebookManager.Instance;

		if(FBManager.IsLoggedIn)
		{
			// Set before the request so CheckNewUsers and tab switches wait until the callback
			// clears it.
			gettingFriends = true;
			GetFriendsId();
			ActiveLogout();
		}
		else
		{
			ActiveLogin();
		}

		networkText.SetActive(false);

		// creatingScrollList was cleared a few lines above, so in practice only loginProcess
		// decides whether the build starts.
		if(!creatingScrollList && !loginProcess)
		{
			creatingScrollList = true;
			StartCoroutine(CreateScrollList());
		}
	}

	/// <summary>
	/// Keeps the instantiated rows within about 20 places of the central row and refetches server
	/// caches near their edges. It does nothing while any busy flag is set, or for server tabs
	/// before a connection check has passed.
	/// </summary>
	private void CheckNewUsers()
	{
		if(creatingScrollList || gettingFriends || loginProcess)
		{
			return;
		}

		if(rankingType == RankingType.GLOBAL || rankingType == RankingType.MY_COUNTRY)
		{
			if(!TestNetworckConnetion.isChecked || !TestNetworckConnetion.isConnected)
			{
				return;
			}
		}

		// The content's y offset divided by the row height, truncated: an offset of 1000 gives
		// central place 12.
		int centralUserPlace = 0;
		if(rankingType == RankingType.FRIENDS)
		{
			centralUserPlace = (int)(friendsScrollListContent.transform.localPosition.y / userHeight);
		}
		else if(rankingType == RankingType.GLOBAL)
		{
			centralUserPlace = (int)(globalScrollListContent.transform.localPosition.y / userHeight);
		}
		else
		{
			centralUserPlace = (int)(localScrollListContent.transform.localPosition.y / userHeight);
		}

		// Extends upward one adjacent place at a time, stopping at place 0 or 20 places above the
		// central row. The loop below does the same downward, stopping at usersCount - 1.
		while(centralUserPlace - topUserPlace <= 19 && topUserPlace > 0)
		{
			AddUser(topUserPlace - 1);
		}

		while(bottomUserPlace - centralUserPlace <= 19 && bottomUserPlace < usersCount - 1)
		{
			AddUser(bottomUserPlace + 1);
		}

		// Trims rows more than 19 places from the central row. DeleteUser always moves the bound,
		// so these loops end even when createdUsers is empty.
		while(centralUserPlace - topUserPlace > 19)
		{
			DeleteUser(true);
		}

		while(bottomUserPlace - centralUserPlace > 19)
		{
			DeleteUser(false);
		}
				
		if(rankingType == RankingType.GLOBAL)
		{
			// && binds tighter than ||, so each edge is tested on its own. A refetch happens when
			// the central place is within 50 of a cache edge that is not the list's start or end.
			// With cache 50..250, central 210 gives 250 - 210 = 40 < 50 and fetches 110..310.
			if(topGlobalCache != 0 && centralUserPlace - topGlobalCache < 50 ||
			   bottomGlobalCache != usersCount && bottomGlobalCache - centralUserPlace < 50)
			{
				creatingScrollList = true;

				// The lambda captures centralUserPlace, so the stored bounds match the window
				// requested even if the user scrolls before the reply.
				leaderBoardManager.GetGlobalUserRanks(Mathf.Max(centralUserPlace - 100, 0),
													  Mathf.Min(centralUserPlace + 100, usersCount), 
													  (items, responseCode) =>
				{
					topGlobalCache = Mathf.Max(centralUserPlace - 100, 0);
					bottomGlobalCache = Mathf.Min(centralUserPlace + 100, usersCount);
					globalCache = items;
					creatingScrollList = false;
				});
			}
		}
		else if(rankingType == RankingType.MY_COUNTRY)
		{
			if(topLocalCache != 0 && centralUserPlace - topLocalCache < 50 ||
			   bottomLocalCache != usersCount && bottomLocalCache - centralUserPlace < 50)
			{
				// As for the global tab: the flag holds CheckNewUsers until the callback stores the
				// new window of the country's ranks and clears it.
				creatingScrollList = true;

				GetLocalRanks(Mathf.Max(centralUserPlace - 100, 0), Mathf.Min(centralUserPlace + 100, usersCount),
				              () => creatingScrollList = false);
			}
		}
	}

	/// <summary>
	/// Creates the row for one place and files it at the front or back of createdUsers. Callers
	/// must pass a place adjacent to the current range.
	/// </summary>
	private void AddUser(int place)
	{
		GameObject temp = Instantiate(userPrefab) as GameObject;
		// UpdateUserUI parses the place back from this name, so the "User" prefix and the place +
		// 1 numbering must stay in step with it.
		temp.name = "User" + (place + 1);

		if(rankingType == RankingType.FRIENDS)
		{
			temp.transform.SetParent(friendsScrollListContent.transform, false);
		}
		else if(rankingType == RankingType.GLOBAL)
		{
			temp.transform.SetParent(globalScrollListContent.transform, false);
		}
		else
		{
			temp.transform.SetParent(localScrollListContent.transform, false);
		}      

		// Only a place above the current top goes to the front; anything else is appended and
		// becomes the new bottom.
		if(place < topUserPlace)
		{
			createdUsers.Insert(0, temp);
			topUserPlace = place;
		}
		else
		{
			createdUsers.Add(temp);
			bottomUserPlace = place;
		}

		// Child 6 is shown only on the row for place 0.
		if(place == 0)
		{
			temp.transform.GetChild(6).gameObject.SetActive(true);
		}
		else
		{
			temp.transform.GetChild(6).gameObject.SetActive(false);
		}

		UpdateUserUI(temp);
	}

	/// <summary>
	/// Destroys the first row (top) or the last row and moves the matching bound by one.
	/// </summary>
	private void DeleteUser(bool top)
	{
		if(top)
		{
			if(createdUsers.Count != 0)
			{
				if(createdUsers[0] != null)
				{
					Destroy(createdUsers[0]);
				}

				createdUsers.RemoveAt(0);
			}

			topUserPlace++;
		}
		else
		{
			if(createdUsers.Count != 0)
			{
				if(createdUsers[createdUsers.Count - 1] != null)
				{
					Destroy(createdUsers[createdUsers.Count - 1]);
				}

				createdUsers.RemoveAt(createdUsers.Count - 1);
			}

			bottomUserPlace--;
		}
	}

	/// <summary>
	/// Resets userPlace to 0 when fewer than 5 users are counted, then reapplies every row's
	/// position and content.
	/// </summary>
	public void UpdateUISizes()
	{
		if(usersCount < 5)
		{
			userPlace = 0;
		}

		foreach(GameObject createdUser in createdUsers)
		{
			UpdateUserUI(createdUser);
		}
	}

	/// <summary>
	/// Fills one row from the active tab's cache. Child 0 is the highlight, 1 the picture, 2 the
	/// place, 3 the name and 4 the score; Flag, Button and InputField are found by name.
	/// </summary>
	private void UpdateUserUI(GameObject createdUser)
	{
		bool redColor = false;
		// "User12".Substring(4) is "12", giving place 11.
		int place = int.Parse(createdUser.name.Substring(4)) - 1;

		Debug.Log("i = " + place);
		Debug.Log("rankedType = " + rankingType);

		if(rankingType == RankingType.GLOBAL)
		{
			// The cache is expected in descending score order; a list whose first score is lower
			// than its last is reversed in place before indexing.
			if(globalCache.Count != 0 && globalCache[0].Score < globalCache[globalCache.Count - 1].Score)
			{
				globalCache.Reverse();
			}

			// The index is relative to the fetched window, so the place must lie between
			// topGlobalCache and the end of globalCache.
			var userRank = globalCache.Count > 0 ? globalCache[place - topGlobalCache] : null;

			// A row is highlighted when its id matches the logged-in user's id or reads -1.
			if(userRank != null && (userRank.FacebookId.ToString() == FacebookManager.Instance.UserId || userRank.FacebookId.ToString() == "-1"))
			{
				redColor = true;
			}

			// Place 3 sits at y = -240.
			createdUser.transform.localPosition = new Vector3(0, -(place) * userHeight, 0);

			if(redColor)
			{
				createdUser.transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				createdUser.transform.GetChild(0).gameObject.SetActive(false);
			}

			var placeText = createdUser.transform.GetChild(2).GetComponent<Text>();

			placeText.text = (place + 1).ToString();

			if(!redColor)
			{
				placeText.color = passiveColor;
			}
			else
			{
				placeText.color = activeColor;
			}
			
			if(userRank != null && userRank.Picture != null && userRank.Picture != string.Empty)
			{
				// The download can finish after DeleteUser has destroyed the row, so the callback
				// checks the row first. The sprite rect assumes a texture of at least 50 by 50
				// pixels.
				StartCoroutine(DownloadPicture(userRank.Picture, tex =>
				{
					if(createdUser != null && tex != null)
					{
						createdUser.transform.GetChild(1).GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
					}
				}));
			}

			var userNameTextComp = createdUser.transform.GetChild(3).GetComponent<Text>();

			if(!redColor)
			{
				userNameTextComp.color = passiveColor;
			}
			else
			{
				userNameTextComp.color = activeColor;
			}

			if(userRank != null)
			{
				userNameTextComp.text = userRank.Name;
				createdUser.transform.FindChild("InputField").GetComponent<InputField>().text = userRank.Name;
			}	
					
			var scoreComponent = createdUser.transform.GetChild(4).GetComponent<Text>();

			if(!redColor)
			{
				scoreComponent.color = passiveColor;
			}
			else
			{
				scoreComponent.color = activeColor;
			}

			if(userRank != null)
			{
				scoreComponent.text = userRank.Score + " m";
			}
			
			Image countryFlag = createdUser.transform.FindChild("Flag").GetComponent<Image>();
			if(userRank != null)
			{
                // Only the global tab falls back to the "us" flag when the country is empty.
                string country = string.IsNullOrEmpty(userRank.Country) ? "us" : userRank.Country;
				countryFlag.sprite = Resources.Load<Sprite>("Flags/" + country);
			}

			// Rows marked isMe show the Button and InputField; nothing here hides them again.
			if(userRank != null && userRank.isMe)
			{
				createdUser.transform.FindChild("Button").active = true;
				createdUser.transform.FindChild("InputField").active = true;
			}
		}
		else if(rankingType == RankingType.MY_COUNTRY)
		{
			if(localsCache.Count != 0 && localsCache[0].Score < localsCache[localsCache.Count - 1].Score)
			{
				localsCache.Reverse();
			}

			Debug.Log("i-topLocalCache = " + (place - topLocalCache) + " localsCache count = " + localsCache.Count);
			// Same window-relative indexing as the global tab, using topLocalCache.
			var userRank = localsCache.Count > 0 ? localsCache[place - topLocalCache] : null;

			if(userRank != null && (userRank.FacebookId.ToString() == FacebookManager.Instance.UserId || userRank.FacebookId.ToString() == "-1"))
			{
				redColor = true;
			}

			createdUser.transform.localPosition = new Vector3(0, -place * userHeight, 0);

			if(redColor)
			{
				createdUser.transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				createdUser.transform.GetChild(0).gameObject.SetActive(false);
			}

			var placeText = createdUser.transform.GetChild(2).GetComponent<Text>();
			placeText.text = (place + 1).ToString();

			if(!redColor)
			{
				placeText.color = passiveColor;
			}
			else
			{
				placeText.color = activeColor;
			}
			
			if(userRank != null)
			{
				if(userRank.Picture != null && userRank.Picture != string.Empty)
				{
					StartCoroutine(DownloadPicture(userRank.Picture, tex =>
					{
						if(createdUser != null && tex != null)
						{
							createdUser.transform.GetChild(1).GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
						}
					}));
				}
			}

			
			var userNameTextComp = createdUser.transform.GetChild(3).GetComponent<Text>();

			if(!redColor)
			{
				userNameTextComp.color = passiveColor;
			}
			else
			{
				userNameTextComp.color = activeColor;
			}

			if(userRank != null)
			{
				userNameTextComp.text = userRank.Name;
				createdUser.transform.FindChild("InputField").GetComponent<InputField>().text = userRank.Name;
			}
			

			var scoreComponent = createdUser.transform.GetChild(4).GetComponent<Text>();

			if(!redColor)
			{
				scoreComponent.color = passiveColor;
			}
			else
			{
				scoreComponent.color = activeColor;
			}

			if(userRank != null)
			{
				scoreComponent.text = userRank.Score + " m";
			}

			Image countryFlag = createdUser.transform.FindChild("Flag").GetComponent<Image>();			
			if(userRank != null)
			{
				countryFlag.sprite = Resources.Load<Sprite>("Flags/" + userRank.Country);
			}

			if(userRank != null && userRank.isMe)
			{
				createdUser.transform.FindChild("Button").active = true;
				createdUser.transform.FindChild("InputField").active = true;
			}
		}
		else if(rankingType == RankingType.FRIENDS)
		{
			// Friends rows index friendsCache by place directly, so the cache must be non-empty
			// and hold at least place + 1 entries.
			if(friendsCache[0].Score < friendsCache[friendsCache.Count - 1].Score)
			{
				friendsCache.Reverse();
			}

			if(friendsCache[place].FacebookId.ToString() == FacebookManager.Instance.UserId || friendsCache[place].FacebookId.ToString() == "-1")
			{
				redColor = true;
			}

			createdUser.transform.localPosition = new Vector3(0, -place * userHeight, 0);

			if(redColor)
			{
				createdUser.transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				createdUser.transform.GetChild(0).gameObject.SetActive(false);
			}

			var placeText = createdUser.transform.GetChild(2).GetComponent<Text>();
			placeText.text = (place + 1).ToString();

			if(!redColor)
			{
				placeText.color = passiveColor;
			}
			else
			{
				placeText.color = activeColor;
			}
			
			if(friendsCache[place].Picture != null && friendsCache[place].Picture != string.Empty)
			{
				StartCoroutine(DownloadPicture(friendsCache[place].Picture, tex =>
				{
					if(createdUser != null && tex != null)
					{
						createdUser.transform.GetChild(1).GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, 50, 50), new Vector2(0.5f, 0.5f));
					}
				}));
			}


			var userNameTextComp = createdUser.transform.GetChild(3).GetComponent<Text>();
			if(!redColor)
			{
				userNameTextComp.color = passiveColor;
			}
			else
			{
				userNameTextComp.color = activeColor;
			}

			userNameTextComp.text = friendsCache[place].Name;
			createdUser.transform.FindChild("InputField").GetComponent<InputField>().text = friendsCache[place].Name;
			
			var scoreComponent = createdUser.transform.GetChild(4).GetComponent<Text>();

			if(!redColor)
			{
				scoreComponent.color = passiveColor;
			}
			else
			{
				scoreComponent.color = activeColor;
			}

			scoreComponent.text = friendsCache[place].Score + " m";


			Image countryFlag = createdUser.transform.FindChild("Flag").GetComponent<Image>();			
			if(friendsCache[place] != null)
			{
				countryFlag.sprite = Resources.Load<Sprite>("Flags/" + friendsCache[place].Country);
			}

			if(friendsCache[place].isMe)
			{
				createdUser.transform.FindChild("Button").active = true;
				createdUser.transform.FindChild("InputField").active = true;
			}
		}
	}

	/// <summary>
	/// OnEnable sets the tab back to FRIENDS, so this value lasts only while the window is
	/// disabled.
	/// </summary>
	void OnDisable()
	{
		rankingType = 0;
		creatingScrollList = false;
	}

	/// <summary>
	/// Ignored while a login is already running. loginProcess blocks scrolling updates and tab
	/// switches until SuccessfulLogin or FailedLogin clears it.
	/// </summary>
	public void Login()
	{
		if(!FacebookManager.Instance.InLoginProgress)
		{
			loginProcess = true;
			FacebookManager.Instance.Login(SuccessfulLogin, FailedLogin);
		}
	}

	void SuccessfulLogin()
	{
		SPlayerPrefs.SetInt("facebook_loggined", 1);
		SPlayerPrefs.Save();

		// The friends fetch starts before loginProcess is cleared, so gettingFriends keeps
		// CheckNewUsers waiting with no gap between the two.
		gettingFriends = true;
		GetFriendsId();
		ActiveLogout();
		loginProcess = false;

		// Starts a build only if none is running, then holds CheckNewUsers until the build clears
		// the flag.
		if(!creatingScrollList)
		{
			creatingScrollList = true;
			StartCoroutine(CreateScrollList());
		}
	}

	/// <summary>
	/// Only clears the flag; the login button stays visible.
	/// </summary>
	void FailedLogin()
	{
		loginProcess = false;
	}

	/// <summary>
	/// Marks a build as running and starts one without checking whether another is already in
	/// progress.
	/// </summary>
	public void Logout()
	{
		if(!FacebookManager.Instance.InLoginProgress)
		{
			FacebookManager.Instance.Logout();
			ActiveLogin();

			creatingScrollList = true;
			StartCoroutine(CreateScrollList());
		}
	}

	/// <summary>
	/// Logs in first when not logged in; otherwise opens the invite dialog. Each branch reports its
	/// own analytics event.
	/// </summary>
	public void InviteFriends()
	{
		if(!FacebookManager.Instance.InLoginProgress)
		{
			if(!FacebookManager.Instance.IsLoggedIn)
			{
				Login();
				AnalyticsTracker.Instance.LoginFacebookClicked(AnalyticsTracker.GamePlaceTypes.RankWindow);
			}
			else
			{
				FacebookManager.Instance.InviteFriends(null, string.Empty);
				AnalyticsTracker.Instance.InviteFriendsClicked(AnalyticsTracker.GamePlaceTypes.RankWindow);
			}
		}
	}

	void ActiveLogout()
	{
		loginButton.SetActive(false);
		logoutButton.SetActive(true);
	}

	void ActiveLogin()
	{
		loginButton.SetActive(true);
		logoutButton.SetActive(false);
	}

	/// <summary>
	/// Each tab switch is refused while a build, friends fetch or login is pending. rankingType is
	/// set before the build starts so it reads the new tab.
	/// </summary>
	public void SetActiveLocal()
	{
		if(!creatingScrollList && !gettingFriends && !loginProcess)
		{
			rankingType = RankingType.MY_COUNTRY;
			ActiveLocal();

			creatingScrollList = true;
			StartCoroutine(CreateScrollList());
		}
	}

	void ActiveLocal()
	{
		localActiveText.SetActive(true);
		localScrollListContent.SetActive(true);

		globalActiveText.SetActive(false);
		friendsActiveText.SetActive(false);
		globalScrollListContent.SetActive(false);
		friendsScrollListContent.SetActive(false);
	}

	public void SetActiveGlobal()
	{
		if(!creatingScrollList && !gettingFriends && !loginProcess)
		{
			rankingType = RankingType.GLOBAL;
			ActiveGlobal();

			creatingScrollList = true;
			StartCoroutine(CreateScrollList());
		}
	}

	void ActiveGlobal()
	{
		globalActiveText.SetActive(true);
		friendsActiveText.SetActive(false);
		globalScrollListContent.SetActive(true);
		friendsScrollListContent.SetActive(false);

		localActiveText.SetActive(false);
		localScrollListContent.SetActive(false);
	}

	public void SetActiveFriends()
	{
		if(!creatingScrollList && !gettingFriends && !loginProcess)
		{
			rankingType = RankingType.FRIENDS;
			ActiveFriends();

			creatingScrollList = true;
			StartCoroutine(CreateScrollList());
		}
	}

	void ActiveFriends()
	{
		globalActiveText.SetActive(false);
		friendsActiveText.SetActive(true);
		globalScrollListContent.SetActive(false);
		friendsScrollListContent.SetActive(true);

		localActiveText.SetActive(false);
		localScrollListContent.SetActive(false);
	}

	/// <summary>
	/// Replaces the id list with the returned friends and appends the user's own id, so the player
	/// is ranked among friends. Either callback clears gettingFriends.
	/// </summary>
	void GetFriendsId()
	{
		FacebookManager.Instance.GetAppFriends(list => 
		{
			friendsIdList = list;
			friendsIdList.Add(long.Parse(FacebookManager.Instance.UserId));
			gettingFriends = false;
		}, () => gettingFriends = false);
	}

	// A failed count adds 0.
	static int CountOf(Task<int> count)
	{
		// Reading Result on a faulted or canceled task throws, so those states are checked first.
		return count.IsFaulted || count.IsCanceled ? 0 : count.Result;
	}

	/// <summary>
	/// The friends count is set at once. The server counts are chained, so the second query starts
	/// only after the first completes, and usersCount keeps its old value until both have finished.
	/// </summary>
	void GetUserCount()
	{
		if(rankingType == RankingType.FRIENDS)
		{
			usersCount = friendsIdList.Count;
		}
		else if(rankingType == RankingType.GLOBAL)
		{
			// Global count is users with a score plus TempUserInfo records with a score and
			// fbLogged false, for example 120 + 30 = 150.
			ParseQuery<ParseUser> query = ParseUser.Query.WhereExists("score");
			query.CountAsync().ContinueWith(t =>
			{
				ParseQuery<ParseObject> innerQuery = ParseObject.GetQuery("TempUserInfo").WhereExists("score")
				                                                .WhereEqualTo("fbLogged", false);
				innerQuery.CountAsync().ContinueWith(t1 =>
				{
					usersCount = CountOf(t) + CountOf(t1);
				});
			});
		}
		else if(rankingType == RankingType.MY_COUNTRY)
		{
			// Same two counts as the global tab, each filtered to the player's saved country.
			ParseQuery<ParseUser> query = ParseUser.Query.WhereExists("score").WhereEqualTo("country", SaveManager.Instance.Country);
			query.CountAsync().ContinueWith(t =>
			{
				ParseQuery<ParseObject> innerQuery = ParseObject.GetQuery("TempUserInfo").WhereExists("score")
				                                                .WhereEqualTo("fbLogged", false)
				                                                .WhereEqualTo("country", SaveManager.Instance.Country);
				innerQuery.CountAsync().ContinueWith(t1 =>
				{
					usersCount = CountOf(t) + CountOf(t1);
				});
			});
		}
	}

	/// <summary>
	/// Works out the player's zero-based place in the active tab. Friends: index of the user's id
	/// in friendsCache, or friendsCache.Count when it is absent.
	/// </summary>
	void GetUserPlace()
	{
		if(rankingType == RankingType.FRIENDS)
		{
			int i = 0;
			for(; i < friendsCache.Count; i++)
			{
				if(friendsCache[i].FacebookId.ToString() == FacebookManager.Instance.UserId)
				{
					break;
				}
			}

			userPlace = i;
		}
		else if(rankingType == RankingType.GLOBAL)
		{
			// Counting scores strictly above the player's best distance gives the zero-based
			// place. Tied players are not counted, so ties share the higher place; counts of 7 and
			// 2 give place 9, shown as "10".
			ParseQuery<ParseUser> query = ParseUser.Query.WhereGreaterThan("score", Logic._bestDistance);
			query.CountAsync().ContinueWith(t =>
			{
				if(t.IsFaulted || t.IsCanceled)
				{
					foreach(var e in t.Exception.InnerExceptions)
					{
						Debug.LogError("GetUserPlace error: " + e.Message);
					}
				}

				ParseQuery<ParseObject> innerQuery = ParseObject.GetQuery("TempUserInfo").WhereGreaterThan("score", Logic._bestDistance).WhereEqualTo("fbLogged", false);
				innerQuery.CountAsync().ContinueWith(t1 =>
				{
					if(t1.IsFaulted || t1.IsCanceled)
					{
						foreach(var e in t1.Exception.InnerExceptions)
						{
							Debug.LogError("SaveParseFB error: " + e.Message);
						}
					}

					int p1 = CountOf(t);
					int p2 = CountOf(t1);
					userPlace = p1 + p2;
					Debug.Log("p1: " + p1 + "  p2: " + p2 + "  userPlace: " + userPlace);
				});
			});
		}
		else if(rankingType == RankingType.MY_COUNTRY)
		{
			// Same strictly-greater count as the global tab, restricted to the player's saved
			// country in both queries.
			ParseQuery<ParseUser> query = ParseUser.Query.WhereGreaterThan("score", Logic._bestDistance).WhereEqualTo("country", SaveManager.Instance.Country);
			query.CountAsync().ContinueWith(t =>
			{
				ParseQuery<ParseObject> innerQuery = ParseObject.GetQuery("TempUserInfo").WhereGreaterThan("score", Logic._bestDistance).WhereEqualTo("fbLogged", false)
				                                                .WhereEqualTo("country", SaveManager.Instance.Country);
				innerQuery.CountAsync().ContinueWith(t1 => { userPlace = CountOf(t) + CountOf(t1); });
			});
		}
	}
}
