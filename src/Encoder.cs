/*
 * Shared core of the game window: drawing, text layout, sprite sheet loading and pointer input,
 * built on a few abstract hooks. Subclasses supply the graphics calls that set blend style and
 * colour, the raw pointer position and the window's life cycle. Each draw method here applies
 * style and colour through those hooks, then passes the geometry to the sheet store. Raw button
 * and touch events come in through the Begin, Move and End track methods. These keep a
 * StrokeTracker per lane and pass down and up events, converted from view fractions to screen
 * coordinates, to the session's Compositor. Tick advances the frame count and every tracker's
 * clock.
 */
using System;
using System.Text;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System.Collections.Generic;

internal abstract class Encoder : IEngineBase, ITimed, FrameSink, Renderer2, InputState
{
	/// <summary>
	/// Two button lanes and ten touch lanes; every input method ignores lane numbers outside these
	/// ranges.
	/// </summary>
	protected const uint ButtonLaneCount = 2;

	protected const uint TouchLaneCount = 10;

	/// <summary>
	/// The viewport rectangle, built with OnViewportChanged as its callback; it serves as
	/// ScreenRect, as the camera and as the draw bounds.
	/// </summary>
	protected Scheduler viewport;

	private long frameCount;

	private uint pointerSheet = 2000000;

	private float pointerScale = 1.0f;

	private TextStyle pointerStyle;

	private RgbaColor pointerColor = new RgbaColor(255, 255, 255, 255);

	private DrawHandler pointerDrawer;

	private uint pointerFrame;

	/// <summary>
	/// A batch shared by text and whole-sheet drawing; each use begins it, fills it and hands it to
	/// Accept before the next use.
	/// </summary>
	private SpriteBatch batch = new SpriteBatch(StringTable.Get(130), 40, false);

	/// <summary>
	/// Holds the loaded sheets and font metrics; Dispose passes on to it.
	/// </summary>
	private LayoutStore sheets;

	/// <summary>
	/// One tracker per lane, giving the start point, current point, elapsed time and active state
	/// of the press in progress.
	/// </summary>
	private StrokeTracker[] primaryTracks = new StrokeTracker[ButtonLaneCount];

	private StrokeTracker[] secondaryTracks = new StrokeTracker[TouchLaneCount];

	internal abstract void Configure(string name, bool fullScreen, bool noVerticalSync, bool drawMarkers);

	internal abstract void OnViewportChanged();

	internal abstract bool IsOpen
	{
		get;
	}

	internal abstract void Quit();

	internal abstract NamePair[] NamePairs
	{
		get;
	}

	protected abstract void ApplyColor(RgbaColor color);

	protected abstract void ApplyNormalStyle();

	protected abstract void ApplyAdditiveStyle();

	protected abstract void ApplyMultiplyStyle();

	protected abstract float NormalizedX
	{
		get;
	}

	protected abstract float NormalizedY
	{
		get;
	}

	public abstract void Exit();

	public abstract void SetPaused(bool enabled);

	public abstract Theme DisplayModes
	{
		get;
	}

	public abstract int ScreenScale
	{
		get;
		set;
	}

	public abstract void Update();

	public abstract void ReleaseFocus();

	public abstract void SetFocusLocked(bool locked);

	public abstract void BeginTextInput(bool sendOnBlur);

	public abstract void ToggleFullscreen();

	public abstract void Clear(RgbColor color);

	public abstract void SetClipRect(float x, float y, float width, float height);

	public abstract void ResetClip();

	public abstract void DrawQuad(float x, float y, float width, float height, TextStyle style, RgbaColor color);

	public abstract void DrawGradientQuad(float x, float y, float width, float height, TextStyle style, RgbaColor firstColor, RgbaColor secondColor, RgbaColor thirdColor, RgbaColor fourthColor);

	public abstract void DrawSolidQuad(float x, float y, float width, float height, RgbColor color, float alpha);

	public abstract void DrawLine(float x1, float y1, float x2, float y2, float thickness, TextStyle style, RgbaColor color);

	public abstract string GetControlName(SimpleEngineDotNet.FixedControl control);

	public abstract bool IsControlDown(SimpleEngineDotNet.FixedControl control);

	public abstract float GetControlValue(SimpleEngineDotNet.FixedControl control);

	public abstract bool IsReservedControl(SimpleEngineDotNet.FixedControl control);

	public abstract bool HasGamepad
	{
		get;
	}

