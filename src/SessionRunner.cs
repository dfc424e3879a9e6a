/*
 * Holds the single session object that starts the program and then hands out its shared services.
 * Launch builds the debug console and controller from the layout, registers fixed texts and parses
 * the command line. It then either prints help and returns, or creates the window, voice mixer and
 * profile pipeline, shows the initial actor and configures the window. Most properties simply
 * expose those fields, several of them the same window object under different interfaces, so they
 * mean something only after Launch has set them. ReleaseServices disposes the window and mixer at
 * the end of the normal launch path and after any failure.
 */
using System;
using System.IO;
using System.Reflection;
using OpenTK;

internal class SessionRunner : RunnerBase
{
    private static SessionRunner instance;
    private DateTime startTime;
    private Assembly callingAssembly;
    private ComponentBase layout;
    private DebugConsole console;
    private Pipeline profiles;
    private Compositor compositor = new Compositor();
    private StringRegistry registry = new StringRegistry();
    private SettingsStore loadQueue = new SettingsStore();
    private Encoder window;
    private IVoiceMixer voiceMixer;
    private Controller controller;
    private ButtonPoller buttonPoller = new ButtonPoller();

    private SessionRunner()
    {
        // Set in the private constructor, so it marks the first access to Instance, not the start
        // of Launch.
        startTime = System.DateTime.Now;
    }

    // singleton
    public static SessionRunner Instance { get { if (instance == null) { instance = new SessionRunner(); } return instance; } }

    // when program was started
    public DateTime StartTime { get { return startTime; } }

    // elapsed since startup (milliseconds)
    public long ElapsedMilliseconds { get { return (long)(DateTime.Now - StartTime).TotalMilliseconds; } }

    /// <summary>
    /// Any exception during setup is reported and the services are released; a parse failure or the
    /// help path returns early, before any window or mixer exists.
    /// </summary>
    public void Launch(string[] args, Actor initialActor, ComponentBase layout, ConverterRegistry converters)
    {
        try
        {
            // Records the assembly of the method that called Launch; its name and version later
            // form the window title.
            callingAssembly = Assembly.GetCallingAssembly();
            this.layout = layout;
            console = new DebugConsole(layout.FontId, layout.FontSize, layout.LineSpacing, layout.Commands);
            controller = new LicenseFeature(layout.Name, layout.Caption);
            // These twelve fixed entries are written through Instance, so they land in the
            // singleton's registry that the Registry property returns.
            IRegistry texts = Instance.Registry;
            texts.SetText(2000000001U, StringTable.Get(7874));
            texts.SetText(2000000002U, StringTable.Get(7886));
            texts.SetText(2000000003U, StringTable.Get(7988));
            texts.SetText(2000000004U, StringTable.Get(7985));
            texts.SetText(2000000005U, StringTable.Get(18964));
            texts.SetText(2000000006U, StringTable.Get(7992));
            texts.SetText(2000000007U, StringTable.Get(7968));
            texts.SetText(2000000008U, StringTable.Get(7982));
            texts.SetText(2000000009U, StringTable.Get(7978));
            texts.SetText(2000000010U, StringTable.Get(7961));
            texts.SetText(2000000011U, StringTable.Get(18390));
            texts.SetText(2000000012U, StringTable.Get(18386));
            Platform.Instance.SetPadding(layout.PaddingX);
            ArgumentReader arguments = new ArgumentReader(args);
            CommandProcessor ccParse = new CommandProcessor();
            if (!ccParse.ApplySettings(arguments))
            {
                // error parsing command line - user may need help
                return;
            }

            // Either the tool or the help option takes the help path, which prints and runs
            // conversions instead of opening a window.
            if (arguments.ToolOption || arguments.HelpOption)
            {
                ShowHelp(arguments, converters);
                return;
            }

            // Echo is switched on before the two messages, so they reach the host console as well
            // as the log file.
            if (arguments.ConsoleOption)
            {
                LogWriter.Instance.EnableConsoleEcho();
                LogWriter.Instance.WriteError(StringTable.Get(7948));
                LogWriter.Instance.WriteError(StringTable.Get(8000));
            }

            window = Application.CreateWindow();
            // The mixer is created even with the no-sound option; only its flag argument changes.
            voiceMixer = Application.CreateVoiceMixer(!arguments.NoSoundOption);
            profiles = new Pipeline(Application.FileSystem);
            if (arguments.ProfileOption)
            {
                Profiler.Instance.Start();
            }

            // The initial actor is shown with zero timing arguments, unlike the 0.35 used when the
            // console is brought up.
            compositor.TransitionTo(initialActor, 0.0f, 0.0f, false);
            string title = CallingAssembly.GetName().Name + StringTable.Get(8069) + CallingAssembly.GetName().Version.ToString();
            window.Configure(title, arguments.FullscreenOption, arguments.NoVSyncOption, arguments.MarkersOption);
            // Runs after Configure returns, so the window and mixer are disposed at the end of the
            // normal path.
            ReleaseServices();
            if (arguments.ConsoleOption && arguments.PauseOption)
            {
                LogWriter.Instance.Release();
            }
        }
        catch (Exception e)
        {
            // If the failure comes after ReleaseServices already ran, its null checks skip a
            // second disposal.
            Application.ErrorHandler.Report(e);
            ReleaseServices();
        }
    }

