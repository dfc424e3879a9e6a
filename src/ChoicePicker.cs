/*
 * A button that also shows a chosen enum value and steps to the next one each time it is
 * activated. Drawing appends a separator string to the button's own label, followed by either the
 * value's registry text or a placeholder string. Every change to the value, including the
 * stepping, is reported to the owner through the SelectedValue setter.
 */
using System;
using System.Text;

internal class ChoicePicker : Button
{
    #region Fields

    private Enum selectedValue;
    private StringBuilder displayBuilder = new StringBuilder();

    #endregion

    #region Constructors

    public ChoicePicker(ControlData data) : this(data.ChoicePicker, StringRegistry.DefaultKey)
    {
    }

    public ChoicePicker(ControlData data, uint textId) : this(data.ChoicePicker, textId)
    {
    }

    public ChoicePicker(ControlData.HighlightStyle style) : this(style, StringRegistry.DefaultKey)
    {
    }

    public ChoicePicker(ControlData.HighlightStyle style, uint textId) : base(style, textId)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Values are matched by name through ToString. After a match the index moves on and wraps to 0
    /// past the end, so the last member steps back to the first. With no value set, activation runs
    /// only the base behavior.
    /// </summary>
    internal override void OnActivated()
    {
        base.OnActivated();
        if (selectedValue == null)
        {
            return;
        }
        Array values = Enum.GetValues(selectedValue.GetType());
        for (int index = 0; index < values.Length; index++)
        {
            if (selectedValue.ToString() == values.GetValue(index).ToString())
            {
                index++;
                if (index >= values.Length)
                {
                    index = 0;
                }
                SelectedValue = (Enum)values.GetValue(index);
            }
        }
    }

    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        RgbaColor color = Tint;
        if (highlight > 0f)
        {
            color = color.LerpPercent(HoverColor, highlight);
        }
        if (!IsEnabled)
        {
            color = Fade(color);
        }
        // The builder is kept between draws, so its length is reset to zero before the label is
        // copied in.
        displayBuilder.Length = 0;
        displayBuilder.Append(TextBuilder);
        displayBuilder.Append(StringTable.Get(31047));
        if (selectedValue == null)
        {
            displayBuilder.Append(StringTable.Get(31042));
        }
        else
        {
            displayBuilder.Append(DisplayText);
        }
        renderer.DrawTextLayout(FontId, ScaleFor(highlight), x, y, SizeX, SizeY, displayBuilder,
            Alignment, Style, color.ScaleAlphaPercent(screen.Progress), false, LetterSpacing);
    }

    #endregion

    #region Properties

    protected StringBuilder DisplayText
    {
        // Resolves the text id attached to the current enum value and looks it up in the running
        // session's registry. DrawEntity reads this only when a value is set.
        get { return SessionRunner.Instance.Registry.GetText(CodeAttribute.GetTextId(selectedValue)); }
    }

    public Enum SelectedValue
    {
        get { return selectedValue; }
        set
        {
            selectedValue = value;
            if (Owner != null)
            {
                Owner.OnItemChanged(this);
            }
        }
    }

    #endregion
}
