/*
 * Provides alpha-only image operations on PixelBuffer: a 3×3 weighted kernel pass with optional
 * dilate or erode clamping, alpha scaling, and per-pixel alpha addition and subtraction with an
 * offset. Blur, Erode and Dilate each build a nine-entry kernel and hand it to ApplyKernel.
 * ApplyKernel averages neighbouring alpha by weight, divides by the total weight and an extra
 * divisor, and writes pixels whose colour channels are constants. Only ScaleAlpha keeps the
 * source's colour channels.
 */
using SimpleEngineDotNet;

class ImageFilters
{
    public static PixelBuffer ApplyKernel(PixelBuffer source, ImageFilters.KernelEntry[] kernel, ImageFilters.FilterMode mode, uint border, float divisor = 1f)
    {
        // The output grows by border on every side and its origin shifts by the same amount,
        // keeping content aligned with the source origin; Blur and Dilate pass 1, Erode passes 0.
        PixelBuffer result = new PixelBuffer(source.PaddedWidth + border * 2U, source.PaddedHeight + border * 2U, source.OriginX + border, source.OriginY + border, false);
        for (int row = 0; row < result.PaddedHeight; ++row)
        {
            for (int column = 0; column < result.PaddedWidth; ++column)
            {
                // Output coordinates map back to the source by subtracting the border, so with
                // border 1 output column 1 reads source column 0.
                int sourceX = column - (int)border;
                int sourceY = row - (int)border;
                RgbaColor color = source.GetPixel((uint)sourceX, (uint)sourceY);
                // The pixel's own alpha is kept for the dilate/erode comparison, independent of
                // the kernel's centre weight.
                float original = color.AlphaF;
                float sum = 0.0f;
                float totalWeight = 0.0f;
                foreach (ImageFilters.KernelEntry entry in kernel)
                {
                    sum += source.GetPixel((uint)(sourceX + entry.OffsetX), (uint)(sourceY + entry.OffsetY)).AlphaF * entry.Weight;
                    totalWeight += entry.Weight;
                }
                // Throws when the weights sum to zero, for example a kernel whose weights are all
                // zero; the check runs for each pixel.
                if (totalWeight == 0.0f)
                    throw new EngineException(StringTable.Get(31146));
                // A zero divisor is treated as 1; because divisor is the parameter itself, the
                // reset also holds for later pixels.
                if (divisor == 0.0f)
                    divisor = 1f;
                float level = sum / (totalWeight * divisor);
                // Dilate keeps the larger of the average and the original alpha, Erode the
                // smaller, so dilating never lowers a pixel and eroding never raises it; Normal
                // uses the average as is.
                if (mode == ImageFilters.FilterMode.Dilate)
                {
                    if (level < original)
                        level = original;
                }
                else if (mode == ImageFilters.FilterMode.Erode && level > original)
                    level = original;
                result.SetPixel((uint)column, (uint)row, new RgbaColor(255f, 255f, 255f, level));
            }
        }
        return result;
    }

    public static PixelBuffer Blur(PixelBuffer source, float centerWeight = 1f)
    {
        // Weights are 0.35 on the corners and left/right, 0.5 above and below, and centreWeight in
        // the middle. With the default centre of 1 the total is 4.1, so a lone opaque pixel keeps
        // 1/4.1 ≈ 0.24 alpha and gives its diagonal neighbours 0.35/4.1 ≈ 0.085.
        ImageFilters.KernelEntry[] kernel = new ImageFilters.KernelEntry[9];
        kernel[0].Set(-1, -1, 0.35f);
        kernel[1].Set(0, -1, 0.5f);
        kernel[2].Set(1, -1, 0.35f);
        kernel[3].Set(-1, 0, 0.35f);
        kernel[4].Set(0, 0, centerWeight);
        kernel[5].Set(1, 0, 0.35f);
        kernel[6].Set(-1, 1, 0.35f);
        kernel[7].Set(0, 1, 0.5f);
        kernel[8].Set(1, 1, 0.35f);
        return ImageFilters.ApplyKernel(source, kernel, ImageFilters.FilterMode.Normal, 1U, 1f);
    }

    public static PixelBuffer Erode(PixelBuffer source)
    {
        // Uses the same ring as Blur, but the centre weight is 0, so only the eight neighbours
        // count (total 3.1). An opaque pixel with one transparent side neighbour gets 2.75/3.1 ≈
        // 0.89. Border 0 keeps the source's padded size.
        ImageFilters.KernelEntry[] kernel = new ImageFilters.KernelEntry[9];
        kernel[0].Set(-1, -1, 0.35f);
        kernel[1].Set(0, -1, 0.5f);
        kernel[2].Set(1, -1, 0.35f);
        kernel[3].Set(-1, 0, 0.35f);
        kernel[4].Set(0, 0, 0.0f);
        kernel[5].Set(1, 0, 0.35f);
        kernel[6].Set(-1, 1, 0.35f);
        kernel[7].Set(0, 1, 0.5f);
        kernel[8].Set(1, 1, 0.35f);
        return ImageFilters.ApplyKernel(source, kernel, ImageFilters.FilterMode.Erode, 0U, 1f);
    }

