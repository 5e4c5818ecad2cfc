/*
 * Measures real time between Update calls, unaffected by Time.timeScale, so DeltaTime is the
 * seconds since the previous Update or Start.
 */
using UnityEngine;

public class RealTime : UnityService<RealTime>
{
	private float _deltaTime;
	private float _lastFrameRealtime = Time.realtimeSinceStartup;

	public float DeltaTime
	{
		get { return _deltaTime; }
	}

	public override void Start()
	{
		_lastFrameRealtime = Time.realtimeSinceStartup;
	}

	public override void Update()
	{
		_deltaTime = Time.realtimeSinceStartup - _lastFrameRealtime;
		_lastFrameRealtime = Time.realtimeSinceStartup;
	}
}
