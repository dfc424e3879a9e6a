/// <summary>
/// A highlighted input field with a caret
/// </summary>
class SelectionHighlight : TextField
{
    /// <summary>
    /// Both scales are fractions of the field height: at a height of 40 the border is 4 and the
    /// text is drawn at size 24.
    /// </summary>
    private const float BORDER_SCALE = 0.1f;
    private const float TEXT_SCALE = 0.6f;

    private uint privFontId;

    public SelectionHighlight(uint font_id) : base(0f, 0f, 0f, 0f)
    {
        privFontId = font_id;
    }

    /// <summary>
    /// Empty, because all drawing happens in DrawOverlay.
    /// </summary>
    public override void DrawWidget(Dialog parent, SpriteBatch batch, float x, float y, float highlight)
    {
    }

    public override void DrawOverlay(Dialog parent, Renderer2 renderer, float x, float y, float highlight)
    {
        // The fill fades from transparent at the top to an alpha of 0.1 at the bottom, rising to
        // 0.15 at full highlight. ScaleAlphaPercent then scales each color by the dialog's
        // Progress, which is treated as a percentage.
        RgbaColor top_color = new RgbaColor(0.5f, 1f, 0.75f, 0f).ScaleAlphaPercent(parent.Progress);
        RgbaColor bottom_color = new RgbaColor(0.5f, 1f, 0.75f, 0.1f + 0.05f * highlight / 100f).ScaleAlphaPercent(parent.Progress);
        float border = Height * BORDER_SCALE;

        renderer.DrawGradientQuad(x + border, y + border, Width - border * 2f, Height - border * 2f, TextStyle.Normal, top_color, top_color, bottom_color, bottom_color);

        RgbaColor text_color = new RgbaColor(0.9f, 1f, 1f, 0.9f + 0.1f * highlight / 100f).ScaleAlphaPercent(parent.Progress);

        //Only show the caret when fully visible and on top
        bool show_caret = IsTopmost && CaretVisible && parent.Progress == 100f;

        renderer.DrawTextLayout(privFontId, Height * TEXT_SCALE, x + border * 2f, y, Width - border * 2f, Height, ContentBuilder(), TextAlign.Left, TextStyle.Normal, text_color, show_caret, null);
    }
}
