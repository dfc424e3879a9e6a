using System;

class Switch2 : Wire
{
    protected const string VelocityLossKey = "velocitylossdecimal";
    protected const string SwitchStateKey = "switchstate";
    protected const string SwitchStateSentKey = "switchstatesent";

    private float velocityLossDecimal;
    private SwitchStates switchState = SwitchStates.On;
    private SwitchStates switchStateToSend;
    private PhaseCycle animator = new PhaseCycle();
    private float activeScaler;

    public Switch2(LevelMap gameWorld, float x, float y, float hx, float hy, float velocityLossDecimal, SwitchStates switchState, SwitchStates switchStateToSend) : base(gameWorld, x, y, hx, hy)
    {
        this.velocityLossDecimal = velocityLossDecimal;
        this.switchState = switchState;
        this.switchStateToSend = switchStateToSend;
    }

    public Switch2(LevelMap gameWorld, ElementReader reader) : base(gameWorld, reader)
    {
        velocityLossDecimal = reader.GetFloat(VelocityLossKey, 0f);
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
                if (value < 0f || value > 0.9f)
                {
                    throw new InvalidEntityException(StringTable.Get(19399));
                }
                Switch2 previousState = (Switch2)Origin();
                velocityLossDecimal = value;
                Owner.OnEntityModified(this, previousState);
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
                Switch2 previousState = (Switch2)Origin();
                switchState = value;
                Owner.OnEntityModified(this, previousState);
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
                Switch2 previousState = (Switch2)Origin();
                switchStateToSend = value;
                Owner.OnEntityModified(this, previousState);
            }
        }
    }

    public override ScreenElement OffsetBy(Vec2 shift)
    {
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
            return UiMetrics.ScrollSpeed;
        }
    }

    public override void Tick(float numTicks)
    {
        glow.Amount -= 0.03f;

        animator.Phase += 0.015f;

        // Active scaler adjustment.
        if (switchState == SwitchStates.On)
        {
            if (activeScaler < 1f)
            {
                activeScaler += 0.1f;
            }
            if (activeScaler > 1f)
            {
                activeScaler = 1f;
            }
        }
        else
        {
            if (activeScaler > 0f)
            {
                activeScaler -= 0.1f;
            }
            if (activeScaler < 0f)
            {
                activeScaler = 0f;
            }
        }
    }

    public override bool IsModal
    {
        get
        {
            return true;
        }
    }

    public override bool IsFocusable
    {
        get
        {
            return true;
        }
    }

    public override void Notify(SwitchStates newState, float parameterData, uint sourceId)
    {
        switchState = newState;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool debug)
    {
        float tempActiveScaler = activeScaler;
        if (debug)
        {
            if (switchState == SwitchStates.On)
            {
                tempActiveScaler = 1f;
            }
            else
            {
                tempActiveScaler = 0.35f;
            }
        }

        float lineWidth = glow.Lerp(animator.InterpolateEased(UiMetrics.RowHeight, UiMetrics.FooterHeight), animator.InterpolateEased(UiMetrics.CellHeight, UiMetrics.CellWidth));
        lineWidth *= 1.0f - velocityLossDecimal * 0.75f;
        float alphaMultiplier = 1f - velocityLossDecimal * 0.5f;

        renderer.DrawStretched(target, 5u, start.X, start.Y, end.X, end.Y, lineWidth, new RgbaColor(alphaMultiplier, alphaMultiplier, 1f, glow.Lerp(0.75f * tempActiveScaler, 1f * tempActiveScaler)));

        if (glow.Amount != 0f)
        {
            RgbaColor flyLineColour = new RgbaColor(alphaMultiplier, alphaMultiplier, 1f, glow.Amount);
            renderer.DrawStretched(target, 8u, start.X, start.Y, end.X, end.Y, glow.InterpolateEased(UiMetrics.SmallText, UiMetrics.WideButton), flyLineColour);
            renderer.DrawQuad(target, 6u, start.X, start.Y, glow.InterpolateEased(UiMetrics.MediumText, UiMetrics.NarrowButton), flyLineColour);
            renderer.DrawQuad(target, 6u, end.X, end.Y, glow.InterpolateEased(UiMetrics.MediumText, UiMetrics.NarrowButton), flyLineColour);
        }
    }

    public override bool IsVisible
    {
        get
        {
            return switchState == SwitchStates.On;
        }
    }

    public override bool IsEnabled
    {
        get
        {
            return switchState == SwitchStates.On;
        }
    }

    public override void Layout(ShotController shot, ISoundOutput click)
    {
        Vec2 reflectionVectorAtGrapplePoint = new Vec2(shot.Position);
        if (TryHitPoint(shot.Position, ShotController.ArmLength, out reflectionVectorAtGrapplePoint))
        {
            glow.Amount = 1f;
            animator.Phase = 0.5f;
            shot.Bounce(reflectionVectorAtGrapplePoint, click, true, velocityLossDecimal);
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

    public override void Pulse(bool physicsResponseExecuted)
    {
        if (physicsResponseExecuted)
        {
            glow.Amount += 0.03f;
        }
    }
}
