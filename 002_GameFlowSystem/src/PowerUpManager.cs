/*
 * Tracks the power-up armed for the current shot as bit flags and turns them into shot-strength
 * and time-scale multipliers for the simulation. Activate clears any earlier selection first,
 * while Mulligan is applied to the simulation and consumed at once instead of being flagged. Other
 * power-ups are charged later through ConsumeActivatedPowerUps, which removes them from the
 * inventory and records stats. The effect methods drive the ball, HUD and replay recording, and
 * DisablePowerUp listeners are raised on every deactivation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : ManagerSingleton<PowerUpManager>
{
	// Mulligan is the only item that can be consumed more than once per shot
	private bool _mulliganConsumed = false;
	/// <summary>
	/// Bit i is set when the power-up whose PowerUpType value is i is armed.
	/// </summary>
	private Flags _activatedPowerUps = new Flags();

	public event System.Action<PowerUpType> EnablePowerUp;
	public event System.Action DisablePowerUp;

	public bool MulliganConsumed {
		get { return _mulliganConsumed; }
		set { _mulliganConsumed = value; }
	}

	/////////////////////////////////////////////////////////
	// Public Interfaces

	public void Activate(PowerUpType powerUpType)
	{
		if (!powerUpType.IsValid())
			return;

		// Clearing first means a new choice replaces the old one, and listeners get DisablePowerUp
		// before the change.
		DeactivateAll();

		// Mulligan is a special case as the user shoot isn't cancelled
		if (powerUpType == PowerUpType.Mulligan)
		{
			ManagerSingleton<SimulationManager>.Instance.ApplyMulligan();
			ConsumePowerUp(powerUpType);
			_mulliganConsumed = true;
		}
		else
		{
			// Setting the flag does not charge the inventory; that happens only in
			// ConsumeActivatedPowerUps.
			_activatedPowerUps.SetFlag((int)powerUpType);
		}
	}

	public void Deactivate(PowerUpType powerUpType)
	{
		if (!powerUpType.IsValid())
			return;

		if (DisablePowerUp != null)
			DisablePowerUp();

		_activatedPowerUps.ClearFlag((int)powerUpType);
	}

	public void DeactivateAll()
	{
		if (DisablePowerUp != null)
			DisablePowerUp();

		_activatedPowerUps.ClearAllFlags();
	}

	/// <summary>
	/// Passing inReplay as true skips recording, so effects re-triggered during playback are not
	/// recorded a second time.
	/// </summary>
	public void ActivatePowerUpEffect(PowerUpType powerUpType, bool inReplay = false)
	{
		Ball.Instance.ActivatePowerUpEffect(powerUpType);
		ManagerSingleton<HUDController>.Instance.ActivatePowerUpIndicator(powerUpType);
		if (EnablePowerUp != null)
			EnablePowerUp(powerUpType);

		if (!inReplay)
			ManagerSingleton<ReplayManager>.Instance.RecordFXFrame(powerUpType);
	}

	public void DeactivateAllAndEffects(bool unequip = false)
	{
		DeactivateAll();
		DeactivatePowerShotFX();
		Ball.Instance.DeactivateAllEffects();
		ManagerSingleton<HUDController>.Instance.DeactivateAllPowerUpsIndicators();

		// Only an unequip also drops the shot effects already recorded for replay.
		if (unequip)
			ManagerSingleton<ReplayManager>.Instance.ClearShotFX();
	}

	public void DeactivatePowerShotFX()
	{
		ManagerSingleton<GolfTarget>.Instance.PowerShotParticles.gameObject.SetActive(false);
	}

	public bool HasPowerUpActivated()
	{
		return _activatedPowerUps.FlagValue != 0;
	}

	public bool IsPowerUpActivated(PowerUpType powerUpType)
	{
		return _activatedPowerUps.GetFlag((int)powerUpType);
	}

	public PowerUpType GetActivatedPowerUp()
	{
		// Scans indices 0 to 5 and returns the lowest armed one, or None when no flag in that
		// range is set.
		for (int i = 0; i < 6; ++i)
		{
			if (_activatedPowerUps.GetFlag(i))
				return (PowerUpType)i;
		}

		return PowerUpType.None;
	}

	public void ConsumeActivatedPowerUps()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (_activatedPowerUps.GetFlag(i))
				ConsumePowerUp((PowerUpType)i);
		}
	}

	public void ConsumePowerUp(PowerUpType powerUpType)
	{
		if (powerUpType.IsValid())
		{
			UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Remove(powerUpType);
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterPowerUpUsed(powerUpType);
			ManagerSingleton<SimulationStats>.Instance.UpdatePowerUpUsed(powerUpType);
		}
	}

	public float GetPowerShotRatio()
	{
		if (IsPowerUpActivated(PowerUpType.PowerShot))
			return 1.25f;

		return 1f;
	}

	public float GetFlightTimeScaleMultiplier()
	{
		if (IsPowerUpActivated(PowerUpType.AirSpin))
			return 0.7f;

		return 1f;
	}

	public float GetBounceTimeScaleMultiplier()
	{
		if (IsPowerUpActivated(PowerUpType.AirSpin))
			return 0.7f;

		// AirSpin is checked first, so with both flags set this returns 0.7 rather than 1.5.
		if (IsPowerUpActivated(PowerUpType.HandBrake))
			return 1.5f;

		return 1f;
	}

	public float GetRollingTimeScaleMultiplier()
	{
		if (IsPowerUpActivated(PowerUpType.AirSpin))
			return 0.7f;

		return 1f;
	}

	public float GetFreeFallTimeScaleMultiplier()
	{
		if (IsPowerUpActivated(PowerUpType.AirSpin))
			return 0.7f;

		return 1f;
	}

	public void Restart()
	{
		DeactivateAll();
		DeactivateAllAndEffects();
	}
}
