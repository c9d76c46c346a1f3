/*
 * Opens a store page for an app id by building a market-specific URL and handing it to
 * Application.OpenURL.
 */
using UnityEngine;

public class AppMarket
{
	public enum MarketType
	{
		GooglePlay, IOS, Samsung, FullUrl
	}

    public static void Open(string appId, MarketType marketType)
    {
		switch(marketType)
		{
		case MarketType.GooglePlay:
			Application.OpenURL(string.Format("market://details?id={0}", appId));
			break;
		case MarketType.IOS:
			Application.OpenURL(string.Format("http://itunes.apple.com/app/{0}", appId));
			break;
		case MarketType.Samsung:
			Application.OpenURL(string.Format("samsungapps://ProductDetail/{0}", appId));
			break;
		// Here appId must already be the complete URL, passed on unchanged.
		case MarketType.FullUrl:
			Application.OpenURL(appId);
			break;
		}
    }
}
