/*
 * A point particle with position, velocity, life, width and style. It starts either radially from
 * a center or with an explicit velocity, advances the same way as a beam (move, decay, shrink,
 * deactivate at zero life), and can be bounced or scattered off a line after a hit found by
 * CollidesWithSegment.
 */
using System;

class Trail : Particle
{
    private Vec2 m_Position;
    private Vec2 m_Velocity;
    private float m_Life;
    private float m_Decay;
    private float m_Width;
    private float m_WidthScale;
    private UInt32 m_Style;

    public Trail()
    {
    }

    public void SetVelocity(Vec2 aVelocity)
    {
        m_Velocity = aVelocity;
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

    public UInt32 Style
    {
        get { return m_Style; }
        set { m_Style = value; }
    }

    public void InitializeRadial(float aX, float aY, float aAngle, float aDistance, float aSpeed, float aLife, float aDecay, float aWidth, float aWidthScale, UInt32 aStyle)
    {
        // The position starts aDistance from (aX, aY) along aAngle and the velocity points the
        // same way, so the trail moves outward from that center.
        m_Position.SetPolar(aAngle, aDistance);
        m_Position.AddXY(aX, aY);
        m_Velocity.SetPolar(aAngle, aSpeed);
        Start(aLife, aDecay, aWidth, aWidthScale, aStyle);
    }

    public void InitializeWithVelocity(float aX, float aY, float aVelocityX, float aVelocityY, float aLife, float aDecay, float aWidth, float aWidthScale, UInt32 aStyle)
    {
        m_Position.Set(aX, aY);
        m_Velocity.Set(aVelocityX, aVelocityY);
        Start(aLife, aDecay, aWidth, aWidthScale, aStyle);
    }

    public override void Shift(float aOffsetX, float aOffsetY)
    {
        m_Position.AddXY(aOffsetX, aOffsetY);
    }

    public override void Advance()
    {
        m_Position.Add(m_Velocity);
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
        aTarget.DrawQuad(m_Style, m_Position.X - aScrollX, m_Position.Y - aScrollY, m_Width, new RgbaColor(m_Life));
    }

    public override void Draw(IRenderTarget aTarget, float aScrollX, float aScrollY, float aAlpha)
    {
        aTarget.DrawQuad(m_Style, m_Position.X - aScrollX, m_Position.Y - aScrollY, m_Width, new RgbaColor(m_Life * aAlpha));
    }

    public void AddVelocity(float aX, float aY)
    {
        m_Velocity.AddXY(aX, aY);
    }

    public bool CollidesWithSegment(Vec2 aStart, Vec2 aEnd)
    {
        // Tests the segment from the previous position (position minus velocity) to the current
        // one, which is the movement of the last Advance.
        return Geometry2.SegmentsIntersect(aStart, aEnd, Vec2.Difference(m_Position, m_Velocity), m_Position);
    }

    public bool IsWithinRadius(Vec2 aCenter, float aRadius)
    {
        return Geometry2.WithinDistance(aCenter, aRadius, m_Position);
    }

    /// <summary>
    /// Steps back and reflects the velocity off the line; returns the reversed, normalized incoming direction.
    /// </summary>
    public Vec2 BounceOff(Vec2 aLineStart, Vec2 aLineEnd, float aDamping, float aMaxSpeed)
    {
        // Undoing the last move puts the trail back where it was before the hit, and the normal is
        // computed from that position.
        m_Position.Subtract(m_Velocity);
        Vec2 vNormal = Vec2.FacingNormal(aLineStart, aLineEnd, m_Position);

        // The velocity is a struct, so this copy is taken before the velocity changes; its
        // negated, normalized form is what the caller gets back.
        Vec2 vIncoming = m_Velocity;
        vIncoming.Negate();
        vIncoming.Normalize();

        m_Velocity.Reflect(vNormal);
        m_Velocity.Scale(aDamping);
        // The speed is damped and then capped: length 10 with damping 0.5 becomes 5, and a cap of
        // 4 rescales it to 4 along the same direction.
        if (m_Velocity.Length > aMaxSpeed)
        {
            m_Velocity.Normalize();
            m_Velocity.Scale(aMaxSpeed);
        }

        return vIncoming;
    }

    /// <summary>
    /// Steps back and sends the trail off along the line's normal with a random spread; returns the reversed, normalized incoming direction.
    /// </summary>
    public Vec2 ScatterOff(Vec2 aLineStart, Vec2 aLineEnd, float aDamping, float aMaxSpeed, Random aRandom, float aSpread)
    {
        m_Position.Subtract(m_Velocity);
        Vec2 vNormal = Vec2.FacingNormal(aLineStart, aLineEnd, m_Position);

        Vec2 vIncoming = m_Velocity;
        vIncoming.Negate();
        vIncoming.Normalize();

        float vAngle = vNormal.Angle;
        // NextDouble lies in 0 up to 1, so the offset runs from -aSpread/2 up to aSpread/2; a
        // spread of 30 moves the normal's angle by up to 15 either way.
        vAngle += (float)aRandom.NextDouble() * aSpread - aSpread * 0.5f;

        float vSpeed = m_Velocity.Length * aDamping;
        if (vSpeed > aMaxSpeed)
            vSpeed = aMaxSpeed;

        // The old direction is dropped; only the damped, capped speed carries over.
        m_Velocity.SetPolar(vAngle, vSpeed);
        return vIncoming;
    }

    private void Start(float aLife, float aDecay, float aWidth, float aWidthScale, UInt32 aStyle)
    {
        m_Life = aLife;
        m_Decay = aDecay;
        m_Width = aWidth;
        m_WidthScale = aWidthScale;
        m_Style = aStyle;

        // The same floor as in Beam keeps life above 0, so the trail stays active until its first
        // Advance.
        if (m_Life < 0.001f)
            m_Life = 0.001f;

        IsActive = true;
    }
}
