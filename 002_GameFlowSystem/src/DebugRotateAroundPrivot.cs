/*
 * Spins its object about a pivot offset given in local space, about each enabled local axis at 45
 * degrees per second, and draws orientation rays each physics step. Start builds a reference frame
 * toward the hole, which Update draws every frame.
 */
using UnityEngine;

public class DebugRotateAroundPrivot : MonoBehaviour
{	
	public bool DebugInfo = true;
	/// <summary>
	/// Offset from the object's position, in its local space, to the point it turns around.
	/// </summary>
	public Vector3 Pivot;
	public bool RotateX;
	public bool RotateY = true;
	public bool RotateZ;
	
	private Vector3 _right;
	private Vector3 _forward;
	private Vector3 _tiltedRight;
	
	private void Start()
	{
		// Builds a frame facing the hole: forward points at the hole, and right is horizontal.
		// _tiltedRight is right rolled by -20 degrees about forward and is only drawn.
		_forward = (ManagerSingleton<Hole>.Instance.CachedTransform.position - transform.position).normalized;
		_right = Vector3.Cross(Vector3.up, _forward).normalized;
		
		_tiltedRight = Quaternion.AngleAxis(-20f, _forward) * _right;
	}
	
	private void Update()
	{
		Debug.DrawRay(transform.position, _right, Color.red);
		Debug.DrawRay(transform.position, _forward, Color.blue);
		Debug.DrawRay(transform.position, _tiltedRight, Color.yellow);
	}
	
	private void FixedUpdate () 
	{
		// Moves onto the pivot, applies the rotations, then steps back by the offset in the new
		// rotation, so the object orbits the pivot instead of turning about its own origin.
		transform.position += transform.rotation * Pivot;
		
		if(RotateX)
		{
			// Right-multiplying turns about the object's local axis; in FixedUpdate deltaTime is
			// the fixed step, so at 0.02 s each step turns 0.9 degrees.
			transform.rotation *= Quaternion.AngleAxis ( 45f * Time.deltaTime, Vector3.right );
		}
		
		if(RotateY)
		{
			transform.rotation *= Quaternion.AngleAxis ( 45f * Time.deltaTime, Vector3.up );
		}
		
		if(RotateZ)
		{
			transform.rotation *= Quaternion.AngleAxis ( 45f * Time.deltaTime, Vector3.forward);
		}
		
		transform.position -= transform.rotation * Pivot;
		
		if(DebugInfo)
		{
			Debug.DrawRay(transform.position, transform.rotation * Vector3.up, Color.black);
			Debug.DrawRay(transform.position, transform.rotation * Vector3.right, Color.black);
			Debug.DrawRay(transform.position, transform.rotation * Vector3.forward, Color.black);
			
			// Green, red and blue rays mark the pivot's axes; the black rays above mark the
			// object's.
			Debug.DrawRay(transform.position + transform.rotation * Pivot, transform.rotation * Vector3.up, Color.green);
			Debug.DrawRay(transform.position + transform.rotation * Pivot, transform.rotation * Vector3.right, Color.red);
			Debug.DrawRay(transform.position + transform.rotation * Pivot, transform.rotation * Vector3.forward, Color.blue);
		}
	}
}
