/*
 * Moves a rigidbody ball with direct forces and freezes it when the terrain reports a bunker or
 * water touch, playing the matching particle effect. Touch callbacks are registered in Start only
 * if a TerrainManager exists. After a freeze the body is kinematic, so Reset or Jump must run
 * before the move forces act again.
 */
using UnityEngine;

public class FreeBall : MonoBehaviour
{
	public float MoveImpulse = 200f;
	public float JumpImpulse = 500f;

	public ParticleSystem BunkerFX;
	public ParticleSystem WaterFX;

	private TerrainManager _terrainManager;
	/// <summary>
	/// Scratch force vector: each move method sets one component, applies it and zeroes it, so
	/// forces never carry over between calls.
	/// </summary>
	private Vector3 _ballForce = Vector3.zero;

	public void Start()
	{
		_terrainManager = TerrainManager.Instance;

		if (_terrainManager != null)
		{
			TerrainManager.Instance.RegisterOnTouch(TerrainManager.GroundType.Bunker, OnBunkerTouch);
			TerrainManager.Instance.RegisterOnTouch(TerrainManager.GroundType.Water, OnWaterTouch);
		}
	}

	public void FixedUpdate()
	{
		if (_terrainManager != null)
		{
			if (IsMoving())
			{
			}
		}
	}

	private void OnBunkerTouch()
	{
		if (BunkerFX != null)
		{
			BunkerFX.Play();
		}

		StopMovement();
	}

	private void OnWaterTouch()
	{
		if (WaterFX != null)
		{
			WaterFX.Play();
		}

		StopMovement();
	}

	public void StopVelocity()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	public void StopMovement()
	{
		StopVelocity();

		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
	}

	public bool IsMoving()
	{
		// Counts as moving when any velocity component reaches 0.2 in magnitude.
		return Mathf.Abs(rigidbody.velocity.x) >= .2f ||
				Mathf.Abs(rigidbody.velocity.y) >= .2f ||
				Mathf.Abs(rigidbody.velocity.z) >= .2f;
	}

	public void Reset()
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
	}

	public void Jump()
	{
		Reset();

		_ballForce.y += JumpImpulse;
		rigidbody.AddForce(_ballForce);
		_ballForce.y = 0;
	}

	public void Up()
	{
		// Up and Down push along the world X axis, Left and Right along Z.
		_ballForce.x = -MoveImpulse;
		rigidbody.AddForce(_ballForce);
		_ballForce.x = 0;
	}

	public void Down()
	{
		_ballForce.x = MoveImpulse;
		rigidbody.AddForce(_ballForce);
		_ballForce.x = 0;
	}

	public void Right()
	{
		_ballForce.z = MoveImpulse;
		rigidbody.AddForce(_ballForce);
		_ballForce.z = 0;
	}

	public void Left()
	{
		_ballForce.z = -MoveImpulse;
		rigidbody.AddForce(_ballForce);
		_ballForce.z = 0;
	}
}	
