/// <summary>
/// Writes single pixels into a bitmap by blending the new colour over the existing pixel with the
/// current BlendMode. The Bitmap setter rejects null with an EngineException, so the constructor
/// throws on a null bitmap too.
/// </summary>
class PixelWriter
{
    public PixelWriter(PixelBuffer bitmap)
    {
        this.Bitmap = bitmap;
    }

    public PixelBuffer Bitmap
    {
        get
        {
            return this.bitmap;
        }
        set
        {
            if (value == null)
                throw new EngineException(StringTable.Get(31222));
            this.bitmap = value;
        }
    }

    public BlendMode BlendOperation
    {
        get
        {
            return this.blendOperation;
        }
        set
        {
            this.blendOperation = value;
        }
    }

    public void BlendPixel(uint x, uint y, RgbaColor color)
    {
        RgbaColor existing = this.Bitmap.GetPixel(x, y);
        FloatColor blended = FloatColor.Blend(color, existing, this.blendOperation);
        this.Bitmap.SetPixel(x, y, blended.ToColor);
    }

    private PixelBuffer bitmap;
    private BlendMode blendOperation;
}
