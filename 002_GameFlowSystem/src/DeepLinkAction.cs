/*
 * Holds the handlers that deep-link commands are dispatched to. OnRewardSoftCurrency grants a
 * one-time soft-currency reward, keyed by an instance id taken from the link.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeepLinkAction
{
    public delegate void ActionHandler(List<string> parameters);

    public DeepLinkAction()
    {

    }

    public void OnRewardSoftCurrency(List<string> parameters)
    {
        if (parameters == null)
            return;

        // Parameter 0 is the amount; a missing or non-numeric value reads as 0, and any amount of
        // 0 or less ends the handler.
        int rewardAmount = parameters.GetDeepLinkParamsAt<int>(0);
        if (rewardAmount <= 0)
            return;

        // Parameter 1 is the instance id and reads as an empty string when absent.
        var deepLinkInstanceId = parameters.GetDeepLinkParamsAt<string>(1);

        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasDeepLinkRewardClaimed(deepLinkInstanceId))
            return;

        Debug.LogError("Deposit 12...");
        // The claim is recorded before the deposit, and the check above uses the same id, so a
        // link with a given id pays out once.
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClaimDeepLinkReward(deepLinkInstanceId);
        UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, rewardAmount, "DeepLink: reward_soft_currency");

        UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);

        // The localized message receives the amount, formatted by AddCommaBetweenThousand, as its
        // {0} argument.
        var feedbackText = string.Format(Localization.instance.Get("id_deepLink_reward_soft_currency"), rewardAmount.AddCommaBetweenThousand());
        UnityService<FeedbackManager>.Instance.AddScheduledNotificationFeedback(feedbackText);
    }
}
