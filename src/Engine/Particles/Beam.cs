/*
 * A moving line particle whose tail and head each travel with their own velocity. Initialize sets
 * the ends and velocities, then Start activates it; each Advance moves both ends, lowers life by
 * the decay, scales the width and deactivates the beam once life reaches 0. Life is also the value
 * handed to the draw color.
 */
using System;

class Beam : Particle
{
    private Vec2 m_Tail;
    private Vec2 m_Head;
    private Vec2 m_TailVelocity;
    private Vec2 m_HeadVelocity;
    private float m_Life;
    private float m_Decay;
    private float m_Width;
    private float m_WidthScale;
    private UInt32 m_Style;

    public Beam()
    {
    }

    public Vec2 Tail
    {
        get { return m_Tail; }
    }

    public Vec2 Head
    {
        get { return m_Head; }
    }

    public Vec2 TailVelocity
    {
        get { return m_TailVelocity; }
    }

    public Vec2 HeadVelocity
    {
        get { return m_HeadVelocity; }
    }

    public float Life
    {
        get { return m_Life; }
        set { m_Life = value; }
    }

    public float Width
    {
        get { return m_Width; }
        set { m_Width = value; }
    }

    public void Initialize(Vec2 aTail, Vec2 aHead, Vec2 aTailVelocity, Vec2 aHeadVelocity, float aLife, float aDecay, float aWidth, float aWidthScale, UInt32 aStyle)
    {
        m_Tail = aTail;
        m_Head = aHead;
        m_TailVelocity = aTailVelocity;
        m_HeadVelocity = aHeadVelocity;
        Start(aLife, aDecay, aWidth, aWidthScale, aStyle);
    }

    public override void Shift(float aOffsetX, float aOffsetY)
    {
        m_Tail.AddXY(aOffsetX, aOffsetY);
        m_Head.AddXY(aOffsetX, aOffsetY);
    }

    public override void Advance()
    {
        m_Tail.Add(m_TailVelocity);
        m_Head.Add(m_HeadVelocity);
        // On the step where life runs out, the width is left unscaled and the beam turns inactive,
        // so ParticlePool.Acquire can hand it out again.
        m_Life -= m_Decay;
        if (m_Life <= 0.0f)
        {
            IsActive = false;
            return;
        }
        m_Width *= m_WidthScale;
    }

    public override void Draw(IRenderTarget aTarget, float aScrollX, float aScrollY)
    {
        // Both ends are offset by the scroll; the faded overload multiplies life by aAlpha before
        // building the color.
        aTarget.DrawStretched(m_Style, m_Tail.X - aScrollX, m_Tail.Y - aScrollY, m_Head.X - aScrollX, m_Head.Y - aScrollY, m_Width, new RgbaColor(m_Life));
    }

    public override void Draw(IRenderTarget aTarget, float aScrollX, float aScrollY, float aAlpha)
    {
        aTarget.DrawStretched(m_Style, m_Tail.X - aScrollX, m_Tail.Y - aScrollY, m_Head.X - aScrollX, m_Head.Y - aScrollY, m_Width, new RgbaColor(m_Life * aAlpha));
    }

    public bool Collides(Vec2 aStart, Vec2 aEnd)
    {
        if (Geometry2.SegmentsIntersect(aStart, aEnd, m_Tail, m_Head))
            return true;

        // Besides the body, tests the paths swept by the tail and head over the last step, from
        // position minus velocity to position, so a fast-moving end is not missed between steps.
        if (Geometry2.SegmentsIntersect(aStart, aEnd, Vec2.Difference(m_Tail, m_TailVelocity), m_Tail))
            return true;

        if (Geometry2.SegmentsIntersect(aStart, aEnd, Vec2.Difference(m_Head, m_HeadVelocity), m_Head))
            return true;

        return false;
    }

    private void Start(float aLife, float aDecay, float aWidth, float aWidthScale, UInt32 aStyle)
    {
        m_Life = aLife;
        m_Decay = aDecay;
        m_Width = aWidth;
        m_WidthScale = aWidthScale;
        m_Style = aStyle;

        // The 0.001 floor keeps the starting life above 0, so a beam started with zero life stays
        // active until its first Advance.
        if (m_Life < 0.001f)
            m_Life = 0.001f;

        IsActive = true;
    }
}
