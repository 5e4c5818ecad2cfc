/*
 * Static terrain debug helpers with two gates. The Conditional attributes drop every call unless
 * the caller is compiled with one of the listed symbols, and at runtime IsDebug needs a
 * SimulationManager with DebugTerrain set. The log methods only store the last distinct message.
 * Problem triangles are converted to world space through the transform given to SetTransform, then
 * drawn as outlines. Problem colours are collected without duplicates.
 */
using System.Diagnostics;
using UnityEngine;
using System.Collections.Generic;

public class TerrainDebug
{
    private const string TAG = "TERRAIN";
    /// <summary>
    /// All the log variants share this field, so a message that repeats the last one from any
    /// variant leaves it unchanged.
    /// </summary>
    private static string _prevMsg = string.Empty;

    /// <summary>
    /// World-space points in groups of three, one triangle per group. No member removes entries, so
    /// every triangle added while debugging is on stays in the list.
    /// </summary>
    private static List<Vector3> _unknownVertices = new List<Vector3>();
    private static List<Color32> _unknownColor = new List<Color32>();


    private static bool IsDebug()
    {
        // The null check comes first, so DebugTerrain is read only on an existing manager.
        return ManagerSingleton<SimulationManager>.Instance != null && ManagerSingleton<SimulationManager>.Instance.DebugTerrain;
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void Log(object message)
    {
        if (!IsDebug())
        {
            return;
        }

        if (message.ToString() != _prevMsg)
        {
            _prevMsg = message.ToString();
        }
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, object message)
    {
        if (!IsDebug())
        {
            return;
        }

        // A true condition means there is nothing to warn about, so only a false condition stores
        // the message.
        if (!condition && message.ToString() != _prevMsg)
        {
            _prevMsg = message.ToString();
        }
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
        if (!IsDebug())
        {
            return;
        }

        if (message.ToString() != _prevMsg)
        {
            _prevMsg = message.ToString();
        }
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogError(bool condition, object message)
    {
        if (!condition)
        {
        }
    }

    /// <summary>
    /// SetTransform must set this while debugging is on before AddUnknownVertex runs, because
    /// AddUnknownVertex reads it directly.
    /// </summary>
    private static Transform _terrainTransform;

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void AddUnknownVertex(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        if (!IsDebug())
        {
            return;
        }

        // TransformPoint maps local mesh coordinates to world space; with the transform at
        // (10,0,0) and no rotation or scale, (1,0,0) becomes (11,0,0).
        _unknownVertices.Add(_terrainTransform.TransformPoint(v1));
        _unknownVertices.Add(_terrainTransform.TransformPoint(v2));
        _unknownVertices.Add(_terrainTransform.TransformPoint(v3));
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void DrawUnknownVertices()
    {
        if (!IsDebug())
        {
            return;
        }

        // Steps by three, one triangle per group; this fits because AddUnknownVertex always
        // appends three points together.
        for(int i = 0, count = _unknownVertices.Count; i < count;	 i+=3)
        {
            // DrawLine with its default duration lasts one frame, so the outlines show only while
            // this is called every frame.
            UnityEngine.Debug.DrawLine(_unknownVertices[i], _unknownVertices[i+1], Color.white);
            UnityEngine.Debug.DrawLine(_unknownVertices[i+1], _unknownVertices[i+2], Color.white);
            UnityEngine.Debug.DrawLine(_unknownVertices[i+2], _unknownVertices[i], Color.white);
        }
    }
        
    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void SetTransform(Transform transform)
    {
        if (!IsDebug())
        {
            return;
        }

        _terrainTransform = transform;
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void AddUnknownColor(Color32[] color)
    {
        if (!IsDebug())
        {
            return;
        }

        if (color != null)
        {
            for (int i = 0; i < color.Length; i++)
            {
                // Contains compares colours by value and scans the whole list, which keeps entries
                // distinct but makes each addition linear in the list size.
                if (!_unknownColor.Contains(color[i]))
                    _unknownColor.Add(color[i]);
            }
        }
    }

    [Conditional("TERRAIN_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void PrintUnknownColor()
    {
        if (!IsDebug())
        {
            return;
        }

        foreach (Color32 col in _unknownColor)
        {
        }
    }
}