	internal Encoder()
	{
		viewport = new Scheduler(OnViewportChanged);

		sheets = new LayoutStore(this);
		
		for(int primaryIndex = 0; primaryIndex < primaryTracks.Length; primaryIndex ++)
		{primaryTracks[primaryIndex] = default(StrokeTracker);}
		
		for(int secondaryIndex = 0; secondaryIndex < secondaryTracks.Length; secondaryIndex ++)
		{secondaryTracks[secondaryIndex] = default(StrokeTracker);}

		// The pointer is drawn by DefaultDraw until SetPointerDrawer replaces it.
		pointerDrawer = DefaultDraw;
	}

	protected void ApplyStyle(TextStyle style)
	{
		// Accent maps to the multiply blend; any value other than the three handled throws.
		switch(style)
		{
			case TextStyle.Normal:
			{
				ApplyNormalStyle();
				break;
			}

			case TextStyle.Additive:
			{
				ApplyAdditiveStyle();
				break;
			}

			case TextStyle.Accent:
			{
				ApplyMultiplyStyle();
				break;
			}

			default:
			{
				throw new EngineException(StringTable.Get(241));
			}
		}
	}

	public void Dispose()
	{sheets.Dispose();}
	
	public long FrameCount
	{
		get
		{return frameCount;}
	}

	public void DrawPointer()
	{
		float x = PointerX;
		float y = PointerY;

		pointerDrawer(this, x, y, pointerSheet, pointerFrame, pointerScale, pointerStyle, pointerColor);
	}

	protected void BeginPrimaryTrack(uint lane, float x, float y)
	{
		// Out-of-range lanes are dropped without an event.
		if(!IsPrimaryLane(lane) == true)
		{return;}
		
		primaryTracks[lane].Start(x, y, SessionRunner.Instance.ElapsedMilliseconds);
		
		// A press reports the same point as both current and start position, with zero elapsed
		// time.
		SessionRunner.Instance.Compositor.OnPrimaryDown(lane, new BoundingBox(true, ToScreenX(x), ToScreenY(y), 0L, ToScreenX(x), ToScreenY(y)));
	}

	protected void MovePrimaryTracks(float x, float y)
	{
		for(uint lane = 0; lane < ButtonLaneCount; lane ++)
		{primaryTracks[lane].Update(x, y, SessionRunner.Instance.ElapsedMilliseconds);}
	}

	public void Tick()
	{
		// FrameCount counts calls to Tick. Each tracker's time is moved up to the session clock,
		// so ElapsedTime keeps growing while a press is held.
		frameCount ++;

		long now = SessionRunner.Instance.ElapsedMilliseconds;
	
		for(uint primaryLane = 0; primaryLane < ButtonLaneCount; primaryLane ++)
		{primaryTracks[primaryLane].SetTime(now);}

		for(uint secondaryLane = 0; secondaryLane < TouchLaneCount; secondaryLane ++)
		{secondaryTracks[secondaryLane].SetTime(now);}
	}

	protected void EndPrimaryTrack(uint lane, float x, float y)
	{
		if(!IsPrimaryLane(lane) == true)
		{return;}

		primaryTracks[lane].SetTime(SessionRunner.Instance.ElapsedMilliseconds);
		// The release event carries the press's start point and duration, so it must be built
		// before Reset clears the tracker.
		SessionRunner.Instance.Compositor.OnPrimaryUp(lane, new BoundingBox(false, ToScreenX(x), ToScreenY(y), primaryTracks[lane].ElapsedTime, ToScreenX(primaryTracks[lane].FirstX), ToScreenY(primaryTracks[lane].FirstY)));

		primaryTracks[lane].Reset();
	}

	protected void ReleasePrimaryLanes()
	{
		// Clears both button lanes without sending release events to the Compositor.
		for(uint lane = 0; lane < ButtonLaneCount; lane ++)
		{primaryTracks[lane].Reset();}
	}

	protected void BeginSecondaryTrack(uint lane, float x, float y)
	{
		if(!IsSecondaryLane(lane) == true)
		{return;}

		secondaryTracks[lane].Start(x, y, SessionRunner.Instance.ElapsedMilliseconds);
		SessionRunner.Instance.Compositor.OnSecondaryDown(lane, new BoundingBox(true, ToScreenX(x), ToScreenY(y), 0L, ToScreenX(x), ToScreenY(y)));
	}

	protected void MoveSecondaryTrack(uint lane, float x, float y)
	{
		if(!IsSecondaryLane(lane) == true)
		{return;}

		// A move only updates the lane's tracker; no event is sent.
		secondaryTracks[lane].Update(x, y, SessionRunner.Instance.ElapsedMilliseconds);
	}

