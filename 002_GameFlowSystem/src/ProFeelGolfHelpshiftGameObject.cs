/*
 * The game's Helpshift callback object. It forwards session-ended notices to HelpshiftManager and
 * fills the SDK's metadata with a snapshot of player, account and platform state when the SDK asks
 * for it. IsEnabled returns true, unlike the base class.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Helpshift;

public class ProFeelGolfHelpshiftGameObject : BaseHelpshiftGameObject
{
    public override void helpshiftSessionEnded(string noop)
    {
        // The base call runs first, then the manager resumes the menu music and raises
        // OnHelpshiftSessionEnded.
        base.helpshiftSessionEnded(noop);

        HelpshiftManager.Instance.InternalTriggerHelpshiftSessionEndedCallbacks();
    }

    public override void updateMetaData()
    {
        // Without a manager instance there is no SDK handle to send metadata to, so nothing is
        // collected.
        if (HelpshiftManager.Instance == null)
        {
            return;
        }

        var metaData = new Dictionary<string, System.Object>();
        metaData["Support Id"] = AppSettingsBinding.GetSupportId();
        metaData["Mirrors Player Id"] = WWWCache.Instance.LoginUserId;
        metaData["Device Id"] = SystemInfo.deviceUniqueIdentifier;
        metaData["Rank Level"] = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel();
        metaData["VIP Membership Status"] = UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership ? "Unlocked" : "Locked";
        // The wallet value is stored as formatted text, while the rank, stars, date and course
        // values go in as the objects returned.
        metaData["Amount of G Coins"] = UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency).AddCommaBetweenThousand();
        metaData["Stars collected"] = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetCollectedStars();
        metaData["Logged in Facebook"] = FacebookManager.Instance.IsLoggedIn() ? "Yes" : "No";
        metaData["Connected to Google Play"] = GamePlatformServicesManager.Instance.IsPlayerAuthenticated ? "Yes" : "No";
        metaData["Date UTC"] = DateTime.UtcNow;
        metaData["Last Unlocked Course and Hole"] = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedCourseAndHole();

        // The Swrve user id is added only when both the service and its SDK exist, so the key is
        // absent otherwise.
        if (UnityService<MarketingServices>.Instance.SwrveService != null && UnityService<MarketingServices>.Instance.SwrveService.SDK != null)
        {
            metaData["Swrve UserId"] = UnityService<MarketingServices>.Instance.SwrveService.SDK.UserId;
        }

        // Goes through Support directly, with no CheckInstall call.
        HelpshiftManager.Instance.Support.updateMetaData(metaData);
    }

    public override bool IsEnabled()
    {
        return true;
    }
}
