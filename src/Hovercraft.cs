/// <summary>
/// A rising craft drawn as a four node outline. It trails particles and bursts once it reaches
/// burstHeight, and it never collides or deflects dust.
/// </summary>
class Hovercraft : ScreenElement
{
    private const float NearRange = 40f;
    private const float FarRange = 120f;
    private Scene outline;
    private Vec2 position;
    private Vec2 velocity;
    private Vec2 acceleration;
    private float burstHeight;
    private int particleCount;
    private bool autoReverse;
    private bool inverted;
    private int switchTimer;
    public bool IsFlying
    {
        get
        {
            return !HasBurst;
        }
    }
    public bool IsSpent
    {
        get
        {
            // Spent only after the burst and once every pooled particle has faded.
            return HasBurst && !particles.AnyActive;
        }
    }
    public bool AutoReverse
    {
        set
        {
            autoReverse = value;
            // Setting the flag, true or false, damps velocity to a tenth. Acceleration X becomes
            // the magnitude of Y, so the sideways push starts positive.
            velocity.Scale(0.1f);
            acceleration.X = System.Math.Abs(acceleration.Y);
        }
    }
    private System.Random random = new System.Random();
    private ParticlePool<Trail> particles = new ParticlePool<Trail>(StringTable.Get(19146), 200u);
    private Angle spin = new Angle(0f);
    public Hovercraft(LevelMap gameWorld, Vec2 initialPosition, Vec2 initialVelocity, Vec2 initialAcceleration, float burstHeight, int particleCount, uint meshColour, uint linkColour, float nodeSize, float linkSize) : base(gameWorld)
    {
        float internalShipSize = 5f;
        float internalBallSize = 10f;
        position = initialPosition;
        velocity = initialVelocity;
        acceleration = initialAcceleration;
        this.burstHeight = burstHeight;
        this.particleCount = particleCount;
        autoReverse = false;
        // Starts true. Only updateInvertStates changes it, and only with auto reverse on, so
        // otherwise thrust applies every tick.
        inverted = true;
        switchTimer = 0;
        outline = new Scene();
        BuildOutline(outline, internalShipSize, internalBallSize, meshColour, nodeSize, linkColour, linkSize);
    }
    /// <summary>
    /// Node 0 is the centre; EmitTrail and EmitParticle read its Image back as the craft colour, so
    /// it must stay a CircleNode at index 0.
    /// </summary>
    public static void BuildOutline(Scene mesh, float internalShipSize, float internalBallSize, uint meshColour, float nodeSize, uint linkColour, float linkSize)
    {
        // Create the outline mesh.
        mesh.AddNode(new CircleNode(0f, 0f, 0f, meshColour, nodeSize));
        mesh.AddNode(new CircleNode(-internalShipSize, internalBallSize * 0.25f, 0f, meshColour, nodeSize));
        mesh.AddNode(new CircleNode(0f, -internalBallSize * 0.75f, 0f, meshColour, nodeSize));
        mesh.AddNode(new CircleNode(internalShipSize, internalBallSize * 0.25f, 0f, meshColour, nodeSize));

        // The links join the nodes in a closed loop: 0-1-2-3-0.
        mesh.AddLink(new ArcLink(0u, 1u, linkColour, linkSize));
        mesh.AddLink(new ArcLink(1u, 2u, linkColour, linkSize));
        mesh.AddLink(new ArcLink(2u, 3u, linkColour, linkSize));
        mesh.AddLink(new ArcLink(3u, 0u, linkColour, linkSize));
    }
    public override bool ContainsPoint(Vec2 point, float margin)
    {
        return false;
    }
    public override bool Overlaps(Vec2 first, Vec2 second)
    {
        return false;
    }
    public override void DrawOverlay(Renderer renderer, Renderer2 overlay)
    {
    }
    /// <summary>
    /// This element cannot be moved or labelled; both members always throw.
    /// </summary>
    public override ScreenElement OffsetBy(Vec2 shift)
    {
        throw new EngineException(StringTable.Get(19258));
    }
    public override string Label
    {
        get
        {
            throw new EngineException(StringTable.Get(19258));
        }
    }
    public override void Tick(float delta)
    {
        if (!HasBurst)
        {
            updateInvertStates();
            HitTestTarget view = SessionRunner.Instance.Output.Camera;
            // The volume is 70 on the camera centre line and falls linearly to 0 at the camera
            // bottom. Halfway between them gives 35. Positions farther from the bottom than the
            // centre are capped at 70.
            float volume = (1f - (position.Y - view.CenterY) / (view.Bottom - view.CenterY)) * 70f;
            if (volume > 70f)
            {
                volume = 70f;
            }

            // Position moves by the old velocity before acceleration is added, so a change of
            // acceleration shows one tick later.
            position.Add(velocity);
            spin.Degrees += 4f;

            // Thrust sound and acceleration apply only while inverted. With auto reverse, the off
            // phases coast at constant velocity.
            if (inverted)
            {
                SessionRunner.Instance.SoundOutput.PlayVoice(3u, 1u, volume, 1f);
                velocity.Add(acceleration);
            }

            // Update mesh rotation and position.
            AffineMatrix transform = default(AffineMatrix);
            transform.SetIdentity();
            transform.RotateY(spin.Degrees);
            transform.Translate(position.X, position.Y, 0f);
            outline.Transform = transform;
            outline.ApplyTransform();

            // Create colour change particles.
            if ((SessionRunner.Instance.FrameCount % 2) == 0)
            {
                // A trail particle is emitted only on even frames, which halves the use of the 200
                // particle pool.
                EmitTrail();
            }

            // Create burst particles and sound when reaching the burst height.
            if (HasBurst)
            {
                // HasBurst is re-read after the move, so the burst fires in the same tick that
                // reaches burstHeight. It fires only once, because the outer check then skips this
                // whole block.
                float pitchScaler = 1f + 0.5f * (float)random.NextDouble();
                SessionRunner.Instance.SoundOutput.PlayTone(0u, 2u, 100f, pitchScaler);
                EmitBurst();
            }
        }

        // Particles keep advancing after the burst so they can fade out; IsSpent waits for them.
        particles.AdvanceAll();
    }
    private void updateInvertStates()
    {
        if (autoReverse)
        {
            // Phases alternate. A thrust phase waits 5–11 timer ticks and a coast phase 10–29,
            // since Random.Next excludes the upper bound. Each phase lasts one tick longer than
            // its timer value, because the flip happens on the tick after the count reaches 0.
            if (switchTimer <= 0)
            {
                inverted = !inverted;
                if (inverted)
                {
                    switchTimer = random.Next(5, 12);
                    // Flipping the sideways acceleration at the start of each thrust phase makes
                    // the path zig-zag.
                    acceleration.X = -acceleration.X;
                }
                else
                {
                    switchTimer = random.Next(10, 30);
                }
            }
            else
            {
                switchTimer--;
            }
        }
    }
    public override bool IsInView(HitTestTarget target, float x, float y)
    {
        return true;
    }
    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        // Only draw the outline until the rocket bursts.
        if (!HasBurst)
        {
            outline.Draw(target, 1f);
        }

