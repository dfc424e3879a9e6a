using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler recognises this attribute by its full name, so declaring it here is enough
    /// where the framework does not provide it.
    /// </summary>
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

public class PlatformTests
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "RetroRatRaceTests-" + Guid.NewGuid().ToString("N"));

    // before any test runs: user storage and documents go to a scratch folder, never to the real user's folders
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void RedirectUserStorage()
    {
        Application.FileSystem = new UserFolder(Path.Combine(Root, "user"));
        Application.DocumentsFolder = new UserFolder(Path.Combine(Root, "documents"));
    }

    private static UserFolder NewFolder()
    {
        // Each test gets its own folder, so profile counts start at zero.
        return new UserFolder(Path.Combine(Root, Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public void SaveProfilesAreCreatedListedRenamedDeletedAndLoadedFromDisk()
    {
        UserFolder folder = NewFolder();
        Pipeline session = new Pipeline(folder);
        Assert.False(session.IsProfileLoaded);
        session.SaveProfile("Bob");
        session.SaveProfile("Ann/1");
        // This sets the value on the last saved profile, "Ann/1". The rename below has to carry it
        // over to "Cat".
        session.Settings.Profile.SetValue("best", 42);
        Assert.True(session.RenameProfile("Ann/1", "Cat"));
        // Renaming to a name that is already taken is refused.
        Assert.False(session.RenameProfile("Bob", "Cat"));
        Assert.Equal("Cat", session.LastSavedName);

        Pipeline restarted = new Pipeline(folder);
        Assert.Equal(2u, restarted.SlotCount);
        Assert.Equal("Bob", restarted.GetProfileName(0));
        Assert.Equal("Cat", restarted.GetProfileName(1));
        Assert.True(restarted.LoadProfile("Cat"));
        Assert.True(restarted.IsProfileLoaded);
        Assert.Equal(42, restarted.Settings.Profile.GetInt("best", 0));
        Assert.True(restarted.DeleteProfile("Bob"));
        Assert.False(restarted.LoadProfile("Bob"));
        // A new Pipeline reads from disk, so a count of 1 shows the deletion reached the files.
        Assert.Equal(1u, new Pipeline(folder).SlotCount);
    }

    [Fact]
    public void SettingsAreReadBackAfterTheStoreRestarts()
    {
        UserFolder folder = NewFolder();
        Pipeline session = new Pipeline(folder);
        // The shared value is set before any profile exists and must still be read back after a
        // restart.
        session.Settings.Shared.SetValue(StringTable.Get(1556), 40);
        session.SaveProfile("Ann");
        session.Settings.Profile.SetValue(StringTable.Get(1538), 25);
        // With false, this value is not kept. After the restart the default of 20 comes back
        // instead of 99.
        session.Settings.Profile.SetValue(StringTable.Get(342), 99, false);

        Pipeline restarted = new Pipeline(folder);
        Assert.Equal(40, restarted.Settings.Shared.GetInt(StringTable.Get(1556), 100));
        restarted.SaveProfile("Ann");
        Assert.Equal(25, restarted.Settings.Profile.GetInt(StringTable.Get(1538), 80));
        Assert.Equal(20, restarted.Settings.Profile.GetInt(StringTable.Get(342), 20));
    }

    [Fact]
    public void OptionsAreParsedAndAMissingValueIsReported()
    {
        // Options match case-insensitively and accept "/" or "-". The option "-ProfileClass" does
        // not set ProfileOption, and each value is taken from the argument that follows it.
        ArgumentReader arguments = new ArgumentReader(new string[] { "/console", "-NOSOUND", "-ProfileClass", "LevelMap", "-profileblock", "Draw" });
        Assert.True(arguments.ConsoleOption);
        Assert.True(arguments.NoSoundOption);
        Assert.False(arguments.ProfileOption);
        Assert.True(new CommandProcessor().ApplySettings(arguments));
        Assert.Equal("LevelMap", Profiler.Instance.ContextName);
        Assert.Equal("Draw", Profiler.Instance.ContextDetail);

        // An option missing its value makes ApplySettings false. The log names the option in
        // quotes.
        Assert.False(new CommandProcessor().ApplySettings(new ArgumentReader(new string[] { "-ProfileBlock" })));
        Assert.Contains("'" + StringTable.Get(6896) + "'", LogWriter.Instance.Transcript.ToString());
    }

    [Fact]
    public void TheProfilerReportsTimesInMicroseconds()
    {
        UserFolder previous = Application.FileSystem;
        UserFolder folder = NewFolder();
        Application.FileSystem = folder;
        try
        {
            // Profiler.Instance is shared, and the options test leaves a context set on it.
            Profiler.Instance.ContextName = null;
            Profiler.Instance.ContextDetail = null;
            Profiler.Instance.Start();
            Profiler.Instance.BeginFrame(1.0f);
            Profiler.Instance.BeginScope("Test", "Sleep", "");
            System.Threading.Thread.Sleep(30);
            Profiler.Instance.EndScope("Test", "Sleep", "");
            Profiler.Instance.EndFrame();
            Profiler.Instance.Stop();
        }
        finally
        {
            // This is reset in finally, so a failing step does not leave the shared profiler on
            // for later tests.
            typeof(Profiler).GetField("enabled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Profiler.Instance, false);
            Application.FileSystem = previous;
        }

        string line = Array.Find(File.ReadAllLines(Path.Combine(folder.RootPath, "Report.Profiling.txt")), l => l.Contains("Test: Sleep"));
        // The report's times are in microseconds. A 30 ms sleep must show at least 25000, which
        // allows for timer slack, and below one second.
        Assert.InRange(float.Parse(line.Substring(0, line.IndexOf(':')), System.Globalization.NumberStyles.Any), 25000f, 1000000f);
    }

    [Fact]
    public void TheLogFileIsWritten()
    {
        LogWriter.Instance.WriteError("log line one");
        LogWriter.Instance.Write("log line two");
        // other test classes move the user folder, so the log is where the writer opened it
        string path = ((FileStream)((StreamWriter)typeof(LogWriter).GetField("writer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LogWriter.Instance)).BaseStream).Name;
        Assert.Equal(StringTable.Get(7901), Path.GetFileName(path));
        // The log writer still holds the file open, so it is read with FileShare.ReadWrite.
        using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            Assert.Contains("log line one" + Environment.NewLine + "log line two", reader.ReadToEnd());
        }
    }

    [Fact]
    public async Task SignUpPostsTheAddressToTheServerTheSettingNames()
    {
        // With no server address set, sign up fails without sending anything.
        Environment.SetEnvironmentVariable("RETRORATRACE_SIGNUP_URL", null);
        Assert.False(Application.Shell.TrySignUp("ann@example.com"));

        string url = "http://127.0.0.1:" + new Random().Next(20000, 60000) + "/signup/";
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Environment.SetEnvironmentVariable("RETRORATRACE_SIGNUP_URL", url);
        try
        {
            // GetContext blocks, so the server side runs on its own task, started before the
            // request is sent. Closing the response completes the client's request.
            Task<string> posted = Task.Run(() =>
            {
                HttpListenerContext request = server.GetContext();
                string body = new StreamReader(request.Request.InputStream).ReadToEnd();
                request.Response.Close();
                return body;
            });
            Assert.True(Application.Shell.TrySignUp("ann@example.com"));
            // The address is form encoded, so "@" becomes %40.
            Assert.Equal("email=ann%40example.com", await posted);
        }
        finally
        {
            // The variable is cleared in finally so that other tests always see it unset.
            Environment.SetEnvironmentVariable("RETRORATRACE_SIGNUP_URL", null);
            server.Close();
        }
    }

    [Fact]
    public void LicenceIsRefusedWithoutAKeyFileWithAWrongKeyAndForABadEntry()
    {
        ComponentBase layout = new DefaultLayout();
        Controller licence = new LicenseFeature(layout.Name, layout.Caption);
        Assert.False(licence.IsLoaded);

        string wrongKey = "0123456789ABCDEF01234567";
        using (StreamWriter file = Application.FileSystem.OpenWriter(StringTable.Get(24909), StringTable.Get(24972)))
        {
            file.Write(TextDecoder.Decode(wrongKey));
        }
        Assert.False(licence.IsLoaded);
        // The key file is removed, so the checks below start without one.
        Application.FileSystem.DeleteFile(StringTable.Get(24909), StringTable.Get(24972));

        Assert.False(licence.Exists("not a key"));
        Assert.False(licence.Exists(wrongKey));
        // Checking entries with Exists must not leave a key file behind, even for a well-formed
        // key.
        Assert.False(Application.FileSystem.FileExists(StringTable.Get(24909), StringTable.Get(24972)));
    }
}
