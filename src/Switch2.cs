/*
 * A wire that, while On, bounces the craft with a configurable speed loss, flashes, and sends its
 * configured state to the wires attached as its children. While Off it neither collides nor
 * deflects dust. It both sends and receives signals, so another sender's Notify can switch it.
 * Three editable properties (speed loss, own state, state to send) are saved under key names and
 * restored by the reading constructor. Tick fades the glow and ramps the brightness, and Draw
 * turns these values together with the speed loss into line width and colour.
 */
using System;

class Switch2 : Wire
{
    protected const string VelocityLossKey = "velocitylossdecimal";
    protected const string SwitchStateKey = "switchstate";
    protected const string SwitchStateSentKey = "switchstatesent";

    /// <summary>
    /// The fraction of speed lost on a bounce; the VelocityLoss setter only accepts values from 0
    /// to 0.9. Draw also uses it to narrow the line and shift its colour.
    /// </summary>
    private float velocityLossDecimal;
    private SwitchStates switchState = SwitchStates.On;
    /// <summary>
    /// The state passed to the children on every hit, independent of this wire's own state.
    /// </summary>
    private SwitchStates switchStateToSend;
    private PhaseCycle cycle = new PhaseCycle();
    /// <summary>
    /// Ramps 0 to 1 in steps of 0.1. Draw reads it into a local so the editor override leaves it
    /// untouched.
    /// </summary>
    private float activeBrightness;

    public Switch2(LevelMap map, float x1, float y1, float x2, float y2, float velocityLossDecimal, SwitchStates switchState, SwitchStates switchStateToSend) : base(map, x1, y1, x2, y2)
    {
        this.velocityLossDecimal = velocityLossDecimal;
        this.switchState = switchState;
        this.switchStateToSend = switchStateToSend;
    }

    public Switch2(LevelMap map, ElementReader reader) : base(map, reader)
    {
        velocityLossDecimal = reader.GetFloat(VelocityLossKey, 0f);
        // Missing keys fall back to 0 and to string-table defaults. Enum.Parse throws on an
        // unknown name.
        switchState = (SwitchStates)Enum.Parse(typeof(SwitchStates), reader.GetString(SwitchStateKey, StringTable.Get(18386)));
        switchStateToSend = (SwitchStates)Enum.Parse(typeof(SwitchStates), reader.GetString(SwitchStateSentKey, StringTable.Get(18390)));
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        writer.SetValue(VelocityLossKey, velocityLossDecimal);
        writer.SetValue(SwitchStateKey, SwitchState.ToString());
        writer.SetValue(SwitchStateSentKey, SentSwitchState.ToString());
    }

    [Property(145u)]
    public float VelocityLoss
    {
        get
        {
            return velocityLossDecimal;
        }
        set
        {
            if (velocityLossDecimal != value)
            {
                // The range check runs before any change, so a rejected value leaves the element
                // unmodified and nothing is reported to the owner.
                if (value < 0f || value > 0.9f)
                {
                    throw new InvalidEntityException(StringTable.Get(19399));
                }
                // Origin() is taken before assignment and handed to the owner along with this
                // element.
                Switch2 previous = (Switch2)Origin();
                velocityLossDecimal = value;
                Owner.OnEntityModified(this, previous);
            }
        }
    }

    [Property(171u)]
    public SwitchStates SwitchState
    {
        get
        {
            return switchState;
        }
        set
        {
            if (switchState != value)
            {
                Switch2 previous = (Switch2)Origin();
                switchState = value;
                Owner.OnEntityModified(this, previous);
            }
        }
    }

    [Property(172u)]
    public SwitchStates SentSwitchState
    {
        get
        {
            return switchStateToSend;
        }
        set
        {
            if (switchStateToSend != value)
            {
                Switch2 previous = (Switch2)Origin();
                switchStateToSend = value;
                Owner.OnEntityModified(this, previous);
            }
        }
    }

    public override ScreenElement OffsetBy(Vec2 shift)
    {
        // The copy keeps all three settings, but its glow, phase and brightness start fresh.
        return new Switch2(Owner, start.X + shift.X, start.Y + shift.Y, end.X + shift.X, end.Y + shift.Y, velocityLossDecimal, switchState, switchStateToSend);
    }

    public override string Label
    {
        get
        {
            return StringTable.Get(19479);
        }
    }

    public override uint Kind
    {
        get
        {
            return 4u;
        }
    }

    public override float HitRadius
    {
        get
        {
            return UiMetrics.BumperHitRadius;
        }
    }

