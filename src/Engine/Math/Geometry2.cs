/*
 * Static 2D tests on axis-aligned rectangles given as position and size, on circles, points and
 * segments, built from Vec2 arithmetic. Segment tests decide which side of a line a point is on
 * with a perpendicular dot product, and fall back to projecting both segments onto one axis as
 * Interval ranges when they are parallel. Near-equality uses a fixed absolute tolerance of 0.05.
 * Touching counts as overlapping in the rectangle, distance and segment tests, while CircleOverlap
 * compares strictly.
 */
using System;

class Geometry2
{
    public static bool Contains(Vec2 aPos, Vec2 aSize, Vec2 aOuterPos, Vec2 aOuterSize)
    {
        return aPos.X >= aOuterPos.X && aPos.X + aSize.X <= aOuterPos.X + aOuterSize.X && aPos.Y >= aOuterPos.Y && aPos.Y + aSize.Y <= aOuterPos.Y + aOuterSize.Y;
    }

    public static bool Overlaps(Vec2 aPos, Vec2 aSize, Vec2 aOtherPos, Vec2 aOtherSize)
    {
        return RangesOverlap(aPos.X, aPos.X + aSize.X, aOtherPos.X, aOtherPos.X + aOtherSize.X) && RangesOverlap(aPos.Y, aPos.Y + aSize.Y, aOtherPos.Y, aOtherPos.Y + aOtherSize.Y);
    }

    public static bool NearlyEquals(Vec2 aFirst, Vec2 aSecond)
    {
        return NearlyEqual(aFirst.X, aSecond.X) && NearlyEqual(aFirst.Y, aSecond.Y);
    }

    public static bool WithinDistance(Vec2 aCenter, float aRadius, Vec2 aPoint)
    {
        Vec2 vOffset = new Vec2(aCenter);
        vOffset.Subtract(aPoint);
        return vOffset.Length <= aRadius;
    }

    public static bool OverlapsCollinear(Vec2 aPoint, Vec2 aStart, Vec2 aEnd)
    {
        // Tests whether aPoint lies on the segment: the offset to the point must nearly equal its
        // projection (so it is on the line), the projection must be no longer than the segment
        // (squared lengths via Dot), and it must point the same way as the segment.
        Vec2 vSegment = Vec2.Difference(aEnd, aStart);
        Vec2 vToPoint = Vec2.Difference(aPoint, aStart);
        Vec2 vProjected = vToPoint.Project(vSegment);
        return NearlyEquals(vToPoint, vProjected) && vProjected.Dot(vProjected) <= vSegment.Dot(vSegment) && 0.0f <= vProjected.Dot(vSegment);
    }

    public static bool CircleOverlap(Vec2 aCenter, float aRadius, Vec2 aOtherCenter, float aOtherRadius)
    {
        return aCenter.VectorTo(aOtherCenter).Length < aRadius + aOtherRadius;
    }

    public static bool TryFindClosest(Vec2 aCenter, float aRadius, Vec2 aStart, Vec2 aEnd, out Vec2 aClosest)
    {
        // Prefers the foot of the perpendicular from the center when it is on the segment and
        // within the radius, then falls back to aStart and then aEnd; on false aClosest holds
        // aCenter.
        if (TryProjectOntoSegment(aCenter, aRadius, aStart, aEnd, out aClosest))
            return true;

        if (WithinDistance(aCenter, aRadius, aStart))
        {
            aClosest.CopyFrom(aStart);
            return true;
        }

        if (WithinDistance(aCenter, aRadius, aEnd))
        {
            aClosest.CopyFrom(aEnd);
            return true;
        }

        return false;
    }

    private static bool TryProjectOntoSegment(Vec2 aCenter, float aRadius, Vec2 aStart, Vec2 aEnd, out Vec2 aClosest)
    {
        Vec2 vSegment = new Vec2(aEnd);
        vSegment.Subtract(aStart);
        Vec2 vToCenter = new Vec2(aCenter);
        vToCenter.Subtract(aStart);
        Vec2 vProjected = vToCenter.Project(vSegment);
        Vec2 vPoint = new Vec2(aStart);
        vPoint.Add(vProjected);

        // The foot counts only if it is within the radius and the projection is neither longer
        // than the segment nor pointing backwards, i.e. it falls between aStart and aEnd.
        if (WithinDistance(aCenter, aRadius, vPoint) && vProjected.Length <= vSegment.Length && 0.0f <= vProjected.Dot(vSegment))
        {
            aClosest = vPoint;
            return true;
        }

        aClosest = aCenter;
        return false;
    }

