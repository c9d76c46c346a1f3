// Stands in for the Parse SDK's ParseFacebookUtils: logs in with the account linked to the Facebook user signed in on the device (FB).
using System;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseFacebookUtils
	{
		// Refused unless that Facebook user is the one signed in through FB.
		public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
		{
			return ParseServer.Run(() =>
			{
				if (!FB.IsLoggedIn || userId != FB.UserId)
				{
					throw new ParseException(ParseException.ErrorCode.InvalidLinkedSession, "Facebook session is not valid.");
				}
				ParseUser user = ParseServer.LogInWithFacebook(userId);
				ParseUser.CurrentUser = user;
				return user;
			});
		}
	}
}
