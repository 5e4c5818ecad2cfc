/*
 * Camera fade component exposing an event for listeners to a fade-in's end.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    public delegate void OnFadeEndedHandler();

    public event OnFadeEndedHandler FadeInEndedCallBack;
}
