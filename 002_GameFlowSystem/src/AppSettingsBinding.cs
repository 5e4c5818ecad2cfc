using System;
using UnityEngine;

/// <summary>
/// The app's settings kept by the native side. On Android the support id is made once per install
/// and kept with the app's saved data.
/// </summary>
public static class AppSettingsBinding
{
    private const string kSupportIdKey = "SupportId";

    public static string GetSupportId()
    {
        string supportId = PlayerPrefs.GetString(kSupportIdKey, string.Empty);
        if (string.IsNullOrEmpty(supportId))
        {
            supportId = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            PlayerPrefs.SetString(kSupportIdKey, supportId);
            PlayerPrefs.Save();
        }
        return supportId;
    }
}
