using System;

/// <summary>
/// Signal element that receives a switch state and sends its children a state derived from it
/// according to ConverterType.
/// </summary>
class SignalConverter : StatefulElement
{
    protected const string SignalConverterTypeKey = "signalconvertertype";

    private SignalConverterType signalConverterType;
    private SwitchStates switchState;

    public SignalConverter(LevelMap gameWorld, float x, float y, float width, float height, SignalConverterType signalConverterType) : base(gameWorld, x, y, width, height)
    {
        this.signalConverterType = signalConverterType;
        validateProperties();
    }

    public SignalConverter(LevelMap gameWorld, ElementReader reader) : base(gameWorld, reader)
    {
        // The type is stored by enum name, and Enum.Parse throws ArgumentException for a name it
        // does not know.
        signalConverterType = (SignalConverterType)Enum.Parse(typeof(SignalConverterType), reader.GetString(SignalConverterTypeKey, StringTable.Get(19618)));
        validateProperties();
    }

    public override string Label
    {
        get
        {
            return StringTable.Get(19626);
        }
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        // The type is written as its name to match the Enum.Parse read, so renaming a member makes
        // earlier saved maps fail to load.
        writer.SetValue(SignalConverterTypeKey, ConverterType.ToString());
    }

    [Property(155u)]
    public SignalConverterType ConverterType
    {
        get
        {
            return signalConverterType;
        }
        set
        {
            if (signalConverterType != value)
            {
                // This is taken before the type changes, so the owner receives the element as it
                // was.
                SignalConverter previousState = (SignalConverter)Origin();
                signalConverterType = value;
                Owner.OnEntityModified(this, previousState);
            }
        }
    }

    private void validateProperties()
    {
        // Both constructors and OffsetBy go through this check, so a zero or negative size throws
        // InvalidEntityException.
        if (Width <= 0f || Height <= 0f)
        {
            throw new InvalidEntityException(StringTable.Get(19589));
        }
    }

    public override void ApplyState(SwitchStates newState, uint depth)
    {
        // Every incoming signal lights the element fully, whatever its type.
        Highlight.Amount = 1f;
        switch (signalConverterType)
        {
            case SignalConverterType.NotGate:
                // Only On becomes Off; Off and any other state become On.
                switchState = (newState == SwitchStates.On ? SwitchStates.Off : SwitchStates.On);
                break;

            case SignalConverterType.OffSender:
                switchState = SwitchStates.Off;
                break;

            case SignalConverterType.OnSender:
                switchState = SwitchStates.On;
                break;

            // The toggling types alternate. Each signal sends one state and flips the type, so
            // successive signals send On, Off, On. The flip bypasses the ConverterType setter, so
            // the owner is not notified, and Write saves the current phase.
            case SignalConverterType.OnOffSender:
                switchState = SwitchStates.On;
                signalConverterType = SignalConverterType.OffOnSender;
                break;

            case SignalConverterType.OffOnSender:
                switchState = SwitchStates.Off;
                signalConverterType = SignalConverterType.OnOffSender;
                break;

            // NoChange, and any unlisted value, passes the incoming state on unchanged.
            default:
                switchState = newState;
                break;
        }

        // Children receive the converted state, not the incoming one.
        NotifyChildren(switchState, Duration, depth);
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
        renderer.DrawButton(target, X, Y, X + Width, Y + Height, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, Highlight.Lerp(0.5f, 1f), HighlightColor, signalConverterType == SignalConverterType.NotGate, true);

        float symbolSquareSize = UiMetrics.FrameCornerSize * 2f;
        float symbolTriangleSize = UiMetrics.FrameCornerSize * 1.5f;
        switch (signalConverterType)
        {
            case SignalConverterType.OffSender:
                renderer.DrawQuad(target, 6u, X + Width * 0.5f, Y + Height * 0.5f, symbolSquareSize, new RgbaColor(OffColor, 1f));
                break;

            case SignalConverterType.OnSender:
                renderer.DrawQuad(target, 6u, X + Width * 0.5f, Y + Height * 0.5f, symbolSquareSize, new RgbaColor(OnColor, 1f));
                break;

            case SignalConverterType.OffOnSender:
                // The opacities of the two symbols change in opposite directions as Highlight
                // changes.
                renderer.DrawQuad(target, 6u, X + Width * 0.33f, Y + Height * 0.5f, symbolSquareSize, new RgbaColor(OffColor, Highlight.Lerp(1f, 0.25f)));
                renderer.DrawQuad(target, 6u, X + Width * 0.66f, Y + Height * 0.5f, symbolTriangleSize, new RgbaColor(OnColor, Highlight.Lerp(0.25f, 1f)));
                break;

            case SignalConverterType.OnOffSender:
                renderer.DrawQuad(target, 6u, X + Width * 0.33f, Y + Height * 0.5f, symbolTriangleSize, new RgbaColor(OffColor, Highlight.Lerp(0.25f, 1f)));
                renderer.DrawQuad(target, 6u, X + Width * 0.66f, Y + Height * 0.5f, symbolSquareSize, new RgbaColor(OnColor, Highlight.Lerp(1f, 0.25f)));
                break;

            case SignalConverterType.NotGate:
                break;
        }

        // The state outline is drawn only while Highlight is not zero, coloured by the last state
        // sent.
        if (Highlight.Amount != 0f)
        {
            float thickness = Highlight.Lerp(UiMetrics.LineWidth, UiMetrics.HighlightLineWidth);
            float cornerSize = Highlight.Lerp(UiMetrics.CornerSize, UiMetrics.HighlightCornerSize);

            RgbColor stateColour = OffColor;
            if (switchState == SwitchStates.On)
            {
                stateColour = OnColor;
            }
            renderer.DrawButton(target, X, Y, X + Width, Y + Height, thickness, cornerSize, Highlight.Amount * 0.65f, stateColour, signalConverterType == SignalConverterType.NotGate, true);
        }
    }

    public override ScreenElement OffsetBy(Vec2 shift)
    {
        // Only position, size and type are copied, so the copy starts without the last state sent.
        return new SignalConverter(Owner, X + shift.X, Y + shift.Y, Width, Height, signalConverterType);
    }

    /// <summary>
    /// Saved maps store these members by name, not by number.
    /// </summary>
    public enum SignalConverterType
    {
        [Code(180u)]
        NoChange = 0,
        [Code(181u)]
        NotGate = 1,
        [Code(182u)]
        OffSender = 2,
        [Code(183u)]
        OnSender = 3,
        [Code(184u)]
        OffOnSender = 4,
        [Code(185u)]
        OnOffSender = 5,
    }
}
