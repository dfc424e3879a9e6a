/*
 * Turns a font file into a packed sprite sheet of character codes 0 to 255, along with line
 * metrics and kerning. ConvertFont first renders every character to learn its padded size and the
 * padding added by the optional glyph filter. It then asks GlyphTable for a sheet size and
 * per-glyph positions, renders every character again in the same order, and writes each one at its
 * position. RenderGlyph draws a glyph outline with WPF into a bitmap and falls back to a
 * translucent 'I' for codes the font lacks. Kerning comes from GDI through a System.Drawing copy
 * of the font, keeping only pairs in the 8-bit range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Drawing.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

/// <summary>
/// Uses font rendering to produce sprites for a text engine.
/// </summary>
partial class FontConverter
{
    // The number of characters is hard coded.
    private const char FirstCharacter = '\0';
    /// <summary>
    /// The loops run c from 0 through 255 inclusive. Because char is 16-bit, c++ reaches 256 and
    /// the loop stops, giving 256 glyphs, the same count passed to the writer.
    /// </summary>
    private const char LastCharacter = '\u00FF';

    /// <summary>
    /// Win32 call that, with a zero count and a null buffer, returns how many kerning pairs the
    /// font selected into the device context has; otherwise it fills up to numPairs records.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "GetKerningPairsW")]
    private static extern uint GetKerningPairsW([In] IntPtr hdc, uint numPairs, IntPtr pairs);

    /// <summary>
    /// Win32 call that selects a GDI object, such as a font, into a device context and returns the
    /// object it replaced.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
    private static extern IntPtr SelectObject([In] IntPtr hdc, [In] IntPtr obj);

    /// <summary>
    /// Converts a single font to sprite sheet adn metadata.
    /// </summary>
    public void ConvertFont(string file_name, string output_file, uint height, ConverterRegistry.GlyphFilter filter)
    {
        LogWriter.Instance.WriteError(StringTable.Get(6886) + output_file + StringTable.Get(6870) + height);
        LogWriter.Instance.WriteError(StringTable.Get(6855) + file_name);

        // GlyphTypeface needs an absolute URI, hence GetFullPath; a relative name such as
        // 'fonts/a.ttf' would not form one.
        GlyphTypeface typeface = new GlyphTypeface(new Uri(Path.GetFullPath(file_name)));
        // GlyphTypeface gives Height and Baseline as fractions of the em size, and they are passed
        // to the writer unscaled.
        float line_height = (float)typeface.Height;
        float baseline = (float)typeface.Baseline;
        List<KerningPair> kerning = LoadKerningPairs(file_name);

        GlyphTable table = new GlyphTable();

        UInt32 padding;

        // Loop over all 8bit character and get their new allocation.
        for (char c = FirstCharacter; c <= LastCharacter; c++)
        {
            LogWriter.Instance.Write(StringTable.Get(6856) + (int)c);

            // The first pass only measures: each buffer is dropped once its padded size is
            // recorded, and the same glyph is rendered again in the second pass.
            PixelBuffer character = RenderGlyph(typeface, c, height, filter, out padding);

            // Adds the width and height to the glyph table.
            table.AddGlyph(character.PaddedWidth, character.PaddedHeight);

            // Do a little error checking.
            if (mGlyphPadding.HasValue)
            {
                // One padding value is given to the writer for the whole sheet, so every glyph
                // must gain the same width from the filter. mGlyphPadding keeps the first value
                // seen, and any different value aborts. Because it is an instance field, the value
                // also carries over to later ConvertFont calls on the same object.
                if (mGlyphPadding.Value != padding)
                    throw new EngineException(@"The above character isn't the same a one before it.");
            }
            else
            {
                mGlyphPadding = padding;
            }
        }

        // Calculates new X and Y dimentions of a single tiled sprite sheet.
        UInt32 sheet_width = 0;
        UInt32 sheet_height = 0;
        // FindSheetSize reports through its return value whether the measured glyphs fit on a
        // sheet.
        bool packed = table.FindSheetSize(out sheet_width, out sheet_height);
        List<GlyphTable.GlyphEntry> entries = null;
        if (!packed)
        {
            throw new EngineException(StringTable.Get(7073));
        }
        // The second loop reads these entries with a running counter, so it depends on them coming
        // back in the order AddGlyph received the glyphs.
        entries = table.PlaceGlyphs(sheet_width, sheet_height);

        using (Stream output_stream = Application.ResourceProvider.CreateStream(output_file, SpriteSheetReader.AssetPath))
        {
            SpriteSheetWriter writer = new SpriteSheetWriter(output_stream, 256u, packed, sheet_width, sheet_height, height, line_height, baseline, kerning, mGlyphPadding.Value);
            int index = 0;
            for (char c = FirstCharacter; c <= LastCharacter; c++)
            {
                LogWriter.Instance.Write(StringTable.Get(7157) + (int)c);

                // The glyph is rendered again rather than kept from the first pass, so both passes
                // must produce the same size for the placement to fit.
                PixelBuffer character = RenderGlyph(typeface, c, height, filter, out padding);
                writer.WriteFrameRuns(character, entries[index].X, entries[index].Y);
                index++;
            }
        }

        LogWriter.Instance.WriteError(StringTable.Get(7137));

        // From here all new allocation are done and new sprite sheet is written out.
    }

    /// <summary>
    /// Renders a single character of the font into a pixel buffer.
    /// A character missing from the font is replaced by a marked 'I'.
    /// </summary>
    public PixelBuffer RenderGlyph(GlyphTypeface typeface, char c, uint height, ConverterRegistry.GlyphFilter filter, out uint padding)
    {
        double size = height;
        ushort glyph_index;
        try
        {
            // CharacterToGlyphMap is a dictionary, so a code the font does not map makes the
            // indexer throw, which selects the fallback below.
            glyph_index = typeface.CharacterToGlyphMap[(int)c];
        }
        catch (Exception)
        {
            // The fallback renders 'I' with the same height and filter, so its padding agrees with
            // the other glyphs, then fills it with white at alpha 128.
            PixelBuffer substitute = RenderGlyph(typeface, 'I', height, filter, out padding);
            substitute.Fill(new RgbaColor(255, 255, 255, 128));
            LogWriter.Instance.WriteError(StringTable.Get(7149) + substitute.PaddedWidth
                + StringTable.Get(7135) + substitute.PaddedHeight
                + StringTable.Get(7104) + substitute.OriginX
                + StringTable.Get(7115) + substitute.OriginY);
            return substitute;
        }

        Geometry outline = typeface.GetGlyphOutline(glyph_index, size, size);
        PixelBuffer buffer;
        // Empty bounds mean there is nothing to draw, as for a space. The buffer is then one row
        // high and as wide as the advance plus 3; for example, an advance of 0.25 em at height 20
        // gives 5 + 3 = 8 pixels.
        if (outline.Bounds.IsEmpty)
        {
            float advance = (float)(typeface.AdvanceWidths[glyph_index] * size);
            buffer = new PixelBuffer((uint)advance + 3u, 1u, 0f, 0f, false);
        }
        else
        {
            // Shifts the outline so its top-left edge lands at (1, 1); for example, bounds with
            // Left -0.5 and Top -14 give the origin (1.5, 15).
            float origin_x = (float)(-outline.Bounds.Left) + 1f;
            float origin_y = (float)(-outline.Bounds.Top) + 1f;

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.PushTransform(new TranslateTransform(origin_x, origin_y));
                context.DrawGeometry(Brushes.White, null, outline);
                context.Pop();
                context.Close();
            }

            // The bitmap is as wide as the larger of the ink width and the advance, plus 3; for
            // example, ink 9.4 and advance 11 give (int)11 + 3 = 14.
            double width = outline.Bounds.Width;
            double advance = typeface.AdvanceWidths[glyph_index] * size;
            if (advance > width)
            {
                width = advance;
            }

            // At 96 DPI one WPF unit is one pixel, so the sizes above are pixel sizes. Pbgra32
            // stores premultiplied BGRA at 4 bytes per pixel, which sets the stride, and
            // Unpremultiply undoes the premultiplication.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)width + 3, (int)outline.Bounds.Height + 3, 96d, 96d, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            buffer = new PixelBuffer((uint)bitmap.PixelWidth, (uint)bitmap.PixelHeight, origin_x, origin_y, false);
            int stride = bitmap.PixelWidth * 4;
            bitmap.CopyPixels(buffer.RawPixels(), stride, 0);
            buffer.Unpremultiply();

            LogWriter.Instance.WriteError(StringTable.Get(7222) + c
                + StringTable.Get(7231) + buffer.PaddedWidth
                + StringTable.Get(7135) + buffer.PaddedHeight
                + StringTable.Get(7104) + buffer.OriginX
                + StringTable.Get(7115) + buffer.OriginY);
        }

        if (filter != null)
        {
            uint width_before = buffer.PaddedWidth;
            buffer = filter(c, height, buffer);
            // The padding is the width the filter added; for example, a 10-pixel glyph that comes
            // back 12 pixels wide gives 2.
            padding = buffer.PaddedWidth - width_before;
        }
        else
        {
            padding = 0u;
        }
        return buffer;
    }

    /// <summary>
    /// Reads the kerning pairs of the 8bit characters from a font file.
    /// </summary>
    private static List<KerningPair> LoadKerningPairs(string file_name)
    {
        // Kerning is read through GDI, so the file is also loaded as a System.Drawing font. The
        // collection and the font are disposed once the pairs have been copied.
        using (PrivateFontCollection collection = new PrivateFontCollection())
        {
            collection.AddFontFile(file_name);
            // Only the first font family in the file is used.
            System.Drawing.FontFamily family = collection.Families[0];
            // Each amount is later divided by this same 1000; for example, an amount of -80
            // becomes -0.08.
            using (System.Drawing.Font font = new System.Drawing.Font(family, 1000f))
            {
                List<GlyphRange> font_pairs = ReadGdiKerningPairs(font);
                List<KerningPair> pairs = new List<KerningPair>();
                foreach (GlyphRange font_pair in font_pairs)
                {
                    // Pairs involving a code above 255 are dropped, since the sheet holds only
                    // codes 0 to 255.
                    if (font_pair.First >= 0 && font_pair.First <= 255 && font_pair.Second >= 0 && font_pair.Second <= 255)
                    {
                        pairs.Add(new KerningPair((char)font_pair.First, (char)font_pair.Second, font_pair.Amount / 1000f));
                    }
                }
                return pairs;
            }
        }
    }

    // Dynamic padding of the last conversion.
    private Nullable<uint> mGlyphPadding = null;

    /// <summary>
    /// The field order and sizes match the GDI KERNINGPAIR record: two 16-bit character codes, then
    /// a 32-bit kerning amount.
    /// </summary>
    private struct GlyphRange
    {
        public ushort First;
        public ushort Second;
        public int Amount;
    }
}
