/*
 * Keeps a value between 0 and 1 that moves by a fixed step on each Advance call, up or down, and
 * stays pinned at either end.
 */
using System;

class Ramp {
    float StepSize;
    float Current;
        
    public Ramp(float step) {
        this.Step = step;
    }

    public void Reset() {
        Current = 0;
    }
        
    /// <summary>
    /// Example with step 0.3: four upward calls give 0.3, 0.6, 0.9, then 1, because 1.2 is clamped.
    /// </summary>
    public void Advance(bool up) {
        if (up) {
            Current += Step;
            if (Current > 1) {
                Current = 1;
            }
        } else {
            Current -= Step;
            if (Current < 0) {
                Current = 0;
            }
        }
    }

    public float Value {
        get {
            return Current;
        }
    }

    public float Step {
        get {
            return StepSize;
        }
        // Stored as an absolute value, so a negative step still raises the value on an upward
        // call.
        set {
            StepSize = Math.Abs(value);
        }
    }
}
