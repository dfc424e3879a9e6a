using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using SimpleEngineDotNet;

// the desktop window: an OpenTK GameWindow drawn with OpenGL, its keyboard, mouse and game pad, and the
// display modes of the video menu. The screen is ScreenHeight units high, as wide as the window's
// aspect, centred on (0, 0), and drawn on the window's middle ScreenScale part.
internal class GameWindowEncoder : Encoder, Theme
{
	private const float ScreenHeight = 480.0f;

	/// <summary>
	/// Integer division gives 16 ms, so a frame that finishes early sleeps up to 16 ms.
	/// </summary>
	private const int FrameMilliseconds = 1000 / 60;

	private GameWindow window;

	private InputBindings bindings = new InputBindings();

	private HashSet<Key> keysDown = new HashSet<Key>();

	private HashSet<MouseButton> buttonsDown = new HashSet<MouseButton>();

	// the picture rectangle in window pixels
	private float pictureLeft, pictureTop, pictureWidth = 1.0f, pictureHeight = 1.0f;

	private float mouseX, mouseY;

	private int screenScale = 100;

	private bool paused;

	private bool quit;

	private ResolutionChoice pendingMode;

	// -Fullscreen: full screen; -NoVSync: no vertical sync; -Markers: draw the pointer markers
	internal override void Configure(string name, bool fullScreen, bool noVerticalSync, bool drawMarkers)
	{
		window = new GameWindow(1280, 720, GraphicsMode.Default, name);
		// The flag reads the opposite way to the property: true turns sync off.
		window.VSync = noVerticalSync ? VSyncMode.Off : VSyncMode.On;
		window.CursorVisible = false;
		window.Resize += (sender, e) => Update();
		window.Closing += (sender, e) => quit = true;
		window.FocusedChanged += (sender, e) => OnFocus();
		window.KeyDown += OnKeyDown;
		window.KeyUp += OnKeyUp;
		window.KeyPress += (sender, e) => Deliver(actor => actor.OnCharTyped(e.KeyChar));
		window.MouseDown += OnMouseDown;
		window.MouseUp += OnMouseUp;
		window.MouseMove += (sender, e) => OnMouseMove(e.X, e.Y);
		window.Visible = true;
		if(fullScreen == true)
		{window.WindowState = WindowState.Fullscreen;}

		// Drawing is 2D in call order, so depth testing is off and blending is always on.
		GL.Disable(EnableCap.DepthTest);
		GL.Enable(EnableCap.Blend);
		// The picture and screen rectangles have to be laid out before the first frame is drawn.
		Update();

		Stopwatch clock = new Stopwatch();
		try
		{
			while(quit == false && window.Exists)
			{
				clock.Restart();
				window.ProcessEvents();
				// Checked again after the events, because closing the window during ProcessEvents
				// would otherwise still draw a frame to it.
				if(quit == true || window.Exists == false)
				{break;}

				RunFrame(drawMarkers);
				window.SwapBuffers();

				int rest = FrameMilliseconds - (int)clock.ElapsedMilliseconds;
				if(rest > 0)
				{Thread.Sleep(rest);}
			}

			// Reached only when the loop ends normally; an exception skips straight to the
			// cleanup.
			SessionRunner.Instance.Compositor.Deactivate();
		}
		finally
		{
			// the textures, the window and OpenTK's input thread go with the loop, also after an error
			Dispose();
			window.Dispose();
			Toolkit.Init().Dispose();
		}
	}

	// one frame: input, the actors, the loading queue, sound and the cursor
	private void RunFrame(bool markers)
	{
		Profiler.Instance.BeginFrame(1.0f);
		Tick();

		if(paused == false)
		{
			Deliver(actor => SessionRunner.Instance.PollButtons(actor));
			SessionRunner.Instance.Compositor.Update();
		}

		// The scissor is turned off first, so the clear covers the whole picture and not the last
		// clip rectangle.
		GL.Disable(EnableCap.ScissorTest);
		Clear(new RgbColor(0, 0, 0));
		SessionRunner.Instance.Compositor.Render(this);
		if(markers == true)
		{DrawMarkers(ScreenRect.Height / 20.0f, new RgbaColor(0, 255, 255, 192), 2);}

		((SettingsStore)SessionRunner.Instance.SettingsStore).LoadNext();
		SessionRunner.Instance.UpdateSound();
		// The clip is reset before the pointer is drawn, so the cursor is never cut off by an
		// actor's clip rectangle.
		ResetClip();
		DrawPointer();
		Profiler.Instance.EndFrame();
	}

