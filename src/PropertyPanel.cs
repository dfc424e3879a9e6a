/*
 * Builds a set of rows for one target object: a title row, a row for a text id, then one
 * label-and-editor row per public writable property marked with PropertyAttribute, sorted by the
 * attribute's Order. Rows are laid out top to bottom, each split between label and editor by the
 * two shares, and the panel's height ends at the last row. ReloadValues and IsValid then walk the
 * children that implement IBinding.
 */
using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// A panel of labelled editors for the [Property] properties of one bound object.
/// </summary>
internal abstract class PropertyPanel : Panel
{
    private float x;
    private float y;
    private float width;
    private float height;
    private float rowGap;
    private float colGap;
    private uint titleId;
    private uint labelShare;
    private uint editorShare;
    private uint textId;
    private object target;

    public PropertyPanel(float x, float y, float width, float height, float rowGap, float colGap, ControlData data, ControlData.BaseStyle style, uint titleId, uint labelShare, uint editorShare)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
        this.rowGap = rowGap;
        this.colGap = colGap;
        this.titleId = titleId;
        this.labelShare = labelShare;
        this.editorShare = editorShare;
    }

    public override float X { get { return x; } }

    public override float Y { get { return y; } }

    public override float Width { get { return width; } set { width = value; } }

    public override float Height { get { return height; } set { height = value; } }

    public void SetPosition(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    protected abstract ColoredLabel CreateLabel(float x, float y, float width);

    protected abstract ColoredLabel CreateValueLabel(float x, float y, float width);

    protected abstract BarBase CreateEditor(float x, float y, float width);

    protected abstract EnumEditor CreateEnumEditor(float x, float y, float width);

    /// <summary>
    /// Shows the properties of the target under the text id; rebuilt only when either changes.
    /// </summary>
    public void Bind(uint textId, object target)
    {
        // The target is compared by reference; an unchanged pair keeps the current children and
        // their edits.
        if (target == this.target && textId == this.textId)
        {
            return;
        }

        this.target = target;
        this.textId = textId;
        ClearChildren();
        float top = AddLabel(CreateLabel(0f, 0f, width), titleId);
        top = AddLabel(CreateValueLabel(0f, top, width), textId);
        // Splits each row by share: width 300, colGap 20 and shares 1 and 2 give (300 - 20) * 1 /
        // 3 ≈ 93.3 for labels. The shares must not both be zero.
        float labelWidth = (width - colGap) * labelShare / (labelShare + editorShare);
        // The target must be non-null here, since its type is read by reflection.
        var properties = target.GetType().GetProperties()
            .Select(p => new { Info = p, Attribute = (PropertyAttribute)Attribute.GetCustomAttribute(p, typeof(PropertyAttribute)) })
            .Where(p => p.Attribute != null && p.Info.CanWrite)
            .OrderBy(p => p.Attribute.Order);
        foreach (var property in properties)
        {
            ColoredLabel label = CreateLabel(0f, top, labelWidth);
            // The attribute's Order also serves as the label's text id.
            label.TextId = property.Attribute.Order;
            AddChild(label);
            Widget editor;
            // Enum properties get an EnumEditor and all others a BarBase, both placed to the right
            // of the label column.
            if (property.Info.PropertyType.IsEnum)
            {
                EnumEditor enumEditor = CreateEnumEditor(labelWidth + colGap, top, width - labelWidth - colGap);
                enumEditor.BindProperty(target, property.Info);
                editor = enumEditor;
            }
            else
            {
                BarBase valueEditor = CreateEditor(labelWidth + colGap, top, width - labelWidth - colGap);
                valueEditor.BindProperty(target, property.Info);
                editor = valueEditor;
            }

            AddChild(editor);
            // Each row is as tall as its taller widget, so rows never overlap.
            top += Math.Max(label.Height, editor.Height) + rowGap;
        }

        // Includes the trailing rowGap after the last row.
        height = top;
    }

    /// <summary>
    /// Reads every editor's value back from its bound property.
    /// </summary>
    public void ReloadValues()
    {
        for (uint index = 0; index < ChildCount; index++)
        {
            IBinding binding = GetChild(index) as IBinding;
            if (binding != null)
            {
                // Looks the property up again by name and rebinds it, so the editor reads the
                // target's current value.
                binding.BindProperty(binding.Target, binding.Target.GetType().GetProperty(binding.PropertyName));
            }
        }
    }

    public bool IsValid
    {
        get
        {
            // True when no bound child reports invalid, including when there are none.
            for (uint index = 0; index < ChildCount; index++)
            {
                IBinding binding = GetChild(index) as IBinding;
                if (binding != null && !binding.IsValid)
                {
                    return false;
                }
            }

            return true;
        }
    }

    private float AddLabel(ColoredLabel label, uint key)
    {
        label.TextId = key;
        AddChild(label);
        // The next row's top is the label's own y plus its height plus rowGap.
        return label.OffsetY + label.Height + rowGap;
    }
}
