/*
 * Turns the object so that its LookAt vector, rotated by the camera's rotation, becomes its
 * forward direction, and then applies its starting local rotation on top. Updates are spread
 * across frame batches and stop while the object is off screen.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	Transform	_cachedTransform;
	Quaternion	_initialRotation;
	
	public Vector3		LookAt		= Vector3.back;
	
	Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			
			return _cachedTransform;
		}
	}
	
	
	void Start () 
	{
		_initialRotation = CachedTransform.localRotation;
		
		// Picks one bit, from 1 up to 1<<9, so while UpdateBatchController exists this object
		// updates on only one frame in ten.
		_updateBatch = 1 << Random.Range(0, UpdateBatchController.kTotalUpdateBatches);
	}
	
	int _updateBatch;
	
	void Update ()
	{
		// && binds tighter than ||, so a missing camera always skips the update, and without a
		// batch controller the object updates every frame.
		if (
			UpdateBatchController.Instance != null 
			&& UpdateBatchController.Instance.CurrentUpdateBatch != _updateBatch
			|| CameraController.Instance == null)
		{
			return;
		}
		
		CachedTransform.LookAt(CachedTransform.position + CameraController.Instance.GetRotation() * LookAt, Vector3.up);
		
		CachedTransform.rotation *= _initialRotation;
	}
		
	void OnBecameVisible()
	{
		enabled = true;
	}
	
	void OnBecameInvisible()
	{
		enabled = false;
	}
}