	private void Deliver(Action<Actor> send)
	{
		Actor actor = SessionRunner.Instance.Compositor.Current;
		// With no current actor the input is dropped.
		if(actor != null)
		{send(actor);}
	}

	// a bound key or button goes to the current actor as a press or a release
	private void Deliver(FixedControl control, bool pressed)
	{
		if(control == FixedControl.None)
		{return;}

		if(pressed == true)
		{Deliver(actor => actor.OnControlPressed(control));}
		else
		{Deliver(actor => actor.OnControlReleased(control));}
	}

	private void OnFocus()
	{
		// Keys and buttons released while the window lacked focus never send key up, so everything
		// held is forgotten on any focus change.
		keysDown.Clear();
		buttonsDown.Clear();
		ReleasePrimaryLanes();
		if(window.Focused == true)
		{SessionRunner.Instance.ResetButtons();}
	}

	private void OnKeyDown(object sender, KeyboardKeyEventArgs e)
	{
		keysDown.Add(e.Key);
		Deliver(bindings.FindControlByKey(e.Key), true);
	}

	private void OnKeyUp(object sender, KeyboardKeyEventArgs e)
	{
		keysDown.Remove(e.Key);
		Deliver(bindings.FindControlByKey(e.Key), false);
	}

	private void OnMouseDown(object sender, MouseButtonEventArgs e)
	{
		// The position is updated first so the track starts and ends exactly where the button
		// changed.
		OnMouseMove(e.X, e.Y);
		buttonsDown.Add(e.Button);
		BeginPrimaryTrack(Lane(e.Button), NormalizedX, NormalizedY);
		Deliver(bindings.FindControlByMouseButton(e.Button), true);
	}

	private void OnMouseUp(object sender, MouseButtonEventArgs e)
	{
		OnMouseMove(e.X, e.Y);
		buttonsDown.Remove(e.Button);
		EndPrimaryTrack(Lane(e.Button), NormalizedX, NormalizedY);
		Deliver(bindings.FindControlByMouseButton(e.Button), false);
	}

	// the left button draws on lane 0, the right one on lane 1
	private static uint Lane(MouseButton button)
	{
		// Any other button gets lane uint.MaxValue.
		return button == MouseButton.Left ? 0u : button == MouseButton.Right ? 1u : uint.MaxValue;
	}

	private void OnMouseMove(int x, int y)
	{
		mouseX = x;
		mouseY = y;
		MovePrimaryTracks(NormalizedX, NormalizedY);
	}

	// the picture of the screen scale, centred in the window, and the screen in units
	internal override void OnViewportChanged()
	{
		// OpenGL counts y from the bottom. At 720 high with a 360-high picture 180 from the top,
		// the viewport starts 720 - 540 = 180 up.
		GL.Viewport((int)pictureLeft, window.ClientSize.Height - (int)(pictureTop + pictureHeight), (int)pictureWidth, (int)pictureHeight);
		GL.MatrixMode(MatrixMode.Projection);
		GL.LoadIdentity();
		// Bottom and top are passed swapped, so screen y grows downward like window y.
		GL.Ortho(ScreenRect.Left, ScreenRect.Right, ScreenRect.Bottom, ScreenRect.Top, -1.0, 1.0);
		GL.MatrixMode(MatrixMode.Modelview);
		GL.LoadIdentity();
	}

	internal override bool IsOpen
	{
		get
		{return window != null && window.Exists;}
	}

	// quits at the end of the frame
	internal override void Quit()
	{
		quit = true;
	}

	// the OpenGL driver's names
	internal override NamePair[] NamePairs
	{
		get
		{
			return new NamePair[]
			{
				new NamePair(StringName.Vendor.ToString(), GL.GetString(StringName.Vendor)),
				new NamePair(StringName.Renderer.ToString(), GL.GetString(StringName.Renderer)),
				new NamePair(StringName.Version.ToString(), GL.GetString(StringName.Version)),
			};
		}
	}

	protected override void ApplyColor(RgbaColor color)
	{
		GL.Color4(color.Red, color.Green, color.Blue, color.Alpha);
	}

	// alpha over
	protected override void ApplyNormalStyle()
	{
		GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
	}

	// additive
	protected override void ApplyAdditiveStyle()
	{
		GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
	}