    public static bool ClampedWithinDistance(Vec2 aCenter, float aRadius, Vec2 aRectPos, Vec2 aRectSize)
    {
        // Clamping the center into the rectangle gives the rectangle's closest point; a center
        // inside clamps to itself, giving distance 0 and true.
        Vec2 vClosest = ClampToRect(aCenter, aRectPos, aRectSize);
        return WithinDistance(aCenter, aRadius, vClosest);
    }

    public static bool SegmentsIntersect(Vec2 aStart, Vec2 aEnd, Vec2 aOtherStart, Vec2 aOtherEnd)
    {
        Vec2 vBase = aStart;
        Vec2 vDirection = Vec2.Difference(aEnd, aStart);
        // A zero-length first segment is a point, so it is tested against the other segment
        // directly.
        if (0.0f == vDirection.X && 0.0f == vDirection.Y)
            return OverlapsCollinear(aStart, aOtherStart, aOtherEnd);

        // Both endpoints of the other segment strictly on one side of this line rule out a
        // crossing; an endpoint exactly on the line gives a product of 0 and does not.
        if (OnSameSide(vBase, vDirection, aOtherStart, aOtherEnd))
            return false;

        Vec2 vOtherBase = aOtherStart;
        Vec2 vOtherDirection = Vec2.Difference(aOtherEnd, aOtherStart);
        if (0.0f == vOtherDirection.X && 0.0f == vOtherDirection.Y)
            return OverlapsCollinear(aOtherStart, aStart, aEnd);

        if (OnSameSide(vOtherBase, vOtherDirection, aStart, aEnd))
            return false;

        // Parallel directions that survive both side tests mean the segments lie nearly on one
        // line; they intersect when their projections on the shared direction overlap.
        if (AreParallel(vDirection, vOtherDirection))
        {
            Vec2 vAxis = vDirection.Normalized;
            Interval vRange = ProjectSegment(aStart, aEnd, vAxis, true);
            Interval vOtherRange = ProjectSegment(aOtherStart, aOtherEnd, vAxis, true);
            return Interval.Overlaps(vRange, vOtherRange);
        }

        return true;
    }

    public static Vec2 ReflectOffPoint(Vec2 aPoint, Vec2 aOrigin, Vec2 aVector, out Vec2 aNormal)
    {
        // The normal points from aOrigin to aPoint; when the two coincide it is zero and the
        // vector is simply reversed.
        Vec2 vNormal = new Vec2(aPoint);
        vNormal.Subtract(aOrigin);
        vNormal.Normalize();

        if (vNormal.X == 0.0f && vNormal.Y == 0.0f)
            aVector.Negate();
        else
            aVector.Reflect(vNormal);

        aNormal = vNormal;
        // aVector is a struct parameter, so the caller's vector is unchanged and only the returned
        // value carries the result.
        return aVector;
    }

    public static float DistanceToLine(Vec2 aDirection, Vec2 aPoint)
    {
        Vec2 vRotated = new Vec2(aPoint);
        // Rotates the point so the direction lies along an axis; the absolute Y left over is the
        // distance to the line through the origin.
        vRotated.Rotate(-aDirection.Angle);
        return Math.Abs(vRotated.Y);
    }

    public static void GetBounds(Vec2 aFirst, Vec2 aSecond, out Vec2 aPos, out Vec2 aSize)
    {
        // Corners (5,2) and (1,7) give position (1,2) and size (4,5); sizes never come out
        // negative.
        if (aSecond.X < aFirst.X)
        {
            aPos.X = aSecond.X;
            aSize.X = aFirst.X - aSecond.X;
        }
        else
        {
            aPos.X = aFirst.X;
            aSize.X = aSecond.X - aFirst.X;
        }

        if (aSecond.Y < aFirst.Y)
        {
            aPos.Y = aSecond.Y;
            aSize.Y = aFirst.Y - aSecond.Y;
            return;
        }

        aPos.Y = aFirst.Y;
        aSize.Y = aSecond.Y - aFirst.Y;
    }

