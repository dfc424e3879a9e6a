/*
 * Keeps the craft's position, velocity, heading and aim, and hands each frame's behaviour to a
 * swappable ShotState object. Each Tick advances the grow-in and reports the map start once. It
 * then reads keys, stick or pointer into throttle and aim, and calls the current state's Update;
 * the steering state uses SteerToward and ApplyPhysics. Bounce, Crash and EnterPortal are the
 * entry points for contacts: Crash and EnterPortal switch state, and the leaving state then calls
 * ReturnToStart, which uses the stored warp destination. The constructor runs Reset, so the craft
 * is steerable from the first Tick.
 */
using System;
using SimpleEngineDotNet;
using RetroRatRace.GameWorld.Entities.PreResultsReward;

/// <summary>
/// The player's craft: steered by stick, keys or pointer, it bounces off wires and bumpers,
/// crashes into live barriers and leaves the map through a portal.
/// </summary>
internal class ShotController
{
    /// <summary>
    /// Radius sets the spacing of the body mesh nodes and how far Bounce pushes the centre away
    /// from a wall point.
    /// </summary>
    public const float Radius = 6f;
    public const float CrashRadius = 4f;

    /// <summary>
    /// The states are shared singletons, so every query passes this craft in and per-craft data
    /// stays in these fields.
    /// </summary>
    private ShotState state;
    private Vec2 position;
    private Vec2 velocity;
    private Angle heading;
    private Angle aim;
    private float throttle;
    private float thrust;
    private bool hasMotion;
    /// <summary>
    /// Cleared by Reset so the first Tick after each reset calls NotifyMapStarted once.
    /// </summary>
    private bool mapStarted;
    private Tween growIn = new Tween(0f);
    /// <summary>
    /// Built once per controller; DrawBody overwrites its transform every draw.
    /// </summary>
    private Scene body = BuildBodyMesh();
    private PreResultsEffects pendingEffects;
    /// <summary>
    /// Set together by EnterPortal; a non-null warpDestination is what makes ReturnToStart leave
    /// the map instead of restarting it.
    /// </summary>
    private LevelMap.MapStorageLocations warpLocation;
    private string warpDestination;
    private string warpResults;

    public ShotController()
    {
        Reset(0f);
    }

    public static Scene BuildBodyMesh()
    {
        // With Radius 6 the four nodes sit at (0, -6), (-4.5, 4.5), (0, 1.5) and (4.5, 4.5), so
        // node 0 is the nose.
        Scene mesh = new Scene();
        mesh.AddNode(new CircleNode(0f, -Radius, 0f, 0u, 4f));
        mesh.AddNode(new CircleNode(-Radius * 0.75f, Radius * 0.75f, 0f, 0u, 3f));
        mesh.AddNode(new CircleNode(0f, Radius * 0.25f, 0f, 0u, 3f));
        mesh.AddNode(new CircleNode(Radius * 0.75f, Radius * 0.75f, 0f, 0u, 3f));
        // Links 0-1, 1-2, 2-3 and 3-0: the modulo closes the outline back to the nose.
        for (uint i = 0; i < 4; i++)
        {
            mesh.AddLink(new ArcLink(i, (i + 1) % 4, 1u, 2f));
        }
        return mesh;
    }

    public Vec2 Position
    {
        get { return position; }
    }

    public Vec2 Velocity
    {
        get { return velocity; }
    }

    public float Heading
    {
        get { return heading.Degrees; }
    }

    public float Thrust
    {
        get { return thrust; }
    }

    public Tween GrowIn
    {
        get { return growIn; }
    }

    public ShotState State
    {
        get { return state; }
    }

    public PreResultsEffects PendingEffects
    {
        get { return pendingEffects; }
    }

    public bool HasMotion
    {
        get { return hasMotion; }
    }

    public bool IsInPlay
    {
        get { return state.IsInPlay; }
    }

    public bool CollidesWithMap
    {
        get { return state.CollidesWithMap(this); }
    }

    public bool RecordsReplay
    {
        get { return state.RecordsReplay(this); }
    }

