/*
 * Holds a progress amount clamped to 0..1 and maps it through one of three cosine easing curves
 * before interpolating between two values.
 */
using System;
using OpenTK;

class Tween
{
    private Tween.EasingType m_Easing;
    private float m_Amount;

    public Tween(float aAmount = 0.0f)
    {
        m_Amount = aAmount;
    }

    public Tween.EasingType Easing
    {
        get { return m_Easing; }
        set { m_Easing = value; }
    }

    public float Amount
    {
        get { return m_Amount; }
        set
        {
            m_Amount = value;
            if (m_Amount < 0.0f)
                m_Amount = 0.0f;
            if (m_Amount > 1.0f)
                m_Amount = 1.0f;
        }
    }

    public float Percent
    {
        get { return m_Amount * 100.0f; }
        // Goes through Amount, so percentages outside 0 to 100 are clamped.
        set { Amount = value / 100.0f; }
    }

    public float Lerp(float aFrom, float aTo)
    {
        return aFrom + (aTo - aFrom) * Amount;
    }

    public float EasedAmount
    {
        get { return ApplyEasing(m_Amount, m_Easing); }
    }

    public float EasedPercent
    {
        get { return EasedAmount * 100.0f; }
    }

    public float InterpolateEased(float aFrom, float aTo)
    {
        return aFrom + (aTo - aFrom) * EasedAmount;
    }

    public static float ApplyEasing(float aAmount, Tween.EasingType aEasing)
    {
        if (aAmount < 0.0f)
            aAmount = 0.0f;
        if (aAmount > 1.0f)
            aAmount = 1.0f;

        float vValue;
        if (aEasing == Tween.EasingType.In)
        {
            // In: the cosine from -pi to -pi/2, plus 1, so 0 maps to 0 and 1 maps to 1, starting
            // slowly.
            vValue = -MathHelper.Pi + aAmount * MathHelper.Pi * 0.5f;
            vValue = (float)Math.Cos(vValue);
            vValue++;
        }
        else if (aEasing == Tween.EasingType.Out)
        {
            // Out: the cosine from -pi/2 to 0, rising from 0 to 1 quickly and leveling off at the
            // end.
            vValue = -MathHelper.PiOver2 + aAmount * MathHelper.Pi * 0.5f;
            vValue = (float)Math.Cos(vValue);
        }
        else
        {
            // InOut and any other value: a half cosine shifted into 0..1, so 0.5 maps to 0.5.
            vValue = (aAmount - 1.0f) * MathHelper.Pi;
            vValue = (float)Math.Cos(vValue);
            vValue = (vValue + 1.0f) * 0.5f;
        }
        return vValue;
    }

    public enum EasingType : int
    {
        InOut = 0,
        In = 1,
        Out = 2,
    }
}
