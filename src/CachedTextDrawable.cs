using System;
using System.Linq;
using System.Text;

/// <summary>
/// UI element with rendered text.
/// </summary>
class CachedTextDrawable : Entity
{
    private uint m_fontId;
    private float m_fontSize;
    private float m_letterSpacing;
    private TextAlign m_alignment;
    private uint m_stringId;
    private StringBuilder m_text;
    private TextStyle m_style;
    private RgbaColor m_color;

    public CachedTextDrawable(ControlData data)
        : this(data.Button, StringRegistry.DefaultKey)
    {}

    public CachedTextDrawable(ControlData data, uint stringId)
        : this(data.Button, stringId)
    {}

    public CachedTextDrawable(ControlData.ButtonStyle style)
        : this(style, StringRegistry.DefaultKey)
    { }

    public CachedTextDrawable(ControlData.ButtonStyle style, uint stringId)
        : base(style)
    {
        m_fontId = style.FontId;
        m_fontSize = style.FontSize;
        m_letterSpacing = style.LetterSpacing;
        m_alignment = style.Alignment;

        // DefaultKey marks text that did not come from a single registry id. It is set first so
        // SetId below starts from a known state.
        m_stringId = StringRegistry.DefaultKey; // At first, never succeed in comparison.
        m_text = new StringBuilder();
        // The constructor's string id and text are filled only here. Any id passed, including
        // DefaultKey, is looked up in the registry.
        SetId(stringId); // This sets both the string id and the display text.

        m_style = style.Style;
        m_color = style.Color;
    }

    public void Configure(uint fontId, float fontSize, TextAlign alignment = TextAlign.Center, float letterSpacing = 0.0f)
    {
        m_fontId = fontId;
        m_fontSize = fontSize;
        m_alignment = alignment;
        m_letterSpacing = letterSpacing;
    }

    #region Properties

    // Text renderer ID.

    public uint FontId
    {
        get { return m_fontId; }
        set { m_fontId = value; }
    }

    public float FontSize
    {
        get { return m_fontSize; }
        set { m_fontSize = value; }
    }

    public float LetterSpacing
    {
        get { return m_letterSpacing; }
        set { m_letterSpacing = value; }
    }

    // Text justification/draw mode.

    public TextAlign Alignment
    {
        get { return m_alignment; }
        set { m_alignment = value; }
    }

    // Text string/label.

    public void Reset()
    {
        // After Reset, StringId is DefaultKey and the text is empty, so the next AppendId records
        // its id again.
        m_stringId = StringRegistry.DefaultKey; // Force new update.

        m_text.Length = 0;    // Clear().
    }

    public void SetId(uint stringId)
    {
        m_stringId = stringId;

        m_text.Length = 0;     // Clear().
        m_text.Append(SessionRunner.Instance.Registry.GetText(stringId));
    }

    /// <summary>
    /// Free text has no registry id, so StringId is reset to DefaultKey and no longer matches any
    /// id.
    /// </summary>
    public void SetText(string text)
    {
        m_stringId = StringRegistry.DefaultKey;  // Force new text update.

        m_text.Length = 0;     // Clear().
        m_text.Append(text);
    }

    public void SetBuilder(StringBuilder builder)
    {
        m_stringId = StringRegistry.DefaultKey;  // Force new text update.

        // Clear and copy.
        m_text.Length = 0;
        m_text.Append(builder);
    }

    // Color data interface.

    public TextStyle Style
    {
        get { return m_style; }
        set { m_style = value; }
    }

    public RgbaColor Tint
    {
        get { return m_color; }
        set { m_color = value; }
    }

    // Text string.

    public void AppendId(uint stringId)
    {
        // Here we could just new up a new stringbuilder everytime -
        // but that's not what we're wanting to do here.
        // This function will only get display strings once
        // and then reuse them every frame.

        if (m_text.Length == 0)
            m_stringId = stringId;

        m_text.Append(SessionRunner.Instance.Registry.GetText(stringId));
    }

    public void AppendText(string text)
    {
        m_text.Append(text);
    }

    public void AppendInt(int value)
    {
        m_text.Append(value);
    }

    public void AppendUInt(uint value)
    {
        m_text.Append(value);
    }

    public void AppendFloat(float value)
    {
        m_text.Append(value);
    }

    public StringBuilder TextBuilder
    {
        get { return m_text; }
    }

    public uint StringId
    {
        get { return m_stringId; }
    }

    #endregion

    /// <summary>
    /// Plain text has no action when applied.
    /// </summary>
    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
        // Do nothing.
    }

    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        RgbaColor color = Tint;

        if (!IsEnabled)
            color = this.Fade(color);

        renderer.DrawTextLayout(m_fontId, m_fontSize, x, y,
            SizeX, SizeY, TextBuilder, m_alignment, Style, color.ScaleAlphaPercent(screen.Progress), false, LetterSpacing);
    }

    /// <summary>
    /// Measured again on every read from the current font, size, text and spacing. Nothing is
    /// cached.
    /// </summary>
    public float MeasuredSize
    {
        get { return SessionRunner.Instance.TextMeasurer.MeasureTextWidth(m_fontId, m_fontSize, TextBuilder, LetterSpacing); }
    }

    // HUD does not care about interactive areas.

    public override bool IsBlocking
    {
        get { return false; }
    }

    /// <summary>
    /// Text labels never take pointer hits, so they cannot be clicked or hovered.
    /// </summary>
    public override bool Intersects(MenuScreen screen, float x,
        float y, float pointX, float pointY)
    {
        return false;
    }
}
