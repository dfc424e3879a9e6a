/*
 * Holds an opaque colour as three bytes, built from a named Colors value, from bytes or from 0–1
 * floats; FloatToByte scales floats by 255, clamps them and truncates them. Equality compares the
 * three channels, while the hash comes from the formatted text. Scale returns a new colour with
 * each channel multiplied and capped at 255, leaving the original unchanged.
 */
using System;
using SimpleEngineDotNet;

struct RgbColor {
    byte R;
    byte G;
    byte B;

    /// <summary>
    /// Six named values map to fixed colours; every other Colors value yields white. The default
    /// label sits mid-switch, but that does not change which case matches.
    /// </summary>
    public RgbColor(Colors v) {
        switch (v) {
            case Colors.Blue:
                R = 0;
                G = 0;
                B = 255;
                break;
            case Colors.Cyan:
                R = 0;
                G = 255;
                B = 255;
                break;
            case Colors.Green:
                R = 0;
                G = 255;
                B = 0;
                break;
            case Colors.Magenta:
                R = 255;
                G = 0;
                B = 255;
                break;
            case Colors.Red:
                R = 255;
                G = 0;
                B = 0;
                break;
            default:
                R = 255;
                G = 255;
                B = 255;
                break;
            case Colors.Yellow:
                R = 255;
                G = 255;
                B = 0;
                break;
            
        }
    }

    public RgbColor(byte r, byte g, byte b) {
        R = r;
        G = g;
        B = b;
    }
    
    public RgbColor(float r, float g, float b) {
        R = FloatToByte(r);
        G = FloatToByte(g);
        B = FloatToByte(b);
    }

    public override int GetHashCode() {
        return ToString().GetHashCode();
    }

    public override string ToString() {
        return string.Format(StringTable.Get(29903), R, G, B);
    }

    /// <summary>
    /// Any object that is not an RgbColor, including a boxed RgbaColor, compares unequal.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj is RgbColor && obj != null) {
            RgbColor oc = (RgbColor)obj;
            return oc.Red == Red && oc.Green == Green && oc.Blue == Blue;
        }

        return false;
    }

    public static bool operator ==(RgbColor oc1, RgbColor oc2) {
        return oc1.Equals(oc2);
    }
    
    public static bool operator !=(RgbColor oc1, RgbColor oc2) {
        return !oc1.Equals(oc2);
    }

    public void SetRgb(byte r, byte g, byte b) {
        R = r;
        G = g;
        B = b;   
    }

    public void SetRgbFloat(float r, float g, float b) {
        R = FloatToByte(r);
        G = FloatToByte(g);
        B = FloatToByte(b);   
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
    
    public float RedF {
        get {
            return R / 255f;
        }
    }

    public float GreenF {
        get {
            return G / 255f;
        }
    }
    
    public float BlueF {
        get {
            return B / 255f;
        }
    }

    public RgbColor Scale(float factor) {
        return new RgbColor(
            ScaleComponent(R, factor),
            ScaleComponent(G, factor),
            ScaleComponent(B, factor)
        );
    }

    /// <summary>
    /// Example: 0.5 becomes 127.5 and truncates to 127, -0.2 gives 0, and 1.5 gives 255.
    /// </summary>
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
    /// The product is truncated and capped at 255; for example, 200 with factor 1.5 gives 255, and
    /// with factor 0.5 gives 100.
    /// </summary>
    byte ScaleComponent(byte value, float factor) {
        uint result = (uint)(value * factor);
        if (result > 255) {
            return 255;
        }
        return (byte)result;
    }

}
