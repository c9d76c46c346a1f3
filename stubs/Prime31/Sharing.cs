// Stands in for Prime31's WinPhoneEssentials Sharing: store pages asked for are recorded in memory, nothing opens.
using System.Collections.Generic;

namespace Prime31.WinPhoneEssentials
{
	public static class Sharing
	{
		// For tests: the app ids whose store page was asked for, in order.
		public static List<string> ShownMarketplacePages = new List<string>();

		public static void showMarketplaceDetailPage(string appId)
		{
			ShownMarketplacePages.Add(appId);
		}
	}
}
