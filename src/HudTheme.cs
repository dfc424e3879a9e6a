/*
 * Defines the one shared HUD style object. It picks base dimensions from the console's wide-screen
 * flag, derives extra text and button styles from the base Highlight and Button styles, and
 * assigns fonts, colours and per-control draw and update effects. It also installs dialog
 * handlers. The static draw helpers paint additive strips, a panel frame and a slider box, and the
 * emit helpers spawn sparks. The particle reset, advance, emit and draw calls here and in the
 * dialog handlers all go through the same EffectsManager. Instance creates the theme lazily on
 * first access.
 */
using SimpleEngineDotNet;

internal class HudTheme : ControlData
{
	/// <summary>
	/// Base width and height passed to the base constructor; the wide pair is chosen when the
	/// console reports a wide screen, and the normal width works out to about 176.18.
	/// </summary>
	private const float WideBaseWidth = 140.0f;
	private const float WideBaseHeight = 110.0f;
	private const float NormalBaseWidth = 176.0f + 2.0f / 11.0f;
	private const float NormalBaseHeight = 140.0f;

	private static HudTheme instance = null;
	/// <summary>
	/// Shared batch reused by every DrawBorderedBox call, which begins it and hands it to the
	/// renderer within the same call.
	/// </summary>
	private static SpriteBatch spriteBatch = new SpriteBatch(StringTable.Get(0x51A6), 9, true);

	private ControlData.ButtonStyle largeTextStyle;
	private ControlData.ButtonStyle smallTextStyle;
	private ControlData.ButtonStyle tinyTextStyle;
	private ControlData.HighlightStyle secondaryButton;
	private ControlData.HighlightStyle accentButton;

	/// <summary>
	/// Read only while the constructor runs, so the size is fixed by the console state at the first
	/// Instance access.
	/// </summary>
	private static float BaseWidth {
		get { return (SessionRunner.Instance.ActiveConsole.IsWideScreen ? WideBaseWidth : NormalBaseWidth); }
	}

	private static float BaseHeight {
		get { return (SessionRunner.Instance.ActiveConsole.IsWideScreen ? WideBaseHeight : NormalBaseHeight); }
	}

	// Colors

	private static RgbaColor HighlightColor {
		get { return new RgbaColor(0, 255, 255, 192); }
	}

	private static RgbaColor HighlightFillColor {
		get { return new RgbaColor(192, 255, 255, 255); }
	}

	private static RgbaColor DropdownColor {
		get { return new RgbaColor(0, 255, 255, 144); }
	}

	private static RgbaColor DropdownFillColor {
		get { return new RgbaColor(192, 255, 255, 208); }
	}

	private static RgbaColor AccentColor {
		get { return new RgbaColor(255, 255, 128, 224); }
	}

	private static RgbaColor AccentFillColor {
		get { return new RgbaColor(255, 255, 224, 255); }
	}

	private static RgbaColor PressedColor {
		get { return new RgbaColor(224, 255, 255, 144); }
	}

	private static RgbaColor PressedFillColor {
		get { return new RgbaColor(240, 255, 255, 224); }
	}

	private static RgbaColor PressedActiveColor {
		get { return new RgbaColor(255, 255, 255, 255); }
	}

	/// <summary>
	/// Button and ScrollingText text use this tint; TextColor holds the same components.
	/// </summary>
	public static RgbaColor SelectedTint {
		get { return new RgbaColor(192, 255, 255, 144); }
	}

	private static RgbaColor TextColor {
		get { return new RgbaColor(192, 255, 255, 144); }
	}

	private static RgbaColor SliderTrackColor {
		get { return new RgbaColor(160, 160, 160, 224); }
	}

	private static RgbaColor SliderFillColor {
		get { return new RgbaColor(255, 255, 255, 224); }
	}

	private static RgbaColor TinyTextColor {
		get { return new RgbaColor(255, 255, 160, 224); }
	}

