/*
 * Bridges Swrve A/B-test resources into game data. The SDK's resources-updated callback only sets
 * a flag; the caller polls HasSwrveResourceNewUpdates and then calls ApplySwrveResourcesToGame.
 * That method resets each registered game resource, passes each Swrve user resource to the first
 * game resource that claims its class, and then applies all of them. Only SwrveIapResource is
 * registered, in the constructor.
 */
using Swrve.ResourceManager;
using System.Collections.Generic;

public class SwrveABTesting
{
    private SwrveSDK _sdk;
    private bool _swrveResourcesNewUpdates = false;
    private List<SwrveBaseResource> _resourceList = new List<SwrveBaseResource>();
    private SwrveIapResource _iapResource = new SwrveIapResource();
    public SwrveIapResource IapResource { get { return _iapResource; } }

    public SwrveABTesting(SwrveSDK sdk)
    {
        _sdk = sdk;
        if (_sdk != null)
        {
            // Subscribes only when an SDK is given; with a null SDK the flag stays false and apply
            // returns early.
            _sdk.ResourcesUpdatedCallback += OnSwrveResourcesUpdated;
        }

        _resourceList.Add(_iapResource);
    }

    ~SwrveABTesting()
    {
        if (_sdk != null)
        {
            // Removes the handler added in the constructor.
            _sdk.ResourcesUpdatedCallback -= OnSwrveResourcesUpdated;
        }
    }

    public void RefreshSwrveResources()
    {
        if (_sdk != null)
        {
            _sdk.RefreshUserResourcesAndCampaigns();
        }
    }
    private void OnSwrveResourcesUpdated()
    {
        _swrveResourcesNewUpdates = true;
    }

    public bool HasSwrveResourceNewUpdates()
    {
        return _swrveResourcesNewUpdates;
    }

    public void ApplySwrveResourcesToGame()
    {
        // A missing SDK, resource manager or resource set returns without clearing the flag, so a
        // later call can retry.
        if (_sdk == null || _sdk.ResourceManager == null || _sdk.ResourceManager.UserResources == null)
            return;

        // Returns early, keeping the flag set, until every game resource reports ready; for IAP
        // this waits for IAPDataConfig to load.
        if (!IsGameResourcesReady())
            return;

        int updatedCount = 0;
        // Clears the values left from the last apply, so a resource that is no longer present in
        // Swrve drops out.
        for (int i = 0; i < _resourceList.Count; i++)
            _resourceList[i].Reset();

        foreach (KeyValuePair<string, Swrve.ResourceManager.SwrveResource> entry in _sdk.ResourceManager.UserResources)
        {
            var resource = entry.Value;
            var resourceClass = resource.GetResourceClass();
            // Swrve resources whose class no game resource claims are ignored.
            var matchedResource = FindMatchedGameResource(resourceClass);
            if (matchedResource != null)
            {
                matchedResource.ParseFromSwrveResource(resource);
                updatedCount++;
            }
        }

        // Each game resource is applied after all parsing is done, including resources that
        // matched nothing, which then apply their reset state.
        for (int i = 0; i < _resourceList.Count; i++)
            _resourceList[i].ApplyToGame();

        _swrveResourcesNewUpdates = false;
    }

    private SwrveBaseResource FindMatchedGameResource(string resourceClass)
    {
        // List.Find returns the first match, so if two game resources claimed the same class, the
        // earlier-registered one would win.
        return _resourceList.Find(x => x.IsBelongToResourceClass(resourceClass));
    }

    private bool IsGameResourcesReady()
    {
        for (int i = 0; i < _resourceList.Count; i++)
        {
            if (!_resourceList[i].IsReady())
                return false;
        }
        return true;
    }
}
