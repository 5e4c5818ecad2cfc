/*
 * Links markers into a chain through NextMarker to measure path length, and draws each link in the
 * editor.
 */
using UnityEngine;

public class MeasurementMarker : MonoBehaviour
{
	public MeasurementMarker	NextMarker;

	public float GetDistance()
	{
		if (NextMarker == null)
		{
			return 0;
		}

		// Sums recursively from the end of the chain: for A→B→C, A returns |AB| + |BC|, and the
		// last marker returns 0.
		return NextMarker.GetDistance() + (NextMarker.transform.position - transform.position).magnitude;
	}

	public bool IsOnlyForMeasurement;

	void OnDrawGizmos()
	{
		// Measurement-only markers still count toward distance but draw no gizmo line.
		if (IsOnlyForMeasurement)
		{
			return;
		}

		if (NextMarker == null)
		{
			return;
		}

		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position, NextMarker.transform.position);
	}
}