	/// <summary>
	/// Derived styles copy Highlight and Button geometry first, and Button.FontSize is scaled only
	/// at the very end, so reordering these blocks changes the resulting sizes.
	/// </summary>
	private HudTheme() : base(BaseWidth, BaseHeight)
	{
		// Each derived style keeps Highlight's X and width and scales height and Y together: 1.25
		// for large, 0.75 for small and 0.65 for tiny. The accent style scales height by 1.1 and Y
		// by 1.25.
		largeTextStyle = new ControlData.ButtonStyle(Highlight.X, Highlight.Width, Highlight.Height * 1.25f, Highlight.Y * 1.25f);
		smallTextStyle = new ControlData.ButtonStyle(Highlight.X, Highlight.Width, Highlight.Height * 0.75f, Highlight.Y * 0.75f);
		tinyTextStyle = new ControlData.ButtonStyle(Highlight.X, Highlight.Width, Highlight.Height * 0.65f, Highlight.Y * 0.65f);
		secondaryButton = new ControlData.HighlightStyle(Button.X, Button.Width, Button.Height, Button.Y);
		accentButton = new ControlData.HighlightStyle(Highlight.X, Highlight.Width, Highlight.Height * 1.1f, Highlight.Y * 1.25f);

		// The dialog's accept handler resets the shared particles, its cancel handler advances
		// them, and its draw handler paints the panel frame with sparks.
		Dialog.AcceptHandler = new ModalDialog.AcceptHandler(OpenPanel);
		Dialog.CancelHandler = new ModalDialog.CancelHandler(UpdatePanel);
		Dialog.DrawHandler = new ModalDialog.DrawHandler(DrawPanelFrame);

		Button.FontId = 2;
		Button.Color = SelectedTint;
		ScrollingText.FontId = 2;
		ScrollingText.Color = SelectedTint;
		// Scaling is in place, so it depends on the constructor running once, which Instance
		// guarantees by caching the object.
		ScrollingText.FontSize *= 0.6f;

		TextInput.FontId = 2;
		TextInput.Color = PressedColor;
		TextInput.FocusColor = PressedFillColor;
		TextInput.DrawEffect = DrawShadow;
		TextInput.UpdateEffect = EmitHalfSparks;

		Highlight.FontId = 3;
		Highlight.LetterSpacing = 2;
		Highlight.Color = HighlightColor;
		Highlight.HoverColor = HighlightFillColor;
		Highlight.DrawEffect = DrawGlow;
		Highlight.UpdateEffect = EmitFullSparks;

		ChoicePicker.FontId = 3;
		ChoicePicker.Color = DropdownColor;
		ChoicePicker.HoverColor = DropdownFillColor;
		ChoicePicker.DrawEffect = DrawGlow;
		ChoicePicker.UpdateEffect = EmitFullSparks;

		RadioButton.FontId = 2;
		RadioButton.Color = PressedColor;
		RadioButton.HoverColor = PressedFillColor;
		RadioButton.SelectedColor = PressedActiveColor;
		RadioButton.DrawEffect = DrawFrameBack;
		RadioButton.UpdateEffect = EmitHalfSparks;

		Title.FontId = 3;
		Title.LetterSpacing = 2;
		Title.Color = HighlightColor;
		Title.HoverColor = HighlightFillColor;
		Title.DrawEffect = DrawShadow;
		Title.UpdateEffect = EmitHalfSparks;

		largeTextStyle.FontId = 3;
		largeTextStyle.LetterSpacing = 1;
		// Large text gets 1.15 times Highlight's font size; a Highlight size of 20 gives 23.
		largeTextStyle.FontSize = Highlight.FontSize * 1.15f;
		largeTextStyle.Color = TextColor;

		smallTextStyle.FontId = 3;
		smallTextStyle.LetterSpacing = 2;
		smallTextStyle.Color = TextColor;

		tinyTextStyle.FontId = 3;
		tinyTextStyle.LetterSpacing = 2;
		tinyTextStyle.Color = TinyTextColor;

		secondaryButton.FontId = 3;
		secondaryButton.LetterSpacing = 2;
		secondaryButton.Color = DropdownColor;
		secondaryButton.HoverColor = DropdownFillColor;
		secondaryButton.DrawEffect = DrawGlow;
		secondaryButton.UpdateEffect = EmitFullSparks;

		accentButton.FontId = 3;
		accentButton.LetterSpacing = 2;
		accentButton.Color = AccentColor;
		accentButton.HoverColor = AccentFillColor;
		accentButton.DrawEffect = DrawGlow;
		accentButton.UpdateEffect = EmitFullSparks;

		Slider.DrawCallback = DrawBorderedBox;
		Slider.BorderWidth = 1;
		Slider.InnerSpacing = 1;
		Slider.TrackColor = SliderTrackColor;
		Slider.FillColor = SliderFillColor;
		Slider.DrawEffect = DrawShadow;
		Slider.UpdateEffect = EmitHalfSparks;

		// Applied after secondaryButton took its geometry from Button; RadioButton then copies the
		// reduced size, so both end with one font size.
		Button.FontSize *= 0.9f;
		RadioButton.FontSize = Button.FontSize;
	}

