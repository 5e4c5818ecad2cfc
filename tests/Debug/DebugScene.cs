using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The test course (Resources/TestCourse.json) with the debug menu (Resources/DebugMenu.json) over it and
/// the game's services running; the pages are worked through their buttons and sliders as NGUI does.
/// </summary>
public class DebugScene : IDisposable
{
    protected readonly string _data = Path.Combine(Path.GetTempPath(), "debug-" + Guid.NewGuid().ToString("N"));
    public readonly DebugMenu Menu;
    private Transform _page;

    public DebugScene()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        Course.Load();
        Menu = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("DebugMenu"))).GetComponent<DebugMenu>();
        PlayerLoop.Frame();
        // The week's dailies afresh: the service lives on from test to test.
        UnityService<DailyManager>.Instance.Dailies.Clear();
        UnityService<DailyManager>.Instance.Start();
    }

    public virtual void Dispose()
    {
        // Badges and unread notices the pages raised live on in the services.
        UnityService<ScheduledNotification>.Instance.Unread.Clear();
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.Ranked, 0);
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.OneVSOne, 0);
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    /// <summary>Opens the page (3, 5, 6, 7, 8 or 9).</summary>
    public void Open(int page)
    {
        int index = Array.FindIndex(Menu.Pages, p => p.name == "Page" + page);
        Menu.OpenPage(index);
        _page = Menu.Pages[index].transform;
    }

    public void Click(string name)
    {
        _page.Find(name).gameObject.SendMessage("OnClick");
    }

    public void Slide(string name, float value)
    {
        _page.Find(name).GetComponent<UIInitSlider>().sliderValue = value;
    }

    public string Text(string name)
    {
        return _page.Find(name).GetComponent<UILabel>().text;
    }

    public bool Shown(string name)
    {
        return _page.Find(name).gameObject.activeSelf;
    }
}
