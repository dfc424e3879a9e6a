/// <summary>
/// Owns two fixed-size particle pools, 250 sparks and 350 smoke, which share one random generator
/// and one sprite batch. Menus advance both pools each update, emit particles into a rectangle, and
/// draw each pool with an alpha multiplier. Emitting does nothing when the pool has no free
/// particle.
/// </summary>
class EffectsManager
{
    const int SparkCapacity = 250;
    const int SmokeCapacity = 350;
    ParticlePool<Trail> sparks = new ParticlePool<Trail>(StringTable.Get(20727), SparkCapacity);
    ParticlePool<Trail> smoke = new ParticlePool<Trail>(StringTable.Get(20710), SmokeCapacity);
    System.Random random = new System.Random();
    /// <summary>
    /// Sized to the larger pool, 350, so either pool fits in one batch.
    /// </summary>
    SpriteBatch batch = new SpriteBatch(StringTable.Get(20691), (uint)System.Math.Max(SparkCapacity, SmokeCapacity), true);

    public void ResetParticles(bool includeSmoke)
    {
        if (includeSmoke)
            smoke.ResetAll();
        sparks.ResetAll();
    }

    public void AdvanceParticles()
    {
        smoke.AdvanceAll();
        sparks.AdvanceAll();
    }

    public void DrawSmoke(Renderer2 renderer, float alpha)
    {
        smoke.DrawTransformedFaded(batch, renderer, 0f, 0f, 7u, TextStyle.Additive, alpha);
    }

    public void DrawSparks(Renderer2 renderer, float alpha)
    {
        sparks.DrawTransformedFaded(batch, renderer, 0f, 0f, 7u, TextStyle.Additive, alpha);
    }

    public void EmitSmoke(float x, float y, float width, float height)
    {
        Trail trail = smoke.Acquire();
        // Acquire returning null means the pool is full, and the emission is dropped.
        if (trail != null)
        {
            x += width / 2f;
            y += height * (float)random.NextDouble();

            // Speed ranges from 0.00075 to 0.003 of the camera width; for an 800-wide camera that
            // is 0.6 to 2.4.
            float speed = SessionRunner.Instance.Output.Camera.Width * 0.006f * (0.125f + 0.375f * (float)random.NextDouble());
            float strength = 0.65f + 0.25f * (float)random.NextDouble();
            // About half the particles drift left, starting half a row height (12 units) left of
            // centre; the rest drift right from one unit right of centre.
            if (random.Next() % 2 == 0)
            {
                x -= LayoutConstants.DefaultRowHeight / 2f;
                speed *= -1f;
            }
            else
                x += 1f;

            float alpha = 0.50f;
            float scale = (0.3f + 0.2f * (float)random.NextDouble()) * strength;
            // 0.5 / 500 gives 0.001, passed as the trail's fade argument.
            float fade = alpha / (500f);

            float size = 6f + (float)random.NextDouble() * 8f;
            trail.InitializeWithVelocity(x, y, speed, 0f, scale, fade, size, 1.0015f, 4u);
        }
    }

    public void EmitSparks(float x, float y, float width, float height, float intensity)
    {
        Trail trail = sparks.Acquire();
        if (trail != null)
        {
            // Narrows the band to its middle 1/3.5 of the height: with height 70, y moves down 25
            // and the height becomes 20.
            y += (height - height / 3.5f) / 2;
            height /= 3.5f;

            float offsetX = (float)random.NextDouble() * width;
            float offsetY = (float)random.NextDouble() * height;

            x += offsetX;
            y += offsetY;

            float speed = 0.125f + (float)random.NextDouble() * 0.375f;
            // A zero-width source gets a random direction. Otherwise, sparks from the left half
            // move left and those from the right half move right, spreading out from the centre.
            if (width == 0f)
            {
                if (random.NextDouble() < 0.5)
                    speed = -speed;
            }
            else
                if (offsetX < width / 2f)
                    speed = -speed;

            float alpha = 0.50f;
            float scale = (0.2f + 0.3f * (float)random.NextDouble()) * intensity;
            float fade = alpha / (150f);
            // Sparks from a zero-width source are shrunk to 35%.
            if (width == 0f)
                scale *= 0.35f;

            float size = 3f + (float)random.NextDouble() * 5f;
            trail.InitializeWithVelocity(x, y, speed, 0f, scale, fade, size, 1.0015f, 4u);
        }
    }
}
