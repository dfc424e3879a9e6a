using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SimpleEngineDotNet;
using Xunit;

// Each test starts the program (window, sound, loading queue) with a driver as the first actor; the driver
// runs the program's frames itself, steps through the menus like a player and then ends the program.
public class MenuTests
{
    /// <summary>
    /// This driver is the program's first actor. Its first Refresh runs the whole script inside one
    /// program frame.
    /// </summary>
    private class Driver : Actor
    {
        private readonly Action<Driver> script;
        public bool Done;
        public Exception Failure;

        public Driver(Action<Driver> script)
        {
            this.script = script;
        }

        public override void Activate()
        {
        }

        public override void Refresh()
        {
            if (Done)
            {
                return;
            }
            // Done is set before the script runs, because the script drives frames itself. If
            // Refresh is reached again meanwhile, it returns at once instead of starting the
            // script a second time.
            Done = true;
            try
            {
                script(this);
            }
            catch (Exception e)
            {
                // The failure is caught so that Shutdown still runs and Launch returns. Start then
                // reports the stored exception.
                Failure = e;
            }
            SessionRunner.Instance.Shutdown();
        }

        public override void Deactivate()
        {
        }

        public override void Render(Renderer2 renderer)
        {
        }

        public override bool IsActive
        {
            get { return true; }
        }

        public Actor Current
        {
            get { return SessionRunner.Instance.Compositor.Current; }
        }

        // runs frames (actors and loading queue) until the screen is current and fully shown
        public T Reach<T>(T screen) where T : Actor
        {
            // After 2000 frames the loop gives up, so a screen that never shows fails the
            // Assert.Same below instead of hanging. Progress 100 means the fade in has finished.
            for (int frame = 0; frame < 2000 && !(Current == screen && screen.Progress >= 100f); frame++)
            {
                SessionRunner.Instance.Compositor.Update();
                ((SettingsStore)SessionRunner.Instance.SettingsStore).LoadNext();
            }
            Assert.Same(screen, Current);
            return screen;
        }

        public T Open<T>(T screen) where T : Actor
        {
            SessionRunner.Instance.Compositor.TransitionTo(screen, 0f, 0f, false);
            return Reach(screen);
        }

        // the loading screen, as the program's first actor (nothing underneath), up to the first menu it leads to
        public Actor Load()
        {
            SessionRunner.Instance.Compositor.TransitionTo(GameServices.Instance.ProgressScreen, 0f, 0f, false);
            // The private field is found by name. If it is renamed in Compositor, GetField returns
            // null and this line throws.
            typeof(Compositor).GetField("previous", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SessionRunner.Instance.Compositor, null);
            // This stops as soon as another actor is current, without waiting for its fade in.
            for (int frame = 0; frame < 2000 && Current == GameServices.Instance.ProgressScreen; frame++)
            {
                SessionRunner.Instance.Compositor.Update();
                ((SettingsStore)SessionRunner.Instance.SettingsStore).LoadNext();
            }
            return Current;
        }

        // answers the dialog on screen with its confirm item
        public void Confirm()
        {
            // The dialog has to be fully shown before its confirm item is activated. IsType fails
            // if the current actor is not a ModalDialog.
            ModalDialog dialog = Reach(Assert.IsType<ModalDialog>(Current));
            dialog.OnItemActivated(dialog.ConfirmItem);
        }

        public void Type(MenuScreen screen, string text)
        {
            foreach (char c in text)
            {
                screen.OnCharTyped(c);
            }
            screen.OnControlPressed(FixedControl.Key_Return);
        }
    }

    // starts the program on a fresh user folder with the given saves, in an app domain of its own for fresh
    // statics (its name needs an extension for EntryAssemblyStandIn); a failure comes back as text (assertions
    // don't cross domains)
    private static string Run(Action<Driver> script, params string[] saves)
    {
        // Each run gets a new folder, so saves never carry over between tests. The folder is
        // returned so its files can be checked after the domain is gone.
        string folder = Path.Combine(Path.GetTempPath(), "RetroRatRaceMenuTests-" + Guid.NewGuid().ToString("N"));
        AppDomain domain = AppDomain.CreateDomain("MenuTests.dll", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("folder", folder);
            domain.SetData("saves", saves);
            // SetData has to carry the delegate across domains, so a script should capture only
            // values that can be serialized.
            domain.SetData("script", script);
            domain.DoCallBack(Start);
            string failure = (string)domain.GetData("failure");
            // Only the failure text crosses back. It is null when the script passed.
            Assert.True(failure == null, failure);
        }
        finally
        {
            // The domain is unloaded even on failure, so its statics and window do not outlive the
            // test.
            AppDomain.Unload(domain);
        }
        return folder;
    }

    private static void Start()
    {
        AppDomain domain = AppDomain.CurrentDomain;
        try
        {
            // This is set before the Pipeline and Launch, so that the given saves and the program
            // use the same folder.
            Application.FileSystem = new UserFolder((string)domain.GetData("folder"));
            Pipeline existing = new Pipeline(Application.FileSystem);
            foreach (string save in (string[])domain.GetData("saves"))
            {
                existing.SaveProfile(save);
            }
            Driver driver = new Driver((Action<Driver>)domain.GetData("script"));
            SessionRunner.Instance.Launch(new string[0], driver, new DefaultLayout(), new ConverterRegistry());
            // The message is built eagerly, so the check for null is needed to avoid calling
            // ToString on a null failure.
            Assert.True(driver.Failure == null, driver.Failure == null ? "" : driver.Failure.ToString());
            // If Done is false, Launch returned before the driver's first Refresh. The log
            // transcript shows why.
            Assert.True(driver.Done, LogWriter.Instance.Transcript.ToString());
        }
        catch (Exception e)
        {
            domain.SetData("failure", e.ToString());
        }
    }