    public static PixelBuffer Dilate(PixelBuffer source, float amount = 0.15f)
    {
        ImageFilters.KernelEntry[] kernel = new ImageFilters.KernelEntry[9];
        kernel[0].Set(-1, -1, 0.35f);
        kernel[1].Set(0, -1, 0.5f);
        kernel[2].Set(1, -1, 0.35f);
        kernel[3].Set(-1, 0, 0.35f);
        kernel[4].Set(0, 0, 0.5f);
        kernel[5].Set(1, 0, 0.35f);
        kernel[6].Set(-1, 1, 0.35f);
        kernel[7].Set(0, 1, 0.5f);
        kernel[8].Set(1, 1, 0.35f);
        // amount shrinks the divisor to scale the average up. With the default 0.15 the divisor is
        // 0.85 and the total weight is 3.6, so an opaque neighbourhood yields 3.6/3.06 ≈ 1.18.
        // Amounts of 1 or more set the divisor to 0.001.
        float divisor = 1f - amount;
        if (divisor <= 0.0f)
            divisor = 0.001f;
        return ImageFilters.ApplyKernel(source, kernel, ImageFilters.FilterMode.Dilate, 1U, divisor);
    }

    /// <summary>
    /// Keeps size, origin and colour, multiplying only alpha; e.g. factor 0.5 turns alpha 0.8 into
    /// 0.4.
    /// </summary>
    public static PixelBuffer ScaleAlpha(PixelBuffer source, float factor)
    {
        PixelBuffer result = new PixelBuffer(source.PaddedWidth, source.PaddedHeight, source.OriginX, source.OriginY, false);
        for (uint row = 0U; row < source.PaddedHeight; ++row)
        {
            for (uint column = 0U; column < source.PaddedWidth; ++column)
            {
                RgbaColor color = source.GetPixel(column, row);
                color.AlphaF = color.AlphaF * factor;
                result.SetPixel(column, row, color);
            }
        }
        return result;
    }

    /// <summary>
    /// Size and origin follow first. second is read at (column - offsetX, row - offsetY), so a
    /// positive offset shifts it right and down. Alphas are summed with no clamping in this method.
    /// </summary>
    public static PixelBuffer Add(PixelBuffer first, PixelBuffer second, int offsetX = 0, int offsetY = 0)
    {
        PixelBuffer result = new PixelBuffer(first.PaddedWidth, first.PaddedHeight, first.OriginX, first.OriginY, false);
        for (int row = 0; row < first.PaddedHeight; ++row)
        {
            for (int column = 0; column < first.PaddedWidth; ++column)
            {
                float firstAlpha = first.GetPixel((uint)column, (uint)row).AlphaF;
                float secondAlpha = second.GetPixel((uint)(column - offsetX), (uint)(row - offsetY)).AlphaF;
                result.SetPixel((uint)column, (uint)row, new RgbaColor(1f, 1f, 1f, firstAlpha + secondAlpha));
            }
        }
        return result;
    }

    /// <summary>
    /// Mirrors Add with the same sizing and offset rule, but writes first's alpha minus second's.
    /// </summary>
    public static PixelBuffer Subtract(PixelBuffer first, PixelBuffer second, int offsetX = 0, int offsetY = 0)
    {
        PixelBuffer result = new PixelBuffer(first.PaddedWidth, first.PaddedHeight, first.OriginX, first.OriginY, false);
        for (int row = 0; row < first.PaddedHeight; ++row)
        {
            for (int column = 0; column < first.PaddedWidth; ++column)
            {
                float firstAlpha = first.GetPixel((uint)column, (uint)row).AlphaF;
                float secondAlpha = second.GetPixel((uint)(column - offsetX), (uint)(row - offsetY)).AlphaF;
                result.SetPixel((uint)column, (uint)row, new RgbaColor(1f, 1f, 1f, firstAlpha - secondAlpha));
            }
        }
        return result;
    }

    /// <summary>
    /// Set assigns in place; calling it on kernel[i] works because array elements are variables,
    /// while on a copied struct it would change only the copy.
    /// </summary>
    public struct KernelEntry
    {
        public int OffsetX;
        public int OffsetY;
        public float Weight;

        public void Set(int offsetX, int offsetY, float weight)
        {
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
            this.Weight = weight;
        }
    }

    public enum FilterMode
    {
        Normal,
        Dilate,
        Erode,
    }
}
