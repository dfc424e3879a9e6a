/// <summary>
/// A widget showing the text of one text id.
/// </summary>
internal class ColoredLabel : Widget
{
    private uint colorKey = StringRegistry.DefaultKey;

    public ColoredLabel(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    public uint ColorKey
    {
        get { return colorKey; }
        set { colorKey = value; }
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge)
    {
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge)
    {
        renderer.DrawTextAligned(0u, Height * 0.8f, x, y, Width, Height, colorKey, TextAlign.MiddleLeft, TextStyle.Normal,
            new RgbaColor((byte)255, (byte)255, (byte)255, (byte)255).ScaleAlphaPercent(dialog.Progress), null);
    }
}
