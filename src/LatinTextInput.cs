/*
 * Text input preset allowing up to 256 characters drawn from the 224 code points from space
 * through 255, with SendOnBlur enabled.
 */
using System.Text;

class LatinTextInput : TextInput
{
    public LatinTextInput(ControlData data)
        : this(data.TextInput)
    {
    }

    public LatinTextInput(ControlData.SliderStyle style)
        : base(style)
    {
        this.MaxLength = 256U;
        StringBuilder stringBuilder = new StringBuilder(224);
        for (char ch = ' '; ch < 256; ++ch)
            stringBuilder.Append(ch);
        this.AllowedChars = stringBuilder.ToString();
        this.SendOnBlur = true;
    }
}
