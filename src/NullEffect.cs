/// <summary>
/// A panel that draws nothing
/// </summary>
class NullEffect : AnchoredPanel
{
    public NullEffect() : base(AnchoredPanel.VerticalAlign2.Top, UnsetValue, 0f, AnchoredPanel.HorizontalAlign2.Left)
    {
    }

    protected override void DrawBackground(Dialog parent, SpriteBatch batch, float left, float top, float width, float height)
    {
    }
}
