// Stand-in for the Chartboost Unity SDK: prints each interstitial asked for; no ad is ever found. The SDK's
// object (the "Chartboost" prefab) reports each shown interstitial as failed to load, on its next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class Chartboost : MonoBehaviour
    {
        private static readonly List<CBLocation> _pending = new List<CBLocation>();

        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;

        public static void showInterstitial(CBLocation location)
        {
            _pending.Add(location);
            Debug.Log("Chartboost showInterstitial " + location);
        }

        private void Update()
        {
            CBLocation[] failed = _pending.ToArray();
            _pending.Clear();
            foreach (CBLocation location in failed)
                if (didFailToLoadInterstitial != null)
                    didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
        }
    }

    public class CBLocation
    {
        private readonly string _name;

        private CBLocation(string name)
        {
            _name = name;
        }

        public static CBLocation locationFromName(string name)
        {
            return new CBLocation(name);
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound
    }
}
