/*
 * Runs one play session as a singleton created on first use. StartSession or StartDefaultSession
 * loads a LevelMap, resets the ShotController and the replay ring, and sets the active flag; the
 * caller then drives Step, CountFrame and Draw each frame. Step moves the player, the map and the
 * dust layer, and fades the map title in while the player waits in play. Draw either plays back
 * frames recorded in RingBatchPool or renders the live map and player into it, then overlays
 * timers, title and HUD. Scored sessions report times, medals, restarts and crashes to
 * LevelProgress under the current storage and map name; unscored ones skip frame counting and
 * these records.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RetroRatRace.GameWorld.Entities.PreResultsReward;
using RetroRatRace.GameWorld.Entities.ResultsIntermission;

class GameSession
{
    public const string HubLocation = "hub";
    public const string IncrementMarker = "<<INC>>";
    public const string HubMarker = "<<HUB>>";
    public const string RetryMarker = "<<RETRY>>";
    public const string NextMarker = "<<NEXT>>";

    /// <summary>
    /// Set only at the end of StartSession and StartDefaultSession and cleared by Deactivate;
    /// IsActive exposes it.
    /// </summary>
    private bool active = false;

    /// <summary>
    /// Storage of the map last started; together with currentMapName it is the key for every
    /// LevelProgress call and for Restart.
    /// </summary>
    private LevelMap.MapStorageLocations currentStorage;
    /// <summary>
    /// True for maps whose three medal thresholds are all 0, for results replays and for the
    /// default session; it stops frame counting and the restart and crash records.
    /// </summary>
    private bool isUnscored;
    /// <summary>
    /// Chooses the light restart path in Restart and hides the hint panels in Draw.
    /// </summary>
    private bool isReplay;
    /// <summary>
    /// Best recorded seconds for the map, or 0 when there is none; Draw shows it only when it is
    /// above 0.
    /// </summary>
    private float bestTime;
    /// <summary>
    /// Counts scored frames only; ElapsedSeconds turns it into seconds at 60 per second.
    /// </summary>
    private uint frameCount;
    /// <summary>
    /// Rebuilt on every StartSession from the LevelProgress finished and restarted flags, then
    /// passed to the hint panels and the pointer.
    /// </summary>
    private HudOverlayRenderer.RenderFlags hudFlags;

    private HudOverlayRenderer hud = new HudOverlayRenderer(true);
    private RingBatchPool replay = new RingBatchPool();
    private SpriteBatch overlayBatch = new SpriteBatch(StringTable.Get(29644), 16u, true);

    /// <summary>
    /// Starts as the same string-table entry that StartSession falls back to; each unscored map
    /// loaded replaces it, and results maps point a portal at it.
    /// </summary>
    private string hubMapName = StringTable.Get(20840);
    /// <summary>
    /// Empty until the first session; in a replay start it still names the level just played when
    /// the portals are retargeted, and is overwritten only at the end of StartSession.
    /// </summary>
    private string currentMapName = "";

    private LevelMap map = new LevelMap();
    private ShotController player = new ShotController();

    private StringBuilder timeText = new StringBuilder(10);
    private Vec2 pointer = default(Vec2);
    private ActorLayer particles = new ActorLayer();
    private Tween titleFade = new Tween(0f);

    private StringBuilder mapTitle = new StringBuilder();

    /// <summary>
    /// Shared by all instances and filled by ValidMap on its first call.
    /// </summary>
    private static Dictionary<string, uint> mapRevisions = new Dictionary<string, uint>();

    /// <summary>
    /// Singleton
    /// </summary>
    private static GameSession instance = null;
    /// <summary>
    /// Created on first access; the private constructor keeps other code from making a second
    /// session.
    /// </summary>
    public static GameSession Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameSession();
            }

            return instance;
        }
    }
    private GameSession() { }

    public bool IsActive
    {
        get
        {
            return active;
        }
    }

    public bool ExistsInStorage(LevelMap.MapStorageLocations storage, string id)
    {
        return LevelMap.MapExists(storage, id);
    }

    public void Deactivate()
    {
        active = false;
    }

    public void StartSession(bool fromMenu, LevelMap.MapStorageLocations levelStorage, string levelName, string replayPath = "")
    {
        bool badMap = false;

        // Dust is cleared in both branches so no particles carry over from the previous map.
        particles.Clear();
        if (replayPath != "")
        {
            // A non-empty replayPath loads a results map; the outgoing map is kept so the medal
            // overlay can use it and its name and order can be copied below.
            LevelMap previousMap = map;
            map = new LevelMap(levelStorage, replayPath, false);
            ResultsMedalOverlay overlay = new ResultsMedalOverlay(map, previousMap);
            map.AddObjectEntity(Guid.NewGuid().ToString(), overlay);
            // These calls run before currentMapName is overwritten at the end of the method, so
            // the second and third still see the level that was just played.
            map.RetargetPortals(StringTable.Get(20244), hubMapName, "");
            map.RetargetPortals(StringTable.Get(20229), currentMapName, "");
            map.RetargetPortals(StringTable.Get(20252), levelName, currentMapName);

            // Copying name and order keeps the title text and MapOrder tied to the played level
            // rather than to the results map.
            map.Name = previousMap.Name;
            map.Order = previousMap.Order;

            isUnscored = true;
            isReplay = true;

            // A reward wave is added only when the player has pending effects and the overlay
            // reports a medal; the player is then put in IdleState, which steers to 0, ignores map
            // collisions and neither records nor shows a replay.
            if (player.PendingEffects != PreResultsEffects.None && overlay.CurrentMedal != Medal.None)
            {
                AddRewardEffect(player.PendingEffects);
                player.Reset(map.StartAngle);
                player.SetState(IdleState.Instance);
            }
            else
            {
                player.Reset(map.StartAngle);
            }
        }
        else
        {
            map = new LevelMap(levelStorage, levelName, false);
            // A map whose revision fails ValidMap is swapped for the fallback asset map unless
            // InputState.IsLoaded is set; badMap then fades in the main menu below.
            if (!ValidMap(levelName, map.Revision) && !SessionRunner.Instance.InputState.IsLoaded)
            {
                levelName = StringTable.Get(20840);
                levelStorage = LevelMap.MapStorageLocations.AssetStorage;
                map = new LevelMap(levelStorage, levelName, false);
                badMap = true;
            }

            map.RetargetPortals(StringTable.Get(20268), LevelMap.IncrementName(levelName), "");
            // A map with all three medal thresholds at exactly 0 is unscored: it gets no best time
            // and becomes the hub that later results maps return to.
            isUnscored = (map.GoldThreshold == 0f && map.SilverThreshold == 0f && map.BronzeThreshold == 0f);
            isReplay = false;

            if (!isUnscored)
            {
                // Both calls use the storage and name after any fallback above, so a rejected map
                // never gets statistics.
                bestTime = LevelProgress.Instance.GetBestTime(levelStorage, levelName);
                LevelProgress.Instance.IncrementPlayCount(levelStorage, levelName);
            }
            else
            {
                hubMapName = levelName;
                bestTime = 0f;
            }

            // Frames reset only on a fresh load; the replay branch keeps frameCount, so the
            // finished run's time stays on screen.
            ResetFrames();
            PlayMapMusic();
            player.Reset(map.StartAngle);

            if (badMap)
            {
                GameServices.Instance.MainMenuScreen.StartFadeIn();
            }
        }

        currentStorage = levelStorage;
        currentMapName = levelName;
        // Every start empties the replay ring, so a session never plays back frames from the one
        // before.
        replay.Reset();
        map.ConnectSignals();
        mapTitle = new StringBuilder(map.Name);
        // The title fades in again from 0 on each start.
        titleFade.Amount = 0f;
        hudFlags = HudOverlayRenderer.RenderFlags.None;
        if (LevelProgress.Instance.HasFinishedMap)
        {
            hudFlags |= HudOverlayRenderer.RenderFlags.Unlocked;
        }
        if (LevelProgress.Instance.HasRestarted)
        {
            hudFlags |= HudOverlayRenderer.RenderFlags.Bonus;
        }
        active = true;
    }

    /// <summary>
    /// Returns true only for a name in the table whose stored revision equals the loaded map's; any
    /// other name fails.
    /// </summary>
    private static bool ValidMap(string levelName, uint revision)
    {
        if(mapRevisions.Count == 0)
        {
            mapRevisions.Add(StringTable.Get(29750), 225574);
            mapRevisions.Add(StringTable.Get(20840), 1291628);
            mapRevisions.Add(StringTable.Get(29758), 288790);
            mapRevisions.Add(StringTable.Get(29755), 423106);
            mapRevisions.Add(StringTable.Get(29728), 238350);
            mapRevisions.Add(StringTable.Get(29737), 554383);
            mapRevisions.Add(StringTable.Get(29714), 381592);
            mapRevisions.Add(StringTable.Get(29723), 337435);
            mapRevisions.Add(StringTable.Get(29708), 248549);
            mapRevisions.Add(StringTable.Get(29813), 395868);
        }

        return (mapRevisions.ContainsKey(levelName) && mapRevisions[levelName] == revision);
    }

    /// <summary>
    /// Maps each reward effect to one wave entity under a fresh GUID key; any value not listed
    /// falls through to a SweepWave.
    /// </summary>
    private void AddRewardEffect(PreResultsEffects effect)
    {
        switch (effect)
        {
            case PreResultsEffects.RedFlyover:
                map.AddObjectEntity(Guid.NewGuid().ToString(), new RingWave(map));
                break;
            case PreResultsEffects.GoldFlyover:
                map.AddObjectEntity(Guid.NewGuid().ToString(), new PairWave(map));
                break;
            case PreResultsEffects.SilverFlyover:
                map.AddObjectEntity(Guid.NewGuid().ToString(), new ArchWave(map));
                break;
            default:
                map.AddObjectEntity(Guid.NewGuid().ToString(), new SweepWave(map));
                break;
        }
    }

    /// <summary>
    /// Starts an unscored, non-replay session on an empty LevelMap without touching LevelProgress
    /// or starting music.
    /// </summary>
    public void StartDefaultSession()
    {
        particles.Clear();
        map = new LevelMap();
        // The dust layer runs 1000 updates before the first frame, so it does not start from its
        // cleared state.
        for (int i = 0; i < 1000; i++)
        {
            particles.AdvanceDust();
        }

        isUnscored = true;
        isReplay = false;
        bestTime = 0f;
        ResetFrames();

        currentStorage = LevelMap.MapStorageLocations.AssetStorage;
        currentMapName = StringTable.Get(29822);
        player.Reset(0f);
        replay.Reset();
        active = true;
    }

    public void PlayMapMusic()
    {
        // Music is chosen by map order; a null map gives order 0.
        SessionRunner.Instance.SoundOutput.PlayMusic(Instance.MapOrder, 100f, 2f, false);
    }

    private uint MapOrder
    {
        get
        {
            if (map == null)
            {
                return 0;
            }
            return (uint)map.Order;
        }
    }

    public float StartAngle
    {
        get
        {
            return map.StartAngle;
        }
    }

    /// <summary>
    /// A replay restart only puts the player back at the start angle; a normal restart reloads the
    /// map through StartSession, which adds one to a scored map's play count. The ring is emptied
    /// in both cases.
    /// </summary>
    public void Restart()
    {
        if (isReplay)
        {
            player.Reset(map.StartAngle);
        }
        else
        {
            StartSession(false, currentStorage, currentMapName, "");
        }
        replay.Reset();
    }

    public void NotifyMapStarted()
    {
        map.NotifyMapStarted();
    }

    public bool IsReplayAtEnd
    {
        get
        {
            return replay.IsPlaybackAtEnd;
        }
    }

    /// <summary>
    /// Player, map and dust all move before the collision calls run, so collisions see this step's
    /// positions.
    /// </summary>
    public void Step(bool allowInput)
    {
        pointer.Set(SessionRunner.Instance.Source.PointerX, SessionRunner.Instance.Source.PointerY);
        player.Tick(hud.ReferenceSize, allowInput);
        map.Update(hud.ReferenceSize);
        particles.Update();
        map.Collide(player, SessionRunner.Instance.SoundOutput);
        map.DeflectDust(particles, SessionRunner.Instance.SoundOutput);
        particles.TrackPlayer(player, SessionRunner.Instance.SoundOutput);

        // Raises the title by 0.03 per step while the player is in play and not moving, and lowers
        // it otherwise; at that rate about 34 steps take it from 0 to 1.
        if (!Player.HasMotion && Player.IsInPlay)
        {
            titleFade.Amount += 0.03f;
        }
        else
        {
            titleFade.Amount -= 0.03f;
        }

        // Playback moves only while the player state shows the replay, at that state's frames per
        // step.
        if (player.ShowsReplay)
        {
            replay.Tick(player.FramesPerReplayStep);
        }
    }

    public void CountFrame()
    {
        if (!isUnscored)
        {
            frameCount++;
        }
    }

    public void ResetFrames()
    {
        frameCount = 0;
    }

    /// <summary>
    /// The setter ignores the assigned value: it stores ElapsedSeconds as the first time and the
    /// new best, so it has to run before frames are reset.
    /// </summary>
    public float BestTime
    {
        get
        {
            return bestTime;
        }
        set
        {
            LevelProgress.Instance.RecordFirstTime(currentStorage, currentMapName, ElapsedSeconds);
            bestTime = ElapsedSeconds;
            LevelProgress.Instance.SetBestTime(currentStorage, currentMapName, bestTime);
        }
    }

    public Medal EarnedMedal
    {
        set
        {
            LevelProgress.Instance.SetMedal(currentStorage, currentMapName, value);
        }
    }

    public void RecordRestart()
    {
        if (!isUnscored)
        {
            LevelProgress.Instance.IncrementRestartCount(currentStorage, currentMapName);
        }
    }

    public void RecordCrash()
    {
        if (!isUnscored)
        {
            LevelProgress.Instance.IncrementCrashCount(currentStorage, currentMapName);
        }
    }

    /// <summary>
    /// Adds to exactly one counter; a Medal value other than these four changes nothing.
    /// </summary>
    public void CountMedal(Medal medal)
    {
        if (medal == Medal.Gold)
        {
            LevelProgress.Instance.IncrementGoldCount(currentStorage, currentMapName);
            return;
        }
        if (medal == Medal.Silver)
        {
            LevelProgress.Instance.IncrementSilverCount(currentStorage, currentMapName);
            return;
        }
        if (medal == Medal.Bronze)
        {
            LevelProgress.Instance.IncrementBronzeCount(currentStorage, currentMapName);
            return;
        }
        if (medal == Medal.None)
        {
            LevelProgress.Instance.IncrementNoMedalCount(currentStorage, currentMapName);
        }
    }

    /// <summary>
    /// Live frames draw in two passes: first the map and background dust, then the player and
    /// foreground dust. BeginLongPass must come first because only it advances the ring slot that
    /// the short pass also writes to.
    /// </summary>
    public void Draw(Renderer2 renderer, bool display)
    {
        hud.SetOffset(player.Position.X, player.Position.Y);
        renderer.Clear(new RgbColor(0, 0, 0));

        // While the player state records, both passes go into the current ring slot; otherwise
        // they go into the live batches. Either way they reach the renderer.
        bool record = player.RecordsReplay;
        if (player.ShowsReplay)
        {
            replay.DrawBatches(renderer);
            // Prompt text 201 is swapped for 200 while the console is visible; the prompt is drawn
            // only in JumpButtonState, while text 199 is drawn in every replay frame.
            uint promptTextId = 201;
            if (SessionRunner.Instance.ActiveConsole.IsVisible)
            {
                promptTextId = 200;
            }
            renderer.DrawTextAligned(3, 16f, renderer.Bounds.Left, renderer.Bounds.Top, renderer.Bounds.Width, renderer.Bounds.Height * 0.35f, 199, TextAlign.TopCenter, TextStyle.Normal, new RgbaColor(1f, 0f, 0f, 0.75f), null);
            if (player.State == JumpButtonState.Instance)
                renderer.DrawTextAligned(3, 12f, renderer.Bounds.Left, renderer.Bounds.Top + (renderer.Bounds.Height * 0.77f), renderer.Bounds.Width, renderer.Bounds.Height * 0.23f, promptTextId, TextAlign.BottomCenter, TextStyle.Normal, new RgbaColor(0f, 1f, 1f, 0.75f), null);
        }
        else
        {
            IRenderTarget backTarget = replay.BeginLongPass(record);
            using (TraceScope scope = new TraceScope(StringTable.Get(20340), StringTable.Get(20263), ""))
            {
                map.Draw(hud, backTarget, renderer, false);
            }

            using (TraceScope scope = new TraceScope(StringTable.Get(29819), StringTable.Get(29780), ""))
            {
                particles.DrawBackground(renderer, backTarget, player.Position.X, player.Position.Y, hud.ApplyDepthFade(1f));
            }
            replay.EndLongPass(renderer);

            IRenderTarget frontTarget = replay.BeginShortPass(record);
            using (TraceScope scope = new TraceScope(StringTable.Get(29769), StringTable.Get(20263), ""))
            {
                player.Draw(hud, renderer, frontTarget);
            }

            using (TraceScope scope = new TraceScope(StringTable.Get(29872), StringTable.Get(29857), ""))
            {
                particles.DrawForeground(renderer, frontTarget, player.Position.X, player.Position.Y, hud.ApplyDepthFade(1f));
            }
            replay.EndShortPass(renderer);
        }

        // Text Strings
        float marginSpacing = 25;
        // Elapsed time goes top-left and best time top-right, with the same format entry and a
        // 25-unit margin.
        if (frameCount > 0)
        {
            timeText.Length = 0;
            timeText.AppendFormat(StringTable.Get(29853), ElapsedSeconds);
            renderer.DrawTextLayout(2, 20, renderer.Bounds.Left + marginSpacing, renderer.Bounds.Top + marginSpacing, renderer.Bounds.Width - marginSpacing * 2, 20, timeText, TextAlign.TopLeft, TextStyle.Normal, new RgbaColor(0, 255, 255, 128), false, null);
        }
        if (bestTime > 0.0f)
        {
            timeText.Length = 0;
            timeText.AppendFormat(StringTable.Get(29853), bestTime);
            renderer.DrawTextLayout(2, 20, renderer.Bounds.Left + marginSpacing, renderer.Bounds.Top + marginSpacing, renderer.Bounds.Width - marginSpacing * 2, 20, timeText, TextAlign.TopRight, TextStyle.Normal, new RgbaColor(0, 255, 255, 128), false, null);
        }
        // A positive eased amount fades in the title and, outside replays, the hint panels; in a
        // replay with the title faded out, the title is drawn at full strength.
        if (titleFade.EasedAmount > 0.0f)
        {
            if (!isReplay)
            {
                hud.DrawHintPanels(renderer, titleFade.EasedAmount, hudFlags);
            }

            hud.DrawTextBlock(renderer, mapTitle, titleFade.EasedAmount);
        }
        else if (player.ShowsReplay)
        {
            hud.DrawTextBlock(renderer, mapTitle, 1f);
        }

        using (TraceScope scope = new TraceScope(StringTable.Get(29830), StringTable.Get(20263), ""))
        {
            overlayBatch.Begin(7, TextStyle.Normal);
            hud.DrawCrosshair(renderer, overlayBatch);
            if (player.ShowsReplay)
            {
                // Outlines the middle half of the screen: a quarter in from the left and top, half
                // the width and half the height.
                float x = renderer.Bounds.Left + (renderer.Bounds.Width * 0.25f);
                float y = renderer.Bounds.Top + (renderer.Bounds.Height * 0.25f);
                float width = renderer.Bounds.Width * 0.5f;
                float height = renderer.Bounds.Height * 0.5f;
                RgbaColor c = new RgbaColor(0.4f);
                overlayBatch.DrawStretched(3, x, y, x + width, y, UiMetrics.ThinLineWidth, c);
                overlayBatch.DrawStretched(3, x, y + height, x + width, y + height, UiMetrics.ThinLineWidth, c);
                overlayBatch.DrawStretched(3, x, y, x, y + height, UiMetrics.ThinLineWidth, c);
                overlayBatch.DrawStretched(3, x + width, y, x + width, y + height, UiMetrics.ThinLineWidth, c);
            }

            // The pointer is drawn only when display is true; the crosshair is drawn every time.
            if (display)
            {
                hud.DrawPointer(overlayBatch, pointer.X, pointer.Y, titleFade.EasedAmount, hudFlags, player.IsInPlay);
            }

            overlayBatch.Accept(renderer);
        }
    }

    /// <summary>
    /// Only the distance of (x, y) from the origin is used; the HUD turns that length into a
    /// progress value.
    /// </summary>
    public float ThrottleFromPointer(float x, float y)
    {
        return hud.GetProgress(new Vec2(x, y).Length);
    }

    public ShotController Player
    {
        get
        {
            return player;
        }
    }

    public ActorLayer Particles
    {
        get
        {
            return particles;
        }
    }

    public HudOverlayRenderer Hud
    {
        get
        {
            return hud;
        }
    }

    /// <summary>
    /// Example: 125 frames give 125 / 60 = 2.0833, rounded to 2.08 seconds.
    /// </summary>
    public float ElapsedSeconds
    {
        get
        {
            return (float)Math.Round(frameCount / 60f, 2);
        }
    }
}
