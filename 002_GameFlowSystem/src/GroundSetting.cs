/*
 * Holds per-surface physics tuning and derives the bounciness and friction used at contact time,
 * with separate upward and forward bounce settings. When the HandBrake power-up is active and
 * AffectedByPowerUps is set, bounciness falls to half the minimum and friction is multiplied by
 * 20, and each case is logged to PhysicsDebug. PowerUpManager.Instance must exist before either
 * method is called.
 */
using System;
using UnityEngine;

public class GroundSetting : MonoBehaviour
{
	[Serializable]
	public class BounceSetting
	{
		public float	BouncinessMin		= 0.2f;	
		public float	BouncinessMax		= 0.8f;		
		public float	BounceCoefficient	= 20f;

		public float CalculateHandBrakeBounciness()
		{
			PhysicsDebug.AppendPhysicsInfo(String.Format("\n<Hand Brake reduce bounce {0}>", PhysicsDebug.GetPercentageStr(0.5f, false)), true, "Hand Brake reduce bounce");
			return BouncinessMin * 0.5f;
		}
		
		public float CalculateNormalBounciness(float velocityY)
		{
			// Bounciness falls as impact speed rises: with Min 0.2 and Coefficient 20, |velocityY|
			// 10 gives 0.4, while |velocityY| 2 gives 2.0, which is clamped to 0.8; zero speed
			// also ends at the maximum.
			var normalBounciness = BouncinessMin * (BounceCoefficient / Mathf.Abs(velocityY));
			normalBounciness = Mathf.Clamp(normalBounciness, BouncinessMin, BouncinessMax);

			return normalBounciness;
		}
	}

	public float Penalty;
	public float DeepPenalty;
	public float DeepVelocity;

	public float Friction = 0.5f;
	public BounceSetting BounceUpward = new BounceSetting();
	public BounceSetting BounceForward = new BounceSetting();
	public float GravityMultiplier = 1f;
	public float AboveGroundRatio = 1f;
	public float DeepAboveGroundRatio = 1f;
	public bool AffectedByPowerUps = true;
	
	/// <summary>
	/// The HandBrake check comes first, so it overrides the putting case; otherwise a putt always
	/// uses the minimum bounciness regardless of speed.
	/// </summary>
	public void CalculateActualBounciness(bool isPutting, float velocityY, out float upwardBounciness, out float forwardBounciness)
	{
		// handbrake still affect the putter
		if (PowerUpManager.Instance.IsPowerUpActivated(PowerUpType.HandBrake) && AffectedByPowerUps)
		{
			upwardBounciness = BounceUpward.CalculateHandBrakeBounciness();
			forwardBounciness = BounceForward.CalculateHandBrakeBounciness();
		}
		else if (!isPutting)
		{
			upwardBounciness = BounceUpward.CalculateNormalBounciness(velocityY); 
			forwardBounciness = BounceForward.CalculateNormalBounciness(velocityY);
		}
		else
		{
			upwardBounciness = BounceUpward.BouncinessMin;
			forwardBounciness = BounceForward.BouncinessMin;
		}
	}

	public float GetActualFriction()
	{
		// handbrake still affect the putter
		if (PowerUpManager.Instance.IsPowerUpActivated(PowerUpType.HandBrake) && AffectedByPowerUps)
		{
			PhysicsDebug.AppendPhysicsInfo("\n<Hand Brake increase friction " + 20f + " times>", true,
				"Hand Brake increase friction");

			return Friction * 20f;
		}

		return Friction;
	}
}
