/*
 * Calls to Log compile away unless DEBUG_POWERUP_ON is defined.
 */
using UnityEngine;

public class PowerUpDebug
{
	[System.Diagnostics.Conditional("DEBUG_POWERUP_ON")]
	public static void Log(object message)
	{
	}
}
