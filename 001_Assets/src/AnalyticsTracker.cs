/// <summary>
/// Turns game actions into analytics events. Each public method builds an AnalyticsAgent.EventInfo
/// with a fixed name and chains Add calls for its string parameters. It then passes the event to
/// Track, which forwards it to AnalyticsManager.Instance.TrackEvent. Enum values are sent by their
/// ToString names. MoreGamesClicked and StarterPackClicked work out the place themselves from which
/// windows are active; the other methods take the place from the caller.
/// </summary>
public class AnalyticsTracker : AbstractSingleton<AnalyticsTracker, AnalyticsTracker>
{
	/// <summary>
	/// Sent as the "place" value by its name, so renaming a member changes the text that gets
	/// recorded.
	/// </summary>
	public enum GamePlaceTypes
	{
		Unknown,
		MainMenu,
		Pause,
		SaveMe,
		RunStart,
		RunEnd,
		ShopWindow,
		RankWindow,
		Game,
	}
	
	
	public enum MoreGamesTypes
	{
		Unknown,
		BlitzBlotz,
		DropHunt,
		GunSpell_1,
		GunSpell_2,
	}
	
	
	public enum ShopItemTypes
	{
		Unknown,
		CoinPack,
		Skin,
		Upgrade,
		Lifes,
		Special,
		Other,
	}
	
	
	public enum StarterPackButtonTypes
	{
		Unknown,
		Next,
		BuyForCoins,
		BuyForInApp,
	}
	
	
	public enum StartBoostTypes
	{
		Unknown,
		StartBoots,
		EndBoots,
		Shield,
		FreeBoost,
	}
	
	
	public enum SaveMeSuccessTypes
	{
		Unknown,
		Coins,
		VideoAd,
		MoreGames,
		FacebookLogin,
		FriendsInvite,
	}
	
	
	public enum SocialButtonTypes
	{
		Unknown,
		Facebook,
		GooglePlus,
		Twitter,
		Quatedor,
	}
	
	
	/// <summary>
	/// Every public method here ends in this call, which hands the built event to AnalyticsManager.
	/// </summary>
	private void Track(AnalyticsAgent.EventInfo eventInfo)
	{
		AnalyticsManager.Instance.TrackEvent(eventInfo);
	}
	
	
	/// <summary>
	/// activeSelf reads only the object's own flag, so a menu under an inactive parent still counts
	/// as active. The null check runs first, so a missing controller is never dereferenced.
	/// </summary>
	private bool IsMainMenuActive()
	{
		return MainMenuController.main != null && MainMenuController.main.gameObject.activeSelf;
	}
	
	
	private bool IsShopOpened()
	{
		return UIManager.instant.shopWindow != null && UIManager.instant.shopWindow.activeSelf;
	}
	
	
	private bool IsPauseMenuActive()
	{
		return UIManager.instant.pauseWindow != null && UIManager.instant.pauseWindow.activeSelf;
	}
	
	
	public void MoreGamesClicked(MoreGamesTypes moreGamesType)
	{
		bool isMainMenuActive = IsMainMenuActive();
		bool isPauseMenuActive = IsPauseMenuActive();
		
		GamePlaceTypes gamePlaceType = GamePlaceTypes.Unknown;
		
		// The main menu takes priority over pause. When neither is active, the click is credited
		// to RunEnd, so Unknown is never sent.
		if (isMainMenuActive)
			gamePlaceType = GamePlaceTypes.MainMenu;
		else
		if (isPauseMenuActive)
			gamePlaceType = GamePlaceTypes.Pause;
		else
			gamePlaceType = GamePlaceTypes.RunEnd;
		
		Track(
			(new AnalyticsAgent.EventInfo("more_games_clicked")).Add("game", moreGamesType.ToString()).Add("place", gamePlaceType.ToString())
		);
	}
	
	
	public void RestartClicked(GamePlaceTypes gamePlaceType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("restart_clicked")).Add("place", gamePlaceType.ToString())
		);
	}
	
	
	public void TutorialCompleted()
	{
		Track(
			(new AnalyticsAgent.EventInfo("tutorial_completed"))
		);
	}
	
	
	public void LevelCompleted(int levelNumber)
	{
		Track(
			(new AnalyticsAgent.EventInfo("level_completed")).Add("level", levelNumber.ToString())
		);
	}
	
	
	/// <summary>
	/// float.ToString uses the current culture, so 1.5 minutes may be sent as "1,5" on some
	/// devices.
	/// </summary>
	public void MinutesSession(float minutesCount)
	{
		Track(
			(new AnalyticsAgent.EventInfo("minutes_session")).Add("minutes", minutesCount.ToString())
		);
	}
	
	
	public void LocationReached(LocationsController.LocationType locationType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("location_reached")).Add("location", locationType.ToString())
		);
	}
	
	
	public void ShopClicked(GamePlaceTypes gamePlaceType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("shop_clicked")).Add("place", gamePlaceType.ToString())
		);
	}
	
	
	public void ShopItemClicked(ShopItemTypes itemType, string itemName)
	{
		// itemName is sent unchanged, and the type is sent by its enum name.
		Track(
			(new AnalyticsAgent.EventInfo("shop_item_clicked")).Add("type", itemType.ToString()).Add("name", itemName)
		);
	}
	
	
	public void ShopItemBought(ShopItemTypes itemType, string itemName)
	{
		Track(
			(new AnalyticsAgent.EventInfo("shop_item_bought")).Add("type", itemType.ToString()).Add("name", itemName)
		);
	}
	
	
	public void StarterPackClicked(StarterPackButtonTypes buttonType)
	{
		bool isMainMenuActive = IsMainMenuActive();
		bool isShopOpened = IsShopOpened();
		
		GamePlaceTypes gamePlaceType = GamePlaceTypes.Unknown;
		
		// An open shop wins even when the main menu is also active, and both closed gives Game.
		// These three branches cover every combination, so Unknown is never reported.
		if (!isMainMenuActive && !isShopOpened)
			gamePlaceType = GamePlaceTypes.Game;
		else
		if (isShopOpened)
			gamePlaceType = GamePlaceTypes.ShopWindow;
		else
		if (isMainMenuActive)
			gamePlaceType = GamePlaceTypes.MainMenu;
		
		Track(
			(new AnalyticsAgent.EventInfo("starter_pack_clicked")).Add("place", gamePlaceType.ToString()).Add("button", buttonType.ToString())
		);
	}
	
	
	public void ShowVideoAdClicked(GamePlaceTypes gamePlaceType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("video_ad_show_clicked")).Add("place", gamePlaceType.ToString())
		);
	}
	
	
	public void CollectBonusEachTotal(string bonusName, int totalCount)
	{
		Track(
			(new AnalyticsAgent.EventInfo("collect_bonus_each_total")).Add("bonus", bonusName).Add("count", totalCount.ToString())
		);
	}
	
	
	public void SaveMeShow()
	{
		Track(
			(new AnalyticsAgent.EventInfo("save_me_show"))
		);
	}
	
	
	public void SaveMeSuccess(SaveMeSuccessTypes successType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("save_me_success")).Add("type", successType.ToString())
		);
	}
	
	
	public void LoginFacebookClicked(GamePlaceTypes gamePlaceType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("login_fb_clicked")).Add("place", gamePlaceType.ToString())
		);
	}
	
	
	public void InviteFriendsClicked(GamePlaceTypes gamePlaceType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("invite_fb_clicked")).Add("place", gamePlaceType.ToString())
		);
	}
	
	
	public void SocialButtonClicked(SocialButtonTypes socialType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("social_button_clicked")).Add("social", socialType.ToString())
		);
	}
	
	
	public void StartBoostClicked(StartBoostTypes boostType)
	{
		Track(
			(new AnalyticsAgent.EventInfo("start_boost_clicked")).Add("boost", boostType.ToString())
		);
	}
	
	
	public void RunMetersN(int metersCount)
	{
		// Zero or negative counts send nothing. A count of 500 gives the event name "run_500m", so
		// each distance becomes its own event name rather than a parameter.
		if (metersCount > 0)
		{
			Track(
				(new AnalyticsAgent.EventInfo(string.Format("run_{0}m", metersCount)))
			);
		}
	}
}
