// Stand-in for the Helpshift Unity SDK's HelpshiftConfig asset: the install settings, read from the
// game's Resources/HelpshiftConfig; they name "HelpshiftManager" as the object that receives the SDK's
// callbacks.
using System.Collections.Generic;
using UnityEngine;

public class HelpshiftConfig : ScriptableObject
{
    private static HelpshiftConfig _instance;

    public string ApiKey = string.Empty;
    public string DomainName = string.Empty;
    public string AppId = string.Empty;
    public string UnityGameObject = string.Empty;

    public static HelpshiftConfig Instance
    {
        get { return _instance ?? (_instance = (HelpshiftConfig)Resources.Load("HelpshiftConfig", typeof(HelpshiftConfig))); }
    }

    public Dictionary<string, string> InstallConfig
    {
        get
        {
            return new Dictionary<string, string>
            {
                { "unityGameObject", UnityGameObject },
                { "__hs__apiKey", ApiKey },
                { "__hs__domainName", DomainName },
                { "__hs__appId", AppId },
            };
        }
    }
}
