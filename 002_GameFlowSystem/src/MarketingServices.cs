/*
 * Collects gameplay, store, social and login analytics and forwards each item as an event or as a
 * user attribute to every registered logger. Public Log methods build a string dictionary, often
 * from counters read from PersistentManager and TransientDataManager. They pass it to the private
 * LogEvent, LogEventWithParams, LogPurchaseEvent, LogIAPEvent or LogAttributes, which loop over
 * _eventLoggers or _attributeLoggers. Every event sent through the four event helpers is also
 * checked against the AnalyticsMenuEvent config and may be queued per menu location in
 * _menuEvents; LogMenuEvent later drains those queues one entry per menu visit. Start must run
 * before any logging: it builds the SwrveService, starts the other SDKs so they can reuse its user
 * id, then registers the loggers and creates the queues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Service singleton reached through UnityService&lt;MarketingServices&gt;.Instance; its overridden
/// Start performs all setup, and most Log methods only reach loggers after that has run.
/// </summary>
public class MarketingServices : UnityService<MarketingServices>
{
    /// <summary>
    /// Set by LogIAPStoreEnter and read by LogIAPStoreExit to measure how long the store stayed
    /// open, so the exit call must follow an enter call.
    /// </summary>
    private DateTime _iAPStoreEnter;

    /// <summary>
    /// Created in InitSwrve during Start; it is the source of the user id handed to AppsFlyer and
    /// GA, and its Analytics object is registered as both an attribute and an event logger.
    /// </summary>
    private SwrveService _swrveService;
    /// <summary>
    /// Component created in InitHelpshift; only kept here so the manager object exists under the
    /// service manager's transform.
    /// </summary>
    private HelpshiftManager _helpshiftManager;

    // Store queues for the events in each different menu
    private Dictionary<MenuEventLocation, Queue<string>> _menuEvents = new Dictionary<MenuEventLocation, Queue<string>>();

    /// <summary>
    /// Never added to _eventLoggers, so it receives only the direct IAP call made in
    /// LogIAPCompleted.
    /// </summary>
    private AppsFlyerAnalytics _appsFlyerAnalytics = new AppsFlyerAnalytics();
    /// <summary>
    /// Registered as an event logger in OnAnalyticsStart, so it receives every event but no
    /// attributes.
    /// </summary>
    private HelpshiftAnalytics _helpshiftAnalytics = new HelpshiftAnalytics();

    /// <summary>
    /// Receivers of LogAttributes; RegisterAttributeLogger keeps each instance in the list at most
    /// once.
    /// </summary>
    private List<IAnalyticsAttribute> _attributeLoggers = new List<IAnalyticsAttribute>();
    /// <summary>
    /// Receivers of every event helper, called in registration order; RegisterEventLogger keeps
    /// each instance in the list at most once.
    /// </summary>
    private List<IAnalyticsEvent> _eventLoggers = new List<IAnalyticsEvent>();

    #region CUSTOMIZATION
    /// <summary>
    /// item.customization.enter_store
    /// </summary>
    public void LogCustomizationEntered()
    {
        // Also reached from LogVisitMenu when the menu name is exactly "MyGolfer".
        LogEvent("item.customization.enter_store");
    }
	
	/// <summary>
    /// item.customization.gender
    /// </summary>
	public void LogGenderSelected()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
		// Reads the gender already stored in the profile, so the caller must save the selection
		// before calling this.
		eventParams.Add("gender", UnityService<PersistentManager>.Instance.ProfileCustomization.Gender.ToString());
        LogEventWithParams("item.customization.gender", eventParams);		
    }

    /// <summary>
    /// item.customization.start_purchase
    /// </summary>
    public void LogCustomizationItemPurchaseStarted(string itemId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("customization_item_ID", itemId.ToString());
        LogEventWithParams("item.customization.start_purchase", eventParams);
    }

    /// <summary>
    /// item.customization.complete_purchase
    /// </summary>
    public void LogCustomizationItemPurchaseCompleted(string itemId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("customization_item_ID", itemId.ToString());
		// The running total is read from the profile, so it only includes this item if the
		// purchase was recorded there before this call.
		eventParams.Add("total_#_of_custom_items", UnityService<PersistentManager>.Instance.ProfileCustomization.NumItemsBought.ToString());
        LogEventWithParams("item.customization.complete_purchase", eventParams);
    }

    /// <summary>
    /// Takes an int id, unlike the ball, club and power-up variants, which take strings; the
    /// parameter key is the same as in the completed-purchase events.
    /// </summary>
    public void LogNotEnoughSCCustomizationItem(int itemId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("customization_item_ID", itemId.ToString());
        LogEventWithParams("item.not_enough_SC_purchase.customization_item", eventParams);
    }

    public void LogNotEnoughSCBall(string itemId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Ball ID", itemId);
        LogEventWithParams("item.not_enough_SC_purchase.ball", eventParams);
    }

    public void LogNotEnoughSCClub(string itemId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Club ID", itemId);
        LogEventWithParams("item.not_enough_SC_purchase.club", eventParams);
    }

    public void LogNotEnoughSCPowerUp(string itemId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("PowerUp Type", itemId);
        LogEventWithParams("item.not_enough_SC_purchase.powerup", eventParams);
    }

    /// <summary>
    /// Records the player's answer to the buy-more-currency prompt; LogNotEnoughSCPopupNo records
    /// the other answer.
    /// </summary>
    public void LogNotEnoughSCPopupYes()
    {
        LogEvent("item.not_enough_SC_purchase.buy_more_SC.yes");
    }

    public void LogNotEnoughSCPopupNo()
    {
        LogEvent("item.not_enough_SC_purchase.buy_more_SC.no");
    }
    #endregion CUSTOMIZATION

    #region iAP
    public void LogIAPStoreEnter()
    {
        // Remembered so LogIAPStoreExit can compute the visit length.
        _iAPStoreEnter = DateTime.Now;
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // Sends the current soft currency balance as the parameter; FindWallet is assumed to
        // return a wallet for SoftCurrency.
        eventParams.Add("Soft Currency Remaining", UnityService<PersistentManager>.Instance.ProfileWallet.FindWallet(WalletName.SoftCurrency).Value.ToString());
        LogEventWithParams("monetization.store.enter", eventParams);
        // Also emits a generic "ui.visit" event with menu name "IAP", so a store visit appears in
        // both the monetization and the UI streams.
        LogVisitMenu("IAP");
    }

    public void LogIAPStoreExit()
    {
        // Whole seconds since the last LogIAPStoreEnter; the cast truncates, so a visit of 90.8
        // seconds is sent as "90".
        int visitDuration = (int)(DateTime.Now - _iAPStoreEnter).TotalSeconds;
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Visit Duration (sec)", visitDuration.ToString());
        LogEventWithParams("monetization.store.exit", eventParams);
    }

    /// <summary>
    /// Always logs the all-items start event with the raw product id, then either one VIP event or
    /// one per-product event, never both.
    /// </summary>
    public void LogIAPStartPurchase(string currency, string price, string productId, int productQuantity)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Pack Id", productId);
        LogEventWithParams("monetization.store.start_purchase.all_items", eventParams);

        // VIP products stop here with a single VIP event, so they never get the per-product event
        // with the star count.
        if (ConfigPattern<IAPDataConfig, IAPData>.Instance.IsVipItem(productId))
        {
            LogEvent("monetization.VIP.started_purchase");
            return;
        }

        eventParams = new Dictionary<string, string>();
        eventParams.Add("# Stars Collected", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetCollectedStars().ToString());
        // The event name ends with the store product name from ProductList rather than the raw id,
        // e.g. a product named P gives "monetization.store.start_purchase.P".
        LogEventWithParams("monetization.store.start_purchase." + ProductList.Instance.GetStoreProductName(productId), eventParams);
    }

    public void LogIAPFailed(string currency, string price, string productId, int productQuantity, string storeData1, string storeData2, string reason)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // Unlike the start event, the "Pack Id" parameter here is the store product name, not the
        // raw product id.
        eventParams.Add("Pack Id", ProductList.Instance.GetStoreProductName(productId));
        eventParams.Add("Reason for Failure", reason);
        LogEventWithParams("monetization.store.failed_purchase.all_items", eventParams);
    }

    public void LogIAPCompleted(string currency, string price, string productId, int productQuantity, string storeData1, string storeData2, string detail)
    {
        // Goes out first as a typed IAP event to every registered logger, which also feeds the
        // "IAP" menu-event check.
        LogIAP(currency, price, productId, productQuantity, storeData1, storeData2);

		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		// The pack totals and session count are read from profile statistics, so they reflect this
		// purchase only if it was recorded before the call.
		eventParams.Add("Total # SoftCurrency Packs Bought", UnityService<PersistentManager>.Instance.ProfilePlayerStats.IAPStat.GetSoftCurrencyPacksPurchased().ToString());
        eventParams.Add("Total # Unlockables Bought", UnityService<PersistentManager>.Instance.ProfilePlayerStats.IAPStat.GetUnlockablesPacksPurchased().ToString());
		eventParams.Add("Total # PowerUps Bought", UnityService<PersistentManager>.Instance.ProfilePlayerStats.IAPStat.GetPowerUpPacksPurchased().ToString());
		eventParams.Add("# of Sessions", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetGameSessions().ToString());
		eventParams.Add("Pack Id", ProductList.Instance.GetStoreProductName(productId));
        eventParams.Add("Completion Detail", detail);
		LogEventWithParams("monetization.store.complete_purchase.all_items", eventParams);
		
        // A fresh dictionary is built so the AppsFlyer call gets only the currency code and price,
        // not the totals sent above.
        eventParams = new Dictionary<string, string>();
        eventParams.Add("currency_code", currency);
        eventParams.Add("event_value", price);
        // Sent straight to the AppsFlyer wrapper, which is not in _eventLoggers, so no other
        // logger sees this dictionary.
        _appsFlyerAnalytics.LogIAPEvent(eventParams);
    }

    // Log the event of completing the purchase of a specific product, without any information about the specifics
    public void LogIAPItemCompleted(PurchaseProductType productType, string productId)
    {
        // VIP products produce only the VIP event, whatever productType is passed.
        if (ConfigPattern<IAPDataConfig, IAPData>.Instance.IsVipItem(productId))
        {
            LogEvent("monetization.VIP.completed_purchase");
            return;
        }
        
        // Only SoftCurrency and Unlockable produce a per-product event; any other product type
        // logs nothing here.
        switch (productType)
        {
            case PurchaseProductType.SoftCurrency:
                LogEvent("monetization.store.complete_purchase_currency." + ProductList.Instance.GetStoreProductName(productId));
                return;
            case PurchaseProductType.Unlockable:
                LogEvent("monetization.store.complete_purchase_unlockable." + ProductList.Instance.GetStoreProductName(productId));
                return;
        }
    }

	/// <summary>
	/// Sends user attributes, not an event: the all-packs total always, plus per-pack counters when
	/// the profile has statistics for this pack.
	/// </summary>
	public void LogIAPPackPurchasedCount(PurchaseProductType purchaseType, string productId, string packTitle, PurchaseLocation location)
	{
		Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
		// The key is "iap.all_packs"; string.Format only inserts the fixed text.
		eventAttributes.Add(string.Format("iap.{0}", "all_packs"), UnityService<PersistentManager>.Instance.ProfilePlayerStats.IAPStat.GetAllPacksPurchased().ToString());
		
		IAPStatistics.PackStat packStat = UnityService<PersistentManager>.Instance.ProfilePlayerStats.IAPStat.GetPackStat(purchaseType, productId);
		// A pack the profile has no statistics for adds nothing beyond the all-packs total.
		if (packStat != null)
		{
			// Purchases made from a Swrve location report the pack's total and its Swrve count
			// under the pack title, e.g. title T gives "iap.T" and "iap.T.swrve".
			if (location == PurchaseLocation.Swrve)
			{
				eventAttributes.Add(string.Format("iap.{0}", packTitle), packStat.Purchased.ToString());
				eventAttributes.Add(string.Format("iap.{0}.swrve", packTitle), packStat.PurchasedInSwrve.ToString());
			}
			else if (purchaseType == PurchaseProductType.PowerUp)
			{
				eventAttributes.Add(string.Format("iap.{0}.single_player", packTitle), packStat.PurchasedInSinglePlayer.ToString());
				eventAttributes.Add(string.Format("iap.{0}.daily", packTitle), packStat.PurchasedInDaily.ToString());
				eventAttributes.Add(string.Format("iap.{0}.ranked", packTitle), packStat.PurchasedInRanked.ToString());
				eventAttributes.Add(string.Format("iap.{0}.friendly", packTitle), packStat.PurchasedInFriendly.ToString());
			}
			else
			{
				// Every other pack bought outside Swrve reports only its shop-menu counter.
				eventAttributes.Add(string.Format("iap.{0}.shop_menu", packTitle), packStat.PurchasedInShopMenu.ToString());
			}
		}
		
		LogAttributes(eventAttributes);
	}

    public void LogFirstIAPCompleted(string productId)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Pack Id", ProductList.Instance.GetStoreProductName(productId));
        // Pairs the first purchase with how many sessions the player had played up to then.
        eventParams.Add("# of Sessions", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetGameSessions().ToString());
        LogEventWithParams("monetization.store.complete_purchase.first_purchase", eventParams);
    }
    #endregion iAP

    #region SPENDING
    public void LogFirstSpentAfterSCPurchased(string source)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Source Of Spending", source);
        // Logged under the monetization behavior name even though it records spending; the source
        // string is passed through unchanged.
        LogEventWithParams("monetization.behavior.first_purchase", eventParams);
    }
    #endregion SPENDING

    #region RESTORE
    public void LogRestoreIAPFailed(string reason)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Reason for Failure", reason);
        // Restore failures use the same "Reason for Failure" key as LogIAPFailed, but a different
        // event name.
        LogEventWithParams("monetization.store.failed_restore.all_items", eventParams);
    }

    public void LogItemRestoreCompleted(string productId)
    {
        // One event per restored product, named after its store product name;
        // LogRestoreIAPFinished marks the end of the whole restore.
        LogEvent("monetization.store.complete_restore_purchase." + ProductList.Instance.GetStoreProductName(productId));
    }

    public void LogRestoreIAPFinished()
    {
        LogEvent("monetization.store.complete_restore_purchase.all_items");
    }

    public void LogVipMembership()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // The bool is formatted by ToString, so the attribute value is "True" or "False".
        eventParams.Add("VIP Membership", UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership.ToString());
        LogAttributes(eventParams);
    }
    #endregion RESTORE

    #region SC
    public void LogSoftCurrencyEarned(int amount, string source)
    {
        // Reports the grant straight to the Swrve SDK as well as through the loggers; this uses
        // _swrveService directly, so Start must have run first.
        _swrveService.SDK.CurrencyGiven("SoftCurrency", amount);
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Source Of Earning", source);
        eventParams.Add("Currency Earned", amount.ToString());
        LogEventWithParams("soft_currency.flow.earned", eventParams);
    }

    /// <summary>
    /// Unlike earning, spending is not reported to the Swrve SDK's currency call, only as an event.
    /// </summary>
    public void LogSoftCurrencySpent(int amount, string source)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Source Of Spending", source);
        eventParams.Add("Currency Spent", amount.ToString());
        LogEventWithParams("soft_currency.flow.spent", eventParams);
    }
    #endregion SC

    #region ACHIEVEMENTS
    public void LogAchievementEarned(AchievementIdentifier result)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Title", result.ToString());
        // The same profile count is sent both as an event parameter and, below, as a user
        // attribute, so the two always agree.
        eventParams.Add("Total Achievements Earned", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetAchievementEarned().ToString());
        LogEventWithParams("gameplay.achievements", eventParams);

        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
		eventAttributes.Add("Total Achievements Earned", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetAchievementEarned().ToString());
        LogAttributes(eventAttributes);
    }
    #endregion ACHIEVEMENTS

    #region FTUE
    /// <summary>
    /// Logs one tutorial funnel step at most once per profile; returns true only when the step was
    /// logged and marked done, and false when not in the tutorial or already done.
    /// </summary>
    public bool LogFtueIfNotCompleted(FtueProgress.FunnelEvent step)
    {	
		// Keyed by the step's enum name; the indexer needs an entry for every step passed in.
		Dictionary<string,bool> progress = UnityService<PersistentManager>.Instance.ProfileFtue.SwrveEvents;
		string stepName = step.ToString();
		
		// Both conditions must hold: the player is currently in the tutorial and this step has not
		// been flagged yet.
		if(NFtueManager.Instance.InFtue && progress[stepName] == false)
		{
			// Steps with no case below log nothing but are still marked done and return true.
			switch(step)
			{
				case FtueProgress.FunnelEvent.FTUELoading:
					LogFtue("gameplay.tutorial.1_loading");
					break;
				case FtueProgress.FunnelEvent.FTUEGender:			
					Dictionary<string, string> eventParams = new Dictionary<string, string>();
					// The parameter key reuses the gender event's name and carries the gender
					// stored in the profile.
					eventParams.Add("item.customization.gender", UnityService<PersistentManager>.Instance.ProfileCustomization.Gender.ToString());
					LogFtue("gameplay.tutorial.2_gender", eventParams);
					break;
				case FtueProgress.FunnelEvent.FTUETapCareer:
					LogFtue("gameplay.tutorial.8_career");
					break;
				case FtueProgress.FunnelEvent.FTUETapTravel:
					LogFtue("gameplay.tutorial.9_travel_unlock");
					break;
				case FtueProgress.FunnelEvent.FTUEHole1Start:
					LogFtue("gameplay.tutorial.10_hole1_start");
					break;
                case FtueProgress.FunnelEvent.FTUEGearUp:
                    LogFtue("gameplay.tutorial.11_gearup");
                    break;
				case FtueProgress.FunnelEvent.FTUEHole1Complete:
					LogFtue("gameplay.tutorial.12_hole1_complete");
					break;
				case FtueProgress.FunnelEvent.FTUEViewJobs:
					LogFtue("gameplay.tutorial.13_jobs");
					break;
				case FtueProgress.FunnelEvent.FTUEPowerups:
					LogFtue("gameplay.tutorial.14_Power-up");
					break;
				case FtueProgress.FunnelEvent.FTUEHole3Complete:
					LogFtue("gameplay.tutorial.15_hole3_complete");
					break;	
				case FtueProgress.FunnelEvent.FTUEMyGolferCustomization:		
					Dictionary<string, string> outfitParams = new Dictionary<string, string>();
                    outfitParams.Add("Customization", UnityService<PersistentManager>.Instance.ProfileFtue.GolferItem);
								LogFtue("gameplay.tutorial.16_first_customization", outfitParams);
					break;
				case FtueProgress.FunnelEvent.FTUEVersusComplete:		
					Dictionary<string, string> versusParams = new Dictionary<string, string>();
					// The course comes from transient match data, whereas the daily step below
					// reads the last unlocked course and hole from the profile.
					versusParams.Add("gameplay.level.last_played", UnityService<TransientDataManager>.Instance.CurrentCourseId());
					LogFtue("gameplay.tutorial.17_first_versus", versusParams);
					break;
				case FtueProgress.FunnelEvent.FTUEDailyComplete:		
					Dictionary<string, string> dailyParams = new Dictionary<string, string>();
					dailyParams.Add("gameplay.level.last_played", UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedCourseAndHole());
					LogFtue("gameplay.tutorial.18_first_daily", dailyParams);
					break;
			}
			
			// Marks the step first and then flags the profile for saving, so it is not logged
			// again in this run and, once saved, on later runs.
			progress[stepName] = true;
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.FtueProgress);
			return true;
		}
		
		return false;
    }	
	
    /// <summary>
    /// Public entry point for tutorial events; a null dictionary sends a plain event instead of one
    /// with parameters.
    /// </summary>
    public void LogFtue(string eventId, Dictionary<string, string> eventParams = null)
    {
        LogFtueEventWithOptionalParams(eventId, eventParams);
    }

    public void LogInFtue()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Sends "True" or "False" depending on whether the tutorial is active at the time of the
        // call.
        eventAttributes.Add("In FTUE", NFtueManager.Instance.InFtue.ToString());
        LogAttributes(eventAttributes);
    }
    #endregion FTUE

    #region COURSE STARS
    /// <summary>
    /// Sends the updated star total as an attribute and then the star id as an event; starNumber is
    /// used as given in the id.
    /// </summary>
    public void LogCollectedStars(int levelNumber, int starNumber)
    {
        // Turns the zero-based course index into a one-based course number, e.g. index 0 becomes
        // course 1.
        int courseNumber = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(levelNumber) + 1; // 1. 2. 3...

        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Total Stars ", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetCollectedStars().ToString());
        LogAttributes(eventAttributes);

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Star_ID", GetStarId(courseNumber, levelNumber, starNumber));
        LogEventWithParams("gameplay.star_acquired", eventParams);
    }

    public void LogFailedStar(int levelNumber, int starIndex)
    {
        // Same course numbering as LogCollectedStars, but this method takes a zero-based star
        // index and adds 1 below, so index 0 reports star 1.
        int courseNumber = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(levelNumber) + 1; // 1. 2. 3...
        
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Star_ID", GetStarId(courseNumber, levelNumber, starIndex + 1));
        LogEventWithParams("gameplay.star_failed", eventParams);	
    }

    public void LogCourseUnlocked(int courseIndex)
    {
        // The index is made one-based for the name, e.g. courseIndex 2 gives
        // "gameplay.clubhouse.3.unlocked".
        LogEvent(string.Format("gameplay.clubhouse.{0}.unlocked", (courseIndex + 1).ToString()));
    }

    /// <summary>
    /// Builds the id text for the star events, e.g. course 2, level 7, star 3 gives "Start_2.7-3".
    /// </summary>
    private string GetStarId(int courseNumber, int levelNumber, int starNumber)
    {
        return string.Format("Start_{0}.{1}-{2}", courseNumber, levelNumber, starNumber);
    }
    #endregion COURSE STARS

    #region GAMEPLAY
    /// <summary>
    /// Log the event of completing a job of the higest level among all the completed or not completed.
    /// Note that the event could be be logged when its condition is passed on a player that has finished the last job
    /// </summary>
    public void LogJobCompleted()
    {
        // Sends a single event with no parameters; the caller decides when the condition described
        // above is met.
        LogEvent("gameplay.jobs.completed");
    }

    /// <summary>
    /// Always logs the begin event; when the profile has no best shot count for the level (0), it
    /// also logs first_played and, on day 0 since joining, a first-day event.
    /// </summary>
    public void LogLevelStarted(int levelNumber)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Level Number", levelNumber.ToString());
        LogEventWithParams("gameplay.level.begin", eventParams);

        // The same parameter dictionary is passed to all three events, so each carries only the
        // level number.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(levelNumber) == 0)
        {
            LogEventWithParams("gameplay.level.first_played", eventParams);
            // DaysSinceJoined returning 0 is treated as the install day.
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.DaysSinceJoined() == 0)
            {
                LogEventWithParams("gameplay.level.first_played_during_1st_day", eventParams);
            }
        }
    }

    public void LogLevelCompleted(int levelNumber)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Level Number", levelNumber.ToString());
        LogEventWithParams("gameplay.level.complete", eventParams);
    }

    public void LogLevelFailed(int levelNumber)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Level Number", levelNumber.ToString());
        LogEventWithParams("gameplay.level.fail", eventParams);
    }

    // Called when a single player game has been played - on game completed or failed screens
    public void LogSinglePlayerGamePlayed()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // Only an attribute is sent; the count is whatever the profile holds at call time.
        eventParams.Add("Single Player Games Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetSinglePlayerGamePlayed().ToString());
        LogAttributes(eventParams);
    }

    // Called after each game mode has finished playing (no matter won or lost)
    public void LogGamePlayed()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();

        // The total game count is sent both as this attribute and as the "# Game Played" event
        // parameter below.
        eventAttributes.Add("Games Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetTotalGamePlayed().ToString());
        LogAttributes(eventAttributes);

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        string gameModeName = UnityService<TransientDataManager>.Instance.CurrentGameMode.ToString();

        // Versus games are split by versus mode: Friendly stays "Friendly" and every other versus
        // mode is reported as "Ranked"; all other modes use the enum name.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
        {
            if (UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly)
            {
                gameModeName = "Friendly";
            }
            else
            {
                gameModeName = "Ranked";
            }
        }

        eventParams.Add("Game Mode", gameModeName);
        eventParams.Add("# Game Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetTotalGamePlayed().ToString());
        LogEventWithParams("gameplay.game_played", eventParams);

    }

    // Called after each game mode has finished playing with a player loss
    public void LogFailedGame(int levelNumber)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Total Failed Games", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetFailedGames().ToString());
        LogAttributes(eventParams);
    }

    public void LogLastGameTypePlayed(string lastGameType)
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Last Game Type Played", lastGameType);
        LogAttributes(eventAttributes);
    }

    /// <summary>
    /// Picks one event name from the hole result and attaches level, wind and tee distance.
    /// </summary>
    public void LogScore(int levelNumber, ScoreManager.Score score)
    {
        string eventName = string.Empty;
        Dictionary<string, string> eventParams = new Dictionary<string, string>();

        switch (score)
        {
            case ScoreManager.Score.Bogey:
                eventName = "gameplay.score.bogey";
                break;
            case ScoreManager.Score.Par:
                eventName = "gameplay.score.par";
                break;
            case ScoreManager.Score.Birdie:
                eventName = "gameplay.score.birdie";
                break;
            case ScoreManager.Score.Eagle:
                eventName = "gameplay.score.eagle";
                break;
            case ScoreManager.Score.Albatross:
                eventName = "gameplay.score.albatross";
                break;
            case ScoreManager.Score.HoleInOne:
				eventName = "gameplay.score.hole_in_one";
                break;
            // Any score value not listed, such as results worse than bogey, is reported as
            // "more_than_bogey".
            default:
                eventName = "gameplay.score.more_than_bogey";
                break;
        }

        eventParams.Add("Level Number",         levelNumber.ToString());
        // The wind force is cast to int before formatting, so it is sent as a whole number.
        eventParams.Add("Wind Velocity",        ((int)UnityService<TransientDataManager>.Instance.CurrentLevelInfo.WindForce).ToString());

        // Only TEE_TEE_POSITION_0 counts as "Short"; every other start position is reported as
        // "Long".
        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetTeePosition() == LevelInfo.StartPosition.TEE_TEE_POSITION_0)
        {
            eventParams.Add("Tee Distance", "Short");
        }
        else
        {
            eventParams.Add("Tee Distance", "Long");
        }

        LogEventWithParams(eventName, eventParams);
    }
    #endregion GAMEPLAY


    #region DAILIES

    public void LogVersusTutorialWin()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // The "last played" parameter is the profile's last unlocked course and hole, not the
        // course of the match just played.
        eventParams.Add("gameplay.level.last_played", UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedCourseAndHole());
        LogEventWithParams("gameplay.versus_mode.tutorial_win", eventParams);
    }

    public void LogVersusTutorialLose()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("gameplay.level.last_played", UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedCourseAndHole());
        LogEventWithParams("gameplay.versus_mode.tutorial_lose", eventParams);
    }

    /// <summary>
    /// gameplay.daily_complete.{{DayOfWeeK}}
    /// </summary>
    public void LogDailyCompleted()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Dailies Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetDailyPlayed().ToString());
        LogAttributes(eventAttributes);

        // Load rewards acquired for each day
        var rewardResults = new Dictionary<string, string>();

        DailyWeekTable.Day day = UnityService<DailyManager>.Instance.CurrentDaily.CurrentDay;
        // The reward list is chosen by the current day, so the event's keys change from day to
        // day.
        List<DailyData> dailyDataListToUse = ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(day);

        for (int i = 0; i < dailyDataListToUse.Count; i++)
        {
            // A reward counts as acquired when its list index is in the daily's acquired-index
            // set, e.g. three rewards with {0, 2} acquired give "true", "false", "true".
            bool rewardAcquired = UnityService<DailyManager>.Instance.CurrentDaily.RewardsAcquiredtIndex.Contains(i);
            // Keys are the rewards' TextLabelID values, which must be unique within the day's list
            // because Dictionary.Add throws on a duplicate key.
            rewardResults.Add(dailyDataListToUse[i].TextLabelID, rewardAcquired ? "true" : "false");
        }

        // The day enum's ToString is appended to the event name, so each day gets its own event.
        LogEventWithParams("gameplay.daily_complete." + UnityService<DailyManager>.Instance.CurrentDaily.CurrentDay, rewardResults);
    }

    /// <summary>
    /// gameplay.daily.complete_part_{{daily_number}}
    /// </summary>
    /// <param name="lastPartCompleted">The last daily part completed (2, 4, 6, 8, 10, 12)</param>
    public void LogDailySubPartCompleted(int lastPartCompleted)
    {
        // The part number is appended as is, e.g. 4 gives "gameplay.daily.complete_part_4".
        LogEvent("gameplay.daily.complete_part_" + lastPartCompleted);
    }

    /// <summary>
    /// gameplay.daily_start
    /// </summary>
    public void LogDailyStarted()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Dailies Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetDailyPlayed().ToString());
        // Like the completion event, the name ends with the current day, and the count is read
        // before or after the caller updates it, as the caller decides.
        LogEventWithParams("gameplay.daily_start." + UnityService<DailyManager>.Instance.CurrentDaily.CurrentDay, eventParams);
    }

    /// <summary>
    /// gameplay.daily.start_part_{{daily_number}}
    /// </summary>
    /// <param name="partStarted">The daily part that just started (1, 2, 3, 4, 5, 6)</param>
    public void LogDailySubPartStarted(int partStarted)
    {
        // The part number is appended as is, e.g. 3 gives "gameplay.daily.start_part_3".
        LogEvent("gameplay.daily.start_part_" + partStarted);
    }
    #endregion DAILIES

    #region RANK MODES

    public void LogFirstRankedGame()
    {
        LogEvent("gameplay.rank_mode.first_played");
    }

    public void LogRankedGameStarted()
    {
        LogEvent("gameplay.rank_mode.started");
    }

    public void LogRankedGameCompleted()
    {
        LogEvent("gameplay.rank_mode.completed");
    }

    /// <summary>
    /// Maps a betting game type id to a fixed event name; ids 100 to 1400 in steps of 100 are
    /// known, and any other id leaves the name empty so nothing is logged.
    /// </summary>
    public void LogBettingGamePaid(int gameTypeId)
    {
        string eventName = string.Empty;
        switch (gameTypeId)
        {
            case 100:
                {
                    eventName = "gameplay.betting.1_Blitz_Club";
                    break;
                }

            case 200:
                {
                    eventName = "gameplay.betting.2_Knock_Out_Round";
                    break;
                }

            case 300:
                {
                    eventName = "gameplay.betting.3_Rookie_Wagglers";
                    break;
                }

            case 400:
                {
                    eventName = "gameplay.betting.4_Coast_Circuit";
                    break;
                }

            case 500:
                {
                    eventName = "gameplay.betting.5_Highland_Cup";
                    break;
                }

            case 600:
                {
                    eventName = "gameplay.betting.6_VIP_Highland_Cup";
                    break;
                }

            case 700:
                {
                    eventName = "gameplay.betting.7_Trinity_Tour";
                    break;
                }

            case 800:
                {
                    eventName = "gameplay.betting.8_Tropic_Hotshots";
                    break;
                }

            case 900:
                {
                    eventName = "gameplay.betting.9_VIP_Tropic_Hotshots";
                    break;
                }

            case 1000:
                {
                    eventName = "gameplay.betting.10_Ireland_Eagles";
                    break;
                }

            case 1100:
                {
                    eventName = "gameplay.betting.11_World_Aces";
                    break;
                }

            case 1200:
                {
                    eventName = "gameplay.betting.12_VIP_World_Aces";
                    break;
                }

            case 1300:
                {
                    eventName = "gameplay.betting.13_Global_Circuit";
                    break;
                }

            case 1400:
                {
                    eventName = "gameplay.betting.14_VIP_Global_Circuit";
                    break;
                }
        }

        // Guards the unknown-id case, where eventName is still string.Empty.
        if (!string.IsNullOrEmpty(eventName))
        {
            LogEvent(eventName);
        }
    }

    public void LogRankedGamePlayed()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Sends only the ranked-games attribute, read from the profile at call time.
        eventAttributes.Add("Ranked Games Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankdedGamesPlayed.ToString());
        LogAttributes(eventAttributes);
    }

    // This event is called when the ranked game is undone
    public void LogRankedGameAborted(string abortedDetail)
    {
        // Read from the profile, so the caller must have counted this abort already for the first
        // abort to read as 1.
        int abortedCount = UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankedGamesAborted;

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("ranked_game_aborted_count", abortedCount.ToString());
        eventParams.Add("ranked_game_aborted_detail", abortedDetail);
        eventParams.Add("device_type", SystemInfo.deviceModel);
        eventParams.Add("connectivity_type", GetConnectivityType());

        // Counts of 0 or 1 give the first-time event and 2 or more give the regular one, e.g. 1
        // gives "aborted_first_time" and 2 gives "aborted".
        if (abortedCount > 1)
        {
            LogEventWithParams("gameplay.rank_mode.aborted", eventParams);
        }
        else
        {
            LogEventWithParams("gameplay.rank_mode.aborted_first_time", eventParams);
        }

        // After the event, the same count is sent again as a user attribute under a readable key.
        eventParams = new Dictionary<string, string>();
        eventParams.Add("Ranked Games Aborted", abortedCount.ToString());
        LogAttributes(eventParams);
    }

    // This event is called when the versus game is undone before either player hits on the game
    public void LogVersusGameAborted(string abortedDetail)
    {
        // Same scheme as LogRankedGameAborted, but with versus counters and event names.
        int abortedCount = UnityService<PersistentManager>.Instance.ProfilePlayerStats.VersusGamesAborted;

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("versus_game_aborted_count", abortedCount.ToString());
        eventParams.Add("versus_game_aborted_detail", abortedDetail);
        eventParams.Add("device_type", SystemInfo.deviceModel);
        eventParams.Add("connectivity_type", GetConnectivityType());

        // A count of 1 or less is reported as the first-time event.
        if (abortedCount > 1)
        {
            LogEventWithParams("gameplay.versus_mode.aborted", eventParams);
        }
        else
        {
            LogEventWithParams("gameplay.versus_mode.aborted_first_time", eventParams);
        }

        eventParams = new Dictionary<string, string>();
        eventParams.Add("Versus Games Aborted", abortedCount.ToString());
        LogAttributes(eventParams);
    }

    // This is called when the player wins in ranked because the other player abandoned the game
    public void LogRankedGameWonByCancellation(string cancellationDetail)
    {
        // Same first-time scheme as the abort methods: a count of 1 or less gives the first_time
        // event, larger counts the regular one.
        int winsCount = UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankedGamesWonByCancellation;

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("ranked_game_won_by_cancellation_count", winsCount.ToString());
        eventParams.Add("ranked_game_won_by_cancellation_detail", cancellationDetail);
        eventParams.Add("device_type", SystemInfo.deviceModel);
        eventParams.Add("connectivity_type", GetConnectivityType());

        if (winsCount > 1)
        {
            LogEventWithParams("gameplay.rank_mode.won_by_cancellation", eventParams);
        }
        else
        {
            LogEventWithParams("gameplay.rank_mode.won_by_cancellation_first_time", eventParams);
        }

        // The win count is repeated as an attribute so it is kept on the user profile.
        eventParams = new Dictionary<string, string>();
        eventParams.Add("Ranked Games Won By Cancellation", winsCount.ToString());
        LogAttributes(eventParams);
    }

    public void LogCurrentRankLevel()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // Sent only as an attribute; LogRankLevelChanged calls this and then also sends an event.
        eventParams.Add("Rank Level", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel().ToString());
        LogAttributes(eventParams);
    }

    /// <summary>
    /// Sends the rank level twice, once as an attribute through LogCurrentRankLevel and once as an
    /// event parameter, with the same value read from the profile.
    /// </summary>
    public void LogRankLevelChanged()
    {
        LogCurrentRankLevel();

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Rank Level", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel().ToString());
        LogEventWithParams("gameplay.rank_mode.rank_level_changed", eventParams);
    }

    #endregion RANK MODES


    #region FRIENDLY MODES

    public void LogFirstFriendlyGame()
    {
        LogEvent("gameplay.friendly_mode.first_played");
    }

    public void LogFriendlyGameStarted()
    {
        LogEvent("gameplay.friendly_mode.started");
    }

    public void LogFirstFriendlyGameInviteSent()
    {
        LogEvent("gameplay.friendly_mode.first_invite_sent");
    }

    public void LogFriendlyGameInviteSent()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // The total is read from the profile, so it includes this invite only if the caller
        // counted it first.
        eventParams.Add("Total Friendly Invites Sent", UnityService<PersistentManager>.Instance.ProfilePlayerStats.FriendlyInvitesSent.ToString());
        LogEventWithParams("gameplay.friendly_mode.invite_sent", eventParams);
    }

    public void LogFriendlyGameInviteAccepted()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Total Friendly Invites Accepted", UnityService<PersistentManager>.Instance.ProfilePlayerStats.FriendlyInvitesAccepted.ToString());
        LogEventWithParams("gameplay.friendly_mode.invite_accepted", eventParams);
    }

    public void LogFirstFriendlyGameInviteAccepted()
    {
        LogEvent("gameplay.friendly_mode.first_invite_accepted");
    }

    public void LogFriendlyGameCompleted()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        
        // When no SimulationStats instance exists, the event is still sent with an empty parameter
        // dictionary.
        if (ManagerSingleton<SimulationStats>.Instance != null)
        {
            eventParams.Add("PowerUp Type", ManagerSingleton<SimulationStats>.Instance.GetPowerUpUsedStr());
        }

        LogEventWithParams("gameplay.friendly_mode.complete", eventParams);
    }

    public void LogFriendlyGamePlayed()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Friendly Games Played", UnityService<PersistentManager>.Instance.ProfilePlayerStats.FriendlyGamesPlayed.ToString());
        LogAttributes(eventAttributes);
    }

    public void LogFirstRematchSent()
    {
        LogEvent("gameplay.versus_mode.first_rematch_sent");
    }

    public void LogRematchSent()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // Rematches are logged under the versus_mode names although they sit with the friendly
        // methods.
        eventParams.Add("Total Rematches Sent", UnityService<PersistentManager>.Instance.ProfilePlayerStats.RematchSent.ToString());
        LogEventWithParams("gameplay.versus_mode.rematch_sent", eventParams);
    }

    #endregion FRIENDLY MODES

    #region NETWORK
    public void LogPushNotificationsDelayedPermissionAccepted()
    {
        LogEvent("gameplay.push_notifications.delayed_permission_accepted");
        // The acceptance event is followed by a refresh of the notifications attribute.
        LogNotificationsEnabled();
    }

    public void LogNotificationsEnabled()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Sends "True" or "False" from PNService's ShouldRegisterForNotifications at the time of
        // the call.
        eventAttributes.Add("Notifications Enabled", UnityService<PNService>.Instance.ShouldRegisterForNotifications.ToString());
        LogAttributes(eventAttributes);
    }

    /// <summary>
    /// Runs from OnAnalyticsStart after the loggers are registered, so the first connection-type
    /// report reaches them.
    /// </summary>
    private void InitGeneralAnalytics()
    {
        LogConnectionType();
    }

    // Logged after the user log in has taken its course
    public void LogConnectionType()
    {
        // The same label is sent as an attribute and appended to the event name, e.g.
        // "network.connection_type.Wi-fi".
        string connectionType = GetConnectivityType();

        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Network ", connectionType);
        LogAttributes(eventAttributes);

        LogEvent("network.connection_type." + connectionType);
    }

    public void LogGameSession()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Session count read from the profile, sent as an attribute only.
        eventAttributes.Add("Sessions ", UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetGameSessions().ToString());
        LogAttributes(eventAttributes);
    }

    public void LogDaysSinceJoined()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Days_Since_Install", UnityService<PersistentManager>.Instance.ProfilePlayerStats.DaysSinceJoined().ToString());
        // Sends the profile's days-since-joined value under the "Retention" event name.
        LogEventWithParams("Retention", eventParams);
    }

    /// <summary>
    /// Chooses between first-launch and regular loading-step names; the too-slow popup step instead
    /// gets its own event name from the same first-time choice.
    /// </summary>
    public void LogLoadingStep(LoadingStatistics.LoadingSteps step, bool firstTime)
    {
        string format = firstTime ? "sellaria.first_time_loading_steps.{0}" : "sellaria.loading_steps.{0}";
        string patienceMomentTag = firstTime ? "sellaria.first_time_taking_a_while_pop_up" : "sellaria.taking_a_while_pop_up";
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("connectivity_type", GetConnectivityType());

        // This step returns early, so it never produces a loading_steps event.
        if (step == LoadingStatistics.LoadingSteps.ShowLoadingTooSlowPopup)
        {
            LogEventWithParams(patienceMomentTag, eventParams);
            return;
        }

        // The step enum's name fills the placeholder, e.g. a first-time step S gives
        // "sellaria.first_time_loading_steps.S".
        LogEventWithParams(string.Format(format, step), eventParams);
    }

    /// <summary>
    /// Turns Unity's Application.internetReachability into the short labels used in event names and
    /// parameters; values outside the three known states give "Unknown".
    /// </summary>
    private string GetConnectivityType()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return "No";
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return "DataCarrier";
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return "Wi-fi";
            default:
                return "Unknown";
        }
    }
    #endregion NETWORK

    #region ITEMS
    /// <summary>
    /// Sends a usage event with the power-up name, then attributes for the overall totals and for
    /// this type.
    /// </summary>
    public void LogPowerUpUsed(PowerUpType powerUpType)
    {
        string powerUpName = powerUpType.ToString();

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Name", powerUpName);
        LogEventWithParams("usage.power_up", param);

        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // The parameterless GetQuantity gives the total across all power-up types, used for the
        // "all_power_ups" keys.
        eventAttributes.Add(string.Format("item.{0}.remaining", "all_power_ups"), (UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity()).ToString());
        eventAttributes.Add(string.Format("item.{0}.used", "all_power_ups"), UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetTotalUsed().ToString());
        eventAttributes.Add(string.Format("item.{0}.used_types", "all_power_ups"), UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetTotalUsedTypes().ToString());

        eventAttributes.Add(string.Format("item.{0}.remaining", powerUpType.ToString()), UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity(powerUpType).ToString());
        PowerUpStatistics.SetData setData = UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetSetData(powerUpType);

        // Per-mode usage counters are sent only when the profile has statistics for this type; the
        // remaining quantity for the type is sent either way.
        if (setData != null)
        {
            eventAttributes.Add(string.Format("item.{0}.used", powerUpType.ToString()), setData.Used.ToString());
            eventAttributes.Add(string.Format("item.{0}.used.single_player", powerUpType.ToString()), setData.UsedInSinglePlayer.ToString());
            eventAttributes.Add(string.Format("item.{0}.used.daily", powerUpType.ToString()), setData.UsedInDaily.ToString());
            eventAttributes.Add(string.Format("item.{0}.used.ranked", powerUpType.ToString()), setData.UsedInRanked.ToString());
            eventAttributes.Add(string.Format("item.{0}.used.friendly", powerUpType.ToString()), setData.UsedInFriendly.ToString());
        }

        LogAttributes(eventAttributes);
    }

    /// <summary>
    /// Sends the same parameters as two events, then a set of purchase and remaining-quantity
    /// attributes.
    /// </summary>
    public void LogPowerUpPurchased(PowerUpType powerUpType, bool isIAP)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Pack Name", powerUpType.ToString());
        eventParams.Add("# PowerUps Individual Bought", UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetTotalPurchased().ToString());
        eventParams.Add("gameplay.level.selected", UnityService<TransientDataManager>.Instance.CurrentCourseId());
        // The same dictionary is sent under two event names, so both events carry the same values.
        LogEventWithParams("Swrve.purchase.powerup_pack", eventParams);
        LogEventWithParams("item.power_up.bought", eventParams);
        
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add(string.Format("item.{0}.purchased", "all_power_ups"),                       UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetTotalPurchased().ToString());

        // Soft-currency pack counts are only sent for non-IAP purchases, both in total and for
        // this type.
        if (!isIAP)
        {
            eventAttributes.Add(string.Format("item.{0}.purchasedSCPacks", "all_power_ups"),           UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetTotalPurchasedSCPacks().ToString());
        }
        
        PowerUpStatistics.SetData setData = UnityService<PersistentManager>.Instance.ProfilePlayerStats.PowerUpStat.GetSetData(powerUpType);
        if (setData != null)
        {
            eventAttributes.Add(string.Format("item.{0}.purchased", powerUpType.ToString()),            setData.Purchased.ToString());
            
            if (!isIAP)
            {
                eventAttributes.Add(string.Format("item.{0}.purchasedSCPacks", powerUpType.ToString()),  setData.PurchasedSCPacks.ToString());
            }
        }
        // Remaining quantities are sent last and do not depend on whether statistics for this type
        // exist.
        eventAttributes.Add(string.Format("item.{0}.remaining", "all_power_ups"),                      UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity().ToString());
        eventAttributes.Add(string.Format("item.{0}.remaining", powerUpType.ToString()),               UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity(powerUpType).ToString());
        LogAttributes(eventAttributes);
    }

    public void LogClubUsed(ClubType clubType)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Club Used", clubType.ToString());
        LogEventWithParams("usage.club", eventParams);
    }

    public void LogBallUsed(BallType ballType)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Ball Used", ballType.ToString());
        LogEventWithParams("usage.ball", eventParams);
    }

    public void LogBuyBall(BallStats target, int level, string holeNumber)
    {
        // level is one-based: level 2 reads BallLevels[1], and the cost and currency of that level
        // go out as a purchase event.
        LogPurchase(target.BallLevels[level - 1].CurrencyType.ToString(), target.BallLevels[level - 1].BallCost, target.Name, 1);

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // The id combines the ball's config index and the level, e.g. index 3 at level 2 gives
        // "Ball_3.2".
        eventParams.Add("Ball ID", string.Format("Ball_{0}.{1}", ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(target.Name), level));
        eventParams.Add("# Balls Acquired", UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBallsLevelBought().ToString());
        eventParams.Add("gameplay.level.selected", holeNumber);
        LogEventWithParams("Swrve.purchase.Ball", eventParams);
        LogEventWithParams("item.ball.bought", eventParams);
    }

    public void LogBuyClub(ClubStats target, int level, string holeNumber)
    {
        // Same one-based level indexing as LogBuyBall, applied to ClubLevels.
        LogPurchase(target.ClubLevels[level - 1].CurrencyType.ToString(), target.ClubLevels[level - 1].ClubCost, target.Name, 1);

        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // The id combines the club's config index and the level, e.g. index 1 at level 4 gives
        // "Club_1.4".
        eventParams.Add("Club ID", string.Format("Club_{0}.{1}", ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(target.Name), level));
        eventParams.Add("# Clubs Acquired", UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetClubsLevelBought().ToString());
        eventParams.Add("gameplay.level.selected", holeNumber);
        LogEventWithParams("Swrve.purchase.Club", eventParams);
        LogEventWithParams("item.club.bought", eventParams);
    }

    public void LogInterestInBall(BallStats target, int level)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // Only the ball type is sent.
        eventParams.Add("Ball Type", target.Type.ToString());
        LogEventWithParams("item.ball.interest", eventParams);
    }

    public void LogInterestInClub(ClubStats target, int level)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Club Type", target.Type.ToString());
        LogEventWithParams("item.club.interest", eventParams);
    }
    #endregion ITEMS

    #region MENUS
    /// <summary>
    /// Creates one empty queue for each MenuEventLocation from Any up to MapMenu by stepping the
    /// enum; PushMenuEvent, PopMenuEvent and HasMenuEvent rely on these entries.
    /// </summary>
    private void InitMenuAnalytics()
    {
        for (MenuEventLocation location = MenuEventLocation.Any; location <= MenuEventLocation.MapMenu; ++location)
        {
            _menuEvents.Add(location, new Queue<string>());
        }
    }

    public void LogVisitMenu(string menuName)
    {
        // Every visit sends "ui.visit" with the menu name before any menu-specific event.
        LogVisitMenuEvent("ui.visit", menuName);

        // The comparisons are exact, case-sensitive matches against these two menu names.
        if (menuName.Equals("PowerUpShop"))
        {
            LogEvent("item.power_up.visit_shop");
        }
        else if (menuName.Equals("MyGolfer"))
        {
            LogCustomizationEntered();
        }
    }

    public void LogVisitLeaderboard(string leaderboardName)
    {
        string eventName = string.Format("ui.leaderboard.{0}.visit", leaderboardName);
        LogEvent(eventName);
    }

    /// <summary>
    /// Sends at most one event per call, in this priority: a version change for this location, a
    /// queued event (Any, then MainMenu, then MapMenu queue), then visit-count events.
    /// </summary>
    public void LogMenuEvent(MenuEventLocation location, int visitCountThisLaunch)
    {
        // While a Swrve purchase is pending nothing is logged, the stored version is left alone
        // and queued events stay queued.
        if (PurchaseProduct.Instance.HasPendingSwrvePurchase())
        {
            return;
        }

        // Each location keeps its own stored version in PlayerPrefs, e.g.
        // "AppVersionAtLastVisitMainMenu".
        string appVersionKey = "AppVersionAtLastVisit" + location;
        string lastVersion = PlayerPrefs.GetString(appVersionKey, string.Empty);
        VersionControl lastVersionControl = new VersionControl(lastVersion);

        if (lastVersionControl.IsLower(BundleVersionBindings.GetVersion(), VersionControl.VersionIndex.Patch))
        {
            // The current version is stored before logging, so later calls in this version fall
            // through to the queue and count branches.
            PlayerPrefs.SetString(appVersionKey, BundleVersionBindings.GetVersion());

            // Only MainMenu and MapMenu log here; other locations just update their stored
            // version.
            switch (location)
            {
                case MenuEventLocation.MainMenu:
                    LogEvent("ui.visit.main_menu.new");
                    OnNewInstalledOrUpgraded(lastVersionControl);
                    break;
                case MenuEventLocation.MapMenu:
                    LogEvent("ui.visit.map.new");
                    break;
            }
        }
        else if (HasMenuEvent(MenuEventLocation.Any))
        {
            LogEvent("ui.visit.menu.event." + PopMenuEvent(MenuEventLocation.Any));
        }
        else if (HasMenuEvent(MenuEventLocation.MainMenu))
        {
            LogEvent("ui.visit.main_menu.event." + PopMenuEvent(MenuEventLocation.MainMenu));
        }
        else if (HasMenuEvent(MenuEventLocation.MapMenu))
        {
            LogEvent("ui.visit.map.event." + PopMenuEvent(MenuEventLocation.MapMenu));
        }
        else if (visitCountThisLaunch <= 5)
        {
            switch (location)
            {
                case MenuEventLocation.MainMenu:
                    LogEvent("ui.visit.main_menu.count." + visitCountThisLaunch);
                    break;
                case MenuEventLocation.MapMenu:
                    LogEvent("ui.visit.map.count." + visitCountThisLaunch);
                    break;
            }
        }
        else if (visitCountThisLaunch % 5 == 0)
        {
            switch (location)
            {
                case MenuEventLocation.MainMenu:
                    LogEvent("ui.visit.main_menu.count.5n");
                    break;
                case MenuEventLocation.MapMenu:
                    LogEvent("ui.visit.map.count.5n");
                    break;
            }
        }
    }

    private void LogVisitMenuEvent(string eventId, string menuName)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Menu's name", menuName);
        LogEventWithParams(eventId, eventParams);
    }

    /// <summary>
    /// Runs only from LogMenuEvent when the MainMenu stored version was lower, that is on a new
    /// install or upgrade.
    /// </summary>
    private void OnNewInstalledOrUpgraded(VersionControl lastVersion)
    {
        // Compares the previously stored version against "1.6.0" at patch precision.
        if (lastVersion.IsLower("1.6.0", VersionControl.VersionIndex.Patch))
        {
            // Add rank change to current rank to get the rank level since GameServer doesn't send it
            LogRankLevelChanged();
        }

        // These attributes trigger campaigns and they have to be logged after a new campaign arrives from SWRVE server, that's why they are logged in the first menu where this happens
        LogVipMembership();
        LogNotificationsEnabled();
        LogInFtue();
    }
    #endregion MENUS

    #region MENU EVENTS
    /// <summary>
    /// Adds an event id to a location's queue unless it is already waiting there; nothing happens
    /// if the location has no queue, as before InitMenuAnalytics.
    /// </summary>
    public void PushMenuEvent(MenuEventLocation location, string eventName)
    {
        Queue<string> queue = GetEventQueue(location);
        if (queue != null && !queue.Contains(eventName))
        {
            queue.Enqueue(eventName);
        }
    }

    /// <summary>
    /// Returns the oldest queued id; it may only be called when HasMenuEvent is true, because
    /// Dequeue throws on an empty queue. It returns string.Empty only when the location has no
    /// queue.
    /// </summary>
    public string PopMenuEvent(MenuEventLocation location)
    {
        Queue<string> queue = GetEventQueue(location);
        if (queue != null)
        {
            return queue.Dequeue();
        }

        return string.Empty;
    }

    /// <summary>
    /// Drops every waiting event for one location and leaves the other queues untouched.
    /// </summary>
    public void ResetMenuEvents(MenuEventLocation location)
    {
        Queue<string> queue = GetEventQueue(location);
        if (queue != null)
        {
            queue.Clear();
        }
    }

    public bool HasMenuEvent(MenuEventLocation location)
    {
        Queue<string> queue = GetEventQueue(location);
        return (queue != null && queue.Count > 0);
    }

    /// <summary>
    /// Returns null for a location with no entry in _menuEvents, which every caller here checks.
    /// </summary>
    private Queue<string> GetEventQueue(MenuEventLocation location)
    {
        Queue<string> queue;
        if (_menuEvents.TryGetValue(location, out queue))
        {
            return queue;
        }

        return null;
    }

    #endregion

    #region SOCIAL
    public void LogFacebookButtonClick()
    {
        LogEvent("social.facebook.click");
    }

    public void LogFacebookLoginCompleted()
    {
        LogEvent("social.facebook.log_in");
    }

    public void LogFacebookStatus()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Always sends "Linked"; nothing here sends an unlinked value.
        eventAttributes.Add("Facebook", "Linked");
        LogAttributes(eventAttributes);
    }

    public void LogGameCenterStatus()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("GameCenter", "Linked");
        LogAttributes(eventAttributes);
    }

    public void LogGooglePlayStatus()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("GooglePlay", "Linked");
        LogAttributes(eventAttributes);
    }

    public void LogFBBirthday(int year)
    {
        // Age is the current year minus the year given, ignoring month and day.
        int currentYear = System.DateTime.Now.Year;
        int age = currentYear - year;

        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Age ", age.ToString());
        LogAttributes(eventAttributes);
    }

    public void LogFBGender(string gender)
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Gender ", gender);
        LogAttributes(eventAttributes);
    }

    public void LogFriendsPlaying(int number)
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Friends Playing PFG ", number.ToString());
        LogAttributes(eventAttributes);
    }

    public void LogFriendsAmount(int number)
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("Friends ", number.ToString());
        LogAttributes(eventAttributes);
    }

    public void LogFirstFacebookConnection()
    {
        // The friends count is read from the profile rather than passed in, unlike
        // LogFriendsPlaying.
        int friendsPlaying = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetFriendsPlaying();
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Friends Playing PFG ", friendsPlaying.ToString());
        LogEventWithParams("social.facebook.first_log_in", eventParams);
    }

    public void LogGameCenterButtonClick()
    {
        LogEvent("social.game_center.click");
    }

    public void LogGooglePlayButtonClick()
    {
        LogEvent("social.google_play.click");
    }

    public void LogFacebookShareGolfer()
    {
        LogEvent("social.facebook.golfer");
    }

    public void LogFacebookShareScore()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();

        // Uses the same mode naming as LogGamePlayed: versus games become "Friendly" or "Ranked".
        string gameModeName = UnityService<TransientDataManager>.Instance.CurrentGameMode.ToString();
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
        {
            if (UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly)
            {
                gameModeName = "Friendly";
            }
            else
            {
                gameModeName = "Ranked";
            }
        }
        eventParams.Add("Game Mode", gameModeName);
        LogEventWithParams("social.facebook.score", eventParams);
    }

    public void LogFacebookShareReward()
    {
        LogEvent("social.facebook.reward");
    }
    #endregion SOCIAL

    #region LOGIN STATS
    public void LogLoginResult()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // All four values come as strings from LogInManager's LoginStats, so the login must have
        // finished before this is called.
        eventParams.Add("End Point", LogInManager.Instance.LoginStats.GetLoginEndPoint());
        eventParams.Add("Login Duration", LogInManager.Instance.LoginStats.GetLoginDuration());
        eventParams.Add("Facebook Step", LogInManager.Instance.LoginStats.GetFacebookStep());
        eventParams.Add("Facebook duration", LogInManager.Instance.LoginStats.GetDurationSinceLoginEnd());
        LogEventWithParams("sellaria.login", eventParams);
    }

    public void LogMirrorProvider()
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Sends the active account provider's name from LoginCache as an attribute.
        eventAttributes.Add("login.mirror_provider", LoginCache.ActiveAccountProvider.ToString());
        LogAttributes(eventAttributes);
    }

    public void LogExternalProvider(bool connected)
    {
        // Only two values are sent: "GooglePlay" when connected, otherwise "None".
        string externalProvider = "None";
        if (connected)
        {
            externalProvider = "GooglePlay";
        }

        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        eventAttributes.Add("login.external_provider", externalProvider);
        LogAttributes(eventAttributes);
    }

    public void LogFacebookLinked(bool linkedWithFacebook)
    {
        Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
        // Sends "True" or "False" for the Facebook link state.
        eventAttributes.Add("login.facebook_linked", linkedWithFacebook.ToString());
        LogAttributes(eventAttributes);
    }
    #endregion LOGIN STATS

    /// <summary>
    /// Registers the Swrve, Helpshift and GameAnalytics loggers and fills the per-menu queues. Events
    /// logged before this reach no logger, and CheckForMenuEvents finds no queues, so nothing is pushed.
    /// </summary>
    private void OnAnalyticsStart()
    {
        // Swrve's analytics object is the only attribute logger registered here; it and the
        // Helpshift and GA objects receive events.
        RegisterAttributeLogger(_swrveService.Analytics);
        RegisterEventLogger(_swrveService.Analytics);
        RegisterEventLogger(_helpshiftAnalytics);
        RegisterEventLogger(new GAAnalytics());
        // The queues are created after the loggers, and InitGeneralAnalytics runs last so its
        // connection-type event reaches all of them.
        InitMenuAnalytics();
        InitGeneralAnalytics();
    }

    #region LOGGERS
    /// <summary>
    /// Adding a logger already in the list is ignored, so a logger never receives the same
    /// attribute set twice.
    /// </summary>
    public void RegisterAttributeLogger(IAnalyticsAttribute attributeLogger)
    {
        if (!_attributeLoggers.Contains(attributeLogger))
        {
            _attributeLoggers.Add(attributeLogger);
        }
    }

    /// <summary>
    /// Removing a logger that is not registered does nothing.
    /// </summary>
    public void UnregisterAttributeLogger(IAnalyticsAttribute attributeLogger)
    {
        if (_attributeLoggers.Contains(attributeLogger))
        {
            _attributeLoggers.Remove(attributeLogger);
        }
    }

    /// <summary>
    /// After this no attributes are sent until a logger is registered again; the event loggers are
    /// unaffected.
    /// </summary>
    public void UnregisterAllAttributeLoggers()
    {
        _attributeLoggers.Clear();
    }

    /// <summary>
    /// Duplicate registrations are ignored, keeping one call per logger per event.
    /// </summary>
    public void RegisterEventLogger(IAnalyticsEvent eventLogger)
    {
        if (!_eventLoggers.Contains(eventLogger))
        {
            _eventLoggers.Add(eventLogger);
        }
    }

    public void UnregisterEventLogger(IAnalyticsEvent eventLogger)
    {
        if (_eventLoggers.Contains(eventLogger))
        {
            _eventLoggers.Remove(eventLogger);
        }
    }

    /// <summary>
    /// After this, events still go through CheckForMenuEvents and can fill menu queues, but no
    /// logger receives them.
    /// </summary>
    public void UnregisterAllEventLoggers()
    {
        _eventLoggers.Clear();
    }

    /// <summary>
    /// Sends the id to every event logger in registration order, then offers it to the menu-event
    /// queues.
    /// </summary>
    private void LogEvent(string eventId)
    {
        for (int i = 0; i < _eventLoggers.Count; ++i)
        {
            _eventLoggers[i].LogEvent(eventId);
        }

        CheckForMenuEvents(eventId);
    }

    /// <summary>
    /// Same fan-out as LogEvent, with the same dictionary instance passed to every logger.
    /// </summary>
    private void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
    {
        for (int i = 0; i < _eventLoggers.Count; ++i)
        {
            _eventLoggers[i].LogEventWithParams(eventId, eventParams);
        }

        CheckForMenuEvents(eventId);
    }

    /// <summary>
    /// Lets the tutorial path choose between a plain event and one with parameters based only on
    /// whether the dictionary is null.
    /// </summary>
    private void LogFtueEventWithOptionalParams(string eventId, Dictionary<string, string> eventParams = null)
    {
        if (eventParams == null)
        {
            LogEvent(eventId);
        }
        else
        {
            LogEventWithParams(eventId, eventParams);
        }
    }

    /// <summary>
    /// Receives in-game currency purchases from LogPurchase; the menu check uses the fixed id
    /// "Purchase", not the product id.
    /// </summary>
    private void LogPurchaseEvent(Dictionary<string, string> eventParams)
    {
        for (int i = 0; i < _eventLoggers.Count; ++i)
        {
            _eventLoggers[i].LogPurchaseEvent(eventParams);
        }

        // Any purchase can therefore queue a menu event if the config lists "Purchase" for a
        // location.
        CheckForMenuEvents("Purchase");
    }

    /// <summary>
    /// Receives real-money purchases from LogIAP; the menu check uses the fixed id "IAP".
    /// </summary>
    private void LogIAPEvent(Dictionary<string, string> eventParams)
    {
        for (int i = 0; i < _eventLoggers.Count; ++i)
        {
            _eventLoggers[i].LogIAPEvent(eventParams);
        }

        CheckForMenuEvents("IAP");
    }

    /// <summary>
    /// Attributes go only to the attribute loggers and, unlike events, are never offered to the
    /// menu-event queues.
    /// </summary>
    private void LogAttributes(Dictionary<string, string> attributes)
    {
        for (int i = 0; i < _attributeLoggers.Count; ++i)
        {
            _attributeLoggers[i].LogAttributes(attributes);
        }
    }

    /// <summary>
    /// Asks the menu-event config, for each location from Any to MapMenu, whether this id is
    /// tracked there; one id can be queued at several locations.
    /// </summary>
    private void CheckForMenuEvents(string eventId)
    {
        for (MenuEventLocation location = MenuEventLocation.Any; location <= MenuEventLocation.MapMenu; ++location)
        {
            if (ConfigPattern<AnalyticsMenuEvent, UnityAnalyticsMenuEvent>.Instance.ContainEvent(location, eventId))
            {
                PushMenuEvent(location, eventId);
            }
        }
    }
    #endregion LOGGERS

    #region SETTINGS
    public void LogDeviceInfo()
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("platform", Application.platform.ToString());
        eventParams.Add("device_type", SystemInfo.deviceModel);
        eventParams.Add("OS_version", SystemInfo.operatingSystem);
        eventParams.Add("game_version", BundleVersionBindings.GetVersion());
        // Sends platform, device model, OS and app version as one event.
        LogEventWithParams("usage.device.first_session", eventParams);
    }

    /// <summary>
    /// Entry point for in-game currency purchases, used by LogBuyBall and LogBuyClub; the price is
    /// formatted from an int.
    /// </summary>
    public void LogPurchase(string currency, int price, string productId, int productQuantity)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("product_id", productId);
        eventParams.Add("currency", currency);
        eventParams.Add("price", price.ToString());
        eventParams.Add("quantity", productQuantity.ToString());
        LogPurchaseEvent(eventParams);
    }

    /// <summary>
    /// Entry point for store purchases, called first by LogIAPCompleted; price is already a string
    /// and is passed through.
    /// </summary>
    public void LogIAP(string currency, string price, string productId, int productQuantity, string storeData1, string storeData2)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("product_id", productId);
        eventParams.Add("currency", currency);
        eventParams.Add("price", price.ToString());
        eventParams.Add("quantity", productQuantity.ToString());
        eventParams.Add("store_data1", storeData1);
        eventParams.Add("store_data2", storeData2);
        LogIAPEvent(eventParams);
    }

    #endregion SETTINGS

    /// <summary>
    /// Null until Start has run InitSwrve.
    /// </summary>
    public SwrveService SwrveService
    {
        get { return _swrveService; }
    }

    /// <summary>
    /// Order matters: InitSwrve must come before InitAppsFlyer and SetUserId, which read the Swrve
    /// user id, and OnAnalyticsStart runs last so the loggers and menu queues exist before any
    /// general analytics are sent.
    /// </summary>
    public override void Start()
    {
        InitSwrve();

        InitGameAnalytics();
        InitChartBoost();
        InitAppsFlyer();
        InitHelpshift();
        SetUserId();

        OnAnalyticsStart();
    }

    #region SWRVE INIT

    private void InitSwrve()
    {
        // The Swrve component lives on its own GameObject parented to the service manager's
        // transform.
        var swrveServiceObject = new GameObject("SwrveService");
        _swrveService = swrveServiceObject.AddComponent<SwrveService>();

        swrveServiceObject.transform.parent = UnityServiceManager.Instance.transform;

        // Listeners and the message animator are set right after the component is added, before
        // anything else in Start uses the SDK.
        _swrveService.SDK.GlobalMessageListener = new SwrveCustomMessageListener();
        _swrveService.SDK.GlobalCustomButtonListener = new SwrveCustomButtonListener();
        Swrve.Messaging.SwrveMessageRenderer.Animator = new SwrveCustomMessageAnimator();
    }

    #endregion SWRVE INIT

    #region GAMEANALYTICS INIT

    private void InitGameAnalytics()
    {
        // GA setup is delegated to the platform config's InitGASetting.
        ConfigPattern<GAPlatformConfig, UnityGAPlatformConfig>.Instance.InitGASetting();
    }

    #endregion GAMEANALYTICS INIT

    #region CHARTBOOST INIT

    private void InitChartBoost()
    {
        // Instantiates the "Chartboost" prefab from Resources and parents the copy under the
        // service manager's transform.
        GameObject chartboostObject = Instantiate(Resources.Load("Chartboost")) as GameObject;
        chartboostObject.transform.parent = UnityServiceManager.Instance.transform;
    }

    #endregion CHARTBOOST INIT

    #region APPSFLYER INIT

    private void InitAppsFlyer()
    {
        // Skipped when the Swrve service is missing; the key, app id and launch tracking below run
        // either way.
        if (_swrveService != null)
        {
            // AppsFlyer needs a unique customer ID, since we need to setup Swrve before we can initialize it, we must move
            // the Start function for analytics to the end.
            AppsFlyer.setCustomerUserID(_swrveService.SDK.UserId);
        }

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        // Called after the key and app id are set, so launch tracking uses them.
        AppsFlyer.trackAppLaunch();
    }

    #endregion APPSFLYER INIT

    #region HELPSHIFT INIT

    private void InitHelpshift()
    {
        GameObject helpshiftManagerObject = new GameObject("HelpshiftManager");
        // Both Helpshift components are added to the same new GameObject, and the callback
        // component is handed to the manager.
        _helpshiftManager = helpshiftManagerObject.AddComponent<HelpshiftManager>();

        _helpshiftManager.CallbackGameObject = helpshiftManagerObject.AddComponent<ProFeelGolfHelpshiftGameObject>();

        helpshiftManagerObject.transform.parent = UnityServiceManager.Instance.transform;
    }

    #endregion HELPSHIFT INIT

    #region SETTINGS
    public void SetUserId()
    {
        // Before InitSwrve there is no user id, so the GA id is left unset.
        if (_swrveService == null)
        {
            return;
        }
        // Gives GA the same user id as Swrve, so both identify the player the same way.
        GA.SettingsGA.SetCustomUserID(_swrveService.SDK.UserId);
    }

    /// <summary>
    /// Applies Swrve A/B resources when Swrve reports new ones or when forceApplied is true; it
    /// does nothing before InitSwrve.
    /// </summary>
    public void ApplySwrveResources(bool forceApplied)
    {
        if (_swrveService == null)
        {
            return;
        }

        if (_swrveService.ABTesting.HasSwrveResourceNewUpdates() || forceApplied)
        {
            _swrveService.ABTesting.ApplySwrveResourcesToGame();
        }
    }
    #endregion SETTINGS
}
