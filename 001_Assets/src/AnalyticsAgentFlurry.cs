/// <summary>
/// An analytics agent stub: IsAvailable is always false, and Initialize and TrackEvent have empty
/// bodies, so it never sends an event.
/// </summary>
public class AnalyticsAgentFlurry : AnalyticsAgent
{
	private const string TOKEN = "FLURRY APP TOKEN";
	
	
	public override bool IsAvailable					{ get { return false; } }

	public override void Initialize(string appVersion, string appPlatform)
	{
	}

	public override void TrackEvent(AnalyticsAgent.EventInfo eventInfo)
	{
	}
}
