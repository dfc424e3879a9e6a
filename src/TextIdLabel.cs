/// <summary>
/// A widget showing the text of one text id.
/// </summary>
internal abstract class TextIdLabel : Widget
{
    private uint textId = StringRegistry.DefaultKey;

    public TextIdLabel(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    public uint TextId
    {
        get { return textId; }
        set { textId = value; }
    }
}
