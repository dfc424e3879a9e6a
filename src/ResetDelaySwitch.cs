/*
 * A switch that fires when the player's shot touches it: it sends its configured state to its
 * children, flashes, and then disarms until resetFade eases back to zero. resetFade is 0 when
 * armed and 1 right after firing. Tick lowers it while the player is outside the switch,
 * repeatable switches re-arm that way, and incoming signals can also arm or disarm it. Draw uses
 * the same fade to inset and dim the inner panel.
 */
using System;
using System.Text;
using SimpleEngineDotNet;

class ResetDelaySwitch : StatefulElement
{
    protected const string SwitchStateSentKey = "switchstatesent";
    protected const string IsRepeatableKey = "isrepeatable";
    protected const string ResetDelaySecondsKey = "resetdelayseconds";

    private ScreenElement.SwitchStates switchState;
    private ScreenElement.YesNo repeatable;
    private float resetDelay;
    /// <summary>
    /// Arming level: below 1 the switch can fire, and 1 means just fired or disarmed.
    /// </summary>
    private Tween resetFade = new Tween(0);
    private System.Text.StringBuilder labelText = new System.Text.StringBuilder(6);



    public ResetDelaySwitch(LevelMap level, float x, float y, float width, float height, ScreenElement.SwitchStates switchStateSent, ScreenElement.YesNo isRepeatable, float resetDelaySeconds)
        : base(level, x, y, width, height)
    {
        switchState = switchStateSent;
        repeatable = isRepeatable;
        resetDelay = resetDelaySeconds;

        Validate();
    }

    public ResetDelaySwitch(LevelMap level, ElementReader reader)
        : base(level, reader)
    {
        // Defaults are sends Off, repeatable Yes and reset delay 0; an unknown enum name makes
        // Enum.Parse throw.
        switchState = (ScreenElement.SwitchStates)(System.Enum.Parse(typeof(ScreenElement.SwitchStates), reader.GetString(SwitchStateSentKey, "Off")));
        repeatable = (ScreenElement.YesNo)(System.Enum.Parse(typeof(ScreenElement.YesNo), reader.GetString(IsRepeatableKey, "Yes")));
        resetDelay = reader.GetFloat(ResetDelaySecondsKey, 0);

        Validate();
    }

    public override string Label
    {
        get { return "dwTargetRange"; }
    }


    public override void Write(ElementWriter writer)
    {
        base.Write(writer);

        writer.SetValue(SwitchStateSentKey, this.SwitchState.ToString());
        writer.SetValue(IsRepeatableKey, this.IsRepeatable.ToString());
        writer.SetValue(ResetDelaySecondsKey, this.ResetDelaySeconds);
    }


