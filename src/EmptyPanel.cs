/// <summary>
/// A panel that draws nothing
/// </summary>
class EmptyPanel : AnchoredPanel
{
    public EmptyPanel() : base(AnchoredPanel.VerticalAnchor.Top, UnsetValue, 0f, AnchoredPanel.HorizontalAnchor.Left)
    {
    }

    protected override void DrawBackground(Dialog parent, SpriteBatch batch, float left, float top, float width, float height)
    {
    }
}
