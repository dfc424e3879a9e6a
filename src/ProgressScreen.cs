/*
 * Queues the texts, image sheets, sounds and music that the rest of the program needs, then draws
 * a progress bar until the settings store finishes loading them. The first Refresh call does all
 * of the registration at once. Three of the sheets are not loaded by name; static generators paint
 * them tile by tile into an atlas, schedule each tile with the store and then hand over the whole
 * atlas. Each later Refresh call polls the store and writes the loaded fraction into a field that
 * Render reads to size the bar's fill. When loading ends, Refresh builds a small triangle scene,
 * installs DrawCursor as the pointer drawer and moves to the next actor. It returns to the actor
 * below if there is one, and otherwise picks a save-related screen from the session's slot count.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using SimpleEngineDotNet;

class ProgressScreen : Actor
{
    /// <summary>
    /// Guards the one-time registration block in Refresh. It turns true only after every text,
    /// sheet, sound and music entry has been queued. If any call in that block throws, the flag
    /// stays false and the next Refresh starts the whole block again from its first entry.
    /// </summary>
    private bool resourcesRegistered;
    /// <summary>
    /// Fraction of queued items that have finished loading, written by Refresh and read by Render.
    /// It starts at 0, so Render draws only the empty frame until a poll finds items loaded. It is
    /// set to 1 when the store reports loading but has nothing queued.
    /// </summary>
    private float progress;
    /// <summary>
    /// Triangle scene that DrawCursor draws as the pointer. It stays null until BuildCursorScene
    /// runs after loading ends, and DrawCursor draws nothing while it is null.
    /// </summary>
    private Scene cursorScene;
    /// <summary>
    /// The three generator delegates are static and created lazily in RegisterTextureGenerators.
    /// Every instance of this screen therefore passes the same delegate objects to the store for
    /// sheets 5, 6 and 7.
    /// </summary>
    private static PlaybackCallback primarySheetGenerator;
    private static PlaybackCallback secondarySheetGenerator;
    private static PlaybackCallback accentSheetGenerator;

    public override void Activate()
    {
    }

    /// <summary>
    /// Works in two phases. On the first call it registers every resource. On each call after that
    /// it checks whether the store is still loading. While loading, it only updates progress. Once
    /// loading ends, it sets up the pointer and transitions away, which ends this screen's role.
    /// </summary>
    public override void Refresh()
    {
        // The settings store acts as the load queue. Sheets, sounds and music are added to it
        // here, and the same instance is polled below through IsLoading, QueuedCount and
        // LoadedCount.
        ISettings loadQueue = SessionRunner.Instance.SettingsStore;
        if (!this.resourcesRegistered)
        {
            // Text entries are keyed by small unsigned ids and filled from string table lookups.
            // Several ids share one table entry: 0x0e and 0x0f both use 21155, 0x24 and 0x2f both
            // use 21667, and 0x20, 0x45 and 0x51 all use 21599. Each id must still get its own
            // call.
            IRegistry registry = SessionRunner.Instance.Registry;
            // The ids are not set in ascending order. Id 4 comes first, and the block 0xbf to 0xc9
            // is set between 0x89 and 0x8a. Each SetText call names its own key, so only the
            // key–string pairs matter when you add or move an entry.
            registry.SetText(0x00000004u, StringTable.Get(20875));
            registry.SetText(0x00000000u, StringTable.Get(20976));
            registry.SetText(0x00000001u, StringTable.Get(20979));
            registry.SetText(0x00000002u, StringTable.Get(20986));
            registry.SetText(0x00000003u, StringTable.Get(20966));
            registry.SetText(0x00000005u, StringTable.Get(20961));
            registry.SetText(0x00000006u, StringTable.Get(20944));
            registry.SetText(0x00000007u, StringTable.Get(20929));
            registry.SetText(0x00000008u, StringTable.Get(21043));
            registry.SetText(0x00000009u, StringTable.Get(21050));
            registry.SetText(0x0000000au, StringTable.Get(21025));
            registry.SetText(0x0000000bu, StringTable.Get(21017));
            registry.SetText(0x0000000cu, StringTable.Get(21078));
            registry.SetText(0x0000000du, StringTable.Get(21067));
            registry.SetText(0x0000000eu, StringTable.Get(21155));
            registry.SetText(0x0000000fu, StringTable.Get(21155));
            registry.SetText(0x00000010u, StringTable.Get(21240));
            registry.SetText(0x00000011u, StringTable.Get(21224));
            registry.SetText(0x00000012u, StringTable.Get(21211));
            registry.SetText(0x00000013u, StringTable.Get(21192));
            registry.SetText(0x00000014u, StringTable.Get(21294));
            registry.SetText(0x00000015u, StringTable.Get(21255));
            registry.SetText(0x00000016u, StringTable.Get(21335));
            registry.SetText(0x00000017u, StringTable.Get(21434));
            registry.SetText(0x00000018u, StringTable.Get(21501));
            registry.SetText(0x00000019u, StringTable.Get(21498));
            registry.SetText(0x0000001au, StringTable.Get(21484));
            registry.SetText(0x0000001bu, StringTable.Get(21443));
            registry.SetText(0x0000001cu, StringTable.Get(21544));
            registry.SetText(0x0000001du, StringTable.Get(21521));
            registry.SetText(0x0000001eu, StringTable.Get(21511));
            registry.SetText(0x0000001fu, StringTable.Get(21591));
            registry.SetText(0x00000020u, StringTable.Get(21599));
            registry.SetText(0x00000021u, StringTable.Get(21578));
            registry.SetText(0x00000022u, StringTable.Get(21693));
            registry.SetText(0x00000023u, StringTable.Get(21667));
            registry.SetText(0x00000024u, StringTable.Get(21675));
            registry.SetText(0x00000025u, StringTable.Get(21661));
            registry.SetText(0x00000026u, StringTable.Get(21641));
            registry.SetText(0x00000027u, StringTable.Get(21755));
            registry.SetText(0x00000028u, StringTable.Get(21699));
            registry.SetText(0x00000029u, StringTable.Get(21790));
            registry.SetText(0x0000002au, StringTable.Get(21767));
            registry.SetText(0x0000002bu, StringTable.Get(21876));
            registry.SetText(0x0000002cu, StringTable.Get(21866));
            registry.SetText(0x0000002du, StringTable.Get(21839));
            registry.SetText(0x0000002eu, StringTable.Get(21948));
            registry.SetText(0x0000002fu, StringTable.Get(21667));
            registry.SetText(0x00000030u, StringTable.Get(21927));
            registry.SetText(0x00000031u, StringTable.Get(21933));
            registry.SetText(0x00000032u, StringTable.Get(21931));
            registry.SetText(0x00000033u, StringTable.Get(21916));
            registry.SetText(0x00000034u, StringTable.Get(21892));
            registry.SetText(0x00000035u, StringTable.Get(21898));
            registry.SetText(0x00000036u, StringTable.Get(22015));
            registry.SetText(0x00000037u, StringTable.Get(21996));
            registry.SetText(0x00000038u, StringTable.Get(21982));
            registry.SetText(0x00000039u, StringTable.Get(21966));
            registry.SetText(0x0000003au, StringTable.Get(21996));
            registry.SetText(0x0000003bu, StringTable.Get(22049));
            registry.SetText(0x0000003cu, StringTable.Get(22039));
            registry.SetText(0x0000003du, StringTable.Get(22016));
            registry.SetText(0x0000003eu, StringTable.Get(22116));
            registry.SetText(0x0000003fu, StringTable.Get(22103));
            registry.SetText(0x00000040u, StringTable.Get(22169));
            registry.SetText(0x00000041u, StringTable.Get(22159));
            registry.SetText(0x00000042u, StringTable.Get(21916));
            // This text is put together once, at registration, from three table strings and the
            // active console's GameVersion and OSVersion. Because the block runs only once per
            // instance, later changes to those values do not show up in this entry.
            registry.SetText(0x00000043u, string.Concat(StringTable.Get(22261), SessionRunner.Instance.ActiveConsole.GameVersion, StringTable.Get(20882), SessionRunner.Instance.ActiveConsole.OSVersion, StringTable.Get(22246)));
            registry.SetText(0x00000044u, StringTable.Get(22382));
            registry.SetText(0x00000045u, StringTable.Get(21599));
            registry.SetText(0x00000046u, StringTable.Get(22655));
            registry.SetText(0x00000047u, StringTable.Get(22639));
            registry.SetText(0x00000048u, StringTable.Get(22613));
            registry.SetText(0x00000049u, StringTable.Get(22719));
            registry.SetText(0x0000004au, StringTable.Get(22842));
            registry.SetText(0x0000004bu, StringTable.Get(22804));
            registry.SetText(0x0000004cu, StringTable.Get(22784));
            registry.SetText(0x0000004du, StringTable.Get(22911));
            registry.SetText(0x0000004eu, StringTable.Get(22867));
            registry.SetText(0x0000004fu, StringTable.Get(22966));
            registry.SetText(0x00000050u, StringTable.Get(22974));
            registry.SetText(0x00000051u, StringTable.Get(21599));
            registry.SetText(0x00000052u, StringTable.Get(22946));
            registry.SetText(0x00000053u, StringTable.Get(22957));
            registry.SetText(0x00000054u, StringTable.Get(22952));
            registry.SetText(0x00000055u, StringTable.Get(22932));
            registry.SetText(0x00000056u, StringTable.Get(23030));
            registry.SetText(0x00000057u, StringTable.Get(22992));
            registry.SetText(0x00000058u, StringTable.Get(23088));
            registry.SetText(0x00000059u, StringTable.Get(23084));
            registry.SetText(0x0000005au, StringTable.Get(23071));
            registry.SetText(0x0000005bu, StringTable.Get(23158));
            registry.SetText(0x0000005cu, StringTable.Get(23137));
            registry.SetText(0x0000005du, StringTable.Get(23134));
            registry.SetText(0x0000005eu, StringTable.Get(23222));
            registry.SetText(0x0000005fu, StringTable.Get(23215));
            registry.SetText(0x00000060u, StringTable.Get(23170));
            registry.SetText(0x00000061u, StringTable.Get(23291));
            registry.SetText(0x00000062u, StringTable.Get(23234));
            registry.SetText(0x00000063u, StringTable.Get(23337));
            registry.SetText(0x00000064u, StringTable.Get(23304));
            registry.SetText(0x00000065u, StringTable.Get(23418));
            registry.SetText(0x00000066u, StringTable.Get(23388));
            registry.SetText(0x00000067u, StringTable.Get(23368));
            registry.SetText(0x00000068u, StringTable.Get(23452));
            registry.SetText(0x00000069u, StringTable.Get(23525));
            registry.SetText(0x0000006au, StringTable.Get(23594));
            registry.SetText(0x0000006bu, StringTable.Get(23617));
            registry.SetText(0x0000006cu, StringTable.Get(23708));
            registry.SetText(0x0000006du, StringTable.Get(23687));
            registry.SetText(0x0000006eu, StringTable.Get(23923));
            registry.SetText(0x0000006fu, StringTable.Get(24022));
            registry.SetText(0x00000070u, StringTable.Get(24254));
            registry.SetText(0x00000071u, StringTable.Get(24331));
            registry.SetText(0x00000072u, StringTable.Get(24446));
            registry.SetText(0x00000073u, StringTable.Get(24502));
            registry.SetText(0x00000074u, StringTable.Get(24575));
            registry.SetText(0x00000075u, StringTable.Get(16446));
            registry.SetText(0x00000076u, StringTable.Get(16508));
            registry.SetText(0x00000077u, StringTable.Get(16566));
            registry.SetText(0x00000078u, StringTable.Get(16626));
            registry.SetText(0x00000079u, StringTable.Get(16694));
            registry.SetText(0x0000007au, StringTable.Get(16654));
            registry.SetText(0x0000007bu, StringTable.Get(16815));
            registry.SetText(0x0000007cu, StringTable.Get(16865));
            registry.SetText(0x0000007du, StringTable.Get(16940));
            registry.SetText(0x0000007eu, StringTable.Get(16983));
            registry.SetText(0x0000007fu, StringTable.Get(21050));
            registry.SetText(0x00000080u, StringTable.Get(17024));
            registry.SetText(0x00000081u, StringTable.Get(17037));
            registry.SetText(0x00000082u, StringTable.Get(17143));
            registry.SetText(0x00000083u, StringTable.Get(17151));
            registry.SetText(0x00000084u, StringTable.Get(17123));
            registry.SetText(0x00000085u, StringTable.Get(17108));
            registry.SetText(0x00000086u, StringTable.Get(17115));
            registry.SetText(0x00000087u, StringTable.Get(17100));
            registry.SetText(0x00000088u, StringTable.Get(17097));
            registry.SetText(0x00000089u, StringTable.Get(17206));
            // Ids 0xbf through 0xc9 are registered here, in the middle of the run. The sequence
            // then goes back to 0x8a. Together the calls cover ids 0x00 to 0xc9.
            registry.SetText(0x000000bfu, StringTable.Get(17374));
            registry.SetText(0x000000c0u, StringTable.Get(17446));
            registry.SetText(0x000000c1u, StringTable.Get(17433));
            registry.SetText(0x000000c2u, StringTable.Get(17418));
            registry.SetText(0x000000c3u, StringTable.Get(17511));
            registry.SetText(0x000000c4u, StringTable.Get(17575));
            registry.SetText(0x000000c5u, StringTable.Get(17629));
            registry.SetText(0x000000c6u, StringTable.Get(17703));
            registry.SetText(0x000000c7u, StringTable.Get(17666));
            registry.SetText(0x000000c8u, StringTable.Get(17789));
            registry.SetText(0x000000c9u, StringTable.Get(17775));
            registry.SetText(0x0000008au, StringTable.Get(17753));
            registry.SetText(0x0000008bu, StringTable.Get(17740));
            registry.SetText(0x0000008cu, StringTable.Get(17737));
            registry.SetText(0x0000008du, StringTable.Get(17850));
            registry.SetText(0x0000008eu, StringTable.Get(17811));
            registry.SetText(0x0000008fu, StringTable.Get(17792));
            registry.SetText(0x00000090u, StringTable.Get(17911));
            registry.SetText(0x00000091u, StringTable.Get(17894));
            registry.SetText(0x00000092u, StringTable.Get(17884));
            registry.SetText(0x00000093u, StringTable.Get(17865));
            registry.SetText(0x00000094u, StringTable.Get(17978));
            registry.SetText(0x00000095u, StringTable.Get(17943));
            registry.SetText(0x00000096u, StringTable.Get(18038));
            registry.SetText(0x00000097u, StringTable.Get(18004));
            registry.SetText(0x00000098u, StringTable.Get(17999));
            registry.SetText(0x00000099u, StringTable.Get(18104));
            registry.SetText(0x0000009au, StringTable.Get(18094));
            registry.SetText(0x0000009bu, StringTable.Get(18074));
            registry.SetText(0x0000009cu, StringTable.Get(18160));
            registry.SetText(0x0000009du, StringTable.Get(18171));
            registry.SetText(0x0000009eu, StringTable.Get(18153));
            registry.SetText(0x0000009fu, StringTable.Get(18112));
            registry.SetText(0x000000a0u, StringTable.Get(18225));
            registry.SetText(0x000000a1u, StringTable.Get(18234));
            registry.SetText(0x000000a2u, StringTable.Get(18208));
            registry.SetText(0x000000a3u, StringTable.Get(18223));
            registry.SetText(0x000000a4u, StringTable.Get(18196));
            registry.SetText(0x000000a5u, StringTable.Get(18193));
            registry.SetText(0x000000a6u, StringTable.Get(18180));
            registry.SetText(0x000000a7u, StringTable.Get(18293));
            registry.SetText(0x000000a8u, StringTable.Get(18285));
            registry.SetText(0x000000a9u, StringTable.Get(18266));
            registry.SetText(0x000000aau, StringTable.Get(18243));
            registry.SetText(0x000000abu, StringTable.Get(18356));
            registry.SetText(0x000000acu, StringTable.Get(18361));
            registry.SetText(0x000000adu, StringTable.Get(18347));
            registry.SetText(0x000000aeu, StringTable.Get(18310));
            registry.SetText(0x000000afu, StringTable.Get(18426));
            registry.SetText(0x000000b0u, StringTable.Get(20966));
            registry.SetText(0x000000b1u, StringTable.Get(20986));
            registry.SetText(0x000000b2u, StringTable.Get(18390));
            registry.SetText(0x000000b3u, StringTable.Get(18386));
            registry.SetText(0x000000b4u, StringTable.Get(18397));
            registry.SetText(0x000000b5u, StringTable.Get(18375));
            registry.SetText(0x000000b6u, StringTable.Get(18376));
            registry.SetText(0x000000b7u, StringTable.Get(18483));
            registry.SetText(0x000000b8u, StringTable.Get(18469));
            registry.SetText(0x000000b9u, StringTable.Get(18475));
            registry.SetText(0x000000bau, StringTable.Get(18457));
            registry.SetText(0x000000bbu, StringTable.Get(18438));
            registry.SetText(0x000000bcu, StringTable.Get(18549));
            registry.SetText(0x000000bdu, StringTable.Get(18532));
            registry.SetText(0x000000beu, StringTable.Get(18537));
            // Sheets 0 and 1 are queued by their string table names. The final false is passed to
            // every AddSheet and AddSound call in this class.
            loadQueue.AddSheet(0x00000000u, StringTable.Get(18525), false);
            loadQueue.AddSheet(0x00000001u, StringTable.Get(18497), false);
            // The IsWideScreen flag is read once, here, to choose which pair of names to queue for
            // sheets 2 and 3. Sheet ids stay the same in both branches, so code that uses sheets 2
            // and 3 by id works either way. A later change of screen mode does not re-queue them
            // from this code.
            if (SessionRunner.Instance.ActiveConsole.IsWideScreen)
            {
                loadQueue.AddSheet(0x00000002u, StringTable.Get(18506), false);
                loadQueue.AddSheet(0x00000003u, StringTable.Get(18593), false);
            } else
            {
                loadQueue.AddSheet(0x00000002u, StringTable.Get(18586), false);
                loadQueue.AddSheet(0x00000003u, StringTable.Get(18572), false);
            }
            loadQueue.AddSheet(0x00000004u, StringTable.Get(18672), false);
            // Sheets 5, 6 and 7 are queued with generator callbacks instead of names. The call
            // sits after sheet 4 and before the sounds, so these generated sheets are counted in
            // QueuedCount along with the named resources.
            this.RegisterTextureGenerators();
            // Six sounds, ids 0 to 5, are queued by name with the same false flag as the sheets.
            loadQueue.AddSound(0x00000000u, StringTable.Get(18686), false);
            loadQueue.AddSound(0x00000001u, StringTable.Get(18661), false);
            loadQueue.AddSound(0x00000002u, StringTable.Get(18658), false);
            loadQueue.AddSound(0x00000003u, StringTable.Get(18644), false);
            loadQueue.AddSound(0x00000004u, StringTable.Get(18641), false);
            loadQueue.AddSound(0x00000005u, StringTable.Get(18654), false);
            // Five music entries, ids 0 to 4, are queued. AddMusic takes only an id and a name,
            // with no flag.
            loadQueue.AddMusic(0x00000000u, StringTable.Get(18626));
            loadQueue.AddMusic(0x00000001u, StringTable.Get(18739));
            loadQueue.AddMusic(0x00000002u, StringTable.Get(18709));
            loadQueue.AddMusic(0x00000003u, StringTable.Get(18696));
            loadQueue.AddMusic(0x00000004u, StringTable.Get(18810));
            // Setting the flag last means a failure partway through leaves registration incomplete
            // and retried, rather than marked done.
            this.resourcesRegistered = true;
        }
        // This branch runs once the store reports it is no longer loading. It can be reached on
        // several calls if the transition below does not take effect at once. The steps inside
        // therefore have to tolerate running again.
        if (!loadQueue.IsLoading())
        {
            // BuildCursorScene returns at once if the scene already exists, so repeated calls here
            // do not rebuild it.
            this.BuildCursorScene();
            // A new delegate bound to this instance becomes the pointer drawer. From now on the
            // output draws the pointer through DrawCursor, which uses the scene built on the line
            // above.
            SessionRunner.Instance.Output.SetPointerDrawer(new DrawHandler(this.DrawCursor));
            // When another actor lies below this one, control goes back to it with the true flag.
            // The save-slot logic is used only when nothing lies below.
            if (this.ActorBelow != null)
            {
                this.TransitionTo(this.ActorBelow, true);
            } else
            {
                ISession session = SessionRunner.Instance.Session;
                // With no save slots at all, the confirm-save screen is shown.
                if (session.SlotCount == 0U)
                {
                    this.TransitionTo(GameServices.Instance.ConfirmSaveScreen, false);
                } else
                {
                    // With exactly one slot, the code tries to save that profile, looking up its
                    // name at index 0, and go straight to the results screen. If GetProfileName,
                    // SaveProfile or the transition throws, the exception is caught and ignored.
                    // Execution then falls through to the save-slots screen below.
                    if (session.SlotCount == 1U)
                    {
                        try
                        {
                            session.SaveProfile(session.GetProfileName(0U));
                            this.TransitionTo(GameServices.Instance.ResultsScreen, false);
                            return;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Reached with two or more slots, or when the single-slot attempt threw.
                    this.TransitionTo(GameServices.Instance.SaveSlotsScreen, false);
                }
                // Ends Refresh after the slot-based transition so progress is not touched.
                return;
            }
        } else if (loadQueue.QueuedCount != 0U)
        {
            // Casting the numerator to float makes the division floating point. For example, 3
            // loaded out of 12 queued gives 0.25. The QueuedCount check above keeps the divisor
            // from being zero. Without it, the float division would yield infinity or NaN instead
            // of a usable fraction.
            this.progress = (float)loadQueue.LoadedCount / loadQueue.QueuedCount;
        } else
        {
            // The store is loading but reports nothing queued, so the bar is shown as full.
            this.progress = 1f;
        }
    }

    public override void Deactivate()
    {
    }

    /// <summary>
    /// This screen always reports itself as inactive, whatever state Refresh has reached.
    /// </summary>
    public override bool IsActive
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Draws the background, an optional tile and the bar. The frame uses only ProgressFraction and
    /// the renderer bounds. The fill also depends on progress. All sizes are fractions of Bounds,
    /// so the layout scales with the render area.
    /// </summary>
    public override void Render(Renderer2 renderer)
    {
        // If the screen is visible, the tint is plain opaque black. If not, and a game session is
        // active, the game is drawn first and then tinted black with ProgressFraction as alpha, so
        // the game shows through. In all other cases the tint is opaque black.
        if (this.IsVisible)
        {
            renderer.SetTint(new RgbaColor(0f, 0f, 0f));
        } else if (GameSession.Instance.IsActive)
        {
            GameSession.Instance.Draw(renderer, false);
            renderer.SetTint(new RgbaColor(0f, 0f, 0f, this.ProgressFraction));
        } else
        {
            renderer.SetTint(new RgbaColor(0f, 0f, 0f));
        }
        // Tile 0,0 is drawn only when the text measurer returns a width greater than zero for 0,0.
        // Its tint alpha follows ProgressFraction, like the bar's.
        if (SessionRunner.Instance.TextMeasurer.MeasureWidth(0U, 0U) > 0f)
        {
            renderer.DrawTile(0U, 0U, 0f, 0f, 0f, 0.25f, TextStyle.Normal, new RgbaColor(0.85f, 1f, 1f, this.ProgressFraction));
        }
        // Bar layout worked for a 1280 by 720 area: marginX is 320 and barY is 576. barWidth is
        // 1280 − 640 = 640, barHeight is 25.2, and inset is 1.8. The bar is centred horizontally
        // and sits at 80 percent of the height.
        float width = renderer.Bounds.Width;
        float height = renderer.Bounds.Height;
        float marginX = 0.25f * width;
        float barY = 0.8f * height;
        float barWidth = width - marginX * 2f;
        float barHeight = height * 0.035f;
        float inset = height * 0.0025f;
        // The frame is one gradient quad with four corner colours, each alpha-scaled by
        // ProgressFraction. It fades in and out together with the background tint and the tile.
        renderer.DrawGradientQuad(renderer.Bounds.Left + marginX, renderer.Bounds.Top + barY, barWidth, barHeight, TextStyle.Normal, new RgbaColor(0, 16, 16, 255).ScaleAlpha(this.ProgressFraction), new RgbaColor(0, 12, 12, 255).ScaleAlpha(this.ProgressFraction), new RgbaColor(32, 64, 64, 255).ScaleAlpha(this.ProgressFraction), new RgbaColor(24, 48, 48, 255).ScaleAlpha(this.ProgressFraction));
        // Skipping the fill at zero progress avoids drawing two zero-width quads. It also leaves
        // just the empty frame before any item has loaded.
        if (this.progress > 0f)
        {
            // Brightness grows with progress. From 0 to 1, bright goes from 96 to 192 and dim from
            // 64 to 128. At 0.5, bright is 96 + 48 = 144, dim is 64 + 32 = 96, and the halves are
            // 72 and 48. Halving only the red channel gives a cyan tone.
            byte bright = (byte)(96 + (int)(96f * this.progress));
            byte dim = (byte)(64 + (int)(64f * this.progress));
            byte brightHalf = (byte)(bright / 2);
            byte dimHalf = (byte)(dim / 2);
            // The upper strip takes a quarter of the inner height and starts one inset in from the
            // frame's corner. Its width is the inner width times progress. With the 1280 by 720
            // example at progress 0.5, the inner width is 640 − 3.6 = 636.4, so the strip is 318.2
            // wide and 21.6 × 0.25 = 5.4 tall.
            renderer.DrawGradientQuad(renderer.Bounds.Left + marginX + inset, renderer.Bounds.Top + barY + inset, (barWidth - inset * 2f) * this.progress, (barHeight - inset * 2f) * 0.25f, TextStyle.Normal, new RgbaColor(0, 64, 64).ScaleAlpha(this.ProgressFraction), new RgbaColor(0, 48, 48).ScaleAlpha(this.ProgressFraction), new RgbaColor(brightHalf, bright, bright).ScaleAlpha(this.ProgressFraction), new RgbaColor(dimHalf, dim, dim).ScaleAlpha(this.ProgressFraction));
            // The lower strip begins where the upper one ends, one quarter of the inner height
            // down, and fills the remaining three quarters. Its first two colours are the upper
            // strip's last two, so the two quads meet on the same bright colour. The fill then
            // darkens toward the bottom.
            renderer.DrawGradientQuad(renderer.Bounds.Left + marginX + inset, renderer.Bounds.Top + barY + inset + (barHeight - inset * 2f) * 0.25f, (barWidth - inset * 2f) * this.progress, (barHeight - inset * 2f) * 0.75f, TextStyle.Normal, new RgbaColor(brightHalf, bright, bright).ScaleAlpha(this.ProgressFraction), new RgbaColor(dimHalf, dim, dim).ScaleAlpha(this.ProgressFraction), new RgbaColor(0, 32, 32).ScaleAlpha(this.ProgressFraction), new RgbaColor(0, 24, 24).ScaleAlpha(this.ProgressFraction));
        }
    }

    /// <summary>
    /// Releasing the reserved escape control shuts the whole session down, even while loading. No
    /// other control is handled here.
    /// </summary>
    public override void OnControlReleased(FixedControl control)
    {
        if (control == FixedControl.Reserved_Escape)
        {
            SessionRunner.Instance.Shutdown();
        }
    }

    /// <summary>
    /// Called only from the one-time block in Refresh. Each delegate is created just once for the
    /// whole class, but every call queues sheets 5, 6 and 7 again with the store. The store runs
    /// the callbacks, passing the sheet id and itself.
    /// </summary>
    private void RegisterTextureGenerators()
    {
        ISettings loadQueue = SessionRunner.Instance.SettingsStore;
        if (primarySheetGenerator == null)
        {
            primarySheetGenerator = new PlaybackCallback(GeneratePrimarySheet);
        }
        loadQueue.AddSheet(0x00000005u, primarySheetGenerator, false);
        if (secondarySheetGenerator == null)
        {
            secondarySheetGenerator = new PlaybackCallback(GenerateSecondarySheet);
        }
        loadQueue.AddSheet(0x00000006u, secondarySheetGenerator, false);
        if (accentSheetGenerator == null)
        {
            accentSheetGenerator = new PlaybackCallback(GenerateAccentSheet);
        }
        loadQueue.AddSheet(0x00000007u, accentSheetGenerator, false);
    }

    /// <summary>
    /// The check at the top makes this safe to call more than once. The nodes form a triangle: the
    /// tip at the origin, and two corners at x = ±3.25, y = 9, z = −1. The links join nodes 0–1,
    /// 0–2 and 1–2 by their insertion index. Changing the order of the AddNode calls would
    /// therefore change which points are joined.
    /// </summary>
    private void BuildCursorScene()
    {
        if (this.cursorScene != null)
        {
            return;
        }
        this.cursorScene = new Scene();
        this.cursorScene.AddNode(new CircleNode(0f, 0f, 0f, 0U, UiMetrics.PointerLineWidth));
        this.cursorScene.AddNode(new CircleNode(-3.25f, 9f, -1f, 0U, UiMetrics.PointerLineWidth));
        this.cursorScene.AddNode(new CircleNode(3.25f, 9f, -1f, 0U, UiMetrics.PointerLineWidth));
        this.cursorScene.AddLink(new ArcLink(0U, 1U, 1U, UiMetrics.PointerCenterSize));
        this.cursorScene.AddLink(new ArcLink(0U, 2U, 1U, UiMetrics.PointerCenterSize));
        this.cursorScene.AddLink(new ArcLink(1U, 2U, 1U, UiMetrics.PointerCenterSize));
    }

    /// <summary>
    /// Created when the actor is constructed, from a string table name, id 6 and true. The same
    /// batch is reused for every pointer draw instead of being built per frame.
    /// </summary>
    private SpriteBatch cursorBatch = new SpriteBatch(StringTable.Get(18775), 0x00000006u, true);

    /// <summary>
    /// Used as the output's pointer drawer. The pointer position comes from x and y. Each call
    /// rebuilds the scene's transform from scratch, so no rotation or offset carries over from the
    /// previous frame.
    /// </summary>
    private void DrawCursor(Renderer2 renderer, float x, float y, uint column, uint row, float scale, TextStyle style, RgbaColor tint)
    {
        if (this.cursorScene == null)
        {
            return;
        }
        // The transform starts from identity, is rotated by −15 about Z, and is then moved to x,
        // y. The rotation tilts the triangle's tip, and the translation puts the tip at the
        // pointer position.
        AffineMatrix transform = default(AffineMatrix);
        transform.SetIdentity();
        transform.RotateZ(-15f);
        transform.Translate(x, y, 0f);
        this.cursorScene.Transform = transform;
        // Camera setup uses the HUD reference size so the pointer is sized against the same
        // reference as the HUD.
        this.cursorScene.ApplyCamera(GameSession.Instance.Hud.ReferenceSize, true);
        // The batch has to be begun before the scene draws into it. Accept comes last and hands
        // the collected geometry to the renderer. Leaving out Begin or Accept would leave this
        // frame's pointer undrawn or unfinished.
        this.cursorBatch.Begin(0x00000007u, TextStyle.Normal);
        this.cursorScene.Draw(this.cursorBatch, 0.85f);
        this.cursorBatch.Accept(renderer);
    }

    /// <summary>
    /// Paints twelve 62-pixel tiles into one row of a 1024 by 64 atlas. Each tile goes to column 1
    /// + 64·n on row 1, so neighbours are 2 pixels apart; the twelfth starts at 705 and ends before
    /// 767. Tiles 1 to 11 are also scheduled with the store under their own id and position. Tile 0
    /// is only copied into the atlas. AddAtlas runs after every copy.
    /// </summary>
    private static void GeneratePrimarySheet(uint sheetId, IEngineBase store)
    {
        PixelBuffer atlas = new PixelBuffer(1024U, 64U, 31f, 31f, false);
        atlas.Width = 62U;
        atlas.Height = 62U;
        uint column = 1U;
        uint row = 1U;
        // Spot alphas and range are set before painting, and PaintRadialTile uses them along with
        // the two colours.
        ToneMapper tile0 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile0.spotStartAlpha = 1f;
        tile0.spotEndAlpha = 0.35f;
        tile0.spotRange = 0.065f;
        tile0.PaintRadialTile(new RgbColor(255, 255, 255), new RgbColor(192, 192, 192));
        tile0.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        column += 64U;
        ToneMapper tile1 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile1.stripeStartAlpha = 0.8f;
        tile1.stripeEndAlpha = 0.2f;
        tile1.stripeRange = 0.065f;
        tile1.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(192, 192, 192));
        tile1.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        // Schedule gets the tile's own bitmap plus its atlas column and row. The store therefore
        // learns each tile's id and where it sits in the atlas, not only the combined image.
        store.Schedule(sheetId, 1U, tile1.Bitmap, column, row);
        column += 64U;
        GradientPainter tile2 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        // SortedList orders its keys ascending no matter the order they are added. The stops added
        // as 1, 0.95 and 0 end up ordered 0, 0.95, 1. Adding the same key twice would throw, so
        // each stop position must be unique.
        SortedList<float, FloatColor> stops2 = new SortedList<float, FloatColor>();
        stops2.Add(1f, new FloatColor(0f, 0f, 0f, 0f));
        stops2.Add(0.95f, new FloatColor(0.1f, 0.8f, 1f, 0.5f));
        stops2.Add(0f, new FloatColor(1f, 1f, 1f, 1f));
        tile2.PaintRadialGradientSorted(stops2);
        tile2.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 2U, tile2.Bitmap, column, row);
        column += 64U;
        GradientPainter tile3 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        // Two radial passes go on the same bitmap. The second uses 0.95 for its last argument in
        // place of 1 and a higher starting alpha, and it is painted over the first.
        tile3.PaintRadialGradient(new FloatColor(1f, 1f, 1f, 0.4f), new FloatColor(0.6f, 0.8f, 1f, 0f), 1f);
        tile3.PaintRadialGradient(new FloatColor(1f, 1f, 1f, 0.8f), new FloatColor(0.6f, 0.8f, 1f, 0f), 0.95f);
        tile3.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 3U, tile3.Bitmap, column, row);
        column += 64U;
        GradientPainter tile4 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        SortedList<float, FloatColor> stops4 = new SortedList<float, FloatColor>();
        stops4.Add(1f, new FloatColor(0f, 0f, 0f, 0f));
        stops4.Add(0.95f, new FloatColor(1f, 1f, 1f, 1f));
        stops4.Add(0.85f, new FloatColor(0.5f, 1f, 1f, 0.75f));
        stops4.Add(0.75f, new FloatColor(0f, 0f, 0f, 0f));
        tile4.PaintRadialGradientSorted(stops4);
        tile4.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 4U, tile4.Bitmap, column, row);
        column += 64U;
        GradientPainter tile5 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        // The blend mode is set before either pass, so both radial gradients are combined
        // additively with what is already in the bitmap.
        tile5.BlendOperation = BlendMode.Additive;
        tile5.PaintRadialGradient(new FloatColor(0.2f, 0.6f, 1f, 0.15f), new FloatColor(0.1f, 0.5f, 1f, 0f), 1f);
        tile5.PaintRadialGradient(new FloatColor(0.8f, 0.9f, 1f, 0.3f), new FloatColor(0.1f, 0.7f, 1f, 0f), 0.45f);
        tile5.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 5U, tile5.Bitmap, column, row);
        column += 64U;
        // The base is painted as a linear tile with the same colour at both ends. A
        // GradientPainter built on tile6's bitmap then adds two soft additive glows. The atlas
        // copy is made only after all passes are done.
        ToneMapper tile6 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile6.PaintLinearTile(new RgbColor(0.1f, 0.7f, 1f), new RgbColor(0.1f, 0.7f, 1f));
        GradientPainter tile6Glow = new GradientPainter(tile6.Bitmap);
        tile6Glow.BlendOperation = BlendMode.Additive;
        tile6Glow.PaintRadialGradient(new FloatColor(0.2f, 0.6f, 1f, 0.05f), new FloatColor(0.1f, 0.5f, 1f, 0f), 1f);
        tile6Glow.PaintRadialGradient(new FloatColor(0.8f, 0.9f, 1f, 0.15f), new FloatColor(0.1f, 0.7f, 1f, 0f), 0.45f);
        tile6.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 6U, tile6.Bitmap, column, row);
        column += 64U;
        ToneMapper tile7 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        // The stripe alphas and a wider range of 0.35 are set before PaintLinearTile, which then
        // paints the tile red.
        tile7.stripeStartAlpha = 0.8f;
        tile7.stripeEndAlpha = 0.1f;
        tile7.stripeRange = 0.35f;
        tile7.PaintLinearTile(new RgbColor(255, 0, 0), new RgbColor(255, 0, 0));
        GradientPainter tile7Fade = new GradientPainter(tile7.Bitmap);
        // Integer division drops any remainder when working out how many rows to fade. A padded
        // height of 64, for example, would give 21 rows faded at the top and 21 at the bottom.
        tile7Fade.FadeTopRows(tile7Fade.Bitmap.PaddedHeight / 3U);
        tile7Fade.FadeBottomRows(tile7Fade.Bitmap.PaddedHeight / 3U);
        tile7.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 7U, tile7.Bitmap, column, row);
        column += 64U;
        GradientPainter tile8 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        // Five stops shape a red ring: transparent at 0.45 and again at 1, with the red stops in
        // between. SortedList puts them in ascending order before painting.
        SortedList<float, FloatColor> stops8 = new SortedList<float, FloatColor>();
        stops8.Add(1f, new FloatColor(0f, 0f, 0f, 0f));
        stops8.Add(0.95f, new FloatColor(1f, 0.25f, 0.25f, 1f));
        stops8.Add(0.85f, new FloatColor(1f, 0.15f, 0.15f, 1f));
        stops8.Add(0.65f, new FloatColor(1f, 0.1f, 0.1f, 0.75f));
        stops8.Add(0.45f, new FloatColor(0f, 0f, 0f, 0f));
        tile8.PaintRadialGradientSorted(stops8);
        tile8.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 8U, tile8.Bitmap, column, row);
        column += 64U;
        GradientPainter tile9 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        // Same five-stop shape as the previous tile, but white fading to grey, with its
        // transparent inner edge at 0.35.
        SortedList<float, FloatColor> stops9 = new SortedList<float, FloatColor>();
        stops9.Add(1f, new FloatColor(0f, 0f, 0f, 0f));
        stops9.Add(0.95f, new FloatColor(1f, 1f, 1f, 1f));
        stops9.Add(0.85f, new FloatColor(0.5f, 0.5f, 0.55f, 0.9f));
        stops9.Add(0.55f, new FloatColor(0.25f, 0.25f, 0.25f, 0.8f));
        stops9.Add(0.35f, new FloatColor(0f, 0f, 0f, 0f));
        tile9.PaintRadialGradientSorted(stops9);
        tile9.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 9U, tile9.Bitmap, column, row);
        column += 64U;
        ToneMapper tile10 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        // Only the radial start alpha is changed from its default before this orange radial tile
        // is painted.
        tile10.radialStartAlpha = 0.25f;
        tile10.PaintRadialTile(new RgbColor(255, 64, 32), new RgbColor(255, 32, 0));
        tile10.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 10U, tile10.Bitmap, column, row);
        column += 64U;
        ToneMapper tile11 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile11.radialStartAlpha = 0.1f;
        tile11.PaintRadialTile(new RgbColor(192, 192, 192), new RgbColor(192, 192, 192));
        tile11.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 11U, tile11.Bitmap, column, row);
        // The atlas is registered under the sheet id only after all twelve tiles have been copied
        // in, so it holds every tile when the store receives it.
        store.AddAtlas(sheetId, atlas, 1U, 1U, false, false);
    }

    /// <summary>
    /// Fills a 512 by 256 atlas with 62-pixel tiles on a 64-pixel grid. Rows start at 1, 65 and
    /// 129, and column resets to 1 for each new row. The first two rows hold eight tiles each,
    /// ending at column 449. Tile 0 is copied but not scheduled, and tiles 1 to 20 are each
    /// scheduled once.
    /// </summary>
    private static void GenerateSecondarySheet(uint sheetId, IEngineBase store)
    {
        PixelBuffer atlas = new PixelBuffer(512U, 256U, 31f, 31f, false);
        atlas.Width = 62U;
        atlas.Height = 62U;
        uint column = 1U;
        uint row = 1U;
        ToneMapper tile0 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        // The first tile is only copied into the atlas; no Schedule call follows it.
        tile0.PaintRadialTile(new RgbColor(64, 255, 64), new RgbColor(0, 255, 0));
        tile0.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        column += 64U;
        ToneMapper tile1 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile1.PaintLinearTile(new RgbColor(64, 255, 64), new RgbColor(0, 255, 0));
        tile1.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 1U, tile1.Bitmap, column, row);
        column += 64U;
        ToneMapper tile2 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile2.spotRange = 0.35f;
        tile2.spotEndAlpha = 0f;
        tile2.radialStartAlpha = 0.25f;
        tile2.PaintRadialTile(new RgbColor(255, 64, 32), new RgbColor(192, 128, 64));
        tile2.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 2U, tile2.Bitmap, column, row);
        column += 64U;
        ToneMapper tile3 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile3.stripeRange = 0.025f;
        // Setting fadedRowsRatio to 0 here goes with the explicit top and bottom fades below.
        // Those fade PaddedHeight / 16 rows, for example 4 rows for a padded height of 64.
        tile3.fadedRowsRatio = 0f;
        tile3.PaintLinearTile(new RgbColor(255, 64, 32), new RgbColor(255, 32, 0));
        GradientPainter tile3Fade = new GradientPainter(tile3.Bitmap);
        tile3Fade.FadeTopRows(tile3Fade.Bitmap.PaddedHeight / 16U);
        tile3Fade.FadeBottomRows(tile3Fade.Bitmap.PaddedHeight / 16U);
        tile3.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 3U, tile3.Bitmap, column, row);
        column += 64U;
        ToneMapper tile4 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile4.spotRange = 0.35f;
        tile4.spotEndAlpha = 0f;
        tile4.radialStartAlpha = 0.25f;
        tile4.PaintRadialTile(new RgbColor(224, 255, 255), new RgbColor(128, 192, 128));
        tile4.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 4U, tile4.Bitmap, column, row);
        column += 64U;
        ToneMapper tile5 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile5.stripeRange = 0.15f;
        tile5.fadedRowsRatio = 0f;
        tile5.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(96, 128, 128));
        GradientPainter tile5Fade = new GradientPainter(tile5.Bitmap);
        tile5Fade.FadeTopRows(tile5Fade.Bitmap.PaddedHeight / 16U);
        tile5Fade.FadeBottomRows(tile5Fade.Bitmap.PaddedHeight / 16U);
        tile5.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 5U, tile5.Bitmap, column, row);
        column += 64U;
        ToneMapper tile6 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile6.PaintRadialTile(new RgbColor(255, 255, 255), new RgbColor(255, 255, 255));
        tile6.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 6U, tile6.Bitmap, column, row);
        column += 64U;
        ToneMapper tile7 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile7.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(255, 255, 255));
        tile7.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 7U, tile7.Bitmap, column, row);
        // Moving down 64 pixels and resetting column to 1 starts the second row of tiles at y =
        // 65.
        row += 64U;
        column = 1U;
        ToneMapper tile8 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile8.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(255, 255, 255));
        GradientPainter tile8Fade = new GradientPainter(tile8.Bitmap);
        tile8Fade.FadeTopRows(tile8Fade.Bitmap.PaddedHeight / 8U);
        tile8Fade.FadeBottomRows(tile8Fade.Bitmap.PaddedHeight / 8U);
        tile8.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 8U, tile8.Bitmap, column, row);
        column += 64U;
        ToneMapper tile9 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile9.stripeRange = 0.0625f;
        // A four-colour blend with a 0.05 parameter is used here instead of a two-colour tile.
        // Only the bottom rows are faded afterwards.
        tile9.PaintBlendedTile(new RgbColor(255, 255, 255), new RgbColor(224, 224, 224), new RgbColor(192, 192, 192), new RgbColor(192, 192, 192), 0.05f);
        GradientPainter tile9Fade = new GradientPainter(tile9.Bitmap);
        tile9Fade.FadeBottomRows(tile9Fade.Bitmap.PaddedHeight / 16U);
        tile9.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 9U, tile9.Bitmap, column, row);
        column += 64U;
        ToneMapper tile10 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile10.PaintRadialTile(new RgbColor(255, 255, 0), new RgbColor(255, 255, 64));
        tile10.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 10U, tile10.Bitmap, column, row);
        column += 64U;
        ToneMapper tile11 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile11.PaintLinearTile(new RgbColor(255, 255, 64), new RgbColor(255, 255, 128));
        tile11.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 11U, tile11.Bitmap, column, row);
        column += 64U;
        ToneMapper tile12 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile12.PaintRadialTile(new RgbColor(255, 255, 128), new RgbColor(255, 255, 192));
        tile12.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 12U, tile12.Bitmap, column, row);
        column += 64U;
        ToneMapper tile13 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile13.PaintLinearTile(new RgbColor(255, 255, 128), new RgbColor(255, 255, 0));
        tile13.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 13U, tile13.Bitmap, column, row);
        column += 64U;
        ToneMapper tile14 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile14.PaintRadialTile(new RgbColor(255, 255, 255), new RgbColor(224, 224, 255));
        tile14.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 14U, tile14.Bitmap, column, row);
        column += 64U;
        ToneMapper tile15 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile15.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(192, 192, 255));
        tile15.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 15U, tile15.Bitmap, column, row);
        // The third row starts at y = 129 and holds five tiles.
        row += 64U;
        column = 1U;
        ToneMapper tile16 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile16.PaintRadialTile(new RgbColor(192, 128, 96), new RgbColor(192, 128, 64));
        tile16.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 16U, tile16.Bitmap, column, row);
        column += 64U;
        ToneMapper tile17 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile17.PaintLinearTile(new RgbColor(192, 128, 64), new RgbColor(192, 128, 32));
        tile17.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 17U, tile17.Bitmap, column, row);
        column += 64U;
        // Ids in this row are not in column order. Id 20 sits at column 129, id 19 at 193 and id
        // 18 at 257. The store is told each id's exact position, so lookups by id are not
        // affected.
        ToneMapper tile20 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile20.PaintRadialTile(new RgbColor(255, 0, 0), new RgbColor(224, 0, 0));
        tile20.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 20U, tile20.Bitmap, column, row);
        column += 64U;
        ToneMapper tile19 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile19.PaintLinearTile(new RgbColor(224, 0, 0), new RgbColor(192, 0, 0));
        tile19.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 19U, tile19.Bitmap, column, row);
        column += 64U;
        ToneMapper tile18 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile18.radialStartAlpha = 0.1f;
        tile18.PaintRadialTile(new RgbColor(96, 96, 96), new RgbColor(128, 128, 128));
        tile18.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 18U, tile18.Bitmap, column, row);
        // Registers the finished atlas, now holding all three rows, under the sheet id.
        store.AddAtlas(sheetId, atlas, 1U, 1U, false, false);
    }

    /// <summary>
    /// Builds a 512 by 128 atlas. Its first row holds tiles 0 to 7 at columns 1 through 449, and a
    /// second row at y = 65 holds tile 8. As in the other generators, tile 0 is copied but not
    /// scheduled.
    /// </summary>
    private static void GenerateAccentSheet(uint sheetId, IEngineBase store)
    {
        PixelBuffer atlas = new PixelBuffer(512U, 128U, 31f, 31f, false);
        atlas.Width = 62U;
        atlas.Height = 62U;
        uint column = 1U;
        uint row = 1U;
        ToneMapper tile0 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile0.PaintRadialTile(new RgbColor(128, 255, 255), new RgbColor(0, 255, 255));
        tile0.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        column += 64U;
        ToneMapper tile1 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile1.PaintLinearTile(new RgbColor(128, 255, 255), new RgbColor(0, 255, 255));
        tile1.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 1U, tile1.Bitmap, column, row);
        column += 64U;
        ToneMapper tile2 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile2.PaintRadialTile(new RgbColor(0, 255, 255), new RgbColor(0, 255, 255));
        tile2.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 2U, tile2.Bitmap, column, row);
        column += 64U;
        ToneMapper tile3 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile3.PaintLinearTile(new RgbColor(0, 255, 255), new RgbColor(0, 255, 255));
        tile3.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 3U, tile3.Bitmap, column, row);
        column += 64U;
        ToneMapper tile4 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile4.PaintRadialTile(new RgbColor(255, 255, 255), new RgbColor(255, 255, 255));
        tile4.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 4U, tile4.Bitmap, column, row);
        column += 64U;
        ToneMapper tile5 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile5.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(255, 255, 255));
        tile5.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 5U, tile5.Bitmap, column, row);
        column += 64U;
        ToneMapper tile6 = new ToneMapper(new PixelBuffer(62U, 62U, false));
        tile6.stripeRange = 0.3125f;
        tile6.PaintLinearTile(new RgbColor(255, 255, 255), new RgbColor(140, 150, 160));
        GradientPainter tile6Fade = new GradientPainter(tile6.Bitmap);
        tile6Fade.FadeTopRows(tile6Fade.Bitmap.PaddedHeight / 4U);
        tile6Fade.FadeBottomRows(tile6Fade.Bitmap.PaddedHeight / 4U);
        tile6.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 6U, tile6.Bitmap, column, row);
        column += 64U;
        // This tile is a plain buffer filled with opaque white, with no painter involved. Its
        // bitmap is copied and scheduled directly.
        PixelBuffer tile7 = new PixelBuffer(62U, 62U, false);
        tile7.Fill(new RgbaColor(255, 255, 255, 255));
        tile7.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 7U, tile7, column, row);
        row += 64U;
        column = 1U;
        GradientPainter tile8 = new GradientPainter(new PixelBuffer(62U, 62U, false));
        // Paints a horizontal blend from two colour pairs, each with a parameter of 1. Then 46 of
        // the 62 columns on the left are faded and 1 on the right, leaving the strongest colour
        // near the right edge.
        tile8.PaintHorizontalBlend(new FloatColor(0, 255, 255, 255), new FloatColor(128, 255, 255, 32), 1f, new FloatColor(64, 255, 255, 255), new FloatColor(192, 255, 255, 32), 1f);
        tile8.FadeLeftColumns(46U);
        tile8.FadeRightColumns(1U);
        tile8.Bitmap.CopyRegion(0U, 0U, 62U, 62U, atlas, column, row);
        store.Schedule(sheetId, 8U, tile8.Bitmap, column, row);
        // The atlas is handed to the store after tile 8, completing the last sheet queued by
        // RegisterTextureGenerators.
        store.AddAtlas(sheetId, atlas, 1U, 1U, false, false);
    }
}