    public bool ShowsReplay
    {
        get { return state.ShowsReplay(this); }
    }

    public int FramesPerReplayStep
    {
        get { return state.GetFramesPerReplayStep(this); }
    }

    public void SetState(ShotState newState)
    {
        state = newState;
    }

    /// <summary>
    /// Back to the start of the map, at rest and facing the given angle.
    /// </summary>
    public void Reset(float angle)
    {
        position.Set(0f, 0f);
        velocity.Set(0f, 0f);
        heading.Degrees = angle;
        // Aim starts equal to heading, so no turn is pending until the player steers.
        aim.Degrees = angle;
        throttle = 0f;
        thrust = 0f;
        hasMotion = false;
        mapStarted = false;
        growIn.Amount = 0f;
        pendingEffects = PreResultsEffects.None;
        // Back in the steering state with growIn at 0, so the craft grows in again from nothing.
        state = SteerState.Instance;
    }

    public void Tick(float refSize, bool allowInput)
    {
        growIn.Amount += MotionTuning.JumpTuning.GrowInStep;
        // Camera depth falls from FarFadeDepth to 0 as the eased grow-in goes from 0 to 1.
        GameSession.Instance.Hud.CameraDepth = HudOverlayRenderer.FarFadeDepth * (1f - growIn.EasedAmount);
        if (!mapStarted)
        {
            mapStarted = true;
            GameSession.Instance.NotifyMapStarted();
        }
        // Steering is read before the state update so the state acts on this frame's throttle.
        ReadSteering();
        state.Update(this, refSize, allowInput);
    }

    private void ReadSteering()
    {
        InputState input = SessionRunner.Instance.Source;
        // Keys and stick add up per axis; right arrow and stick full right would give x = 2 if
        // both report 1, which the clamp below brings back to a throttle of 1.
        float x = Axis(input, FixedControl.Key_LeftArrow, FixedControl.Key_RightArrow) + Axis(input, FixedControl.Joystick1_ThumbStickLeftX_Left, FixedControl.Joystick1_ThumbStickLeftX_Right);
        float y = Axis(input, FixedControl.Key_UpArrow, FixedControl.Key_DownArrow) + Axis(input, FixedControl.Joystick1_ThumbStickLeftY_Up, FixedControl.Joystick1_ThumbStickLeftY_Down);
        throttle = Math.Min(MathUtil.Magnitude(x, y), 1f);
        // The pointer is used only when keys and stick give nothing; x and y then become pointer
        // coordinates.
        if (throttle == 0f && input.IsControlDown(FixedControl.MouseButton1))
        {
            x = input.PointerX;
            y = input.PointerY;
            throttle = GameSession.Instance.ThrottleFromPointer(x, y);
        }
        // Aim changes only while steering, so letting go keeps the last direction instead of
        // aiming along a zero vector.
        if (throttle > 0f)
        {
            aim.SetFromVector(x, y);
        }
    }

    private static float Axis(InputState input, FixedControl minus, FixedControl plus)
    {
        // Pressing both directions cancels to 0.
        return input.GetControlValue(plus) - input.GetControlValue(minus);
    }

    /// <summary>
    /// Thrusts with the given share of full power, turning towards where the player steers.
    /// </summary>
    public void SteerToward(float amount)
    {
        // Thrust is stored even when 0 so ApplyPhysics coasts; hasMotion latches on the first
        // thrust and only Reset clears it, which starts the frame count in SteerState.
        thrust = amount;
        if (amount > 0f)
        {
            heading.RotateTowards(aim, MotionTuning.RunTuning.TurnAngle * MotionTuning.JumpTuning.SmallStep);
            hasMotion = true;
        }
    }

    public float Throttle
    {
        get { return throttle; }
    }

