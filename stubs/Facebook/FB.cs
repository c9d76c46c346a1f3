// Stands in for the Facebook SDK's FB class: the sign-in state on the device; nobody is signed in until a test signs a user in.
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

	// For tests: signs this Facebook user in on the device.
	public static void LogInForTest(string userId)
	{
		UserId = userId;
		AccessToken = "token-" + userId;
	}
}
