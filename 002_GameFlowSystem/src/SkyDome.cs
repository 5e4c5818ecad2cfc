/*
 * Picks a random cloud texture at start, then each frame spins the clear-sky and cloud meshes
 * about their Y axis at separate speeds in degrees per second.
 */
using UnityEngine;

public class SkyDome : MonoBehaviour 
{
	public Transform	ClearSkyMesh;
	public Transform	CloudsMesh;
	
	public Texture2D[]	Clouds;
	
	public float ClearSkySpeed = 0.5f;
	public float CloudsSpeed = 0.333f;
	
	void Start () 
	{
		if (Clouds.Length > 0)
		{
			// Random.Range with int arguments excludes the upper bound, so every index is valid.
			CloudsMesh.renderer.material.SetTexture("_MainTex", Clouds[Random.Range(0, Clouds.Length)]);
		}
	}
	
	void Update () 
	{
		ClearSkyMesh.Rotate(0, ClearSkySpeed * UnityService<RealTime>.Instance.DeltaTime, 0);
		CloudsMesh.Rotate(0, CloudsSpeed * UnityService<RealTime>.Instance.DeltaTime, 0);
	}
}
