// Stands in for the App42 (ShepHertz) client SDK: the callback interface and the push notification result the game names.
using System;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception ex);
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.pushNotification
{
	public class PushNotification
	{
		private string expiry = string.Empty;

		public string GetExpiry()
		{
			return expiry;
		}
	}
}
