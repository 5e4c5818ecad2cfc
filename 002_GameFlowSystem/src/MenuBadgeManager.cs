using System;
using System.Collections;
using System.Collections.Generic;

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

    public class PayloadDispatcher
    {
        public void Parse(IDictionary data)
        {
            throw new NotImplementedException();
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

    public void TriggerOVOInvite(string userId, string message)
    {
        throw new NotImplementedException();
    }

    public void TriggerOVONextTurn(string userId, string message)
    {
        throw new NotImplementedException();
    }

    public void TriggerOVORankedComplete(string userId, string message)
    {
        throw new NotImplementedException();
    }

    public void TriggerOVOFriendlyComplete(string userId, string message, int score)
    {
        throw new NotImplementedException();
    }
}
