using System;
using UnityEngine;

/// <summary>
/// Full-screen fade between views: a screen kept across scenes whose opacity goes to 1 over the
/// fade, frame by frame, before the caller is told.
/// </summary>
public static class Fader
{
    private static FadeScreen _screen;

    /// <summary>
    /// The screen's opacity: 0 clear, 1 covered.
    /// </summary>
    public static float Alpha
    {
        get { return _screen != null ? _screen.Alpha : 0f; }
    }

    public static void FadeOut(float duration, Action onDone)
    {
        if (_screen == null)
        {
            GameObject screenObject = new GameObject("Fader");
            UnityEngine.Object.DontDestroyOnLoad(screenObject);
            _screen = screenObject.AddComponent<FadeScreen>();
        }
        _screen.Fade(1f, duration, onDone);
    }

    public class FadeScreen : MonoBehaviour
    {
        private float _from;
        private float _to;
        private float _duration;
        private float _elapsed;
        private Action _onDone;

        public float Alpha { get; private set; }

        public void Fade(float to, float duration, Action onDone)
        {
            _from = Alpha;
            _to = to;
            _duration = duration;
            _elapsed = 0f;
            _onDone = onDone;
        }

        private void Update()
        {
            if (_onDone == null)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            Alpha = _duration > 0f ? Mathf.Lerp(_from, _to, _elapsed / _duration) : _to;
            if (_elapsed >= _duration)
            {
                Action onDone = _onDone;
                _onDone = null;
                onDone();
            }
        }
    }
}
