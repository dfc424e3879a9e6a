/*
 * Holds an enum value and keeps its display text, looked up by the value's text id, in one reused
 * builder. Activating steps to the next value in Enum.GetValues order and wraps around. The
 * overlay draws that text centred, faded by the dialog's progress.
 */
using System;
using System.Text;

/// <summary>
/// A widget showing an enum value by its text; activating it steps to the next value.
/// </summary>
internal class EnumSelector : Widget
{
    private Enum value;
    private StringBuilder valueText = new StringBuilder();

    public EnumSelector(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    public Enum Value
    {
        get { return value; }
        set
        {
            this.value = value;
            // Clearing rather than replacing keeps the builder that ValueText hands out current.
            valueText.Length = 0;
            valueText.Append(SessionRunner.Instance.Registry.GetText(CodeAttribute.GetTextId(value)));
        }
    }

    public StringBuilder ValueText
    {
        get { return valueText; }
    }

    public override void Activate()
    {
        Array values = Enum.GetValues(value.GetType());
        // A value not found gives -1, so index 0.
        int index = Array.IndexOf(values, value) + 1;
        // With three values, stepping from index 2 gives 3, which wraps to 0.
        Value = (Enum)values.GetValue(index < values.Length ? index : 0);
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge)
    {
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge)
    {
        // The text is 0.8 of the widget's height.
        renderer.DrawTextLayout(0u, Height * 0.8f, x, y, Width, Height, valueText, TextAlign.Center, TextStyle.Normal,
            new RgbaColor(255, 255, 255, 255).ScaleAlphaPercent(dialog.Progress), false, null);
    }
}
