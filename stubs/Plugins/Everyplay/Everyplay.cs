// Stand-in for the Everyplay Unity SDK: recording and sharing state as called (not recording until
// started); no video is made or shared.
using System.Collections.Generic;

public static class Everyplay
{
    private static bool _recording;

    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public static int SharingModalCount, PlayLastRecordingCount;

    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return _recording;
    }

    public static void StartRecording()
    {
        _recording = true;
    }

    public static void StopRecording()
    {
        _recording = false;
    }

    public static void SetMetadata(string key, object value)
    {
        Metadata[key] = value;
    }

    public static void ShowSharingModal()
    {
        SharingModalCount++;
    }

    public static void PlayLastRecording()
    {
        PlayLastRecordingCount++;
    }
}
