/*
 * Holds a heading in degrees, wrapped to 0 up to but not including 360 whenever it passes through
 * Wrap. DeltaTo gives the signed shortest turn, which both rotate methods clamp to a step and
 * apply through the Degrees setter.
 */
using System;

struct Angle
{
    private float m_Degrees;

    public Angle(float aDegrees)
    {
        m_Degrees = Wrap(aDegrees);
    }

    public Angle(float aX, float aY)
    {
        m_Degrees = MathUtil.AngleOf(aX, aY);
    }

    public float Degrees
    {
        get { return m_Degrees; }
        set { m_Degrees = Wrap(value); }
    }

    public void SetFromVector(float aX, float aY)
    {
        Degrees = MathUtil.AngleOf(aX, aY);
    }

    /// <summary>
    /// The signed difference to the target angle, at most 180 degrees.
    /// </summary>
    public float DeltaTo(Angle aTarget)
    {
        Angle vDelta = default(Angle);
        // The setter wraps the raw difference, then values above 180 go negative: 350 to 10 gives
        // -340, wrapped to 20; 10 to 350 gives 340, returned as -20.
        vDelta.Degrees = aTarget.Degrees - Degrees;
        float vResult = vDelta.Degrees;
        if (vResult > 180.0f)
            vResult -= 360.0f;
        return vResult;
    }

    /// <summary>
    /// Turns towards the target by at most the given step; returns true when the target is reached.
    /// </summary>
    public bool RotateTowards(Angle aTarget, float aStep)
    {
        bool vReached = false;
        float vDelta = DeltaTo(aTarget);

        // Reached only when the remaining delta fits in one step; a delta of 20 with step 5 turns
        // by 5 and returns false.
        if (vDelta > 0.0f)
        {
            if (vDelta > aStep)
                vDelta = aStep;
            else
                vReached = true;
        }
        else if (vDelta < -aStep)
            vDelta = -aStep;
        else
            vReached = true;

        Degrees += vDelta;
        return vReached;
    }

    public bool RotateTowardsOut(Angle aTarget, float aStep, out float aTurned)
    {
        bool vReached = false;
        float vDelta = DeltaTo(aTarget);

        if (vDelta > 0.0f)
        {
            if (vDelta > aStep)
                vDelta = aStep;
            else
                vReached = true;
        }
        else if (vDelta < -aStep)
            vDelta = -aStep;
        else
            vReached = true;

        Degrees += vDelta;
        aTurned = vDelta;
        return vReached;
    }

    public void Snap(float aStep)
    {
        if (aStep == 0.0f)
            return;

        float vValue = m_Degrees;
        // Adding half a step before flooring rounds to the nearest multiple, halves going up: 37
        // with step 15 gives floor(44.5 / 15) = 2, so 30.
        vValue += aStep / 2.0f;
        vValue /= aStep;
        vValue = (float)Math.Floor(vValue);
        Degrees = vValue * aStep;
    }

    private static float Wrap(float aDegrees)
    {
        if (aDegrees < 0.0f || aDegrees >= 360.0f)
        {
            if (aDegrees < 0.0f)
            {
                aDegrees = aDegrees % 360.0f + 360.0f;
                // Exactly 360, as from -360, becomes 0 so the upper bound stays exclusive.
                if (aDegrees == 360.0f)
                    aDegrees = 0.0f;
            }
            else
                aDegrees %= 360.0f;
        }
        return aDegrees;
    }
}
