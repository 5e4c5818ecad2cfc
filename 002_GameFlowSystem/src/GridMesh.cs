/*
 * Builds a flat line-grid mesh with per-vertex colours. InitGrid lays out a GridWidth by
 * GridHeight array of GridPoint positions around the origin, and BuildMesh turns each column and
 * each row into a strip of quads, adds four corner cap triangles and writes everything into one
 * dynamic Mesh. Several GridSetting entries describe grids for different distance bands, and the
 * device group picks which list is used. Start builds every setting once so each stores its
 * GridSize and UnitSize; UpdateGridMesh then picks a setting by distance, resizes its row count
 * from that stored UnitSize and rebuilds. All sizing properties read and write the current
 * setting, so _currentSettingIndex must be set before any of them are used.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// With ExecuteInEditMode, Start also runs in the editor, so the mesh is built there as well.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GridMesh : MonoBehaviour
{
	/// <summary>
	/// One grid configuration; the fields marked HideInInspector are overwritten at runtime,
	/// GridHeight by Start and UpdateGridMesh, GridSize and UnitSize by InitGrid.
	/// </summary>
	[System.Serializable()]
	public class GridSetting
	{
		/// <summary>
		/// Number of extra spline samples between neighbouring grid points; 0 draws straight
		/// segments, and each step adds two vertices to every cell edge.
		/// </summary>
		public int GridSmoothingFactor = 0;
		
		public string Name = string.Empty;
		/// <summary>
		/// UpdateGridMesh takes the first setting whose DistanceMax is greater than the distance,
		/// so with ascending values each entry covers the band above the one before it.
		/// </summary>
		public float DistanceMax = 30.0f;
		
		public Vector3 Offset = Vector3.zero;
		
		/// <summary>
		/// Rows added by UpdateGridMesh beyond those needed to cover the distance.
		/// </summary>
		public int ExtendedHeight = 1;
		
		/// <summary>
		/// InitGrid divides by GridWidth - 1, so a finite UnitSize.x needs at least 2 columns.
		/// </summary>
		public int GridWidth = 4;
		[HideInInspector]
		public int GridHeight = 4;
		
		/// <summary>
		/// Spacing between neighbouring grid points in mesh units.
		/// </summary>
		public float GridScale = 0.1f;
		
		public Color ThickLineSpawnColor = Color.green;
		public Color ThinLineSpawnColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		
		public float ThickLineWidth = 0.1f;
		public float ThinLineWidth = 0.05f;
		
		/// <summary>
		/// A column or row whose index is a multiple of this spacing gets the thick colour and
		/// width; InitGrid raises values below 1 to 1, so the modulo never divides by zero.
		/// </summary>
		public int ThickLineSpacingX = 6;
		public int ThickLineSpacingY = 6;
		
		[HideInInspector]
		public Vector2 GridSize = Vector2.zero;
		[HideInInspector]
		public Vector2 UnitSize = Vector2.zero;
	};
	
	/// <summary>
	/// GridSettings returns one of these two lists depending on the device group.
	/// </summary>
	public List<GridSetting> RegularGridSettings;
	public List<GridSetting> LowEndGridSettings;

	protected Transform _cachedTransform = null;

	private MeshFilter _meshFilter;
	/// <summary>
	/// Indexed [column, row] and replaced on every InitGrid call.
	/// </summary>
	private GridPoint[,] _gridPoints;
	private Vector3[] _vertices;
	private Color[] _vertexColors;
	private int[] _triangles;
	private Vector2[] _UVs;
	private Mesh _mesh;

	/// <summary>
	/// Start offsets for BuildMesh's column and row loops, read modulo the grid size; nothing in
	/// this class changes them from 0, so dx and dy equal x and y.
	/// </summary>
	private int _xRowStart = 0;
	private int _yRowStart = 0;

	/// <summary>
	/// Set only after Start has built every setting; GridTarget waits on it before it touches the
	/// grid.
	/// </summary>
	private bool _initialized = false;

	/// <summary>
	/// Index into GridSettings that every sizing property below goes through.
	/// </summary>
	private int _currentSettingIndex = 0;
	
	public Transform CachedTransform
	{
		get
		{
			if(_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	/// <summary>
	/// The low-end and blob-shadow device groups use LowEndGridSettings, and every other group uses
	/// RegularGridSettings. Start builds only the list that is active when it runs.
	/// </summary>
	public List<GridSetting> GridSettings
	{
		get
		{
			if(ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.CurrentGroupId == DeviceConfig.GroupId.LowEnd ||
			   ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.CurrentGroupId == DeviceConfig.GroupId.MidLevelBlobShadow)
			{
				return LowEndGridSettings;
			}
			return RegularGridSettings;
		}
	}

	/// <summary>
	/// The List indexer throws ArgumentOutOfRangeException when the index is past the end,
	/// including when the list is empty.
	/// </summary>
	public GridSetting CurrentSetting
	{
		get { return GridSettings[_currentSettingIndex]; }
	}

	public bool IsInitialized
	{
		get { return _initialized; }
	}

	public Vector3 Offset
	{
		get { return CurrentSetting.Offset; }
	}

	public int GridWidth
	{
		get { return CurrentSetting.GridWidth; }
	}

	public int GridHeight
	{
		get { return CurrentSetting.GridHeight; }
		private set { CurrentSetting.GridHeight = value; }
	}

	public int ExtendedHeight
	{
		get { return CurrentSetting.ExtendedHeight; }
	}

	public float GridScale
	{
		get { return CurrentSetting.GridScale; }
	}

	public Color ThickLineSpawnColor
	{
		get { return CurrentSetting.ThickLineSpawnColor; }
	}

	public Color ThinLineSpawnColor
	{
		get { return CurrentSetting.ThinLineSpawnColor; }
	}

	public float ThickLineWidth
	{
		get { return CurrentSetting.ThickLineWidth; }
	}

	public float ThinLineWidth
	{
		get { return CurrentSetting.ThinLineWidth; }
	}

	public int ThickLineSpacingX
	{
		get { return CurrentSetting.ThickLineSpacingX; }
		private set { CurrentSetting.ThickLineSpacingX = value; }
	}

	public int ThickLineSpacingY
	{
		get { return CurrentSetting.ThickLineSpacingY; }
		private set { CurrentSetting.ThickLineSpacingY = value; }
	}

	public int GridSmoothingFactor
	{
		get { return CurrentSetting.GridSmoothingFactor; }
	}

	public Vector2 GridSize
	{
		get { return CurrentSetting.GridSize; }
		private set { CurrentSetting.GridSize = value; }
	}

	public Vector2 UnitSize
	{
		get { return CurrentSetting.UnitSize; }
		private set { CurrentSetting.UnitSize = value; }
	}

	/// <summary>
	/// The mesh is created once and reused by every BuildMesh. Each setting is built in turn with
	/// GridHeight reset to 4, which fills in its GridSize and UnitSize. The last setting's mesh
	/// stays on the filter, and the index then returns to 0.
	/// </summary>
	void Start()

	{
		Mesh mesh = new Mesh();
		mesh.name = name + " Mesh";
		mesh.MarkDynamic();

		_mesh = mesh;
		_meshFilter = GetComponent<MeshFilter>();

		for(int i = 0; i < GridSettings.Count; i++)
		{
			_currentSettingIndex = i;
			GridHeight = 4;
			InitGrid();
		}

		_currentSettingIndex = 0;

		_initialized = true;
	}

	public void InitGrid()

	{
		// Clamped first because the thick-line tests below take these spacings as modulo divisors.
		ThickLineSpacingX = Mathf.Max(ThickLineSpacingX, 1);
		ThickLineSpacingY = Mathf.Max(ThickLineSpacingY, 1);

		// x runs from -GridScale * GridWidth / 2 in steps of GridScale, so width 4 and scale 0.1
		// give -0.2, -0.1, 0 and 0.1. Rows are laid out the same way in y, all at z 0.
		_gridPoints = new GridPoint[GridWidth, GridHeight];
		for(int i = 0; i < GridWidth; i++)
		{
			for(int j = 0; j < GridHeight; j++)
			{
				// Column 0 and row 0 always get the thick colour, as 0 is a multiple of any
				// spacing.
				Color gridColor = ((i % ThickLineSpacingX == 0 || j % ThickLineSpacingY == 0) ?
					ThickLineSpawnColor : ThinLineSpawnColor);
				Vector3 gridPos = new Vector3(i * GridScale - GridScale * GridWidth * 0.5f,
					j * GridScale - GridScale * GridHeight * 0.5f,
				            0.0f);
				_gridPoints[i, j] = new GridPoint(gridPos, gridColor);
			}
		}

		// BuildMesh must run before the sizes below, because GetTotalWidth and GetTotalHeight read
		// them back from the built mesh.
		BuildMesh();

		GridSize = new Vector2(GetTotalWidth(), GetTotalHeight());
		// Size of one cell; the next UpdateGridMesh call reads UnitSize.y to turn a distance into
		// a row count.
		UnitSize = new Vector2(CurrentSetting.GridSize.x / (GridWidth - 1), CurrentSetting.GridSize.y / (GridHeight - 1));
	}

	public void UpdateGridMesh(float distance)
	{
		int currentSettingIndex = -1;
		// The first match wins. For maxima 10 and 30, distance 12 picks index 1, and distance 40
		// matches neither and falls back to the last index. An empty list leaves -1, and
		// CurrentSetting then throws.
		for(int i = 0; i < GridSettings.Count; i++)
		{		
			if(distance < GridSettings[i].DistanceMax)
			{
				currentSettingIndex = i;
				break;

			}
		}
		if(currentSettingIndex == -1)
		{
			currentSettingIndex = GridSettings.Count - 1;
		}

		_currentSettingIndex = currentSettingIndex;
		// Uses UnitSize from the last build of the chosen setting, which Start has already made.
		// For example, distance 2.5 with UnitSize.y 0.1 and ExtendedHeight 1 gives 25 + 1 = 26
		// rows. At least two rows are kept, as InitGrid divides by GridHeight - 1.
		GridHeight = Mathf.Max(Mathf.CeilToInt(distance / (UnitSize.y)) + ExtendedHeight, 2);
		
		// Rebuilds the points and mesh with the new row count and stores fresh GridSize and
		// UnitSize for this setting.
		InitGrid();
	}

	/// <summary>
	/// Appends one quad from startPos to endPos, widened by lineWidth in x: left then right vertex
	/// at the start, left then right at the end. u runs from 0 at the start to 1 at the end, and v
	/// is 1 on the left edge and 0 on the right. Both triangles are clockwise when seen looking
	/// along +z, as are AddHorizontalLine's.
	/// </summary>
	private void AddVerticalLine(Vector3 startPos, Vector3 endPos, Color startColor, Color endColor, float lineWidth, 
		                     ref List<Vector3> vertices, ref List<Color> colors, ref List<Vector2> uvs, ref List<int> triangles)
	{
		vertices.Add(startPos + new Vector3(-lineWidth * 0.5f, 0.0f, 0.0f));
		vertices.Add(startPos + new Vector3(lineWidth * 0.5f, 0.0f, 0.0f));
		vertices.Add(endPos + new Vector3(-lineWidth * 0.5f, 0.0f, 0.0f));
		vertices.Add(endPos + new Vector3(lineWidth * 0.5f, 0.0f, 0.0f));

		colors.Add(startColor);
		colors.Add(startColor);
		colors.Add(endColor);
		colors.Add(endColor);

		uvs.Add(new Vector2(0.0f, 1.0f));
		uvs.Add(new Vector2(0.0f, 0.0f));
		uvs.Add(new Vector2(1.0f, 1.0f));
		uvs.Add(new Vector2(1.0f, 0.0f));

		triangles.Add(vertices.Count - 4);
		triangles.Add(vertices.Count - 2);
		triangles.Add(vertices.Count - 3);

		triangles.Add(vertices.Count - 3);
		triangles.Add(vertices.Count - 2);
		triangles.Add(vertices.Count - 1);
	}

	/// <summary>
	/// Continues a strip by adding only the two vertices at endPos and building the quad from them
	/// and the two vertices added just before, so it must follow a call on the same line. The new
	/// pair repeats u 1, so only the first quad of a line spans u from 0 to 1.
	/// </summary>
	private void AddVerticalLine(Vector3 endPos, Color endColor, float lineWidth,
	                             ref List<Vector3> vertices, ref List<Color> colors, ref List<Vector2> uvs, ref List<int> triangles)
	{
		vertices.Add(endPos + new Vector3(-lineWidth * 0.5f, 0.0f, 0.0f));
		vertices.Add(endPos + new Vector3(lineWidth * 0.5f, 0.0f, 0.0f));

		colors.Add(endColor);
		colors.Add(endColor);

		uvs.Add(new Vector2(1.0f, 1.0f));
		uvs.Add(new Vector2(1.0f, 0.0f));

		triangles.Add(vertices.Count - 4);
		triangles.Add(vertices.Count - 2);
		triangles.Add(vertices.Count - 3);

		triangles.Add(vertices.Count - 3);
		triangles.Add(vertices.Count - 2);
		triangles.Add(vertices.Count - 1);
	}

	/// <summary>
	/// Horizontal counterpart of the four-vertex quad, widened in y with the bottom vertex before
	/// the top at each end; v is 0 on the bottom edge and 1 on the top.
	/// </summary>
	private void AddHorizontalLine(Vector3 startPos, Vector3 endPos, Color startColor, Color endColor, float lineWidth,
	                               ref List<Vector3> vertices, ref List<Color> colors, ref List<Vector2> uvs, ref List<int> triangles)
	{
		vertices.Add(startPos + new Vector3(0.0f, -lineWidth * 0.5f, 0.0f));
		vertices.Add(startPos + new Vector3(0.0f, lineWidth * 0.5f, 0.0f));
		vertices.Add(endPos + new Vector3(0.0f, -lineWidth * 0.5f, 0.0f));
		vertices.Add(endPos + new Vector3(0.0f, lineWidth * 0.5f, 0.0f));

		colors.Add(startColor);
		colors.Add(startColor);
		colors.Add(endColor);
		colors.Add(endColor);

		uvs.Add(new Vector2(0.0f, 0.0f));
		uvs.Add(new Vector2(0.0f, 1.0f));
		uvs.Add(new Vector2(1.0f, 0.0f));
		uvs.Add(new Vector2(1.0f, 1.0f));

		triangles.Add(vertices.Count - 4);
		triangles.Add(vertices.Count - 3);
		triangles.Add(vertices.Count - 1);

		triangles.Add(vertices.Count - 2);
		triangles.Add(vertices.Count - 4);
		triangles.Add(vertices.Count - 1);
	}

	/// <summary>
	/// Extends a horizontal strip from the last two vertices, in the same way as the two-vertex
	/// AddVerticalLine.
	/// </summary>
	private void AddHorizontalLine(Vector3 endPos, Color endColor, float lineWidth,
	                               ref List<Vector3> vertices, ref List<Color> colors, ref List<Vector2> uvs, ref List<int> triangles)
	{
		vertices.Add(endPos + new Vector3(0.0f, -lineWidth * 0.5f, 0.0f));
		vertices.Add(endPos + new Vector3(0.0f, lineWidth * 0.5f, 0.0f));

		colors.Add(endColor);
		colors.Add(endColor);

		uvs.Add(new Vector2(1.0f, 0.0f));
		uvs.Add(new Vector2(1.0f, 1.0f));

		triangles.Add(vertices.Count - 4);
		triangles.Add(vertices.Count - 3);
		triangles.Add(vertices.Count - 1);

		triangles.Add(vertices.Count - 2);
		triangles.Add(vertices.Count - 4);
		triangles.Add(vertices.Count - 1);
	}

	/// <summary>
	/// At fraction 0 the four weights are 0, 1, 0, 0, and at fraction 1 they are 0, 0, 1, 0, so the
	/// curve passes exactly through start and end.
	/// </summary>
	private static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float fraction)
	{
		float fraction2 = fraction * fraction;
		float fraction3 = fraction2 * fraction;

		return previous * (-0.5f * fraction3 + fraction2 - 0.5f * fraction) +
				start * (1.5f * fraction3 + -2.5f * fraction2 + 1.0f) +
				end * (-1.5f * fraction3 + 2.0f * fraction2 + 0.5f * fraction) +
				next * (0.5f * fraction3 - 0.5f * fraction2);
	}

	/// <summary>
	/// Writes all vertical strips first, one per column, then all horizontal strips, one per row,
	/// then four corner caps. Each column's strip holds 2 * (GridHeight - 1) * (GridSmoothingFactor
	/// + 1) + 2 vertices, for example 8 with 4 rows and no smoothing; GridTarget computes the same
	/// count to index into this layout.
	/// </summary>
	private void BuildMesh()

	{
		List<Vector3> vertices = new List<Vector3>();
		List<Color> colors = new List<Color>();
		List<Vector2> UVs = new List<Vector2>();
		List<int> triangles = new List<int>();

		// Construct Vertices
		for(int dx = _xRowStart; dx < _xRowStart + GridWidth; dx++)
		{
			int x = dx % GridWidth;

			// Width depends only on the column, so a thick column keeps its width through both
			// thick and thin rows.
			float lineWidth = (x % ThickLineSpacingX == 0 ? ThickLineWidth : ThinLineWidth);

			// Starts at the second row because each step draws the edge from row y - 1 to row y.
			for(int dy = _yRowStart + 1; dy < _yRowStart + GridHeight; dy++)
			{
				int y = dy % GridHeight;

				if(GridSmoothingFactor > 0)
				{
					// These evaluate to dy - 1 and, on every edge but the first, dy - 2.
					// prevIndexTwo falls back to prevIndex on the first edge, and nextIndexTwo
					// falls back to y on the last, so the spline's outer neighbours repeat the end
					// points instead of reading past the array.
					int prevIndex = (dy > _yRowStart ? dy - 1 % GridHeight : y);
					int prevIndexTwo = (dy > _yRowStart + 1 ? dy - 2 % GridHeight : prevIndex);

					int nextIndexTwo = (dy < _yRowStart + GridHeight - 1 ? dy + 1 % GridHeight : y);

					Vector3 prevVertex = _gridPoints[x, prevIndexTwo].Position;
					Vector3 currVertex = _gridPoints[x, prevIndex].Position;
					Vector3 nextVertex = _gridPoints[x, y].Position;
					Vector3 nextVertexTwo = _gridPoints[x, nextIndexTwo].Position;

					Color currColor = _gridPoints[x, prevIndex].PointColor;
					Color nextColor = _gridPoints[x, y].PointColor;

					// Samples fractions from 1/(S+1) up to 1, so with smoothing 1 an edge gets a
					// point at 0.5 and one at the next grid point. The start point comes from the
					// previous edge, or from the four-vertex quad on the first edge.
					for(int i = 1; i <= (GridSmoothingFactor + 1); i++)
					{
						float currentInterp = (float)i / (float)(GridSmoothingFactor + 1);
						// Colour is blended linearly by fraction, not along the spline.
						Color interpColor = currColor + ((nextColor - currColor) * currentInterp);

						// Only the first sample of a column's first edge opens the strip with four
						// vertices; every later sample extends it by two.
						if(i == 1 && dy == _yRowStart + 1)
						{
							AddVerticalLine(currVertex, CatmullRom(prevVertex, currVertex, nextVertex, 
								nextVertexTwo, currentInterp), currColor, interpColor, lineWidth,
								            ref vertices, ref colors, ref UVs, ref triangles);
						}
						else
						{
							AddVerticalLine(CatmullRom(prevVertex, currVertex, nextVertex, 
								nextVertexTwo, currentInterp), interpColor, lineWidth,
								            ref vertices, ref colors, ref UVs, ref triangles);
						}
					}
				}
				else
				{
					// Without smoothing each edge is a single quad: the first edge uses both end
					// points, and later edges extend the strip to row y.
					if(dy == _yRowStart + 1)
					{
						int previous = (dy - 1) % GridHeight;
						AddVerticalLine(_gridPoints[x, previous].Position, _gridPoints[x, y].Position,
						                _gridPoints[x, previous].PointColor, _gridPoints[x, y].PointColor,
						                lineWidth, ref vertices, ref colors, ref UVs, ref triangles);
					}
					else
					{
						AddVerticalLine(_gridPoints[x, y].Position, _gridPoints[x, y].PointColor,
						                lineWidth, ref vertices, ref colors, ref UVs, ref triangles);
					}
				}
			}
		}

		// Mirrors the column pass for rows, taking neighbours along x and choosing the width per
		// row.
		for(int dy = _yRowStart; dy < _yRowStart + GridHeight; dy++)
		{
			int y = dy % GridHeight;

			float lineWidth = (y % ThickLineSpacingY == 0 ? ThickLineWidth : ThinLineWidth);

			for(int dx = _xRowStart + 1; dx < _xRowStart + GridWidth; dx++)
			{
				int x = dx % GridWidth;

				if(GridSmoothingFactor > 0)
				{
					int prevIndex = (dx > _xRowStart ? dx - 1 % GridWidth : x);
					int prevIndexTwo = (dx > _xRowStart + 1 ? dx - 2 % GridWidth : prevIndex);
					
					int nextIndexTwo = (dx < _xRowStart + GridWidth - 1 ? dx + 1 % GridWidth : x);
					
					Vector3 prevVertex = _gridPoints[prevIndexTwo, y].Position;
					Vector3 currVertex = _gridPoints[prevIndex, y].Position;
					Vector3 nextVertex = _gridPoints[x, y].Position;
					Vector3 nextVertexTwo = _gridPoints[nextIndexTwo, y].Position;
					
					Color currColor = _gridPoints[prevIndex, y].PointColor;
					Color nextColor = _gridPoints[x, y].PointColor;

					for(int i = 1; i <= (GridSmoothingFactor + 1); i++)
					{
						float currentInterp = (float)i / (float)(GridSmoothingFactor + 1);
						Color interpColor = currColor + ((nextColor - currColor) * currentInterp);
						
						if(i == 1 && dx == _xRowStart + 1)
						{
							AddHorizontalLine(currVertex, CatmullRom(prevVertex, currVertex, nextVertex, 
								nextVertexTwo, currentInterp), currColor, interpColor, lineWidth,
							                  ref vertices, ref colors, ref UVs, ref triangles);
						}
						else
						{
							AddHorizontalLine(CatmullRom(prevVertex, currVertex, nextVertex, 
								nextVertexTwo, currentInterp), interpColor, lineWidth,
							                  ref vertices, ref colors, ref UVs, ref triangles);
						}
					}
				}
				else
				{
					if(dx == _xRowStart + 1)
					{
						int previous = (dx - 1) % GridWidth;
						AddHorizontalLine(_gridPoints[previous, y].Position, _gridPoints[x, y].Position,
						                  _gridPoints[previous, y].PointColor, _gridPoints[x, y].PointColor,
					                      lineWidth, ref vertices, ref colors, ref UVs, ref triangles);
					}
					else
					{
						AddHorizontalLine(_gridPoints[x, y].Position, _gridPoints[x, y].PointColor,
					                      lineWidth, ref vertices, ref colors, ref UVs, ref triangles);
					}
				}
			}
		}

		{
			// Cap the lines
			int x = _xRowStart % GridWidth;
			// Fills the outer corner at the first column and first row with a small triangle
			// between the end of the vertical strip's left edge and the horizontal strip's bottom
			// edge. It is coloured with FoggedColor, which GridPoint.Init sets equal to the
			// point's colour.
			int y = _yRowStart % GridHeight;
			// A corner counts as thick if either its column or its row is thick; at column 0, row
			// 0 it always is.
			float lineWidth = (x % ThickLineSpacingX == 0 || y % ThickLineSpacingY == 0 ? ThickLineWidth : ThinLineWidth);
			vertices.Add(_gridPoints[x, y].Position + new Vector3(-lineWidth * 0.5f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, -lineWidth * 0.5f, 0.0f));

			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);

			UVs.Add(new Vector2(0.5f, 1.0f));
			UVs.Add(new Vector2(0.5f, 0.5f));
			UVs.Add(new Vector2(1.0f, 1.0f));

			triangles.Add(vertices.Count - 3);
			triangles.Add(vertices.Count - 2);
			triangles.Add(vertices.Count - 1);
		}

		{
			// Cap the lines
			int x = (_xRowStart + GridWidth - 1) % GridWidth;
			// Same kind of cap for the last column on the first row, reaching toward +x and -y.
			int y = _yRowStart % GridHeight;
			float lineWidth = (x % ThickLineSpacingX == 0 || y % ThickLineSpacingY == 0 ? ThickLineWidth : ThinLineWidth);
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(lineWidth * 0.5f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, -lineWidth * 0.5f, 0.0f));
			
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);

			UVs.Add(new Vector2(0.5f, 0.5f));
			UVs.Add(new Vector2(0.5f, 1.0f));
			UVs.Add(new Vector2(1.0f, 1.0f));
			
			triangles.Add(vertices.Count - 3);
			triangles.Add(vertices.Count - 2);
			triangles.Add(vertices.Count - 1);
		}

		{
			// Cap the lines
			int x = _xRowStart % GridHeight;
			// Cap for the top-left corner, reaching toward -x and +y.
			int y = (_yRowStart + GridHeight - 1) % GridHeight;
			float lineWidth = (x % ThickLineSpacingX == 0 || y % ThickLineSpacingY == 0 ? ThickLineWidth : ThinLineWidth);
			vertices.Add(_gridPoints[x, y].Position + new Vector3(-lineWidth * 0.5f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, lineWidth * 0.5f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, 0.0f, 0.0f));
			
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);

			UVs.Add(new Vector2(0.5f, 1.0f));
			UVs.Add(new Vector2(1.0f, 1.0f));
			UVs.Add(new Vector2(0.5f, 0.5f));
			
			triangles.Add(vertices.Count - 3);
			triangles.Add(vertices.Count - 2);
			triangles.Add(vertices.Count - 1);
		}

		{
			// Cap the lines
			int x = (_xRowStart + GridWidth - 1) % GridWidth;
			// Top-right corner cap; its +y vertex is the last one in the mesh, which GetTotalWidth
			// and GetTotalHeight read.
			int y = (_yRowStart + GridHeight - 1) % GridHeight;
			float lineWidth = (x % ThickLineSpacingX == 0 || y % ThickLineSpacingY == 0 ? ThickLineWidth : ThinLineWidth);
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(lineWidth * 0.5f, 0.0f, 0.0f));
			vertices.Add(_gridPoints[x, y].Position + new Vector3(0.0f, lineWidth * 0.5f, 0.0f));
			
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);
			colors.Add(_gridPoints[x, y].FoggedColor);

			UVs.Add(new Vector2(0.5f, 0.5f));
			UVs.Add(new Vector2(0.5f, 1.0f));
			UVs.Add(new Vector2(1.0f, 1.0f));
			
			triangles.Add(vertices.Count - 3);
			triangles.Add(vertices.Count - 2);
			triangles.Add(vertices.Count - 1);
		}
		

		// The arrays are kept in fields as well as being handed to the mesh.
		_vertices = vertices.ToArray();
		_vertexColors = colors.ToArray();
		_triangles = triangles.ToArray();
		_UVs = UVs.ToArray();

		// Clear comes first so that assigning fewer vertices than the old triangles referenced
		// does not fail when the row count shrinks.
		_mesh.Clear();
		_mesh.vertices = _vertices;
		_mesh.colors = _vertexColors;
		_mesh.uv = _UVs;
		_mesh.triangles = _triangles;
		_mesh.RecalculateBounds();
		_mesh.RecalculateNormals();

		_meshFilter.mesh = _mesh;
	}

	/// <summary>
	/// Takes the difference in x between the last mesh vertex, the top-right cap point, and the
	/// first, the left edge of column 0 at row 0. The span is therefore the outer columns plus half
	/// of column 0's line width. It reads the mesh, so it is valid only after BuildMesh.
	/// </summary>
	public float GetTotalWidth()
	{
	    return _mesh.vertices[_mesh.vertexCount - 1].x - _mesh.vertices[0].x;
	}

	/// <summary>
	/// Uses the same two vertices in y. The first sits exactly on row 0, and the last lies half the
	/// corner's line width above the top row. With 4 rows, scale 0.1 and spacing 6 the corner is
	/// thin (0.05), so the result is 0.3 + 0.025 = 0.325.
	/// </summary>
	public float GetTotalHeight()
	{
	    return _mesh.vertices[_mesh.vertexCount - 1].y - _mesh.vertices[0].y;
	}
}
