using System;
using System.IO;

// where the assets are: the "assets" folder beside the exe, or the folder given with -AssetPath
internal class AssetLocator
{
    private static AssetLocator instance;

    /// <summary>
    /// Resolved from the exe's base directory, so the working directory does not matter.
    /// </summary>
    private string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets");

    public static AssetLocator Instance { get { if (instance == null) { instance = new AssetLocator(); } return instance; } }

    public string Root { get { return root; } }

    // sets the asset folder
    public void SetRoot(string path)
    {
        // A relative path resolves against the working directory at the time of this call.
        root = Path.GetFullPath(path);
    }
}
