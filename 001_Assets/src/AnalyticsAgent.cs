/*
 * Defines the contract for an analytics backend (availability, setup with app version and
 * platform, event tracking) and a nested event type whose name is fixed at construction and whose
 * string properties are added by chaining.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AnalyticsAgent
{
	public abstract bool IsAvailable { get; }

	public abstract void Initialize(string appVersion, string appPlatform);

	public abstract void TrackEvent(EventInfo eventInfo);

	public class EventInfo
	{
		private Dictionary<string, string> properties;

		public EventInfo(string name)
		{
			Name = name;
			properties = null;
		}

		public string Name { get; private set; }

		public Dictionary<string, string> Properties
		{
			get { return this.properties; }
		}

		public string PropertiesString
		{
			get
			{
				string retVal = string.Empty;
				// Null and zero-entry properties both render as "empty"; otherwise each pair
				// becomes "key = value; ".
				if ((Properties == null) || (Properties.Count < 1))
				{
					retVal = "empty";
				}
				else
				{
					foreach (var prop in Properties)
					{
						retVal += string.Format("{0} = {1}; ", prop.Key, prop.Value);
					}
				}
				return retVal;
			}
		}

		/// <summary>
		/// The dictionary is created only on the first Add, so an event with no properties keeps
		/// Properties null; a repeated key makes Dictionary.Add throw.
		/// </summary>
		public EventInfo Add(string key, string value)
		{
			if (this.properties == null)
			{
				this.properties = new Dictionary<string, string>();
			}
			this.properties.Add(key, value);
			return this;
		}
	}
}
