// Stand-in for the Android expansion-file (OBB) downloader plug-in. The device's external storage is a
// folder from the EXPANSION_FILE_PATH setting ("none": no external storage); the store's copy of the
// expansion files is the folder from the EXPANSION_STORE_PATH setting.
using System;
using System.IO;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        string path = Environment.GetEnvironmentVariable("EXPANSION_FILE_PATH");
        if (path == "none")
            return null;
        if (string.IsNullOrEmpty(path))
            path = Path.Combine(Path.GetTempPath(), "expansion");
        Directory.CreateDirectory(path);
        return path;
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return FindOBB(expansionFilePath, "main.");
    }

    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return FindOBB(expansionFilePath, "patch.");
    }

    /// <summary>Downloads the main expansion file from the store into the expansion folder.</summary>
    public static void FetchOBB()
    {
        string target = GetExpansionFilePath();
        string store = FindOBB(Environment.GetEnvironmentVariable("EXPANSION_STORE_PATH"), "main.");
        if (target != null && store != null)
            File.Copy(store, Path.Combine(target, Path.GetFileName(store)), true);
    }

    private static string FindOBB(string folder, string prefix)
    {
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            return null;
        string[] files = Directory.GetFiles(folder, prefix + "*.obb");
        return files.Length > 0 ? files[0] : null;
    }
}
