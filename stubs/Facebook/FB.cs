// Stands in for the Facebook SDK's FB class: the sign-in state on the device; nobody is signed in until a test signs a user in.
using System;
using System.Collections.Generic;

public static class FB
{
	public static bool IsLoggedIn
	{
		get
		{
			return UserId != null;
		}
	}

	public static string UserId { get; private set; }

	public static string AccessToken { get; private set; }

	public static string UserName { get; private set; }

	// Ids of the signed-in user's friends who play the game.
	public static List<string> Friends = new List<string>();

	// For tests: signs this Facebook user in on the device, with their friends who play.
	public static void LogInForTest(string userId, string name = "", params string[] friendIds)
	{
		UserId = userId;
		AccessToken = "token-" + userId;
		UserName = name;
		Friends = new List<string>(friendIds);
	}

	// Sends an app request to the signed-in user's friends; sent gets how many it went to.
	public static void AppRequest(string message, Action<int> sent)
	{
		if (!IsLoggedIn)
		{
			return;
		}
		sent(Friends.Count);
	}
}
