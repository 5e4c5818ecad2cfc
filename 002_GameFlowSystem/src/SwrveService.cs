using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the Swrve SDK, made in Awake, with its analytics logger and its A/B-test resources.
/// </summary>
public class SwrveService : MonoBehaviour
{
    /// <summary>
    /// Sends the game's events and user attributes to Swrve.
    /// </summary>
    public class SwrveAnalytics : IAnalyticsEvent, IAnalyticsAttribute
    {
        private SwrveSDK _sdk;

        public SwrveAnalytics(SwrveSDK sdk)
        {
            _sdk = sdk;
        }

        public void LogEvent(string eventId)
        {
            _sdk.NamedEvent(eventId);
        }

        public void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
        {
            _sdk.NamedEvent(eventId, eventParams);
        }

        public void LogPurchaseEvent(Dictionary<string, string> eventParams)
        {
            _sdk.Purchase(eventParams["product_id"], eventParams["currency"], int.Parse(eventParams["price"]), int.Parse(eventParams["quantity"]));
        }

        /// <summary>
        /// A Google Play purchase: store_data1 is the purchase data and store_data2 its signature.
        /// </summary>
        public void LogIAPEvent(Dictionary<string, string> eventParams)
        {
            _sdk.IapGooglePlay(eventParams["product_id"], double.Parse(eventParams["price"]), eventParams["currency"], eventParams["store_data1"], eventParams["store_data2"]);
        }

        public void LogAttributes(Dictionary<string, string> attributes)
        {
            _sdk.UserUpdate(attributes);
        }
    }

    private SwrveSDK _sdk;
    private SwrveAnalytics _analytics;
    private SwrveABTesting _abTesting;

    public SwrveSDK SDK
    {
        get { return _sdk; }
    }

    public SwrveAnalytics Analytics
    {
        get { return _analytics; }
    }

    public SwrveABTesting ABTesting
    {
        get { return _abTesting; }
    }

    private void Awake()
    {
        _sdk = new SwrveSDK();
        _analytics = new SwrveAnalytics(_sdk);
        _abTesting = new SwrveABTesting(_sdk);
    }
}
