/// <summary>
/// A widget showing the text of one text id.
/// </summary>
internal abstract class ColoredLabel : Widget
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
}
