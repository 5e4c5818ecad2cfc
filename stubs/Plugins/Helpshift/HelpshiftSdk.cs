// Stand-in for the Helpshift Unity SDK: keeps its install config and what each call gives it. No
// support screen exists, so one that is opened closes at once; callbacks go by SendMessage to the
// GameObject named by the install config's "unityGameObject".
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk _instance;

        public string ApiKey, DomainName, AppId, UserIdentifier, UserName, UserEmail, DeviceToken;
        public Dictionary<string, object> InstallConfig;
        public Dictionary<string, object> MetaData;
        public bool SessionDelegatesRegistered;
        public int NotificationCount;
        public readonly List<string> BreadCrumbs = new List<string>();
        public readonly List<string> PushNotifications = new List<string>();

        /// <summary>The screens opened, in order: the call's name (and its FAQ or section id), its config.</summary>
        public readonly List<KeyValuePair<string, Dictionary<string, object>>> Shown = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static HelpshiftSdk getInstance()
        {
            return _instance ?? (_instance = new HelpshiftSdk());
        }

        public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
        {
            ApiKey = apiKey;
            DomainName = domainName;
            AppId = appId;
            InstallConfig = config;
        }

        public void registerSessionDelegates()
        {
            SessionDelegatesRegistered = true;
        }

        public void leaveBreadCrumb(string breadCrumb)
        {
            BreadCrumbs.Add(breadCrumb);
        }

        public void clearBreadCrumbs()
        {
            BreadCrumbs.Clear();
        }

        public void setUserIdentifier(string userIdentifier)
        {
            UserIdentifier = userIdentifier;
        }

        public void setNameAndEmail(string userName, string email)
        {
            UserName = userName;
            UserEmail = email;
        }

        public void registerDeviceToken(string deviceToken)
        {
            DeviceToken = deviceToken;
        }

        public void handlePushNotification(string issueId)
        {
            PushNotifications.Add(issueId);
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            MetaData = metaData;
        }

        /// <summary>
        /// The count is only the NotificationCount field; the real SDK fetches it from Helpshift's
        /// servers.
        /// </summary>
        public int getNotificationCount(bool isAsync)
        {
            if (isAsync)
                Send("didReceiveNotificationCount", NotificationCount.ToString());
            return NotificationCount;
        }

        public void showSingleFAQ(string questionPublishId, Dictionary<string, object> config)
        {
            Show("showSingleFAQ " + questionPublishId, config);
        }

        public void showFAQSection(string sectionPublishId, Dictionary<string, object> config)
        {
            Show("showFAQSection " + sectionPublishId, config);
        }

        public void showFAQs(Dictionary<string, object> config)
        {
            Show("showFAQs", config);
        }

        public void showConversation(Dictionary<string, object> config)
        {
            Show("showConversation", config);
        }

        private void Show(string screen, Dictionary<string, object> config)
        {
            Send("updateMetaData", null);
            Shown.Add(new KeyValuePair<string, Dictionary<string, object>>(screen, config));
            if (SessionDelegatesRegistered)
                Send("helpshiftSessionEnded", string.Empty);
        }

        private void Send(string message, string value)
        {
            GameObject target = InstallConfig == null ? null : GameObject.Find((string)InstallConfig["unityGameObject"]);
            if (target != null)
                target.SendMessage(message, value);
        }
    }
}
