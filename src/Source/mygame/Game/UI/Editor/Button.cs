using System;

internal class Button : CachedTextDrawable
{
    #region Fields

    private RgbaColor tint2;
    private float scale;

    #endregion

    #region Constructors

    public Button(ControlData data) : this(data.Highlight, StringRegistry.DefaultKey)
    {
    }

    public Button(ControlData data, uint glyphId) : this(data.Highlight, glyphId)
    {
    }

    public Button(ControlData.HighlightStyle style) : this(style, StringRegistry.DefaultKey)
    {
    }

    public Button(ControlData.HighlightStyle style, uint glyphId) : base(style, glyphId)
    {
        tint2 = style.Fill;
        scale = style.Zoom;
    }

    #endregion

    #region Properties

    public RgbaColor Tint2
    {
        get { return tint2; }
        set { tint2 = value; }
    }

    public float Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public override bool IsBlocking
    {
        get { return IsEnabled; }
    }

    #endregion

    #region Methods

    public float ScaleFor(float percent)
    {
        return LineSpacing + LineSpacing * (Scale - 1f) * (percent / 100f);
    }

    public override void Apply(MenuScreen screen, float x, float y, bool pressed)
    {
    }

    public override void DrawEntity(MenuScreen screen, IScreenRenderer renderer, float x, float y, float highlight)
    {
        RgbaColor color = Tint;
        if (highlight > 0f)
        {
            color = color.LerpPercent(tint2, highlight);
        }
        if (!IsEnabled)
        {
            color = Fade(color);
        }
        renderer.DrawTextLayout(GlyphId, ScaleFor(highlight), x, y, SizeX, SizeY, TextBuilder,
            Alignment, Font, color.ScaleAlphaPercent(screen.Progress), false, WrapWidth);
    }

    public override bool Intersects(MenuScreen screen, float left, float top, float pointX, float pointY)
    {
        if (!IsEnabled)
        {
            return false;
        }
        if (pointX < left)
        {
            return false;
        }
        if (pointX > left + SizeX)
        {
            return false;
        }
        if (pointY < top)
        {
            return false;
        }
        if (pointY > top + SizeY)
        {
            return false;
        }
        return true;
    }

    #endregion
}
