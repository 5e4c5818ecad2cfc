public enum DownloadResult
{
    Unknown
}
