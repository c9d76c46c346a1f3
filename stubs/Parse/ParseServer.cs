// Stands in for the Parse back end itself: users and objects per class, kept in the file Engine.ParseFile as a server keeps
// its data: read when first used, written after each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	internal static class ParseServer
	{
		class Row
		{
			public string ObjectId;
			public DateTime UpdatedAt;
			public Dictionary<string, object> Data = new Dictionary<string, object>();
			public string Password;
			public string FacebookId;
		}

		static object gate = new object();
		static JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		static Dictionary<string, List<Row>> classes;

		// Parse tasks complete at once: faulted on an error, never cancelled.
		internal static Task<T> Run<T>(Func<T> work)
		{
			try
			{
				return Task.FromResult(work());
			}
			catch (Exception e)
			{
				return Task.FromException<T>(e);
			}
		}

		// The file is read again on its next use, as after a restart of the game.
		internal static void Unload()
		{
			lock (gate)
			{
				classes = null;
			}
		}

		static List<Row> Rows(string className)
		{
			if (classes == null)
			{
				classes = File.Exists(Engine.ParseFile) ? JsonSerializer.Deserialize<Dictionary<string, List<Row>>>(File.ReadAllText(Engine.ParseFile), json) : new Dictionary<string, List<Row>>();
				foreach (Row row in classes.Values.SelectMany(rows => rows))
				{
					foreach (string key in row.Data.Keys.ToList())
					{
						row.Data[key] = Read(row.Data[key]);
					}
				}
			}
			List<Row> rows;
			if (!classes.TryGetValue(className, out rows))
			{
				rows = new List<Row>();
				classes[className] = rows;
			}
			return rows;
		}

		// A value of the file as the game stored it: integers as long, other numbers as double.
		static object Read(object value)
		{
			JsonElement element = (JsonElement)value;
			long integer;
			switch (element.ValueKind)
			{
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return element.GetBoolean();
				case JsonValueKind.Null:
					return null;
				default:
					return value;
			}
		}

		static void Keep()
		{
			File.WriteAllText(Engine.ParseFile, JsonSerializer.Serialize(classes, json));
		}

		static Row NewRow(string className)
		{
			Row row = new Row();
			row.ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
			row.UpdatedAt = DateTime.UtcNow;
			Rows(className).Add(row);
			return row;
		}

		static void Write(ParseObject obj, Row row, IEnumerable<string> keys)
		{
			foreach (string key in keys.ToList())
			{
				row.Data[key] = Stored(obj.data[key]);
			}
			row.UpdatedAt = DateTime.UtcNow;
			obj.ObjectId = row.ObjectId;
			obj.UpdatedAt = row.UpdatedAt;
			obj.dirtyKeys.Clear();
		}

		static T Fetched<T>(string className, Row row) where T : ParseObject
		{
			ParseObject obj = className == ParseUser.UserClassName ? new ParseUser() : new ParseObject(className);
			obj.data = new Dictionary<string, object>(row.Data);
			obj.ObjectId = row.ObjectId;
			obj.UpdatedAt = row.UpdatedAt;
			return (T)obj;
		}

		internal static void SignUp(ParseUser user)
		{
			lock (gate)
			{
				if (Rows(ParseUser.UserClassName).Any(row => Equals(Value(row.Data, "username"), user.Username)))
				{
					throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Username " + user.Username + " is already taken.");
				}
				Row created = NewRow(ParseUser.UserClassName);
				created.Password = user.password;
				Write(user, created, user.data.Keys);
				Keep();
			}
		}

		internal static void Save(ParseObject obj)
		{
			lock (gate)
			{
				if (obj.ObjectId == null)
				{
					Write(obj, NewRow(obj.ClassName), obj.data.Keys);
					Keep();
					return;
				}
				Row row = Rows(obj.ClassName).FirstOrDefault(r => r.ObjectId == obj.ObjectId);
				if (row == null)
				{
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
				}
				// Only the keys changed on this copy are sent, as the real SDK does.
				Write(obj, row, obj.dirtyKeys);
				Keep();
			}
		}

		internal static void Delete(ParseObject obj)
		{
			lock (gate)
			{
				if (Rows(obj.ClassName).RemoveAll(r => r.ObjectId == obj.ObjectId) == 0)
				{
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
				}
				Keep();
			}
		}

		internal static void Store(string className, string objectId, IDictionary<string, object> fields)
		{
			lock (gate)
			{
				Row row = NewRow(className);
				row.ObjectId = objectId;
				foreach (KeyValuePair<string, object> field in fields)
				{
					row.Data[field.Key] = Stored(field.Value);
				}
				Keep();
			}
		}

		internal static ParseUser LogIn(string username, string password)
		{
			lock (gate)
			{
				Row row = Rows(ParseUser.UserClassName).FirstOrDefault(r => Equals(Value(r.Data, "username"), username) && r.Password == password);
				if (row == null)
				{
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "invalid login parameters");
				}
				return Fetched<ParseUser>(ParseUser.UserClassName, row);
			}
		}

		// The account linked to this Facebook user, created on its first login.
		internal static ParseUser LogInWithFacebook(string facebookUserId)
		{
			lock (gate)
			{
				Row row = Rows(ParseUser.UserClassName).FirstOrDefault(r => r.FacebookId == facebookUserId);
				if (row == null)
				{
					row = NewRow(ParseUser.UserClassName);
					row.FacebookId = facebookUserId;
					row.Data["username"] = Guid.NewGuid().ToString("N").Substring(0, 25);
					Keep();
				}
				return Fetched<ParseUser>(ParseUser.UserClassName, row);
			}
		}

		internal static IEnumerable<T> Find<T>(ParseQuery<T> query, int skip, int limit) where T : ParseObject
		{
			lock (gate)
			{
				IEnumerable<Row> matches = Rows(query.ClassName).Where(row => query.Matches(row.Data));
				return query.Order(matches, row => row.Data).Skip(skip).Take(limit).Select(row => Fetched<T>(query.ClassName, row)).ToList();
			}
		}

		internal static object Value(IDictionary<string, object> row, string key)
		{
			object value;
			row.TryGetValue(key, out value);
			return value;
		}

		// Numbers are kept as JSON has them: integers as long, the rest as double.
		static object Stored(object value)
		{
			if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
			{
				return Convert.ToInt64(value);
			}
			if (value is float || value is double || value is decimal)
			{
				return Convert.ToDouble(value);
			}
			return value;
		}

		static bool IsNumber(object value)
		{
			return Stored(value) is long || Stored(value) is double;
		}

		internal static bool Same(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b))
			{
				return Compare(a, b) == 0;
			}
			return Equals(a, b);
		}

		// Null when the two values cannot be compared.
		internal static int? Compare(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b))
			{
				object x = Stored(a);
				object y = Stored(b);
				if (x is long && y is long)
				{
					return ((long)x).CompareTo((long)y);
				}
				return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
			}
			if (a is string && b is string)
			{
				return string.CompareOrdinal((string)a, (string)b);
			}
			if (a is bool && b is bool)
			{
				return ((bool)a).CompareTo((bool)b);
			}
			return null;
		}

		// Sort order: missing values first, then booleans, numbers, strings.
		internal static int Order(object a, object b)
		{
			int rank = Rank(a).CompareTo(Rank(b));
			return rank != 0 ? rank : Compare(a, b) ?? 0;
		}

		static int Rank(object value)
		{
			return value == null ? 0 : value is bool ? 1 : IsNumber(value) ? 2 : value is string ? 3 : 4;
		}
	}
}
