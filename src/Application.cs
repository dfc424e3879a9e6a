using System;
using System.Diagnostics;
using System.IO;

// platform services of the desktop build: storage, console, browser, error reporting, window and sound
internal static class Application
{
    // user data: profiles, settings, licence key file, log
    public static UserFolder FileSystem = new UserFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RetroRatRace"));

    // the user's documents: custom maps
    public static UserFolder DocumentsFolder = new UserFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "RetroRatRace"));

    // the assets that ship beside the exe
    public static readonly AssetFolder ResourceProvider = new AssetFolder();

    /// <summary>
    /// DesktopRenderer handles the browser, screen scale, sign-up and file reads for this build.
    /// </summary>
    public static readonly IRenderer Shell = new DesktopRenderer();

    public static readonly DesktopConsole HostConsole = new DesktopConsole();

    public static readonly ErrorHandler ErrorHandler = new ErrorHandler();

    public static readonly DesktopApplication Current = new DesktopApplication();

    public static Encoder CreateWindow()
    {
        return new GameWindowEncoder();
    }

    public static IVoiceMixer CreateVoiceMixer(bool enabled)
    {
        return new OpenALVoiceMixer(enabled);
    }
}

internal class DesktopApplication
{
    public void HandleException(Exception e)
    {
        // Each exception goes to both standard error and the log.
        Console.Error.WriteLine(e);
        LogWriter.Instance.WriteError(e.ToString());
    }
}

// platform flags read by the screens, and the console the log is echoed to (option -Console)
internal class DesktopConsole : HostConsole
{
    // the exe is a console program: its console (or redirected output) is already there
    public bool Open()
    {
        return true;
    }

    public void Close()
    {
        // Flushes buffered output so it is not lost when the console is closed.
        Console.Out.Flush();
    }

    /// <summary>
    /// Fixed answers for the desktop build; the screens read these instead of probing the machine.
    /// </summary>
    public bool IsArchive { get { return true; } }

    public bool IsSmallScreen { get { return true; } }

    public bool IsWideScreen { get { return false; } }

    public bool IsTouchEnabled { get { return false; } }

    public bool IsVisible { get { return false; } }

    public bool SupportsQuit { get { return true; } }

    public bool SupportsSignIn { get { return true; } }

    /// <summary>
    /// Reads the version from the calling assembly, not from this one.
    /// </summary>
    public string GameVersion { get { return SessionRunner.Instance.CallingAssembly.GetName().Version.ToString(); } }

    public string OSVersion { get { return Environment.OSVersion.VersionString; } }

    public string ClipboardText
    {
        get
        {
            // Windows Forms clipboard access throws off an STA thread or while another program
            // holds the clipboard; any failure gives an empty string.
            try
            {
                return System.Windows.Forms.Clipboard.GetText();
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    public string[] GetStrings(uint width, uint height)
    {
        // No display modes are listed on this build.
        return new string[0];
    }

    public string GetCurrentMode()
    {
        return "";
    }

    // no on-screen keyboard on the desktop: keys are typed straight into the field
    public void OpenTextEditor()
    {
    }
}

internal class DesktopRenderer : IRenderer
{
    /// <summary>
    /// The scale moves in steps of 10 and is clamped to 0 to 100, so 95 + 10 gives 100.
    /// </summary>
    private const int ScaleStep = 10;

    // opens a page in the browser
    public void Open(string url)
    {
        try
        {
            // A failed launch is only logged, never passed on to the caller.
            Process.Start(url);
        }
        catch (Exception e)
        {
            LogWriter.Instance.WriteError(e.Message);
        }
    }

    public void IncreaseScale()
    {
        ITimed output = SessionRunner.Instance.Output;
        output.ScreenScale = Math.Min(100, output.ScreenScale + ScaleStep);
    }

    public void DecreaseScale()
    {
        ITimed output = SessionRunner.Instance.Output;
        output.ScreenScale = Math.Max(0, output.ScreenScale - ScaleStep);
    }

    public void ToggleFullscreen()
    {
        SessionRunner.Instance.Output.ToggleFullscreen();
    }

    // signs the player up for news: posts the e-mail address to the sign-up server this machine's
    // setting RETRORATRACE_SIGNUP_URL names (stubs/signup_server.py stands in for it)
    public bool TrySignUp(string text)
    {
        string url = Environment.GetEnvironmentVariable("RETRORATRACE_SIGNUP_URL");
        // With no URL set, nothing is posted and the sign-up reports failure.
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        FormPoster form = new FormPoster();
        form.AddField("email", text);
        try
        {
            form.Post(url);
            // True only means Post returned without throwing.
            return true;
        }
        catch (Exception e)
        {
            LogWriter.Instance.WriteError(e.Message);
            return false;
        }
    }

    public bool FilesEqual(string first, string second)
    {
        // Compares whole files as text; a missing file throws from here.
        return File.ReadAllText(first) == File.ReadAllText(second);
    }

    public string ReadAllText(string path)
    {
        return File.ReadAllText(path);
    }
}
