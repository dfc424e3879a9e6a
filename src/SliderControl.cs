/*
 * A horizontal slider holding a percentage from 0 to 100 snapped to multiples of StepSize. Every
 * change goes through the Percent setter, which rounds, clamps and tells the owner only when the
 * value moves. Changes come from left/right presses, from stick or D-pad directions held across
 * Apply calls, and from the mouse button or first touch while focused. Drawing goes to a
 * style-supplied callback or to DrawSlider, which outlines the box and fills the inner area in
 * proportion to the value.
 */
using System;
using OpenTK;
using SimpleEngineDotNet;

class SliderControl : Entity
{
    public SliderControl(ControlData data)
      : this(data.Slider)
    {
    }
    public SliderControl(ControlData.ToggleStyle style)
      : base(style)
    {
        this.drawCallback = style.DrawCallback;
        this.style = style.Style;
        this.trackColor = style.TrackColor;
        this.fillColor = style.FillColor;
        this.borderWidth = style.BorderWidth;
        this.innerSpacing = style.InnerSpacing;
        this.stepSize = style.StepSize;
        this.speed = style.Speed;
        this.percent = 0.0f;
        this.leftRepeat = 0.0f;
        this.rightRepeat = 0.0f;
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

    public RgbaColor TrackColor
    {
        get
        {
            return this.trackColor;
        }
        set
        {
            this.trackColor = value;
        }
    }

    public RgbaColor FillColor
    {
        get
        {
            return this.fillColor;
        }
        set
        {
            this.fillColor = value;
        }
    }

    public float BorderWidth
    {
        get
        {
            return this.borderWidth;
        }
        set
        {
            this.borderWidth = value;
        }
    }

    public float InnerSpacing
    {
        get
        {
            return this.innerSpacing;
        }
        set
        {
            this.innerSpacing = value;
        }
    }

    public float StepSize
    {
        get
        {
            return this.stepSize;
        }
        set
        {
            // Zero or negative steps are ignored, since Percent divides by the step; the
            // constructor copies the style's step without this check.
            if (value <= 0.0)
                return;
            this.stepSize = value;
        }
    }

    public float Speed
    {
        get
        {
            return this.speed;
        }
        set
        {
            this.speed = value;
        }
    }

    public float Percent
    {
        get
        {
            return this.percent;
        }
        set
        {
            float previous = this.percent;
            // Rounds to the nearest step: with step 5, 42.4 gives floor(44.9/5)*5 = 40 and 42.6
            // gives 45. Clamping follows rounding, so 103 rounds to 105 and is stored as 100,
            // which makes 100 reachable even when the step does not divide it.
            value = (float)Math.Floor((value + this.StepSize * 0.5f) / this.StepSize) * this.StepSize;
            if (value < 0.0)
                value = 0.0f;
            if (value > 100.0)
                value = 100.0f;
            this.percent = value;
            // The new value is stored even when nothing is notified, which happens when it is
            // unchanged or there is no owner.
            if (value == previous || this.Owner == null)
                return;
            this.Owner.OnItemChanged(this);
        }
    }

    public void SetPercentFromRange(float value, float min, float max)
    {
        float range = max - min;
        // A zero-width range maps to 0 instead of dividing by zero; values outside min..max are
        // clamped by Percent.
        if (range == 0.0)
        {
            this.Percent = 0.0f;
        }
        else
        {
            this.Percent = (value - min) / range * 100f;
        }
    }

    /// <summary>
    /// Uses the snapped percentage; e.g. Percent 25 between 10 and 50 gives 10 + 0.25 * 40 = 20.
    /// </summary>
    public float Interpolate(float min, float max)
    {
        return min + this.Percent / 100f * (max - min);
    }

    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
        if (!focused)
            return;
        // Sliders without an owner or with zero width ignore all input, including the pointer
        // mapping that divides by the inner width.
        if (this.Owner == null || this.SizeX == 0.0)
            return;
        if (focused)
            this.UpdateFromPointer(screen, x, y);
        InputState input = SessionRunner.Instance.Source;
        if (input.IsControlDown(FixedControl.Joystick1_ThumbStickLeftX_Left) || input.IsControlDown(FixedControl.Joystick1_ThumbStickRightX_Left) || input.IsControlDown(FixedControl.Joystick1_DPad_Left))
        {
            // Each call with left held adds one. When the count reaches the repeat delay, the
            // value steps down and the delay is subtracted, keeping the remainder, so holding
            // gives one step per delay-length of calls. Releasing resets the count.
            ++this.leftRepeat;
            if (this.leftRepeat >= this.GetRepeatDelay())
            {
                this.Percent -= this.StepSize;
                this.leftRepeat -= this.GetRepeatDelay();
            }
        }
        else
            this.leftRepeat = 0.0f;
        // Right is handled independently of left, so holding both applies both counters in the
        // same call.
        if (input.IsControlDown(FixedControl.Joystick1_ThumbStickLeftX_Right) || input.IsControlDown(FixedControl.Joystick1_ThumbStickRightX_Right) || input.IsControlDown(FixedControl.Joystick1_DPad_Right))
        {
            ++this.rightRepeat;
            if (this.rightRepeat < this.GetRepeatDelay())
                return;
            this.Percent += this.StepSize;
            this.rightRepeat -= this.GetRepeatDelay();
        }
        else
            this.rightRepeat = 0.0f;
    }

    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight)
    {
        // Falls back to DrawSlider when the style supplied no callback.
        SliderControl.DrawCallback callback;
        if (this.drawCallback == null)
            callback = new SliderControl.DrawCallback(SliderControl.DrawSlider);
        else
            callback = this.drawCallback;
        callback(renderer, x, y, screen.Progress, highlight, this);
    }

    public static void DrawSlider(Renderer2 renderer, float x, float y, float alpha, float highlight, SliderControl slider)
    {
        RgbaColor color = slider.TrackColor;
        // Highlight blends the track colour toward FillColor. Outline and fill share that one
        // colour, faded when disabled and scaled by alpha.
        if (highlight > 0.0)
            color = color.LerpPercent(slider.FillColor, highlight);
        if (!slider.IsEnabled)
            color = slider.Fade(color);
        // The four quads draw the top, left, right and bottom edges, each BorderWidth thick.
        renderer.DrawQuad(x, y, slider.SizeX, slider.BorderWidth, slider.Style, color.ScaleAlphaPercent(alpha));
        renderer.DrawQuad(x, y, slider.BorderWidth, slider.SizeY, slider.Style, color.ScaleAlphaPercent(alpha));
        renderer.DrawQuad(x + slider.SizeX - slider.BorderWidth, y, slider.BorderWidth, slider.SizeY, slider.Style, color.ScaleAlphaPercent(alpha));
        renderer.DrawQuad(x, y + slider.SizeY - slider.BorderWidth, slider.SizeX, slider.BorderWidth, slider.Style, color.ScaleAlphaPercent(alpha));
        float inset = slider.BorderWidth + slider.InnerSpacing;
        // The fill starts inside the border plus spacing and takes Percent/100 of the inner width;
        // e.g. 50% of an inner width of 100 draws 50 wide.
        renderer.DrawQuad(x + inset, y + inset, (slider.SizeX - inset * 2f) * slider.Percent / 100f, slider.SizeY - inset * 2f, slider.Style, color.ScaleAlphaPercent(alpha));
    }

    public override bool IsBlocking { get { return true; } }

    /// <summary>
    /// The hit test is inclusive on all four edges, and a disabled slider never hits.
    /// </summary>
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

    /// <summary>
    /// A single press steps once through Percent, so it clamps at 0 or 100 and notifies the owner
    /// only on a real change.
    /// </summary>
    internal override void OnLeftPressed()
    {
        base.OnLeftPressed();
        this.Percent -= this.StepSize;
    }

    internal override void OnRightPressed()
    {
        base.OnRightPressed();
        this.Percent += this.StepSize;
    }

    private void UpdateFromPointer(MenuScreen screen, float x, float y)
    {
        InputState input = SessionRunner.Instance.Source;
        // Acts only while the first touch or the primary mouse button is down; a touch position
        // takes precedence over the mouse pointer.
        if (!input.IsTouchDown(0U) && !input.IsControlDown(FixedControl.MouseButton1))
            return;
        float pointerX;
        if (input.IsTouchDown(0U))
            pointerX = input.GetTouchX(0U);
        else
            pointerX = input.PointerX;
        // Measures from the start of the inner track. For example, with x 100, border 2, spacing 3
        // and width 110, the inner width is 100, so a pointer at 150 gives offset 45 and 45%;
        // points beyond either end clamp through Percent.
        float offset = pointerX - x - this.BorderWidth - this.InnerSpacing;
        this.Percent = offset / (this.SizeX - this.BorderWidth * 2f - this.InnerSpacing * 2f) * 100f;
    }

    /// <summary>
    /// Gives calls per step so that a full 0–100 sweep takes speed × 60 calls; e.g. speed 2 and
    /// step 10 give 120 / 10 = 12 calls per step. A zero step falls back to one call.
    /// </summary>
    private float GetRepeatDelay()
    {
        if (this.stepSize == 0.0)
            return 1f;
        else
            return this.speed * 60f / (100f / this.stepSize);
    }

    private SliderControl.DrawCallback drawCallback;
    private TextStyle style;
    private RgbaColor trackColor;
    private RgbaColor fillColor;
    private float borderWidth;
    private float innerSpacing;
    private float stepSize;
    private float speed;
    private float percent;
    private float leftRepeat;
    private float rightRepeat;

    /// <summary>
    /// Receives the screen's progress as alpha, passed on to ScaleAlphaPercent.
    /// </summary>
    public delegate void DrawCallback(Renderer2 renderer, float x, float y, float alpha, float highlight, SliderControl slider);
}
