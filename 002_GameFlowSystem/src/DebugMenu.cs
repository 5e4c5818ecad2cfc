using UnityEngine;

/// <summary>
/// The debug menu: shows one page at a time and closes when a page flags it.
/// </summary>
public class DebugMenu : ManagerSingleton<DebugMenu>
{
    public DebugMenuPageBase[] Pages;

    public bool FlagForClose { get; set; }

    public void OpenPage(int index)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].gameObject.SetActive(i == index);
        }
        Pages[index].OnOpen();
    }

    private void Update()
    {
        if (FlagForClose)
        {
            FlagForClose = false;
            gameObject.SetActive(false);
        }
    }
}
