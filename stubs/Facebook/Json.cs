// Stands in for the Facebook SDK's Facebook.MiniJSON.Json: the same parser as MiniJSON.Json.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return global::MiniJSON.Json.Deserialize(json);
		}
	}
}
