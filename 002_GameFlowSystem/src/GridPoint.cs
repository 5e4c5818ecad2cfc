/*
 * Holds one grid vertex's position and colours; Init sets current and original copies alike, and
 * AdjustPosition shifts both by the same amount, keeping their difference.
 */
using UnityEngine;

public class GridPoint 

{

	public Vector3 Position;
	public Vector3 OriginalPosition;
	public Color PointColor;
	public Color FoggedColor;
	public Color TargetColor;
	public bool Clamped;

	public GridPoint(Vector3 position, Color color)
	{
		Init(position, color);
	}

	public void Init(Vector3 position, Color color)
	{
		PointColor = FoggedColor = TargetColor = color;
		Position = OriginalPosition = position;
	}

	public void AdjustPosition(Vector3 amount) 
	{
	    Position += amount;
	    OriginalPosition += amount;
	}
	
}
