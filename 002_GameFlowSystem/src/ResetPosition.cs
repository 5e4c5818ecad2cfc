/*
 * Moves this object onto its parent's world position in both Awake and Start, so it needs a
 * parent.
 */
using UnityEngine;

public class ResetPosition : MonoBehaviour {
	// Use this for initialization
	void Awake() {
        transform.position = transform.parent.position;
	}
	void Start () {
		transform.position = transform.parent.position;
	}
}
