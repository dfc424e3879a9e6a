using OpenTK;

// the bitmap object stores a 2d array of RGBA data,
// to make editable pixel art
internal class PixelBuffer
{
    // dimensions of the image
    private uint width;

    private uint height;
    // internally allocated size of bitmap, in pixels
    private uint paddedWidth;

    private uint paddedHeight;
    // RGBA data
    private byte[] pixels;

    // where to center the sprite for rotation and placement
    private float originX;

    private float originY;
    /// <summary>
    /// Allocates at the source's padded size without rounding, so both buffers share one row
    /// stride. It then restores the logical size and copies every padded byte, padding included.
    /// </summary>
    public PixelBuffer(PixelBuffer source)
        : this(source.PaddedWidth, source.PaddedHeight, source.OriginX, source.OriginY, false)
    {
        // copy the dimensions, then copy all the pixels
        width = source.Width;
        height = source.Height;
        source.CopyRegion(0u, 0u, source.PaddedWidth, source.PaddedHeight, this, 0u, 0u);
    }

    // bitmap, 32-bit unsigned RGBA per pixel, with its origin at the center
    public PixelBuffer(uint width, uint height, bool powerOfTwo = false)
        : this(width, height, width / 2f, height / 2f, powerOfTwo)
    {
    }

    // bitmap, 32-bit unsigned RGBA per pixel, with full spec
    public PixelBuffer(uint width, uint height, float originX, float originY, bool powerOfTwo = false)
    {
        // Zero sizes are refused here; GetBounds and Crop subtract 1 from the padded sizes and
        // rely on both being at least 1.
        if (width == 0)
        {
            throw new EngineException(StringTable.Get(93));
        }

        if (height == 0)
        {
            throw new EngineException(StringTable.Get(187));
        }

        this.width = width;
        this.height = height;
        // if width is 320 and power of two is requested, then 320 -> 512
        // (contents of the rightmost 192 pixels are unspecified)
        if (powerOfTwo)
        {
            // Each axis rounds on its own: 62 x 64 becomes 64 x 64, and 64 stays 64.
            paddedWidth = NextPowerOfTwo(width);
            paddedHeight = NextPowerOfTwo(height);
        }
        else
        {
            paddedWidth = width;
            paddedHeight = height;
        }

        // Rows are paddedWidth * 4 bytes apart; all indexing below uses that stride, not Width.
        pixels = new byte[paddedWidth * paddedHeight * BytesPerPixel];
        this.originX = originX;
        this.originY = originY;
    }

    // image width
    public uint Width { get { return width; } set { width = value; } }

    // image height
    public uint Height { get { return height; } set { height = value; } }

    // allocated row length
    public uint PaddedWidth { get { return paddedWidth; } }

    // allocated column length
    public uint PaddedHeight { get { return paddedHeight; } }

    // four bytes per pixel
    public uint BytesPerPixel { get { return 4u; } }

    // center x
    public float OriginX { get { return originX; } set { originX = value; } }

    // center y
    public float OriginY { get { return originY; } set { originY = value; } }

    // flip about the horizontal center
    public void FlipVertical()
    {
        // Covers the padded area and swaps the top half with the bottom half. With 5 rows, row 0
        // pairs with 4, row 1 with 3, and row 2 stays put.
        for (uint row = 0u; row < PaddedHeight / 2u; row++)
        {
            for (uint column = 0u; column < PaddedWidth; column++)
            {
                RgbaColor bottomPixel = GetPixel(column, PaddedHeight - 1u - row);
                SetPixel(column, PaddedHeight - 1u - row, GetPixel(column, row));
                SetPixel(column, row, bottomPixel);
            }
        }

        // Mirrors about the padded height, so padding moves the origin: a padded height of 64 and
        // an originY of 31 give 33.
        originY = PaddedHeight - originY;
    }

    // erase current contents
    public void Clear()
    {
        Fill(new RgbaColor(0, 0, 0, 0));
    }

    // fill with color
    public void Fill(RgbaColor color)
    {
        for (uint row = 0u; row < PaddedHeight; row++)
        {
            for (uint column = 0u; column < PaddedWidth; column++)
            {
                SetPixel(column, row, color);
            }
        }
    }

    // 32-bit unsigned RGBA
    public RgbaColor GetPixel(uint x, uint y)
    {
        // Reads outside the padded area return transparent black instead of throwing.
        if (!InBounds(x, y))
        {
            return new RgbaColor(0, 0, 0, 0);
        }

        uint index = PixelIndex(x, y);
        return new RgbaColor(pixels[index], pixels[index + 1], pixels[index + 2], pixels[index + 3]);
    }

