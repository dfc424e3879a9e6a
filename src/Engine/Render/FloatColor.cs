/*
 * A color with float channels nominally 0 to 1, converted from and to the byte-based RgbaColor.
 * Lerp mixes two colors channel by channel, Blend combines two RgbaColors additively or by
 * ordinary over compositing, and Sample finds a color in a sorted list of keyed stops by
 * interpolating the two stops around the key. ToColor clamps and rounds back to bytes.
 */
using System;
using System.Collections.Generic;

struct FloatColor
{
    private float m_Red;
    private float m_Green;
    private float m_Blue;
    private float m_Alpha;

    public FloatColor(byte aRed, byte aGreen, byte aBlue, byte aAlpha)
    {
        m_Red = ToUnit(aRed);
        m_Green = ToUnit(aGreen);
        m_Blue = ToUnit(aBlue);
        m_Alpha = ToUnit(aAlpha);
    }

    public FloatColor(float aRed, float aGreen, float aBlue, float aAlpha)
    {
        m_Red = aRed;
        m_Green = aGreen;
        m_Blue = aBlue;
        m_Alpha = aAlpha;
    }

    public float Red
    {
        get { return m_Red; }
        set { m_Red = value; }
    }

    public float Green
    {
        get { return m_Green; }
        set { m_Green = value; }
    }

    public float Blue
    {
        get { return m_Blue; }
        set { m_Blue = value; }
    }

    public float Alpha
    {
        get { return m_Alpha; }
        set { m_Alpha = value; }
    }

    public FloatColor Lerp(FloatColor aOther, float aAmount)
    {
        // aAmount is not clamped, so values outside 0..1 extrapolate; ToColor clamps later.
        return new FloatColor(Mix(Red, aOther.Red, aAmount), Mix(Green, aOther.Green, aAmount), Mix(Blue, aOther.Blue, aAmount), Mix(Alpha, aOther.Alpha, aAmount));
    }

    public static FloatColor Blend(RgbaColor aTop, RgbaColor aBottom, BlendMode aMode)
    {
        float vTopWeight, vBottomWeight, vAlpha;

        if (aMode == BlendMode.Additive)
        {
            // Additive alpha is the plain sum and can exceed 1; colors are weighted by each side's
            // share of it.
            vAlpha = aTop.AlphaF + aBottom.AlphaF;
            // When both are transparent, weights of 0 avoid dividing by zero and give transparent
            // black.
            if (vAlpha == 0.0f)
            {
                vTopWeight = 0.0f;
                vBottomWeight = 0.0f;
            }
            else
            {
                vTopWeight = aTop.AlphaF / vAlpha;
                vBottomWeight = aBottom.AlphaF / vAlpha;
            }
        }
        else
        {
            // Over compositing: a top alpha of 0.5 on a bottom alpha of 1 gives alpha 1 and
            // weights of 0.5 each; the color is divided by alpha, so the result is not
            // premultiplied.
            vAlpha = aTop.AlphaF + aBottom.AlphaF * (1.0f - aTop.AlphaF);
            if (vAlpha == 0.0f)
            {
                vTopWeight = 0.0f;
                vBottomWeight = 0.0f;
            }
            else
            {
                vTopWeight = aTop.AlphaF / vAlpha;
                vBottomWeight = aBottom.AlphaF * (1.0f - aTop.AlphaF) / vAlpha;
            }
        }

        return new FloatColor(aTop.RedF * vTopWeight + aBottom.RedF * vBottomWeight, aTop.GreenF * vTopWeight + aBottom.GreenF * vBottomWeight, aTop.BlueF * vTopWeight + aBottom.BlueF * vBottomWeight, vAlpha);
    }

    /// <summary>
    /// Interpolates the color at the given key between the neighbouring keys of the list.
    /// </summary>
    public static RgbaColor Sample(SortedList<float, FloatColor> aColorByKey, float aKey)
    {
        // Fewer than two stops returns opaque white; keys outside the first and last stop return
        // all zeros.
        if (aColorByKey.Count < 2)
            return new RgbaColor(1.0f, 1.0f, 1.0f, 1.0f);

        if (aKey < aColorByKey.Keys[0])
            return new RgbaColor(0, 0, 0, 0);

        if (aKey > aColorByKey.Keys[aColorByKey.Count - 1])
            return new RgbaColor(0, 0, 0, 0);

        for (int i = 0; i <= aColorByKey.Count - 2; i++)
        {
            if (aKey == aColorByKey.Keys[i])
                return aColorByKey.Values[i].ToColor;

            // Each span covers (Keys[i], Keys[i+1]], so the last key is reached with amount 1;
            // stops at 0 and 1 with aKey 0.25 mix a quarter of the way.
            if (aKey > aColorByKey.Keys[i] && aKey <= aColorByKey.Keys[i + 1])
            {
                float vSpan = aColorByKey.Keys[i + 1] - aColorByKey.Keys[i];
                if (vSpan == 0.0f)
                    return new RgbaColor(1.0f, 1.0f, 1.0f, 1.0f);

                float vAmount = (aKey - aColorByKey.Keys[i]) / vSpan;
                return aColorByKey.Values[i].Lerp(aColorByKey.Values[i + 1], vAmount).ToColor;
            }
        }

        return new RgbaColor(0, 0, 0, 0);
    }

    public RgbaColor ToColor
    {
        get { return new RgbaColor(ToByte(m_Red), ToByte(m_Green), ToByte(m_Blue), ToByte(m_Alpha)); }
    }

    private static byte ToByte(float aValue)
    {
        if (aValue < 0.0f)
            aValue = 0.0f;
        if (aValue > 1.0f)
            aValue = 1.0f;
        // Adding 0.5 before the cast rounds to nearest: 0.5 becomes 128.
        return (byte)(aValue * 255.0f + 0.5f);
    }

    private static float ToUnit(byte aValue)
    {
        return aValue / 255.0f;
    }

    private float Mix(float aFrom, float aTo, float aAmount)
    {
        return aFrom + (aTo - aFrom) * aAmount;
    }
}
