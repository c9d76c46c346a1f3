/*
 * Keeps leaderboard data for a Unity game against the Parse user backend. It fetches score-ordered
 * windows of up to 80 users for a global tab, a same-country tab and a Facebook-friends tab,
 * numbers them with consecutive ranks, and caches each tab's list so that pages of four rows can
 * be served without a new query. Parse task continuations may run off Unity's main thread, so
 * their results reach Unity code through shared state that Update polls each frame: a locked
 * action queue, a locked list of pending callbacks, and the downloadPic, _getMe and _loggedOut
 * flags. After a fetch fills a cache, Update starts one avatar download per row. When the count of
 * finished downloads reaches the cache size, the stored lastAction re-enters the public Get
 * method, which now finds the requested page in the cache and hands it to the caller. The class
 * also keeps the best score in local storage, pushes higher scores to the Parse user, and switches
 * the Parse account when the Facebook login state changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine.UI;

/// <summary>
/// Single scene component reached through Instance, which is assigned in Awake; other scripts must
/// not read Instance before this object has woken.
/// </summary>
public class LeaderBoardManager : MonoBehaviour {

	/// <summary>
	/// Result status handed to rank callbacks together with the list; on Fail the list handed over
	/// is the empty one created before the query.
	/// </summary>
	public enum ResponseCode : int
	{
		Success,
		Fail,
	}

	private const int kParseQuerySize = 200;
	private readonly TimeSpan kPushRankInterval = new TimeSpan(0,15,0);

	private static string appKey = "YOUR_PARSE_APPLICATION_ID";
	private static string javaKey = "YOUR_PARSE_CLIENT_KEY";

	/// <summary>
	/// Indices of the player inside fetched global and local results, with -1 meaning not found.
	/// </summary>
	private int _myGlobalIndex = -1;
	private int _myLocalIndex = -1;

	private List<UserRank> _friendsCache = new List<UserRank>();
	private List<UserRank> _globalsCache = new List<UserRank>();
	private List<UserRank> _globalUsersCache = new List<UserRank> ();
	private List<UserRank> _localUsersCache = new List<UserRank> ();
	private List<UserRank> _friendsUsersCache = new List<UserRank> ();
	private int _myGlobalRankPos = -1;
	private int _myLocalRankPos = -1;
	/// <summary>
	/// Index of the player's row (or, for friends with showMe, of the requested start rank) inside
	/// each tab cache; dividing by four gives the page that showMe requests return from the cache.
	/// </summary>
	private int _myPoseInGlobalCache = -1;
	private int _myPoseInLocalCache = -1;
	private int _myPoseInFriendsCache = -1;

	/// <summary>
	/// Pairs of callback and its (list, code) result, added under lock by AddToGetResults from task
	/// continuations and drained on the main thread by ProcessGetResults, so rank callbacks run
	/// inside Update.
	/// </summary>
	private readonly List<KeyValuePair<Action<List<UserRank>, ResponseCode>, KeyValuePair<List<UserRank>, ResponseCode>>> _getResults = new List<KeyValuePair<Action<List<UserRank>, ResponseCode>, KeyValuePair<List<UserRank>, ResponseCode>>>();
	
	/// <summary>
	/// Textures keyed by avatar URL, so an avatar downloaded once is reused across tabs and
	/// refetches; an entry holding a null texture is dropped and downloaded again.
	/// </summary>
	private Dictionary<string, Texture2D> avatarsCache = new Dictionary<string, Texture2D> ();

	/// <summary>
	/// Progress indicators: the loading texts are set to "0" when a global query starts and to "1"
	/// plus the elapsed milliseconds when it returns; the pic texts do the same for an avatar
	/// batch.
	/// </summary>
	public UnityEngine.UI.Text loadingProgress;
	public UnityEngine.UI.Text loadingTimer;
	public UnityEngine.UI.Text timePicProgress;
	public UnityEngine.UI.Text timePicInterval;

	/// <summary>
	/// Start time of the last global query; the elapsed time is measured in its continuation.
	/// </summary>
	private DateTime time;
	/// <summary>
	/// Start time of the current avatar batch, set in Update and read when the last download of the
	/// batch finishes.
	/// </summary>
	private DateTime timePic;

	/// <summary>
	/// Raised by ProcessParseUserLogin after the player's rank row is read from the Parse user.
	/// </summary>
	public EventHandler FacebookMeLogin;
	/// <summary>
	/// Invoked after account data is saved with Facebook info and at the end of the logout handler;
	/// it is called without a null test, so it must be assigned before the login state can change.
	/// </summary>
	public Action whenUpdatedWithFB;
	/// <summary>
	/// Actions enqueued under lock by task continuations; Update dequeues and runs at most one per
	/// frame, so a burst of work is spread over several frames.
	/// </summary>
	Queue<Action> queue = new Queue<Action>();

	/// <summary>
	/// Written inside task continuations and read on the main thread, hence volatile.
	/// </summary>
	private volatile ParseUser _parseUser;
	/// <summary>
	/// Highest score waiting to be stored and pushed to Parse; -1 means nothing is pending.
	/// </summary>
	private int _rankToPush = -1;
	/// <summary>
	/// Set when _rankToPush should also be written to local storage on the next ProcessPushingRank.
	/// </summary>
	private bool _isLocalSave = false;
	/// <summary>
	/// Set by the Facebook login continuation; Update clears it and requests the Facebook profile
	/// from the main thread.
	/// </summary>
	private bool _getMe = false;

	/// <summary>
	/// First and last rank numbers in the cached global window, used to decide whether a requested
	/// start rank can be served from the cache.
	/// </summary>
	private int firstGlobalRank;
	private int lastGlobalRank;
	/// <summary>
	/// Largest total count passed to GetGlobalUsers so far.
	/// </summary>
	private int maxGlobalRank = 0;
	private int maxLocalRank = 0;
	private int firstLocalRank;
	private int lastLocalRank;

	/// <summary>
	/// First and last rank numbers in the cached friends window, with the same role as the global
	/// pair.
	/// </summary>
	private int firstFriendsRank;
	private int lastFriendsRank;


	readonly private object[][] _testRanks = {
		new object[] {"https://avatars.example/test/user1.jpg", "user 1", 10, 212501825484548L, "user1@mail.com", "user1", "user1_22", new DateTime( 2014, 10, 20 ) },
		new object[] {"https://avatars.example/test/user2.jpg", "user 2", 22, 117282621789322L, "user2@mail.com", "user2", "user2_22", new DateTime( 2014, 10, 21 ) },
		new object[] {"https://avatars.example/test/user3.jpg", "user 3", 22, 106038152913847L, "user3@mail.com", "user3", "user3_22", new DateTime( 2014, 10, 23 ) },
		new object[] {"https://avatars.example/test/user4.jpg", "user 4", 37, 10201584453715617L, "user4@mail.com", "user4", "user4_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user5.jpg", "user 5", 5, 179715138734561L, "user5@mail.com", "user5", "user5_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user6.jpg", "user 6", 6, 172313719610889L, "user6@mail.com", "user6", "user6_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user7.jpg", "user 7", 88, 100481029982047L, "user7@mail.com", "user7", "user7_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user8.jpg", "user 8", 92, 104089922990367L, "user8@mail.com", "user8", "user8_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user9.jpg", "user 9", 103, 10152256098517619L, "user9@mail.com", "user9", "user9_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user10.jpg", "user 10", 75, 1383359913543L, "user10@mail.com", "user10", "user10_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user11.jpg", "user 11", 53, 1383359913543L, "user11@mail.com", "user11", "user11_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user12.jpg", "user 12", 44, 118503584896265L, "user12@mail.com", "user12", "user12_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user13.jpg", "user 13", 99, 100198956663817L, "user13@mail.com", "user13", "user13_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user14.jpg", "user 14", 65, 2999049914747L, "user14@mail.com", "user14", "user14_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user15.jpg", "user 15", 51, 3719723350236L, "user15@mail.com", "user15", "user15_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user16.jpg", "user 16", 51, 105914959553324L, "user16@mail.com", "user16", "user16_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user17.jpg", "user 17", 43, 10151627736434040L, "user17@mail.com", "user17", "user17_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user18.jpg", "user 18", 58, 100571706703153L, "user18@mail.com", "user18", "user18_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user19.jpg", "user 19", 62, 496841587048059L, "user19@mail.com", "user19", "user19_22", new DateTime( 2014, 10, 31 ) },
		new object[] {"https://avatars.example/test/user20.jpg", "user 20", 76, 474283612642379L, "user20@mail.com", "user20", "user20_22", new DateTime( 2014, 10, 31 ) },
	};


	long[] _testFriendsId = new long[]{ 
		212501825484548L,
		117282621789322L,
		106038152913847L,
		10201584453715617L,
		179715138734561L,
		172313719610889L,
		100481029982047L,
		104089922990367L,
		10152256098517619L,
		1383359913543L,
		1383359913543L,
		118503584896265L,
		100198956663817L,
		2999049914747L,
		3719723350236L,
		105914959553324L,
		10151627736434040L,
		100571706703153L,
		496841587048059L,
		474283612642379L
	};
	
	/// <summary>
	/// Set when a push begins and restored to its previous value if the asynchronous save faults.
	/// </summary>
	private DateTime _lastPushRankTime;

	private int _globalsCacheOffset;
	private int _globalsCacheSize;
	/// <summary>
	/// The player's own row; created in Start from the stored score and read by GetStorageScore as
	/// its fallback, so Start must run before any score lookup.
	/// </summary>
	private UserRank _myRank;

	public static LeaderBoardManager Instance { get; private set; }

	/// <summary>
	/// Tab whose cache was filled last; it selects which list Update downloads avatars for and
	/// which count DownloadPicture compares imgDone against.
	/// </summary>
	private TabState tabState;

	/// <summary>
	/// Set by fetch continuations; Update clears it after starting the avatar downloads.
	/// </summary>
	bool downloadPic;
	/// <summary>
	/// Deferred re-entry into the public Get method, run once every avatar of the current batch has
	/// finished.
	/// </summary>
	Action lastAction;
	/// <summary>
	/// Number of avatar coroutines of the current batch that have finished, successful or not.
	/// </summary>
	int imgDone;
	/// <summary>
	/// Largest friends list size passed to GetFriendsUsers so far.
	/// </summary>
	int maxFriendsRank;

	/// <summary>
	/// Runs each frame on the main thread. It first runs one queued action, then delivers pending
	/// rank callbacks, then starts avatar downloads, requests the Facebook profile, and runs the
	/// logout handler, all of which need the main thread.
	/// </summary>
	void Update()
	{
		lock (queue)
		{
			if (queue.Count > 0)
			{
				// Only one queued action runs per frame; any others wait for later frames.
				queue.Dequeue()();
			}
		}
		ProcessGetResults();
		// Continuations only set this flag because coroutines must be started from the main
		// thread.
		if (downloadPic)
		{
			timePicProgress.text = "0";
			timePic = DateTime.Now;
			if (tabState == TabState.GLOBAL)
			{
				// The counter is reset before the batch starts so that DownloadPicture's equality
				// test counts only this batch.
				imgDone = 0;
				foreach (UserRank ur in _globalUsersCache)
				{
					StartCoroutine(DownloadPicture(ur));
				}
				downloadPic = false;
			}
			else if (tabState == TabState.LOCAL)
			{
				imgDone = 0;
				foreach (UserRank ur in _localUsersCache)
				{
					StartCoroutine(DownloadPicture(ur));
				}
				downloadPic = false;
			}
			else if (tabState == TabState.FRIENDS)
			{
				imgDone = 0;
				foreach (UserRank ur in _friendsUsersCache)
				{
					StartCoroutine(DownloadPicture(ur));
				}
				downloadPic = false;
			}
		}
		if (_getMe)
		{
			_getMe = false;
			// The profile result goes to UpdateUserWithFacebookInfo, which writes it onto the
			// Parse user.
			FacebookManager.Instance.GetMe(UpdateUserWithFacebookInfo);
		}
		if (_loggedOut)
		{
			_loggedOut = false;
			// The handler is a coroutine so that it can wait on Parse tasks while staying on the
			// main thread.
			StartCoroutine(LoggedOutHandler());
		}
	}

	bool _loggedOut = false;

	/// <summary>
	/// Logs out of Parse and logs back in as the device's temporary user, whose username is also
	/// used as its password. If that record's score is below the local score, the score is raised
	/// and fbLogged is set and saved. Either way the three tab caches and the player's avatar are
	/// cleared and whenUpdatedWithFB is called, except when the login or the save fails, in which
	/// case only the errors are logged.
	/// </summary>
	IEnumerator LoggedOutHandler()
	{
		print("Before Pars Logout, name: " + _parseUser["name"]);
		ParseUser.LogOut();
		print("After Pars Logout, name: " + _parseUser["name"]);
		var t = ParseUser.LogInAsync(SaveManager.Instance.TempUsername,
			SaveManager.Instance.TempUsername);

		// Yielding once per frame polls the task without blocking, and the code after the loop
		// continues on the main thread.
		while (!t.IsCompleted)
		{
			yield return null;
		}
		if (t.IsFaulted || t.IsCanceled)
		{
			foreach (var e in t.Exception.InnerExceptions)
			{
				Debug.LogError(e.Message);
			}
		}
		else
		{
			print("logged in with temp user");
			_parseUser = ParseUser.CurrentUser;
			try
			{
				// Any exception while reading or converting the stored score is logged and leaves
				// the record unchanged.
				if (System.Convert.ToInt32(_parseUser["score"]) < SaveManager.Instance.Score)
				{
					_parseUser["score"] = SaveManager.Instance.Score;
					// Global and local queries made while Facebook is logged in skip records whose
					// fbLogged is true.
					_parseUser["fbLogged"] = true;
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
			}
			// IsDirty is true only if the score was raised above; both branches end with the same
			// cache reset.
			if (_parseUser.IsDirty)
			{
				var t1 = _parseUser.SaveAsync();
				while (!t1.IsCompleted)
				{
					yield return null;
				}
				if (t1.IsFaulted || t1.IsCanceled)
				{
					foreach (var e in t1.Exception.InnerExceptions)
					{
						Debug.LogError(e.Message);
					}
				}
				else
				{
					print("temp user has been updated");
					_globalUsersCache.Clear();
					_localUsersCache.Clear();
					_friendsUsersCache.Clear();
					SaveManager.UserAvatar = null;
					whenUpdatedWithFB();
				}
			}
			else
			{
				_globalUsersCache.Clear();
				_localUsersCache.Clear();
				_friendsUsersCache.Clear();
				SaveManager.UserAvatar = null;
				whenUpdatedWithFB();
			}
		}
		yield break;
	}

	static Predicate<UserRank> qw;

	/// <summary>
	/// Serves one page of four friend rows, or fetches a new window when the page is outside the
	/// cache. A cache holding exactly one row (the player alone) is returned as page 0 with the
	/// saved avatar. With showMe, a start inside the cached rank range returns the page at
	/// _myPoseInFriendsCache. Otherwise an in-range page is sliced from the cache, page -1 fetches
	/// around four ranks before the cached window, and a page past the end fetches from the rank
	/// after the last cached one. Data served from the cache goes straight to action, so action
	/// must not be null then.
	/// </summary>
	public void GetFriendsUsers(int start, List<long> friendsID, int page = -1, bool showMe = false, Action<List<UserRank>, int> action = null)
	{
		Debug.Log(String.Format("GetGlobalUsers: start = {0}  page = {1}  showMe = {2}", start, page, showMe));
		Debug.Log("Current page: " + page + "  all pages: " + _globalUsersCache.Count / 4);
		Debug.Log("max rank: " + lastGlobalRank);
		Debug.Log("friendsID: " + friendsID);
		maxFriendsRank = friendsID.Count > maxFriendsRank ? friendsID.Count : maxFriendsRank; 
		if (_friendsUsersCache.Count == 1)
		{
			_friendsUsersCache[0].Image = SaveManager.UserAvatar;
			action(_friendsUsersCache, 0);
		}
		else
		{
			if (showMe)
			{
				if (_friendsUsersCache.Count > 0)
				{
					Debug.Log("first score: " + firstFriendsRank + "  last score: " + lastFriendsRank);
					// Equivalent to firstFriendsRank <= start <= lastFriendsRank.
					if (start > firstFriendsRank && start < lastFriendsRank || (start == firstFriendsRank || start == lastFriendsRank))
					{
						int tempPage = _myPoseInFriendsCache / 4;
						Debug.Log("temp page " + tempPage);
						action(_friendsUsersCache.Skip(tempPage * 4).Take(4).ToList(), tempPage);
					}
					else
					{
						InternalGetFriendsUsers(start, showMe, friendsID, action);
					}
				}
				else
				{
					InternalGetFriendsUsers(start, showMe, friendsID, action);
				}
			}
			else
			{
				// Dividing by 4f counts a partial last page: with 10 cached rows, 10/4f is 2.5, so
				// page 2 serves rows 8 and 9 while page 3 triggers a fetch.
				if ((page >= 0) && (page < _friendsUsersCache.Count / 4f))
				{
					Debug.Log("page>=0");
					if (_friendsUsersCache.Count > 0)
					{
						Debug.Log("_friendsUsersCache.Count > 0");
						if (_friendsUsersCache.Count / 4f > page)
						{
							Debug.Log("friends users count: " + _friendsUsersCache.Count + " page: " + page);
							action(_friendsUsersCache.Skip(page * 4).Take(4).ToList(), page);
						}
					}
				}
				if (page == -1)
				{
					// Clamped at 0 so a window near the top does not ask for a negative start.
					int newStart = Math.Max(0, firstFriendsRank - 4);
					InternalGetFriendsUsers(newStart, showMe, friendsID, action);
				}
				if (page >= _friendsUsersCache.Count / 4f)
				{
					// Capped at the friends count, so a fetch past the end does not start beyond
					// the last friend.
					int newStart = Math.Min(friendsID.Count, lastFriendsRank + 1);
					Debug.Log("new start: " + newStart + "  count: " + friendsID.Count);
					InternalGetFriendsUsers(newStart, showMe, friendsID, action);
				}
			}
		}
	}

	/// <summary>
	/// Builds an OR query with one clause per friend Facebook id and fetches up to 80 matches. The
	/// results are converted, sorted by descending score, get the player's row inserted at its
	/// score position, and are numbered from max(1, start - 40). The cache, tab state and
	/// first/last ranks are then replaced, and the re-entry plus avatar downloads are scheduled.
	/// With no friend ids, or no friend found, the cache receives only the player's row ranked 1.
	/// </summary>
	public void InternalGetFriendsUsers(int start, bool showMe = false, List<long> friendsID = null, Action<List<UserRank>, int> action = null)
	{

		ParseQuery<ParseUser> users = null;
		Debug.Log("friendsId count: " + friendsID.Count);
		if (friendsID.Count > 0)
		{
		    
		    foreach (long l in friendsID) {
		        var query = ParseUser.Query.OrderByDescending("score").WhereEqualTo("facebookId", l);
		        users = users == null ? query : users.Or (new[] { query });
		    }
		    
			// Skipping start - 41 rows lets the window begin about 40 ranks before start, matching
			// the numbering below, so rank start falls near the middle of the 80-row window.
			users
				.Skip(Math.Max(0, start - 41)).Limit(80)
				.FindAsync()
				.ContinueWith(t =>
				{
					if (t.IsCanceled || t.IsFaulted)
					{
						foreach (var e in t.Exception.InnerExceptions)
						{
							Debug.LogError("Error: " + e.Message);
						}
					}
					else if (!t.Result.Any())
					{
						// No friend has a score yet: the player is listed alone, as with no friends.
						InternalGetFriendsUsers(start, showMe, new List<long>(), action);
					}
					else
					{
						var query = ParseUser.Query;
						Debug.Log("first query count: " + t.Result.ToList().Count);
						var infos = t.Result.ToList();
						var ranks = new List<UserRank>();
						infos.ForEach(info =>
						{
							ranks.Add(RetrieveUserRankData(info));
						});
						ranks = ranks.OrderByDescending(ur => ur.Score).ToList();

						var first = ranks.First();
						var last = ranks.Last();
						Debug.Log("my score: " + SaveManager.Instance.Score);
						Debug.Log("first name and score: " + first.Name + " " + first.Score);
						Debug.Log("last name and score: " + last.Name + " " + last.Score);
						var myRank = new UserRank();
						if (_parseUser != null)
						{
							myRank.Name = _parseUser["name"] as string;
							myRank.Score = SaveManager.Instance.Score;
							myRank.Country = SaveManager.Instance.Country;
							_friendsUsersCache.Remove(_friendsUsersCache.Find(ur => ur.isMe));
							myRank.isMe = true;
						}
						else
						{
							myRank.Name = SaveManager.Instance.Name;
							myRank.Score = SaveManager.Instance.Score;
							myRank.Country = SaveManager.Instance.Country;
							_friendsUsersCache.Remove(_friendsUsersCache.Find(ur => ur.isMe));
							myRank.isMe = true;
						}
						int myIndex = -1;
						int myScore = SaveManager.Instance.Score;
						// The player's row is inserted only when the player's score lies within
						// the fetched score range. Example: scores 90, 70, 50 and a player score
						// of 60 give index 2, so the row goes before 50; a player score of 50
						// finds no lower score, gives -1, and the row is appended.
						if (myScore <= first.Score && myScore >= last.Score)
						{
							myIndex = ranks.FindIndex(rank => rank.Score < myRank.Score);
							print("my index: " + myIndex);
							if (myIndex < 0)
							{
								_myPoseInFriendsCache = ranks.Count;
								ranks.Insert(ranks.Count, myRank);
							}
							else
							{
								_myPoseInFriendsCache = myIndex;
								ranks.Insert(myIndex, myRank);
							}
						}

						// Ranks are positional: the first row gets max(1, start - 40) and each
						// following row one more, regardless of ties in score.
						int index = Math.Max(1, start - 40);
						foreach (var userRank in ranks)
						{
							userRank.Rank = index;
							index++;
						}

						firstFriendsRank = ranks.First().Rank;
						lastFriendsRank = ranks.Last().Rank;

						// Position of the row ranked start; when no row has that rank, -1 / 4 is 0
						// in integer division, so page 0 is requested.
						int index1 = ranks.FindLastIndex(r1 => r1.Rank == start); 
						int nextPage = index1 / 4;
						if (showMe)
						{
							_myPoseInFriendsCache = index1;
						}
						Debug.Log("next page: " + nextPage + " index1: " + index1);
						ranks.Last().isLast = true;
						_friendsUsersCache = ranks;
						tabState = TabState.FRIENDS;
						// Ranks are numbered from 1, so a start of 0 would never fall inside the
						// cached rank range on the showMe path of the re-entry.
						if (start == 0)
							start++;
						// Runs after the avatars finish; re-entering GetFriendsUsers with nextPage
						// then serves that page from the new cache.
						lastAction = () => { GetFriendsUsers(start, friendsID, nextPage, showMe, action); };
						downloadPic = true;
					}
				});
		}
		else
		{
			// With no friends the window is just the player at rank 1, which the one-row branch of
			// GetFriendsUsers serves on re-entry.
			firstFriendsRank = 1;
			lastFriendsRank = 1;
			var myRank = new UserRank();

			if (_parseUser != null)
			{
				myRank.Name = _parseUser["name"] as string;
			}
			else
			{
				myRank.Name = SaveManager.Instance.Name;
			}
			
			Debug.Log("My name is: " + myRank.Name);
			myRank.Score = SaveManager.Instance.Score;
			myRank.Country = SaveManager.Instance.Country;
			myRank.Rank = 1;
			_friendsUsersCache.Remove(_friendsUsersCache.Find(ur => ur.isMe));
			myRank.isMe = true;
			myRank.isLast = true;
			_friendsUsersCache.Add(myRank);
			tabState = TabState.FRIENDS;
			lastAction = () => { GetFriendsUsers(start, friendsID, 0, showMe, action); };

			downloadPic = true;
		}
	}

	/// <summary>
	/// Looks up rank rows for the given Facebook ids. When Facebook is not logged in, the local
	/// player row is inserted into the result. The callback is queued through _getResults, so it
	/// runs on the main thread during Update.
	/// </summary>
	public void GetUserRanks(List<long> userFBIndexes, Action<List<UserRank>, ResponseCode> getItemsCallback)
	{
		InternalGetUserRanks(userFBIndexes, delegate(List<UserRank> list, ResponseCode code)
		                                    {
			if (!FacebookManager.Instance.IsLoggedIn)
			{
				UpdateRanksCacheWithLocalMe(ref list);
			}
			AddToGetResults(list, code, getItemsCallback);
		});
	}

	static string ParseRequest(string request)
	{
		return string.Empty;
	}
	
	/// <summary>
	/// ORs one equality clause per Facebook id. An empty id sequence reports Success with an empty
	/// list at once and sends no query. A faulted query reports Fail with an empty list. Results
	/// are sorted by ascending score, and ties put the most recently updated record first.
	/// </summary>
	private void InternalGetUserRanks(IEnumerable<long> userFBIndexes, Action<List<UserRank>, ResponseCode> getItemsCallback)
	{
		ParseQuery<ParseUser> users = null;
		var response = new List<UserRank> ();
		foreach (long uId in userFBIndexes) {
			var query = ParseUser.Query.WhereEqualTo("facebookId", uId);
			users = users == null ? query : users.Or (new[] { query });
		}
		if (users == null)
		{
			getItemsCallback(response, ResponseCode.Success);
			return;
		}
		users.FindAsync().ContinueWith(t =>
		{
			if (t.IsFaulted)
			{
				getItemsCallback(response, ResponseCode.Fail);
				return;
			}
				
			var infos = t.Result;
			infos.ToList().ForEach(parseUser =>
			{
				response.Add(RetrieveUserRankData(parseUser));
			});
			response = response.OrderBy(r => r.Score).ThenByDescending(r => r.UpdatedTime.Ticks).ToList();
			getItemsCallback(response, ResponseCode.Success);
		});

	}
	
	public void ClearTabs() {
		
	}

	/// <summary>
	/// Global counterpart of GetFriendsUsers, with the same cache and page rules; count is the
	/// total number of ranks and caps the start of a forward fetch. It does nothing at all when no
	/// Parse user is logged in, so action is then never called.
	/// </summary>
	public void GetGlobalUsers(int start, int count, int page = -1, bool showMe = false, Action<List<UserRank>, int> action = null)
	{
		if (ParseUser.CurrentUser == null)
		{
			return;
		}
		print("Start get GLOBAL users");
		print("current username: " + ParseUser.CurrentUser.Username + "  current name: " + ParseUser.CurrentUser["name"]);
		Debug.Log(String.Format("GetGlobalUsers: start = {0}  page = {1}  showMe = {2}", start, page, showMe));
		Debug.Log("Current page: " + page + "  all pages: " + _globalUsersCache.Count / 4);
		Debug.Log("max rank: " + lastGlobalRank);
		// Keeps the largest count seen in any call.
		maxGlobalRank = count > maxGlobalRank ? count : maxGlobalRank;
		if (showMe)
		{
			if (_globalUsersCache.Count > 0)
			{
				Debug.Log("first score: " + firstGlobalRank + "  last score: " + lastGlobalRank);
				// Equivalent to firstGlobalRank <= start <= lastGlobalRank.
				if (start > firstGlobalRank && start < lastGlobalRank || (start == firstGlobalRank || start == lastGlobalRank))
				{
					int tempPage = _myPoseInGlobalCache / 4;
					Debug.Log("temp page " + tempPage);
					action(_globalUsersCache.Skip(tempPage * 4).Take(4).ToList(), tempPage);
				}
				else
				{
					InternalGetGlobalUsers(start, count, page, showMe, action);
				}
			}
			else
			{
				InternalGetGlobalUsers(start, count, page, showMe, action);
			}
		}
		else
		{
			if ((page >= 0) && (page < _globalUsersCache.Count / 4f))
			{
				Debug.Log("page>=0");
				if (_globalUsersCache.Count > 0)
				{
					Debug.Log("_globalUsersCache.Count > 0");
					if (_globalUsersCache.Count / 4f > page)
					{
						Debug.Log("global users count: " + _globalUsersCache.Count + " page: " + page);
						action(_globalUsersCache.Skip(page * 4).Take(4).ToList(), page);
					}
				}
			}
			if (page == -1)
			{
				// Page -1 asks for a window starting four ranks before the first cached rank,
				// clamped at 0.
				int newStart = Math.Max(0, firstGlobalRank - 4);
				InternalGetGlobalUsers(newStart, count, page, showMe, action);
			}
			if (page >= _globalUsersCache.Count / 4f)
			{
				// A forward fetch starts right after the last cached rank but never past count.
				int newStart = Math.Min(count, lastGlobalRank + 1);
				Debug.Log("new start: " + newStart + "  count: " + count);
				InternalGetGlobalUsers(newStart, count, page, showMe, action);
			}
		}
	}

	/// <summary>
	/// Same paging rules as GetGlobalUsers applied to the same-country cache; unlike the global
	/// version it does not require a logged-in Parse user.
	/// </summary>
	public void GetLocalUsers(int start, int count, int page = -1, bool showMe = false, Action<List<UserRank>, int> action = null)
	{
		print("Start get LOCAL users");
		Debug.Log(String.Format("GetLocalUsers: start = {0}  page = {1}  showMe = {2}", start, page, showMe));
		Debug.Log("Current page: " + page + "  all pages: " + _localUsersCache.Count / 4);
		Debug.Log("max rank: " + lastLocalRank);
		maxLocalRank = count > maxLocalRank ? count : maxLocalRank;
		if (showMe)
		{
			if (_localUsersCache.Count > 0)
			{
				Debug.Log("first rank: " + firstLocalRank + "  last rank: " + lastLocalRank);
				if (start > firstLocalRank && start < lastLocalRank || (start == firstLocalRank || start == lastLocalRank))
				{
					int tempPage = _myPoseInLocalCache / 4;
					Debug.Log("temp page " + tempPage);
					action(_localUsersCache.Skip(tempPage * 4).Take(4).ToList(), tempPage);
				}
				else
				{
					InternalGetLocalUsers(start, count, page, showMe, action);
				}
			}
			else
			{
				InternalGetLocalUsers(start, count, page, showMe, action);
			}
		}
		else
		{
			if ((page >= 0) && (page < _localUsersCache.Count / 4f))
			{
				Debug.Log("page>=0");
				if (_localUsersCache.Count > 0)
				{
					Debug.Log("_localUsersCache.Count > 0");
					if (_localUsersCache.Count / 4f > page)
					{
						Debug.Log("local users count: " + _localUsersCache.Count + " page: " + page);
						action(_localUsersCache.Skip(page * 4).Take(4).ToList(), page);
					}
				}
			}
			if (page == -1)
			{
				int newStart = Math.Max(0, firstLocalRank - 4);
				InternalGetLocalUsers(newStart, count, page, showMe, action);
			}
			if (page >= _localUsersCache.Count / 4f)
			{
				int newStart = Math.Min(count, lastLocalRank + 1);
				Debug.Log("new start: " + newStart + "  count: " + count);
				InternalGetLocalUsers(newStart, count, page, showMe, action);
			}
		}
	}

	/// <summary>
	/// Fetches an 80-row global window by descending score around start, then numbers and caches it
	/// like the friends version, without inserting a separate player row. The player's position
	/// comes from the isMe flag set by RetrieveUserRankData.
	/// </summary>
	private void InternalGetGlobalUsers(int start, int count, int page = -1, bool showMe = false, Action<List<UserRank>, int> action = null)
	{
		print("Start INTERNAL get GLOBAL users");
		try
		{
		    
		    string username = string.Empty;
            if (ParseUser.CurrentUser != null)
            {
                username = ParseUser.CurrentUser.Username;
            }
            else
            {
                username = SaveManager.Instance.TempUsername;
            }

			int limit = 80;

			Debug.Log("Going to call 'getUsers', start = " + start);
			Debug.Log("username: " +  username + "  score: " + SaveManager.Instance.Score);

			var users = ParseUser.Query;
			// While logged in with Facebook, records flagged fbLogged are left out; without a
			// Facebook login the query is rebuilt without that filter, and its task replaces the
			// first one.
			var task = users.OrderByDescending("score").WhereNotEqualTo("fbLogged", true).Skip(Math.Max(0, start - 41)).Limit(limit).FindAsync();
			if (!FB.IsLoggedIn)
				task = users.OrderByDescending("score").Skip(Math.Max(0, start - 41)).Limit(limit).FindAsync();
			// These UI writes happen on the main thread here, while the continuation's matching
			// update goes through the queue.
			loadingProgress.text = "0";
			time = DateTime.Now;
			task.ContinueWith(t =>
			{
				if (t.IsCanceled || t.IsFaulted)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						Debug.LogError("Error: " + e.Message);
					}
				}
				else
				{
					var query = ParseUser.Query;
					var time1 = (int)(DateTime.Now - time).TotalMilliseconds;
					lock (queue)
					{
						// UI text has to be set on the main thread, so the completion update is
						// queued for Update.
						queue.Enqueue(() =>
						              {
							loadingProgress.text = "1";
							loadingTimer.text = time1.ToString();
						});
					}
					Debug.Log("first query count: " + t.Result.ToList().Count);
					var infos = t.Result.ToList();
					var ranks = new List<UserRank>();
					infos.ForEach(info =>
					{
						ranks.Add(RetrieveUserRankData(info));
					});
					ranks = ranks.OrderByDescending(ur => ur.Score).ToList();

					var first = ranks.First();
					var last = ranks.Last();
					Debug.Log("my score: " + SaveManager.Instance.Score);
					Debug.Log("first name and score: " + first.Name + " " + first.Score);
					Debug.Log("last name and score: " + last.Name + " " + last.Score);
					var currentUser = ranks.Find(ur => ur.isMe);

					int index1 = ranks.FindLastIndex(r1 => r1.isMe); 

					int nextPage = index1 / 4;
					// Example: start 100 skips 59 rows, so the first row is rank 60 and rank 100
					// sits at index 40, which is page 10.
					int index = Math.Max(1, start - 40);
					foreach (var userRank in ranks)
					{
						userRank.Rank = index;
						index++;
					}

					firstGlobalRank = ranks.First().Rank;
					lastGlobalRank = ranks.Last().Rank;
					// With showMe and no player row in the window, the stored position becomes -1,
					// and -1 / 4 later gives page 0.
					if (showMe || index1 >= 0)
					{
						_myPoseInGlobalCache = index1;
					}
					
					// nextPage is recomputed from the position of rank start, replacing the value
					// derived from the player's index.
					int index2 = ranks.FindIndex(ur => ur.Rank == start);
					nextPage = index2 / 4;
					Debug.Log("next page: " + nextPage + " index1: " + index1);
					ranks.Last().isLast = true;
					_globalUsersCache = ranks;
					tabState = TabState.GLOBAL;
					if (start == 0)
						start++;
					lastAction = () => { GetGlobalUsers(start, count, nextPage, showMe, action); };
					downloadPic = true;
				}
			});
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	/// <summary>
	/// Same as InternalGetGlobalUsers restricted to the player's stored country, with one extra
	/// step: under showMe, the player's row is moved below every following row of equal score.
	/// </summary>
	private void InternalGetLocalUsers(int start, int count, int page = -1, bool showMe = false, Action<List<UserRank>, int> action = null)
	{
		print("Start INTERNAL get LOCAL users");
		string username = string.Empty;
		if (ParseUser.CurrentUser != null)
		{
			username = ParseUser.CurrentUser.Username;
		}
		else
		{
			username = SaveManager.Instance.TempUsername;
		}
		int limit = 80;

			Debug.Log("Going to call 'getUsers', start = " + start);
			Debug.Log("username: " +  SaveManager.Instance.TempUsername + "  score: " + SaveManager.Instance.Score);

			var users = ParseUser.Query;
			var task = users.OrderByDescending("score").WhereNotEqualTo("fbLogged", true).WhereEqualTo("country", SaveManager.Instance.Country).Skip(Math.Max(0, start - 41)).Limit(limit).FindAsync();
			if (!FB.IsLoggedIn)
				task = users.OrderByDescending("score").WhereEqualTo("country", SaveManager.Instance.Country).Skip(Math.Max(0, start - 41)).Limit(limit).FindAsync();
			task.ContinueWith(t =>
			{
				if (t.IsCanceled || t.IsFaulted)
				{
					foreach (var e in t.Exception.InnerExceptions)
					{
						Debug.LogError("Error: " + e.Message);
					}
				}
				else
				{
					var query = ParseUser.Query;
					Debug.Log("first query count: " + t.Result.ToList().Count);
					var infos = t.Result.ToList();
					var ranks = new List<UserRank>();
					infos.ForEach(info =>
					{
						ranks.Add(RetrieveUserRankData(info));
					});
					ranks = ranks.OrderByDescending(ur => ur.Score).ToList();

					var first = ranks.First();
					var last = ranks.Last();
					Debug.Log("my score: " + SaveManager.Instance.Score);
					Debug.Log("first name and score: " + first.Name + " " + first.Score);
					Debug.Log("last name and score: " + last.Name + " " + last.Score);
					var currentUser = ranks.Find(ur => ur.isMe);

					Debug.Log("my pose in local cache: " + _myPoseInLocalCache);
					int index1 = ranks.FindLastIndex(r1 => r1.isMe); 

					int nextPage = index1 / 4;

					// Example: scores 80, 60 (player), 60, 60, 40 with showMe. The player's row is
					// swapped from index 1 to index 3, and _myPoseInLocalCache becomes 3.
					if (index1 >= 0 && index1 < ranks.Count - 1 && showMe) {
						for (; index1 < ranks.Count - 1 && ranks.ElementAt(index1+1).Score == currentUser.Score; index1++) {
							print("moving on top");
							UserRank tempRank = ranks.ElementAt(index1+1);
							ranks[index1+1] = currentUser;
							ranks[index1]   = tempRank;
						}
					}

					int index = Math.Max(1, start - 40);
					foreach (var userRank in ranks)
					{
						userRank.Rank = index;
						index++;
					}

					firstLocalRank = ranks.First().Rank;
					lastLocalRank = ranks.Last().Rank;

					if (showMe || index1 >= 0)
					{
						_myPoseInLocalCache = index1;
					}
					int index2 = ranks.FindIndex(ur => ur.Rank == start);
					nextPage = index2 / 4;
					Debug.Log("next page: " + nextPage + " index1: " + index1);

					ranks.Last().isLast = true;
					_localUsersCache = ranks;
					tabState = TabState.LOCAL;
					if (start == 0)
						start++;
					lastAction = () => { GetLocalUsers(start, count, nextPage, showMe, action); };
					downloadPic = true;
				}
			});
	}

	/// <summary>
	/// Replaces the global cache with the top 80 users, numbered 1 to 80, then calls GetGlobalUsers
	/// for page 0, which serves the first four rows from that cache. No avatar batch is started,
	/// and the player position in the cache is left unchanged.
	/// </summary>
	public void GoToGlobalTop(Action<List<UserRank>, int> action = null)
	{
		string username = string.Empty;
		if (ParseUser.CurrentUser != null)
		{
			username = ParseUser.CurrentUser.Username;
		}
		else
		{
			username = SaveManager.Instance.TempUsername;
		}
		int limit = 80;
		var users = ParseUser.Query;
		var task = users.OrderByDescending("score").WhereNotEqualTo("fbLogged", true).Skip(0).Limit(limit).FindAsync();
		if (!FB.IsLoggedIn)
			task = users.OrderByDescending("score").Skip(0).Limit(limit).FindAsync();
		task.ContinueWith(t =>
		{
			if (t.IsCanceled || t.IsFaulted)
			{
				foreach (var e in t.Exception.InnerExceptions)
				{
					Debug.LogError("Error: " + e.Message);
				}
			}
			else
			{
				var infos = t.Result.ToList();
				var ranks = new List<UserRank>();
				infos.ForEach(info =>
				{
					ranks.Add(RetrieveUserRankData(info));
				});
				ranks = ranks.OrderByDescending(ur => ur.Score).ToList();

				var first = ranks.First();
				var last = ranks.Last();
				Debug.Log("count: " + ranks.Count);
				Debug.Log("my score: " + SaveManager.Instance.Score);
				Debug.Log("first name and score: " + first.Name + " " + first.Score);
				Debug.Log("last name and score: " + last.Name + " " + last.Score);
				int index = 1;
				foreach (var userRank in ranks)
				{
					userRank.Rank = index;
					index++;
				}

				firstGlobalRank = ranks.First().Rank;
				lastGlobalRank = ranks.Last().Rank;

				var nextPage = 0;
				Debug.Log("next page: " + nextPage);
				_globalUsersCache = ranks;
				GetGlobalUsers(0, 0, 0, false, action);
			}
		});
	}
	/// <summary>
	/// Same-country version of GoToGlobalTop: replaces the local cache with the top 80 users of the
	/// player's country and serves page 0.
	/// </summary>
	public void GoToLocalTop(Action<List<UserRank>, int> action = null)
	{
		string username = string.Empty;
		if (ParseUser.CurrentUser != null)
		{
			username = ParseUser.CurrentUser.Username;
		}
		else
		{
			username = SaveManager.Instance.TempUsername;
		}
		int limit = 80;
		var users = ParseUser.Query;
		var task = users.OrderByDescending("score").WhereNotEqualTo("fbLogged", true).WhereEqualTo("country", SaveManager.Instance.Country).Skip(0).Limit(limit).FindAsync();
		if (!FB.IsLoggedIn)
			task = users.OrderByDescending("score").WhereEqualTo("country", SaveManager.Instance.Country).Skip(0).Limit(limit).FindAsync();
		task.ContinueWith(t =>
					  {
						if (t.IsCanceled || t.IsFaulted)
						{
							foreach (var e in t.Exception.InnerExceptions)
							{
								Debug.LogError("Error: " + e.Message);
							}
						}
						else
						{
							var infos = t.Result.ToList();
							var ranks = new List<UserRank>();
							infos.ForEach(info =>
							              {
								ranks.Add(RetrieveUserRankData(info));
							});
							ranks = ranks.OrderByDescending(ur => ur.Score).ToList();
							
							var first = ranks.First();
							var last = ranks.Last();
							Debug.Log("count: " + ranks.Count);
							Debug.Log("my score: " + SaveManager.Instance.Score);
							Debug.Log("first name and score: " + first.Name + " " + first.Score);
							Debug.Log("last name and score: " + last.Name + " " + last.Score);
							int index = 1;
							foreach (var userRank in ranks)
							{
								userRank.Rank = index;
								index++;
							}

							firstLocalRank = ranks.First().Rank;
							lastLocalRank = ranks.Last().Rank;

							var nextPage = 0;
							Debug.Log("next page: " + nextPage);
						_localUsersCache = ranks;
						GetLocalUsers(0,0, 0, false, action);
							}
					  });
	}

	/// <summary>
	/// Loads one row's avatar. Rows with a positive Facebook id use the Graph picture URL; others
	/// use the stored picture URL. A cached texture or an empty URL skips the download, and a
	/// failed download leaves the row without an image, but every path counts toward imgDone. The
	/// coroutine that brings imgDone to the size of the current tab's cache runs lastAction.
	/// </summary>
	public IEnumerator DownloadPicture(UserRank ur)
	{
		bool existErrors = false;
		string error = string.Empty;
		string avatarUrl = ur.FacebookId > 0
			? string.Format("https://graph.facebook.com/{0}/picture?type=small",ur.FacebookId)
			: ur.Picture;

		Texture2D avatarTexture = null;

		int maxPics = 0;
		// The size is read when the coroutine starts, using whichever tab was filled last.
		if (tabState == TabState.GLOBAL)
		{
			maxPics = _globalUsersCache.Count;
		}
		else if (tabState == TabState.LOCAL)
		{
			maxPics = _localUsersCache.Count;
		}
		else if (tabState == TabState.FRIENDS)
		{
			maxPics = _friendsUsersCache.Count;
		}

		// A cache entry holding a null texture is removed, so that URL is downloaded again below.
		if (avatarsCache.TryGetValue(avatarUrl, out avatarTexture) && avatarTexture == null)
		{
			if (avatarsCache.ContainsKey(avatarUrl))
				avatarsCache.Remove(avatarUrl);
		}
		if (!string.IsNullOrEmpty(avatarUrl) && avatarTexture == null)
		{
			using (WWW www = new WWW(avatarUrl))
			{
				
				while (!www.isDone)
				{
					// Yielding the request lets Unity resume the coroutine once the download has
					// finished.
					yield return www;
				}

				imgDone++;
				error = www.error;
				existErrors = !string.IsNullOrEmpty(www.error);
				if (!existErrors)
				{
					avatarTexture = www.textureNonReadable;
				}
				else
				{
					Debug.LogWarning(string.Format("Error was occured during file downloading: {0} url: {1}",error, avatarUrl));
				}
			}
		} else
		{
			imgDone++;
		}
		if (avatarTexture != null)
		{
			// A sprite covering the whole texture with a centred pivot is built for each row, even
			// when the texture came from the cache.
			ur.Image = Sprite.Create(avatarTexture, new Rect(0, 0, avatarTexture.width, avatarTexture.height), new Vector2(0.5f, 0.5f));
			if (ur.isMe) {
				// The player's own avatar is also kept in SaveManager, where GetFriendsUsers reads
				// it for the one-row friends list.
				SaveManager.UserAvatar = ur.Image;
			}
			avatarsCache[avatarUrl] = avatarTexture;
		}
		// Example: with five cached rows, the coroutine that finishes fifth sees imgDone equal to
		// 5 and runs lastAction once.
		if (imgDone == maxPics)
		{
			timePicProgress.text = "1";
			timePicInterval.text = ((int)(DateTime.Now - timePic).TotalMilliseconds).ToString();
			print("calling lastAction");
			lastAction();
		}
	}

	/// <summary>
	/// Counts users whose score is at least the stored score to estimate the player's rank, then
	/// fetches 100 ranks on either side. Example: 250 such users give start 251, so rows 151 to 351
	/// are requested as Skip 151, Limit 200. With no Parse user, Fail is reported at once with an
	/// empty list.
	/// </summary>
	public void GetGlobalUserRanks(Action<List<UserRank>, ResponseCode> getItemsCallback)
	{
		var response = new List<UserRank>();
		var user = _parseUser;
		if (user == null)
		{
			getItemsCallback(response, ResponseCode.Fail);
			return;
		}

		var score = GetStorageScore();
		var query = ParseUser.Query.WhereGreaterThanOrEqualTo("score", score);
		query.CountAsync().ContinueWith(t =>
		{
			int start = t.Result + 1;
			GetGlobalUserRanks(Math.Max(0, start - 100), start + 100, getItemsCallback);
		});
	}
	
	/// <summary>
	/// Fetches ranks start to end and, when Facebook is not logged in, inserts the local player row
	/// before the callback is queued for the main thread.
	/// </summary>
	public void GetGlobalUserRanks(int start, int end, Action<List<UserRank>, ResponseCode> getItemsCallback)
	{
		InternalGetGlobalUserRanks(start, end, delegate(List<UserRank> list, ResponseCode code)
		{
			if (!FacebookManager.Instance.IsLoggedIn)
			{
				UpdateRanksCacheWithLocalMe(ref list);
			}
			// The list is copied before queuing, so the callback does not receive the list passed
			// to this delegate.
			AddToGetResults(list.ToList(), code, getItemsCallback);
		});
	}

	/// <summary>
	/// Inserts _myRank, renamed "Me" with no Facebook id or picture, at its score position in a
	/// list assumed to be in descending score order. Every score falls in one of the three ranges,
	/// so the row is inserted whenever the list is not empty. Example: scores 90, 70, 50 and a
	/// player score of 70 give index 1, so the row goes before the existing 70; 95 gives index 0,
	/// and 40 gives the end.
	/// </summary>
	private void UpdateRanksCacheWithLocalMe(ref List<UserRank> ranks)
	{
		// An empty list gets the player's row alone.
		if (ranks.Count == 0)
		{
			_myRank.FacebookId = -1;
			_myRank.Name = "Me";
			_myRank.Picture = string.Empty;
			ranks.Insert(0, _myRank);
			return;
		}
		
		
		var topScore = ranks.First().Score;
		var bottomScore = ranks.Last().Score;
		int posIndex = -1;
		if (_myRank.Score > topScore)
		{
			posIndex = 0;
		}
		else if (_myRank.Score <= topScore && _myRank.Score >= bottomScore)
		{
			posIndex = ranks.IndexOf(ranks.First(e => e.Score <= _myRank.Score));
		}
		else if (_myRank.Score < bottomScore)
		{
			posIndex = ranks.Count;
		}

		if (posIndex >= 0)
		{
			
			_myRank.FacebookId = -1;
			_myRank.Name = "Me";
			_myRank.Picture = string.Empty;
			ranks.Insert(posIndex, _myRank);
		}
	}

	/// <summary>
	/// Fetches end - start users by descending score after skipping start; a faulted query reports
	/// Fail with an empty list, and the order of the returned rows is kept.
	/// </summary>
	private void InternalGetGlobalUserRanks(int start, int end, Action<List<UserRank>, ResponseCode> getItemsCallback)
	{
		var response = new List<UserRank>();
		var query = ParseUser.Query.OrderByDescending("score").Skip(start).Limit(end - start);
		query.FindAsync().ContinueWith(t =>
		{
			if (t.IsFaulted)
			{
				getItemsCallback(response, ResponseCode.Fail);
				return;
			}

			var infos = t.Result;
			infos.ToList().ForEach(parseUser =>
			{
				response.Add(RetrieveUserRankData(parseUser));
			});
			getItemsCallback(response, ResponseCode.Success);
		});
	}

	/// <summary>
	/// Locked because continuations on other threads add while ProcessGetResults drains the list on
	/// the main thread.
	/// </summary>
	private void AddToGetResults(List<UserRank> response, ResponseCode code, Action<List<UserRank>, ResponseCode> cb)
	{
		lock (_getResults)
		{
			_getResults.Add(new KeyValuePair<Action<List<UserRank>, ResponseCode>, KeyValuePair<List<UserRank>, ResponseCode>>(cb, new KeyValuePair<List<UserRank>, ResponseCode>(response, code)));
		}
	}

	/// <summary>
	/// Copies the name, score, picture, Facebook id, country and rank of a Parse user into a new
	/// row; any missing key leaves that field at its default. A missing update time becomes
	/// DateTime.MinValue. The row is flagged isMe when its username equals that of the logged-in
	/// Parse user.
	/// </summary>
	public UserRank RetrieveUserRankData(ParseUser parseUser)
	{
		var user = new UserRank();
		if (parseUser.ContainsKey("name"))
		{
			user.Name = parseUser["name"] as string;
		}
		if (parseUser.ContainsKey("score"))
		{
			user.Score = System.Convert.ToInt32(parseUser["score"]);
		}
		if (parseUser.ContainsKey("picture"))
		{
			user.Picture = parseUser["picture"] as string;
		}
		if (parseUser.ContainsKey("facebookId"))
		{
			user.FacebookId = System.Convert.ToInt64(parseUser["facebookId"]);
		}
		if (parseUser.ContainsKey("country")) {
			user.Country = parseUser["country"] as string;
		}
		if (parseUser.ContainsKey("rank")) {
			user.Rank = System.Convert.ToInt32(parseUser["rank"]);
		}
		user.UpdatedTime = parseUser.UpdatedAt.HasValue ? parseUser.UpdatedAt.Value : DateTime.MinValue;
		if (ParseUser.CurrentUser != null)
		{
			try
			{
				if (ParseUser.CurrentUser.Username == parseUser.Username)
				{
					user.isMe = true;
					Debug.Log("<color=#007777>set username " + _parseUser["name"] + " username: " + _parseUser.Username + "</color>");
				}
			} catch (Exception ex)
			{
				Debug.LogError("Error: " + ex.Message);
			}
		}
		else
		{
			Debug.LogError("ParseUser.CurrentUser is null");
		}
		return user;
	}

	/// <summary>
	/// Accepts a score only if it is not below the pending one; an equal score passes again. It is
	/// then stored locally and pushed through ProcessPushingRank.
	/// </summary>
	public void SendRankOf(int score)
	{
		if (_rankToPush > score)
		{
			return;
		}
		_rankToPush = score;
		_isLocalSave = true;

		ProcessPushingRank();
	}

	/// <summary>
	/// Falls back to _myRank.Score when nothing is stored, so _myRank must exist first.
	/// </summary>
	int GetStorageScore()
	{
		return SPlayerPrefs.GetInt("storage_score", _myRank.Score);
	}

	/// <summary>
	/// Writes the score to storage right away and mirrors it into the player's row.
	/// </summary>
	void SetStorageScore(int score)
	{
		SPlayerPrefs.SetInt("storage_score", score);
		SPlayerPrefs.Save();
		_myRank.Score = score;
	}

	/// <summary>
	/// First writes the pending score to local storage if it beats the stored one. Then it compares
	/// with the Parse user's score. A higher server score becomes the pending score and is marked
	/// for local saving on the next call. A lower server score is overwritten and saved,
	/// asynchronously or by blocking on Wait. An equal score sends nothing.
	/// </summary>
	void ProcessPushingRank(bool asyncPush = true)
	{
		if (_isLocalSave)
		{
			if (GetStorageScore() < _rankToPush)
			{
				SetStorageScore(_rankToPush);
			}
			_isLocalSave = false;
		}

		var parseUser = _parseUser;
		if (parseUser == null)
		{
			return;
		}

		var prevPushRankTime = _lastPushRankTime;
		_lastPushRankTime = DateTime.Now;
		var score = RetrieveUserRankData(parseUser).Score;
		if (score > _rankToPush)
		{
			_rankToPush = score;
			_isLocalSave = true;
		}
		else if (score < _rankToPush)
		{
			parseUser["score"] = _rankToPush;
			var ptask = parseUser.SaveAsync();
			
			if (asyncPush)
			{
				ptask.ContinueWith(pt =>
				{
					// On a faulted save the push time is rolled back, so the last successful push
					// time is kept.
					_lastPushRankTime = pt.IsFaulted ? prevPushRankTime : DateTime.Now;
				});
			}
			else
			{
				ptask.Wait();
			}

		}
	}

	void ProcessParseUserLogin()
	{
		if (!_getMe)
		{
			return;
		}
		_getMe = false;
		var user = _parseUser;
		if (_parseUser == null)
		{
			return;
		}
		_myRank = RetrieveUserRankData(user);

		if (FacebookMeLogin != null)
		{
			FacebookMeLogin(this,EventArgs.Empty);
		}
		
		
		var score = _myRank.Score;
		var localStorageScore = GetStorageScore();
		if (score < localStorageScore)
		{
			_myRank.Score = localStorageScore;
			_rankToPush = localStorageScore;
		}
		else if (score > localStorageScore)
		{
			_rankToPush = score;
			_isLocalSave = true;
		}
			FacebookManager.Instance.GetMe(UpdateUserWithFacebookInfo);
	}

	/// <summary>
	/// Runs each queued callback with its result and then empties the list, all inside the lock. A
	/// callback must not add to _getResults on this thread, because the list is being enumerated,
	/// and other threads adding results wait until every callback has returned.
	/// </summary>
	void ProcessGetResults()
	{
		lock (_getResults)
		{
			if (!_getResults.Any())
				return;
			foreach (var get in _getResults)
			{
				get.Key(get.Value.Key, get.Value.Value);
			}
			_getResults.Clear();
		}
	}

	/// <summary>
	/// Resets the push state and publishes the singleton before any Start runs.
	/// </summary>
	void Awake()
	{
		_rankToPush = -1;
		_isLocalSave = false;

		Instance = this;
	}

	/// <summary>
	/// Creates the local player row from the stored score, subscribes to Facebook login changes,
	/// and picks up any Parse session that is already logged in.
	/// </summary>
	void Start()
	{
		_myRank = new UserRank();
		_myRank.FacebookId = -1;
		_myRank.Name = "Me";
		// _myRank has just been assigned, so the fallback read by GetStorageScore is this new
		// row's initial score.
		_myRank.Score = GetStorageScore();

		FacebookManager.Instance.LoginStateChanged += OnFacebookLoginStateChanged;

		_parseUser = ParseUser.CurrentUser;

	}

	/// <summary>
	/// On login, a Parse session that is still the temporary user is first flagged fbLogged and
	/// saved, so global and local lists made while logged in skip it, and only then is the Facebook
	/// login into Parse attempted. Any other user logs in directly. On logout, the flag lets Update
	/// run the logout coroutine on the main thread.
	/// </summary>
	void OnFacebookLoginStateChanged(object sender, EventArgs args)
	{
		if (FacebookManager.Instance.IsLoggedIn)
		{
			if (_parseUser == null)
			{
				_parseUser = ParseUser.CurrentUser;
			}
			if (_parseUser.Username == SaveManager.Instance.TempUsername) {
				_parseUser["fbLogged"] = true;
				_parseUser.SaveAsync().ContinueWith(t =>
				{
					if (t.IsCanceled || t.IsFaulted)
					{
						foreach (var e in t.Exception.InnerExceptions)
						{
							Debug.LogError("Error: " + e.Message);
						}
					}
					else
					{
						LoginParseWithFB(FacebookManager.Instance);
					}
				});
			}
			else
			LoginParseWithFB(FacebookManager.Instance);
		}
		else
		{
			print("Logged out");
			_loggedOut = true;
		}
	}

	/// <summary>
	/// Logs into Parse with the Facebook user id and access token. On success it stores the user,
	/// sets _getMe so Update requests the Facebook profile, and raises the local score to the
	/// server score when that is higher; on failure nothing changes.
	/// </summary>
	private void LoginParseWithFB(FacebookManager fbInstance)
	{
		print("trying to login into parse using facebook");
		var task = ParseFacebookUtils.LogInAsync(fbInstance.UserId, fbInstance.AccessToken, DateTime.Now);
		task.ContinueWith(t =>
		{
			if (t.IsFaulted)
			{
				return;
			}
			_parseUser = t.Result;
			print("GetMe in Start LBM");
			_getMe = true;
			int parscore = System.Convert.ToInt32(_parseUser["score"]);
			if (parscore > SaveManager.Instance.Score)
			{
				SaveManager.Instance.Score = parscore;
			}
		});
	}

	/// <summary>
	/// Copies the Facebook name, a non-empty picture, the Facebook id, the stored country and a
	/// higher local score onto the Parse user. The user is saved only when something changed. After
	/// that save completes, whether it succeeded or not, the login-in-progress flag is cleared,
	/// whenUpdatedWithFB runs, the global and local caches are emptied so the next request
	/// refetches, the player's friends row is renamed, and the first friends row with the player's
	/// Facebook id is removed.
	/// </summary>
	void UpdateUserWithFacebookInfo(FacebookUser user)
	{

		print("UpdateUser with FB info START");
		var parseUser = _parseUser;
		if (parseUser == null)
			return;
		print("User name: " + user.Name);
		if (!parseUser.ContainsKey("name") || (parseUser["name"] as string) != user.Name)
		{
			parseUser["name"] = user.Name;
			print("new name: " + user.Name);
		}
		
		if (!parseUser.ContainsKey("picture") || (parseUser["picture"] as string) != user.Picture)
		{
			if (user.Picture != string.Empty)
			{
				parseUser["picture"] = user.Picture;
			}
		}
		
		if (!parseUser.ContainsKey("facebookId") || (long)parseUser["facebookId"] != user.FacebookId)
		{
			parseUser["facebookId"] = user.FacebookId;
		}
		
		if (!parseUser.ContainsKey("country") || (parseUser["country"] as string) != SaveManager.Instance.Country)
		{
			parseUser["country"] = SaveManager.Instance.Country;
		}
		
		// The server score is only ever raised here, never lowered to the local value.
		if (!parseUser.ContainsKey("score") || System.Convert.ToInt32(parseUser["score"]) < SaveManager.Instance.Score)
		{
			parseUser["score"] = SaveManager.Instance.Score;
		}
		
		if (parseUser.IsDirty)
		{
			parseUser.SaveAsync().ContinueWith(t =>
	    	{
				RankingWindowNew.loginProcess = false;
				print("current user updated with fb info");
				whenUpdatedWithFB();
				_globalUsersCache.Clear();
				_localUsersCache.Clear();
				var tmpUserRank = _friendsUsersCache.Find(ur => ur.isMe);
				if (tmpUserRank != null)
					tmpUserRank.Name = user.Name;
				// The row renamed above may be the one removed here, when it carries the player's
				// Facebook id.
				_friendsUsersCache.Remove(_friendsUsersCache.Find(ur => user.FacebookId == ur.FacebookId ));
	    	});
		} else
		{
			RankingWindowNew.loginProcess = false;
		}
	}

	IEnumerator DeferParseTest()
	{
		yield return new WaitForSeconds(5.0f);
		CreateTestUsers();
	}

	void CreateTestUsers()
	{
		foreach (var user in _testRanks)
		{
			var username = (string) user[5];
			var password = (string)user[6];
			var email = (string)user[4];
			var parseUser = new ParseUser
			{
				Username = username,
				Password = password,
				Email = email
			};
			parseUser["name"] = (string)user[1];
			parseUser["picture"] = (string)user[0];
			parseUser["facebookId"] = (long)user[3];
			parseUser["score"] = (int)user[2];
			var task = parseUser.SignUpAsync();
		}
		var temp = _testRanks.Count();
		for (int i = 0; i < 100; i++)
		{
			var username = string.Format("user{0}", temp + i);
			var password = string.Format("user{0}_22", temp + i);
			var email = string.Format("user{0}@mail.com", temp + i);
			var parseUser = new ParseUser
			{
				Username = username,
				Password = password,
				Email = email
			};
			parseUser["name"] = string.Format("user {0}", temp + i);
			parseUser["picture"] = string.Empty;
			parseUser["facebookId"] = 0;
			parseUser["score"] = UnityEngine.Random.Range(20,100);
			var task = parseUser.SignUpAsync();
		}
	}


}
