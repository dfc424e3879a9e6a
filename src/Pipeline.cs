/*
 * Keeps save profiles as one key-value file each in the profiles folder, named from the escaped
 * profile name, beside one shared settings file opened at construction. Selecting a profile
 * reopens the Profile half of Settings on that profile's file, or on no file when nothing is
 * selected, so later writes go to that file or stay in memory. Loading, saving, renaming and
 * deleting all go through Select. LastSavedName follows the name last passed to SaveProfile across
 * renames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

// the save profiles (a settings file each, in the "profiles" folder) and the settings of all profiles
internal class Pipeline : ISession
{
    private const string ProfileFolder = "profiles";

    private const string ProfileSuffix = ".sav";

    private const string SettingsFile = "settings.cfg";

    private IFileSystem fileSystem;

    private FrameSet settings;

    private string current;

    private string lastSaved = "";

    public Pipeline(IFileSystem fileSystem)
    {
        this.fileSystem = fileSystem;
        settings = new FrameSet(new KeyValueFile(fileSystem, ProfileFolder), new KeyValueFile(fileSystem, ""));
        // Only the shared file is opened here; Profile has no file until a profile is selected, so
        // its values stay in memory.
        settings.Shared.Open(SettingsFile);
    }

    // Profile: the settings of the loaded profile; Shared: the settings of all profiles
    internal class FrameSet
    {
        public readonly KeyValueFile Profile;

        public readonly KeyValueFile Shared;

        public FrameSet(KeyValueFile profile, KeyValueFile shared)
        {
            Profile = profile;
            Shared = shared;
        }
    }

    public FrameSet Settings { get { return settings; } }

    // name of the loaded profile
    public string LoadedProfileName { get { return current; } }

    public uint SlotCount { get { return (uint)Names.Count; } }

    public string GetProfileName(uint slot)
    {
        // Lists the folder anew on each call, and a slot at or past SlotCount throws.
        return Names[(int)slot];
    }

    public bool HasProfile(string name)
    {
        return fileSystem.FileExists(ProfileFolder, FileName(name));
    }

    public bool DeleteProfile(string name)
    {
        // Deselecting first leaves Profile with no file, so a later SetValue cannot write the
        // deleted file back.
        if (name == current)
        {
            Select(null);
        }

        return fileSystem.DeleteFile(ProfileFolder, FileName(name));
    }

    public bool RenameProfile(string oldName, string newName)
    {
        if (!fileSystem.MoveFile(ProfileFolder, FileName(oldName), FileName(newName)))
        {
            return false;
        }

        if (oldName == current)
        {
            // Reopens Profile on the renamed file, reloading its values from disk.
            Select(newName);
        }

        if (oldName == lastSaved)
        {
            lastSaved = newName;
        }

        return true;
    }

    public bool LoadProfile(string name)
    {
        if (!HasProfile(name))
        {
            return false;
        }

        Select(name);
        return true;
    }

    // selects the profile, creating it if there is none of that name
    public void SaveProfile(string name)
    {
        // An existing profile is only selected and read, not written. A new one is selected with
        // no values, and Save creates its file empty.
        if (!LoadProfile(name))
        {
            Select(name);
            settings.Profile.Save();
        }

        lastSaved = name;
    }

    public void ClearAll()
    {
        // Names builds a new list, so deleting files while looping does not change the sequence
        // being iterated; the loaded profile is deselected as it goes.
        foreach (string name in Names)
        {
            DeleteProfile(name);
        }
    }

    // a profile is loaded
    public bool IsProfileLoaded { get { return current != null; } }

    public string LastSavedName { get { return lastSaved; } }

    private List<string> Names
    {
        // Each listed file name is unescaped back into a profile name.
        get { return fileSystem.ListFiles(ProfileFolder, ProfileSuffix, false).ConvertAll(Uri.UnescapeDataString); }
    }

    // profile names are free text: escaped to make a file name
    private static string FileName(string name)
    {
        // "My Save" becomes "My%20Save.sav".
        return Uri.EscapeDataString(name) + ProfileSuffix;
    }

    private void Select(string name)
    {
        current = name;
        settings.Profile.Open(name == null ? null : FileName(name));
    }
}

// key-value settings kept in a file, one "key=value" a line
internal class KeyValueFile : ImageSource
{
    private IFileSystem fileSystem;

    private string directory;

    private string fileName;

    /// <summary>
    /// Parsed values; Save writes every one of them, in the dictionary's order.
    /// </summary>
    private Dictionary<string, string> values = new Dictionary<string, string>();

    public KeyValueFile(IFileSystem fileSystem, string directory)
    {
        this.fileSystem = fileSystem;
        this.directory = directory;
    }

    // reads the file's values (none if it does not exist yet); no file name: kept in memory only
    public void Open(string fileName)
    {
        this.fileName = fileName;
        // Cleared before the existence check, so a missing file or null name leaves no values from
        // the previous file.
        values.Clear();
        if (fileName == null || !fileSystem.FileExists(directory, fileName))
        {
            return;
        }

        using (StreamReader reader = fileSystem.OpenReader(directory, fileName))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int split = line.IndexOf('=');
                // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c". Lines without
                // '=', or starting with it, are skipped, and a repeated key keeps its last value.
                if (split > 0)
                {
                    values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }
    }

    public void Save()
    {
        if (fileName == null)
        {
            return;
        }

        // Rewrites the whole file from the dictionary.
        using (StreamWriter writer = fileSystem.OpenWriter(directory, fileName))
        {
            foreach (KeyValuePair<string, string> pair in values)
            {
                writer.WriteLine(pair.Key + "=" + pair.Value);
            }
        }
    }

    public List<string> GetKeys()
    {
        return new List<string>(values.Keys);
    }

    public int GetInt(string key)
    {
        // Throws if the key is missing or its value is not an invariant-culture integer.
        return int.Parse(values[key], CultureInfo.InvariantCulture);
    }

    public int GetInt(string key, int defaultValue)
    {
        int value;
        // Falls back to the default both when the key is missing and when its value does not
        // parse.
        return values.ContainsKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public string GetString(string key)
    {
        return values[key];
    }

    public string GetString(string key, string defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetValue(string key, int value, bool save = true)
    {
        SetValue(key, value.ToString(CultureInfo.InvariantCulture), save);
    }

    public void SetValue(string key, string value, bool save = true)
    {
        values[key] = value;
        // With the default, each call rewrites the whole file; pass save as false to batch several
        // sets and call Save once.
        if (save)
        {
            Save();
        }
    }
}
