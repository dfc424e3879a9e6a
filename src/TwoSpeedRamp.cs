using System;

class TwoSpeedRamp {
    float Up;
    float Down;
    float Current;
        
    public TwoSpeedRamp(float speed) {
        this.UpSpeed = speed;
        DownSpeed = speed;
    }
    
    public TwoSpeedRamp(float speed, float downSpeed) {
        this.UpSpeed = speed;
        DownSpeed = downSpeed;
    }

    public void Reset() {
        Current = 0;
    }
        
    public void Advance(bool negative, bool positive) {
        if (positive) {
            Current += UpSpeed;
            if (Current > 1) {
                Current = 1;
            }
        } else if (negative) {
            Current -= UpSpeed;
            if (Current < -1) {
                Current = -1;
            }
        } else {
            if (Current < 0) {
                Current += DownSpeed;
                if (Current > 0) {
                    Current = 0;
                }
            } else if (Current > 0) {
                Current -= DownSpeed;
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

    public float UpSpeed {
        get {
            return Up;
        }
        set {
            Up = Math.Abs(value);
        }
    }
    public float DownSpeed {
        get {
            return Down;
        }
        set {
            Down = Math.Abs(value);
        }
    }
}
