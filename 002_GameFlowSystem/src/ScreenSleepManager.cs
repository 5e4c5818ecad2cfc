/*
 * Controls whether the screen may sleep: disabling applies NeverSleep at once, while enabling
 * restores the system setting only after a 30-second countdown in Update.
 */
using UnityEngine;

public class ScreenSleepManager : UnityService<ScreenSleepManager>
{

	private const float kScreenSleepEnabledDelay = 30f;

	private bool _screenSleepEnabled;
	private float _screenSleepEnabledTimer;



	public override void Update()
	{
		if (_screenSleepEnabled && _screenSleepEnabledTimer > 0f)
		{
			_screenSleepEnabledTimer -= Time.deltaTime;

			if (_screenSleepEnabledTimer <= 0f)
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	/// <summary>
	/// Reapplies NeverSleep after unpausing while sleep is disabled.
	/// </summary>
	public override void OnApplicationUnpause()
	{
		if (!_screenSleepEnabled)
			DisableScreenSleep();
	}

	public void EnableScreenSleep()
	{
		_screenSleepEnabled = true;
		_screenSleepEnabledTimer = kScreenSleepEnabledDelay;
	}

	public void DisableScreenSleep()
	{
		_screenSleepEnabled = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
