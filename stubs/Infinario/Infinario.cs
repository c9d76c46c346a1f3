// Stands in for the Infinario analytics SDK: the player's properties and tracked events are kept in memory, nothing is sent.
using System.Collections.Generic;

namespace Infinario
{
	public class Infinario
	{
		// For tests: the player properties given through Update.
		public static Dictionary<string, string> PlayerProperties = new Dictionary<string, string>();
		// For tests: the events tracked, in order, each with its properties (null when it had none).
		public static List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public Infinario(string projectToken)
		{
		}

		public void Update(Dictionary<string, string> properties)
		{
			foreach (KeyValuePair<string, string> property in properties)
			{
				PlayerProperties[property.Key] = property.Value;
			}
		}

		public void Track(string eventType)
		{
			Track(eventType, null);
		}

		public void Track(string eventType, Dictionary<string, string> properties)
		{
			TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventType, properties));
		}
	}
}
