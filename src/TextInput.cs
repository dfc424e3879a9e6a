/*
 * An editable text field backed by a StringBuilder that accepts only characters listed in
 * AllowedChars and never grows past MaxLength. SetText, SetTextBuilder and the Text setter filter
 * a whole string and notify the owner. OnKeyPress and OnBackspace edit one character and also
 * raise the owner's character-input callback. Activation asks the session output to begin text
 * input, passing SendOnBlur. Drawing uses FocusColor while active, blinks a cursor once the screen
 * transition finishes, and enlarges the font with highlight.
 */
using System;
using OpenTK;
using System.Text;
using System.Linq;
using SimpleEngineDotNet;

class TextInput : Entity
{
    public TextInput(ControlData data)
      : this(data.TextInput)
    {
    }
    public TextInput(ControlData.SliderStyle style)
      : base(style)
    {
        this.fontId = style.FontId;
        this.fontSize = style.FontSize;
        this.expansionFactor = style.ExpansionFactor;
        this.letterSpacing = style.LetterSpacing;
        this.alignment = style.Alignment;
        this.text = new StringBuilder();
        // Defaults to ten characters from the string-table set; LatinTextInput widens both.
        this.maxLength = 10U;
        this.allowedChars = StringTable.Get(20673);
        this.style = style.Style;
        this.activeColor = style.Color;
        this.focusColor = style.FocusColor;
        this.sendOnBlur = false;
    }

    public void Configure(uint fontId, float fontSize, TextAlign alignment = TextAlign.MiddleLeft, float letterSpacing = 0.0f)
    {
        this.fontId = fontId;
        this.fontSize = fontSize;
        this.letterSpacing = letterSpacing;
        this.alignment = alignment;
    }

    public uint FontId
    {
        get
        {
            return this.fontId;
        }
        set
        {
            this.fontId = value;
        }
    }

    public float FontSize
    {
        get
        {
            return this.fontSize;
        }
        set
        {
            this.fontSize = value;
        }
    }

    public float LetterSpacing
    {
        get
        {
            return this.letterSpacing;
        }
        set
        {
            this.letterSpacing = value;
        }
    }

    public TextAlign Alignment
    {
        get
        {
            return this.alignment;
        }
        set
        {
            this.alignment = value;
        }
    }

    public void SetText(string value)
    {
        // Clears first, then copies characters in order, dropping any that are not allowed or past
        // MaxLength; with MaxLength 3 and only letters allowed, "a-bcd" becomes "abc". The owner
        // must exist and is notified even when the text is unchanged.
        this.text.Length = 0;
        foreach (char c in value)
        {
            if (this.allowedChars.Contains<char>(c) && this.text.Length < this.MaxLength)
                this.text.Append(c);
        }
        this.Owner.OnItemChanged(this);
    }

    public void SetTextBuilder(StringBuilder value)
    {
        // Applies the same filtering and notification as SetText, reading from a StringBuilder
        // instead of a string.
        this.text.Length = 0;
        for (int index = 0; index < value.Length; ++index)
        {
            char ch = value[index];
            if (this.allowedChars.Contains<char>(ch) && this.text.Length < this.MaxLength)
                this.text.Append(ch);
        }
        this.Owner.OnItemChanged(this);
    }

    public string Text
    {
        get
        {
            return this.text.ToString();
        }
        set
        {
            this.SetText(value);
        }
    }

    public uint MaxLength
    {
        get
        {
            return this.maxLength;
        }
        set
        {
            this.maxLength = value;
            // Shrinking the limit cuts existing text from the end without notifying the owner.
            if (this.text.Length <= this.maxLength)
                return;
            this.text.Length = (int)this.maxLength;
        }
    }

    public string AllowedChars
    {
        get
        {
            return this.allowedChars;
        }
        set
        {
            this.allowedChars = value;
        }
    }

    public TextStyle Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    public RgbaColor ActiveColor
    {
        get
        {
            return this.activeColor;
        }
        set
        {
            this.activeColor = value;
        }
    }

    public RgbaColor FocusColor
    {
        get
        {
            return this.focusColor;
        }
        set
        {
            this.focusColor = value;
        }
    }

