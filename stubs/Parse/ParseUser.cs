// Stands in for the Parse SDK's ParseUser: accounts of the back end (ParseServer) and the device's current user.
using System.Threading.Tasks;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		internal const string UserClassName = "_User";

		internal string password;

		public ParseUser() : base(UserClassName)
		{
		}

		public string Username
		{
			get
			{
				object name;
				data.TryGetValue("username", out name);
				return name as string;
			}
			set
			{
				this["username"] = value;
			}
		}

		public string Password
		{
			set
			{
				password = value;
			}
		}

		public string Email
		{
			set
			{
				this["email"] = value;
			}
		}

		// Kept by the device like the real SDK's saved session: it stays across a restart of the game.
		public static ParseUser CurrentUser { get; internal set; }

		public static ParseQuery<ParseUser> Query
		{
			get
			{
				return new ParseQuery<ParseUser>();
			}
		}

		public Task SignUpAsync()
		{
			return ParseServer.Run<object>(() =>
			{
				ParseServer.SignUp(this);
				CurrentUser = this;
				return null;
			});
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return ParseServer.Run(() =>
			{
				ParseUser user = ParseServer.LogIn(username, password);
				CurrentUser = user;
				return user;
			});
		}

		public static void LogOut()
		{
			CurrentUser = null;
		}
	}
}
