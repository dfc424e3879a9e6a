// paints gradient layers onto a bitmap
internal class ToneMapper : PixelWriter
{
    /// <summary>
    /// Left at its default of zero, so the wide radial layer ends at alpha zero unless a caller
    /// sets it.
    /// </summary>
    public float radialEndAlpha;

    public float radialStartAlpha = 0.175f;

    public float spotStartAlpha = 0.8f;
    public float spotEndAlpha = 0.1f;

    public float spotRange = 0.075f;

    public float linearStartAlpha = 0.15f;
    public float linearEndAlpha;
    public float stripeStartAlpha = 0.6f;
    public float stripeEndAlpha = 0.4f;

    public float stripeRange = 0.03125f;

    public float fadedRowsRatio = 0.25f;

    public ToneMapper(PixelBuffer target)
        : base(target)
    {
    }

    /// <summary>
    /// Paints a wide radial layer over the full range 1, then a stronger spot layer limited to
    /// spotRange 0.075; with alpha blending, the second pass composes over the first.
    /// </summary>
    public void PaintRadialTile(RgbColor from, RgbColor to)
    {
        GradientPainter painter = new GradientPainter(Bitmap);
        painter.BlendOperation = BlendMode.Alpha;
        painter.PaintRadialGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, radialStartAlpha), new FloatColor(to.RedF, to.GreenF, to.BlueF, radialEndAlpha), 1f);
        painter.PaintRadialGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, spotStartAlpha), new FloatColor(to.RedF, to.GreenF, to.BlueF, spotEndAlpha), spotRange);
    }

    public void PaintLinearTile(RgbColor from, RgbColor to)
    {
        GradientPainter painter = new GradientPainter(Bitmap);
        painter.BlendOperation = BlendMode.Alpha;
        painter.PaintHorizontalGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, linearStartAlpha), new FloatColor(to.RedF, to.GreenF, to.BlueF, linearEndAlpha), 1f, false);
        // The row count is PaddedHeight times fadedRowsRatio, truncated: a 64-row padded bitmap
        // gives 16 rows at the top and 16 at the bottom. The fades run before the stripe pass, so
        // at that point only the first layer is on the bitmap.
        painter.FadeTopRows((uint)(Bitmap.PaddedHeight * fadedRowsRatio));
        painter.FadeBottomRows((uint)(Bitmap.PaddedHeight * fadedRowsRatio));
        painter.PaintHorizontalGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, stripeStartAlpha), new FloatColor(to.RedF, to.GreenF, to.BlueF, stripeEndAlpha), stripeRange, false);
    }

    /// <summary>
    /// Same layering as PaintLinearTile, but each pass blends an overlay gradient, weighted by
    /// overlayWeight, with a base gradient.
    /// </summary>
    public void PaintBlendedTile(RgbColor baseFrom, RgbColor baseTo, RgbColor overlayFrom, RgbColor overlayTo, float overlayWeight)
    {
        GradientPainter painter = new GradientPainter(Bitmap);
        painter.BlendOperation = BlendMode.Alpha;
        painter.PaintVerticalBlend(new FloatColor(overlayFrom.RedF, overlayFrom.GreenF, overlayFrom.BlueF, linearStartAlpha), new FloatColor(overlayTo.RedF, overlayTo.GreenF, overlayTo.BlueF, linearEndAlpha), overlayWeight, new FloatColor(baseFrom.RedF, baseFrom.GreenF, baseFrom.BlueF, linearStartAlpha), new FloatColor(baseTo.RedF, baseTo.GreenF, baseTo.BlueF, linearEndAlpha), 1f);
        painter.FadeTopRows((uint)(Bitmap.PaddedHeight * fadedRowsRatio));
        painter.FadeBottomRows((uint)(Bitmap.PaddedHeight * fadedRowsRatio));
        // The overlay's stripe range is scaled by the weight: with a weight of 0.5 it is 0.015625,
        // against the base's 0.03125.
        painter.PaintVerticalBlend(new FloatColor(overlayFrom.RedF, overlayFrom.GreenF, overlayFrom.BlueF, stripeStartAlpha), new FloatColor(overlayTo.RedF, overlayTo.GreenF, overlayTo.BlueF, stripeEndAlpha), stripeRange * overlayWeight, new FloatColor(baseFrom.RedF, baseFrom.GreenF, baseFrom.BlueF, stripeStartAlpha), new FloatColor(baseTo.RedF, baseTo.GreenF, baseTo.BlueF, stripeEndAlpha), stripeRange);
    }
}
