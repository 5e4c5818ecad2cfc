/*
 * Each frame, scales the object by its starting scale times ObjectScale times its distance to the
 * camera, so it keeps a steady apparent size on screen; it stops updating while off screen.
 */
using UnityEngine;

public class CameraRelativeScale : MonoBehaviour 
{
	public	float	ObjectScale = 1;	
	
	Transform		_cachedTransform;
	
	
	Vector3			_initialScale = Vector3.one;
	
	public float StopScaleAtDistance;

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
		_initialScale = CachedTransform.localScale;
	}
	
	void Update () 
	{		
		if (CameraController.Instance == null)
		{
			return;
		}
		
		Vector3 cameraPos = CameraController.Instance.GetPosition();
		
		cameraPos.y = CachedTransform.position.y;
		
		// For example, starting scale 1, ObjectScale 0.1 and distance 50 give a scale of 5; closer
		// than StopScaleAtDistance, the last scale is kept.
		var dist = ( CameraController.Instance.GetPosition() - CachedTransform.position ).magnitude;
		
		if (dist >= StopScaleAtDistance)
		{
			CachedTransform.localScale = _initialScale * ObjectScale * dist ;
		}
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
