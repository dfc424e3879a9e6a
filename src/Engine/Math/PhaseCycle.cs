/*
 * Holds a cycle position in 0 up to 1 and turns it into a smooth 0-1-0 cosine value.
 */
using System;
using OpenTK;

class PhaseCycle
{
    private float m_Phase;

    public float Phase
    {
        get { return m_Phase; }
        set
        {
            m_Phase = value;
            // Subtracting the floor wraps values outside the range: 1.25 becomes 0.25 and -0.25
            // becomes 0.75.
            if (m_Phase >= 1.0f || m_Phase < 0.0f)
                m_Phase -= (float)Math.Floor(m_Phase);
        }
    }

    public float Percent
    {
        get { return m_Phase * 100.0f; }
        // Unlike Phase, this setter stores the value without wrapping.
        set { m_Phase = value / 100.0f; }
    }

    public float EasedPhase
    {
        get { return Ease(m_Phase); }
    }

    public float EasedPercent
    {
        get { return EasedPhase * 100.0f; }
    }

    public float InterpolateEased(float aFrom, float aTo)
    {
        return aFrom + (aTo - aFrom) * EasedPhase;
    }

    /// <summary>
    /// Maps a phase to a cosine wave that goes from 0 to 1 and back to 0 within one cycle.
    /// </summary>
    public static float Ease(float aPhase)
    {
        if (aPhase >= 1.0f || aPhase < 0.0f)
            aPhase -= (float)Math.Floor(aPhase);

        // Phase 0 gives cos(-pi), then 0; phase 0.25 gives 0.5; phase 0.5 gives 1.
        float vValue = (aPhase * 2.0f - 1.0f) * MathHelper.Pi;
        vValue = (float)Math.Cos(vValue);
        vValue = (vValue + 1.0f) * 0.5f;
        return vValue;
    }

    public static float EaseBetween(float aPhase, float aFrom, float aTo)
    {
        return aFrom + (aTo - aFrom) * Ease(aPhase);
    }
}
