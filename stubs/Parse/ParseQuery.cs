// Stands in for the Parse SDK's ParseQuery<T>: an immutable query over one class of the back end (ParseServer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		internal readonly string ClassName;
		readonly List<Func<IDictionary<string, object>, bool>> wheres;
		readonly string orderKey;
		readonly bool descending;
		readonly int skip;
		readonly int limit;

		/// <summary>
		/// T plays no part here: this stub always queries the user class, while Parse takes the
		/// class name from T's registered subclass.
		/// </summary>
		public ParseQuery() : this(ParseUser.UserClassName)
		{
		}

		internal ParseQuery(string className) : this(className, new List<Func<IDictionary<string, object>, bool>>(), null, false, 0, 100)
		{
		}

		ParseQuery(string className, List<Func<IDictionary<string, object>, bool>> wheres, string orderKey, bool descending, int skip, int limit)
		{
			ClassName = className;
			this.wheres = wheres;
			this.orderKey = orderKey;
			this.descending = descending;
			this.skip = skip;
			this.limit = limit;
		}

		ParseQuery<T> Where(Func<IDictionary<string, object>, bool> where)
		{
			List<Func<IDictionary<string, object>, bool>> all = new List<Func<IDictionary<string, object>, bool>>(wheres);
			all.Add(where);
			return new ParseQuery<T>(ClassName, all, orderKey, descending, skip, limit);
		}

		internal bool Matches(IDictionary<string, object> row)
		{
			return wheres.All(where => where(row));
		}

		// Every part of the given queries but their where-clauses is dropped, as with Parse's $or; a query
		// without where-clauses matches every row.
		internal ParseQuery<T> OrWith(ParseQuery<T>[] queries)
		{
			List<ParseQuery<T>> all = new List<ParseQuery<T>>(queries);
			all.Add(this);
			return new ParseQuery<T>(ClassName).Where(row => all.Any(query => query.Matches(row)));
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(row => ParseServer.Same(ParseServer.Value(row, key), value));
		}

		// Rows without the key match as well.
		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			return Where(row => !ParseServer.Same(ParseServer.Value(row, key), value));
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Where(row => ParseServer.Compare(ParseServer.Value(row, key), value) > 0);
		}

		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
		{
			return Where(row => ParseServer.Compare(ParseServer.Value(row, key), value) >= 0);
		}

		public ParseQuery<T> WhereExists(string key)
		{
			return Where(row => row.ContainsKey(key));
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return new ParseQuery<T>(ClassName, wheres, key, false, skip, limit);
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			return new ParseQuery<T>(ClassName, wheres, key, true, skip, limit);
		}

		public ParseQuery<T> Skip(int count)
		{
			return new ParseQuery<T>(ClassName, wheres, orderKey, descending, count, limit);
		}

		public ParseQuery<T> Limit(int count)
		{
			return new ParseQuery<T>(ClassName, wheres, orderKey, descending, skip, count);
		}

		internal IEnumerable<R> Order<R>(IEnumerable<R> rows, Func<R, IDictionary<string, object>> data)
		{
			if (orderKey == null)
			{
				return rows;
			}
			Comparer<object> compare = Comparer<object>.Create(ParseServer.Order);
			Func<R, object> value = row => ParseServer.Value(data(row), orderKey);
			return descending ? rows.OrderByDescending(value, compare) : rows.OrderBy(value, compare);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseServer.Run(() => ParseServer.Find(this, skip, limit));
		}

		public Task<T> FirstAsync()
		{
			return ParseServer.Run(() =>
			{
				T first = ParseServer.Find(this, skip, 1).FirstOrDefault();
				if (first == null)
				{
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				}
				return first;
			});
		}

		public Task<int> CountAsync()
		{
			return ParseServer.Run(() => ParseServer.Find(this, 0, int.MaxValue).Count());
		}

		public Task<T> GetAsync(string objectId)
		{
			return ParseServer.Run(() =>
			{
				T found = ParseServer.Find(this, 0, int.MaxValue).FirstOrDefault(row => row.ObjectId == objectId);
				if (found == null)
				{
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No object with id " + objectId + ".");
				}
				return found;
			});
		}
	}

	public static class ParseExtensions
	{
		// The query itself is one of the alternatives.
		public static ParseQuery<T> Or<T>(this ParseQuery<T> source, params ParseQuery<T>[] queries) where T : ParseObject
		{
			return source.OrWith(queries);
		}
	}
}