    public override void Tick(float delta)
    {
        // The hit flash fades by 0.03 per tick, three times faster than in Switch.
        glow.Amount -= 0.03f;

        // Collide resets this to 0.5, so the pulse restarts from mid-cycle on every hit.
        cycle.Phase += 0.015f;

        // Active brightness adjustment.
        if (switchState == SwitchStates.On)
        {
            if (activeBrightness < 1f)
            {
                activeBrightness += 0.1f;
            }
            if (activeBrightness > 1f)
            {
                activeBrightness = 1f;
            }
        }
        else
        {
            // While Off, the brightness steps down by 0.1 and is clamped at 0, mirroring the ramp
            // above.
            if (activeBrightness > 0f)
            {
                activeBrightness -= 0.1f;
            }
            if (activeBrightness < 0f)
            {
                activeBrightness = 0f;
            }
        }
    }

    public override bool SendsSignals
    {
        get
        {
            return true;
        }
    }

    public override bool ReceivesSignals
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Sets the field directly, with no owner notification. The duration and depth are ignored, and
    /// the state is not forwarded to the children.
    /// </summary>
    public override void Notify(SwitchStates newState, float duration, uint depth)
    {
        switchState = newState;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        float brightness = activeBrightness;
        if (editing)
        {
            if (switchState == SwitchStates.On)
            {
                brightness = 1f;
            }
            else
            {
                brightness = 0.35f;
            }
        }

        float lineWidth = glow.Lerp(cycle.InterpolateEased(UiMetrics.BumperWidth, UiMetrics.BumperPulseWidth), cycle.InterpolateEased(UiMetrics.BumperGlowWidth, UiMetrics.BumperGlowPulseWidth));
        // For example, a loss of 0.4 scales the width by 1 − 0.4 × 0.75 = 0.7 and gives 0.8. At
        // the maximum of 0.9 these become 0.325 and 0.55.
        lineWidth *= 1.0f - velocityLossDecimal * 0.75f;
        float alphaMultiplier = 1f - velocityLossDecimal * 0.5f;

        // The value named alphaMultiplier feeds the red and green channels with blue fixed at 1.
        // Alpha eases from 0.75 to 1 with the glow, scaled by the brightness.
        renderer.DrawStretched(target, 5u, start.X, start.Y, end.X, end.Y, lineWidth, new RgbaColor(alphaMultiplier, alphaMultiplier, 1f, glow.Lerp(0.75f * brightness, 1f * brightness)));

        // The glow line and the two end quads are drawn only while the glow is non-zero.
        if (glow.Amount != 0f)
        {
            RgbaColor glowColour = new RgbaColor(alphaMultiplier, alphaMultiplier, 1f, glow.Amount);
            renderer.DrawStretched(target, 8u, start.X, start.Y, end.X, end.Y, glow.InterpolateEased(UiMetrics.LineWidth, UiMetrics.GlowLineWidth), glowColour);
            renderer.DrawQuad(target, 6u, start.X, start.Y, glow.InterpolateEased(UiMetrics.CornerSize, UiMetrics.GlowCornerSize), glowColour);
            renderer.DrawQuad(target, 6u, end.X, end.Y, glow.InterpolateEased(UiMetrics.CornerSize, UiMetrics.GlowCornerSize), glowColour);
        }
    }

    public override bool Collides
    {
        get
        {
            return switchState == SwitchStates.On;
        }
    }

    public override bool DeflectsDust
    {
        get
        {
            return switchState == SwitchStates.On;
        }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
        Vec2 hit = new Vec2(craft.Position);
        // The hit test uses ShotController.Radius. The hit point returned here is what the bounce
        // is computed from.
        if (TryHitPoint(craft.Position, ShotController.Radius, out hit))
        {
            glow.Amount = 1f;
            cycle.Phase = 0.5f;
            craft.Bounce(hit, sound, true, velocityLossDecimal);
            // This reaches the children linked by WireRegistry.Attach. A TimedSwitch child takes
            // 32 as its fade length, so its glow drains by 1/32 per tick. Depth starts at 0.
            NotifyChildren(switchStateToSend, 32f, 0u);
        }
    }

    public override bool AllowsEditing
    {
        get
        {
            return true;
        }
    }

    public override bool IsHidden
    {
        get
        {
            return true;
        }
    }

    public override void Pulse(bool active)
    {
        if (active)
        {
            glow.Amount += 0.03f;
        }
    }
}
