using System;

class Beam : Particle
{
    private Vec2 m_Tail;
    private Vec2 m_Head;
    private Vec2 m_TailTarget;
    private Vec2 m_HeadTarget;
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

    public Vec2 TailTarget
    {
        get { return m_TailTarget; }
    }

    public Vec2 HeadTarget
    {
        get { return m_HeadTarget; }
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

    public void Initialize(Vec2 aTail, Vec2 aHead, Vec2 aTailTarget, Vec2 aHeadTarget, float aLife, float aDecay, float aWidth, float aWidthScale, UInt32 aStyle)
    {
        m_Tail = aTail;
        m_Head = aHead;
        m_TailTarget = aTailTarget;
        m_HeadTarget = aHeadTarget;
        Start(aLife, aDecay, aWidth, aWidthScale, aStyle);
    }

    public override void Update(float aOffsetX, float aOffsetY)
    {
        m_Tail.AddXY(aOffsetX, aOffsetY);
        m_Head.AddXY(aOffsetX, aOffsetY);
    }

    public override void Advance()
    {
        m_Tail.Add(m_TailTarget);
        m_Head.Add(m_HeadTarget);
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

        if (Geometry2.SegmentsIntersect(aStart, aEnd, Vec2.Difference(m_Tail, m_TailTarget), m_Tail))
            return true;

        if (Geometry2.SegmentsIntersect(aStart, aEnd, Vec2.Difference(m_Head, m_HeadTarget), m_Head))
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

        if (m_Life < 0.001f)
            m_Life = 0.001f;

        IsActive = true;
    }
}
