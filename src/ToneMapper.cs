// paints gradient layers onto a bitmap
internal class ToneMapper : PixelWriter
{
    public float lowTargetA;

    public float lowStart = 0.175f;

    public float midStart = 0.8f;
    public float midTarget = 0.1f;

    public float midWeight = 0.075f;

    public float highStart = 0.15f;
    public float highTargetA;
    public float detailStart = 0.6f;
    public float detailTarget = 0.4f;

    public float detailWeight = 0.03125f;

    public float splitRatio = 0.25f;

    public ToneMapper(PixelBuffer target)
        : base(target)
    {
    }

    public void ApplyShadows(RgbColor from, RgbColor to)
    {
        GradientPainter painter = new GradientPainter(Bitmap);
        painter.BlendOperation = BlendMode.Alpha;
        painter.PaintRadialGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, lowStart), new FloatColor(to.RedF, to.GreenF, to.BlueF, lowTargetA), 1f);
        painter.PaintRadialGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, midStart), new FloatColor(to.RedF, to.GreenF, to.BlueF, midTarget), midWeight);
    }

    public void ApplyHighlights(RgbColor from, RgbColor to)
    {
        GradientPainter painter = new GradientPainter(Bitmap);
        painter.BlendOperation = BlendMode.Alpha;
        painter.PaintHorizontalGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, highStart), new FloatColor(to.RedF, to.GreenF, to.BlueF, highTargetA), 1f, false);
        painter.FadeTopRows((uint)(Bitmap.PaddedHeight * splitRatio));
        painter.FadeBottomRows((uint)(Bitmap.PaddedHeight * splitRatio));
        painter.PaintHorizontalGradient(new FloatColor(from.RedF, from.GreenF, from.BlueF, detailStart), new FloatColor(to.RedF, to.GreenF, to.BlueF, detailTarget), detailWeight, false);
    }

    public void ApplyBlended(RgbColor baseFrom, RgbColor baseTo, RgbColor overlayFrom, RgbColor overlayTo, float overlayWeight)
    {
        GradientPainter painter = new GradientPainter(Bitmap);
        painter.BlendOperation = BlendMode.Alpha;
        painter.PaintVerticalBlend(new FloatColor(overlayFrom.RedF, overlayFrom.GreenF, overlayFrom.BlueF, highStart), new FloatColor(overlayTo.RedF, overlayTo.GreenF, overlayTo.BlueF, highTargetA), overlayWeight, new FloatColor(baseFrom.RedF, baseFrom.GreenF, baseFrom.BlueF, highStart), new FloatColor(baseTo.RedF, baseTo.GreenF, baseTo.BlueF, highTargetA), 1f);
        painter.FadeTopRows((uint)(Bitmap.PaddedHeight * splitRatio));
        painter.FadeBottomRows((uint)(Bitmap.PaddedHeight * splitRatio));
        painter.PaintVerticalBlend(new FloatColor(overlayFrom.RedF, overlayFrom.GreenF, overlayFrom.BlueF, detailStart), new FloatColor(overlayTo.RedF, overlayTo.GreenF, overlayTo.BlueF, detailTarget), detailWeight * overlayWeight, new FloatColor(baseFrom.RedF, baseFrom.GreenF, baseFrom.BlueF, detailStart), new FloatColor(baseTo.RedF, baseTo.GreenF, baseTo.BlueF, detailTarget), detailWeight);
    }
}
