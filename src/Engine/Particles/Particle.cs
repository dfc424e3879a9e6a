/// <summary>
/// Base for pooled particles: an IsActive flag plus shifting, per-step update and two draw
/// overloads, one taking an alpha.
/// </summary>
abstract class Particle
{
    private bool m_IsActive;

    public abstract void Shift(float aOffsetX, float aOffsetY);

    public abstract void Advance();

    public abstract void Draw(IRenderTarget aTarget, float aScrollX, float aScrollY);

    public abstract void Draw(IRenderTarget aTarget, float aScrollX, float aScrollY, float aAlpha);

    public bool IsActive
    {
        get { return m_IsActive; }
        set { m_IsActive = value; }
    }
}
