/*
 * Scrolls the material's main and bump-map texture offsets over time, with separate speeds for
 * each axis.
 */
using UnityEngine;

public class WaterMovement : MonoBehaviour 
{
	private const float kMax = 1000000f;

	public Vector2 MainTexSpeed = new Vector2(2f, 2f);
	public Vector2 BumpMapSpeed = new Vector2(2f, 2f);
	
	void Update ()
	{
		// PingPong keeps the value between 0 and kMax; for example, at a time of 10 s and a speed
		// of 2, the value is 20, which gives an offset of 2.0.
		var mainTexOffsetX = Mathf.PingPong(Time.time * MainTexSpeed.x, kMax) * 0.1f;
		var mainTexOffsetY = Mathf.PingPong(Time.time * MainTexSpeed.y, kMax) * 0.1f;

		var bumpMapOffsetX = Mathf.PingPong(Time.time * BumpMapSpeed.x, kMax) * 0.1f;
		var bumpMapOffsetY = Mathf.PingPong(Time.time * BumpMapSpeed.y, kMax) * 0.1f;
		
		gameObject.renderer.material.mainTextureOffset = new Vector2(mainTexOffsetX, mainTexOffsetY);
		gameObject.renderer.material.SetTextureOffset("_BumpMap", new Vector2(bumpMapOffsetX, bumpMapOffsetY));
	}
}
