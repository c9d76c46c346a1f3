// Stands in for the Android Native plugin's UnionAssets.FLE event: what a string-named plugin event hands to its listeners.
namespace UnionAssets.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		internal CEvent(object data)
		{
			this.data = data;
		}

		public object data;
	}
}
