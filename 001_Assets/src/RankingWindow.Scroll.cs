using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The other half of RankingWindow: building the list of the current tab and loading row pictures.
public partial class RankingWindow
{
	/// <summary>
	/// Rebuilds the list of the current tab: clears the old rows, gets the count and the player's
	/// place, fetches the ranks around that place into the tab's cache, scrolls to the player and
	/// adds the rows within 19 places of it. CheckNewUsers keeps the rows up to date from there.
	/// </summary>
	private IEnumerator CreateScrollList()
	{
		creatingScrollList = true;

		foreach(GameObject createdUser in createdUsers)
		{
			if(createdUser != null)
			{
				Destroy(createdUser);
			}
		}

		createdUsers.Clear();

		// The friends count comes from the friend ids, so a running GetFriendsId is waited for.
		while(gettingFriends)
		{
			yield return null;
		}

		// The count and the place arrive from Parse continuations; -1 means not yet.
		usersCount = -1;
		GetUserCount();

		while(usersCount < 0)
		{
			yield return null;
		}

		bool received = false;

		if(rankingType == RankingType.FRIENDS)
		{
			if(usersCount > 0)
			{
				leaderBoardManager.GetUserRanks(friendsIdList, (items, responseCode) =>
				{
					// The ranks come lowest score first, and GetUserPlace counts from the highest.
					items.Reverse();
					friendsCache = items;
					received = true;
				});

				while(!received)
				{
					yield return null;
				}
			}

			GetUserPlace();
		}
		else
		{
			userPlace = -1;
			GetUserPlace();

			while(userPlace < 0)
			{
				yield return null;
			}

			// The same window of 100 places each side as CheckNewUsers refetches.
			int top = Mathf.Max(userPlace - 100, 0);
			int bottom = Mathf.Min(userPlace + 100, usersCount);

			if(usersCount == 0)
			{
				received = true;
			}
			else if(rankingType == RankingType.GLOBAL)
			{
				leaderBoardManager.GetGlobalUserRanks(top, bottom, (items, responseCode) =>
				{
					// Without Facebook the manager adds the player as "Me" (FacebookId -1), so the
					// player's own Parse row is dropped and the player is listed once.
					if(!FacebookManager.Instance.IsLoggedIn)
					{
						items.RemoveAll(item => item.isMe);
					}

					topGlobalCache = top;
					bottomGlobalCache = bottom;
					globalCache = items;
					received = true;
				});
			}
			else
			{
				GetLocalRanks(top, bottom, () => received = true);
			}

			while(!received)
			{
				yield return null;
			}
		}

		// A place past the last row (the player not found among the friends) shows the last row;
		// UpdateUISizes puts it back to the top for short lists.
		userPlace = Mathf.Min(userPlace, usersCount - 1);
		UpdateUISizes();

		GameObject content = rankingType == RankingType.FRIENDS ? friendsScrollListContent :
		                     rankingType == RankingType.GLOBAL ? globalScrollListContent : localScrollListContent;
		Vector3 contentPosition = content.transform.localPosition;
		content.transform.localPosition = new Vector3(contentPosition.x, userPlace * userHeight, contentPosition.z);

		// AddUser puts a place below topUserPlace in front and any other at the back, so the edges
		// start around the player's place and move out one row at a time.
		topUserPlace = userPlace;
		bottomUserPlace = userPlace - 1;

		if(usersCount > 0)
		{
			AddUser(userPlace);

			while(userPlace - topUserPlace < 19 && topUserPlace > 0)
			{
				AddUser(topUserPlace - 1);
			}

			while(bottomUserPlace - userPlace < 19 && bottomUserPlace < usersCount - 1)
			{
				AddUser(bottomUserPlace + 1);
			}
		}

		creatingScrollList = false;
	}

	/// <summary>
	/// Fetches the country's places top to bottom - 1 into localsCache (empty when the query fails),
	/// then calls done.
	/// </summary>
	private void GetLocalRanks(int top, int bottom, Action done)
	{
		ParseUser.Query.WhereExists("score").WhereEqualTo("country", SaveManager.Instance.Country)
		         .OrderByDescending("score").Skip(top).Limit(bottom - top)
		         .FindAsync().ContinueWith(t =>
		{
			if(t.IsFaulted || t.IsCanceled)
			{
				localsCache = new List<UserRank>();
			}
			else
			{
				localsCache = t.Result.Select(user => leaderBoardManager.RetrieveUserRankData(user)).ToList();
			}

			topLocalCache = top;
			bottomLocalCache = bottom;
			done();
		});
	}

	/// <summary>
	/// Loads a row picture and hands back its texture, or null when the download fails.
	/// </summary>
	private IEnumerator DownloadPicture(string url, Action<Texture2D> onDone)
	{
		using(WWW www = new WWW(url))
		{
			yield return www;

			if(string.IsNullOrEmpty(www.error))
			{
				onDone(www.textureNonReadable);
			}
			else
			{
				onDone(null);
			}
		}
	}
}
