/// <summary>
/// A toolbar item of a ToggleGroup: selecting it clears the other items of its group.
/// </summary>
internal class ToggleItem : RectItem
{
    /// <summary>
    /// Set by ToggleGroup.AddChild; it stays null for an item that was never added to a group.
    /// </summary>
    private ToggleGroup group;
    private bool selected;

    public ToggleItem(float x, float y, float width, float height, uint textId) : base(x, y, width, height, textId)
    {
    }

    internal ToggleGroup Group
    {
        get { return group; }
        set { group = value; }
    }

    public bool IsSelected
    {
        get { return selected; }
        set { selected = value; }
    }

    public void Select()
    {
        // Clears every item in the group, this one included, before marking this one. Without a
        // group, only this item changes.
        if (group != null)
        {
            group.ClearSelection();
        }

        selected = true;
    }

    public override void Activate()
    {
        Select();
        if (group != null)
        {
            // Closing the flyout here means the group's next Update hides all its items.
            group.IsOpen = false;
        }
    }

    public virtual void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
    {
    }

    public virtual void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
    {
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge)
    {
        // Drawn as a flyout entry, with open fixed to false and this item's own selected flag.
        Render(dialog, batch, x, y, charge, Width, Height, false, selected);
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge)
    {
        Draw(dialog, renderer, x, y, charge, Width, Height, false, selected);
    }
}
