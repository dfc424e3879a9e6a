/*
 * Draws a label as a bordered gradient box in the given color with centered text on top. Both the
 * box and the text brighten with the highlight value and fade with the dialog's Progress.
 */
using System.Text;

/// <summary>
/// A colored box with centered text
/// </summary>
class TextLabel2 : RectItem
{
    private const float BORDER_SCALE = 0.1f;
    private const float TEXT_SCALE = 0.6f;

    private uint privFontId;
    private StringBuilder privText;
    private RgbColor privColor;

    public TextLabel2(uint font_id, string text, RgbColor color) : base(0f, 0f, 0f, 0f)
    {
        privFontId = font_id;
        privText = new StringBuilder(text);
        privColor = color;
    }

    public override void DrawWidget(Dialog parent, SpriteBatch batch, float x, float y, float highlight)
    {
    }

    public override void DrawOverlay(Dialog parent, Renderer2 renderer, float x, float y, float highlight)
    {
        // At highlight 0 the box alpha runs from 0.5 at the top to 0.2 at the bottom; at 100 it
        // runs from 0.7 to 0.35.
        RgbaColor top_color = new RgbaColor(privColor, 0.5f + 0.2f * highlight / 100f).ScaleAlphaPercent(parent.Progress);
        RgbaColor bottom_color = new RgbaColor(privColor, 0.2f + 0.15f * highlight / 100f).ScaleAlphaPercent(parent.Progress);
        float border = Height * BORDER_SCALE;

        renderer.DrawGradientQuad(x + border, y + border, Width - border * 2f, Height - border * 2f, TextStyle.Normal, top_color, top_color, bottom_color, bottom_color);

        RgbaColor text_color = new RgbaColor(1f, 1f, 1f, 0.75f + 0.25f * highlight / 100f);

        // Unlike the box, the text spans the full width and height rather than the bordered inset.
        renderer.DrawTextLayout(privFontId, Height * TEXT_SCALE, x, y, Width, Height, privText, TextAlign.Center, TextStyle.Normal, text_color.ScaleAlphaPercent(parent.Progress), false, null);
    }
}
