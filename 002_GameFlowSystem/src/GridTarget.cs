/*
 * Shows a coloured grid in front of the camera near the ball, sized by the shot's distance to the
 * hole. Awake finds the GridMesh, and a coroutine waits until that mesh's Start has finished
 * before calling FindMeshIfAvailable and deactivating the target. Show places the grid only when
 * that distance is at least 1. SetPosition rebuilds the grid for the distance, calls SetupVertices
 * and marks the mesh dirty. Each ground adjustment then recolours the vertices by their height
 * relative to the ball.
 */
using UnityEngine;
using System.Collections;

public class GridTarget : BaseTarget<GridTarget>
{
	public AnimationCurve DeltaHeightVsColorRatio;
	public AnimationCurve DeltaHeightVsVelocity;
	
	public Color HighestColor = Color.red;
	public Color FlatColor = Color.green;
	public Color LowestColor =  Color.blue;

	private GridMesh _gridMesh;
	private ParticleDotFX _dotFX;
	private float _ballHeight;

	protected override void Awake()
	{
		base.Awake();
		_gridMesh = AdjustableMeshRoot.GetComponentInChildren<GridMesh>();
		_dotFX = GetComponent<ParticleDotFX>();
		StartCoroutine(FindMeshWhenReady());
	}

	private IEnumerator FindMeshWhenReady()
	{
		while(!_gridMesh.IsInitialized)
		{
			yield return null;
		}
		FindMeshIfAvailable();	
		Deactivate();
	}

	// ******* Update *******

	public void Update()
	{
		UpdateMeshes(1.0f, 1.0f, 1.0f, 1.0f);
	}

	protected override void AdjustMeshesToGround(Transform meshTransform, float scaleX, float scaleY, float scaleZ, float scaleWeight, bool updateHeightPeaks)
	{
		base.AdjustMeshesToGround(meshTransform, scaleX, scaleY, scaleZ, scaleWeight, updateHeightPeaks);

		_ballHeight = Ball.Instance.CachedTransform.position.y;

		ApplyGridColor(meshTransform);
	}

	protected void ApplyGridColor(Transform meshTransform)
	{
		// Vertices come in pairs, the two edges of a line at one point, so both get one colour
		// from the first vertex's height; the loop stops at the end of the shorter array.
		Color[] colors = _meshFilters[0].mesh.colors;
		for(int i = 0; i < _worldCoordMeshVertices.Length; i += 2)
		{
			if(i >= colors.Length || i + 1 >= colors.Length)
			{
				break;
			}
			colors[i] = colors[i + 1] = GetColorByHeight(_worldCoordMeshVertices[i].y);
		}
		_meshFilters[0].mesh.colors = colors;
	}

	protected void ApplyDotFXVelocity()
	{
		if(!_dotFX.IsParticlesValid())
		{
			return;
		}

		Particle[] particles = _dotFX.XDotsParticles;

		// The per-column vertex count and per-edge stride follow GridMesh.BuildMesh's vertical
		// strips. With 4 rows and smoothing 1 they are 14 and 4, picking indices 0, 4, 8 and 12,
		// the left-edge vertex at each grid row, so one particle lands on each grid point.
		int maxVertices = 2 * _gridMesh.GridHeight + 2 * (_gridMesh.GridHeight - 1) * _gridMesh.GridSmoothingFactor;
		int segmentSize = 2 + 2 * _gridMesh.GridSmoothingFactor;
		int currentParticleIndex = 0;

		for(int j = 0; j < _gridMesh.GridWidth; j++)
		{
			for(int i = 0; i < maxVertices; i += segmentSize)
			{
				int index = j * maxVertices + i;
				if(index >= _worldCoordMeshVertices.Length || currentParticleIndex >= particles.Length)
				{
					break;
				}

				particles[currentParticleIndex].position = _worldCoordMeshVertices[index];
				currentParticleIndex++;
			}
		}

		_dotFX.XDotsParticles = particles;
	}

	// ******* Utility *******

	protected Color GetColorByHeight(float height)
	{
		// Equal heights take the lower branch, where a zero difference gives the curve's value at
		// 0.
		float heightDiff = Mathf.Abs(height - _ballHeight);
		float colorInterp = DeltaHeightVsColorRatio.Evaluate(heightDiff);

		if(height > _ballHeight)
		{
			return Color.Lerp(FlatColor, HighestColor, colorInterp);
		}
		else
		{
			return Color.Lerp(FlatColor, LowestColor, colorInterp);
		}
	}
	
	// ******* Public Functional Methods *******

	public override void Activate()
	{
		base.Activate();
		
		CachedTransform.AttachToParent(ManagerSingleton<CameraController>.Instance.CachedTransform, false);
	}
	
	public override void Deactivate()
	{
		gameObject.SetActive(false);
		CachedTransform.parent = ManagerSingleton<LevelManager>.Instance.CachedTransform;
	}
	
	public void Show()
	{
		// Below one unit of distance the grid stays hidden.
		if(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot >= 1.0f)
		{
			Activate();
			SetPosition(Ball.Instance.CachedTransform.position);
		}		
	}

	public override bool SetPosition(Vector3 pos)
	{
		_gridMesh.UpdateGridMesh(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot);
		SetupVertices();

		Vector3 right = ManagerSingleton<CameraController>.Instance.GetRight() * _gridMesh.Offset.x;
		// The forward shift adds half of GridSize.y, so the grid's centre sits ahead of pos by
		// that amount plus Offset.z.
		Vector3 forward = ManagerSingleton<CameraController>.Instance.GetForward() * (_gridMesh.Offset.z + _gridMesh.GridSize.y / 2.0f);
		CachedTransform.position = new Vector3(pos.x, pos.y, pos.z) + right + forward;

		SetDirty(true);
		return true;
	}
	
	public void SetDirty(bool dirty)
	{
		_meshDirty = dirty;
	}
}
