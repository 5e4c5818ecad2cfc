/*
 * Serializable data linking vertex colors to a GroundSetting, with flags for upward collision and
 * rolling.
 */
using UnityEngine;
using System;

[Serializable]
public class GroundProperty 
{
	public Color32[] VertexColors;	
	public GroundSetting Setting;
	
	public bool DetectUpwardCollision;
	public bool CanRoll = true;
}
