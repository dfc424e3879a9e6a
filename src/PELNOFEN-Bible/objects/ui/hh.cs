using System;
using System.Linq;
using System.Text;

/// <summary>
/// UI element with rendered text.
/// </summary>
class CachedTextDrawable : Entity
{
    private uint m_stringRendererId;
    private float m_stringStipRecipe;
    private float m_textScale;
    private TextAlign m_textDraw;
    private uint m_stringIdForRender;
    private StringBuilder m_texttoRender;
    private TextStyle m_colorNaming;
    private RgbaColor m_color;

    public CachedTextDrawable(ControlData toolComponents)
        : this(toolComponents.Button, StringRegistry.DefaultKey)
    {}

    public CachedTextDrawable(ControlData toolComponents, uint stringId)
        : this(toolComponents.Button, stringId)
    {}

    public CachedTextDrawable(ControlData.ButtonStyle toolComponents)
        : this(toolComponents, StringRegistry.DefaultKey)
    { }

    public CachedTextDrawable(ControlData.ButtonStyle toolComponents, uint stringId)
        : base(toolComponents)
    {
        m_stringRendererId = toolComponents.Corner;
        m_stringStipRecipe = toolComponents.Margin;
        m_textScale = toolComponents.Gap;
        m_textDraw = toolComponents.Alignment;

        m_stringIdForRender = StringRegistry.DefaultKey; // At first, never succeed in comparison.
        m_texttoRender = new StringBuilder();
        SetId(stringId); // This sets both the string id and the display text.

        m_colorNaming = toolComponents.Font;
        m_color = toolComponents.Color;
    }

    public void Configure(uint in__renderer, float in__textScale, TextAlign in__textDraw = TextAlign.Center, float in__textPadding = 0.0f)
    {
        m_stringRendererId = in__renderer;
        m_stringStipRecipe = in__textScale;
        m_textDraw = in__textDraw;
        m_textScale = in__textPadding;
    }

    #region Properties

    // Text renderer ID.

    public uint GlyphId
    {
        get { return m_stringRendererId; }
        set { m_stringRendererId = value; }
    }

    public float LineSpacing
    {
        get { return m_stringStipRecipe; }
        set { m_stringStipRecipe = value; }
    }

    public float WrapWidth
    {
        get { return m_textScale; }
        set { m_textScale = value; }
    }

    // Text justification/draw mode.

    public TextAlign Alignment
    {
        get { return m_textDraw; }
        set { m_textDraw = value; }
    }

    // Text string/label.

    public void Reset()
    {
        m_stringIdForRender = StringRegistry.DefaultKey; // Force new update.

        m_texttoRender.Length = 0;    // Clear().
    }

    public void SetId(uint in__stringId)
    {
        m_stringIdForRender = in__stringId;

        m_texttoRender.Length = 0;     // Clear().
        m_texttoRender.Append(SessionRunner.Instance.Registry.GetText(in__stringId));
    }

    public void SetText(string in__string)
    {
        m_stringIdForRender = StringRegistry.DefaultKey;  // Force new text update.

        m_texttoRender.Length = 0;     // Clear().
        m_texttoRender.Append(in__string);
    }

    public void SetBuilder(StringBuilder in__stringBuilder)
    {
        m_stringIdForRender = StringRegistry.DefaultKey;  // Force new text update.

        // Clear and copy.
        m_texttoRender.Length = 0;
        m_texttoRender.Append(in__stringBuilder);
    }

    // Color data interface.

    public TextStyle Font
    {
        get { return m_colorNaming; }
        set { m_colorNaming = value; }
    }

    public RgbaColor Tint
    {
        get { return m_color; }
        set { m_color = value; }
    }

    // Text string.

    public void AppendId(uint string_id)
    {
        // Here we could just new up a new stringbuilder everytime -
        // but that's not what we're wanting to do here.
        // This function will only get display strings once
        // and then reuse them every frame.

        if (m_texttoRender.Length == 0)
            m_stringIdForRender = string_id;

        m_texttoRender.Append(SessionRunner.Instance.Registry.GetText(string_id));
    }

    public void AppendText(string string_id)
    {
        m_texttoRender.Append(string_id);
    }

    public void AppendInt(int uint_id)
    {
        m_texttoRender.Append(uint_id);
    }

    public void AppendUInt(uint uint_id)
    {
        m_texttoRender.Append(uint_id);
    }

    public void AppendFloat(float float_id)
    {
        m_texttoRender.Append(float_id);
    }

    public StringBuilder TextBuilder
    {
        get { return m_texttoRender; }
    }

    public uint CachedId
    {
        get { return m_stringIdForRender; }
    }

    #endregion

    public override void Apply(MenuScreen in__scene, float in__x, float in__y, bool in__pressed)
    {
        // Do nothing.
    }

    public override void DrawEntity(MenuScreen in__scene, IScreenRenderer in__renderer, float in__x, float in__y, float in__layer)
    {
        RgbaColor colors_used = Tint;

        if (!IsEnabled)
            colors_used = this.Fade(colors_used);

        in__renderer.DrawTextLayout(m_stringRendererId, m_stringStipRecipe, in__x, in__y,
            SizeX, SizeY, TextBuilder, m_textDraw, Font, colors_used.ScaleAlphaPercent(in__scene.Progress), false, WrapWidth);
    }

    public float MeasuredSize
    {
        get { return SessionRunner.Instance.TextMeasurer.MeasureBuilder(m_stringRendererId, m_stringStipRecipe, TextBuilder, WrapWidth); }
    }

    // HUD does not care about interactive areas.

    public override bool IsBlocking
    {
        get { return false; }
    }

    public override bool Intersects(MenuScreen in__scene, float in__x,
        float in__y, float in__pointX, float in__pointY)
    {
        return false;
    }
}
