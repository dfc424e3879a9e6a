using System;

/// <summary>
/// The in-game particle layer: drifting dust that bounces off the live wires (lighting them up),
/// the craft's exhaust, and sparks (beams) such as the medal sparks of the results room.
/// </summary>
internal class ActorLayer
{
    private const float DustRange = 150f;

    private ParticlePool<Trail> dust = new ParticlePool<Trail>("dust", 150u);
    private ParticlePool<Trail> exhaust = new ParticlePool<Trail>("exhaust", 60u);
    private ParticlePool<Beam> sparks = new ParticlePool<Beam>("sparks", 250u);
    private Random random = new Random();
    private Vec2 center;

    public void Clear()
    {
        dust.ResetAll();
        exhaust.ResetAll();
        sparks.ResetAll();
    }

    /// <summary>
    /// Moves the dust on by one frame and lets a new grain drift in near the centre of the view.
    /// </summary>
    public void AdvanceDust()
    {
        // A new grain is acquired every frame before the advance, so it moves on its first frame
        // too.
        Trail grain = dust.Acquire();
        float angle = (float)random.NextDouble() * 360f;
        // Grains start up to DustRange (150) from the centre, at a random angle in degrees.
        float distance = (float)random.NextDouble() * DustRange;
        float speed = MotionTuning.JumpTuning.DustMinSpeed + (float)random.NextDouble() * MotionTuning.JumpTuning.SmallStep;
        grain.InitializeRadial(center.X, center.Y, angle, distance, speed, MotionTuning.JumpTuning.DustLife, 1f / 600f, UiMetrics.DotSize * 0.25f, 1f, 6u);
        dust.AdvanceAll();
    }

    public void Update()
    {
        AdvanceDust();
        exhaust.AdvanceAll();
        sparks.AdvanceAll();
    }

    /// <summary>
    /// Follows the craft and blows exhaust behind it while it thrusts.
    /// </summary>
    public void TrackPlayer(ShotController player, ClickInfo sound)
    {
        // The centre follows the craft even while it is not thrusting, so new dust keeps appearing
        // around it.
        center = player.Position;
        if (player.IsInPlay && player.Thrust > 0f)
        {
            Trail puff = exhaust.Acquire();
            // Points opposite the heading with up to 15 degrees of jitter either side; a heading
            // of 90 gives 255 to 285.
            float angle = player.Heading + 180f + (float)random.NextDouble() * 30f - 15f;
            // Starts at ShotController.Radius from the centre, and its speed scales with thrust.
            puff.InitializeRadial(center.X, center.Y, angle, ShotController.Radius, player.Thrust * MotionTuning.RunTuning.ExhaustSpeedRatio, MotionTuning.LandingTuning.ExhaustLife, 1f / 30f, UiMetrics.DotSize * 0.25f, MotionTuning.RunTuning.DampingFactor, 0u);
            // Adds the craft's velocity so the exhaust trails the craft while it moves.
            puff.AddVelocity(player.Velocity.X, player.Velocity.Y);
            // Volume scales with thrust; the check above keeps thrust above zero.
            sound.PlayVoice(1u, 1u, player.Thrust * ThresholdTables.ScoreBands.ExhaustVolume, 1f);
        }
    }

    /// <summary>
    /// A spark flying from the first point out past the second, fading over the given number of frames.
    /// </summary>
    public void AddSpark(float x1, float y1, float x2, float y2, uint image, float scale, float length)
    {
        // Step is the segment split over length frames: (0,0) to (30,0) with length 10 gives
        // (3,0). Length must be above zero.
        Vec2 step = new Vec2((x2 - x1) / length, (y2 - y1) / length);
        // A fade rate of 1/length takes alpha from 1 to 0 over length frames.
        sparks.Acquire().Initialize(new Vec2(x1, y1), new Vec2(x2, y2), step, Vec2.Scaled(step, MotionTuning.JumpTuning.DoubleFactor), 1f, 1f / length, scale, 1f, image);
    }

    /// <summary>
    /// A live wire this frame: dust crossing it bounces off and makes it glow.
    /// </summary>
    public void DeflectDust(Vec2 start, Vec2 end, Wire wire, ClickInfo sound)
    {
        for (int i = 0; i < dust.Count; i++)
        {
            Trail grain = dust[i];
            if (grain.IsActive && grain.CollidesWithSegment(start, end))
            {
                // The wire pulses once for each grain that bounces, so several grains in one frame
                // pulse it several times.
                grain.BounceOff(start, end, MotionTuning.JumpTuning.DustBounceDamping, MotionTuning.JumpTuning.SmallStep);
                wire.Pulse(true);
            }
        }
    }

    public void DrawBackground(Renderer2 renderer, IRenderTarget target, float x, float y, float alpha)
    {
        // Dust and sparks are drawn behind; exhaust is drawn in the foreground pass.
        dust.DrawAllFaded(target, x, y, alpha);
        sparks.DrawAllFaded(target, x, y, alpha);
    }

    public void DrawForeground(Renderer2 renderer, IRenderTarget target, float x, float y, float alpha)
    {
        exhaust.DrawAllFaded(target, x, y, alpha);
    }
}
