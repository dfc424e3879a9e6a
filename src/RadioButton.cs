/*
 * A button that belongs to a radio group and tracks whether it is the selected member. A group is
 * the run of consecutive RadioButton items in the owner's item list that contains this button.
 * FindGroupStart scans backward to the first non-radio item, and the group methods scan forward
 * from there until a non-radio item or the end. Activation selects the button, clears the rest of
 * its run and notifies the owner.
 */
using System;
using OpenTK;
using SimpleEngineDotNet;

class RadioButton : Button
{
    public RadioButton(ControlData data)
      : this(data.RadioButton, StringRegistry.DefaultKey)
    {
    }
    public RadioButton(ControlData data, uint key)
      : this(data.RadioButton, key)
    {
    }
    public RadioButton(ControlData.PressedStyle style)
      : this(style, StringRegistry.DefaultKey)
    {
    }
    public RadioButton(ControlData.PressedStyle style, uint key)
      : base(style, key)
    {
        this.selected = false;
        this.groupIndex = 0;
        this.selectedColor = style.SelectedColor;
    }

    public RgbaColor SelectedColor
    {
        get
        {
            return this.selectedColor;
        }
        set
        {
            this.selectedColor = value;
        }
    }

    public int GroupIndex
    {
        get
        {
            return this.groupIndex;
        }
        set
        {
            this.groupIndex = value;
        }
    }

    /// <summary>
    /// Clears only the selected flags and does not notify the owner. It does nothing without an
    /// owner or when this button is not among the owner's items.
    /// </summary>
    public void ClearGroupSelection()
    {
        if (this.Owner == null)
            return;
        uint? start = this.FindGroupStart();
        if (!start.HasValue)
            return;
        for (uint index = start.Value; index < this.Owner.ItemCount; ++index)
        {
            RadioButton button = this.Owner.GetItem(index) as RadioButton;
            if (button == null)
                break;
            button.selected = false;
        }
    }

    public void Select()
    {
        this.ClearGroupSelection();
        this.selected = true;
    }

    /// <summary>
    /// Selects the first group member whose GroupIndex matches. If none matches, the group is left
    /// with nothing selected.
    /// </summary>
    public void SelectIndex(int groupIndex)
    {
        this.ClearGroupSelection();
        if (this.Owner == null)
            return;
        uint? start = this.FindGroupStart();
        if (!start.HasValue)
            return;
        for (uint index = start.Value; index < this.Owner.ItemCount; ++index)
        {
            RadioButton button = this.Owner.GetItem(index) as RadioButton;
            if (button == null)
                break;
            if (button.GroupIndex == groupIndex)
            {
                button.selected = true;
                break;
            }
        }
    }

    public bool IsSelected
    {
        get
        {
            return this.selected;
        }
    }

    /// <summary>
    /// Returns the first selected member of the whole group, which may sit before this button, or
    /// null when none is selected.
    /// </summary>
    public RadioButton SelectedButton
    {
        get
        {
            if (this.Owner == null)
                return null;
            uint? start = this.FindGroupStart();
            if (!start.HasValue)
                return null;
            for (uint index = start.Value; index < this.Owner.ItemCount; ++index)
            {
                RadioButton button = this.Owner.GetItem(index) as RadioButton;
                if (button == null)
                    return null;
                if (button.selected)
                    return button;
            }
            return null;
        }
    }

    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        RgbaColor color;
        // SelectedColor overrides hover blending; the disabled fade is applied after either, and
        // alpha is scaled by the screen's progress.
        if (this.IsSelected)
        {
            color = this.SelectedColor;
        }
        else
        {
            color = this.Tint;
            if (highlight > 0f)
                color = color.LerpPercent(this.HoverColor, highlight);
        }
        if (!this.IsEnabled)
            color = this.Fade(color);
        renderer.DrawTextLayout(this.FontId, this.ScaleFor(highlight), x, y, this.SizeX, this.SizeY, this.TextBuilder, this.Alignment, this.Style, color.ScaleAlphaPercent(screen.Progress), false, this.LetterSpacing);
    }

    /// <summary>
    /// Re-activating an already selected button returns early, so the owner hears OnItemChanged
    /// only when the selection actually changes.
    /// </summary>
    internal override void OnActivated()
    {
        base.OnActivated();
        if (this.selected)
            return;
        this.Select();
        if (this.Owner == null)
            return;
        this.Owner.OnItemChanged(this);
    }

    /// <summary>
    /// For items [label, r1, r2, r3] with this = r3, the scan finds index 3, checks items 2 and 1
    /// (radio) and 0 (label), then returns 1. It returns 0 when radios reach the list start, and
    /// null without an owner or if this button is absent.
    /// </summary>
    private uint? FindGroupStart()
    {
        if (this.Owner == null)
            return null;
        for (uint index = 0U; index < this.Owner.ItemCount; ++index)
        {
            if (this.Owner.GetItem(index) == this)
            {
                for (; index > 0U; --index)
                {
                    RadioButton button = this.Owner.GetItem(index - 1U) as RadioButton;
                    if (button == null)
                        return index;
                }
                return 0U;
            }
        }
        return null;
    }

    private bool selected;
    private int groupIndex;
    private RgbaColor selectedColor;
}