	// multiplies
	protected override void ApplyMultiplyStyle()
	{
		// Multiplies the source by the destination colour and lets the source alpha darken what
		// lies beneath.
		GL.BlendFunc(BlendingFactorSrc.DstColor, BlendingFactorDest.OneMinusSrcAlpha);
	}

	protected override float NormalizedX
	{
		// 0 at the picture's left edge and 1 at its right; outside the picture it goes below 0 or
		// above 1.
		get
		{return (mouseX - pictureLeft) / pictureWidth;}
	}

	protected override float NormalizedY
	{
		get
		{return (mouseY - pictureTop) / pictureHeight;}
	}

	// closes the window now
	public override void Exit()
	{
		window.Close();
	}

	// a paused window draws but neither updates the actors nor gives them input
	public override void SetPaused(bool enabled)
	{
		paused = enabled;
	}

	public override Theme DisplayModes
	{
		get
		{return this;}
	}

	// the share of the window the picture takes: 0 = half, 100 = all of it
	public override int ScreenScale
	{
		get
		{return screenScale;}

		set
		{
			screenScale = value;
			Update();
		}
	}

	// lays the picture and the screen out for the window's size
	public override void Update()
	{
		// Scale 50 gives share 0.75: a 1280 x 720 window shows a 960 x 540 picture at (160, 90),
		// and the screen is 853.3 x 480 units, from -426.7 to 426.7 across.
		float share = 0.5f + 0.5f * screenScale / 100.0f;
		// At least one pixel each way, so a minimized window never gives a zero width or height to
		// divide by.
		pictureWidth = Math.Max(1.0f, window.ClientSize.Width * share);
		pictureHeight = Math.Max(1.0f, window.ClientSize.Height * share);
		pictureLeft = (window.ClientSize.Width - pictureWidth) / 2.0f;
		pictureTop = (window.ClientSize.Height - pictureHeight) / 2.0f;

		float width = ScreenHeight * pictureWidth / pictureHeight;
		viewport.Resize(width, ScreenHeight, 0.0f);
		viewport.MoveTo(-width / 2.0f, -ScreenHeight / 2.0f, 0.0f);
	}

	// the keyboard types straight into the field: the platform has no text editor to show
	public override void BeginTextInput(bool sendOnBlur)
	{
		SessionRunner.Instance.ActiveConsole.OpenTextEditor();
	}

	public override void ReleaseFocus()
	{
	}

	public override void SetFocusLocked(bool locked)
	{
	}

	public override void ToggleFullscreen()
	{
		window.WindowState = window.WindowState == WindowState.Fullscreen ? WindowState.Normal : WindowState.Fullscreen;
	}

	// clears the screen
	public override void Clear(RgbColor color)
	{
		GL.ClearColor(color.RedF, color.GreenF, color.BlueF, 1.0f);
		GL.Clear(ClearBufferMask.ColorBufferBit);
	}

	public override void SetClipRect(float x, float y, float width, float height)
	{
		// Units become pixels at pictureHeight / ScreenRect.Height; the bottom edge is found
		// top-down in window pixels, then flipped for OpenGL.
		float scale = pictureHeight / ScreenRect.Height;
		float left = pictureLeft + (x - ScreenRect.Left) * scale;
		float bottom = pictureTop + (y + height - ScreenRect.Top) * scale;
		GL.Enable(EnableCap.ScissorTest);
		GL.Scissor((int)left, window.ClientSize.Height - (int)bottom, (int)(width * scale), (int)(height * scale));
	}

	public override void ResetClip()
	{
		GL.Disable(EnableCap.ScissorTest);
	}

	public override void DrawQuad(float x, float y, float width, float height, TextStyle style, RgbaColor color)
	{
		DrawGradientQuad(x, y, width, height, style, color, color, color, color);
	}

	public override void DrawGradientQuad(float x, float y, float width, float height, TextStyle style, RgbaColor firstColor, RgbaColor secondColor, RgbaColor thirdColor, RgbaColor fourthColor)
	{
		ApplyStyle(style);
		GL.Begin(PrimitiveType.Quads);
		ApplyColor(firstColor);
		GL.Vertex2(x, y);
		ApplyColor(secondColor);
		GL.Vertex2(x + width, y);
		ApplyColor(thirdColor);
		GL.Vertex2(x + width, y + height);
		ApplyColor(fourthColor);
		GL.Vertex2(x, y + height);
		GL.End();
	}

	public override void DrawSolidQuad(float x, float y, float width, float height, RgbColor color, float alpha)
	{
		DrawQuad(x, y, width, height, TextStyle.Normal, new RgbaColor(color, alpha));
	}

