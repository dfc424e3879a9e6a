/*
 * The group holds its child items and an open flag. Update copies that flag to every child's
 * visibility, so opening or closing the flyout shows on the next Update. Selection is stored in
 * the ToggleItems themselves; AddChild links each one back to the group so selecting it can clear
 * the others. Select closes and deactivates every sibling group under the same parent before
 * opening this one. Each draw pass renders the group's frame hook and then the selected item in
 * the button's place.
 */
using System.Collections.Generic;

/// <summary>
/// A toolbar button showing the selected item of its group; activating it opens the
/// flyout of its items (and closes the other groups of the same panel).
/// </summary>
internal class ToggleGroup : RectItem
{
    /// <summary>
    /// Kept in insertion order, and FindSelected returns the first selected item in that order.
    /// Non-ToggleItem children are shown and hidden but can never be selected.
    /// </summary>
    private List<RectItem> items = new List<RectItem>();
    private bool open;
    /// <summary>
    /// Set only by Select. Closing through Activate leaves it true, so ActiveGroup can return a
    /// group whose flyout is closed.
    /// </summary>
    private bool active;

    public ToggleGroup(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    public bool IsOpen
    {
        get { return open; }
        set { open = value; }
    }

    public void AddChild(RectItem item)
    {
        items.Add(item);
        // A new child takes the current open state right away instead of waiting for the next
        // Update.
        item.IsVisible = open;
        ToggleItem toggle = item as ToggleItem;
        if (toggle != null)
        {
            toggle.Group = this;
        }
    }

    public RectItem FindSelected()
    {
        foreach (RectItem item in items)
        {
            ToggleItem toggle = item as ToggleItem;
            if (toggle != null && toggle.IsSelected)
            {
                return toggle;
            }
        }

        // Returns null when no item is selected; the draw methods then show only the frame.
        return null;
    }

    internal void ClearSelection()
    {
        foreach (RectItem item in items)
        {
            ToggleItem toggle = item as ToggleItem;
            if (toggle != null)
            {
                toggle.IsSelected = false;
            }
        }
    }

    public void Select()
    {
        for (uint index = 0; index < Parent.ChildCount; index++)
        {
            ToggleGroup other = Parent.GetChild(index) as ToggleGroup;
            if (other != null)
            {
                // Writes the siblings' fields directly. Their items stay visible until those
                // groups run Update.
                other.open = false;
                other.active = false;
            }
        }

        // Set after the loop, because the loop also clears this group when it is one of the
        // parent's children.
        open = true;
        active = true;
    }

    /// <summary>
    /// The group of this panel selected last: the one whose selected item is the tool in use.
    /// </summary>
    public ToggleGroup ActiveGroup
    {
        get
        {
            for (uint index = 0; index < Parent.ChildCount; index++)
            {
                ToggleGroup other = Parent.GetChild(index) as ToggleGroup;
                if (other != null && other.active)
                {
                    return other;
                }
            }

            return null;
        }
    }

    public override void Activate()
    {
        // An open group closes but stays active; a closed group goes through Select and closes its
        // siblings.
        if (open)
        {
            open = false;
        }
        else
        {
            Select();
        }
    }

    public override void Update()
    {
        foreach (RectItem item in items)
        {
            item.IsVisible = open;
        }
    }

    /// <summary>
    /// Empty hooks for subclasses to draw the button frame in the sprite and overlay passes.
    /// </summary>
    public virtual void RenderFrame(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open)
    {
    }

    public virtual void DrawFrame(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open)
    {
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge)
    {
        RenderFrame(dialog, batch, x, y, charge, Width, Height, open);
        ToggleItem selected = FindSelected() as ToggleItem;
        if (selected != null)
        {
            // The selected item is drawn in the group's own box, with its selected argument fixed
            // to false.
            selected.Render(dialog, batch, x, y, charge, Width, Height, open, false);
        }
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge)
    {
        DrawFrame(dialog, renderer, x, y, charge, Width, Height, open);
        ToggleItem selected = FindSelected() as ToggleItem;
        if (selected != null)
        {
            selected.Draw(dialog, renderer, x, y, charge, Width, Height, open, false);
        }
    }
}
