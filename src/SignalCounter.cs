using System;
using System.Text;

class SignalCounter : StatefulElement
{
    protected const string SignalsRequiredKey = "signalsrequired";
    protected const string SwitchStateSentKey = "switchstatesent";

    private int signalsRequired;
    private SwitchStates switchStateToSend;
    private int numSignalsReceived;
    private StringBuilder labelText = new StringBuilder(6);

    /// <summary>
    /// Builds a counter from explicit values. A non-positive width or height throws
    /// InvalidEntityException from validateProperties.
    /// </summary>
    public SignalCounter(LevelMap gameWorld, float x, float y, float width, float height, int signalsNeeded, SwitchStates switchStateToSend) : base(gameWorld, x, y, width, height)
    {
        signalsRequired = signalsNeeded;
        this.switchStateToSend = switchStateToSend;
        validateProperties();
    }

    public SignalCounter(LevelMap gameWorld, ElementReader reader) : base(gameWorld, reader)
    {
        // A missing count falls back to 2. Enum.Parse throws unless the stored text is a
        // SwitchStates member name, which Write provides by storing ToString().
        signalsRequired = reader.GetInt(SignalsRequiredKey, 2);
        switchStateToSend = (SwitchStates)Enum.Parse(typeof(SwitchStates), reader.GetString(SwitchStateSentKey, StringTable.Get(18390)));
        validateProperties();
    }

    public override string Label
    {
        get
        {
            return StringTable.Get(19467);
        }
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        writer.SetValue(SignalsRequiredKey, SignalsRequired);
        writer.SetValue(SwitchStateSentKey, SwitchState.ToString());
    }

    [Property(159u)]
    public int SignalsRequired
    {
        get
        {
            return signalsRequired;
        }
        set
        {
            // Negative counts are clamped to 0. A count of 0 makes the first On signal fire.
            if (value < 0)
            {
                value = 0;
            }

            if (signalsRequired != value)
            {
                // The snapshot is taken before the assignment so the owner receives the state from
                // before the change.
                SignalCounter previousState = (SignalCounter)Origin();
                signalsRequired = value;
                Owner.OnEntityModified(this, previousState);
            }
        }
    }

    [Property(172u)]
    public SwitchStates SwitchState
    {
        get
        {
            return switchStateToSend;
        }
        set
        {
            if (switchStateToSend != value)
            {
                SignalCounter previousState = (SignalCounter)Origin();
                switchStateToSend = value;
                Owner.OnEntityModified(this, previousState);
            }
        }
    }

    private void validateProperties()
    {
        if (Width <= 0f || Height <= 0f)
        {
            throw new InvalidEntityException(StringTable.Get(19552));
        }
    }

    public override void ApplyState(SwitchStates newState, uint depth)
    {
        // Every On signal counts. Once the count reaches signalsRequired, each further On fires
        // again until any other state resets the count to 0.
        if (newState == SwitchStates.On)
        {
            numSignalsReceived++;

            if (numSignalsReceived >= signalsRequired)
            {
                NotifyChildren(switchStateToSend, Duration, depth);
                Highlight.Amount = 1f;
                SessionRunner.Instance.SoundOutput.PlayTone(1u, 5u, 60f, 1f);
            }
            else if (Highlight.Amount < 0.5f)
            {
                // Partial progress raises the highlight to at least half. It never lowers a
                // brighter highlight.
                Highlight.Amount = 0.5f;
            }
        }
        else
        {
            numSignalsReceived = 0;
        }
    }

    public override bool ReceivesSignals
    {
        get
        {
            return true;
        }
    }

    public override bool SendsSignals
    {
        get
        {
            return true;
        }
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        RgbColor barColour = OffColor;
        if (switchStateToSend == SwitchStates.On)
        {
            barColour = OnColor;
        }

        renderer.DrawGrid(target, X, Y, X + Width, Y + Height, UiMetrics.LineWidth, UiMetrics.CornerSize, Highlight.Lerp(0.5f, 1f), HighlightColor, barColour, signalsRequired, numSignalsReceived, true, true);

        if (Highlight.Amount > 0f)
        {
            float thickness = Highlight.Lerp(UiMetrics.LineWidth, UiMetrics.HighlightLineWidth);
            float cornerSize = Highlight.Lerp(UiMetrics.CornerSize, UiMetrics.HighlightCornerSize);
            renderer.DrawGrid(target, X, Y, X + Width, Y + Height, thickness, cornerSize, Highlight.Amount * 0.65f, barColour, barColour, signalsRequired, numSignalsReceived, false, true);
        }
    }

    public override void DrawText(Renderer renderer, Renderer2 overlay, bool editing)
    {
        if (editing)
        {
            // Reuses the field builder, so drawing the label allocates no new builder.
            labelText.Length = 0;
            labelText.Append(signalsRequired);
            DrawLabel(renderer, overlay, labelText, new RgbaColor(255, 192, 255, 192));
        }
    }

    public override ScreenElement OffsetBy(Vec2 shift)
    {
        // The copy starts with numSignalsReceived at 0. Only position, size, required count and
        // sent state carry over.
        return new SignalCounter(Owner, X + shift.X, Y + shift.Y, Width, Height, signalsRequired, switchStateToSend);
    }
}
