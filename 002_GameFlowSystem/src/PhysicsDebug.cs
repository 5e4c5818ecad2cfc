using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The physics notes of the current shot, for the debug display. A note added once under a key is
/// not added again until Clear, which a new shot calls.
/// </summary>
public static class PhysicsDebug
{
    private static readonly StringBuilder _info = new StringBuilder();
    private static readonly HashSet<string> _onceKeys = new HashSet<string>();

    public static string Info
    {
        get { return _info.ToString(); }
    }

    public static void Clear()
    {
        _info.Length = 0;
        _onceKeys.Clear();
    }

    public static void AppendPhysicsInfo(string text, bool once, string key)
    {
        if (once && !_onceKeys.Add(key))
        {
            return;
        }
        _info.Append(text);
    }

    /// <summary>
    /// 0.5 reads "50%"; signed, a gain reads "+50%".
    /// </summary>
    public static string GetPercentageStr(float ratio, bool signed)
    {
        int percent = Mathf.RoundToInt(ratio * 100f);
        return (signed && percent > 0 ? "+" : "") + percent + "%";
    }
}