    public void ApplyPhysics(float refSize)
    {
        // Push scales with refSize; the old velocity is damped first, the push added along the
        // heading, then the speed capped, so thrust can never carry the craft past TopSpeed.
        float push = thrust * MotionTuning.JumpTuning.ThrustFactor * MotionTuning.JumpTuning.DoubleFactor * refSize / ThresholdTables.ZoomLimits.PushDivisor;
        velocity.Scale(MotionTuning.RunTuning.DampingFactor);
        velocity.AddXY(MathUtil.SinOffset(heading.Degrees, push), MathUtil.CosOffset(heading.Degrees, push));
        if (velocity.Length > MotionTuning.JumpTuning.TopSpeed)
        {
            velocity.Normalize();
            velocity.Scale(MotionTuning.JumpTuning.TopSpeed);
        }
        position.Add(velocity);
    }

    /// <summary>
    /// Reflects the craft off the wall point it touches, losing the given share of its speed.
    /// </summary>
    public void Bounce(Vec2 hit, ClickInfo sound, bool bumper, float loss)
    {
        // The craft is first set exactly Radius plus clearance away from the hit point, lifting it
        // out even if it sank into the wall.
        Vec2 normal = hit.VectorTo(position);
        normal.Normalize();
        position = Vec2.Sum(hit, Vec2.Scaled(normal, Radius + MotionTuning.JumpTuning.BounceClearance));
        // Already moving away: no second reflection or sound while a contact lasts several frames.
        if (velocity.Dot(normal) >= 0f)
        {
            return;
        }
        velocity.Reflect(normal);
        // A loss of 0.25 keeps 75% of the reflected speed.
        velocity.Scale(1f - loss);
        float pitch = bumper ? MotionTuning.RunTuning.BumperPitch : MotionTuning.JumpTuning.NormalPitch;
        // Volume grows with speed up to FullVolume; speeds of 1 and above play at full volume.
        sound.PlayTone(0u, 2u, Math.Min(velocity.Length * ThresholdTables.ScoreBands.FullVolume, ThresholdTables.ScoreBands.FullVolume), pitch);
    }

    /// <summary>
    /// Crash into a live barrier: the craft stops and the instant replay starts.
    /// </summary>
    public void Crash(ClickInfo sound)
    {
        sound.PlayTone(0u, 0u, ThresholdTables.ScoreBands.FullVolume, MotionTuning.JumpTuning.NormalPitch);
        // Velocity and thrust are zeroed before the replay state takes over, since that state
        // neither steers nor collides.
        velocity.Set(0f, 0f);
        thrust = 0f;
        SetState(SwingState.Instance);
    }

    /// <summary>
    /// The craft has reached a portal: leave for the destination (through the results room, if any).
    /// </summary>
    public void EnterPortal(MapWarpPortal portal, LevelMap.MapStorageLocations location, string destination, string results, PreResultsEffects effects)
    {
        pendingEffects = effects;
        warpLocation = location;
        warpDestination = destination;
        warpResults = results;
        // The leaving state calls ReturnToStart on its next Update.
        SetState(ReturnToStartState.Instance);
    }

    /// <summary>
    /// Leaves for the portal's destination if one was reached, else starts the map again.
    /// </summary>
    public void ReturnToStart()
    {
        string destination = warpDestination;
        // Cleared before use so a later ReturnToStart, as after a crash retry, restarts instead of
        // warping again.
        warpDestination = null;
        if (destination == null)
        {
            GameSession.Instance.Restart();
        }
        else
        {
            GameSession.Instance.StartSession(false, warpLocation, destination, warpResults);
        }
    }

    public void Draw(Renderer renderer, Renderer2 overlay, IRenderTarget target)
    {
        state.Draw(this, renderer, target);
    }

    /// <summary>
    /// Draws the craft at the centre of the view, which follows it.
    /// </summary>
    public void DrawBody(IRenderTarget target)
    {
        // Scale by grow-in, then rotate by heading, with no translation, so the mesh is drawn
        // around the target's origin.
        AffineMatrix matrix = default(AffineMatrix);
        matrix.SetIdentity();
        matrix.ScaleUniform(growIn.EasedAmount);
        matrix.RotateZ(heading.Degrees);
        body.Transform = matrix;
        body.ApplyTransform();
        body.Draw(target, growIn.EasedAmount);
    }
}