        particles.DrawAll(target, 0f, 0f);
    }
    public override bool Collides
    {
        get
        {
            return false;
        }
    }
    public override bool DeflectsDust
    {
        get
        {
            return false;
        }
    }
    public override void Collide(ShotController craft, ClickInfo sound)
    {
    }
    private bool HasBurst
    {
        get
        {
            return position.Y <= burstHeight;
        }
    }
    private void EmitTrail()
    {
        uint colour;
        if (inverted)
        {
            // Thrust phases trail in the outline colour; coast phases use a fixed image.
            colour = ((CircleNode)outline.GetNode(0u)).Image;
        }
        else
        {
            colour = 18u;
        }

        Trail p = particles.Acquire();
        // Acquire gives null when the pool is exhausted, and the particle is then skipped.
        if (p != null)
        {
            // Angles lie between 160 and 200 degrees, a 40 degree cone centred on 180. Alpha is
            // 0.8–1.0 and falls by alpha / 120 per step, so every trail fades in about 120 steps.
            float angle = 160f + (float)random.NextDouble() * 40f;
            float distance = 1f * (float)random.NextDouble();
            float speed = 0.1f + 0.20000002f * (float)random.NextDouble();
            float alpha = 0.8f + 0.2f * (float)random.NextDouble();

            p.InitializeRadial(position.X, position.Y, angle, distance, speed, alpha, alpha / 120f, UiMetrics.Instance.TrailWidth, UiMetrics.Instance.TrailWidthScale, colour);
        }
    }
    private void EmitBurst()
    {
        for (int i = 0; i < particleCount; i++)
        {
            EmitParticle(position.X, position.Y, 5f, velocity.X, velocity.Y);
        }
    }
    private void EmitParticle(float startX, float startY, float startRadius, float shipX, float shipY)
    {
        uint colour;
        // With auto reverse, one burst particle in three takes the outline colour; otherwise one
        // in two.
        if (autoReverse)
        {
            if (random.Next(3) == 0)
            {
                colour = ((CircleNode)outline.GetNode(0u)).Image;
            }
            else
            {
                colour = 18u;
            }
        }
        else
        {
            if (random.Next(2) == 0)
            {
                colour = ((CircleNode)outline.GetNode(0u)).Image;
            }
            else
            {
                colour = 16u;
            }
        }

        Trail p = particles.Acquire();
        if (p != null)
        {
            // Next(0, 359) gives whole degrees from 0 to 358.
            float angle = random.Next(0, 359);
            // The radius lies between 90% and 110% of startRadius; 5 gives 4.5–5.5.
            float radius = startRadius * 0.9f + startRadius * 0.2f * (float)random.NextDouble();
            float speed = 0.1f + 0.5f * (float)random.NextDouble();
            // Each burst particle fades from 0.75 to 0 over 45–105 steps.
            float decayFrames = 45f + 60f * (float)random.NextDouble();
            float speedRatioSpawnToTarget = 0.05f + 0.45f * (float)random.NextDouble();
            float alpha = 0.75f;
            p.InitializeRadial(startX, startY, angle, radius, speed, alpha, alpha / decayFrames, UiMetrics.Instance.BurstTrailWidth, UiMetrics.Instance.BurstTrailWidthScale, colour);
            // Adds 5%–50% of the craft's velocity, so the burst carries on along the craft's path.
            p.AddVelocity(shipX * speedRatioSpawnToTarget, shipY * speedRatioSpawnToTarget);
        }
    }
}
