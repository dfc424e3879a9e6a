using System;
using System.Collections.Generic;

/// <summary>
/// Paints over the full padded size of Bitmap. The gradient methods go through BlendPixel; the fade
/// methods rewrite the alpha of pixels already there.
/// </summary>
class GradientPainter : PixelWriter
{
    public GradientPainter(PixelBuffer aBitmap)
        : base(aBitmap)
    {
    }

    /// <summary>
    /// A color gradient from the center to the edge, scaled by the range.
    /// </summary>
    public void PaintRadialGradient(FloatColor aCenterColor, FloatColor aEdgeColor, float aRange = 1.0f)
    {
        float vRelX;
        float vRelY;
        float vDistance;

        // The normalized coordinates divide by these half sizes, so each axis spans about -1 to 1
        // from the centre.
        float vCenterX = Bitmap.PaddedWidth / 2.0f;
        float vCenterY = Bitmap.PaddedHeight / 2.0f;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                // The 0.5 samples pixel centres, which keeps both halves symmetric. With a width
                // of 4 the centre is 2, x = 0 gives -0.75 and x = 3 gives 0.75.
                vRelX = (x + 0.5f - vCenterX) / vCenterX;
                vRelY = (y + 0.5f - vCenterY) / vCenterY;
                // Each axis is normalized on its own, so distance 1 traces an ellipse that touches
                // the edge midpoints. Corners sit near 1.41 and stay unpainted.
                vDistance = (float)Math.Sqrt(vRelX * vRelX + vRelY * vRelY);
                // A range of 0.5 reaches the edge colour halfway out and leaves the rest
                // unpainted. A range of 2 gives the edge midpoints the halfway colour.
                vDistance = vDistance / aRange;

                if (vDistance <= 1.0f)
                    BlendPixel(x, y, aCenterColor.Lerp(aEdgeColor, vDistance).ToColor);
            }
        }
    }

    /// <summary>
    /// A color gradient from the center (key 0.0) to the edge (key 1.0).
    /// </summary>
    public void PaintRadialGradientSorted(SortedList<float, FloatColor> aColorByKey)
    {
        float vRelX;
        float vRelY;
        float vDistance;

        float vCenterX = Bitmap.PaddedWidth / 2.0f;
        float vCenterY = Bitmap.PaddedHeight / 2.0f;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                vRelX = (x + 0.5f - vCenterX) / vCenterX;
                vRelY = (y + 0.5f - vCenterY) / vCenterY;
                // This is the same geometry as PaintRadialGradient with no range, so keys from 0
                // to 1 cover the painted ellipse.
                vDistance = (float)Math.Sqrt(vRelX * vRelX + vRelY * vRelY);

                if (vDistance <= 1.0f)
                    BlendPixel(x, y, FloatColor.Sample(aColorByKey, vDistance));
            }
        }
    }

    /// <summary>
    /// A linear fade from the vertical center line to the left and right edges.
    /// </summary>
    public void PaintHorizontalGradient(FloatColor aStartColor, FloatColor aEndColor, float aRange = 1.0f, bool aClipToRange = false)
    {
        float vRelX;

        float vCenterX = Bitmap.PaddedWidth / 2.0f;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                vRelX = System.Math.Abs((x + 0.5f - vCenterX) / vCenterX);

                vRelX = vRelX / aRange;
                // Without clipping every pixel is blended, and values above 1 go to Lerp as they
                // are.
                if (!aClipToRange || vRelX <= 1.0f)
                    BlendPixel(x, y, aStartColor.Lerp(aEndColor, vRelX).ToColor);
            }
        }
    }

    /// <summary>
    /// A linear fade from the horizontal center line to the top and bottom edges.
    /// </summary>
    public void PaintVerticalGradient(FloatColor aStartColor, FloatColor aEndColor, float aRange = 1.0f, bool aClipToRange = false)
    {
        float vRelY;

        float vCenterY = Bitmap.PaddedHeight / 2.0f;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            // This depends only on y, so it is worked out once per row, and each row is painted or
            // skipped whole.
            vRelY = System.Math.Abs((y + 0.5f - vCenterY) / vCenterY);

            vRelY = vRelY / aRange;
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                if (!aClipToRange || vRelY <= 1.0f)
                    BlendPixel(x, y, aStartColor.Lerp(aEndColor, vRelY).ToColor);
            }
        }
    }

    /// <summary>
    /// A horizontal fade from the center line whose colors and range change from the top row to the bottom row.
    /// </summary>
    public void PaintVerticalBlend(FloatColor aColorStart_Top, FloatColor aColorEnd_Top, float aRange_Top, FloatColor aColorStart_Bottom, FloatColor aColorEnd_Bottom, float aRange_Bottom)
    {
        float vRelX;

        float vCenterX = Bitmap.PaddedWidth / 2.0f;

        float vRowPart, vRange;
        FloatColor vColorStart, vColorEnd;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            // Dividing by height minus one makes the top row 0 and the bottom row exactly 1; five
            // rows give 0, 0.25, 0.5, 0.75 and 1. No clipping follows, so every pixel is blended.
            vRowPart = y / (Bitmap.PaddedHeight - 1.0f);
            vRange = aRange_Top + (aRange_Bottom - aRange_Top) * vRowPart;
            vColorStart = aColorStart_Top.Lerp(aColorStart_Bottom, vRowPart);
            vColorEnd = aColorEnd_Top.Lerp(aColorEnd_Bottom, vRowPart);

            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                vRelX = System.Math.Abs((x + 0.5f - vCenterX) / vCenterX);
                vRelX = vRelX / vRange;
                BlendPixel(x, y, vColorStart.Lerp(vColorEnd, vRelX).ToColor);
            }
        }
    }

    /// <summary>
    /// A vertical fade from the center line whose colors and range change from the left column to the right column.
    /// </summary>
    public void PaintHorizontalBlend(FloatColor aColorStart_Left, FloatColor aColorEnd_Left, float aRange_Left, FloatColor aColorStart_Right, FloatColor aColorEnd_Right, float aRange_Right)
    {
        float vRelY;

        float vCenterY = Bitmap.PaddedHeight / 2.0f;

        float vColumnPart, vRange;
        FloatColor vColorStart, vColorEnd;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                // This depends only on x and runs from 0 at the left column to exactly 1 at the
                // right.
                vColumnPart = x / (Bitmap.PaddedWidth - 1.0f);
                vRange = aRange_Left + (aRange_Right - aRange_Left) * vColumnPart;
                vColorStart = aColorStart_Left.Lerp(aColorStart_Right, vColumnPart);
                vColorEnd = aColorEnd_Left.Lerp(aColorEnd_Right, vColumnPart);

                vRelY = System.Math.Abs((y + 0.5f - vCenterY) / vCenterY);
                vRelY = vRelY / vRange;
                BlendPixel(x, y, vColorStart.Lerp(vColorEnd, vRelY).ToColor);
            }
        }
    }

    /// <summary>
    /// Fades the transparency of the given number of rows in from the top edge.
    /// </summary>
    public void FadeTopRows(UInt32 aRows)
    {
        // This also keeps the alpha formula below from dividing by zero.
        if (aRows == 0)
            return;

        if (aRows > Bitmap.PaddedHeight)
            aRows = Bitmap.PaddedHeight;

        RgbaColor vColor;

        for (UInt32 y = 0; y < aRows; y++)
        {
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                vColor = Bitmap.GetPixel(x, y);
                // Alpha * y is multiplied before the integer division; dividing first would give
                // 0. With aRows 4 and alpha 255 the rows get 0, 63, 127 and 191. Rows past aRows
                // and all colour channels keep their values.
                vColor.Alpha = (byte)(vColor.Alpha * y / aRows);
                Bitmap.SetPixel(x, y, vColor);
            }
        }
    }

    /// <summary>
    /// Fades the transparency of the given number of rows in from the bottom edge.
    /// </summary>
    public void FadeBottomRows(UInt32 aRows)
    {
        if (aRows == 0)
            return;

        // The clamp keeps vRow from wrapping below zero in unsigned arithmetic.
        if (aRows > Bitmap.PaddedHeight)
            aRows = Bitmap.PaddedHeight;

        RgbaColor vColor;
        UInt32 vRow;

        for (UInt32 y = 0; y < aRows; y++)
        {
            // y counts inward from the edge, so the bottom row gets alpha 0.
            vRow = Bitmap.PaddedHeight - y - 1;
            for (UInt32 x = 0; x < Bitmap.PaddedWidth; x++)
            {
                vColor = Bitmap.GetPixel(x, vRow);
                vColor.Alpha = (byte)(vColor.Alpha * y / aRows);
                Bitmap.SetPixel(x, vRow, vColor);
            }
        }
    }

    /// <summary>
    /// Fades the transparency of the given number of columns in from the left edge.
    /// </summary>
    public void FadeLeftColumns(UInt32 aColumns)
    {
        if (aColumns == 0)
            return;

        if (aColumns > Bitmap.PaddedWidth)
            aColumns = Bitmap.PaddedWidth;

        RgbaColor vColor;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            for (UInt32 x = 0; x < aColumns; x++)
            {
                vColor = Bitmap.GetPixel(x, y);
                vColor.Alpha = (byte)(vColor.Alpha * x / aColumns);
                Bitmap.SetPixel(x, y, vColor);
            }
        }
    }

    /// <summary>
    /// Fades the transparency of the given number of columns in from the right edge.
    /// </summary>
    public void FadeRightColumns(UInt32 aColumns)
    {
        if (aColumns == 0)
            return;

        if (aColumns > Bitmap.PaddedWidth)
            aColumns = Bitmap.PaddedWidth;

        RgbaColor vColor;
        UInt32 vColumn;

        for (UInt32 y = 0; y < Bitmap.PaddedHeight; y++)
        {
            for (UInt32 x = 0; x < aColumns; x++)
            {
                // x counts inward from the right edge, so the last column gets alpha 0.
                vColumn = Bitmap.PaddedWidth - x - 1;
                vColor = Bitmap.GetPixel(vColumn, y);
                vColor.Alpha = (byte)(vColor.Alpha * x / aColumns);
                Bitmap.SetPixel(vColumn, y, vColor);
            }
        }
    }
};
