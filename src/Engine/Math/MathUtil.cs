/*
 * Float helpers for angles and 2D offsets, using a convention where 0 degrees points up (negative
 * Y) and positive angles turn toward positive X; FromPolar and the two offset methods go from
 * angle to offset, AngleOf and ToPolar invert them, and RotateVector turns the same way. The
 * remaining methods step, wrap or blend single values.
 */
using System;
using OpenTK;

class MathUtil
{
    /// <summary>
    /// The offset for an angle in degrees, with 0 degrees pointing up.
    /// </summary>
    public static void FromPolar(float aDegrees, float aLength, out float aX, out float aY)
    {
        aDegrees = ToRadians(aDegrees);
        aX = (float)Math.Sin(aDegrees) * aLength;
        // 90 degrees gives (aLength, 0), and 0 degrees gives (0, -aLength).
        aY = (float)Math.Cos(aDegrees) * -aLength;
    }

    public static float SinOffset(float aDegrees, float aLength)
    {
        return (float)Math.Sin(ToRadians(aDegrees)) * aLength;
    }

    public static float CosOffset(float aDegrees, float aLength)
    {
        return (float)Math.Cos(ToRadians(aDegrees)) * -aLength;
    }

    public static void RotateVector(float aDegrees, ref float aX, ref float aY)
    {
        aDegrees = ToRadians(aDegrees);
        // Copies are needed because aX is overwritten before aY uses its old value; rotating (0,
        // -1) by 90 gives (1, 0), matching FromPolar.
        float vX = aX;
        float vY = aY;
        float vCos = (float)Math.Cos(aDegrees);
        float vSin = (float)Math.Sin(aDegrees);
        aX = vX * vCos - vY * vSin;
        aY = vX * vSin + vY * vCos;
    }

    public static float Magnitude(float aX, float aY)
    {
        return (float)Math.Sqrt(aX * aX + aY * aY);
    }

    public static void ToPolar(float aX, float aY, out float aDegrees, out float aLength)
    {
        aLength = (float)Math.Sqrt(aX * aX + aY * aY);
        // The result lies in -180 to 180 and is not wrapped: (0, 1) gives 180 and (-1, 0) gives
        // -90.
        aDegrees = ToDegrees((float)Math.Atan2(aX, -aY));
    }

    public static float AngleOf(float aX, float aY)
    {
        return ToDegrees((float)Math.Atan2(aX, -aY));
    }

    public static float ToRadians(float aDegrees)
    {
        return aDegrees * MathHelper.Pi / 180.0f;
    }

    public static float ToDegrees(float aRadians)
    {
        return aRadians * 180.0f / MathHelper.Pi;
    }

    public static void Normalize(ref float aX, ref float aY)
    {
        if (aX == 0.0f && aY == 0.0f)
            return;

        float vLength = (float)Math.Sqrt(aX * aX + aY * aY);
        aX = aX / vLength;
        aY = aY / vLength;
    }

    public static void SetLength(ref float aX, ref float aY, float aLength)
    {
        Normalize(ref aX, ref aY);
        aX = aX * aLength;
        aY = aY * aLength;
    }

    public static float Approach(float aValue, float aStep, float aLimit)
    {
        if (aStep < 0.0f)
            aStep = -aStep;

        // The direction comes from the sign of aLimit, not from aValue: a positive limit adds and
        // caps, any other subtracts and floors, so 5 with step 2 and limit 3 gives 3.
        if (aLimit > 0.0f)
        {
            aValue += aStep;
            if (aValue > aLimit)
                aValue = aLimit;
        }
        else
        {
            aValue -= aStep;
            if (aValue < aLimit)
                aValue = aLimit;
        }
        return aValue;
    }

    public static float MoveTowardZero(float aValue, float aStep)
    {
        if (aStep < 0.0f)
            aStep = -aStep;

        // Values within one step of zero snap to 0: 0.3 with step 0.5 gives 0, while -2 gives
        // -1.5.
        if (aValue > 0.0f)
        {
            if (aValue < aStep)
                aValue = 0.0f;
            else
                aValue -= aStep;
        }
        else if (aValue > -aStep)
            aValue = 0.0f;
        else
            aValue += aStep;

        return aValue;
    }

    public static float WeightedAverage(float aValue, float aWeight, float aOtherValue, float aOtherWeight)
    {
        if (aWeight <= 0.0f || aOtherWeight <= 0.0f)
            return 0.0f;

        // This is the one-dimensional elastic collision formula; equal weights return aOtherValue,
        // e.g. (2, 1, 5, 1) gives (10 + 0) / 2 = 5.
        return (2.0f * aOtherWeight * aOtherValue + aValue * (aWeight - aOtherWeight)) / (aWeight + aOtherWeight);
    }

    public static float WeightedAverageOffset(float aValue, float aWeight, float aOtherValue, float aOtherWeight, float aFactor)
    {
        if (aWeight <= 0.0f || aOtherWeight <= 0.0f)
            return 0.0f;

        // An aFactor of 0 gives the plain weighted mean of the two values, and 1 matches
        // WeightedAverage.
        return ((aFactor + 1.0f) * aOtherWeight * aOtherValue + aValue * (aWeight - aFactor * aOtherWeight)) / (aWeight + aOtherWeight);
    }

    public static float WrapFloat(float aValue, float aRange)
    {
        if (aRange <= 0.0f)
            return 0.0f;

        // Shifts by whole ranges until the value lies in 0 up to aRange: -1 with range 10 gives 9.
        while (aValue < 0.0f)
            aValue += aRange;

        while (aValue >= aRange)
            aValue -= aRange;

        return aValue;
    }

    public static int WrapInt(int aValue, int aRange)
    {
        if (aRange <= 0)
            return 0;

        while (aValue < 0)
            aValue += aRange;

        while (aValue >= aRange)
            aValue -= aRange;

        return aValue;
    }

    /// <summary>
    /// The shorter signed distance between two values on a cycle of the given length.
    /// </summary>
    public static float ShortestDelta(float aFrom, float aTo, float aCycle)
    {
        float vDirect = aTo - aFrom;
        float vWrapped;
        if (vDirect > 0.0f)
            vWrapped = vDirect - aCycle;
        else
            vWrapped = aCycle + vDirect;

        // Ties go to the wrapped way: 350 to 10 on a cycle of 360 gives 20, and 0 to 180 gives
        // -180.
        if (Math.Abs(vDirect) < Math.Abs(vWrapped))
            return vDirect;
        return vWrapped;
    }

    public static int ShortestDeltaInt(int aFrom, int aTo, int aCycle)
    {
        int vDirect = aTo - aFrom;
        int vWrapped;
        if (vDirect > 0)
            vWrapped = vDirect - aCycle;
        else
            vWrapped = aCycle + vDirect;

        if (Math.Abs(vDirect) < Math.Abs(vWrapped))
            return vDirect;
        return vWrapped;
    }
}
