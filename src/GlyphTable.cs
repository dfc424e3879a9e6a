using System;
using System.Collections.Generic;

/// <summary>
/// Packs the glyph frames of a font into one sprite sheet, in rows from the top left,
/// with a one pixel gutter around every glyph; the first glyph sits at (1,1).
/// </summary>
internal class GlyphTable
{
    // Largest sheet side tried.
    private const uint MaxSize = 4096u;

    private List<uint> mWidths = new List<uint>();
    private List<uint> mHeights = new List<uint>();

    /// <summary>
    /// Registers the size of the next glyph.
    /// </summary>
    public void AddGlyph(uint width, uint height)
    {
        mWidths.Add(width);
        mHeights.Add(height);
    }

    /// <summary>
    /// Finds the smallest power of two sheet that holds all the glyphs.
    /// </summary>
    public bool FindSheetSize(out uint width, out uint height)
    {
        width = 1u;
        height = 1u;
        // Each failed try doubles the shorter side, or the width when both are equal: 1x1, 2x1,
        // 2x2, 4x2 and so on. If nothing fits, it returns false, and the out values hold the first
        // size past MaxSize.
        while (width <= MaxSize && height <= MaxSize)
        {
            if (Place(width, height, null))
            {
                return true;
            }

            if (width > height)
            {
                height *= 2u;
            }
            else
            {
                width *= 2u;
            }
        }
        return false;
    }

    /// <summary>
    /// Places the glyphs on a sheet of the given size, in the order they were registered.
    /// </summary>
    public List<GlyphEntry> PlaceGlyphs(uint width, uint height)
    {
        List<GlyphEntry> entries = new List<GlyphEntry>();
        // Pass a size that FindSheetSize accepted. On a smaller sheet the list ends before the
        // first glyph that did not fit.
        Place(width, height, entries);
        return entries;
    }

    private bool Place(uint width, uint height, List<GlyphEntry> entries)
    {
        uint x = 1u;
        uint y = 1u;
        uint row_height = 0u;
        for (int index = 0; index < mWidths.Count; index++)
        {
            uint w = mWidths[index];
            uint h = mHeights[index];
            // Wrap to a new row only if this row already holds a glyph (x > 1). A glyph too wide
            // for an empty row fails the check below instead of wrapping forever.
            if (x + w + 1u > width && x > 1u)
            {
                x = 1u;
                // The next row starts below the tallest glyph of this row plus the one pixel
                // gutter. For example, y = 1 with a tallest glyph of 10 gives y = 12.
                y += row_height + 1u;
                row_height = 0u;
            }

            // Each glyph also needs a one pixel gutter to its right and below it inside the sheet.
            if (x + w + 1u > width || y + h + 1u > height)
            {
                return false;
            }

            if (entries != null)
            {
                entries.Add(new GlyphEntry(x, y));
            }

            x += w + 1u;
            row_height = Math.Max(row_height, h);
        }
        return true;
    }

    /// <summary>
    /// The place of one glyph on the sheet.
    /// </summary>
    internal class GlyphEntry
    {
        public uint X;
        public uint Y;

        public GlyphEntry(uint x, uint y)
        {
            X = x;
            Y = y;
        }
    }
}
