/*
 * Two thin wrappers over System.IO. UserFolder resolves directory and file names against a root
 * given at construction. AssetFolder resolves against the asset root from AssetLocator, with map
 * files under its maps subfolder. Writers create their directory first and replace existing files.
 * Readers open existing files and let System.IO exceptions propagate. ListNames is shared by both
 * and returns sorted names relative to the searched folder, with the suffix removed.
 */
using System.Collections.Generic;
using System.IO;

// a folder of the real file system; files are named by a sub directory and a file name
internal class UserFolder : IFileSystem
{
    private string root;

    public UserFolder(string root)
    {
        this.root = root;
    }

    public string RootPath { get { return root; } }

    public string GetDirectoryPath(string directory)
    {
        // An empty directory gives the root itself, which is how OpenWrite reaches the top level.
        return Path.Combine(root, directory);
    }

    // names of the files ending in the suffix, without it
    public List<string> ListFiles(string directory, string suffix, bool recursive)
    {
        return ListNames(GetDirectoryPath(directory), suffix, recursive);
    }

    public bool CopyFile(string source, string destination)
    {
        // Both paths are relative to the root, not to a subdirectory. An existing destination is
        // overwritten. Failures throw rather than returning false.
        File.Copy(Path.Combine(root, source), Path.Combine(root, destination), true);
        return true;
    }

    public StreamWriter OpenWriter(string directory, string fileName)
    {
        Directory.CreateDirectory(GetDirectoryPath(directory));
        // The false argument means an existing file is truncated and replaced, not appended to.
        return new StreamWriter(Path.Combine(GetDirectoryPath(directory), fileName), false);
    }

    // a file directly in the folder (log, profiler report)
    public StreamWriter OpenWrite(string fileName)
    {
        return OpenWriter("", fileName);
    }

    public StreamReader OpenReader(string directory, string fileName)
    {
        return new StreamReader(Path.Combine(GetDirectoryPath(directory), fileName));
    }

    public bool FileExists(string directory, string fileName)
    {
        return File.Exists(Path.Combine(GetDirectoryPath(directory), fileName));
    }

    public bool MoveFile(string directory, string oldName, string newName)
    {
        string from = Path.Combine(GetDirectoryPath(directory), oldName);
        string to = Path.Combine(GetDirectoryPath(directory), newName);
        // Returns false without touching anything if the source is missing or the target already
        // exists, since File.Move would otherwise throw on an existing target.
        if (!File.Exists(from) || File.Exists(to))
        {
            return false;
        }

        File.Move(from, to);
        return true;
    }

    public bool DeleteFile(string directory, string fileName)
    {
        string path = Path.Combine(GetDirectoryPath(directory), fileName);
        if (!File.Exists(path))
        {
            return false;
        }

        File.Delete(path);
        return true;
    }

    internal static List<string> ListNames(string path, string suffix, bool recursive)
    {
        List<string> names = new List<string>();
        if (!Directory.Exists(path))
        {
            // A missing folder yields an empty list instead of an exception.
            return names;
        }

        foreach (string file in Directory.GetFiles(path, "*" + suffix, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
        {
            // Strips the searched folder and any leading separator, so recursive results keep
            // their subfolder. For example, with path "/a/maps", file "/a/maps/set1/one.map" and
            // suffix ".map", the result is "set1/one".
            string name = file.Substring(path.Length).TrimStart(Path.DirectorySeparatorChar);
            names.Add(name.Substring(0, name.Length - suffix.Length));
        }

        // Sorted with the default string comparer, so callers get a stable order whatever order
        // the file system returns.
        names.Sort();
        return names;
    }
}

// the asset folder beside the exe (or the one given with -AssetPath); maps live in its "maps" folder
internal class AssetFolder : IHost
{
    private const string MapFolder = "maps";

    /// <summary>
    /// Read from AssetLocator on every access, so the root is never cached here.
    /// </summary>
    public string RootPath { get { return AssetLocator.Instance.Root; } }

    public bool IsReadOnly { get { return false; } }

    // reads an asset from the folder named by the folder names
    public Stream OpenStream(string file, string[] folders)
    {
        // FileMode.Open throws if the asset does not exist; the stream is read-only.
        return new FileStream(Path.Combine(RootPath, Path.Combine(folders), file), FileMode.Open, FileAccess.Read);
    }

    // creates (or replaces) an asset in the folder
    public Stream CreateStream(string file, string folder)
    {
        string path = Path.Combine(RootPath, folder);
        Directory.CreateDirectory(path);
        // FileMode.Create truncates an existing file.
        return new FileStream(Path.Combine(path, file), FileMode.Create, FileAccess.Write);
    }

    public List<string> ListFiles(string suffix, bool recursive)
    {
        return UserFolder.ListNames(MapsPath, suffix, recursive);
    }

    public bool FileExists(string path)
    {
        return File.Exists(Path.Combine(MapsPath, path));
    }

    public StreamWriter OpenWriter(string path)
    {
        Directory.CreateDirectory(MapsPath);
        return new StreamWriter(Path.Combine(MapsPath, path), false);
    }

    public StreamReader OpenReader(string path)
    {
        return new StreamReader(Path.Combine(MapsPath, path));
    }

    public bool CopyDirectory(string source, string destination)
    {
        Directory.CreateDirectory(Path.Combine(RootPath, destination));
        // Copies only the top-level files; subfolders of the source are not copied. Existing files
        // at the destination are overwritten.
        foreach (string file in Directory.GetFiles(Path.Combine(RootPath, source)))
        {
            File.Copy(file, Path.Combine(RootPath, destination, Path.GetFileName(file)), true);
        }

        return true;
    }

    public bool DeleteDirectory(string path)
    {
        // Deletes recursively, including all contents, and throws if the folder is missing.
        Directory.Delete(Path.Combine(RootPath, path), true);
        return true;
    }

    private string MapsPath { get { return Path.Combine(RootPath, MapFolder); } }

}
