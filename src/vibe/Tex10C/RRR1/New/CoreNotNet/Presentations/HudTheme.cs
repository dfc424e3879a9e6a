using SimpleEngineDotNet;

internal class HudTheme : ControlData
{
	private const float WideBaseWidth = 140.0f;
	private const float WideBaseHeight = 110.0f;
	private const float NormalBaseWidth = 176.0f + 2.0f / 11.0f;
	private const float NormalBaseHeight = 140.0f;

	private static HudTheme instance = null;
	private static SpriteBatch spriteBatch = new SpriteBatch(StringTable.Get(0x51A6), 9, true);

	private ControlData.ButtonStyle largeFrame;
	private ControlData.ButtonStyle smallFrame;
	private ControlData.ButtonStyle tinyFrame;
	private ControlData.HighlightStyle headerBar;
	private ControlData.HighlightStyle accentBar;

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

	public static RgbaColor SelectedTint {
		get { return new RgbaColor(192, 255, 255, 144); }
	}

	private static RgbaColor FrameColor {
		get { return new RgbaColor(192, 255, 255, 144); }
	}

	private static RgbaColor ToggleTrackColor {
		get { return new RgbaColor(160, 160, 160, 224); }
	}

	private static RgbaColor ToggleFillColor {
		get { return new RgbaColor(255, 255, 255, 224); }
	}

	private static RgbaColor TinyFrameColor {
		get { return new RgbaColor(255, 255, 160, 224); }
	}

	private HudTheme() : base(BaseWidth, BaseHeight)
	{
		largeFrame = new ControlData.ButtonStyle(Highlight.X, Highlight.Y, Highlight.Wide * 1.25f, Highlight.Tall * 1.25f);
		smallFrame = new ControlData.ButtonStyle(Highlight.X, Highlight.Y, Highlight.Wide * 0.75f, Highlight.Tall * 0.75f);
		tinyFrame = new ControlData.ButtonStyle(Highlight.X, Highlight.Y, Highlight.Wide * 0.65f, Highlight.Tall * 0.65f);
		headerBar = new ControlData.HighlightStyle(Button.X, Button.Y, Button.Wide, Button.Tall);
		accentBar = new ControlData.HighlightStyle(Highlight.X, Highlight.Y, Highlight.Wide * 1.1f, Highlight.Tall * 1.25f);

		Base.Header = new ModalDialog.AcceptHandler(OpenPanel);
		Base.Footer = new ModalDialog.CancelHandler(ClosePanel);
		Base.Font = new ModalDialog.DrawHandler(DrawPanelFrame);

		Button.Corner = 2;
		Button.Color = SelectedTint;
		ButtonHover.Corner = 2;
		ButtonHover.Color = SelectedTint;
		ButtonHover.Margin *= 0.6f;

		Slider.Corner = 2;
		Slider.Color = PressedColor;
		Slider.Fill = PressedFillColor;
		Slider.Foreground = DrawShadow;
		Slider.Background = DrawHalf;

		Highlight.Corner = 3;
		Highlight.Gap = 2;
		Highlight.Color = HighlightColor;
		Highlight.Fill = HighlightFillColor;
		Highlight.Foreground = DrawGlow;
		Highlight.Background = DrawPlain;

		Dropdown.Corner = 3;
		Dropdown.Color = DropdownColor;
		Dropdown.Fill = DropdownFillColor;
		Dropdown.Foreground = DrawGlow;
		Dropdown.Background = DrawPlain;

		Pressed.Corner = 2;
		Pressed.Color = PressedColor;
		Pressed.Fill = PressedFillColor;
		Pressed.Shade = PressedActiveColor;
		Pressed.Foreground = DrawFrameBack;
		Pressed.Background = DrawHalf;

		Scrollbar.Corner = 3;
		Scrollbar.Gap = 2;
		Scrollbar.Color = HighlightColor;
		Scrollbar.Fill = HighlightFillColor;
		Scrollbar.Foreground = DrawShadow;
		Scrollbar.Background = DrawHalf;

		largeFrame.Corner = 3;
		largeFrame.Gap = 1;
		largeFrame.Margin = Highlight.Margin * 1.15f;
		largeFrame.Color = FrameColor;

		smallFrame.Corner = 3;
		smallFrame.Gap = 2;
		smallFrame.Color = FrameColor;

		tinyFrame.Corner = 3;
		tinyFrame.Gap = 2;
		tinyFrame.Color = TinyFrameColor;

		headerBar.Corner = 3;
		headerBar.Gap = 2;
		headerBar.Color = DropdownColor;
		headerBar.Fill = DropdownFillColor;
		headerBar.Foreground = DrawGlow;
		headerBar.Background = DrawPlain;

		accentBar.Corner = 3;
		accentBar.Gap = 2;
		accentBar.Color = AccentColor;
		accentBar.Fill = AccentFillColor;
		accentBar.Foreground = DrawGlow;
		accentBar.Background = DrawPlain;

		Toggle.Mode = DrawBorderedBox;
		Toggle.Thickness = 1;
		Toggle.Scale = 1;
		Toggle.Color = ToggleTrackColor;
		Toggle.Fill = ToggleFillColor;
		Toggle.Foreground = DrawShadow;
		Toggle.Background = DrawHalf;

		Button.Margin *= 0.9f;
		Pressed.Margin = Button.Margin;
	}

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

