// Stands in for the Parse SDK's ParseObject: a row of the back end (ParseServer), edited locally and saved.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		internal readonly string ClassName;
		internal Dictionary<string, object> data = new Dictionary<string, object>();
		internal HashSet<string> dirtyKeys = new HashSet<string>();

		internal ParseObject(string className)
		{
			ClassName = className;
		}

		public object this[string key]
		{
			get
			{
				return data[key];
			}
			set
			{
				data[key] = value;
				dirtyKeys.Add(key);
			}
		}

		public bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			return (T)this[key];
		}

		public ICollection<string> Keys
		{
			get
			{
				return data.Keys;
			}
		}

		public bool IsDirty
		{
			get
			{
				return dirtyKeys.Count > 0;
			}
		}

		public string ObjectId { get; internal set; }

		public DateTime? UpdatedAt { get; internal set; }

		public Task SaveAsync()
		{
			return ParseServer.Run<object>(() =>
			{
				ParseServer.Save(this);
				return null;
			});
		}

		public Task DeleteAsync()
		{
			return ParseServer.Run<object>(() =>
			{
				ParseServer.Delete(this);
				return null;
			});
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		// For tests: a row the back end already holds under this id, as its dashboard would have it.
		public static void StoreForTest(string className, string objectId, IDictionary<string, object> fields)
		{
			ParseServer.Store(className, objectId, fields);
		}
	}
}
