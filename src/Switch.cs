/*
 * A wire segment with an On and an Off state. While On it ramps to full brightness, crashes the
 * player's craft on contact, deflects dust, and each tick plays a sound whose pitch follows the
 * glow and pulse phase and whose fade follows the player's distance. While Off it fades to dark
 * and lets everything through. Its state is loaded from the map, set through the State property,
 * or replaced by an incoming signal in Notify. Tick advances the brightness, glow and phase values
 * that Draw reads every frame.
 */
using System;
using OpenTK.Graphics.OpenGL;
using SimpleEngineDotNet;

internal class Switch : Wire
{
    protected const string SwitchStateKey = "switchstate";
    /// <summary>
    /// Kept in 0 to 1 by Tick, which steps it by 0.1 toward 1 when On and toward 0 when Off. In the
    /// editor, Draw overwrites it with a fixed 1 or 0.35.
    /// </summary>
    float brightness;
    ScreenElement.SwitchStates state = ScreenElement.SwitchStates.On;
    /// <summary>
    /// Pulse phase, advanced 0.02 per tick. It picks both the line width and the sound pitch
    /// between a low and a high value.
    /// </summary>
    PhaseCycle cycle = new PhaseCycle();

    public Switch(LevelMap map, float x1, float y1, float x2, float y2, ScreenElement.SwitchStates state) : base(map, x1, y1, x2, y2)
    {
        this.state = state;
    }

    public Switch(LevelMap map, ElementReader reader) : base(map, reader)
    {
        // The state is saved as the enum member's name. A missing key falls back to a string-table
        // default. Enum.Parse throws if the stored text is not a member name.
        this.state = (ScreenElement.SwitchStates)Enum.Parse(typeof(ScreenElement.SwitchStates), reader.GetString(StringTable.Get(19165), StringTable.Get(18386)));
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        // Writes ToString() so the reading constructor's Enum.Parse can read the same name back.
        writer.SetValue(StringTable.Get(19165), this.State.ToString());
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        // Only the endpoints and state are carried over. The copy starts with brightness 0 and a
        // fresh pulse phase.
        return new Switch(base.Owner, this.start.X + offset.X, this.start.Y + offset.Y, this.end.X + offset.X, this.end.Y + offset.Y, this.State);
    }

    public override string Label
    {
        get
        {
            return StringTable.Get(19137);
        }
    }

    public override uint Kind
    {
        get
        {
            return 2u;
        }
    }

    public override float HitRadius
    {
        get
        {
            return UiMetrics.BarrierHitRadius;
        }
    }

    /// <summary>
    /// An unchanged value does nothing and reports nothing. On a change, Origin() is taken before
    /// the field is assigned, and the owner then receives both this element and that earlier value.
    /// </summary>
    [PropertyAttribute(171u)]
    public ScreenElement.SwitchStates State
    {
        get
        {
            return this.state;
        }
        set
        {
            if (this.state != value)
            {
                Switch previous = (Switch)base.Origin();
                this.state = value;
                base.Owner.OnEntityModified(this, previous);
            }
        }
    }

    public override void Tick(float delta)
    {
        // The glow decays 0.01 per tick. Collide sets it to 1 and Pulse adds 0.03.
        this.glow.Amount -= 0.01f;
        this.cycle.Phase += 0.02f;
        if (this.state == ScreenElement.SwitchStates.On)
        {
            if (this.brightness < 1f)
            {
                // Starting from 0, brightness reaches 1 after ten ticks. The clamp below catches
                // float overshoot from adding 0.1 repeatedly.
                this.brightness += 0.1f;
            }
            if (this.brightness > 1f)
            {
                this.brightness = 1f;
            }
            float distance;
            float playerX = GameSession.Instance.Player.Position.X;
            float playerY = GameSession.Instance.Player.Position.Y;
            // The distance used is to the nearer endpoint, not to the nearest point on the
            // segment. For example, with the start 3 away and the end 5 away, 3 is used.
            float startDistance = MathUtil.Magnitude(this.start.X - playerX, this.start.Y - playerY);
            float endDistance = MathUtil.Magnitude(this.end.X - playerX, this.end.Y - playerY);
            if (startDistance < endDistance)
            {
                distance = startDistance;
            }
            else
            {
                distance = endDistance;
            }
            // The phase eases between 15 and 35 and between 55 and 75, and the glow then eases
            // between those two results. A fresh hit therefore moves the pitch from the low band
            // toward the high band.
            float pitch = this.glow.InterpolateEased(this.cycle.InterpolateEased(15f, 35f), this.cycle.InterpolateEased(55f, 75f));
            SessionRunner.Instance.SoundOutput.PlayVoiceFaded(2u, 3u, pitch, 75f, distance, 1f);
            // Returning here skips the fade-out code below, which applies only to the Off state.
            return;
        }
        if (this.brightness > 0f)
        {
            this.brightness -= 0.1f;
        }
        if (this.brightness < 0f)
        {
            this.brightness = 0f;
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
    /// Sets the field directly rather than through State, so no modification is reported to the
    /// owner. The duration and depth are not used, and the signal is not passed on.
    /// </summary>
    public override void Notify(ScreenElement.SwitchStates newState, float duration, uint depth)
    {
        this.state = newState;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        if (editing)
        {
            // In the editor the brightness is pinned, so the state is visible without animation.
            // Because the field itself is changed, Tick's ramp later continues from 1 or 0.35.
            if (this.state == ScreenElement.SwitchStates.On)
            {
                this.brightness = 1f;
            }
            else
            {
                this.brightness = 0.35f;
            }
        }
        float width = this.glow.InterpolateEased(this.cycle.InterpolateEased(UiMetrics.BarrierWidth, UiMetrics.BarrierPulseWidth), this.cycle.InterpolateEased(UiMetrics.BarrierGlowWidth, UiMetrics.BarrierGlowPulseWidth));
        renderer.DrawStretched(target, 3u, this.start.X, this.start.Y, this.end.X, this.end.Y, width, new RgbaColor(this.brightness));
    }

    public override bool Collides
    {
        get
        {
            return this.state == ScreenElement.SwitchStates.On;
        }
    }

    public override bool DeflectsDust
    {
        get
        {
            return this.state == ScreenElement.SwitchStates.On;
        }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
        Vec2 hit = new Vec2(craft.Position);
        // Only a craft still in play crashes. Setting the glow to 1 widens the line and raises the
        // sound's pitch band until it decays.
        if (this.TryHitPoint(craft.Position, ShotController.CrashRadius, out hit) && craft.IsInPlay)
        {
            this.glow.Amount = 1f;
            craft.Crash(sound);
            GameSession.Instance.RecordCrash();
        }
    }

    public override void Pulse(bool active)
    {
        if (active)
        {
            // If called every tick, the glow rises by a net 0.02 per tick against Tick's 0.01
            // decay.
            this.glow.Amount += 0.03f;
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