	protected void EndSecondaryTrack(uint lane, float x, float y)
	{
		if(!IsSecondaryLane(lane) == true)
		{return;}

		secondaryTracks[lane].SetTime(SessionRunner.Instance.ElapsedMilliseconds);
		SessionRunner.Instance.Compositor.OnSecondaryUp(lane, new BoundingBox(false, ToScreenX(x), ToScreenY(y), secondaryTracks[lane].ElapsedTime, ToScreenX(secondaryTracks[lane].FirstX), ToScreenY(secondaryTracks[lane].FirstY)));
		secondaryTracks[lane].Reset();
	}

	protected void ReleaseSecondary(uint lane)
	{
		if(!IsSecondaryLane(lane) == true)
		{return;}

		// Clears one touch lane without telling the Compositor.
		secondaryTracks[lane].Reset();
	}
	
	protected uint? FindFreeSecondary()
	{
		// Returns the lowest lane with no active touch, or null when all ten are in use.
		for(uint lane = 0; lane < TouchLaneCount; lane ++)
		{
			if(IsTouchDown(lane) == false)
			{return lane;}
		}

		return null;
	}

	public SpriteSheet GetSheet(uint id)
	{
		return sheets.GetSheet(id);
	}

	public void Unload(uint id)
	{
		// Loading and unloading sheets needs an open window; EnsureActive throws otherwise.
		EnsureActive();
		sheets.Unload(id);
	}

	public void AddFrame(uint id, uint frame, PixelBuffer buffer, bool repeat, bool nearest) 
	{
		using(TraceScope scope = new TraceScope(StringTable.Get(130), StringTable.Get(226), ""))
		{
			EnsureActive();
			// The buffer's own origin becomes the frame's origin.
			sheets.AddFrame(id, frame, buffer, buffer.OriginX, buffer.OriginY, repeat, nearest);
		}
	}

	public void AddAtlas(uint id, PixelBuffer buffer, uint column, uint row, bool repeat, bool nearest)
	{
		using (TraceScope scope = new TraceScope(StringTable.Get(130), StringTable.Get(221), ""))
		{
			EnsureActive();
			// An atlas always goes in as frame 0 of its sheet.
			sheets.AddAtlas(id, 0, buffer, column, row, buffer.OriginX, buffer.OriginY, repeat, nearest);
		}
	}

	public void Schedule(uint id, uint frame, PixelBuffer buffer, uint column, uint row)
	{
		using(TraceScope scope = new TraceScope(StringTable.Get(130), StringTable.Get(309), ""))
		{
			EnsureActive();
			sheets.Schedule(id, frame, buffer, column, row, buffer.OriginX, buffer.OriginY);
		}
	}

	public void SetMetrics(uint id, uint size, float lineSpacing, float baseline, List<KerningPair> kerning, uint glyphPadding)
	{
		using(TraceScope scope = new TraceScope(StringTable.Get(130), StringTable.Get(289), ""))
		{
			EnsureActive();
			sheets.SetMetrics(id, new FontMetrics(size, lineSpacing, baseline, kerning, glyphPadding));
		}
	}

	public bool HasSheet(uint id)
	{
		EnsureActive();
		return sheets.HasSheet(id);
	}

	public HitTestTarget ScreenRect
	{
		get
		{return viewport;}
	}

	HitTestTarget ITimed.Camera
	{
		get
		{return viewport;}
	}

	HitTestTarget Renderer2.Bounds
	{
		get
		{return viewport;}
	}

	public void ResetPointerDrawer()
	{
		pointerDrawer = DefaultDraw;
	}

	public void SetPointerDrawer(DrawHandler handler)
	{
		pointerDrawer = handler;
	}

	public void SetPointer(uint sheet, uint frame, float scale, TextStyle style, RgbaColor color)
	{
		pointerSheet = sheet;
		pointerFrame = frame;

		pointerScale = scale;
		pointerStyle = style;
		pointerColor = color;
	}

