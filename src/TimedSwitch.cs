/// <summary>
/// A relay wire: on receiving a signal it flashes in the On or Off colour and immediately passes
/// the same state, fade length and depth to its own children. It never collides and saves nothing
/// beyond the base wire's data. The fade length carried by the signal sets how fast Tick drains the
/// glow. Draw uses that glow to blend from the highlight colour toward the state colour and to add
/// a widening flash with a dot at the start point.
/// </summary>
class TimedSwitch : Wire
{
    protected const string AlphaPercentageKey = "alphapercentage";

    /// <summary>
    /// The last state received, which only chooses colours. It is not saved.
    /// </summary>
    private SwitchStates switchState;
    /// <summary>
    /// The number of ticks the glow takes to drain from 1; each Notify replaces it. The initial 40
    /// means 1/40 per tick.
    /// </summary>
    private float signalPhaseLength = 40f;

    public TimedSwitch(LevelMap gameWorld, float x1, float y1, float x2, float y2) : base(gameWorld, x1, y1, x2, y2)
    {
    }

    public TimedSwitch(LevelMap gameWorld, ElementReader reader) : base(gameWorld, reader)
    {
    }

    /// <summary>
    /// Nothing of its own is written, so the received state and fade length are lost on reload.
    /// </summary>
    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
    }

    public override ScreenElement OffsetBy(Vec2 shift)
    {
        return new TimedSwitch(Owner, start.X + shift.X, start.Y + shift.Y, end.X + shift.X, end.Y + shift.Y);
    }

    public override string Label
    {
        get
        {
            return StringTable.Get(19689);
        }
    }

    public override bool ReceivesSignals
    {
        get
        {
            return true;
        }
    }

    public override void Notify(SwitchStates newState, float signalPhaseLength, uint depth)
    {
        switchState = newState;
        // For example, a signal with length 32 from Switch2 gives a flash lasting 32 ticks.
        this.signalPhaseLength = signalPhaseLength;
        glow.Amount = 1f;
        // Forwards the same depth unchanged, so a chain of relays all flash and time their fades
        // together.
        NotifyChildren(newState, signalPhaseLength, depth);
    }

    public override bool SendsSignals
    {
        get
        {
            return true;
        }
    }

    public override void Tick(float delta)
    {
        glow.Amount -= 1f / signalPhaseLength;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        // Alpha eases from 0.5 to 0.85 with the glow.
        float alpha = glow.Lerp(0.5f, 0.85f);
        RgbaColor colourUsed = new RgbaColor(StatefulElement.HighlightColor, alpha);

        if (glow.Amount != 0f)
        {
            if (switchState == SwitchStates.On)
            {
                // The glow as a percentage sets the blend: at glow 1 the colour is fully the state
                // colour, at 0.5 it is halfway.
                colourUsed = colourUsed.LerpPercent(new RgbaColor(StatefulElement.OnColor, alpha), glow.Amount * 100f);
            }
            else
            {
                colourUsed = colourUsed.LerpPercent(new RgbaColor(StatefulElement.OffColor, alpha), glow.Amount * 100f);
            }
        }

        renderer.DrawStretched(target, 9u, start.X, start.Y, end.X, end.Y, UiMetrics.SignalLinkWidth, colourUsed);

        if (glow.Amount != 0f)
        {
            RgbColor pulseColour = StatefulElement.OffColor;
            if (switchState == SwitchStates.On)
            {
                pulseColour = StatefulElement.OnColor;
            }
            // The flash's alpha is 40% of the glow, so it fades along with the base blend.
            RgbaColor flashColour = new RgbaColor(pulseColour, glow.Amount * 0.4f);
            renderer.DrawStretched(target, 8u, start.X, start.Y, end.X, end.Y, glow.InterpolateEased(UiMetrics.SignalLinkWidth, UiMetrics.SignalLinkGlowWidth), flashColour);
            renderer.DrawQuad(target, 6u, start.X, start.Y, glow.InterpolateEased(UiMetrics.SignalDotSize, UiMetrics.SignalGlowDotSize), flashColour);
        }
    }

    public override bool Collides
    {
        get
        {
            return false;
        }
    }

    public override bool AllowsEditing
    {
        get
        {
            return false;
        }
    }
}
