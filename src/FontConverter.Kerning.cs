using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Kerning half of the font converter: reads the kerning pairs through gdi32 (Windows only).
/// </summary>
partial class FontConverter
{
    [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
    private static extern bool DeleteObject([In] IntPtr obj);

    /// <summary>
    /// Gets all kerning pairs of a font, the amounts in 1/1000 em (the font is selected 1000 pixels high).
    /// </summary>
    private static List<GlyphRange> ReadGdiKerningPairs(Font font)
    {
        List<GlyphRange> font_pairs = new List<GlyphRange>();
        // At 1000 pixels the pair amounts come out in 1/1000 em. The 1x1 bitmap only supplies a
        // device context.
        using (Font em_font = new Font(font.FontFamily, 1000f, font.Style, GraphicsUnit.Pixel))
        using (Bitmap bitmap = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            IntPtr hdc = graphics.GetHdc();
            IntPtr hfont = em_font.ToHfont();
            IntPtr old_font = SelectObject(hdc, hfont);
            // The first call, with zero pairs and no buffer, only returns the count.
            uint count = GetKerningPairsW(hdc, 0u, IntPtr.Zero);
            int size = Marshal.SizeOf(typeof(GlyphRange));
            // At least one element is allocated, so a font with no pairs never asks for zero
            // bytes.
            IntPtr pairs = Marshal.AllocHGlobal(size * (int)Math.Max(count, 1u));
            // The second call returns how many pairs it actually copied, and only those are read.
            count = GetKerningPairsW(hdc, count, pairs);
            for (int index = 0; index < count; index++)
            {
                font_pairs.Add((GlyphRange)Marshal.PtrToStructure(new IntPtr(pairs.ToInt64() + index * size), typeof(GlyphRange)));
            }
            Marshal.FreeHGlobal(pairs);
            // The old font is put back before the new one is deleted, because a GDI object must
            // not be deleted while selected.
            SelectObject(hdc, old_font);
            DeleteObject(hfont);
            graphics.ReleaseHdc(hdc);
        }
        return font_pairs;
    }
}
