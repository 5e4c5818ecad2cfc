/*
 * Mirrors the latest Unity log message into the UILabel on the same object, replacing its text
 * each time with the time, message, log type and stack trace; the callback is removed on destroy.
 */
using UnityEngine;

public class DisplayDebug : MonoBehaviour
{
    UILabel debugText;

    void Start()
    {
        debugText = gameObject.GetComponent<UILabel>();

        Application.RegisterLogCallback(HandleLog);
    }

    void OnDestroy()
    {
        Application.RegisterLogCallback(null);
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        debugText.text = Time.time + " " + logString + " " + type.ToString() + "\n" + stackTrace;
    }
}
