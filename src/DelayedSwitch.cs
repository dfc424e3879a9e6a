/*
 * A signal element that counts time while running; once the count reaches the delay, it stops and
 * sends its configured switch state to its children. ApplyState from incoming signals starts or
 * stops the count, Tick advances it only while the player has motion, and Draw shows progress as a
 * gauge filled by elapsed over delay. The count is persisted through Write, so a saved timer
 * resumes from where it was.
 */
using System;
using System.Text;
using SimpleEngineDotNet;

class DelayedSwitch : StatefulElement
{
    protected const string IsRunningKey = "isrunning";
    protected const string DelaySecondsKey = "delayseconds";
    protected const string SignalSwitchSentKey = "signalswitchsent";
    protected const string StartingDelaySecondsKey = "startingdelayseconds";

    /// <summary>
    /// running gates counting, signalSwitch is the state sent to children on expiry, and elapsed is
    /// the current count in seconds.
    /// </summary>
    private ScreenElement.YesNo running;
    private float delay;
    private ScreenElement.SwitchStates signalSwitch;
    private float elapsed;

    /// <summary>
    /// Reused label buffer for the editor text, cleared and refilled on each draw.
    /// </summary>
    private System.Text.StringBuilder labelText = new System.Text.StringBuilder(6);


    public DelayedSwitch(LevelMap level, float x, float y, float width, float height,
        ScreenElement.YesNo isRunning, float delaySeconds, float startingDelaySeconds, ScreenElement.SwitchStates signalSwitchSent)
        : base(level, x, y, width, height)
    {
        running = isRunning;
        delay = delaySeconds;
        elapsed = startingDelaySeconds;
        signalSwitch = signalSwitchSent;

        Validate();
    }

    public DelayedSwitch(LevelMap level, ElementReader reader)
        : base(level, reader)
    {
        // Defaults are not running, delay 0, count 0 and sends Off; an unknown enum name makes
        // Enum.Parse throw.
        running = (ScreenElement.YesNo)(System.Enum.Parse(typeof(ScreenElement.YesNo), reader.GetString(IsRunningKey, "No")));
        delay = reader.GetFloat(DelaySecondsKey, 0);
        elapsed = reader.GetFloat(StartingDelaySecondsKey, 0);
        signalSwitch = (ScreenElement.SwitchStates)(System.Enum.Parse(typeof(ScreenElement.SwitchStates), reader.GetString(SignalSwitchSentKey, "Off")));

        Validate();
    }

    public override string Label
    {
        get { return "dxTimer"; }
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);