    private void ShowHelp(ArgumentReader arguments, ConverterRegistry converters)
    {
        // Written before echo is enabled, so this line goes only to the log file and transcript;
        // the lines after it also reach the console.
        LogWriter.Instance.WriteError(StringTable.Get(8064));
        LogWriter.Instance.EnableConsoleEcho();
        LogWriter.Instance.WriteError(StringTable.Get(8141));
        LogWriter.Instance.WriteError(StringTable.Get(39));
        if (arguments.HelpOption)
        {
            // Only the help option reports invalid arguments; the tool option alone skips this.
            arguments.ReportInvalidArguments();
        }

        arguments.PrintArgumentList();
        new CommandProcessor().RunConversions(arguments, converters);
        LogWriter.Instance.WriteError(StringTable.Get(25));
        LogWriter.Instance.Release();
    }

    /// <summary>
    /// Each field is cleared after disposal, so a repeat call leaves it alone; Profiler.Stop runs
    /// on every call, whether or not profiling was started.
    /// </summary>
    public void ReleaseServices()
    {
        if (window != null)
        {
            window.Dispose();
            window = null;
        }

        if (voiceMixer != null)
        {
            voiceMixer.Dispose();
            voiceMixer = null;
        }

        Profiler.Instance.Stop();
    }

    /// <summary>
    /// Returns the layout's Id; like the other layout-based properties, it needs Launch to have set
    /// layout first.
    /// </summary>
    internal uint FrameLimit { get { return layout.Id; } }

    internal int DefaultMasterVolume { get { return layout.SfxVolume; } }

    internal int DefaultMusicVolume { get { return layout.MusicVolume; } }

    internal int DefaultDeadZone { get { return layout.StickDeadZone; } }

    // show the console's command list, or bring the console up
    public void ShowConsoleCommands()
    {
        // A request made while the console is already current lists its commands instead of
        // starting another transition.
        if (compositor.Current == console)
        {
            console.ShowCommandList();
        }
        else
        {
            ShowConsole();
        }
    }

    public void ResetButtons()
    {
        buttonPoller.ResetPressed();
    }

    public void PollButtons(IInputSink sink)
    {
        buttonPoller.PollButtons(sink);
    }

    // once a frame: the voices asked for and the music fades
    public void UpdateSound()
    {
        // The mixer is null before Launch and after ReleaseServices, so nothing happens then.
        if (voiceMixer != null)
        {
            voiceMixer.UpdateVoices();
            voiceMixer.UpdateMusic();
        }
    }

    public ImageSource ProfileSettings { get { return profiles.Settings.Profile; } }

    public string LoadedProfileName { get { return profiles.LoadedProfileName; } }

    public long FrameCount { get { return window.FrameCount; } }

    public Controller InputState { get { return controller; } }

    public HostConsole ActiveConsole { get { return Application.HostConsole; } }

    public LogSinkBase Log { get { return LogWriter.Instance; } }

    public IRegistry Registry { get { return registry; } }

    public ISettings SettingsStore { get { return loadQueue; } }

    public IFileSystem FileSystem2 { get { return Application.FileSystem; } }

    public IFileSystem DocumentsFolder { get { return Application.DocumentsFolder; } }

    public IHost Assets { get { return Application.ResourceProvider; } }

    public ISession Session { get { return profiles; } }

    public ImageSource SharedSettings { get { return profiles.Settings.Shared; } }

    /// <summary>
    /// Output, TextMeasurer and Source all return the same window object, typed as different
    /// interfaces.
    /// </summary>
    public ITimed Output { get { return window; } }

    public FrameSink TextMeasurer { get { return window; } }

    public InputState Source { get { return window; } }

    public ClickInfo SoundOutput { get { return voiceMixer; } }

    public IRenderer Renderer { get { return Application.Shell; } }

    public void ShowConsole()
    {
        if (compositor.Current != console)
        {
            compositor.TransitionTo(console, 0.35f, 0.0f, false);
        }
    }

    public bool IsConsoleChild(Actor actor)
    {
        // False whenever another actor is current, so a child of a console that is not shown never
        // matches.
        if (compositor.Current != console)
        {
            return false;
        }

        return compositor.GetActiveChild(console) == actor;
    }

    public void Shutdown()
    {
        window.Quit();
    }

    internal Assembly CallingAssembly { get { return callingAssembly; } }

    internal Encoder ActiveWindow { get { return window; } }

    internal IEngineBase SheetStore { get { return window; } }

    internal IVoiceMixer VoiceMixer { get { return voiceMixer; } }

    internal Compositor Compositor { get { return compositor; } }

    internal bool IsConsoleShown { get { return compositor.Current == console; } }
}
