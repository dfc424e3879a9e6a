/*
 * Tracks a position between -1 and 1 driven by two inputs: each Advance moves it by the push speed
 * toward the pressed side. With neither input pressed, it returns toward 0 at the return speed
 * without crossing it.
 */
using System;

class TwoSpeedRamp {
    float PushRate;
    float ReturnRate;
    float Current;
        
    /// <summary>
    /// The single-speed form uses the same rate for pushing and returning.
    /// </summary>
    public TwoSpeedRamp(float speed) {
        this.PushSpeed = speed;
        ReturnSpeed = speed;
    }
    
    public TwoSpeedRamp(float speed, float returnSpeed) {
        this.PushSpeed = speed;
        ReturnSpeed = returnSpeed;
    }

    public void Reset() {
        Current = 0;
    }
        
    /// <summary>
    /// positive is checked first, so pressing both acts like positive alone. Example with push 0.1
    /// and return 0.3: after five positive calls the position is 0.5, and idle calls then give 0.2
    /// and 0, the -0.1 being clamped.
    /// </summary>
    public void Advance(bool negative, bool positive) {
        if (positive) {
            Current += PushSpeed;
            if (Current > 1) {
                Current = 1;
            }
        } else if (negative) {
            Current -= PushSpeed;
            if (Current < -1) {
                Current = -1;
            }
        } else {
            if (Current < 0) {
                Current += ReturnSpeed;
                if (Current > 0) {
                    Current = 0;
                }
            } else if (Current > 0) {
                Current -= ReturnSpeed;
                if (Current < 0) {
                    Current = 0;
                }
            }
        }
    }

    public float Position {
        get {
            return Current;
        }
    }

    /// <summary>
    /// Both speeds are stored as absolute values, so any sign passed in is ignored.
    /// </summary>
    public float PushSpeed {
        get {
            return PushRate;
        }
        set {
            PushRate = Math.Abs(value);
        }
    }
    public float ReturnSpeed {
        get {
            return ReturnRate;
        }
        set {
            ReturnRate = Math.Abs(value);
        }
    }
}
