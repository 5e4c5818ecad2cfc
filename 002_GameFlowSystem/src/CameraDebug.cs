/*
 * Camera debug helpers whose calls are compiled in only when UNITY_EDITOR or DEBUG_CAMERA_ON is
 * defined, and for the warnings also when DEBUG_WARNING_ENABLED is defined. Each helper returns
 * early unless the simulation manager exists and its DebugCamera flag is set.
 */
using UnityEngine;
using System.Diagnostics;

public class CameraDebug
{
    private const string TAG = "CAMERA";

    /// <summary>
    /// False when no simulation manager exists, so the helpers return early before it is created.
    /// </summary>
    private static bool IsDebug()
    {
        return ManagerSingleton<SimulationManager>.Instance != null
             && ManagerSingleton<SimulationManager>.Instance.DebugCamera;
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON")]
    public static void Log(object message)
    {
        if (!IsDebug())
            return;
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON")]
    public static void Log(bool condition, object message)
    {
        if (!IsDebug())
            return;
    }

    [Conditional("UNITY_EDITOR"), 
        Conditional("DEBUG_CAMERA_ON"),
        Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
        if (!IsDebug())
            return;
    }
    [Conditional("UNITY_EDITOR"), 
        Conditional("DEBUG_CAMERA_ON"),
        Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, object message)
    {
        if (!IsDebug())
            return;
    }

    [Conditional("UNITY_EDITOR"),
        Conditional("DEBUG_CAMERA_ON")]
    public static void SetInfo0(object message)
    {
        if (!IsDebug())
            return;

        // Clears slot 0 of the debug HUD info.
        ManagerSingleton<DebugHud>.Instance.Info.Reset(0);
    }

    [Conditional("UNITY_EDITOR"),
        Conditional("DEBUG_CAMERA_ON")]
    public static void AppendInfo0(object message)
    {
        if (!IsDebug())
            return;

        // Adds the message text to slot 0 after whatever SetInfo0 left there; a null message
        // throws on ToString.
        ManagerSingleton<DebugHud>.Instance.Info.Append(0, message.ToString());
    }
}
