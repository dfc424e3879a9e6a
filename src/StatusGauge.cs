/*
 * Property panel pinned 48 units right of the camera's left edge, at its top. It supplies its own
 * widgets for labels, value labels, numeric editors and enum editors through the Create overrides.
 * Every widget draws nothing in the sprite pass and everything in the overlay pass. All their
 * colours have their alpha scaled by the dialog's progress, so the whole panel fades in and out
 * with the dialog. Prepare sets the position again, so the panel follows the camera.
 */
using SimpleEngineDotNet;
using System;

class StatusGauge : PropertyPanel
{
    private const float PanelWidth = 65f;
    private const float RowGap = 2f;
    private const float ColumnGap = 3f;
    private const float LabelSize = 8f;
    private const float ValueLabelSize = 6f;
    private const float EditorSize = 8f;
    private const float CompactEditorSize = 6f;
    private const float SmallTextScale = 4.5f;
    private const float TextScale = 6f;
    /// <summary>
    /// Read from the camera on every access, so the constructor and Prepare both use its current
    /// left edge.
    /// </summary>
    private static float PanelX { get { return SessionRunner.Instance.Output.Camera.Left + 48f; } }

    /// <summary>
    /// The panel starts at the camera's top with a height of 0.
    /// </summary>
    public StatusGauge() : base(PanelX, SessionRunner.Instance.Output.Camera.Top, PanelWidth, 0f, RowGap, ColumnGap, HudTheme.Instance, HudTheme.Instance.Dialog, 107u, 2u, 3u) { }

    public override void Prepare()
    {
        SetPosition(PanelX, SessionRunner.Instance.Output.Camera.Top);
    }

    protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
    {
        // Bevel opacity is 0.8 of the dialog's progress fraction, so a fully open dialog gives
        // 0.8.
        GameSession.Instance.Hud.DrawSolidBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.8f);
    }

    protected override ColoredLabel CreateLabel(float x, float y, float width)
    {
        // Labels are 8 high with text scale 6, while value labels are 6 high with scale 4.5.
        return new LargeDot(x, y, width, LabelSize);
    }

    protected override ColoredLabel CreateValueLabel(float x, float y, float width)
    {
        return new SmallDot(x, y, width, ValueLabelSize);
    }

    protected override BarBase CreateEditor(float x, float y, float width)
    {
        return new LevelBar(x, y, width, EditorSize);
    }

    protected override EnumEditor CreateEnumEditor(float x, float y, float width)
    {
        return new PlainBar(x, y, width, EditorSize);
    }

    public class LargeDot : ColoredLabel
    {

        public LargeDot(float x, float y, float width, float height) : base(x, y, width, height) { }

        public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float highlight) { }

        public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float highlight)
        {
            // White at alpha 192 of 255 before the fade, brighter than the value labels' 128.
            RgbaColor color = new RgbaColor(byte.MaxValue, byte.MaxValue, byte.MaxValue, 192);
            renderer.DrawTextAligned(2u, TextScale, x, y, Width, Height, TextId, TextAlign.MiddleLeft, TextStyle.Normal, color.ScaleAlphaPercent(dialog.Progress));
        }
    }

    public class SmallDot : ColoredLabel
    {

        public SmallDot(float x, float y, float width, float height) : base(x, y, width, height) { }

        public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float highlight) { }

        public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float highlight)
        {
            RgbaColor color = new RgbaColor(byte.MaxValue, byte.MaxValue, byte.MaxValue, 128);
            renderer.DrawTextAligned(2u, SmallTextScale, x, y, Width, Height, TextId, TextAlign.MiddleLeft, TextStyle.Normal, color.ScaleAlphaPercent(dialog.Progress));
        }
    }

    public class LevelBar : BarBase
    {

        public LevelBar(float x, float y, float width, float height) : base(x, y, width, height) { }

        public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float highlight) { }

        public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float highlight)
        {
            // A 75% black backing behind the editor.
            RgbaColor background = new RgbaColor(0f, 0f, 0f, 0.75f).ScaleAlphaPercent(dialog.Progress);
            renderer.DrawQuad(x, y, Width, Height, TextStyle.Normal, background);

            // The topmost editor glows at least half even when not highlighted: glow alpha is 0.70
            // × highlight / 100, so 50 gives 0.35 and 100 gives 0.70.
            if (IsTopmost && highlight < 50f)
                highlight = 50f;

            //Highlight
            RgbaColor transparent = new RgbaColor(0f, 0f, 0f, 0f).ScaleAlphaPercent(dialog.Progress);
            RgbaColor glow = new RgbaColor(0.80f, 0.90f, 0.90f, 0.70f * highlight / 100).ScaleAlphaPercent(dialog.Progress);
            // The gradient covers only the lower half, blending from the two transparent colours
            // to the two glow colours.
            renderer.DrawGradientQuad(x, y + Height / 2, Width, Height / 2, TextStyle.Normal, transparent, transparent, glow, glow);

            RgbaColor textColor;
            // Invalid input turns the text red at the same alpha.
            if (IsValid)
                textColor = new RgbaColor(1f, 1f, 1f, 0.75f).ScaleAlphaPercent(dialog.Progress);
            else
                textColor = new RgbaColor(1f, 0f, 0f, 0.75f).ScaleAlphaPercent(dialog.Progress);
            // Text comes from ContentBuilder and shows the caret when CaretVisible is set.
            renderer.DrawTextLayout(2u, TextScale, x, y, Width, Height, ContentBuilder(), TextAlign.MiddleLeft, TextStyle.Normal, textColor, CaretVisible);
        }
    }

    /// <summary>
    /// Draws like LevelBar, except that the topmost entry gets no minimum highlight, the text is
    /// ValueText and no caret is drawn.
    /// </summary>
    public class PlainBar : EnumEditor
    {
        public PlainBar(float x, float y, float width, float height) : base(x, y, width, height) { }

        public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float highlight) { }

        public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float highlight)
        {
            RgbaColor background = new RgbaColor(0f, 0f, 0f, 0.75f).ScaleAlphaPercent(dialog.Progress);
            renderer.DrawQuad(x, y, Width, Height, TextStyle.Normal, background);

            //Highlight
            RgbaColor transparent = new RgbaColor(0f, 0f, 0f, 0f).ScaleAlphaPercent(dialog.Progress);
            RgbaColor glow = new RgbaColor(0.80f, 0.90f, 0.90f, 0.70f * highlight / 100).ScaleAlphaPercent(dialog.Progress);
            renderer.DrawGradientQuad(x, y + Height / 2, Width, Height / 2, TextStyle.Normal, transparent, transparent, glow, glow);

            RgbaColor textColor;
            if (IsValid)
                textColor = new RgbaColor(1f, 1f, 1f, 0.75f).ScaleAlphaPercent(dialog.Progress);
            else
                textColor = new RgbaColor(1f, 0f, 0f, 0.75f).ScaleAlphaPercent(dialog.Progress);

            renderer.DrawTextLayout(2u, TextScale, x, y, Width, Height, ValueText, TextAlign.MiddleLeft, TextStyle.Normal, textColor, false);
        }
    }
}
