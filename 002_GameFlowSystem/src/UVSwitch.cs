/*
 * Steps this object's material through a list of offset and tiling frames, showing each for at
 * least TimePerFrame seconds and wrapping to the first. The material comes from renderer.material,
 * an instance for this object, so other objects sharing the original are unaffected.
 */
using UnityEngine;

public class UVSwitch : MonoBehaviour 
{
    [System.Serializable]
    public class FrameInfo
    {
        public Vector2 Tilling;
        public Vector2 Offset;
    }
    public float TimePerFrame = 1f;
    public FrameInfo[] Frames;

    private float _lastChange = 0f;
    private Material _material;
    private int _index = 0;
    // Use this for initialization
    void Start()
    {
        _material = renderer.material;
        _index = 0;
        UpdateOffset();
    }

    void UpdateOffset()
    {
        // With no frames, the material keeps its own offset and scale.
        if (Frames == null || Frames.Length == 0)
        {
            return;
        }
        _lastChange = Time.time;
        _material.mainTextureOffset = Frames[_index].Offset;
        _material.mainTextureScale = Frames[_index].Tilling;
    }

    // Update is called once per frame
    void Update()
    {
        if (Frames == null || Frames.Length == 0)
        {
            return;
        }
        // Time is measured from the last change; with 3 frames the index goes 0, 1, 2 and wraps to
        // 0 when it reaches Frames.Length.
        if (Time.time - _lastChange > TimePerFrame)
        {
            _index++;
            if (_index == Frames.Length)
            {
                _index = 0;
            }
            UpdateOffset();

        }
    }
}
