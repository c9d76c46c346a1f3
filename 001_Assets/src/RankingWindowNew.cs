/*
 * Drives a leaderboard window with global, local and friends tabs, showing one page of UserRank
 * rows in four UserObject items plus a separate row for the player. Tab clicks and GoToMe restart
 * the LoadUsers coroutine, which first counts the player's position and the tab's total on Parse
 * and then asks LeaderBoardManager for a page. Paging and GoToTop call the manager directly with
 * the stored position, count and page. Every manager callback only stores _ranks and _page and
 * raises _update, and Update renders them through UpdateWindow, which also ends the load. isLoad
 * lets one load run at a time, and Facebook login fills friendsIdList and queues a switch to the
 * friends tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine.UI;
using System;

public class RankingWindowNew : MonoBehaviour
{
	/// <summary>
	/// Size of _items; UpdateWindow writes row i of _ranks into _items[i], so any row past this
	/// count fails inside the per-row catch.
	/// </summary>
	private const int NUMBER_OF_ITEMS = 4;

	public UserObject selfUserItem;	
	public Transform globalsActiveText;
	public Transform friendsActiveText;
	public Transform localsActiveText;
	public Transform arrowLeft;
	public Transform arrowRight;		
	public Transform itemsHolder;
	public Text[] whenNotLoggedFriends;
	public UserObject[] _items = new UserObject[NUMBER_OF_ITEMS];
	public FacebookManager FBManager;
	public GameObject loading;	
	private LeaderBoardManager _leaderBoardManager;	
	/// <summary>
	/// Number of other players at or above the player's score on the current tab, or -1 while
	/// LoadUsers waits for it.
	/// </summary>
	private int _myPos;
	/// <summary>
	/// Total players on the current tab, or -1 while pending; a row whose rank is below it shows
	/// the right arrow.
	/// </summary>
	private int _count;
	private List<UserRank> _ranks;
	/// <summary>
	/// Raised by the leaderboard callbacks; Update sees it and calls UpdateWindow, which clears it.
	/// </summary>
	private bool _update;
	/// <summary>
	/// Busy flag, set when a load starts and cleared by UpdateWindow or OnDisable; the tab, paging,
	/// login and logout actions ignore calls while it is set.
	/// </summary>
	private bool isLoad;	
	/// <summary>
	/// Page index last returned by the manager; paging asks for this value plus or minus one.
	/// </summary>
	private int _page = -1;
	private TabState tabState;
	/// <summary>
	/// True from a successful login until GetAppFriends answers, and Login and Logout do nothing
	/// meanwhile.
	/// </summary>
	private bool gettingFriends;
	/// <summary>
	/// Static, so it is shared by all instances; it stays set from Login until the success or
	/// failure callback clears it.
	/// </summary>
	public static bool loginProcess;	
	/// <summary>
	/// Facebook ids of app friends; while it is empty, the friends tab gets position and count 0
	/// without querying.
	/// </summary>
	private List<long> friendsIdList = new List<long>();
	/// <summary>
	/// Actions posted from callbacks. It is locked because both Update and the callbacks touch it.
	/// </summary>
	private Queue<Action> queue = new Queue<Action>();	
	public Sprite defaultAvatar;
	public GameObject loginButton;
	public GameObject logoutButton;	
	/// <summary>
	/// Registers the friends-update callback with plain assignment, replacing any earlier handler
	/// on the manager, then opens the global tab.
	/// </summary>
	void Start()
	{
		_leaderBoardManager = LeaderBoardManager.Instance;		
		_leaderBoardManager.whenUpdatedWithFB = WhenIamUpdatedWithFB;		
		OnGlobalTabClick();
	}


	/// <summary>
	/// Unity calls OnEnable before Start on the first activation, so _leaderBoardManager is still
	/// null then and only the buttons are set. If the tab is already global, OnGlobalTabClick
	/// returns early and only GoToTop's request runs. Otherwise LoadUsers starts and GoToTop still
	/// sends its own top request, because OnGlobalTabClick does not set isLoad.
	/// </summary>
	void OnEnable()
	{				
		if(FacebookManager.Instance != null){
			if(FacebookManager.Instance.IsLoggedIn)
				ActiveLogout();
			else
				ActiveLogin();
		}
		if (_leaderBoardManager != null)
		{
			OnGlobalTabClick();
			GoToTop();
		}
	}

	void OnDisable()
	{
		// Closing the window stops a running LoadUsers, which would have cleared isLoad.
		isLoad = false;
	}
	
	/// <summary>
	/// Reloads the first page of the current tab without recounting position or total. The friends
	/// branch passes position 0 and page 0 to GetFriendsUsers.
	/// </summary>
	public void GoToTop()
	{
		if (!isLoad)
		{
			isLoad = true;
			HideUsers();
			loading.SetActive(true);
			if (tabState == TabState.GLOBAL)
			{
				_leaderBoardManager.GoToGlobalTop((List<UserRank> ranks, int page) =>
				                                  {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
			else if (tabState == TabState.LOCAL)
			{
				_leaderBoardManager.GoToLocalTop((List<UserRank> ranks, int page) =>
				                                 {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
			else if (tabState == TabState.FRIENDS)
			{
				_leaderBoardManager.GetFriendsUsers(0, friendsIdList, 0, false, (ranks, page) =>
				                                    {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
		}
	}
	
	/// <summary>
	/// Restarts LoadUsers with me true, so both counts are redone before that flag reaches the
	/// manager's page request.
	/// </summary>
	public void GoToMe()
	{		
		if (!isLoad)
		{
			isLoad = true;
			HideUsers();
			loading.SetActive(true);
			StopCoroutine("LoadUsers");
			StartCoroutine("LoadUsers", true);
		}				
	}
	
	/// <summary>
	/// Asks for the page after _page, using the position and count kept from the last LoadUsers
	/// run.
	/// </summary>
	public void NextPage()
	{
		if (!isLoad)
		{
			loading.SetActive(true);				
			if (tabState == TabState.GLOBAL)
			{
				isLoad = true;
				HideUsers();
				_leaderBoardManager.GetGlobalUsers(_myPos, _count, _page + 1, false, (ranks, page) =>
				                            {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
			else if (tabState == TabState.LOCAL)
			{
				isLoad = true;
				HideUsers();
				_leaderBoardManager.GetLocalUsers(_myPos, _count, _page + 1, false, (ranks, page) =>
				                            {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}				
			else if (tabState == TabState.FRIENDS)
			{
				isLoad = true;
				HideUsers();
				_leaderBoardManager.GetFriendsUsers(_myPos, friendsIdList, _page + 1, false, (ranks, page) =>
				                            {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
		}
	}
	
	/// <summary>
	/// Mirror of NextPage for _page - 1; with _page at 3 it asks for page 2.
	/// </summary>
	public void PreviousPage()
	{
		if (!isLoad)
		{
			loading.SetActive(true);				
			if (tabState == TabState.GLOBAL)
			{
				isLoad = true;
				HideUsers();
				_leaderBoardManager.GetGlobalUsers(_myPos, _count, _page - 1, false, (ranks, page) =>
				                            {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
			else if (tabState == TabState.LOCAL)
			{
				isLoad = true;
				HideUsers();
				_leaderBoardManager.GetLocalUsers(_myPos, _count, _page - 1, false, (ranks, page) =>
				                            {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}				
			else if (tabState == TabState.FRIENDS)
			{
				isLoad = true;
				HideUsers();
				_leaderBoardManager.GetFriendsUsers(_myPos, friendsIdList, _page - 1, false, (ranks, page) =>
				                            {
					_ranks = ranks;
					_page = page;
					_update = true;
				});
			}
		}
	}
	
	/// <summary>
	/// Resets every row to the default avatar with its Mask on and hides the player's row and both
	/// arrows. Names and numbers keep their old text until UpdateWindow overwrites them.
	/// </summary>
	private void HideUsers()
	{			
		for (int i = 0; i < _items.Length; i++)
		{
			_items[i].Image = defaultAvatar;
			_items[i].GetComponent<Mask>().enabled = true;
		}		
		selfUserItem.gameObject.SetActive(false);		
		arrowLeft.gameObject.SetActive(false);
		arrowRight.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Without a Facebook login the notices are shown, but the tab still switches and loads, and
	/// that load yields position and count 0.
	/// </summary>
	public void OnFriendsTabClick()
	{		
		Debug.Log("on friends START");
		if (!isLoad)
		{
			if(!FBManager.IsLoggedIn){

				foreach (Text text in whenNotLoggedFriends) {
					text.gameObject.SetActive(true);
				}

			}

			// Clicking the active tab only refreshes the notices and starts no reload.
			if (tabState == TabState.FRIENDS) return;
			HideUsers();
			loading.SetActive(true);
			SetFriendsActive();
			StopCoroutine("LoadUsers");
			StartCoroutine("LoadUsers", true);
		}
		Debug.Log("on friends END");
	}		
	
	private void SetFriendsActive()
	{
		tabState = TabState.FRIENDS;
		globalsActiveText.gameObject.SetActive(false);
		friendsActiveText.gameObject.SetActive(true);
		localsActiveText.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns early when the tab is already global, so callers that need a forced reload first set
	/// tabState to another value.
	/// </summary>
	public void OnGlobalTabClick()
	{		
		if (!isLoad)
        {
            if (tabState == TabState.GLOBAL) return;
			HideUsers();
			foreach (Text text in whenNotLoggedFriends) {
				text.gameObject.SetActive(false);
			}
			loading.SetActive(true);
			SetGlobalActive();
			StopCoroutine("LoadUsers");
			StartCoroutine("LoadUsers", false);
		}
	}		
	
	private void SetGlobalActive()
	{
		tabState = TabState.GLOBAL;
		globalsActiveText.gameObject.SetActive(true);
		friendsActiveText.gameObject.SetActive(false);
		localsActiveText.gameObject.SetActive(false);
	}
	
	public void OnLocalTabClick()
	{
		if (!isLoad)
        {
            if (tabState == TabState.LOCAL) return;
			HideUsers();
			foreach (Text text in whenNotLoggedFriends) {
				text.gameObject.SetActive(false);
			}
			loading.SetActive(true);
			SetLocalActive();
			StopCoroutine("LoadUsers");
			StartCoroutine("LoadUsers", false);
		}
	}		
	
	private void SetLocalActive()
	{
		tabState = TabState.LOCAL;
		globalsActiveText.gameObject.SetActive(false);
		friendsActiveText.gameObject.SetActive(false);
		localsActiveText.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Started by name so that StopCoroutine("LoadUsers") can cancel an earlier run. It starts the
	/// position and total queries for the current tab, waits for both, then requests page 0.
	/// </summary>
	IEnumerator LoadUsers(bool me = false)
	{
		Debug.Log("LoadUsers start");
		// -1 marks each value as pending. Each callback writes a result, or 0 on failure, and the
		// two while loops yield one frame at a time until both are set.
		_myPos = -1;
		_count = -1;
		if (tabState == TabState.GLOBAL)
		{				
			GetMyGlobalPosition();
			GetGlobalUsersCount();
		}
		else if (tabState == TabState.LOCAL)
		{					
			GetMyLocalPosition();
			GetLocalUsersCount();
		}
		else if (tabState == TabState.FRIENDS)
		{					
			GetMyFriendsPosition();
			GetFriendsUsersCount();
		}					
		while (_myPos < 0) yield return null;
		while (_count < 0) yield return null;			
		_leaderBoardManager.ClearTabs();
		if (tabState == TabState.GLOBAL)
		{
			_leaderBoardManager.GetGlobalUsers(_myPos, _count, 0, me, (ranks, page) =>
			{
				_ranks = ranks;
				_page = page;
				_update = true;
			});
		}
		else if (tabState == TabState.LOCAL)
		{
			_leaderBoardManager.GetLocalUsers(_myPos, _count, 0, me, (ranks, page) =>
			                                  {
				_ranks = ranks;
				_page = page;
				_update = true;
			});
		}
		else if (tabState == TabState.FRIENDS)
		{
			Debug.Log("calling GetFriendsUsers");
			_leaderBoardManager.GetFriendsUsers(_myPos, friendsIdList, 0, me, (ranks, page) =>
			                             {
				_ranks = ranks;
				_page = page;
				_update = true;
			});
		}
	}
	
	/// <summary>
	/// Renders a finished load first, then runs at most one queued action per frame.
	/// </summary>
	private void Update()
	{
		if (_update)
		{
			UpdateWindow();				
		}
		
		lock (queue)
		{
			if (queue.Count > 0)
			{
				queue.Dequeue().Invoke();
			}
		}
	}
	
	/// <summary>
	/// A rank of 0 or less shows N/A. Turning the Mask off undoes what HideUsers set.
	/// </summary>
	private void ShowUserRankInItem(UserRank userRank, UserObject item)
	{
		item.IsMe = userRank.isMe;
		item.Name = userRank.Name;
		item.Place = (userRank.Rank > 0 ? userRank.Rank.ToString() : "N/A");
		item.Meters = userRank.Score.ToString();
		item.Country = userRank.Country;
		item.Image = userRank.Image;
		item.GetComponent<Mask>().enabled = false;				
	}
	
	/// <summary>
	/// Runs once per finished load. An empty page makes _ranks[0] throw into the outer catch, and
	/// the three lines after it still reset the flags, so the window leaves its loading state.
	/// </summary>
	private void UpdateWindow()
	{
		try
		{			
			Debug.Log("update window: " + _ranks.Count +"  _count: " + _count);
			// Shown when the page does not start at rank 1, e.g. a first rank of 5.
			arrowLeft.gameObject.SetActive(_ranks[0].Rank > 1);

			bool showSelfItem = false;
			for (int i = 0; i < _ranks.Count; i++)
			{
				// Per-row guard: a failure on one row, such as an index past the last item, is
				// logged and the remaining rows still render.
				try
				{
					if(_ranks[i].isMe){
						showSelfItem = true;
					}
					// Set for every row, so the last row decides. With _count 10, a last rank of 9
					// shows the arrow and 10 hides it.
					arrowRight.gameObject.SetActive(_ranks[i].Rank < _count);

					ShowUserRankInItem(_ranks[i], _items[i]);
				}
				catch (Exception ex)
				{
					Debug.LogError("i: " + i + "  " + ex.Message);
				}
			}
			// The own row is shown only when the player is not on the current page. Its rank is
			// 1 + _myPos, the number of other players scoring at least as much; 3 such players
			// gives 4.
			if (ParseUser.CurrentUser != null && !showSelfItem)
			{
				selfUserItem.gameObject.SetActive(true);
				// The row data comes from RetrieveUserRankData for the current Parse user; rank
				// and avatar are then set from _myPos and SaveManager.UserAvatar.
				UserRank ur = _leaderBoardManager.RetrieveUserRankData(ParseUser.CurrentUser);
				ur.Rank = _myPos + 1;
				ur.Image = SaveManager.UserAvatar;
				ShowUserRankInItem(ur, selfUserItem);
			}
		}
		catch (Exception ex)
		{					
			Debug.LogError("Error in UpdateWindow, items count:  " + _items.Length +"  ranks count: " + _ranks.Count + "  " + ex.Message);
		}
		
		_update = false;
		isLoad = false;
		loading.SetActive(false);
	}
	
	/// <summary>
	/// Counts players whose fbLogged is not true and whose score is at least the saved best. The
	/// player's own username is excluded: the Parse user's, or the temp username when no one is
	/// logged in. Tied players count as ahead.
	/// </summary>
	private void GetMyGlobalPosition()
	{
		string name = string.Empty;
		if (ParseUser.CurrentUser != null)
		{
			name = ParseUser.CurrentUser.Username;
		}else
		{
			name = SaveManager.Instance.TempUsername;
		}
		ParseUser.Query
			.WhereNotEqualTo("fbLogged", true)
			.WhereGreaterThanOrEqualTo("score", SaveManager.Instance.Score)
			.WhereNotEqualTo("username", name)
			.CountAsync().ContinueWith(t =>
		                           {
			// Writing 0 instead of leaving -1 lets the wait in LoadUsers end after a failed query.
			if (t.IsCanceled || t.IsFaulted)
			{
				_myPos = 0;
				Debug.LogError("Error in GetMyPosition");
			}
			else
			{
				_myPos = t.Result;
			}
		});
	}
	
	/// <summary>
	/// Counts all users, without the fbLogged filter that the position query applies.
	/// </summary>
	private void GetGlobalUsersCount()
	{
		ParseUser.Query
			.CountAsync().ContinueWith(t =>
		                           {
			if (t.IsCanceled || t.IsFaulted)
			{
				_count = 0;
				Debug.LogError("Error in GetMyPosition");
			}
			else
			{
				_count = t.Result;
			}
		});
	}
	
	private void GetMyFriendsPosition()
	{
		Debug.Log("get my friends position START");
		// Builds one query per friend id, each matching that id, a score at least the player's and
		// a username other than the current Parse user's, which must therefore exist. It then
		// counts the matches of all of them joined with Or.
		if (FBManager.IsLoggedIn && friendsIdList.Count > 0)
		{						
			ParseQuery<ParseUser> query = null;
			foreach (var friendId in friendsIdList)
			{
				var innerQuery = ParseUser.Query.WhereEqualTo("facebookId", friendId).WhereGreaterThanOrEqualTo("score", SaveManager.Instance.Score).WhereNotEqualTo("username", ParseUser.CurrentUser.Username); ;
				// The first inner query seeds the chain and each later one is Or-ed onto it, so
				// three friends give one query matching any of the three ids.
				query = query == null ? innerQuery : query.Or(new ParseQuery<ParseUser>[] { innerQuery });
			}
			query.CountAsync().ContinueWith(t =>
			                                {
				if (t.IsCanceled || t.IsFaulted)
				{
					_myPos = 0;
					Debug.LogError("Error in GetMyPosition");
				}
				else
				{
					_myPos = t.Result;
				}
			});
		}
		else
		{
			// Without a Facebook login or friends, position and count are both 0, so the wait
			// finishes at once.
			_myPos = 0;
		}
		Debug.Log("get my friends position END");
	}
	
	private void GetFriendsUsersCount()
	{
		Debug.Log("get friends users count START");
		// Counts users whose facebookId is in friendsIdList through the same Or chain; it is 0
		// when not logged in or friendless.
		if (FBManager.IsLoggedIn && friendsIdList.Count > 0)
		{
			ParseQuery<ParseUser> query = null;
			foreach (var friendId in friendsIdList)
			{
				var innerQuery = ParseUser.Query.WhereEqualTo("facebookId", friendId);
				query = query == null ? innerQuery : query.Or(new ParseQuery<ParseUser>[] { innerQuery });
			}
			query.CountAsync().ContinueWith(t =>
			                                {
				if (t.IsCanceled || t.IsFaulted)
				{
					_count = 0;
					Debug.LogError("Error in GetMyPosition");
				}
				else
				{
					_count = t.Result;
				}
			});
		}
		else
		{
			_count = 0;
		}
		Debug.Log("get friends users count END");
	}
	
	private void GetMyLocalPosition()
	{
		// Like the global position but limited to the saved country, and it excludes SaveManager's
		// temp username instead of the Parse user's.
		ParseUser.Query
			.WhereNotEqualTo("fbLogged", true)
			.WhereEqualTo("country", SaveManager.Instance.Country)
			.WhereGreaterThanOrEqualTo("score", SaveManager.Instance.Score)
			.WhereNotEqualTo("username", SaveManager.Instance.TempUsername)
			.CountAsync().ContinueWith(t =>
		                           {
			if (t.IsCanceled || t.IsFaulted)
			{
				_myPos = 0;
				Debug.LogError("Error in GetMyPosition");
			}
			else
			{
				_myPos = t.Result;
			}
		});
	}
	
	private void GetLocalUsersCount()
	{
		// Counts all users in the saved country.
		ParseUser.Query
			.WhereEqualTo("country", SaveManager.Instance.Country)
			.CountAsync().ContinueWith(t =>
		                           {
			if (t.IsCanceled || t.IsFaulted)
			{
				_count = 0;
				Debug.LogError("Error in GetMyPosition");
			}
			else
			{
				_count = t.Result;
			}
		});
	}
	
	public void Login()
	{
		// loginProcess stays set until one of the two callbacks passed to FBManager.Login clears
		// it.
		if (!isLoad && !gettingFriends && !loginProcess)
        {
            loginProcess = true;            
            FBManager.Login(SuccessfulLogin, FailedLogin);
            AnalyticsTracker.Instance.LoginFacebookClicked(AnalyticsTracker.GamePlaceTypes.RankWindow);
        }
	}
	
	private void SuccessfulLogin()
	{
		SPlayerPrefs.SetInt("facebook_loggined", 1);
		SPlayerPrefs.Save();
		foreach (Text text in whenNotLoggedFriends) 
		{
			text.gameObject.SetActive(false);
		}
		// Raised before GetFriendsId, so Login and Logout stay blocked until the friend list
		// answers.
		gettingFriends = true;
		GetFriendsId();
		ActiveLogout();
        loginProcess = false;
	}

    private void FailedLogin()
    {
        Debug.Log("login failed");
        loginProcess = false;
    }
	
	public void Logout()
	{
		// friendsIdList is left unchanged by a logout.
		if (!isLoad && !gettingFriends && !loginProcess)
		{
			FBManager.Logout();
			ActiveLogin();
			foreach (Text text in whenNotLoggedFriends) 
			{
				text.gameObject.SetActive(false);
			}

		}			
	}
	
	private void ActiveLogout()
	{		
		Debug.Log("Active Logout start");
		loginButton.SetActive(false);
		logoutButton.SetActive(true);
	}
	
	private void ActiveLogin()
	{		
		Debug.Log("Active Login start");
		loginButton.SetActive(true);
		logoutButton.SetActive(false);
	}
	
	/// <summary>
	/// Posted to the queue so the switch runs in Update. tabState is set to friends first so that
	/// OnGlobalTabClick passes its already-global check and reloads.
	/// </summary>
	public void WhenIamUpdatedWithFB()
	{
		lock (queue)
		{
			queue.Enqueue(() =>
			{				
				tabState = TabState.FRIENDS;
				OnGlobalTabClick();
			});
		}
	}
	
	private void GetFriendsId()
	{
		// A null list keeps the previous ids. The failure callback only clears gettingFriends and
		// queues nothing.
		FBManager.GetAppFriends((List<long> list) =>
		{
			if (list != null)
			{
				friendsIdList = list;
			}
			Debug.Log("got friends list");
			gettingFriends = false;
			// Set to global so the queued OnFriendsTabClick passes its already-on-friends check
			// and loads.
			tabState = TabState.GLOBAL;
			lock (queue)
			{
				queue.Enqueue(() => OnFriendsTabClick());
			}
			
		}, () => gettingFriends = false);
	}
}