    public static void Inflate(Vec2 aCenter, float aRadius, out Vec2 aPos, out Vec2 aSize)
    {
        aPos.X = aCenter.X - aRadius;
        aPos.Y = aCenter.Y - aRadius;
        aSize.X = aRadius * 2.0f;
        aSize.Y = aRadius * 2.0f;
    }

    private static bool NearlyEqual(float aFirst, float aSecond)
    {
        return Math.Abs(aFirst - aSecond) < 0.05f;
    }

    private static bool RangesOverlap(float aMin, float aMax, float aOtherMin, float aOtherMax)
    {
        return aOtherMin <= aMax && aMin <= aOtherMax;
    }

    private static Interval ProjectSegment(Vec2 aStart, Vec2 aEnd, Vec2 aAxis, bool aIsNormalized)
    {
        Vec2 vAxis = aIsNormalized ? aAxis : aAxis.Normalized;
        Interval vRange = new Interval(vAxis.Dot(aStart), vAxis.Dot(aEnd));
        vRange = Interval.Normalize(vRange);
        return vRange;
    }

    private static bool OnSameSide(Vec2 aBase, Vec2 aDirection, Vec2 aFirst, Vec2 aSecond)
    {
        Vec2 vToFirst = Vec2.Difference(aBase, aFirst);
        Vec2 vToSecond = Vec2.Difference(aBase, aSecond);
        Vec2 vNormal = Vec2.Perpendicular(aDirection);
        // Signed distances of both points from the line multiply to a positive value only when
        // both are strictly on one side.
        return vNormal.Dot(vToFirst) * vNormal.Dot(vToSecond) > 0.0f;
    }

    private static bool AreParallel(Vec2 aFirst, Vec2 aSecond)
    {
        // A zero vector is never reported as parallel. The tolerance is absolute on the dot
        // product of unnormalized vectors, so it tightens as the vectors get longer.
        Vec2 vNormal = Vec2.Perpendicular(aFirst);
        if (0.0f != aFirst.X || 0.0f != aFirst.Y)
        {
            if (0.0f != aSecond.X || 0.0f != aSecond.Y)
                return NearlyEqual(0.0f, vNormal.Dot(aSecond));
        }
        return false;
    }

    private static float Clamp(float aValue, float aMin, float aMax)
    {
        if (aValue < aMin)
            return aMin;
        if (aMax < aValue)
            return aMax;
        return aValue;
    }

    private static Vec2 ClampToRect(Vec2 aPoint, Vec2 aRectPos, Vec2 aRectSize)
    {
        Vec2 vResult;
        vResult.X = Clamp(aPoint.X, aRectPos.X, aRectPos.X + aRectSize.X);
        vResult.Y = Clamp(aPoint.Y, aRectPos.Y, aRectPos.Y + aRectSize.Y);
        return vResult;
    }

    private class Interval
    {
        private float m_Start;
        private float m_End;

        public Interval(float aStart, float aEnd)
        {
            m_Start = aStart;
            m_End = aEnd;
        }

        public static bool Overlaps(Interval aFirst, Interval aSecond)
        {
            return aSecond.m_Start <= aFirst.m_End && aFirst.m_Start <= aSecond.m_End;
        }

        public static Interval Union(Interval aFirst, Interval aSecond)
        {
            return new Interval(aFirst.m_Start < aSecond.m_Start ? aFirst.m_Start : aSecond.m_Start, aFirst.m_End > aSecond.m_End ? aFirst.m_End : aSecond.m_End);
        }

        public static Interval Normalize(Interval aInterval)
        {
            if (aInterval.m_Start > aInterval.m_End)
                return new Interval(aInterval.m_End, aInterval.m_Start);
            return aInterval;
        }
    }
}
