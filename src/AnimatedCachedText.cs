using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Scrolling Text UI element.
/// </summary>
class AnimatedCachedText : CachedTextDrawable
{
    private uint m_lineIndex;
    private float m_lineTime;
    private List<StringBuilder> m_lines = new List<StringBuilder>();
    /// <summary>
    /// Times are in seconds at 60 Apply calls per second. The defaults give 0.5 + 3 + 0.5 = 4
    /// seconds, or 240 frames, per line.
    /// </summary>
    private float m_fadeTime = 0.5f;
    private float m_waitTime = 3f;

    // Fade in, wait and fade out of a single line.
    private float TotalLineTime
    {
        get { return m_fadeTime + m_waitTime + m_fadeTime; }
    }

    public AnimatedCachedText(ControlData data)
        : this(data.ScrollingText)
    {
    }

    public AnimatedCachedText(ControlData.ButtonHoverStyle style)
        : base(style)
    {
    }

    public AnimatedCachedText(ControlData.ButtonHoverStyle style, float lineScale)
        : base(style)
    {
        // The height is the style height times lineScale, so a height of 40 with lineScale 1.5
        // gives 60.
        SizeY = style.Height * lineScale;
    }

    public AnimatedCachedText(ControlData data, float lineScale)
        : this(data.ScrollingText, lineScale)
    {
    }

    #region Public Interface

    public float FadeTime
    {
        get { return m_fadeTime; }
        set
        {
            // No meaningful in-time would exist, so set it to default;
            // Instantaneous appearance.
            if(value <= 0)
                m_fadeTime = 0.01f;
            else
                m_fadeTime = value;
        }
    }

    public float WaitTime
    {
        get { return m_waitTime; }
        set
        {
            // No meaningful wait time would exist, so set it to default.
            if(value <= 0)
                m_waitTime = 0.01f;
            else
                m_waitTime = value;
        }
    }

    /// <summary>
    /// Resets the scroll buffer and index.
    /// </summary>
    public virtual void ResetAnimation()
    {
        m_lineIndex = 0;
        m_lineTime = 0.0f;
        // Does nothing when no lines are held.
        ApplyCurrentLine();
    }

    #endregion

    #region Scroll Control UI.

    public override bool Intersects(MenuScreen screen, float x,
        float y, float pointX, float pointY)
    {
        // Test visiblity.
        if(!IsEnabled)
            return false;

        // The edges count as inside.
        if(pointX < x)
            return false;
        if(pointX > (x + SizeX))
            return false;
        if(pointY < y)
            return false;
        if(pointY > (y + SizeY))
            return false;

        return true;
    }

    #endregion

    #region Line Scroll Logic

    /// <summary>
    /// Clears all currently held strings.
    /// </summary>
    public void ClearLines()
    {
        // The text already shown stays until a line is added; AddLine only sets the builder when
        // it becomes the first line.
        m_lines = new List<StringBuilder>();
        m_lineIndex = 0;
        m_lineTime = 0.0f;
    }

    /// <summary>
    /// <para>Adds each of the strings in the provided array to the
    /// internal buffer.</para>
    /// </summary>
    /// <param name="lines"></param>
    public void AddLines(string[] lines)
    {
        foreach(string line in lines)
        {
            AddLineText(line);
        }
    }

    /// <summary>
    /// <para>Adds a string as a line in the buffer.</para>
    /// <para>If this is the first line displayed, it also
    /// begins the line drawing process.</para>
    /// </summary>
    /// <param name="line"></param>
    public void AddLine(StringBuilder line)
    {
        m_lines.Add(line);

        // Only the first line is shown at once; later lines come in through AdvanceLine.
        if(m_lines.Count == 1)
            SetBuilder(line);
    }

    public void AddLineText(string line)
    {
        AddLine(new StringBuilder(line));
    }

    public void AddLineId(uint stringId)
    {
        AddLine(SessionRunner.Instance.Registry.GetText(stringId));
    }

    /// <summary>
    /// Timer and control for reading the lines of text.
    /// </summary>
    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
        // Ignore mouse inputs during the fade in time.

        if (m_lineTime > m_fadeTime && m_lineTime < (TotalLineTime - m_fadeTime))
        {
            // If mouse over element, jump to after fade.
            if(SessionRunner.Instance.Source.IsButtonDown(0))
                if (Intersects(screen, x, y, SessionRunner.Instance.Source.PointerX, SessionRunner.Instance.Source.PointerY))
                {
                    // Jumps to the start of the fade-out; with the defaults that is 4 - 0.5 = 3.5
                    // seconds.
                    m_lineTime = TotalLineTime - m_fadeTime;
                    return; // Do not increment the timer.
                }

            if(SessionRunner.Instance.Source.IsTouchDown(0))
                if(Intersects(screen, x, y,
                    SessionRunner.Instance.Source.GetTouchX(0), SessionRunner.Instance.Source.GetTouchY(0)))
                {
                    m_lineTime = TotalLineTime - m_fadeTime;
                    return;
                }
        }

        // A fixed step per call, so the timing assumes one Apply per frame at 60 frames per
        // second.
        m_lineTime += 1.0f / 60.0f;

        if (m_lineTime >= TotalLineTime)
        {
            m_lineTime = 0.0f;

            // Get the next line.
            AdvanceLine();
        }
    }

    private void AdvanceLine()
    {
        m_lineIndex++;

        // Wraps back to the first line after the last.
        if (m_lineIndex >= m_lines.Count)
            m_lineIndex = 0;

        // We're displaying a new line.
        ApplyCurrentLine();
    }

    /// <summary>
    /// Applies the current string in the buffer for display.
    /// </summary>
    private void ApplyCurrentLine()
    {
        // Keeps an empty list from being indexed.
        if (m_lineIndex < m_lines.Count)
            SetBuilder(m_lines[(int)m_lineIndex]);
    }

    #endregion

    /// <summary>
    /// Renders the string in the buffer with calculated scroll color/alpha.
    /// </summary>
    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        float timeRatio;

        if(m_lineTime < m_fadeTime)
        {
            // Fade-in: with a fade of 0.5, time 0.25 gives alpha 0.5.
            timeRatio = m_lineTime / m_fadeTime;
        }
        else if(m_lineTime > (TotalLineTime - m_fadeTime))
        {
            // Fade-out: with a total of 4, time 3.75 gives (4 - 3.75) / 0.5 = 0.5.
            timeRatio = (TotalLineTime - m_lineTime) / m_fadeTime;
        }
        else
        {
            timeRatio = 1.0f;
        }

        RgbaColor color;

        RgbaColor baseColor = Tint;
        color = baseColor.ScaleAlpha(timeRatio);

        if(!IsEnabled)	// Grey out.
        {
            // Disabled text uses the faded tint with the same line alpha.
            color = this.Fade(baseColor).ScaleAlpha(timeRatio);
        }

        // Alpha is also scaled by the screen's progress, so the text fades with the menu
        // transition.
        renderer.DrawTextLayout(FontId, FontSize, x, y,
            SizeX, SizeY, TextBuilder, Alignment, Style, color.ScaleAlphaPercent(screen.Progress), false, LetterSpacing);
    }
}
