/*
 * Keeps a growable list of reusable particles of one type, created up front, and runs shift,
 * advance and draw over only those marked active. Acquire hands out the first inactive particle
 * without activating it, so the caller must initialize it (which sets IsActive) before asking
 * again, or the same object comes back. The list only grows, and ResetAll deactivates everything
 * without removing anything.
 */
using System;
using System.Collections.Generic;

class ParticlePool<T> where T : Particle, new()
{
    private string m_Name;
    private List<T> m_Particles;

    public ParticlePool(string aName, UInt32 aCount)
    {
        m_Name = aName;
        m_Particles = new List<T>((int)aCount);
        for (UInt32 i = 0; i < aCount; i++)
            m_Particles.Add(new T());
    }

    public int Count
    {
        get { return m_Particles.Count; }
    }

    public void ResetAll()
    {
        foreach (T vParticle in m_Particles)
            vParticle.IsActive = false;
    }

    public void ShiftAll(float aOffsetX, float aOffsetY)
    {
        foreach (T vParticle in m_Particles)
        {
            if (vParticle.IsActive)
                vParticle.Shift(aOffsetX, aOffsetY);
        }
    }

    /// <summary>
    /// Indexes the whole list, active or not.
    /// </summary>
    public T this[int aIndex]
    {
        get { return m_Particles[aIndex]; }
    }

    public bool AnyActive
    {
        get
        {
            foreach (T vParticle in m_Particles)
            {
                if (vParticle.IsActive)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns an inactive particle, or adds a new one when all are in use.
    /// </summary>
    public T Acquire()
    {
        // Scans in list order, so earlier slots are reused first; a new particle is appended only
        // when none is inactive.
        foreach (T vParticle in m_Particles)
        {
            if (!vParticle.IsActive)
                return vParticle;
        }

        T vNew = new T();
        m_Particles.Add(vNew);
        return vNew;
    }

    public void AdvanceAll()
    {
        foreach (T vParticle in m_Particles)
        {
            if (vParticle.IsActive)
                vParticle.Advance();
        }
    }

    public void DrawTransformed(SpriteBatch aBatch, Renderer2 aRenderer, float aScrollX, float aScrollY, UInt32 aTexture, TextStyle aStyle)
    {
        // Begin, drawing into the batch, then Accept must run in this order; the batch itself is
        // the render target the particles draw into.
        aBatch.Begin(aTexture, aStyle);
        DrawAll(aBatch, aScrollX, aScrollY);
        aBatch.Accept(aRenderer);
    }

    public void DrawTransformedFaded(SpriteBatch aBatch, Renderer2 aRenderer, float aScrollX, float aScrollY, UInt32 aTexture, TextStyle aStyle, float aAlpha)
    {
        aBatch.Begin(aTexture, aStyle);
        DrawAllFaded(aBatch, aScrollX, aScrollY, aAlpha);
        aBatch.Accept(aRenderer);
    }

    public void DrawAll(IRenderTarget aTarget, float aScrollX, float aScrollY)
    {
        // Wraps the drawing loop in a TraceScope built from three StringTable entries; it is
        // disposed when the loop ends, even on an exception.
        using (new TraceScope(StringTable.Get(31174), StringTable.Get(20263), StringTable.Get(29959)))
        {
            foreach (T vParticle in m_Particles)
            {
                if (vParticle.IsActive)
                    vParticle.Draw(aTarget, aScrollX, aScrollY);
            }
        }
    }

    public void DrawAllFaded(IRenderTarget aTarget, float aScrollX, float aScrollY, float aAlpha)
    {
        using (new TraceScope(StringTable.Get(31174), StringTable.Get(20263), StringTable.Get(29959)))
        {
            foreach (T vParticle in m_Particles)
            {
                if (vParticle.IsActive)
                    vParticle.Draw(aTarget, aScrollX, aScrollY, aAlpha);
            }
        }
    }
}
