/*
 * Tests drawing inside a real launch of the program, and tests input bindings, the loading queue,
 * viewport hit tests, math helpers and rotated sprite corners outside it. Before any test runs, a
 * module initializer writes an empty assembly named after the app domain and loads it. Run gives
 * each launch a fresh scratch user folder and the assets folder beside the test binaries, then
 * starts the runner with a Probe as its first actor. On the probe's first Refresh the test body
 * runs once, any exception is kept, and the program shuts down. After Launch returns, Run asserts
 * that the body ran and did not fail. Load and LitSpan are used only inside such a body, where
 * OpenGL is ready.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using SimpleEngineDotNet;
using Xunit;

// OpenTK 2.0 names its X11 window after the entry assembly; the test runner's domain has none, and OpenTK then
// looks for an assembly whose file is named like the domain (and fails without one): an empty one is loaded
// when the tests load
internal static class EntryAssemblyStandIn
{
    /// <summary>
    /// Runs once when this module loads, before any test code in it.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Load()
    {
        string name = AppDomain.CurrentDomain.FriendlyName;
        string folder = Path.Combine(Path.GetTempPath(), "RetroRatRaceEntry-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // AssemblyBuilderAccess.Save lets the assembly be written to disk in the GUID folder; the
        // module and the file both take the domain's friendly name.
        AssemblyBuilder entry = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("RetroRatRace"), AssemblyBuilderAccess.Save, folder);
        entry.DefineDynamicModule(name, name);
        entry.Save(name);
        // LoadFile loads the written file from its full path into the current domain.
        Assembly.LoadFile(Path.Combine(folder, name));
    }
}

// The program is started with a probe as its first actor: inside the window's loop (OpenGL ready) the probe
// loads sheets through the loading queue, measures and draws them, reads the picture back and ends the program.
public class WindowTests
{
    private class Probe : Actor
    {
        private readonly Action script;
        public bool Done;
        public Exception Failure;

        public Probe(Action script)
        {
            this.script = script;
        }

        public override void Activate()
        {
        }

        public override void Refresh()
        {
            // Done makes the body run only on the first Refresh, even if the loop refreshes again
            // before shutdown takes effect.
            if (Done)
            {
                return;
            }
            Done = true;
            try
            {
                script();
            }
            catch (Exception e)
            {
                // Assertion failures inside the body are exceptions too. Catching them lets
                // Shutdown still run and end the window loop, and Run reports them afterwards.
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
    }

    private static void Run(Action script)
    {
        Application.FileSystem = new UserFolder(Path.Combine(Path.GetTempPath(), "RetroRatRaceWindowTests-" + Guid.NewGuid().ToString("N")));
        AssetLocator.Instance.SetRoot(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets"));
        Probe probe = new Probe(script);
        SessionRunner.Instance.Launch(new string[0], probe, new DefaultLayout(), new ConverterRegistry());
        Assert.Null(probe.Failure);
        // Done would still be false if the loop ended without ever refreshing the probe.
        Assert.True(probe.Done);
    }

    // queues a sheet file and lets the queue load it, as the loading screen does
    private static void Load(uint id, int file)
    {
        // The cast reaches the concrete queue methods (DropPending, AddSheet, LoadNext) that the
        // test calls.
        SettingsStore settings = (SettingsStore)SessionRunner.Instance.SettingsStore;
        // Clears anything still queued, so the loop below loads only this sheet.
        settings.DropPending();
        settings.AddSheet(id, StringTable.Get(file), false);
        // Each LoadNext loads one queued item, and the loop runs until the queue reports that
        // nothing is left.
        while (settings.IsLoading())
        {
            settings.LoadNext();
        }
    }

    // the columns of the picture (in screen units) that are not black along the given screen row band
    private static float[] LitSpan(float top, float bottom)
    {
        HitTestTarget screen = SessionRunner.Instance.ActiveWindow.ScreenRect;
        int[] view = new int[4];
        GL.GetInteger(GetPName.Viewport, view);
        // Pixels per screen unit. For example, a 480-pixel viewport over a screen 480 units high
        // gives a scale of 1.
        float scale = view[3] / screen.Height;
        // OpenGL counts rows from the bottom, so the band's bottom edge is turned into a row
        // measured up from the viewport's lower edge. For example, with a viewport at (0, 0, 800,
        // 480), screen Top -240 and scale 1, a band from -40 to 10 gives y0 = 480 - 250 = 230, and
        // 50 rows are read.
        int y0 = view[1] + view[3] - (int)((bottom - screen.Top) * scale);
        int rows = (int)((bottom - top) * scale);
        // Three bytes per pixel, matching the RGB and unsigned-byte format passed to ReadPixels.
        byte[] pixels = new byte[view[2] * rows * 3];
        GL.ReadPixels(view[0], y0, view[2], rows, PixelFormat.Rgb, PixelType.UnsignedByte, pixels);

        int first = int.MaxValue, last = -1;
        for (int i = 0; i < pixels.Length; i += 3)
        {
            // A pixel counts as lit when its three channels add up to more than 96. For example,
            // (30, 30, 30) sums to 90 and still counts as black.
            if (pixels[i] + pixels[i + 1] + pixels[i + 2] > 96)
            {
                // i / 3 is the pixel's index, and taking it modulo the row width gives its column.
                int column = (i / 3) % view[2];
                first = Math.Min(first, column);
                last = Math.Max(last, column);
            }
        }
        // Converts the columns back to screen units, using last + 1 so the span covers the whole
        // last column. It returns an empty array when nothing in the band is lit.
        return last < 0 ? new float[0] : new float[] { screen.Left + first / scale, screen.Left + (last + 1) / scale };
    }

    [Fact]
    public void ASheetFileIsLoadedThroughTheQueueMeasuredAndDrawn()
    {
        Run(() =>
        {
            Encoder window = SessionRunner.Instance.ActiveWindow;
            Load(0u, 18525);
            Assert.True(window.HasSheet(0u));
            Assert.Equal(1024f, window.MeasureWidth(0u, 0u));
            Assert.Equal(256f, window.MeasureHeight(0u, 0u));

            Load(2u, 18586);
            float width = window.MeasureWidth(2u, 'W');
            Assert.True(width > 20f);
            window.Clear(new RgbColor((byte)0, (byte)0, (byte)0));
            window.DrawTile(0u, 0u, 0f, 0f, 0f, 0.25f, TextStyle.Normal, new RgbaColor(1f, 1f, 1f, 1f));
            window.DrawTile(2u, 'W', 0f, 0f, TextStyle.Normal, new RgbaColor(1f, 1f, 1f, 1f));
            // The lit span must be no wider than the measured width of "W" and at most 8 units
            // narrower.
            float[] span = LitSpan(-40f, 10f);
            Assert.Equal(2, span.Length);
            Assert.InRange(span[1] - span[0], width - 8f, width);
        });
    }

    [Fact]
    public void TextIsMeasuredWithTheFontSheetAndDrawnToThatWidth()
    {
        Run(() =>
        {
            Encoder window = SessionRunner.Instance.ActiveWindow;
            Load(2u, 18586);
            StringBuilder hello = new StringBuilder("Hello Rat Race");
            float width = window.MeasureTextWidth(2u, 20f, hello);
            // Doubling the size doubles the width, to three decimal places.
            Assert.Equal(2f * width, window.MeasureTextWidth(2u, 40f, hello), 3);
            // "AV" measuring narrower than "A" and "V" apart shows that the pair is kerned closer
            // together.
            Assert.True(window.MeasureTextWidth(2u, 20f, new StringBuilder("AV")) < window.MeasureTextWidth(2u, 20f, new StringBuilder("A")) + window.MeasureTextWidth(2u, 20f, new StringBuilder("V")));
            // A newline doubles the measured height of the text.
            Assert.Equal(2f * window.MeasureTextHeight(2u, 20f, hello), window.MeasureTextHeight(2u, 20f, new StringBuilder("Hello\nRat Race")), 3);

            window.Clear(new RgbColor((byte)0, (byte)0, (byte)0));
            // Draws at size 40 in a box whose left edge is at -200. The span must start within 6
            // units of that edge and end near twice the width measured at size 20.
            window.DrawTextLayout(2u, 40f, -200f, -50f, 400f, 100f, hello, TextAlign.None, TextStyle.Normal, new RgbaColor(1f, 1f, 1f, 1f));
            float[] span = LitSpan(-50f, 50f);
            Assert.Equal(2, span.Length);
            Assert.InRange(span[0], -200f, -194f);
            Assert.InRange(span[1], -200f + 2f * width - 8f, -200f + 2f * width + 2f);
        });
    }

    [Fact]
    public void KeysResolveToControlsAndControlsToTheirNames()
    {
        InputBindings bindings = new InputBindings();
        Assert.Equal(FixedControl.Key_Space, bindings.FindControlByKey(Key.Space));
        Assert.Equal(FixedControl.MouseButton2, bindings.FindControlByMouseButton(MouseButton.Right));
        Assert.Equal(FixedControl.None, bindings.FindControlByKey(Key.LWin));

        Encoder window = Application.CreateWindow();
        Assert.Equal("A", window.GetControlName(FixedControl.Key_A));
        // A control value outside the known set is named "Unknown".
        Assert.Equal("Unknown", window.GetControlName((FixedControl)1000));
        Assert.True(window.IsReservedControl(FixedControl.Reserved_Joystick1_Back));
        Assert.False(window.IsReservedControl(FixedControl.Joystick1_A));
        Assert.False(window.IsControlDown(FixedControl.Key_A));
    }

    [Fact]
    public void TheQueueCountsWhatIsRegisteredAndLoadedAndDropsWhatIsStopped()
    {
        SettingsStore settings = new SettingsStore();
        int made = 0;
        settings.AddSheet(5u, (id, engine) => made++);
        settings.AddSheet(6u, (id, engine) => made++);
        settings.AddSheet(7u, (id, engine) => made++);
        Assert.True(settings.IsLoading());
        settings.LoadNext();
        Assert.Equal(1, made);
        // QueuedCount counts all three registered sheets, while LoadedCount counts only the one
        // LoadNext ran.
        Assert.Equal(3u, settings.QueuedCount);
        Assert.Equal(1u, settings.LoadedCount);

        // DropPending removes the two sheets not yet loaded, which leaves a count of 1. A later
        // LoadNext then calls no factory.
        settings.DropPending();
        Assert.False(settings.IsLoading());
        Assert.Equal(1u, settings.QueuedCount);
        settings.LoadNext();
        Assert.Equal(1, made);
    }

    [Fact]
    public void TheViewportIsCentredAndHitTestsRectanglesAndCircles()
    {
        Scheduler viewport = new Scheduler(() => { });
        viewport.Resize(800f, 480f, 0f);
        // The view is 800 by 480 with its top-left corner at (-400, -240), which gives right 400,
        // bottom 240 and centre x 0.
        viewport.MoveTo(-400f, -240f, 0f);
        Assert.Equal(400f, viewport.Right);
        Assert.Equal(240f, viewport.Bottom);
        Assert.Equal(0f, viewport.CenterX);
        Assert.True(viewport.IntersectsRect(390f, 230f, 50f, 50f));
        // A rectangle starting at x 401 lies past the right edge at 400 and misses. The next one
        // starts at 405 but hits, because the extra margin of 6 reaches to 406.
        Assert.False(viewport.IntersectsRect(401f, 0f, 10f, 10f));
        Assert.True(viewport.IntersectsRect(405f, 0f, 10f, 10f, 6f));
        // A circle at x -410 with radius 11 reaches -399, just inside the left edge at -400.
        Assert.True(viewport.IntersectsCircle(-410f, 0f, 11f));
        Assert.False(viewport.IntersectsBox(-500f, 300f, 500f, 260f, 10f));
    }

    [Fact]
    public void ValuesApproachTheirLimitAndACircleIsBoxed()
    {
        // The value moves one step of 1 toward the limit: 0 becomes -1, -2.5 stops at -3 instead
        // of going on to -3.5, and 2.5 stops at 3.
        Assert.Equal(-1f, MathUtil.Approach(0f, 1f, -3f));
        Assert.Equal(-3f, MathUtil.Approach(-2.5f, 1f, -3f));
        Assert.Equal(3f, MathUtil.Approach(2.5f, 1f, 3f));

        Vec2 pos, size;
        // A circle at (10, 20) with radius 5 is boxed from (5, 15) with a size of 10 by 10.
        Geometry2.Inflate(new Vec2(10f, 20f), 5f, out pos, out size);
        Assert.Equal(5f, pos.X);
        Assert.Equal(15f, pos.Y);
        Assert.Equal(10f, size.X);
        Assert.Equal(10f, size.Y);
    }

    [Fact]
    public void AnImageDrawnAtAnAngleIsTurnedAboutItsOrigin()
    {
        SpriteBatch batch = new SpriteBatch("", 4u);
        batch.DrawRotated(0u, 0f, 0f, 0f, 1f);
        batch.DrawRotated(0u, 0f, 0f, 90f, 1f);
        batch.DrawRotated(0u, 0f, 0f, 180f, 2f, 1f);
        // Each quad takes 8 floats, an x and a y for each of its four corners, so the three draws
        // start at indices 0, 8 and 16.
        float[] corners = batch.Positions;
        // At 0 degrees the first two corners are (-5, -5) and (5, -5), a 10-unit image centred on
        // its origin.
        Assert.Equal(new float[] { -5f, -5f, 5f, -5f }, new float[] { corners[0], corners[1], corners[2], corners[3] });
        // At 90 degrees the first corner moves to (5, -5) and the second to (5, 5): a quarter turn
        // about the origin.
        Assert.Equal(5f, corners[8], 3);
        Assert.Equal(-5f, corners[9], 3);
        Assert.Equal(5f, corners[10], 3);
        Assert.Equal(5f, corners[11], 3);
        // At 180 degrees the first corner is (5, 5), opposite to where it sits unturned.
        Assert.Equal(5f, corners[16], 3);
        Assert.Equal(5f, corners[17], 3);
    }
}
