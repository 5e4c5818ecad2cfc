/*
 * Debug menu page that shows the ball and ground physics state and grants power-ups. OnOpen writes
 * the physics snapshot into the label once per opening. Each power-up button adds one to the
 * profile inventory, replaces any active power-up with that one and closes the menu. The Mulligan
 * button does nothing until a shot has been taken on the level.
 */
using System;
using UnityEngine;

public class DebugMenuPage5 : DebugMenuPageBase
{
	public UILabel PhysicsInfoLabel;

	public override void OnOpen()
	{
		UpdatePhysicsInfo();
	}

	private void UpdatePhysicsInfo()
	{
		// Any exception thrown while reading this state is shown in the label instead of
		// propagating.
		try
		{
			// This is the straight-line distance between the hole and ball positions.
			float toHoleDistance = (Hole.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude;
			PhysicsInfoLabel.text = "CurrentGround.type =" + TerrainManager.Instance.CurrentGround.type + "\n.forwardType =" + TerrainManager.Instance.CurrentGround.forwardType + "\n.layer =" + TerrainManager.Instance.CurrentGround.layer + "\n.belowTerrain =" + TerrainManager.Instance.CurrentGround.belowTerrain + "\n.insideHoleEntryTrigger =" + TerrainManager.Instance.CurrentGround.insideHoleEntryTrigger + "\n.insideHoleInteriorTrigger =" + TerrainManager.Instance.CurrentGround.insideHoleInteriorTrigger + "\nBall.Instance.IsEnterHole = " + Ball.Instance.IsEnterHole + "\n.IsInsideHole = " + Ball.Instance.IsInsideHole + "\n.HasFallInHole = " + Ball.Instance.HasFallInHole + "\n.IsDeepInGround = " + Ball.Instance.IsDeepInGround + "\n.Velocity = (" + Ball.Instance.Velocity.x.ToString("F4") + ", " + Ball.Instance.Velocity.y.ToString("F4") + ", " + Ball.Instance.Velocity.z.ToString("F4") + ")\n.VelocityMagnitude = " + Ball.Instance.VelocityMagnitude + "\n.toHoleDistance = " + toHoleDistance;
		}
		catch (Exception ex)
		{
			PhysicsInfoLabel.text = "Error: " + ex;
		}
	}

	public void OnAirSpinClick()
	{
		ActivatePowerUp(PowerUpType.AirSpin);
		CloseDebugMenu();
	}

	public void OnHandBrakeClick()
	{
		ActivatePowerUp(PowerUpType.HandBrake);
		CloseDebugMenu();
	}

	public void OnLuckyBallClick()
	{
		ActivatePowerUp(PowerUpType.LuckyBall);
		CloseDebugMenu();
	}

	public void OnMulliganClick()
	{
		// Mulligan is granted only once a shot has been taken on this level; otherwise the menu
		// stays open.
		if (UnityService<ScoreManager>.Instance.ShotsForLevel > 0)
		{
			ActivatePowerUp(PowerUpType.Mulligan);
			CloseDebugMenu();
		}
	}

	public void OnNoWindNoLieClick()
	{
		ActivatePowerUp(PowerUpType.NoWindNoLie);
		CloseDebugMenu();
	}

	public void OnPowerShotClick()
	{
		ActivatePowerUp(PowerUpType.PowerShot);
		CloseDebugMenu();
	}

	public void OnDeactivateAllPowerUpsClick()
	{
		ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);
		CloseDebugMenu();
	}

	private void ActivatePowerUp(PowerUpType type)
	{
		// One unit is added to the profile inventory, then every power-up and effect is
		// deactivated before the requested one and its effect are activated, so it replaces
		// whatever was active.
		UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add(type, 1);
		ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);
		ManagerSingleton<PowerUpManager>.Instance.Activate(type);
		ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect(type, false);
	}
}