    // 32-bit unsigned RGBA
    public void SetPixel(uint x, uint y, RgbaColor color)
    {
        // Writes outside the padded area are dropped; BlendRegion relies on this to clip.
        if (!InBounds(x, y))
        {
            return;
        }

        uint index = PixelIndex(x, y);
        pixels[index] = color.Red;
        pixels[index + 1u] = color.Green;
        pixels[index + 2u] = color.Blue;
        pixels[index + 3u] = color.Alpha;
    }

    // paste a rectangle of this bitmap onto target bitmap
    public void CopyRegion(uint sourceX, uint sourceY, uint copyWidth, uint copyHeight, PixelBuffer target, uint targetX, uint targetY)
    {
        // No bounds checks here: both rectangles must lie inside their padded areas, and both copy
        // sizes must be at least 1.
        uint lastX = sourceX + copyWidth - 1u;
        uint lastY = sourceY + copyHeight - 1u;
        // Byte offsets advance per pixel and reset per row with each buffer's own stride, so
        // source and target may differ in padded width.
        uint targetIndex = target.PixelIndex(targetX, targetY);
        uint sourceIndex = PixelIndex(sourceX, sourceY);
        for (uint row = sourceY; row <= lastY; row++)
        {
            uint targetRowStart = targetIndex;
            uint sourceRowStart = sourceIndex;
            for (uint column = sourceX; column <= lastX; column++)
            {
                target.pixels[targetIndex] = pixels[sourceIndex];
                target.pixels[targetIndex + 1u] = pixels[sourceIndex + 1u];
                target.pixels[targetIndex + 2u] = pixels[sourceIndex + 2u];
                target.pixels[targetIndex + 3u] = pixels[sourceIndex + 3u];
                targetIndex += BytesPerPixel;
                sourceIndex += BytesPerPixel;
            }

            // Next target row: with a padded width of 1024 it starts 4096 bytes after the previous
            // row start.
            targetIndex = targetRowStart + (target.PaddedWidth * BytesPerPixel);
            sourceIndex = sourceRowStart + (PaddedWidth * BytesPerPixel);
        }
    }

    // blend this bitmap onto a target bitmap
    public void BlendInto(PixelBuffer target, uint targetX, uint targetY, BlendMode mode)
    {
        // Uses the logical Width and Height, so padding is never blended.
        BlendRegion(0u, 0u, Width, Height, target, targetX, targetY, mode);
    }

    // blend a rectangle of this bitmap onto a target bitmap
    public void BlendRegion(uint sourceX, uint sourceY, uint regionWidth, uint regionHeight, PixelBuffer target, uint targetX, uint targetY, BlendMode mode)
    {
        for (uint row = 0u; row < regionHeight; row++)
        {
            for (uint column = 0u; column < regionWidth; column++)
            {
                // Per-pixel access clips any part of the region that falls outside either buffer.
                RgbaColor sourcePixel = GetPixel(sourceX + column, sourceY + row);
                RgbaColor targetPixel = target.GetPixel(targetX + column, targetY + row);
                target.SetPixel(targetX + column, targetY + row, FloatColor.Blend(sourcePixel, targetPixel, mode).ToColor);
            }
        }
    }

    // average RGB
    public RgbColor AverageColor()
    {
        // Alpha-weighted mean over the padded area; pixels with zero alpha add nothing.
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        float totalAlpha = 0f;
        {
            RgbaColor pixel;
            uint row = 0u;
            while (row < PaddedHeight)
            {
                for (uint column = 0u; column < PaddedWidth; column++)
                {
                    pixel = GetPixel(column, row);
                    if (pixel.Alpha != 0)
                    {
                        totalAlpha += pixel.AlphaF;
                        red += pixel.RedF * pixel.AlphaF;
                        green += pixel.GreenF * pixel.AlphaF;
                        blue += pixel.BlueF * pixel.AlphaF;
                    }
                }

                row++;
            }
        }

        // When no pixel is visible at all, the result is black.
        if (totalAlpha == 0f)
        {
            return new RgbColor(0, 0, 0);
        }

        // Two pixels, red 1.0 at alpha 1.0 and red 0 at alpha 0.5, give 1.0 / 1.5 = 0.667, which
        // scales to 170.
        red /= totalAlpha;
        green /= totalAlpha;
        blue /= totalAlpha;
        red *= 255f;
        green *= 255f;
        blue *= 255f;
        // Clamped to 0..255 before the byte casts, which truncate.
        if (red < 0f)
        {
            red = 0f;
        }

        if (green < 0f)
        {
            green = 0f;
        }

        if (blue < 0f)
        {
            blue = 0f;
        }

        if (red > 255f)
        {
            red = 255f;
        }

        if (green > 255f)
        {
            green = 255f;
        }

        if (blue > 255f)
        {
            blue = 255f;
        }

        return new RgbColor((byte)red, (byte)green, (byte)blue);
    }

