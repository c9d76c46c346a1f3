// Stands in for the Android Native plugin's Google Play Games connection: connect succeeds at once.
using System;

public enum GPConnectionState
{
	STATE_CONNECTED
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GPConnectionState> ActionConnectionStateChanged;

	public void connect()
	{
		if (ActionConnectionStateChanged != null)
		{
			ActionConnectionStateChanged(GPConnectionState.STATE_CONNECTED);
		}
	}
}
