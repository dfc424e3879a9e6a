using System;
using OpenTK;
using SimpleEngineDotNet;

class SliderControl : Entity
{
    public SliderControl(ControlData data)
      : this(data.Toggle)
    {
    }
    public SliderControl(ControlData.ToggleStyle style)
      : base(style)
    {
        this.drawCallback = style.Mode;
        this.icon = style.Font;
        this.trackColor = style.Color;
        this.fillColor = style.Fill;
        this.borderWidth = style.Thickness;
        this.innerSpacing = style.Scale;
        this.stepSize = style.Opacity;
        this.speed = style.Spacing;
        this.percent = 0.0f;
        this.leftRepeat = 0.0f;
        this.rightRepeat = 0.0f;
    }

    public TextStyle Icon
    {
        get
        {
            return this.icon;
        }
        set
        {
            this.icon = value;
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
            if ((double)value <= 0.0)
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
            value = (float)Math.Floor((double)((value + this.StepSize * 0.5f) / this.StepSize)) * this.StepSize;
            if ((double)value < 0.0)
                value = 0.0f;
            if ((double)value > 100.0)
                value = 100.0f;
            this.percent = value;
            if ((double)value == (double)previous || this.Owner == null)
                return;
            this.Owner.OnItemFocused(this);
        }
    }

    public void SetPercentFromRange(float value, float min, float max)
    {
        float range = max - min;
        if ((double)range == 0.0)
        {
            this.Percent = 0.0f;
        }
        else
        {
            this.Percent = (value - min) / range * 100f;
        }
    }

    public float Interpolate(float min, float max)
    {
        return min + this.Percent / 100f * (max - min);
    }

    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
        if (!focused)
            return;
        if (this.Owner == null || (double)this.SizeX == 0.0)
            return;
        if (focused)
            this.UpdateFromPointer(screen, x, y);
        InputState mqInput = SessionRunner.Instance.Source;
        if (mqInput.IsControlDown(FixedControl.Joystick1_ThumbStickLeftX_Left) || mqInput.IsControlDown(FixedControl.Joystick1_ThumbStickRightX_Left) || mqInput.IsControlDown(FixedControl.Joystick1_DPad_Left))
        {
            ++this.leftRepeat;
            if ((double)this.leftRepeat >= (double)this.GetRepeatDelay())
            {
                this.Percent -= this.StepSize;
                this.leftRepeat -= this.GetRepeatDelay();
            }
        }
        else
            this.leftRepeat = 0.0f;
        if (mqInput.IsControlDown(FixedControl.Joystick1_ThumbStickLeftX_Right) || mqInput.IsControlDown(FixedControl.Joystick1_ThumbStickRightX_Right) || mqInput.IsControlDown(FixedControl.Joystick1_DPad_Right))
        {
            ++this.rightRepeat;
            if ((double)this.rightRepeat < (double)this.GetRepeatDelay())
                return;
            this.Percent += this.StepSize;
            this.rightRepeat -= this.GetRepeatDelay();
        }
        else
            this.rightRepeat = 0.0f;
    }

    public override void DrawEntity(MenuScreen screen, IScreenRenderer renderer, float x, float y, float highlight)
    {
        SliderControl.DrawCallback callback;
        if (this.drawCallback == null)
            callback = new SliderControl.DrawCallback(SliderControl.DrawSlider);
        else
            callback = this.drawCallback;
        callback(renderer, x, y, screen.Progress, highlight, this);
    }

    public static void DrawSlider(IScreenRenderer renderer, float x, float y, float alpha, float highlight, SliderControl slider)
    {
        RgbaColor color = slider.TrackColor;
        if ((double)highlight > 0.0)
            color = color.LerpPercent(slider.FillColor, highlight);
        if (!slider.IsEnabled)
            color = slider.Fade(color);
        renderer.DrawQuad(x, y, slider.SizeX, slider.BorderWidth, slider.Icon, color.ScaleAlphaPercent(alpha));
        renderer.DrawQuad(x, y, slider.BorderWidth, slider.SizeY, slider.Icon, color.ScaleAlphaPercent(alpha));
        renderer.DrawQuad(x + slider.SizeX - slider.BorderWidth, y, slider.BorderWidth, slider.SizeY, slider.Icon, color.ScaleAlphaPercent(alpha));
        renderer.DrawQuad(x, y + slider.SizeY - slider.BorderWidth, slider.SizeX, slider.BorderWidth, slider.Icon, color.ScaleAlphaPercent(alpha));
        float inset = slider.BorderWidth + slider.InnerSpacing;
        renderer.DrawQuad(x + inset, y + inset, (slider.SizeX - inset * 2f) * slider.Percent / 100f, slider.SizeY - inset * 2f, slider.Icon, color.ScaleAlphaPercent(alpha));
    }

    public override bool IsBlocking { get { return true; } }

    public override bool Intersects(MenuScreen screen, float left, float top, float pointX, float pointY)
    {
        if (!this.IsEnabled)
            return false;
        if ((double)pointX < (double)left)
            return false;
        if ((double)pointX > (double)left + (double)this.SizeX)
            return false;
        if ((double)pointY < (double)top)
            return false;
        if ((double)pointY <= (double)top + (double)this.SizeY)
            return true;
        else
            return false;
    }

    internal override void OnDeactivated()
    {
        base.OnDeactivated();
        this.Percent -= this.StepSize;
    }

    internal override void OnFinished()
    {
        base.OnFinished();
        this.Percent += this.StepSize;
    }

    private void UpdateFromPointer(MenuScreen screen, float x, float y)
    {
        InputState mqInput = SessionRunner.Instance.Source;
        if (!mqInput.IsTouchDown(0U) && !mqInput.IsControlDown(FixedControl.MouseButton1))
            return;
        float pointerX;
        if (mqInput.IsTouchDown(0U))
            pointerX = mqInput.GetTouchX(0U);
        else
            pointerX = mqInput.PointerX;
        float offset = pointerX - x - this.BorderWidth - this.InnerSpacing;
        this.Percent = offset / (this.SizeX - this.BorderWidth * 2f - this.InnerSpacing * 2f) * 100f;
    }

    private float GetRepeatDelay()
    {
        if ((double)this.stepSize == 0.0)
            return 1f;
        else
            return this.speed * 60f / (100f / this.stepSize);
    }

    private SliderControl.DrawCallback drawCallback;
    private TextStyle icon;
    private RgbaColor trackColor;
    private RgbaColor fillColor;
    private float borderWidth;
    private float innerSpacing;
    private float stepSize;
    private float speed;
    private float percent;
    private float leftRepeat;
    private float rightRepeat;

    public delegate void DrawCallback(IScreenRenderer renderer, float x, float y, float alpha, float highlight, SliderControl slider);
}