    // divide each pixel color by its alpha
    internal void Unpremultiply()
    {
        uint index = 0u;
        // Alpha bytes are left as they are; only the three colour bytes change.
        for (uint pixel = 0u; pixel < PaddedWidth * PaddedHeight; pixel++)
        {
            pixels[index] = UnpremultiplyChannel(pixels[index], pixels[index + 3u]);
            pixels[index + 1u] = UnpremultiplyChannel(pixels[index + 1u], pixels[index + 3u]);
            pixels[index + 2u] = UnpremultiplyChannel(pixels[index + 2u], pixels[index + 3u]);
            index += BytesPerPixel;
        }
    }

    // divide an 8-bit color by an 8-bit alpha
    private byte UnpremultiplyChannel(byte value, byte alpha)
    {
        // Zero alpha returns the channel unchanged rather than dividing by zero.
        if (alpha == 0)
        {
            return value;
        }

        // Integer maths truncates: value 64 over alpha 128 gives 64 * 255 / 128 = 127.
        int result = value * 255 / alpha;
        return (byte)result;
    }

    // get bitmap data for rendering
    internal byte[] RawPixels()
    {
        // Returns the live array, so writes through it change this buffer.
        return pixels;
    }

    // find corners of an opaque region
    public void GetBounds(out uint left, out uint top, out uint right, out uint bottom)
    {
        // The bounds start inverted so that any hit narrows them. If nothing is found, left >
        // right and top > bottom remain, which Crop tests. With a padded size of 1 on an axis, the
        // start values already look like a hit on that axis.
        left = PaddedWidth - 1u;
        top = PaddedHeight - 1u;
        right = 0u;
        bottom = 0u;
        for (uint y = 0u; y < PaddedHeight; y++)
        {
            for (uint x = 0u; x < PaddedWidth; x++)
            {
                // Any non-zero alpha counts, even 1.
                if (GetPixel(x, y).Alpha != 0)
                {
                    if (top > y)
                    {
                        top = y;
                    }

                    if (left > x)
                    {
                        left = x;
                    }

                    if (bottom < y)
                    {
                        bottom = y;
                    }

                    if (right < x)
                    {
                        right = x;
                    }
                }
            }
        }
    }

    // copy an opaque region into a new bitmap and return it
    public PixelBuffer Crop()
    {
        uint left;
        uint top;
        uint right;
        uint bottom;
        GetBounds(out left, out top, out right, out bottom);
        if (left > right || top > bottom)
        {
            // no opaque pixel: keep the top left pixel
            left = right = top = bottom = 0u;
        }

        // The origin shifts by the crop offset so the sprite keeps its place: origin (31, 31)
        // cropped at left 10, top 5 becomes (21, 26).
        PixelBuffer cropped = new PixelBuffer(right - left + 1u, bottom - top + 1u, OriginX - left, OriginY - top, false);
        // Without power-of-two rounding, the cropped padded size equals right - left + 1 by bottom
        // - top + 1.
        CopyRegion(left, top, cropped.PaddedWidth, cropped.PaddedHeight, cropped, 0u, 0u);
        return cropped;
    }

    private uint PixelIndex(uint x, uint y)
    {
        // Byte offset: x 3, y 2 and a padded width of 62 give (3 + 124) * 4 = 508.
        return (x + (y * paddedWidth)) * BytesPerPixel;
    }

    private bool InBounds(uint x, uint y)
    {
        if (x >= paddedWidth)
        {
            return false;
        }

        if (y >= paddedHeight)
        {
            return false;
        }

        return true;
    }

    // smallest power of two that is not less than the value
    private uint NextPowerOfTwo(uint value)
    {
        // 0 and 1 give 1, 62 gives 64, and 320 gives 512.
        uint result = 1u;
        while (result < value)
        {
            result *= 2u;
        }

        return result;
    }
}