    public float ExpansionFactor
    {
        get
        {
            return this.expansionFactor;
        }
        set
        {
            this.expansionFactor = value;
        }
    }

    public float GetScaledSize(float highlight)
    {
        // Size grows linearly with highlight as a percentage: font 10, factor 1.5 and highlight 50
        // give 10 + 10 * 0.5 * 0.5 = 12.5, and highlight 100 gives 15.
        return this.FontSize + this.FontSize * (this.ExpansionFactor - 1f) * (highlight / 100f);
    }

    public bool CursorVisible
    {
        get
        {
            // The session's elapsed milliseconds modulo the 1000 ms period make the cursor visible
            // in the first half of each second and hidden in the second half.
            return SessionRunner.Instance.ElapsedMilliseconds % BlinkPeriod / 1000.0 < 0.5;
        }
    }

    public bool SendOnBlur
    {
        get
        {
            return this.sendOnBlur;
        }
        set
        {
            this.sendOnBlur = value;
        }
    }

    /// <summary>
    /// Does nothing on each Apply; editing arrives only through the key press and backspace
    /// callbacks.
    /// </summary>
    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
    }

    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        RgbaColor color = this.ActiveColor;
        // While active the focus colour wins over hover blending, and the disabled fade is applied
        // last.
        if (this.IsActive)
            color = this.focusColor;
        else if (highlight > 0.0)
            color = color.LerpPercent(this.focusColor, highlight);
        if (!this.IsEnabled)
            color = this.Fade(color);
        // The cursor is drawn only while active, during the visible half of the blink, and when
        // screen progress is exactly 100.
        bool showCursor = this.IsActive && this.CursorVisible && screen.Progress == 100.0;
        renderer.DrawTextLayout(this.FontId, this.GetScaledSize(highlight), x, y, this.SizeX, this.SizeY, this.text, this.Alignment, this.Style, color.ScaleAlphaPercent(screen.Progress), showCursor, this.LetterSpacing);
    }

    public float MeasuredWidth
    {
        get
        {
            // Measures at the unscaled font size, so highlight expansion is not included.
            return SessionRunner.Instance.TextMeasurer.MeasureTextWidth(this.fontId, this.fontSize, this.text, this.LetterSpacing);
        }
    }

    /// <summary>
    /// IsBlocking and IsStatic both follow IsEnabled.
    /// </summary>
    public override bool IsBlocking { get { return this.IsEnabled; } }

    public override bool IsStatic { get { return this.IsEnabled; } }

    public override bool Intersects(MenuScreen screen, float left, float top, float pointX, float pointY)
    {
        if (!this.IsEnabled)
            return false;
        if (pointX < left)
            return false;
        if ((double)pointX > (double)left + (double)this.SizeX)
            return false;
        if (pointY < top)
            return false;
        if ((double)pointY <= (double)top + (double)this.SizeY)
            return true;
        else
            return false;
    }

    internal override void OnActivated()
    {
        base.OnActivated();
        SessionRunner.Instance.Output.BeginTextInput(this.sendOnBlur);
    }

    internal override void OnKeyPress(char c)
    {
        // Characters beyond the limit or outside AllowedChars are dropped without notice; accepted
        // ones raise both OnItemChanged and OnCharacterInput.
        if (this.text.Length >= this.maxLength)
            return;
        if (!this.allowedChars.Contains<char>(c))
            return;
        this.text.Append(c);
        this.Owner.OnItemChanged(this);
        this.Owner.OnCharacterInput(this);
    }

    internal override void OnBackspace()
    {
        // Removes only the last character; on empty text nothing changes and the owner is not
        // notified.
        if (this.text.Length <= 0)
            return;
        --this.text.Length;
        this.Owner.OnItemChanged(this);
        this.Owner.OnCharacterInput(this);
    }

    private const long BlinkPeriod = 1000;
    private const string DefaultAllowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 ";
    private uint fontId;
    private float fontSize;
    private float expansionFactor;
    private float letterSpacing;
    private TextAlign alignment;
    private StringBuilder text;
    private uint maxLength;
    private string allowedChars;
    private TextStyle style;
    private RgbaColor activeColor;
    private RgbaColor focusColor;
    private bool sendOnBlur;
}
