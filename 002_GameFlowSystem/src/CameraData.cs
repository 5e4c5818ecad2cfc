/*
 * Holds one saved set of world and local transform values plus a Saved flag; Reset returns every
 * field to its initial value, with LocalScale back to zero.
 */
using UnityEngine;

public class CameraData {
	public bool Saved = false;

	public Vector3 Position = Vector3.zero;
	public Quaternion Rotation = Quaternion.identity;
	public Vector3 LocalPosition = Vector3.zero;
	public Quaternion LocalRotation = Quaternion.identity;
	public Vector3 LocalScale = Vector3.zero;

	public void Reset() {
		Saved = false;

		Position = Vector3.zero;
		Rotation = Quaternion.identity;
		LocalPosition = Vector3.zero;
		LocalRotation = Quaternion.identity;
		LocalScale = Vector3.zero;
	}
}
