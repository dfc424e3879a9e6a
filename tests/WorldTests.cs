/*
 * Tests the level map model and the craft physics on the program's singletons. The static
 * constructor puts the documents and asset roots under one GUID-named scratch root, stores a voice
 * mixer and a license feature in private runner fields, and saves and installs a profile. Save
 * writes a map to document storage and returns the file's text, so the output of the writer can be
 * compared as text. Fly steers, moves, updates the map and collides the craft frame by frame, and
 * stops early once its condition holds. Several tests use GameSession.Instance.Player, and each
 * calls Reset before flying.
 */
using System;
using System.IO;
using System.Reflection;
using RetroRatRace.GameWorld.Entities.PreResultsReward;
using RetroRatRace.GameWorld.Entities.ResultsIntermission;
using SimpleEngineDotNet;
using Xunit;

// The world runs on the program's singletons (session runner, game session).
public class WorldTests
{
    private const LevelMap.MapStorageLocations Documents = LevelMap.MapStorageLocations.DocumentStorage;
    /// <summary>
    /// The root is static, so every test in the class shares it. Maps saved by one test stay
    /// readable by name from the same storage.
    /// </summary>
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "RetroRatRaceWorld-" + Guid.NewGuid().ToString("N"));

    // the game's storage and profile store, as the program has them after start, in scratch folders
    static WorldTests()
    {
        Application.DocumentsFolder = new UserFolder(Path.Combine(Root, "documents"));
        AssetLocator.Instance.SetRoot(Path.Combine(Root, "assets"));
        // Collide in Fly is passed SessionRunner.Instance.SoundOutput.
        SetRunner("voiceMixer", Application.CreateVoiceMixer(false));
        SetRunner("controller", new LicenseFeature(StringTable.Get(20602), StringTable.Get(20579)));
        LoadProfile();
    }

    private static void SetRunner(string field, object value)
    {
        typeof(SessionRunner).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SessionRunner.Instance, value);
    }

    /// <summary>
    /// Each call builds a new pipeline over the same user folder and installs it in place of the
    /// previous one. The medal test relies on this to read back what was saved.
    /// </summary>
    private static void LoadProfile()
    {
        Pipeline profiles = new Pipeline(new UserFolder(Path.Combine(Root, "user")));
        profiles.SaveProfile("Tester");
        SetRunner("profiles", profiles);
    }

    private static string Save(LevelMap map, string name)
    {
        map.SaveMap(Documents, name);
        // The saved file sits at documents/custmaps/<name>.map under the root.
        return File.ReadAllText(Path.Combine(Root, "documents", "custmaps", name + ".map"));
    }

    // steers the craft ahead for the given frames as the steering state does, colliding with the map
    private static void Fly(ShotController craft, LevelMap map, int frames, Func<bool> until)
    {
        // The condition is checked before each frame, and frames is an upper limit, so a condition
        // that is already true means the craft does not move at all.
        for (int i = 0; i < frames && !until(); i++)
        {
            craft.SteerToward(1f);
            craft.ApplyPhysics(100f);
            map.Update(100f);
            map.Collide(craft, SessionRunner.Instance.SoundOutput);
        }
    }

    [Fact]
    public void MapWrittenByTheWriterIsReadBackEqual()
    {
        LevelMap map = new LevelMap();
        map.Name = "Round trip";
        map.Order = 2;
        map.StartAngle = 90f;
        map.GoldThreshold = 5.5f;
        map.AddConnector("a", new Wire(map, 0f, 0f, 10f, 0f));
        map.AddConnector("b", new Switch(map, 10f, 0f, 10f, 10f, ScreenElement.SwitchStates.Off));
        map.AddConnector("c", new Switch2(map, 0f, 10f, 10f, 10.5f, 0.25f, ScreenElement.SwitchStates.On, ScreenElement.SwitchStates.Off));
        map.AddLink("d", new TimedSwitch(map, 1f, 1f, 5f, 5f));
        map.AddLink("e", new ColorTintZone(map, 2f, 2f, 8f, 8f, Colors.Red, 40f));
        map.AddObjectEntity("f", new TextLabel(map, 1f, 2f, 30f, 8f, "Hello", Colors.Yellow, 75f));
        map.AddObjectEntity("g", new SignalCounter(map, 20f, 20f, 4f, 4f, 3, ScreenElement.SwitchStates.Off));
        map.AddObjectEntity("h", new SignalConverter(map, 30f, 20f, 4f, 4f, SignalConverter.SignalConverterType.NotGate));
        map.AddObjectEntity("i", new DelayedSwitch(map, 40f, 20f, 4f, 4f, ScreenElement.YesNo.Yes, 2.5f, 0.5f, ScreenElement.SwitchStates.On));
        map.AddObjectEntity("j", new ResetDelaySwitch(map, 50f, 20f, 4f, 4f, ScreenElement.SwitchStates.Off, ScreenElement.YesNo.Yes, 1f));
        map.AddObjectEntity("k", new ColorBand(map, 60f, 20f, 4f, 4f, 1f, 10f, Colors.Blue, 20f, 60f));
        map.AddObjectEntity("l", new MedalMarker(map, 70f, 20f, 4f, 4f, Documents, "other"));
        MapWarpPortal portal = new MapWarpPortal(map, 80f, 20f, 6f, 6f, Documents, "next", "results", "other");
        // Set after construction, so the round trip also covers a property that is not a
        // constructor argument.
        portal.PreResultsEffect = PreResultsEffects.GoldFlyover;
        map.AddObjectEntity("m", portal);

        // The map holds one of each connector, link and object kind that the test writes.
        string written = Save(map, "roundtrip");
        Assert.Contains("roundtrip", LevelMap.ListMapNames(Documents));
        LevelMap read = new LevelMap(Documents, "roundtrip", false);

        // Writing the read map again must give the same text, so the reader and the writer agree
        // on everything written.
        Assert.Equal(written, Save(read, "roundtrip"));
        Assert.Equal("Round trip", read.Name);
        Assert.Equal(90f, read.StartAngle);
        Assert.Equal(5.5f, read.GoldThreshold);
        // The read map's Revision equals the written map's SumRevisions, and a freshly read map is
        // not dirty.
        Assert.Equal(map.SumRevisions(), read.Revision);
        Assert.False(read.IsDirty);
    }

    [Fact]
    public void CraftSteeredIntoAWallBouncesBack()
    {
        LevelMap map = new LevelMap();
        map.AddConnector("wall", new Wire(map, 30f, -20f, 30f, 20f));
        ShotController craft = new ShotController();
        // At an angle of 90 the craft moves toward +x, into the wall at x 30.
        craft.Reset(90f);

        Fly(craft, map, 300, () => craft.Velocity.X < 0f);

        Assert.True(craft.Velocity.X < 0f);
        // The craft's edge never crosses the wall: its centre stays more than Radius to the left
        // of 30.
        Assert.True(craft.Position.X < 30f - ShotController.Radius);
        // A bounce leaves the craft in the steering state.
        Assert.Same(SteerState.Instance, craft.State);
    }

    [Fact]
    public void CraftSteeredIntoALiveBarrierCrashesAndAnOffOneLetsItThrough()
    {
        LevelMap map = new LevelMap();
        map.AddConnector("barrier", new Switch(map, 30f, -20f, 30f, 20f, ScreenElement.SwitchStates.On));
        ShotController craft = new ShotController();
        craft.Reset(90f);

        // A barrier that is On ends play. The craft moves to the swing state, shows the replay and
        // stops dead.
        Fly(craft, map, 300, () => !craft.IsInPlay);

        Assert.Same(SwingState.Instance, craft.State);
        Assert.True(craft.ShowsReplay);
        Assert.Equal(0f, craft.Velocity.Length);

        LevelMap open = new LevelMap();
        open.AddConnector("barrier", new Switch(open, 30f, -20f, 30f, 20f, ScreenElement.SwitchStates.Off));
        // The same craft is reset and flown again, and a barrier that is Off lets it pass x 40
        // while staying in play.
        craft.Reset(90f);
        Fly(craft, open, 300, () => craft.Position.X > 40f);
        Assert.True(craft.Position.X > 40f);
        Assert.True(craft.IsInPlay);
    }

    [Fact]
    public void CraftThroughAPortalReachesTheResultsRoom()
    {
        LevelMap results = new LevelMap();
        results.StartAngle = 33f;
        results.AddObjectEntity("retry", new MapWarpPortal(results, -60f, -60f, 10f, 10f, Documents, GameSession.RetryMarker, "", ""));
        Save(results, "testresults");
        // Both maps are saved first so that the portal's target names exist in document storage.
        Save(new LevelMap(), "testnext");
        LevelMap level = new LevelMap();
        level.AddObjectEntity("exit", new MapWarpPortal(level, 30f, -10f, 10f, 20f, Documents, "testnext", "testresults", ""));
        ShotController craft = GameSession.Instance.Player;
        craft.Reset(90f);

        // Crossing the exit portal puts the craft in ReturnToStartState. One update of that state
        // then loads the results map, so the craft steers again from the origin with that map's
        // start angle of 33.
        Fly(craft, level, 300, () => craft.State == ReturnToStartState.Instance);
        Assert.Same(ReturnToStartState.Instance, craft.State);
        craft.State.Update(craft, 100f, true);

        Assert.Equal(33f, GameSession.Instance.StartAngle);
        Assert.Same(SteerState.Instance, craft.State);
        Assert.Equal(0f, craft.Position.Length);
    }

    [Fact]
    public void BumperSignalPassesThroughACounterAndATimerToOpenABarrier()
    {
        LevelMap map = new LevelMap();
        map.AddConnector("bumper", new Switch2(map, -10f, 20f, 10f, 20f, 0f, ScreenElement.SwitchStates.On, ScreenElement.SwitchStates.On));
        // The counter has a count of 2. The link runs from near it toward the timer next to the
        // barrier at x 100.
        map.AddObjectEntity("counter", new SignalCounter(map, 8f, 18f, 4f, 4f, 2, ScreenElement.SwitchStates.On));
        map.AddLink("link", new TimedSwitch(map, 11f, 21f, 100f, 1f));
        DelayedSwitch timer = new DelayedSwitch(map, 98f, -2f, 4f, 4f, ScreenElement.YesNo.No, 0.5f, 0f, ScreenElement.SwitchStates.Off);
        map.AddObjectEntity("timer", timer);
        Switch barrier = new Switch(map, 100f, 0f, 100f, -10f, ScreenElement.SwitchStates.On);
        map.AddConnector("barrier", barrier);
        map.ConnectSignals();
        ShotController craft = GameSession.Instance.Player;
        // At an angle of 180 the craft heads toward +y, into the bumper on y 20.
        craft.Reset(180f);

        int bounces = 0;
        float lastY = 0f;
        Fly(craft, map, 200, () =>
        {
            // A bounce is counted when the y velocity turns from positive to negative. The barrier
            // must still be On at each of the first two bounces.
            if (lastY > 0f && craft.Velocity.Y < 0f)
            {
                bounces++;
                Assert.Equal(ScreenElement.SwitchStates.On, barrier.State);
            }
            lastY = craft.Velocity.Y;
            return bounces == 2;
        });
        // After two bumper signals the counter has started the timer, but the barrier has not
        // opened yet.
        Assert.Equal(ScreenElement.YesNo.Yes, timer.IsRunning);
        Assert.Equal(ScreenElement.SwitchStates.On, barrier.State);

        // Forty map updates are enough for the timer to finish, which turns the barrier Off and
        // stops the timer.
        for (int i = 0; i < 40; i++)
        {
            map.Update(100f);
        }

        Assert.Equal(ScreenElement.SwitchStates.Off, barrier.State);
        Assert.Equal(ScreenElement.YesNo.No, timer.IsRunning);
    }

    [Fact]
    public void BumperSignalsTheBarriersAtBothItsEnds()
    {
        LevelMap map = new LevelMap();
        map.AddConnector("bumper", new Switch2(map, -10f, 20f, 10f, 20f, 0f, ScreenElement.SwitchStates.On, ScreenElement.SwitchStates.Off));
        Switch atStart = new Switch(map, -30f, 20f, -10f, 20f, ScreenElement.SwitchStates.On);
        Switch atEnd = new Switch(map, 10f, 20f, 30f, 20f, ScreenElement.SwitchStates.On);
        map.AddConnector("start", atStart);
        map.AddConnector("end", atEnd);
        map.ConnectSignals();
        ShotController craft = new ShotController();
        craft.Reset(180f);

        // One bounce off the bumper turns Off both barriers that meet its end points at (-10, 20)
        // and (10, 20).
        Fly(craft, map, 300, () => craft.Velocity.Y < 0f);

        Assert.Equal(ScreenElement.SwitchStates.Off, atEnd.State);
        Assert.Equal(ScreenElement.SwitchStates.Off, atStart.State);
    }

    [Fact]
    public void ReplayStepsOnceEveryIntervalTicks()
    {
        RingBatchPool replay = new RingBatchPool();

        // nothing recorded: playback stays on the head until the third tick steps it off
        replay.Tick(3);
        replay.Tick(3);
        Assert.True(replay.IsPlaybackAtEnd);
        replay.Tick(3);
        Assert.False(replay.IsPlaybackAtEnd);
    }

    [Fact]
    public void MedalAndBestTimeRecordedAreReadBackFromTheSavedProfile()
    {
        LevelProgress.Instance.SetMedal(Documents, "medalmap", Medal.Silver);
        // The Bronze set after Silver must not replace it: the medal reads back as Silver.
        LevelProgress.Instance.SetMedal(Documents, "medalmap", Medal.Bronze);
        LevelProgress.Instance.SetBestTime(Documents, "medalmap", 12.34f);

        // Reloads the profile from the same user folder, so the values are read from what was
        // saved.
        LoadProfile();

        Assert.Equal(Medal.Silver, LevelProgress.Instance.GetMedal(Documents, "medalmap"));
        Assert.Equal(12.34f, LevelProgress.Instance.GetBestTime(Documents, "medalmap"));
        // Medals are kept per storage location, so the same map name in asset storage has none.
        Assert.Equal(Medal.None, LevelProgress.Instance.GetMedal(LevelMap.MapStorageLocations.AssetStorage, "medalmap"));
    }

    [Fact]
    public void UnlicensedPlayReplacesANonOfficialMapWithTheDefaultMap()
    {
        LevelMap fallback = new LevelMap();
        fallback.StartAngle = 90f;
        fallback.SaveMap(LevelMap.MapStorageLocations.AssetStorage, StringTable.Get(20840));
        LevelMap custom = new LevelMap();
        custom.StartAngle = 45f;
        Save(custom, "custom");

        // the "full version" screen opened next needs the loaded program: the map is replaced before it opens
        Exception menu = Record.Exception(() => GameSession.Instance.StartSession(true, Documents, "custom"));

        // Any exception raised anywhere other than MainMenuScreen.StartFadeIn fails the test.
        Assert.True(menu == null || menu.StackTrace.Contains("MainMenuScreen.StartFadeIn"));
        // The start angle is the default map's 90, not the custom map's 45, so the custom map was
        // replaced.
        Assert.Equal(90f, GameSession.Instance.StartAngle);
    }
}
