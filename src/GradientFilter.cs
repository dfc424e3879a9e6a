/*
 * Recolours a bitmap with a vertical colour ramp while keeping each pixel's alpha. ApplyRamp turns
 * each row's centre distance from the buffer's vertical origin into a ramp position by dividing by
 * scale. Sample then interpolates the colour at that position between the two surrounding stops of
 * the key-sorted dictionary.
 */
using SimpleEngineDotNet;
using System.Collections.Generic;
using System.Linq;

class GradientFilter
{
    public static PixelBuffer ApplyRamp(PixelBuffer source, float scale, SortedDictionary<float, RgbaColor> stops)
    {
        // An empty stop set returns the source object itself, not a copy.
        if (stops.Count == 0)
            return source;
        if (scale <= 0.0f)
            throw new EngineException(StringTable.Get(31159));
        PixelBuffer result = new PixelBuffer(source);
        for (uint row = 0U; row < result.Height; ++row)
        {
            // The +0.5 samples at the row centre; e.g. row 10 with OriginY 4 and scale 12 gives
            // offset 6.5 and position about 0.54.
            float offset = row - result.OriginY + 0.5f;
            float position = offset / scale;
            for (uint column = 0U; column < result.Width; ++column)
            {
                RgbaColor color = GradientFilter.Sample(stops, position);
                color.AlphaF = color.AlphaF * result.GetPixel(column, row).AlphaF;
                result.SetPixel(column, row, color);
            }
        }
        return result;
    }

    private static RgbaColor Sample(SortedDictionary<float, RgbaColor> stops, float position)
    {
        float previousKey = float.MinValue;
        // Before the first key both ends of the lerp are the first stop, so its colour comes back
        // unchanged; at or past the last key the loop ends and the last stop's colour is returned.
        RgbaColor previous = stops.First().Value;
        foreach (KeyValuePair<float, RgbaColor> stop in stops)
        {
            if (position >= previousKey && position < stop.Key)
            {
                // Between keys 0 and 1, position 0.25 gives fraction 0.25, passed to LerpPercent
                // as 25.
                float fraction = (position - previousKey) / (stop.Key - previousKey);
                return previous.LerpPercent(stop.Value, fraction * 100f);
            }
            else
            {
                previousKey = stop.Key;
                previous = stop.Value;
            }
        }
        return previous;
    }
}
