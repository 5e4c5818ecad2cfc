/*
 * Offers debug controls for dailies, server time and faked connectivity, each writing to Cheats or
 * calling DailyManager, PersistentManager or WWWCache directly. OnOpen shows the server date and
 * syncs the two sliders to their Cheats flags. Server time moves a day at a time through
 * Cheats.ServerTimeOverride, which is seeded from the server time on first use and cleared by the
 * reset handler; the label refreshes after each change. Each faked fault keeps an enable flag and
 * an on/off flag, mirrored in a label.
 */
using UnityEngine;

public class DebugMenuPage7 : DebugMenuPageBase
{
	public UILabel ServerTimeLabel;
	public UIInitSlider FastDailyNotifySlider;

	public UILabel FakeOfflineConnection;
	public UILabel FakeServerDownConnection;
	public UIInitSlider EmulateProviderDownSlider;
	
	#region Debug menu

	public override void OnOpen()
    {		
		UpdateServerTime();
        FastDailyNotifySlider.InitSliderValue(Cheats.EnableFastDailyNotify ? 1.0f : 0.0f);
        EmulateProviderDownSlider.InitSliderValue(Cheats.EmulateProviderDown ? 1.0f : 0.0f);
	}

	void UpdateServerTime()
	{
		// Shows only the date part, formatted by the current culture.
		ServerTimeLabel.text = WWWCache.Instance.GetServerTime().ToShortDateString();
	}
	
    /// <summary>
    /// Toggles the expiry cheat, then closes the menu.
    /// </summary>
    void OnWeeklyDailyExpired()
	{
		Cheats.WeeklyDailyExpired = !Cheats.WeeklyDailyExpired;
        CloseDebugMenu();
	}
	
	/// <summary>
	/// Completes only the first daily not in the Completed state: makes it current, marks all its
	/// holes done with -1, 500 and 1, processes its rewards, posts its best score and points to its
	/// leaderboard, then stops.
	/// </summary>
	void OnCompleteCurrentDaily()
	{
        for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
        {
            if (UnityService<DailyManager>.Instance.Dailies[i].CurrentState != WWWPlayer.Daily.State.Completed)
            {
                UnityService<DailyManager>.Instance.CurrentDaily = UnityService<DailyManager>.Instance.Dailies[i];
                UnityService<DailyManager>.Instance.CurrentDaily.SetAllHoleHasCompleted(-1, 500, 1);
				UnityService<DailyManager>.Instance.CurrentDaily.ProcessDailyRewards();
                UnityService<DailyManager>.Instance.PostToLeaderboard(
                    UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerScore,
                    UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerPoint,
                    UnityService<DailyManager>.Instance.CurrentDaily.Leaderboard.Id);
                break;
            }
        }		         
	}
	
	/// <summary>
	/// Same steps for every daily whose IsCompleted() is false, without stopping; CurrentDaily ends
	/// as the last one processed.
	/// </summary>
	void OnCompleteAllDaily()
	{
        for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
        {
            if (!UnityService<DailyManager>.Instance.Dailies[i].IsCompleted())
            {
                UnityService<DailyManager>.Instance.CurrentDaily = UnityService<DailyManager>.Instance.Dailies[i];
                UnityService<DailyManager>.Instance.Dailies[i].SetAllHoleHasCompleted(-1, 500, 1);
                UnityService<DailyManager>.Instance.Dailies[i].ProcessDailyRewards();
                UnityService<DailyManager>.Instance.PostToLeaderboard(
                    UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerScore,
                    UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerPoint,
                    UnityService<DailyManager>.Instance.CurrentDaily.Leaderboard.Id);                
            }
        }    
	}
	
	void OnClearAllDaily()
	{
        UnityService<DailyManager>.Instance.ResetDailies();
	}

	void OnIncreaseServerTime()
	{
		ChangeServerTime(1);
	}

	void OnDecreaseServerTime()
	{
		ChangeServerTime(-1);
	}

	void ChangeServerTime(int nbDays)
	{
		// Seeding from GetServerTime on first use makes the first +1 land one day after server
		// time; later presses build on the override, so +1, +1, -1 leaves it one day ahead.
		if (Cheats.ServerTimeOverride == null)
		{
			Cheats.ServerTimeOverride = WWWCache.Instance.GetServerTime();
		}
		Cheats.ServerTimeOverride = Cheats.ServerTimeOverride.Value.AddDays(nbDays);
		UpdateServerTime();
	}

	void ResetServerTimeOverride()
	{
		// With the override null, the next ChangeServerTime seeds again from GetServerTime.
		Cheats.ServerTimeOverride = null;
		UpdateServerTime();
	}

    void OnFastDailyNotifyChanged(float sliderValue)
    {
        bool oldValue = Cheats.EnableFastDailyNotify;
        Cheats.EnableFastDailyNotify = (sliderValue != 0.0f);
        // Reschedules the daily notification only when the flag actually changes, so reapplying
        // the same slider value does nothing.
        if( Cheats.EnableFastDailyNotify != oldValue)
            UnityService<DailyManager>.Instance.ScheduleDailyNotification();
    }
    
    void OnFakeOfflineConnection()
    {
        // Each press turns the fake on and flips its on/off state; the label reports the new
        // state.
        Cheats.UseFakeOfflineConnection = true;        
        Cheats.FakeOfflineConnection = !Cheats.FakeOfflineConnection;
		if (Cheats.FakeOfflineConnection)
		{
			FakeOfflineConnection.text = "Fake Offline(on)";
		}
		else
		{
			FakeOfflineConnection.text = "Fake Offline(off)";
		}
    }
    
    void ResetFakeOfflineConnection()
    {
        // Disables the fake without touching its on/off value, so the next press flips from where
        // it was left.
        Cheats.UseFakeOfflineConnection = false;        
		FakeOfflineConnection.text = "Fake Offline(not activated)";
    }
    
    void OnFakeServerDownConnection()
    {
        // Same pattern as the offline fake, for a faked server outage.
        Cheats.UseFakeServerDownConnection = true;        
        Cheats.FakeServerDownConnection = !Cheats.FakeServerDownConnection;
		if (Cheats.FakeServerDownConnection)
		{
			FakeServerDownConnection.text = "Fake server down(on)";
		}
		else
		{
			FakeServerDownConnection.text = "Fake server down(off)";
		}
    }
    
    void ResetFakeServerDownConnection()
    {
        Cheats.UseFakeServerDownConnection = false;        
		FakeServerDownConnection.text = "Fake server down(not activated)";
    }

    void OnEmulateProviderDownChanged(float sliderValue)
    {
        Cheats.EmulateProviderDown = (sliderValue != 0.0f);
    }

    private void OnResetDeepLinkRewards()
    {
        // Clears the deep-link reward claims in the player stats, then closes the menu.
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.ResetDeepLinkRewardClaimed();
        CloseDebugMenu();
    }
    #endregion
}
