using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The debug text overlay: the level name and lines of information.
/// </summary>
public class DebugHud : ManagerSingleton<DebugHud>
{
    /// <summary>
    /// A text refreshed on the next frame after it is marked dirty.
    /// </summary>
    public class DirtyText
    {
        public bool IsDirty { get; private set; }

        public void SetDirty()
        {
            IsDirty = true;
        }

        public void ClearDirty()
        {
            IsDirty = false;
        }
    }

    /// <summary>
    /// Numbered lines of text.
    /// </summary>
    public class InfoLines
    {
        private Dictionary<int, string> _lines = new Dictionary<int, string>();

        public string this[int line]
        {
            get { return _lines.ContainsKey(line) ? _lines[line] : string.Empty; }
        }

        public void Reset(int line)
        {
            _lines[line] = string.Empty;
        }

        public void Append(int line, string text)
        {
            _lines[line] = this[line] + text;
        }
    }

    public DirtyText LevelName = new DirtyText();
    public InfoLines Info = new InfoLines();
}
