/*
 * Plays this object's ParticleSystem without end. The first play comes after a random wait between
 * AwakeMinDelay and AwakeMaxDelay seconds, and each later one after a new random wait between
 * MinDelay and MaxDelay.
 */
using UnityEngine;
using System.Collections;

public class PlayFX_RandomDelay : MonoBehaviour {

	public float AwakeMinDelay;
	public float AwakeMaxDelay = 2f;
	public float MinDelay;
	public float MaxDelay = 1f;

	private float _delay;

	// Use this for initialization
	void Start () {
		ChooseAwakeDelay ();
	}

	void ChooseAwakeDelay () {
		_delay = Random.Range (AwakeMinDelay,AwakeMaxDelay);
		StartCoroutine (Wait (_delay));
	}

	void ChooseDelay () {
		_delay = Random.Range (MinDelay,MaxDelay);
		StartCoroutine (Wait (_delay));
	}

	IEnumerator Wait (float duration) {
		yield return new WaitForSeconds (duration);
		PlayFX ();
	}

	/// <summary>
	/// Each play schedules the next; with the defaults the first play falls within 0 to 2 s and
	/// later ones come 0 to 1 s apart.
	/// </summary>
	void PlayFX () {
		GetComponent<ParticleSystem>().Play();
		ChooseDelay ();
	}
}
