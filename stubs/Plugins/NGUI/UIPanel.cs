// Stand-in for the NGUI 2.x plug-in: UIPanel, UIRoot, UIGrid and UIDraggablePanel (layout state only, no drawing).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    private void Start()
    {
        Reposition();
    }

    /// <summary>Places the active children one cell apart, in a row or a column.</summary>
    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            float depth = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * i, 0f, depth)
                : new Vector3(0f, -cellHeight * i, depth);
            i++;
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
}
