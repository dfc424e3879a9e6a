/// <summary>
/// A widget showing the text of one text id.
/// </summary>
internal abstract class ColoredLabel : Widget
{
    /// <summary>
    /// Holds StringRegistry.DefaultKey until a text id is assigned.
    /// </summary>
    private uint textId = StringRegistry.DefaultKey;

    public ColoredLabel(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    public uint TextId
    {
        get { return textId; }
        set { textId = value; }
    }
}
