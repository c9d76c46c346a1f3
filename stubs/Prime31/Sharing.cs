// Stands in for Prime31's WinPhoneEssentials Sharing: a store page asked for does not open.
namespace Prime31.WinPhoneEssentials
{
	public static class Sharing
	{
		public static void showMarketplaceDetailPage(string appId)
		{
		}
	}
}
