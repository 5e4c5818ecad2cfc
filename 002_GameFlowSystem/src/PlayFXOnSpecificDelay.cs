/*
 * Plays this object's ParticleSystem after StartDelay seconds and, while Loop is set, again every
 * RepeatDelay seconds through chained coroutines.
 */
using UnityEngine;
using System.Collections;

public class PlayFXOnSpecificDelay : MonoBehaviour {

	public float StartDelay;

	public bool Loop;
	public float RepeatDelay = 1f;

	private float _delay;

	// Use this for initialization
	void Start () {
		StartCoroutine (Wait (StartDelay));
	}

	IEnumerator Wait (float duration) {
		yield return new WaitForSeconds (duration);
		PlayFX ();
	}

	/// <summary>
	/// Loop is read on each play, so clearing it ends the chain after the next play.
	/// </summary>
	void PlayFX () {
		GetComponent<ParticleSystem>().Play();
		if (Loop) {
			StartCoroutine (Wait (RepeatDelay));
		}
	}
}
