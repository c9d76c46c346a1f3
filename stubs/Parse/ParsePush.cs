// Stands in for the Parse SDK's ParsePush: the event a received push notification raises.
using System;

namespace Parse
{
	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		// For tests: delivers a push notification with this JSON payload.
		public static void ReceiveForTest(string payload)
		{
			EventHandler<ParsePushNotificationEventArgs> received = ParsePushNotificationReceived;
			if (received != null)
			{
				received(null, new ParsePushNotificationEventArgs(payload));
			}
		}
	}

	public class ParsePushNotificationEventArgs : EventArgs
	{
		internal ParsePushNotificationEventArgs(string payload)
		{
			StringPayload = payload;
		}

		public string StringPayload { get; private set; }
	}
}