    private static T Item<T>(MenuScreen screen, int nth = 0) where T : Entity
    {
        // Types are matched exactly, so subclasses are skipped. nth counts only items of T, and
        // ElementAt throws when there are fewer.
        return Enumerable.Range(0, (int)screen.ItemCount).Select(i => screen.GetItem((uint)i)).Where(item => item.GetType() == typeof(T)).Cast<T>().ElementAt(nth);
    }

    [Fact]
    public void TheLoadingScreenLoadsEverythingAndOpensTheOnlySaveInTheHub()
    {
        Run(driver =>
        {
            // With exactly one save, the loading screen loads it and goes straight to the hub.
            Assert.Same(GameServices.Instance.ResultsScreen, driver.Load());
            ISettings settings = SessionRunner.Instance.SettingsStore;
            Assert.False(settings.IsLoading());
            Assert.Equal(settings.QueuedCount, settings.LoadedCount);
            Assert.Equal("Ann", SessionRunner.Instance.Session.LastSavedName);
            Assert.Equal("OK", SessionRunner.Instance.Registry.GetText(0).ToString());
        }, "Ann");
    }

    [Fact]
    public void ASaveIsCreatedRenamedAndDeletedThroughTheSaveScreens()
    {
        Run(driver =>
        {
            ISession session = SessionRunner.Instance.Session;
            // With no saves, the first menu is the screen for a new save.
            Assert.Same(GameServices.Instance.ConfirmSaveScreen, driver.Load());
            driver.Type(driver.Reach(GameServices.Instance.ConfirmSaveScreen), "Ann");
            driver.Reach(GameServices.Instance.ProfileNameScreen);
            Assert.Equal(1u, session.SlotCount);

            ResultsScreen hub = driver.Open(GameServices.Instance.ResultsScreen);
            hub.OnItemActivated(Item<Button>(hub));
            SaveSlotsScreen slots = driver.Reach(GameServices.Instance.SaveSlotsScreen);
            // Buttons are picked by their position among the buttons. Index 2 leads to renaming,
            // and index 3 to deleting behind a confirm dialog.
            slots.OnItemActivated(Item<Button>(slots, 2));
            RenameSaveScreen rename = driver.Reach(GameServices.Instance.RenameSaveScreen);
            // Renaming starts with the old name, and three backspaces clear the 3 letters of
            // "Ann".
            for (int i = 0; i < 3; i++)
            {
                rename.OnControlPressed(FixedControl.Key_Backspace);
            }
            driver.Type(rename, "Bob");
            driver.Reach(slots);
            Assert.Equal("Bob", session.GetProfileName(0));

            slots.OnItemActivated(Item<Button>(slots, 3));
            driver.Confirm();
            driver.Reach(slots);
            Assert.Equal(0u, session.SlotCount);
        });
    }

    [Fact]
    public void WithTwoSavesTheLoadingScreenOpensTheSaveList()
    {
        Run(driver => Assert.Same(GameServices.Instance.SaveSlotsScreen, driver.Load()), "Ann", "Bob");
    }

    [Fact]
    public void ANewSaveWithATakenNameIsRefused()
    {
        Run(driver =>
        {
            driver.Load();
            ConfirmSaveScreen newSave = driver.Open(GameServices.Instance.ConfirmSaveScreen);
            driver.Type(newSave, "Ann");
            // The refusal comes as a dialog. Confirming it returns to the new save screen, and no
            // second save exists.
            driver.Confirm();
            driver.Reach(newSave);
            Assert.Equal(1u, SessionRunner.Instance.Session.SlotCount);
        }, "Ann");
    }

    [Fact]
    public void AVolumeSetInTheAudioMenuIsKeptInTheSave()
    {
        string folder = Run(driver =>
        {
            driver.Load();
            OptionsPanel audio = driver.Open(GameServices.Instance.OptionsPanel);
            // Setting Percent directly must reach the sound output at once, without a key press.
            Item<SliderControl>(audio).Percent = 35f;
            Assert.Equal(35f, SessionRunner.Instance.SoundOutput.MasterVolume);
        }, "Ann");

        // This runs outside the test domain, on the same folder. SaveProfile on a name already on
        // disk keeps its stored values, so the 35 read here was written by the program run.
        Pipeline restarted = new Pipeline(new UserFolder(folder));
        restarted.SaveProfile("Ann");
        Assert.Equal(35, restarted.Settings.Profile.GetInt(StringTable.Get(1556), 0));
    }

    [Fact]
    public void AWrongLicenceKeyIsRefusedOnTheKeyScreen()
    {
        Run(driver =>
        {
            driver.Load();
            SettingsMenuScreen keyScreen = driver.Open(GameServices.Instance.SettingsMenuScreen);
            driver.Type(keyScreen, "0123-4567-89AB-CDEF-0123-4567");
            driver.Confirm();
            driver.Reach(keyScreen);
            Assert.False(SessionRunner.Instance.InputState.IsLoaded);
        });
    }
}
