/*
 * Sends events to the Infinario client: Initialize creates the client and reports platform and
 * version, and it must run before TrackEvent uses the client.
 */
using UnityEngine;
using System.Collections.Generic;
using Infinario;

public class AnalyticsAgentInfinario : AnalyticsAgent
{
	private const string TOKEN = "YOUR_INFINARIO_PROJECT_TOKEN";

	private Infinario.Infinario infinario;

	public override bool IsAvailable
	{
		get { return true; }
	}

	public override void Initialize(string appVersion, string appPlatform)
	{
		this.infinario = new Infinario.Infinario(TOKEN);

		this.infinario.Update(new Dictionary<string, string>()
		{
			{"platform", appPlatform},
			{"version", appVersion}
		});
	}

	public override void TrackEvent(AnalyticsAgent.EventInfo eventInfo)
	{
		// Events that never had Add called have null Properties, so they use the name-only Track
		// call.
		if (eventInfo.Properties != null)
		{
			infinario.Track(eventInfo.Name, eventInfo.Properties);
		}
		else
		{
			infinario.Track(eventInfo.Name);
		}
	}
}