	private static void DefaultDraw(Renderer2 target, float x, float y, uint sheet, uint frame, float scale, TextStyle style, RgbaColor color)
	{
		// When the pointer's frame measures zero width, a line-drawn arrow is drawn instead, sized
		// from the window width. At 1280 wide it is 25.6 across and 38.4 tall, with lines about
		// 8.5 thick.
		if(SessionRunner.Instance.ActiveWindow.MeasureWidth(sheet, frame) == 0.0f)
		{
			float width = (SessionRunner.Instance.ActiveWindow.ScreenRect.Width * 1.0f) / 50.0f;
			float height = width*1.5f;
			float tipHeight = width*1.1f;
			float thickness = SessionRunner.Instance.ActiveWindow.ScreenRect.Width / 150.0f;

			// A new Random on each call gives the fallback arrow a new colour every time it is
			// drawn.
			System.Random random = new System.Random();
			
			RgbaColor markerColor = new RgbaColor((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble(), 1.0f);
			target.DrawLine(x, y, x, y + height, thickness, TextStyle.Normal, markerColor);
			target.DrawLine(
				x + width, y + tipHeight,
				x, y + height,
				thickness, TextStyle.Normal, markerColor
			);
			target.DrawLine(
				x, y,
				x + width, y + tipHeight,
				thickness, TextStyle.Normal, markerColor
			);
		}
		else
		{target.DrawTile(sheet, frame, x, y, 0.0f, scale, style, color);}
	}

	public float MeasureWidth(uint id, uint frame)
	{return sheets.MeasureWidth(id, frame);}

	public float MeasureHeight(uint id, uint frame)
	{return sheets.MeasureHeight(id, frame);}

	public float MeasureOriginX(uint id, uint frame)
	{return sheets.MeasureOriginX(id, frame);}

	public float MeasureOriginY(uint id, uint frame)
	{return sheets.MeasureOriginY(id, frame);}

	public float MeasureLineSpacing(uint id, uint frame)
	{return sheets.MeasureLineSpacing(id, frame);}

	public RgbColor GetFrameColor(uint id, uint frame)
	{return sheets.GetFrameColor(id, frame);}

	public float MeasureTextWidth(uint font, float scale, uint textId, float? spacing = null)
	{
		// The default key stands for no text and measures as zero.
		if(textId == StringRegistry.DefaultKey)
		{return 0.0f;}
	
		// Looks the id up in the session registry and measures the text found there.
		return MeasureTextWidth(font, scale, SessionRunner.Instance.Registry.GetText(textId), spacing);
	}

	public float MeasureTextHeight(uint font, float scale, uint textId)
	{
		if(textId == StringRegistry.DefaultKey)
		{return 0.0f;}
	
		return MeasureTextHeight(font, scale, SessionRunner.Instance.Registry.GetText(textId));
	}

	public float MeasureTextWidth(uint font, float scale, StringBuilder text, float? spacing = null) 
	{
		FontMetrics metrics = sheets.GetMetrics(font);
		// The glyph padding is taken back out of each advance, then any extra spacing is added.
		float letterSpacing = -(float)metrics.GlyphPadding;
		if(spacing.HasValue == true)
		{letterSpacing += spacing.Value;}

		// Probe mode runs the whole layout without drawing and returns the widest line.
		return LayoutText(font, scale, 0.0f, 0.0f, 0.0f, text, TextAlign.None, letterSpacing, false, 0, TextLayoutMode.Probe);
	}

	public float MeasureTextHeight(uint font, float scale, StringBuilder text)
	{
		FontMetrics metrics = sheets.GetMetrics(font);

		float lineHeight = metrics.LineSpacing * scale;

		return MeasureTextHeight(text, lineHeight);
	}
	
	public void SetTint(RgbaColor color)
	{
		// Covers the whole viewport with the colour in normal blending.
		DrawQuad(ScreenRect.Left, ScreenRect.Top, ScreenRect.Width, ScreenRect.Height, TextStyle.Normal, color);
	}

	public void DrawCell(uint id, uint frame, float x, float y, float size, TextStyle style)
	{
		ApplyStyle(style);
		// Overloads without a colour tint with white.
		ApplyColor(new RgbaColor(255, 255, 255));

		sheets.DrawCell(id, frame, x, y, size);
	}

	public void DrawStretched(uint id, uint frame, float x1, float y1, float x2, float y2, float width, TextStyle style)
	{
		ApplyStyle(style);
		ApplyColor(new RgbaColor(255, 255, 255));

		sheets.DrawStretched(id, frame, x1, y1, x2, y2, width);
	}

	public void DrawCell(uint id, uint frame, float x, float y, float size, TextStyle style, RgbaColor color)
	{
		ApplyStyle(style);
		ApplyColor(color);

		sheets.DrawCell(id, frame, x, y, size);
	}

	public void DrawStretched(uint id, uint frame, float x1, float y1, float x2, float y2, float width, TextStyle style, RgbaColor color)
	{
		ApplyStyle(style);
		ApplyColor(color);

		sheets.DrawStretched(id, frame, x1, y1, x2, y2, width);
	}

	public void DrawTile(uint id, uint frame, float x, float y, TextStyle style)
	{
		ApplyStyle(style);
		ApplyColor(new RgbaColor(255, 255, 255));

		sheets.DrawFrame(id, frame, x, y);
	}

	public void DrawTile(uint id, uint frame, float x, float y, float angle, float scale, TextStyle style)
	{
		ApplyStyle(style);
		ApplyColor(new RgbaColor(255, 255, 255));

		sheets.DrawFrame(id, frame, x, y, angle, scale);
	}

	public void DrawTile(uint id, uint frame, float x, float y, float angle, float scaleX, float scaleY, TextStyle style)
	{
		ApplyStyle(style);
		ApplyColor(new RgbaColor(255, 255, 255));

		sheets.DrawFrame(id, frame, x, y, angle, scaleX, scaleY);
	}

	public void DrawTile(uint id, uint frame, float x, float y, TextStyle style, RgbaColor color)
	{
		ApplyStyle(style);
		ApplyColor(color);

		sheets.DrawFrame(id, frame, x, y);
	}

	public void DrawTile(uint id, uint frame, float x, float y, float angle, float scale, TextStyle style, RgbaColor color)
	{
		ApplyStyle(style);
		ApplyColor(color);

		sheets.DrawFrame(id, frame, x, y, angle, scale);
	}

	public void DrawTile(uint id, uint frame, float x, float y, float angle, float scaleX, float scaleY, TextStyle style, RgbaColor color)
	{
		ApplyStyle(style);
		ApplyColor(color);

		sheets.DrawFrame(id, frame, x, y, angle, scaleX, scaleY);
	}

	public void DrawBatch(SpriteBatch sprites)
	{
		// Only the batch's style is applied here; no colour is set.
		ApplyStyle(sprites.Style);
		sheets.DrawBatch(sprites);
	}

	public void DrawSheet(uint sheetId, float x, float y, float scale, TextStyle style)
	{
		ApplyStyle(style);
		ApplyColor(new RgbaColor(255, 255, 255, 255));
		// The whole sheet goes through the shared batch, which is begun for this sheet and drawn
		// by Accept.
		batch.Begin(sheetId, style);
		batch.DrawSheet(x, y, scale);
		batch.Accept(this);
	}

	public void DrawSheetWithFrameBox(uint sheetId, float x, float y, float scale, TextStyle style, uint frame, RgbaColor color)
	{
		DrawSheet(sheetId, x, y, scale, style);

		SpriteSheet sheet = sheets.GetSheet(sheetId);
		// The box is drawn only when the frame exists. Its position is the frame's offset from
		// frame 0 in cells, times the cell size and the scale.
		if(sheet != null && frame < sheet.FrameCount)
		{
			float left = x + (sheet[frame].GetOffsetX(sheet[0]) * sheet[0].CellWidth * scale);
			float top = y + (sheet[frame].GetOffsetY(sheet[0]) * sheet[0].CellHeight * scale);
			float width = sheet[frame].Width * scale;
			float height = sheet[frame].Height * scale;
			DrawQuad(left, top, width, height, TextStyle.Additive, color);
		}
	}

	public void DrawTextAligned(uint font, float scale, float x, float y, float width, float height, uint textId, TextAlign align, TextStyle style, RgbaColor color, float? spacing = null)
	{
		if(textId == StringRegistry.DefaultKey)
		{return;}
	
		DrawTextLayout(font, scale, x, y, width, height, SessionRunner.Instance.Registry.GetText(textId), align, style, color, false, spacing);
	}
	
	public void DrawTextLayout(uint font, float scale, float x, float y, float width, float height, StringBuilder text, TextAlign align, TextStyle style, RgbaColor color, bool showCursor = false, float? spacing = null)
	{
		using(TraceScope scope = new TraceScope(StringTable.Get(130), StringTable.Get(282), ""))
		{
			ApplyStyle(style);
			ApplyColor(color);

			FontMetrics metrics = sheets.GetMetrics(font);
			// A font whose metrics size is zero draws nothing; LayoutText divides by that size.
			if(metrics.Size == 0)
			{return;}

			// Vertical alignment uses the full text height: for a box 100 tall and two lines of
			// 20, VerticalCenter moves y down 30 and Bottom moves it down 60. The baseline is
			// added afterwards, so y becomes the first line's baseline.
			if((align & TextAlign.VerticalCenter) != 0)
			{y += (height - MeasureTextHeight(text, metrics.LineSpacing * scale)) / 2.0f;}
			else if((align & TextAlign.Bottom) != 0)
			{y += height - MeasureTextHeight(text, metrics.LineSpacing * scale);}

			y += metrics.Baseline * scale;
			float letterSpacing = -(float)metrics.GlyphPadding;
			if(spacing.HasValue == true)
			{letterSpacing += spacing.Value;}

			// Glyphs collect in the batch with the tint colour and are drawn together by Accept.
			batch.BeginTinted(font, style, color);
			LayoutText(font, scale, x, y, width, text, align, letterSpacing, showCursor, 0, TextLayoutMode.Draw);
			batch.Accept(this);
		}
	}

	/// <summary>
	/// Lays out text from index start and returns the width of the widest line. Draw places glyphs
	/// in the batch, Measure stops at the first newline and returns that line's width, and Probe
	/// goes through every line without drawing. Lines break only at newlines; width is used for
	/// alignment, never for wrapping.
	/// </summary>
	private float LayoutText(uint font, float scale, float x, float y, float width, StringBuilder text, TextAlign align, float spacing, bool showCursor, int start, TextLayoutMode mode)
	{
		FontMetrics metrics = sheets.GetMetrics(font);

		float maxWidth = 0.0f;
		// Glyph sizes are stored at the font's own size: a size-32 font drawn at scale 16 uses
		// 0.5.
		float glyphScale = scale / metrics.Size;
		float lineHeight = metrics.LineSpacing * scale;
		float startX = x;
		uint previous = 0;

		for(int index = start; index < text.Length; index ++)
		{
			uint character = text[index];
			// Codes below 32 and from 127 to 159 are never drawn; of these, only a newline has any
			// effect.
			if
			(
				character < 32 ||
				(character >= 127 && character <= 159)
			)
			{
				// A newline records the finished line's width, returns x to the line start, moves
				// down one line and stops kerning across the break.
				if(character == 10)
				{
					if((x - startX) > maxWidth)
					{maxWidth = (x - startX);}
					
					x = startX;

					y += lineHeight;
					previous = 0;
					
					// Measure mode asks for a single line, so it ends here.
					if(mode == TextLayoutMode.Measure)
					{return maxWidth;}
				}
			}
			else
			{
				if
				(
					x == startX &&
					mode == TextLayoutMode.Draw
				)
				{
					float lineWidth = LayoutText(font, scale, x, y, width, text, align, spacing, false, index, TextLayoutMode.Measure);

					if((align & TextAlign.HorizontalCenter) != 0)
					{x += (width - lineWidth) / 2.0f;}
					else if((align & TextAlign.Right) != 0)
					{x += (width - lineWidth);}
				}
				
				// Kerning applies between neighbouring glyphs on the same line unless NoKerning is
				// set.
				if
				(
					(align & TextAlign.NoKerning) == 0 &&
					previous != 0	
				)
				{x += metrics.GetKerning((char)previous, (char)character) * scale;}

				// Each advance is the glyph width less 3, plus the spacing, in font units, then
				// scaled: width 20 with spacing -2 at glyph scale 0.5 gives 7.5.
				float advance = (MeasureWidth(font, character) - 3.0f + spacing) * glyphScale;
				MeasureHeight(font, character);

				if(mode == TextLayoutMode.Draw)
				{batch.DrawRotated(character, x, y, 0.0f, glyphScale);}
				previous = character;

				x += advance;
			}
		}

		// Glyph 124 is drawn after the last glyph as the cursor. It is raised by half the gap
		// between its own height and descent and those of glyph 65. On an empty line it goes to
		// the centre or right edge, as the alignment asks.
		if(mode == TextLayoutMode.Draw)
		{
			if(showCursor == true)
			{
				float baseDescent = ((MeasureOriginY(font, 65) - 1.0f) * glyphScale);
				float cursorDescent = ((MeasureOriginY(font, 124) - 1.0f) * glyphScale);
				float descentOffset = cursorDescent - baseDescent;

				float cursorHeight = ((MeasureHeight(font, 124) - 3.0f) * glyphScale);
				float cursorShift = cursorHeight - cursorDescent - descentOffset;
				y -= cursorShift * 0.5f;

				if(x == startX)
				{
					if((align & TextAlign.HorizontalCenter) != 0)
					{x += width / 2.0f;}
					if((align & TextAlign.Right) != 0)
					{x += width;}
					
					x += (MeasureOriginX(font, 124) - 1.0f) * glyphScale;
				}

				batch.DrawRotated(124, x, y, 0.0f, glyphScale);
			}
		}
		
		if((x - startX) > maxWidth)
		{maxWidth = (x - startX);}
		
		return maxWidth;
	}
	
	private float MeasureTextHeight(StringBuilder text, float lineHeight)
	{
		float height = lineHeight;
		
		for(int index = 0; index < text.Length; index ++)
		{
			if(text[index] == '\n')
			{height += lineHeight;}
		}
		
		return height;
	}

	public void DrawCharacter(uint font, float scale, float x, float y, float width, float height, char character, TextAlign align, TextStyle style, RgbaColor color)
	{
		throw new EngineException(StringTable.Get(358));
	}

	public void DrawMarkers(float size, RgbaColor color, uint font)
	{
		// Debug overlay for every held touch and button. It draws a small square at the current
		// point and a line back to a full-size square at the start point, both labelled with the
		// lane number in the inverted colour. The press duration is written to the right.
		float thickness = size / 8.0f;
		float halfSize = size / 2.0f;
		RgbaColor inverse = new RgbaColor(1.0f - color.RedF, 1.0f - color.GreenF, 1.0f - color.BlueF, color.AlphaF);

		for(uint secondaryLane = 0; secondaryLane < GetTouchCount(); secondaryLane ++)
		{
			StringBuilder secondaryLabel = new StringBuilder();
			secondaryLabel.Append(secondaryLane);
			
			if(IsTouchDown(secondaryLane) == true)
			{
				BoundingBox secondaryState = GetTouchState(secondaryLane);
				DrawQuad(secondaryState.X2 - halfSize / 2.0f, secondaryState.Y2 - halfSize / 2.0f, halfSize, halfSize, TextStyle.Normal, color);
				DrawLine(secondaryState.X2, secondaryState.Y2, secondaryState.X1, secondaryState.Y1, thickness, TextStyle.Normal, color);
				DrawQuad(secondaryState.X1 - size / 2.0f, secondaryState.Y1 - size / 2.0f, size, size, TextStyle.Normal, color);
				DrawTextLayout(font, halfSize, secondaryState.X2 - halfSize / 2.0f, secondaryState.Y2 - halfSize / 2.0f, halfSize, halfSize, secondaryLabel, TextAlign.Center, TextStyle.Normal, inverse);
				DrawTextLayout(font, size, secondaryState.X1 - size / 2.0f, secondaryState.Y1 - size / 2.0f, size, size, secondaryLabel, TextAlign.Center, TextStyle.Normal, inverse);

				StringBuilder secondaryFrame = new StringBuilder();
				secondaryFrame.Append(secondaryState.ElapsedTime);
				DrawTextLayout(font, size, secondaryState.X2 + size, secondaryState.Y2 - size / 2.0f, ScreenRect.Width, size, secondaryFrame, TextAlign.VerticalCenter, TextStyle.Additive, color);
			}
		}
		
		for(uint primaryLane = 0; primaryLane < ButtonLaneCount; primaryLane ++)
		{
			StringBuilder primaryLabel = new StringBuilder();
			primaryLabel.Append(primaryLane);
			
			if(IsButtonDown(primaryLane) == true)
			{
				BoundingBox primaryState = GetButtonState(primaryLane);
				DrawQuad(primaryState.X2 - halfSize / 2.0f, primaryState.Y2 - halfSize / 2.0f, halfSize, halfSize, TextStyle.Normal, color);
				DrawLine(primaryState.X2, primaryState.Y2, primaryState.X1, primaryState.Y1, thickness, TextStyle.Normal, color);
				DrawQuad(primaryState.X1 - size / 2.0f, primaryState.Y1 - size / 2.0f, size, size, TextStyle.Normal, color);
				DrawTextLayout(font, halfSize, primaryState.X2 - halfSize / 2.0f, primaryState.Y2 - halfSize / 2.0f, halfSize, halfSize, primaryLabel, TextAlign.Center, TextStyle.Normal, inverse);
				DrawTextLayout(font, size, primaryState.X1 - size / 2.0f, primaryState.Y1 - size / 2.0f, size, size, primaryLabel, TextAlign.Center, TextStyle.Normal, inverse);

				StringBuilder primaryFrame = new StringBuilder();
				primaryFrame.Append(primaryState.ElapsedTime);
				DrawTextLayout(font, size, primaryState.X2 + size, primaryState.Y2 - size / 2.0f, ScreenRect.Width, size, primaryFrame, TextAlign.VerticalCenter, TextStyle.Additive, color);
			}
		}
	}

	public float ResetDeadZone()
	{
		// Stores the default in the profile settings and returns it.
		SessionRunner.Instance.ProfileSettings.SetValue(StringTable.Get(342), SessionRunner.Instance.DefaultDeadZone, true);
		return SessionRunner.Instance.DefaultDeadZone;
	}

	public float DeadZone
	{
		get
		{
			// Without a loaded profile the default is used; otherwise the profile's integer
			// percentage stored under the dead zone key.
			if(SessionRunner.Instance.Session.IsProfileLoaded == false)
			{return SessionRunner.Instance.DefaultDeadZone;}
		
			return SessionRunner.Instance.ProfileSettings.GetInt(StringTable.Get(342), SessionRunner.Instance.DefaultDeadZone);
		}

		set
		{
			// Stored as an integer, so 12.7 is kept as 12.
			SessionRunner.Instance.ProfileSettings.SetValue(StringTable.Get(342), (int)value, true);
		}
	}

	protected float NormalizeDeadzone(float value)
	{
		// Input up to the dead zone reads 0 and the rest is stretched back over 0 to 1. With a
		// dead zone of 20, 0.6 gives 0.5, and anything over 1 is clamped and gives 1. A dead zone
		// of 100 leaves no range and gives 0.
		float deadzone = DeadZone * 0.01f;
		
		if(value <= deadzone)
		{return 0.0f;}
		
		if(value > 1.0f)
		{value = 1.0f;}
		
		float range = 1.0f - deadzone;
		if(range == 0.0f)
		{return 0.0f;}
		
		return (value - deadzone) / range;
	}

	public bool IsButtonDown(uint lane)
	{
		if(!IsPrimaryLane(lane) == true)
		{return false;}
		
		return primaryTracks[lane].IsActive;
	}

	public float PointerX
	{
		get
		{return ToScreenX(NormalizedX);}
	}

	public float PointerY
	{
		get
		{return ToScreenY(NormalizedY);}
	}

	public BoundingBox GetButtonState(uint lane)
	{
		if(!IsPrimaryLane(lane) == true)
		{return new BoundingBox(false, 0.0f, 0.0f, 0L, 0.0f, 0.0f);}

		// Both buttons share the one pointer, so the current point is the pointer's, while the
		// start point and time come from the lane's tracker.
		return new BoundingBox(IsButtonDown(lane), PointerX, PointerY, primaryTracks[lane].ElapsedTime, ToScreenX(primaryTracks[lane].FirstX), ToScreenY(primaryTracks[lane].FirstY));
	}

	public void ResetButtons()
	{
		for(uint lane = 0; lane < ButtonLaneCount; lane ++)
		{primaryTracks[lane].Reset();}
	}

	public uint GetTouchCount()
	{return TouchLaneCount;}

	public bool IsTouchDown(uint lane)
	{
		if(!IsSecondaryLane(lane) == true)
		{return false;}
		
		return secondaryTracks[lane].IsActive;
	}

	public float GetTouchX(uint lane)
	{
		if(!IsSecondaryLane(lane) == true)
		{return 0.0f;}
	
		return ToScreenX(secondaryTracks[lane].CurrentX);
	}
	
	public float GetTouchY(uint lane)
	{
		if(!IsSecondaryLane(lane))
		{return 0.0f;}
	
		return ToScreenY(secondaryTracks[lane].CurrentY);
	}

	public BoundingBox GetTouchState(uint lane)
	{
		if(!IsSecondaryLane(lane))
		{return new BoundingBox(false, 0.0f, 0.0f, 0L, 0.0f, 0.0f);}
		
		// Unlike buttons, each touch reports its own lane's current point.
		return new BoundingBox(secondaryTracks[lane].IsActive, ToScreenX(secondaryTracks[lane].CurrentX), ToScreenY(secondaryTracks[lane].CurrentY), secondaryTracks[lane].ElapsedTime, ToScreenX(secondaryTracks[lane].FirstX), ToScreenY(secondaryTracks[lane].FirstY));
	}

	public void ResetTouches()
	{
		for(uint lane = 0; lane < TouchLaneCount; lane ++)
		{secondaryTracks[lane].Reset();}
	}

	private void EnsureActive()
	{
		// Throws when the window is not open.
		if(IsOpen == false)
		{throw new EngineException(StringTable.Get(329));}
	}

	private bool IsPrimaryLane(uint lane)
	{return lane < ButtonLaneCount;}

	private bool IsSecondaryLane(uint lane)
	{return lane < TouchLaneCount;}

	/// <summary>
	/// Turns a fraction of the view into a screen coordinate: 0.5 across a view that starts at 0
	/// and is 1280 wide gives 640.
	/// </summary>
	private float ToScreenX(float value)
	{return ScreenRect.Left + (value * ScreenRect.Width);}

	private float ToScreenY(float value)
	{return ScreenRect.Top + (value * ScreenRect.Height);}

	internal struct NamePair
	{
		public string Name;

		public string Value;

		public NamePair(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}

	/// <summary>
	/// Draw places glyphs; Measure and Probe only measure, as LayoutText describes.
	/// </summary>
	private enum TextLayoutMode
	{
		Draw = 0,
		Measure = 1,
		Probe = 2,
	}
}
