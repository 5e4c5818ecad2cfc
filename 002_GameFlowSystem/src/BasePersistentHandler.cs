/*
 * Serializes objects with XmlSerializer into files named after their type, such as
 * PlayerStats.xml, under Application.persistentDataPath or a subfolder of it. Loading a file that
 * does not exist gives a new default instance. The private flags track loading, saving and a
 * pending save. Subclasses set them through the protected Flag methods and override Update and
 * LoadLocally to drive their own save cycle.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saves objects as XML files, one per type, under the persistent data path or a player's folder in
/// it, and keeps the "flag, then save" state of a handler.
/// </summary>
public class BasePersistentHandler
{
    private bool _isLocalLoading;
    private bool _isLocalSaving;
    private bool _isFlagToLocalSave;

    public virtual void Update()
    {
    }

    public virtual void LoadLocally()
    {
    }

    public virtual void Reset()
    {
        // Clears only the pending-save flag; the loading and saving flags keep their state.
        _isFlagToLocalSave = false;
    }

    protected bool IsLocalLoading()
    {
        return _isLocalLoading;
    }

    protected bool IsLocalSaving()
    {
        return _isLocalSaving;
    }

    protected bool IsFlagToLocalSave()
    {
        return _isFlagToLocalSave;
    }

    protected void FlagLocalLoading()
    {
        _isLocalLoading = true;
    }

    protected void FlagLocalLoaded()
    {
        _isLocalLoading = false;
    }

    protected void FlagLocalSaving()
    {
        _isLocalSaving = true;
        // The pending flag is cleared when a save starts, so a change flagged while that save runs
        // sets it again and is written by a later save.
        _isFlagToLocalSave = false;
    }

    protected void FlagLocalSaved()
    {
        _isLocalSaving = false;
    }

    protected void FlagForLocalSave()
    {
        _isFlagToLocalSave = true;
    }

    private string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    private string GetFilePath<T>(string subFolder)
    {
        // For example, subFolder "p1" and T PlayerStats give
        // persistentDataPath/p1/PlayerStats.xml; an empty subFolder puts the file at the root.
        return GetPath(Path.Combine(subFolder, typeof(T).Name + ".xml"));
    }

    protected T LoadFromFile<T>(string subFolder = "") where T : new()
    {
        string path = GetFilePath<T>(subFolder);
        if (!File.Exists(path))
        {
            // The new() constraint lets a missing file give a default object instead of an
            // exception.
            return new T();
        }
        using (FileStream stream = File.OpenRead(path))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    protected void SaveToFile(object data, string subFolder = "")
    {
        Directory.CreateDirectory(GetPath(subFolder));
        // The file is named after the runtime type of data, so LoadFromFile<T> finds it only when
        // T is exactly that type.
        using (FileStream stream = File.Create(GetPath(Path.Combine(subFolder, data.GetType().Name + ".xml"))))
        {
            new XmlSerializer(data.GetType()).Serialize(stream, data);
        }
    }

    protected void DeleteFile<T>()
    {
        // Always deletes the file at the root, never one in a player's folder.
        File.Delete(GetFilePath<T>(""));
    }

    protected bool IsFolderExist(string subFolder)
    {
        return Directory.Exists(GetPath(subFolder));
    }

    protected void DeleteFolder(string subFolder)
    {
        if (IsFolderExist(subFolder))
        {
            Directory.Delete(GetPath(subFolder), true);
        }
    }

    /// <summary>
    /// Moves a player's folder to another name, replacing what is there; false when there is
    /// nothing to move.
    /// </summary>
    protected bool ReplaceFolder(string fromSubFolder, string toSubFolder)
    {
        if (!IsFolderExist(fromSubFolder))
        {
            return false;
        }
        // The target is cleared first because Directory.Move throws when the destination already
        // exists.
        DeleteFolder(toSubFolder);
        Directory.Move(GetPath(fromSubFolder), GetPath(toSubFolder));
        return true;
    }
}
