// Stand-in for the NGUI 2.x plug-in: UITweener and TweenAlpha, advanced each frame by Time.deltaTime.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    private float _factor;

    /// <summary>
    /// Plays once only and sends no finish event, unlike NGUI's tweener with its loop styles, delay
    /// and finish callbacks.
    /// </summary>
    private void Update()
    {
        _factor = duration > 0f ? Mathf.Clamp01(_factor + Time.deltaTime / duration) : 1f;
        OnUpdate(_factor);
        if (_factor >= 1f)
            enabled = false;
    }

    protected abstract void OnUpdate(float factor);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.duration = duration;
        comp._factor = 0f;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    private float _from;
    private float _to;

    private float alpha
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
                return widget.alpha;
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
                return panel.alpha;
            Renderer ren = renderer;
            return ren != null && ren.materials.Length > 0 ? ren.materials[0].color.a : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            UIPanel panel = GetComponent<UIPanel>();
            if (widget != null)
                widget.alpha = value;
            else if (panel != null)
                panel.alpha = value;
            else if (renderer != null)
                foreach (Material mat in renderer.materials)
                {
                    Color c = mat.color;
                    c.a = value;
                    mat.color = c;
                }
        }
    }

    protected override void OnUpdate(float factor)
    {
        alpha = Mathf.Lerp(_from, _to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp._from = comp.alpha;
        comp._to = alpha;
        if (duration <= 0f)
        {
            comp.OnUpdate(1f);
            comp.enabled = false;
        }
        return comp;
    }
}