	/// <summary>
	/// Lazily creates the theme on first read and returns the same object afterwards; the
	/// constructor reads SessionRunner's console, so that must be available before the first
	/// access.
	/// </summary>
	public static HudTheme Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HudTheme();
			}

			return instance;
		}
	}

	public ControlData.ButtonStyle SmallTextStyle
	{
		get { return smallTextStyle; }
	}

	public ControlData.ButtonStyle TinyTextStyle
	{
		get { return tinyTextStyle; }
	}

	public ControlData.ButtonStyle LargeTextStyle
	{
		get { return largeTextStyle; }
	}

	public ControlData.HighlightStyle SecondaryButton
	{
		get { return secondaryButton; }
	}

	public ControlData.HighlightStyle AccentButton
	{
		get { return accentButton; }
	}

	public static void OpenPanel()
	{
		GameServices.Instance.EffectsManager.ResetParticles(true);
	}

	public static void UpdatePanel()
	{
		GameServices.Instance.EffectsManager.AdvanceParticles();
	}

	/// <summary>
	/// Fills the renderer bounds' full width between top and top plus height, then adds two
	/// additive gradient caps, each 15% of the height, and finally the shared sparks. Every colour
	/// is scaled by alpha as a percent; a height of 200 gives caps of 30.
	/// </summary>
	public static void DrawPanelFrame(Renderer2 renderer, float x, float top, float width, float height, float alpha, bool fullBrightness)
	{
		HitTestTarget bounds = renderer.Bounds;

		RgbaColor tint = new RgbaColor(2, 12, 12, 192).ScaleAlphaPercent(alpha);
		RgbaColor fill = new RgbaColor(4, 24, 24, 160).ScaleAlphaPercent(alpha);

		RgbaColor edgeClear = new RgbaColor(0, 8, 8, 0).ScaleAlphaPercent(alpha);
		RgbaColor edgeFaint = new RgbaColor(0, 4, 4, 0).ScaleAlphaPercent(alpha);

		RgbaColor capLight = new RgbaColor(32, 128, 128, 208).ScaleAlphaPercent(alpha);
		RgbaColor capDark = new RgbaColor(12, 48, 48, 208).ScaleAlphaPercent(alpha);

		renderer.SetTint(tint);
		renderer.DrawQuad(bounds.Left, top, bounds.Width, height, TextStyle.Normal, fill);

		float capHeight = height * 0.15f;
		renderer.DrawGradientQuad(bounds.Left, top, bounds.Width, capHeight, TextStyle.Additive, capDark, capLight, edgeFaint, edgeClear);
		// The bottom cap lists its four colours in reverse order of the top one, mirroring the
		// gradient.
		renderer.DrawGradientQuad(bounds.Left, top + height - capHeight, bounds.Width, capHeight, TextStyle.Additive, edgeClear, edgeFaint, capLight, capDark);

		// With fullBrightness the sparks draw at 1.0 whatever the panel fade; otherwise an alpha
		// of 50 gives 0.5.
		if (fullBrightness)
		{
			alpha = 100.0f;
		}

		GameServices.Instance.EffectsManager.DrawSparks(renderer, alpha / 100.0f);
	}

	/// <summary>
	/// Draws two additive strips through the item's vertical centre and returns early at zero or
	/// negative alpha. Text items use their measured width; measured 40 gives 40 * 2.5 + 50 = 150,
	/// centred on the item, so left = x + SizeX / 2 - 75.
	/// </summary>
	public static void DrawGlow(Renderer2 renderer, float x, float y, float alpha, Entity item)
	{
		if (alpha <= 0)
		{
			return;
		}

		float centerY = y + item.SizeY * 0.5f;
		float width = item.SizeX;

		if (item is CachedTextDrawable)
		{
			width = ((CachedTextDrawable)item).MeasuredSize;
		}

		width = width * 2.5f + 50.0f;

		float left = x + item.SizeX / 2.0f - width / 2.0f;

		renderer.DrawStretched(
			7,
			6,
			left,
			centerY,
			left + width,
			centerY,
			item.SizeY * 1.25f,
			TextStyle.Additive,
			new RgbaColor(160, 255, 255, 128).ScaleAlphaPercent(alpha)
		);

		// The second band spans the full renderer bounds and is three item heights tall, at low
		// alpha.
		renderer.DrawStretched(
			7,
			6,
			renderer.Bounds.Left,
			centerY,
			renderer.Bounds.Right,
			centerY,
			item.SizeY * 3.0f,
			TextStyle.Additive,
			new RgbaColor(64, 255, 255, 32).ScaleAlphaPercent(alpha)
		);
	}

	/// <summary>
	/// Like DrawGlow but with a single narrower strip: the measured width plus 40, so 60 becomes
	/// 100, centred on the item.
	/// </summary>
	public static void DrawFrameBack(Renderer2 renderer, float x, float y, float alpha, Entity item)
	{
		if (alpha <= 0)
		{
			return;
		}

		float centerY = y + item.SizeY * 0.5f;
		float width = item.SizeX;

		if (item is CachedTextDrawable)
		{
			width = ((CachedTextDrawable)item).MeasuredSize;
		}

		width += 40;

		float left = x + item.SizeX / 2.0f - width / 2.0f;

		renderer.DrawStretched(
			7,
			6,
			left,
			centerY,
			left + width,
			centerY,
			item.SizeY * 1.25f,
			TextStyle.Additive,
			new RgbaColor(192, 255, 255, 64).ScaleAlphaPercent(alpha)
		);
	}

	/// <summary>
	/// Draws a strip twice the measured width and twice the item height. TextInput items use
	/// MeasuredWidth, so a 50-wide entry gets a 100-wide strip.
	/// </summary>
	public static void DrawShadow(Renderer2 renderer, float x, float y, float alpha, Entity item)
	{
		if (alpha <= 0)
		{
			return;
		}

		float centerY = y + item.SizeY * 0.5f;
		float width = item.SizeX;

		if (item is CachedTextDrawable)
		{
			width = ((CachedTextDrawable)item).MeasuredSize;
		}
		else if (item is TextInput)
		{
			width = ((TextInput)item).MeasuredWidth;
		}

		width *= 2;

		float left = x + item.SizeX / 2.0f - width / 2.0f;

		renderer.DrawStretched(
			7,
			6,
			left,
			centerY,
			left + width,
			centerY,
			item.SizeY * 2,
			TextStyle.Additive,
			new RgbaColor(192, 255, 255, 64).ScaleAlphaPercent(alpha)
		);
	}

	/// <summary>
	/// The colour starts from the track colour, is blended toward the fill colour by the highlight
	/// percent, faded when disabled and scaled by alpha. Four edges, four corners and a fill bar
	/// are then drawn in that colour at reduced alpha, and the batch is handed to the renderer.
	/// </summary>
	public static void DrawBorderedBox(Renderer2 renderer, float x, float y, float alpha, float highlight, SliderControl slider)
	{
		spriteBatch.Begin(7, TextStyle.Additive);
		RgbaColor color = slider.TrackColor;

		if (highlight > 0.0f)
		{
			color = color.LerpPercent(slider.FillColor, highlight);
		}

		if (!slider.IsEnabled)
		{
			color = slider.Fade(color);
		}

		color = color.ScaleAlphaPercent(alpha);

		RgbaColor lineColor = color.ScaleAlpha(3.0f / 4.0f);
		RgbaColor cornerColor = color.ScaleAlpha(1.0f / 2.0f);
		RgbaColor barColor = color.ScaleAlpha(3.0f / 4.0f);

		// Edge coordinates are inset by half the border width on every side of the slider
		// rectangle.
		float left = x + slider.BorderWidth * 0.5f;
		float top = y + slider.BorderWidth * 0.5f;
		float right = x + slider.SizeX - slider.BorderWidth * 0.5f;
		float bottom = y + slider.SizeY - slider.BorderWidth * 0.5f;

		spriteBatch.DrawStretched(3, left, top, right, top, UiMetrics.SliderFrameWidth, lineColor);
		spriteBatch.DrawStretched(3, left, bottom, right, bottom, UiMetrics.SliderFrameWidth, lineColor);
		spriteBatch.DrawStretched(3, left, top, left, bottom, UiMetrics.SliderFrameWidth, lineColor);
		spriteBatch.DrawStretched(3, right, top, right, bottom, UiMetrics.SliderFrameWidth, lineColor);

		spriteBatch.DrawQuad(2, left, top, UiMetrics.SliderCornerSize, cornerColor);
		spriteBatch.DrawQuad(2, right, top, UiMetrics.SliderCornerSize, cornerColor);
		spriteBatch.DrawQuad(2, left, bottom, UiMetrics.SliderCornerSize, cornerColor);
		spriteBatch.DrawQuad(2, right, bottom, UiMetrics.SliderCornerSize, cornerColor);

		// The bar sits inside border plus spacing. With BorderWidth 1 and InnerSpacing 1 the inset
		// is 2, so a 100-wide slider at 50 percent draws a 48-wide bar.
		float inset = slider.BorderWidth + slider.InnerSpacing;

		spriteBatch.DrawRectColored(8, x + inset, y + inset, (slider.SizeX - inset * 2.0f) * slider.Percent / 100.0f, slider.SizeY - inset * 2.0f, barColor);

		spriteBatch.Accept(renderer);
	}

	/// <summary>
	/// Passes strength 1.0; EmitHalfSparks passes 0.5.
	/// </summary>
	public static void EmitFullSparks(float x, float y, float alpha, Entity item)
	{
		EmitItemSparks(x, y, alpha, item, 1.0f);
	}

	public static void EmitHalfSparks(float x, float y, float alpha, Entity item)
	{
		EmitItemSparks(x, y, alpha, item, 1.0f / 2.0f);
	}

	/// <summary>
	/// Buttons and text inputs emit only over their measured text width, centred; SizeX 200 with
	/// text 80 shifts x by 60. Other items use their full width, and nothing is emitted at zero or
	/// negative alpha.
	/// </summary>
	public static void EmitItemSparks(float x, float y, float alpha, Entity item, float strength)
	{
		if (alpha <= 0)
		{
			return;
		}

		float width;

		if (item is Button)
		{
			width = ((Button)item).MeasuredSize;
			x += (item.SizeX - width) / 2.0f;
		}
		else if (item is TextInput)
		{
			width = ((TextInput)item).MeasuredWidth;
			x += (item.SizeX - width) / 2.0f;
		}
		else
		{
			width = item.SizeX;
		}

		GameServices.Instance.EffectsManager.EmitSparks(x, y, width, item.SizeY, strength);
	}
}
