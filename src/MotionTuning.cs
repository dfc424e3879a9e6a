/// <summary>
/// Holds only float constants for motion, grouped by movement phase into nested classes that have
/// no fields or methods. Being const, each value is built into the code that uses it when that code
/// is compiled.
/// </summary>
internal class MotionTuning
{
    public class JumpTuning
    {
        public const float BaseSpeed = 7f;
        public const float TopSpeed = 7.25f;
        /// <summary>
        /// Values are kept exactly as written, such as 6.2999997f here, and any edit changes
        /// behaviour at every place that uses them.
        /// </summary>
        public const float CruiseSpeed = 6.2999997f;
        public const float AccelerationRate = 10f;
        public const float MaxAcceleration = 11f;
        public const float SmallStep = 0.1f;
        public const float BounceClearance = 0.01f;
        public const float ShortDelay = 4f;
        public const float DoubleFactor = 2f;
        public const float NormalPitch = 1f;
        public const float GrowInStep = 0.04f;
        public const float DustMinSpeed = 0.03f;
        public const float DustBounceDamping = 0.65f;
        public const float DriftAmount = 0.02f;
        public const float BrakeForce = 0.4f;
        public const float DragForce = 0.3f;
        public const float ThrustFactor = 0.025f;
        public const float GravityMinor = 0.02f;
        public const float DustLife = 1f;
        public const float ShakeAmount = 0.05f;
        public const float HalfRatio = 0.5f;
        public const float JumpFrames = 6f;
        public const float FallFrames = 6f;
        public const float ReboundRatio = 0.6f;
        public const float BounceRatio = 0.4f;
        public const float InverseSpeedStep = 0.037037037f;
        public const float RestitutionSmall = 0.1f;
    }

    /// <summary>
    /// Reached by full path, for example MotionTuning.RunTuning.TurnAngle; the nested classes are
    /// public inside an internal class, so only this assembly can reach them.
    /// </summary>
    public class RunTuning
    {
        public const float SprintBoost = 5f;
        public const float DecelerationRate = 0.75f;
        public const float TurnAngle = 45f;
        public const float DampingFactor = 0.98f;
        public const float ExhaustSpeedRatio = 0.5f;
        public const float LowRatio = 0.35f;
        public const float BumperPitch = 1.25f;
        public const float HighRatio = 1.5f;
        public const float DoubleBoost = 2f;
    }

    public class SlideTuning
    {
        public const float HalfSpeed = 0.5f;
        public const float MaxDistance = 1000f;
        public const float ExtendedRatio = 1.25f;
    }

    public class BounceTuning
    {
        public const float MinorRatio = 0.15f;
        public const float MidFactor = 0.5f;
    }

    public class LandingTuning
    {
        public const float ExhaustLife = 0.6f;
        public const float NudgeAmount = 0.1f;
        public const float LightRatio = 0.3f;
        public const float UnitWeight = 1f;
        /// <summary>
        /// UnitWeight and BaseWeight are both 1 but are separate names, so changing one leaves the
        /// other as it is.
        /// </summary>
        public const float BaseWeight = 1f;
        public const float OverweightRatio = 1.5f;
    }
}