	public override void DrawLine(float x1, float y1, float x2, float y2, float thickness, TextStyle style, RgbaColor color)
	{
		float length = MathUtil.Magnitude(x2 - x1, y2 - y1);
		// A zero-length line has no direction to widen, so nothing is drawn.
		if(length == 0.0f)
		{return;}

		// The unit normal is scaled to half the thickness, so the quad reaches that far on each
		// side of the line.
		float nx = -(y2 - y1) / length * thickness / 2.0f;
		float ny = (x2 - x1) / length * thickness / 2.0f;
		ApplyStyle(style);
		ApplyColor(color);
		GL.Begin(PrimitiveType.Quads);
		GL.Vertex2(x1 + nx, y1 + ny);
		GL.Vertex2(x1 - nx, y1 - ny);
		GL.Vertex2(x2 - nx, y2 - ny);
		GL.Vertex2(x2 + nx, y2 + ny);
		GL.End();
	}

	public override string GetControlName(FixedControl control)
	{
		return bindings.GetName(control);
	}

	public override bool IsControlDown(FixedControl control)
	{
		return GetControlValue(control) > 0.0f;
	}

	// keys and buttons give 0 or 1, the pad's sticks and triggers their travel past the dead zone
	public override float GetControlValue(FixedControl control)
	{
		// A key binding wins over a mouse binding, and a mouse binding over an analogue reader; an
		// unbound control reads 0.
		Key? key = bindings.GetKey(control);
		if(key.HasValue == true)
		{return keysDown.Contains(key.Value) ? 1.0f : 0.0f;}

		MouseButton? button = bindings.GetMouseButton(control);
		if(button.HasValue == true)
		{return buttonsDown.Contains(button.Value) ? 1.0f : 0.0f;}

		InputBinding.ValueSource reader = bindings.GetValueReader(control);
		if(reader == null)
		{return 0.0f;}

		return NormalizeDeadzone(reader());
	}

	// reserved controls act when they are let go
	public override bool IsReservedControl(FixedControl control)
	{
		return bindings.IsReserved(control);
	}

	public override bool HasGamepad
	{
		get
		{return GamePad.GetState(0).IsConnected;}
	}

	// the display mode in use
	public ResolutionChoice CurrentMode
	{
		get
		{return new ResolutionChoice(DisplayDevice.Default.Width, DisplayDevice.Default.Height, DisplayDevice.Default.BitsPerPixel);}
	}

	// the display mode chosen but not yet applied
	public ResolutionChoice PendingMode
	{
		get
		{return pendingMode;}
	}

	// the display's modes of a colour depth: Red 16, Green 24, Blue 32 bits
	public List<ResolutionChoice> GetModes(QualityLevel depth)
	{
		// Depth 0, 1 and 2 give 16, 24 and 32 bits.
		int bits = 16 + 8 * (int)depth;
		return DisplayDevice.Default.AvailableResolutions
			.Where(mode => mode.BitsPerPixel == bits)
			.Select(mode => new ResolutionChoice(mode.Width, mode.Height, mode.BitsPerPixel))
			.GroupBy(mode => mode.ToString()).Select(group => group.First())
			.OrderBy(mode => mode.Width).ThenBy(mode => mode.Height)
			.ToList();
	}

	public void ChooseMode(ResolutionChoice choice)
	{
		pendingMode = choice;
	}

	// switches the display to the chosen mode
	public void ApplyMode()
	{
		// With nothing chosen, the display is left as it is.
		if(pendingMode == null)
		{return;}

		DisplayDevice.Default.ChangeResolution(pendingMode.Width, pendingMode.Height, pendingMode.BitsPerPixel, 0.0f);
		Update();
	}

	// goes back to the display's own mode
	public void RestoreMode()
	{
		pendingMode = null;
		DisplayDevice.Default.RestoreResolution();
		Update();
	}

	public VideoModeVerticalSync VerticalSync
	{
		get
		{return window.VSync == VSyncMode.Off ? VideoModeVerticalSync.Off : VideoModeVerticalSync.On;}

		set
		{window.VSync = value == VideoModeVerticalSync.Off ? VSyncMode.Off : VSyncMode.On;}
	}

	public bool SupportsModes
	{
		// A single mode leaves nothing to choose, so that counts as no support.
		get
		{return DisplayDevice.Default.AvailableResolutions.Count > 1;}
	}
}