	public ControlData.ButtonStyle SmallFrame
	{
		get { return smallFrame; }
	}

	public ControlData.ButtonStyle TinyFrame
	{
		get { return tinyFrame; }
	}

	public ControlData.ButtonStyle LargeFrame
	{
		get { return largeFrame; }
	}

	public ControlData.HighlightStyle HeaderBar
	{
		get { return headerBar; }
	}

	public ControlData.HighlightStyle AccentBar
	{
		get { return accentBar; }
	}

	public static void OpenPanel()
	{
		GameServices.Instance.MapCache.ResetParticles(true);
	}

	public static void ClosePanel()
	{
		GameServices.Instance.MapCache.ReleaseParticles();
	}

	public static void DrawPanelFrame(IScreenRenderer renderer, float x, float top, float width, float height, float alpha, bool fullBrightness)
	{
		IViewport bounds = renderer.Bounds;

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
		renderer.DrawGradientQuad(bounds.Left, top + height - capHeight, bounds.Width, capHeight, TextStyle.Additive, edgeClear, edgeFaint, capLight, capDark);

		if (fullBrightness)
		{
			alpha = 100.0f;
		}

		GameServices.Instance.MapCache.DrawSparks(renderer, alpha / 100.0f);
	}

	public static void DrawGlow(IScreenRenderer renderer, float x, float y, float alpha, Entity item)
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

		renderer.DrawCellStyled(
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

		renderer.DrawCellStyled(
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

	public static void DrawFrameBack(IScreenRenderer renderer, float x, float y, float alpha, Entity item)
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

		renderer.DrawCellStyled(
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

	public static void DrawShadow(IScreenRenderer renderer, float x, float y, float alpha, Entity item)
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

		renderer.DrawCellStyled(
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

	public static void DrawBorderedBox(IScreenRenderer renderer, float x, float y, float alpha, float highlight, SliderControl slider)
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

		float left = x + slider.BorderWidth * 0.5f;
		float top = y + slider.BorderWidth * 0.5f;
		float right = x + slider.SizeX - slider.BorderWidth * 0.5f;
		float bottom = y + slider.SizeY - slider.BorderWidth * 0.5f;

		spriteBatch.DrawStretched(3, left, top, right, top, UiMetrics.CounterText, lineColor);
		spriteBatch.DrawStretched(3, left, bottom, right, bottom, UiMetrics.CounterText, lineColor);
		spriteBatch.DrawStretched(3, left, top, left, bottom, UiMetrics.CounterText, lineColor);
		spriteBatch.DrawStretched(3, right, top, right, bottom, UiMetrics.CounterText, lineColor);

		spriteBatch.DrawQuad(2, left, top, UiMetrics.BadgeText, cornerColor);
		spriteBatch.DrawQuad(2, right, top, UiMetrics.BadgeText, cornerColor);
		spriteBatch.DrawQuad(2, left, bottom, UiMetrics.BadgeText, cornerColor);
		spriteBatch.DrawQuad(2, right, bottom, UiMetrics.BadgeText, cornerColor);

		float inset = slider.BorderWidth + slider.InnerSpacing;

		spriteBatch.DrawRectColored(8, x + inset, y + inset, (slider.SizeX - inset * 2.0f) * slider.Percent / 100.0f, slider.SizeY - inset * 2.0f, barColor);

		spriteBatch.Accept(renderer);
	}

	public static void DrawPlain(float x, float y, float alpha, Entity item)
	{
		DrawItem(x, y, alpha, item, 1.0f);
	}

	public static void DrawHalf(float x, float y, float alpha, Entity item)
	{
		DrawItem(x, y, alpha, item, 1.0f / 2.0f);
	}

	public static void DrawItem(float x, float y, float alpha, Entity item, float strength)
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

		GameServices.Instance.MapCache.EmitSparks(x, y, width, item.SizeY, strength);
	}
}
