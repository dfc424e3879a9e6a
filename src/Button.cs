/*
 * A text control that blends toward a hover color and grows while highlighted, and fades when
 * disabled. All four constructors funnel into the style-and-text-id one. That constructor copies
 * the hover color and scale out of the highlight style so they can be changed per button
 * afterwards. Drawing and hit testing both rely on the size, tint and enabled state inherited from
 * the cached-text base.
 */
using System;

internal class Button : CachedTextDrawable
{
    #region Fields

    private RgbaColor hoverColor;
    private float hoverScale;

    #endregion

    #region Constructors

    public Button(ControlData data) : this(data.Highlight, StringRegistry.DefaultKey)
    {
    }

    public Button(ControlData data, uint textId) : this(data.Highlight, textId)
    {
    }

    public Button(ControlData.HighlightStyle style) : this(style, StringRegistry.DefaultKey)
    {
    }

    public Button(ControlData.HighlightStyle style, uint textId) : base(style, textId)
    {
        hoverColor = style.HoverColor;
        hoverScale = style.HoverScale;
    }

    #endregion

    #region Properties

    public RgbaColor HoverColor
    {
        get { return hoverColor; }
        set { hoverColor = value; }
    }

    public float HoverScale
    {
        get { return hoverScale; }
        set { hoverScale = value; }
    }

    /// <summary>
    /// A button reports itself as blocking exactly when it is enabled.
    /// </summary>
    public override bool IsBlocking
    {
        get { return IsEnabled; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Grows the font size linearly from FontSize at 0 percent to FontSize times HoverScale at 100
    /// percent. With FontSize 20 and HoverScale 1.1, 50 percent gives 20 + 20 * 0.1 * 0.5 = 21.
    /// </summary>
    public float ScaleFor(float percent)
    {
        return FontSize + FontSize * (HoverScale - 1f) * (percent / 100f);
    }

    /// <summary>
    /// Applying a button does nothing.
    /// </summary>
    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
    }

    /// <summary>
    /// The highlight amount serves both as the blend percent toward the hover color and as the
    /// percent passed to ScaleFor. The disabled fade is applied after the hover blend, and the
    /// screen's Progress scales the final alpha.
    /// </summary>
    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        RgbaColor color = Tint;
        if (highlight > 0f)
        {
            color = color.LerpPercent(hoverColor, highlight);
        }
        if (!IsEnabled)
        {
            color = Fade(color);
        }
        renderer.DrawTextLayout(FontId, ScaleFor(highlight), x, y, SizeX, SizeY, TextBuilder,
            Alignment, Style, color.ScaleAlphaPercent(screen.Progress), false, LetterSpacing);
    }

    /// <summary>
    /// Points exactly on an edge count as inside, because only points strictly past the left,
    /// right, top or bottom bound are rejected. A disabled button never intersects.
    /// </summary>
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
