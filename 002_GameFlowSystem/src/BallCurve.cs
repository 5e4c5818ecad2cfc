/*
 * Draws a predicted golf-shot arc by stepping a GolfProjectile simulation from the start point and
 * writing the sampled positions into pooled LineRenderers and the DetectTrees paired with them.
 * Awake picks one of two modes. On low-end or mid-level blob-shadow devices it uses a pool of
 * two-point renderers, one per segment; otherwise a single renderer holds every vertex. SetupCurve
 * resets the simulation and recolors the arc, then calls RenderCurve. RenderCurve stops at the
 * first post-apex sample below the raised target plane and clips the arc there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BallCurve : MonoBehaviour
{
	/// <summary>
	/// In segment mode this is both the pool size and the cap on vertices per curve.
	/// </summary>
	private const int MaxVertexCount = 15;

	public Color PowerColor;
	public GameObject _lineRendererObjectPrefab;

	private GolfProjectile _trajectory = new GolfProjectile();

	public float TrajectoryDeltaTime = 0.5f;
	public int VertexCountMin = 5;

	/*	Higher value = Thicker 
	*/
	public float InitialLineWidth = 0.06f;
	/*	Higher value = Wider
	*/
	public float DynamicLineWidthMultiplier = 0.0007f;

	private float _airTime;
	private Vector3 _targetPos = Vector3.zero;
	private Vector3 _targetAboveGroundPos = Vector3.zero;

	private Boolean _useOptimalTarget = false;
	/// <summary>
	/// Each LineRenderer maps to the DetectTrees on its own object, and both are reached by
	/// position with ElementAt. _material[i] is added in the same loop iteration as entry i.
	/// </summary>
	private Dictionary<LineRenderer, DetectTrees> _lineRenderer;
	private List<Material> _material;

	// Use this for initialization
	void Awake()
	{
		_trajectory.EnableAllSpins(false);

		_lineRenderer = new Dictionary<LineRenderer, DetectTrees>();
		_material = new List<Material>();

		int count = 0;

		// Segment mode uses coarser sampling. TrajectoryDeltaTime 0.5 becomes 2.75, and
		// VertexCountMin 5 becomes 1 through integer division.
		if (ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.IsLowEndDevice ()
			|| ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.IsMidLevelBlobShadowDevice()) {
			_useOptimalTarget = true;
			count = MaxVertexCount;
			TrajectoryDeltaTime *= 5.5f;
			VertexCountMin /= 4;
			DynamicLineWidthMultiplier /= 4;
		} else {
			// Full mode has one renderer whose vertex count is set on each RenderCurve call.
			count = 1;
		}

		for (int i = 0; i < count; i++) {
			var lineObject = Instantiate(_lineRendererObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			
			var lineRender = lineObject.GetComponent<LineRenderer>();
			lineRender.gameObject.transform.parent = this.gameObject.transform;
			lineRender.gameObject.transform.localScale = Vector3.one;

			var detectTree = lineRender.GetComponent<DetectTrees>();


			if (_useOptimalTarget) {
				lineRender.SetVertexCount(2);
				detectTree.SetVertexCount(2);
				lineRender.enabled = false;
			}

            lineRender.gameObject.SetActive(true);
			
			_material.Add(lineRender.material);

			_lineRenderer.Add(lineRender, detectTree);
		 
			// Repeat wrapping lets the texture tile as RenderCurve raises mainTextureScale.
			_material[i].mainTexture.wrapMode = TextureWrapMode.Repeat;
		}
	}

    void OnDestroy() {
        _lineRenderer = null;
        for (int i = 0; i < _material.Count; ++i) {
            _material[i] = null;
        }
        _material = null;
    }

	/// <summary>
	/// Scales the step up and the minimum count down. For example, factor 2 turns 0.5 and 5 into
	/// 1.0 and 2.
	/// </summary>
	public void AdjustCurveSetting(float factor)
	{
		TrajectoryDeltaTime *= factor;
		VertexCountMin = (int)(VertexCountMin / factor);
	}

	// Return true if curve can be changed
	public bool SetupCurve(Vector3 initialPos, Vector3 targetPos, float height, Club club, float distance)
	{
		// Only a changed target triggers a recompute, so a new height, club or distance with the
		// same target returns false.
		if (_targetPos != targetPos)
		{
			_airTime = club.GetNoSpinAirTime(distance);
			_targetPos = targetPos;
			// The landing cutoff is a horizontal plane lifted height above the target.
			_targetAboveGroundPos = new Vector3(targetPos.x, targetPos.y + height, targetPos.z);
			_trajectory.RetrieveGameInfo(Ball.Instance);
			_trajectory.SetGolfClub(club);
            _trajectory.InitGolf(initialPos, targetPos, club.GetNoSpinSpeedByHeight(distance, height), Time.time, Vector3.zero, 0.0f, 0.0f );
			SetCurveColor();
			RenderCurve();
			return true;
		}
		return false;
	}

	private void SetCurveColor()
	{
		Color color = 
            ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.PowerShot) ?
            PowerColor : Color.white;

		for (int i = 0; i < _lineRenderer.Count; i++)
		{
			_lineRenderer.Keys.ElementAt(i).SetColors(color, color);
		}
	}

	private void RenderCurve()
	{
		float distance = 0;

		float deltaTime;
		int vertex;	
		// With airTime 3, step 0.5 and minimum 5, 3 >= 2.5 gives ceil(6) = 6 vertices at step 0.5.
		// With airTime 2 the count is 5 at step 0.4.
		if (_airTime >= TrajectoryDeltaTime * VertexCountMin)
		{
			vertex = Mathf.CeilToInt(_airTime / TrajectoryDeltaTime);
			deltaTime = TrajectoryDeltaTime;

			// In segment mode each segment between two vertices maps to one pooled renderer, so the
			// count is capped by the pool size.
			if ( _useOptimalTarget && vertex > MaxVertexCount ) {
				vertex = MaxVertexCount;
			}
		}
		else
		{
			vertex = VertexCountMin;
			deltaTime = _airTime / VertexCountMin;
		}

		if (!_useOptimalTarget) {
			_lineRenderer.Keys.ElementAt(0).SetVertexCount(vertex);
			_lineRenderer.Values.ElementAt(0).SetVertexCount(vertex);
		}
		

		int j = 0;

		Vector3 oldPos = _trajectory.InitialPosition;
		// Vertex 0 is always the launch point; in segment mode it starts renderer 0.
		_lineRenderer.Keys.ElementAt(0).SetPosition(j, oldPos);
		_lineRenderer.Values.ElementAt(0).SetPosition(j, oldPos);
		j = 1;

		for (; j < vertex; j++)
		{
			_trajectory.UpdateLocationAndVelocity(deltaTime);
			Vector3 nextPos = _trajectory.Position;

			// Landing counts only after the apex, so the rising part of the arc below the plane is
			// kept.
			if (_trajectory.ApexReached && nextPos.y < _targetAboveGroundPos.y)
			{
				// The landing point becomes vertex j, so the disable loop below switches off every
				// segment after the one ending there.
				vertex = j + 1;
				Vector3 groundInterPos;
				// The line through oldPos toward the previous point meets the plane at the
				// crossing. If there is no intersection, nextPos is used as is.
				Vector3 normalizedDir = (oldPos - nextPos).normalized;
				Boolean isIntersect = VectorExtension.LinePlaneIntersection(
						out groundInterPos,
						oldPos,
						normalizedDir,
						Vector3.up,
						_targetAboveGroundPos
						);
				if (!isIntersect)
				{
					groundInterPos = nextPos;
				}

				/* Set vertex & position */
				if (!_useOptimalTarget) {
					_lineRenderer.Keys.ElementAt(0).SetPosition(j, groundInterPos);
					_lineRenderer.Values.ElementAt(0).SetPosition(j, groundInterPos);
					_lineRenderer.Keys.ElementAt(0).SetVertexCount(vertex);
					_lineRenderer.Values.ElementAt(0).SetVertexCount(vertex);
				}
				else {
					// The segment ending at this sample is cut at the crossing point.
					_lineRenderer.Keys.ElementAt(j-1).SetPosition(1, groundInterPos);
					_lineRenderer.Values.ElementAt(j-1).SetPosition(1, groundInterPos);
				}

				break;
			}

            if (_useOptimalTarget) {
                // The last sample has no following segment to start, so only the end of segment
                // j-1 is written.
                if (j == vertex - 1)
                {
                    _lineRenderer.Keys.ElementAt(j - 1).SetPosition(1, nextPos);
                    _lineRenderer.Values.ElementAt(j - 1).SetPosition(1, nextPos);
                }
                else   
                {
                    _lineRenderer.Keys.ElementAt(j - 1).SetPosition(1, nextPos);
                    _lineRenderer.Values.ElementAt(j - 1).SetPosition(1, nextPos);
                    _lineRenderer.Keys.ElementAt(j).SetPosition(0, nextPos);
                    _lineRenderer.Values.ElementAt(j).SetPosition(0, nextPos);                    
                }
			} else {
				_lineRenderer.Keys.ElementAt(0).SetPosition(j, nextPos);
				_lineRenderer.Values.ElementAt(0).SetPosition(j, nextPos);
			}

			// Distance sums whole steps only, because the clipped final piece exits through break
			// first.
			distance += (nextPos-oldPos).magnitude;
			oldPos = nextPos;
		}

		// Disable other lineRender: vertex points make vertex - 1 segments
		if (_useOptimalTarget) {
			for (int i = 0; i < _lineRenderer.Count; i++) {
				if (i < vertex - 1) {
					_lineRenderer.Keys.ElementAt(i).enabled = true;
				} else {
					_lineRenderer.Keys.ElementAt(i).enabled = false;
					// Spare pooled segments are hidden and zeroed so stale points from an earlier
					// curve are not kept.
					_lineRenderer.Keys.ElementAt(i).SetPosition(0, Vector3.zero);
					_lineRenderer.Values.ElementAt(i).SetPosition(0, Vector3.zero);
					_lineRenderer.Keys.ElementAt(i).SetPosition(1, Vector3.zero);
					_lineRenderer.Values.ElementAt(i).SetPosition(1, Vector3.zero);
				}
			}
		}

		// Average step length drives both tiling and width. For example, distance 30 over 6
		// vertices gives 5, so the x scale is 720 and the width is 0.06 + 720 × 0.0007 = 0.564.
		float scale = distance/vertex;
		for ( int i = 0; i < _material.Count; i++) {
			_material[i].mainTextureScale = new Vector2(scale*144, 1);

			float dynamicLineWidth = _material[i].mainTextureScale.x * DynamicLineWidthMultiplier;
			_lineRenderer.Keys.ElementAt(i).SetWidth(InitialLineWidth + dynamicLineWidth, InitialLineWidth + dynamicLineWidth);
		}		
	}
}
