/// <summary>
/// Holds only named float constants, grouped into nested classes by kind of band or limit. Several
/// share a value, such as 75 for ScoreBands.HighBand, TimeBands.TopBand and TimeBands.HighCut. Each
/// name is separate, so changing one value leaves the others as they are.
/// </summary>
internal class ThresholdTables
{
    public class ZoomLimits
    {
        public const float PushDivisor = 100f;
        public const float ZoomStep = 2f;
        public const float PanMax = 100f;
        public const float PanStep = 2f;
    }

    public class ScoreBands
    {
        public const float LowBand = 25f;
        public const float HighBand = 75f;
        public const float MidBand = 50f;
        public const float LowStep = 25f;
        public const float FineStep = 5f;
        public const float ExhaustVolume = 50f;
        public const float HalfStep = 50f;
        public const float FullVolume = 100f;
    }

    public class TimeBands
    {
        public const float TopBand = 75f;
        public const float LowerBand = 15f;
        public const float MediumBand = 35f;
        public const float UpperBand = 55f;
        public const float HighCut = 75f;
    }

    public class RatioBands
    {
        public const float LowerLimit = 35f;
        public const float UpperLimit = 60f;
    }

    public class PercentBands
    {
        public const float FirstLimit = 70f;
        public const float FullLimit = 100f;
        public const float StartLimit = 40f;
    }
}
