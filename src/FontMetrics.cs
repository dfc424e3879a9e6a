/*
 * Holds a font's size, line spacing, baseline and glyph padding, plus a kerning table keyed by
 * character pair. The full constructor fills the table from a list of pairs, and GetKerning looks
 * pairs up and returns 0 for unknown ones. The default constructor leaves the table null, which
 * GetKerning also treats as no kerning.
 */
using System.Collections.Generic;

/// <summary>
/// Font information with a kerning lookup
/// </summary>
class FontMetrics
{
    private uint privSize;
    private float privLineSpacing;
    private float privBaseline;
    private Dictionary<CharPair, float> privKerning;
    private uint privGlyphPadding;

    public FontMetrics()
    {
        privSize = 16;
        privLineSpacing = 1.1f;
        privBaseline = 0.8f;
        privGlyphPadding = 0;
    }

    public FontMetrics(uint size, float line_spacing, float baseline, List<KerningPair> kerning_pairs, uint glyph_padding)
    {
        privSize = size;
        privLineSpacing = line_spacing;
        privBaseline = baseline;
        privKerning = new Dictionary<CharPair, float>();

        foreach (KerningPair pair in kerning_pairs)
        {
            // Pairs whose two characters both lie in '!' to '>' are left out of the table, so
            // GetKerning returns 0 for them; Dictionary.Add throws if two kept pairs have the same
            // characters.
            if (!IsIgnoredPair(pair))
            {
                privKerning.Add(new CharPair(pair.Left, pair.Right), pair.Amount);
            }
        }

        privGlyphPadding = glyph_padding;
    }

    private bool IsIgnoredPair(KerningPair pair)
    {
        return pair.Left >= '!' && pair.Left <= '>' && pair.Right >= '!' && pair.Right <= '>';
    }

    public uint Size
    {
        get { return privSize; }
    }

    public float LineSpacing
    {
        get { return privLineSpacing; }
    }

    public float Baseline
    {
        get { return privBaseline; }
    }

    public float GetKerning(char left, char right)
    {
        if (privKerning == null)
        {
            return 0f;
        }

        float amount;

        if (privKerning.TryGetValue(new CharPair(left, right), out amount))
        {
            return amount;
        }

        return 0f;
    }

    public uint GlyphPadding
    {
        get { return privGlyphPadding; }
    }

    private struct CharPair
    {
        private char privLeft;
        private char privRight;

        public CharPair(char left, char right)
        {
            privLeft = left;
            privRight = right;
        }
    }
}
