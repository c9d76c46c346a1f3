public class AnalyticsAgentGoogle : AnalyticsAgent
{
	private const string TOKEN = "GOOGLE ANALYTICS APP TOKEN";
	
	
	/// <summary>
	/// Reports false, so this agent never takes part in tracking.
	/// </summary>
	public override bool IsAvailable					{ get { return false; } }
}
