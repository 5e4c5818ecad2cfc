/// <summary>
/// Download stages: awaiting the dictionary, dictionary ready, completed; WaitForDictionary is the
/// default.
/// </summary>
public enum DownloadState
{
    WaitForDictionary,
    DictionaryReady,
    Completed
}
