using System;
using System.IO;
using System.Linq;
using SimpleEngineDotNet;
using Xunit;

[CollectionDefinition("Menus", DisableParallelization = true)]
public class MenuCollection
{
}

// Each test starts the program (window, sound, loading queue) with a driver as the first actor; the driver
// runs the program's frames itself, steps through the menus like a player and then ends the program.
[Collection("Menus")]
public class MenuTests
{
    private class Driver : Actor
    {
        private readonly Action<Driver> script;
        private bool done;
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
            if (done)
            {
                return;
            }
            done = true;
            try
            {
                script(this);
            }
            catch (Exception e)
            {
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
            for (int frame = 0; frame < 2000 && !(Current == screen && screen.Progress >= 100f); frame++)
            {
                SessionRunner.Instance.Compositor.Update();
                ((SettingsStore)SessionRunner.Instance.Settings).LoadNext();
            }
            Assert.Same(screen, Current);
            return screen;
        }

        public T Open<T>(T screen) where T : Actor
        {
            SessionRunner.Instance.Compositor.TransitionTo(screen, 0f, 0f, false);
            return Reach(screen);
        }

        // the loading screen up to the first menu it leads to
        public Actor Load()
        {
            Open(GameServices.Instance.MenuNavigator);
            for (int frame = 0; frame < 2000 && Current == GameServices.Instance.MenuNavigator; frame++)
            {
                SessionRunner.Instance.Compositor.Update();
                ((SettingsStore)SessionRunner.Instance.Settings).LoadNext();
            }
            return Current;
        }

        public ModalDialog Dialog()
        {
            return Reach(Assert.IsType<ModalDialog>(Current));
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

    private static string Run(Action<Driver> script, params string[] saves)
    {
        string folder = Path.Combine(Path.GetTempPath(), "RetroRatRaceMenuTests-" + Guid.NewGuid().ToString("N"));
        Application.FileSystem = new UserFolder(folder);
        Pipeline existing = new Pipeline(Application.FileSystem);
        foreach (string save in saves)
        {
            existing.SaveProfile(save);
        }
        Driver driver = new Driver(script);
        SessionRunner.Instance.Launch(new string[0], driver, new DefaultLayout(), new ConverterRegistry());
        Assert.Null(driver.Failure);
        return folder;
    }

    private static T Item<T>(MenuScreen screen, int nth = 0) where T : Entity
    {
        return Enumerable.Range(0, (int)screen.ItemCount).Select(i => screen.GetItem((uint)i)).Where(item => item.GetType() == typeof(T)).Cast<T>().ElementAt(nth);
    }

    [Fact]
    public void TheLoadingScreenLoadsEverythingAndOpensTheOnlySaveInTheHub()
    {
        Run(driver =>
        {
            Assert.Same(GameServices.Instance.SettingsStore, driver.Load());
            ISettings settings = SessionRunner.Instance.Settings;
            Assert.False(settings.IsMuted());
            Assert.Equal(settings.ChannelCount, settings.MaxChannels);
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
            Assert.Same(GameServices.Instance.AudioPlayer, driver.Load());
            driver.Type(driver.Reach(GameServices.Instance.AudioPlayer), "Ann");
            driver.Reach(GameServices.Instance.SaveProfile);
            Assert.Equal(1u, session.SlotCount);

            ResultsScreen hub = driver.Open(GameServices.Instance.SettingsStore);
            hub.OnItemActivated(Item<Button>(hub));
            SaveSlotsScreen slots = driver.Reach(GameServices.Instance.RosterStore);
            slots.OnItemActivated(Item<Button>(slots, 2));
            RenameSaveScreen rename = driver.Reach(GameServices.Instance.InputState);
            for (int i = 0; i < 3; i++)
            {
                rename.OnControlPressed(FixedControl.Key_Backspace);
            }
            driver.Type(rename, "Bob");
            driver.Reach(slots);
            Assert.Equal("Bob", session.GetProfileName(0));

            slots.OnItemActivated(Item<Button>(slots, 3));
            ModalDialog confirm = driver.Dialog();
            confirm.OnItemActivated(confirm.ConfirmItem);
            driver.Reach(slots);
            Assert.Equal(0u, session.SlotCount);
        });
    }

    [Fact]
    public void AVolumeSetInTheAudioMenuIsKeptInTheSave()
    {
        string folder = Run(driver =>
        {
            driver.Load();
            OptionsPanel audio = driver.Open(GameServices.Instance.CameraRig);
            Item<SliderControl>(audio).Percent = 35f;
            Assert.Equal(35f, SessionRunner.Instance.ImageOutput.MasterVolume);
        }, "Ann");

        Pipeline restarted = new Pipeline(new UserFolder(folder));
        restarted.SaveProfile("Ann");
        Assert.Equal(35, restarted.Frames.Primary.GetInt(StringTable.Get(1556), 0));
    }

    [Fact]
    public void AWrongLicenceKeyIsRefusedOnTheKeyScreen()
    {
        Run(driver =>
        {
            driver.Load();
            SettingsMenuScreen keyScreen = driver.Open(GameServices.Instance.MedalRules);
            driver.Type(keyScreen, "0123-4567-89AB-CDEF-0123-4567");
            ModalDialog notice = driver.Dialog();
            notice.OnItemActivated(notice.ConfirmItem);
            driver.Reach(keyScreen);
            Assert.False(SessionRunner.Instance.InputState.IsLoaded);
        });
    }
}
