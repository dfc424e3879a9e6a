/// <summary>
/// An empty, invisible toolbar entry.
/// </summary>
internal class Spacer : Widget
{
    /// <summary>
    /// Zero position and size, hidden, and both draw overrides are empty.
    /// </summary>
    public Spacer() : base(0f, 0f, 0f, 0f)
    {
        IsVisible = false;
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge)
    {
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge)
    {
    }
}