        writer.SetValue(IsRunningKey, this.IsRunning.ToString());
        writer.SetValue(DelaySecondsKey, this.DelaySeconds);
        // The current count is saved under the starting-delay key, which the reader constructor
        // loads back into elapsed.
        writer.SetValue(StartingDelaySecondsKey, this.ElapsedSeconds);
        writer.SetValue(SignalSwitchSentKey, this.SwitchState.ToString());
    }


    [Property(156)]
    public ScreenElement.YesNo IsRunning
    {
        get { return running; }
        set
        {
            if (running != value)
            {
                DelayedSwitch prev = (DelayedSwitch)(this.Origin());
                running = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(157)]
    public float DelaySeconds
    {
        get { return delay; }
        set
        {
            // Negative delays are clamped to zero before the change check, so setting -3 when the
            // delay is already 0 does nothing.
            if (value < 0)
                value = 0;

            if (delay != value)
            {
                DelayedSwitch prev = (DelayedSwitch)(this.Origin());
                delay = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(158)]
    public float ElapsedSeconds
    {
        get { return elapsed; }
        set
        {
            // Clamped the same way as DelaySeconds. The count can still be set above the delay,
            // and then the next counting tick fires.
            if (value < 0)
                value = 0;

            if (elapsed != value)
            {
                DelayedSwitch prev = (DelayedSwitch)(this.Origin());
                elapsed = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(172)]
    public ScreenElement.SwitchStates SwitchState
    {
        get { return signalSwitch; }
        set
        {
            if (signalSwitch != value)
            {
                DelayedSwitch prev = (DelayedSwitch)(this.Origin());
                signalSwitch = value;
                this.Owner.OnEntityModified(this, prev);
            }
        }
    }


    /// <summary>
    /// Only the size is checked; delay and count are not validated here, and the constructors do
    /// not clamp them.
    /// </summary>
    private void Validate()
    {
        if (Width <= 0 || Height <= 0)
            throw new InvalidEntityException("Timer switch widths/heights must be greater than zero");
    }

    public override void Tick(float delta)
    {
        base.Tick(delta);

        if (running == ScreenElement.YesNo.Yes && GameSession.Instance.Player.HasMotion)
        {
            // The count grows by a fixed 1/60 per tick, not by delta. A delay of 2 therefore
            // expires after 120 ticks in which the player has motion, and a delay of 0 expires on
            // the first such tick.
            elapsed += 1.0f / 60.0f;
            if (elapsed >= delay)
            {
                // On expiry the count resets and the timer stops, so it fires once per start. The
                // highlight is set to full for the flash drawn in Draw.
                elapsed = 0;
                running = ScreenElement.YesNo.No;

                this.Highlight.Amount = 1;
                this.NotifyChildren(signalSwitch, 32, 0);
            }
        }
    }

    public override void ApplyState(ScreenElement.SwitchStates value, uint depth)
    {
        // An On signal starts counting and any other state stops it. elapsed is left untouched, so
        // stopping pauses the count and a later On resumes from the same value.
        if (value == ScreenElement.SwitchStates.On)
            running = ScreenElement.YesNo.Yes;
        else
            running = ScreenElement.YesNo.No;
    }

    public override bool ReceivesSignals
    {
        get { return true; }
    }

    public override bool SendsSignals
    {
        get { return true; }
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        float switchAlpha;
        // Running timers draw at a base alpha of 0.85 and idle ones at 0.5, each easing toward 1
        // as the highlight rises.
        if (IsRunning == ScreenElement.YesNo.Yes)
            switchAlpha = this.Highlight.InterpolateEased(0.85f, 1);
        else
            switchAlpha = this.Highlight.InterpolateEased(0.50f, 1);

        RgbColor switchColor = StatefulElement.OffColor;
        if (signalSwitch == ScreenElement.SwitchStates.On)
            switchColor = StatefulElement.OnColor;

        float pct = 0.0f;
        // The zero-delay guard avoids dividing by zero, and the gauge then shows empty. Otherwise,
        // an elapsed of 1.5 with a delay of 3 fills half the gauge.
        if (delay != 0.0f)
            pct = elapsed / delay;

        renderer.DrawGauge(target, this.X, this.Y, this.X + this.Width, this.Y + this.Height, UiMetrics.LineWidth, UiMetrics.CornerSize, switchAlpha, StatefulElement.HighlightColor, switchColor, pct, true);

        // While the highlight remains, a second gauge in the switch colour, thicker and with
        // larger corners, overlays the first at 65% of the highlight amount.
        if (this.Highlight.Amount > 0)
        {
            float thickness = this.Highlight.InterpolateEased(UiMetrics.LineWidth, UiMetrics.HighlightLineWidth);
            float cornerSize = this.Highlight.InterpolateEased(UiMetrics.CornerSize, UiMetrics.HighlightCornerSize);

            renderer.DrawGauge(target, this.X, this.Y, this.X + this.Width, this.Y + this.Height, thickness, cornerSize, this.Highlight.Amount * 0.65f, switchColor, switchColor, pct, true);
        }
    }

    public override void DrawText(Renderer renderer, Renderer2 overlay, bool editing)
    {
        // In the editor only, the label shows delay and elapsed separated by a slash, such as
        // 2/0.5.
        if (editing)
        {
            labelText.Length = 0;
            labelText.Append(DelaySeconds);
            labelText.Append("/");
            labelText.Append(elapsed);

            this.DrawLabel(renderer, overlay, labelText, new RgbaColor(255, 192, 255, 192));
        }
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        // The copy keeps the running flag, delay, current count and sent state.
        return new DelayedSwitch(Owner, X + offset.X, Y + offset.Y, Width, Height, running, delay, elapsed, signalSwitch);
    }
}
