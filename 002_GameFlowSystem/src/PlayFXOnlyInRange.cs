/*
 * Activates and plays a target object, or this object, only while this object's own world y lies
 * strictly between Y_Pos_Min and Y_Pos_Max. It checks once immediately and then every RefreshDelay
 * seconds.
 */
using UnityEngine;

public class PlayFXOnlyInRange : MonoBehaviour {
	public GameObject TargetObject;
	public float RefreshDelay = 0.1f;

	public float Y_Pos_Max = 0f;

	public float Y_Pos_Min;
	 private ParticleSystem _partSystem;
	 /// <summary>
	 /// Starts false, so an out-of-range first check leaves the target as it is; only a change from
	 /// playing deactivates it.
	 /// </summary>
	 private bool isPlaying = false;

	// Use this for initialization
	void Start () {
		if (TargetObject == null) {
			TargetObject = gameObject;
		}
		if ((TargetObject.GetComponent<ParticleSystem>()) != null) {
			_partSystem = TargetObject.GetComponent<ParticleSystem> ();
		}
		// Both bounds are exclusive; with both left at zero, no height qualifies.
		if (transform.position.y > Y_Pos_Min && transform.position.y < Y_Pos_Max)
		{
			EnableTarget();
		}
		else
		{
			DisableTarget();
		}
		InvokeRepeating("VerifyPosition",0, RefreshDelay);
	}

	void VerifyPosition() {
		if (transform.position.y > Y_Pos_Min && transform.position.y < Y_Pos_Max)
		{
			EnableTarget();
		}
		else
		{
			DisableTarget();
		}
	}

	void EnableTarget() {
		if(!isPlaying) {
			if (_partSystem != null) {
				_partSystem.Play ();
			}
			
			TargetObject.SetActive (true);
			isPlaying = true;
		}
	}

	void DisableTarget() {
		if(isPlaying) {
			if (_partSystem != null) {
				_partSystem.Clear ();
				_partSystem.Stop ();
			}
			
			TargetObject.SetActive (false);
			isPlaying = false;
		}
	}
}
