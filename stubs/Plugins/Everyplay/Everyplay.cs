// Stand-in for the Everyplay Unity SDK: recording and sharing state as called (recording supported
// unless RecordingSupported is off; not recording until started). No video is made: the sharing
// modal keeps the metadata it was asked to share, then, as a user who posts it would, raises the
// upload events (unless UploadOnShare is off) and closes.
using System.Collections.Generic;

public static class Everyplay
{
    public delegate void WasClosedDelegate();
    public delegate void UploadDidStartDelegate(int videoId);
    public delegate void UploadDidProgressDelegate(int videoId, float progress);
    public delegate void UploadDidCompleteDelegate(int videoId);

    public static event WasClosedDelegate WasClosed;
    public static event UploadDidStartDelegate UploadDidStart;
    public static event UploadDidProgressDelegate UploadDidProgress;
    public static event UploadDidCompleteDelegate UploadDidComplete;

    private static bool _recording;

    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public static readonly List<Dictionary<string, object>> Shared = new List<Dictionary<string, object>>();
    public static bool RecordingSupported = true, UploadOnShare = true;
    public static int PlayLastRecordingCount;

    public static bool IsRecordingSupported()
    {
        return RecordingSupported;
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
        Shared.Add(new Dictionary<string, object>(Metadata));
        int videoId = Shared.Count;
        if (UploadOnShare)
        {
            if (UploadDidStart != null)
            {
                UploadDidStart(videoId);
            }
            if (UploadDidProgress != null)
            {
                UploadDidProgress(videoId, 1f);
            }
            if (UploadDidComplete != null)
            {
                UploadDidComplete(videoId);
            }
        }
        if (WasClosed != null)
        {
            WasClosed();
        }
    }

    public static void PlayLastRecording()
    {
        PlayLastRecordingCount++;
    }
}
