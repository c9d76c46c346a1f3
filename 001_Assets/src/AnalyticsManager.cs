using System.Collections.Generic;

/// <summary>
/// Hands every tracked event to the analytics agents that are available on this build.
/// </summary>
public class AnalyticsManager : AbstractSingleton<AnalyticsManager, AnalyticsManager>
{
	private List<AnalyticsAgent> agents = new List<AnalyticsAgent>();


	/// <summary>
	/// Builds the agent list afresh, so a second call (the game scene loaded again) does not add
	/// the agents twice. Until it runs, tracked events go nowhere.
	/// </summary>
	public void Initialize()
	{
		agents = new List<AnalyticsAgent>();

		AnalyticsAgent[] all = { new AnalyticsAgentInfinario(), new AnalyticsAgentFlurry(), new AnalyticsAgentGoogle() };
		foreach (AnalyticsAgent agent in all)
		{
			if (agent.IsAvailable)
			{
				agent.Initialize(Game.versionAndroid, "Android");
				agents.Add(agent);
			}
		}
	}


	public void TrackEvent(AnalyticsAgent.EventInfo eventInfo)
	{
		foreach (AnalyticsAgent agent in agents)
		{
			agent.TrackEvent(eventInfo);
		}
	}
}
