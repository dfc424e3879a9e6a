/*
 * Holds a colour with alpha as four bytes, built from named colours, an RgbColor, bytes or 0–1
 * floats. Constructors that omit alpha make the colour opaque, and those that take only alpha make
 * it white. Float setters and constructors use the same scale, clamp and truncate conversion as
 * RgbColor. ScaleAlpha, ScaleAlphaPercent, Lerp and LerpPercent leave the instance unchanged and
 * each returns a new colour.
 */
using SimpleEngineDotNet;

struct RgbaColor {
    byte R;
    byte G;
    byte B;
    byte A;
    
    public RgbaColor(Colors v, byte alpha) {
        RgbColor rgb = new RgbColor(v);
        R = rgb.Red; G = rgb.Green; B = rgb.Blue;
        A = alpha;
    }

    public RgbaColor(RgbColor v, byte alpha) {
        R = v.Red; G = v.Green; B = v.Blue;
        A = alpha;
    }
    
    public RgbaColor(byte alpha) {
        R = 255; G = 255; B = 255;
        A = alpha;
    }

    public RgbaColor(byte r, byte g, byte b) {
        R = r; G = g; B = b;
        A = 255;
    }
    
    public RgbaColor(byte r, byte g, byte b, byte a) {
        R = r; G = g; B = b;
        A = a;
    }

    public RgbaColor(Colors v, float alpha) {
        RgbColor rgb = new RgbColor(v);
        R = rgb.Red; G = rgb.Green; B = rgb.Blue;
        A = FloatToByte(alpha);
    }
    
    public RgbaColor(RgbColor v, float alpha) {
        R = v.Red; G = v.Green; B = v.Blue;
        A = FloatToByte(alpha);
    }
    
    public RgbaColor(float alpha) {
        R = 255; G = 255; B = 255;
        A = FloatToByte(alpha);
    }

    public RgbaColor(float r, float g, float b) {
        R = FloatToByte(r); G = FloatToByte(g); B = FloatToByte(b);
        A = 255;
    }
    
    public RgbaColor(float r, float g, float b, float a) {
        R = FloatToByte(r); G = FloatToByte(g); B = FloatToByte(b);
        A = FloatToByte(a);
    }

    public void SetWhite(byte alpha) {
        R = 255; G = 255; B = 255;
        A = alpha;
    }

    /// <summary>
    /// Also resets alpha to 255, so a translucent colour becomes opaque.
    /// </summary>
    public void SetRgb(byte r, byte g, byte b) {
        R = r; G = g; B = b;
        A = 255;
    }
    
    public void SetRgba(byte r, byte g, byte b, byte a) {
        R = r; G = g; B = b;
        A = a;
    }
    
    public byte Red {
        get {
            return R;
        }
        set {
            R = value;
        }
    }

    public byte Green {
        get {
            return G;
        }
        set {
            G = value;
        }
    }

    public byte Blue {
        get {
            return B;
        }
        set {
            B = value;
        }
    }

    public byte Alpha {
        get {
            return A;
        }
        set {
            A = value;
        }
    }
    
    public float RedF {
        get {
            return R / 255f;
        }
        set {
            R = FloatToByte(value);
        }
    }

    public float GreenF {
        get {
            return G / 255f;
        }
        set {
            G = FloatToByte(value);
        }
    }
    
    public float BlueF {
        get {
            return B / 255f;
        }
        set {
            B = FloatToByte(value);
        }
    }
    
    public float AlphaF {
        get {
            return A / 255f;
        }
        set {
            A = FloatToByte(value);
        }
    }

    public RgbaColor ScaleAlpha(float amount) {
        return new RgbaColor(
            R, G, B, AdjustAlphaByAmount(A, amount)     
        );
    }

    /// <summary>
    /// Divides by 100 first: alpha 32 at 50 percent gives 16, stays 32 at 100 percent, and grows
    /// above 100 percent up to the cap of 255.
    /// </summary>
    public RgbaColor ScaleAlphaPercent(float amount) {
        return new RgbaColor(
            R, G, B, AdjustAlphaByAmount(A, amount / 100f)     
        );
    }

    /// <summary>
    /// A t of 0 gives this colour and a t of 1 gives the target, channel by channel, alpha
    /// included.
    /// </summary>
    public RgbaColor Lerp(RgbaColor target, float t) {
        return new RgbaColor(
            LerpComponent(R, target.R, t),
            LerpComponent(G, target.G, t),
            LerpComponent(B, target.B, t),
            LerpComponent(A, target.A, t)
        );
    }
    
    public RgbaColor LerpPercent(RgbaColor target, float percent) {
        float t = percent / 100f;
        return new RgbaColor(
            LerpComponent(R, target.R, t),
            LerpComponent(G, target.G, t),
            LerpComponent(B, target.B, t),
            LerpComponent(A, target.A, t)
        );
    }

    static byte FloatToByte(float v) {
        v *= 255;
        if (v < 0) {
            v = 0;
        }

        if (v > 255) {
            v = 255;
        }
        return (byte)v;
    }

    /// <summary>
    /// Both branches add to the smaller byte so the difference stays non-negative, and the branch
    /// where from is larger counts 1 - t from the target. Example at t 0.25: going from 100 to 200
    /// gives 125, and going from 200 to 100 gives 100 + 75 = 175. The scaled difference is
    /// truncated.
    /// </summary>
    byte LerpComponent(byte from, byte to, float t) {
        if (from > to) {
            return (byte)(to + (byte)((from - to) * (1f - t)));
        }
        return (byte)(from + (byte)((to - from) * t));
    }
    
    /// <summary>
    /// Multiplies and caps at 255 in the same way as RgbColor's channel scaling, truncating any
    /// fraction.
    /// </summary>
    byte AdjustAlphaByAmount(byte value, float factor) {
        uint result = (uint)(value * factor);
        if (result > 255) {
            return 255;
        }
        return (byte)result;
    }
}