    [Property(172)]
    public ScreenElement.SwitchStates SwitchState
    {
        get { return switchState; }
        set
        {
            if (switchState != value)
            {
                ResetDelaySwitch prev = (ResetDelaySwitch)(this.Origin());
                switchState = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(153)]
    public ScreenElement.YesNo IsRepeatable
    {
        get { return repeatable; }
        set
        {
            if (repeatable != value)
            {
                ResetDelaySwitch prev = (ResetDelaySwitch)(this.Origin());
                repeatable = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(154)]
    public float ResetDelaySeconds
    {
        get { return resetDelay; }
        set
        {
            // Negative delays are clamped to zero before the change check.
            if (value < 0)
                value = 0;

            if (resetDelay != value)
            {
                ResetDelaySwitch prev = (ResetDelaySwitch)(this.Origin());
                resetDelay = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }


    private void Validate()
    {
        if (Width <= 0 || Height <= 0)
            throw new InvalidEntityException("TargetRange switch widths/heights must be greater than zero");
    }

    public override void Tick(float delta)
    {
        base.Tick(delta);

        // Re-arming only progresses while the player is outside the switch.
        if (!this.ContainsPoint(GameSession.Instance.Player.Position, ShotController.Radius))
        {
            // A non-repeatable switch that has fired sits at exactly 1 and fails both tests, so it
            // stays disarmed unless an On signal lowers it.
            if (IsRepeatable == ScreenElement.YesNo.Yes || resetFade.Amount < 1)
            {
                // A zero delay re-arms at once. Otherwise each tick subtracts 1/(delay*60), so
                // with a 2-second delay the fade drops by 1/120 per tick and goes from 1 to 0 in
                // 120 ticks.
                if (ResetDelaySeconds == 0)
                    resetFade.Amount = 0;
                else
                    resetFade.Amount -= 1.0f / (ResetDelaySeconds * 60);
            }
        }
    }

    public override bool ReceivesSignals
    {
        get { return true; }
    }

    public override bool SendsSignals
    {
        get { return true; }
    }

    public override void ApplyState(ScreenElement.SwitchStates value, uint depth)
    {
        // On takes one re-arm step, which also moves a fired non-repeatable switch below 1 so Tick
        // keeps lowering it. Any other state sets the fade to 1, which disarms the switch.
        if (value == ScreenElement.SwitchStates.On)
        {
            if (ResetDelaySeconds == 0)
                resetFade.Amount = 0;
            else
                resetFade.Amount -= 1.0f / (ResetDelaySeconds * 60);
        }
        else
            resetFade.Amount = 1;
    }


    /// <summary>
    /// Takes 15% of each side, caps it at 5, then sets both to the smaller value. Width 20 and
    /// height 40 give 3 and 6, and both become 3; a 100 by 100 switch gives 5 and 5.
    /// </summary>
    public static void ComputeBorderSize(float width, float height, out float x, out float y)
    {
        x = width * 0.15f;
        y = height * 0.15f;

        if (x > 5)
            x = 5;
        if (y > 5)
            y = 5;

        if (y < x)
            x = y;
        else
            y = x;
    }


    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        float switchAlpha = this.Highlight.InterpolateEased(0.5f, 1);

        float switchOffsetX;
        float switchOffsetY;
        ComputeBorderSize(Width, Height, out switchOffsetX, out switchOffsetY);

        // The inner panel inset eases from the border size when armed to 1.66 times it just after
        // firing.
        float bounceOffsetY = resetFade.InterpolateEased(switchOffsetY, switchOffsetY * 1.66f);
        float bounceOffsetX = resetFade.InterpolateEased(switchOffsetX, switchOffsetX * 1.66f);
        renderer.DrawPanel(target, this.X, this.Y, this.X + this.Width, this.Y + this.Height, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, switchAlpha, StatefulElement.HighlightColor, true);

        RgbColor switchColor = StatefulElement.OffColor;
        if (switchState == ScreenElement.SwitchStates.On)
            switchColor = StatefulElement.OnColor;

        // The inner panel's alpha factor eases from 1.5 when armed to 0.25 when disarmed.
        switchAlpha *= resetFade.InterpolateEased(1.50f, 0.25f);
        renderer.DrawPanel(target, this.X + bounceOffsetX, this.Y + bounceOffsetY, this.X + this.Width - bounceOffsetX, this.Y + this.Height - bounceOffsetY, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, switchAlpha, switchColor, true);

        // While not fully armed, a glow outline scaled by the highlight is drawn over the frame.
        if (resetFade.Amount != 0)
        {
            float thickness = this.Highlight.InterpolateEased(UiMetrics.LineWidth, UiMetrics.GlowLineWidth);
            float cornerSize = this.Highlight.InterpolateEased(UiMetrics.CornerSize, UiMetrics.GlowCornerSize);

            renderer.DrawPanel(target, this.X, this.Y, this.X + this.Width, this.Y + this.Height, thickness, cornerSize, this.Highlight.Amount, switchColor, true);
        }
    }

    public override void DrawText(Renderer renderer, Renderer2 overlay, bool editing)
    {
        if (editing)
        {
            // The editor label reads Repeatable, or is empty for single-use switches.
            labelText.Length = 0;
            if (repeatable == ScreenElement.YesNo.Yes)
                labelText.Append("Repeatable");

            this.DrawLabel(renderer, overlay, labelText, new RgbaColor(255, 192, 255, 192));
        }
    }

    public override bool Collides
    {
        get { return true; }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
        // Fires only when armed and the shot lies within the switch. Setting the fade to 1 right
        // after firing prevents a repeat on the next collision.
        if (resetFade.Amount < 1 && this.ContainsPoint(craft.Position, ShotController.Radius))
        {
            sound.PlayTone(1, 4, 35, 1f);
            this.NotifyChildren(switchState, 32, 0);

            this.Highlight.Amount = 1;
            resetFade.Amount = 1;
        }
    }

    /// <summary>
    /// The copy keeps the sent state, repeat flag and delay but starts with a fresh fade.
    /// </summary>
    public override ScreenElement OffsetBy(Vec2 offset)
    {
        return new ResetDelaySwitch(Owner, X + offset.X, Y + offset.Y, Width, Height, switchState, repeatable, resetDelay);
    }
}
