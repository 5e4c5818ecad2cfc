/// <summary>
/// Outcome of a download; Unknown comes first, so it is the default.
/// </summary>
public enum DownloadResult
{
    Unknown,
    Success,
    Failed
}
