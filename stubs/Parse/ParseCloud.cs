// Stands in for the Parse SDK's ParseCloud: the project holds no cloud code, so every function call fails as unknown.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return ParseServer.Run<T>(() =>
			{
				throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
			});
		}
	}
}
