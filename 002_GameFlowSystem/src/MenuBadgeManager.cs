using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Counts the menu badges per category and tells the menus when a badge arrives or a count changes.
/// Push payloads reach it through the Dispatcher, which hands them to a PayloadParser.
/// </summary>
public class MenuBadgeManager : UnityService<MenuBadgeManager>
{
    public interface PayloadParser
    {
        void Parse(IDictionary data, bool isLocal);
    }

    /// <summary>
    /// Hands a payload to the parser of its "version": 1.01 and later to PNPayloadParserV101, any
    /// other (or none) to PNPayloadParserV100.
    /// </summary>
    public class PayloadDispatcher
    {
        private PayloadParser _parserV100 = new PNPayloadParserV100();
        private PayloadParser _parserV101 = new PNPayloadParserV101();
        private DictionarySelector _versionSelector = new DictionarySelector("version");

        /// <summary>
        /// A push notification that arrived from the server.
        /// </summary>
        public void Parse(IDictionary data)
        {
            Parse(data, false);
        }

        public void Parse(IDictionary data, bool isLocal)
        {
            decimal version;
            string versionText = _versionSelector.Get(data) as string;
            if (versionText != null && decimal.TryParse(versionText, NumberStyles.Number, CultureInfo.InvariantCulture, out version) && version >= 1.01m)
            {
                _parserV101.Parse(data, isLocal);
            }
            else
            {
                _parserV100.Parse(data, isLocal);
            }
        }
    }

    public class BadgeCountTable
    {
        private Dictionary<BadgeCategory, int> _counts = new Dictionary<BadgeCategory, int>();

        public int this[BadgeCategory category]
        {
            get { return GetBadgeCount(category); }
            set { _counts[category] = value; }
        }

        public int GetBadgeCount(BadgeCategory category)
        {
            int count;
            _counts.TryGetValue(category, out count);
            return count;
        }
    }

    public event Action<BadgeCategory, int, IDictionary> OnNewBadge = delegate { };
    public event Action<BadgeCategory, int> OnBadgeCountChanged = delegate { };

    private BadgeCountTable _badgeCounts = new BadgeCountTable();
    private PayloadDispatcher _dispatcher = new PayloadDispatcher();

    public BadgeCountTable BadgeCounts
    {
        get { return _badgeCounts; }
    }

    public PayloadDispatcher Dispatcher
    {
        get { return _dispatcher; }
    }

    public bool IsReady { get; private set; }

    public override void Start()
    {
        IsReady = true;
    }

    /// <summary>
    /// The category named by a payload's "event": "ovo" or "rank"; anything else is None.
    /// </summary>
    public static BadgeCategory StringToCategory(string category)
    {
        switch (category)
        {
            case "ovo":
                return BadgeCategory.OneVSOne;
            case "rank":
                return BadgeCategory.Ranked;
        }
        return BadgeCategory.None;
    }

    public void AddNewBadge(BadgeCategory category, IDictionary data)
    {
        _badgeCounts[category]++;
        OnNewBadge(category, _badgeCounts[category], data);
    }

    public void NotifyBadgeCountChanged(BadgeCategory category, int count)
    {
        _badgeCounts[category] = count;
        OnBadgeCountChanged(category, count);
    }

    /// <summary>
    /// The OVO triggers raise a one-versus-one event here, as a local notification from userId.
    /// </summary>
    public void TriggerOVOInvite(string userId, string message)
    {
        TriggerOVO("invite", userId, message, null);
    }

    public void TriggerOVONextTurn(string userId, string message)
    {
        TriggerOVO("nextTurn", userId, message, null);
    }

    public void TriggerOVORankedComplete(string userId, string message)
    {
        TriggerOVO("finishRanked", userId, message, null);
    }

    public void TriggerOVOFriendlyComplete(string userId, string message, int score)
    {
        TriggerOVO("finishFriendly", userId, message, score.ToString(CultureInfo.InvariantCulture));
    }

    private void TriggerOVO(string action, string userId, string message, string score)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("event", "ovo");
        data.Add("action", action);
        data.Add("opponentID", userId);
        data.Add("alert", message);
        if (score != null)
        {
            data.Add("score", score);
        }
        _dispatcher.Parse(data, true);
    }
}
