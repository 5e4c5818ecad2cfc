/*
 * Base class for tee singletons that begin a marker chain. Course length is the distance to the
 * first marker plus that marker's remaining chain.
 */
using UnityEngine;

public abstract class Tee<T> : ManagerSingleton<T> where T : Tee<T>
{
	public MeasurementMarker NextMarker;

	public float		GetCourseLength()
	{
		if (NextMarker == null)
		{
			return 0;
		}

		return NextMarker.GetDistance() + (NextMarker.transform.position - transform.position).magnitude;
	}

	public void UpdateTransfoToMarker()
	{
		if (NextMarker != null)
		{
			// Uses the tee's own height as the target height, so the tee only turns horizontally.
			transform.LookAt(new Vector3(NextMarker.transform.position.x, transform.position.y, NextMarker.transform.position.z));
		}
	}

	void OnDrawGizmos()
	{
		// Drawing gizmos also fills an empty singleton Instance with this tee.
		if (ManagerSingleton<T>.Instance == null)
		{
			ManagerSingleton<T>.Instance = this as T;
		}

		if (NextMarker == null)
		{
			return;
		}

		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position, NextMarker.transform.position);
	}
}
