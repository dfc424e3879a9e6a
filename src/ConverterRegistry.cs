using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing.Text;

/// <summary>
/// Binds name strings with functions to process a single character.
/// </summary>
class ConverterRegistry
{
    public ConverterRegistry()
    {
    }

    /// <summary>
    /// Gets a function from a string key.
    /// </summary>
    internal ConverterRegistry.GlyphFilter FindConverter(string key)
    {
        // An unknown key gives null rather than throwing, so callers must check the result.
        if (mConverters.ContainsKey(key))
        {
            return mConverters[key];
        }
        return null;
    }

    /// <summary>
    /// Defines a function pointer type for a single character processing.
    ///First parameter is a character being evaluated.
    ///Second parameter is the pixel height value. It is equal to font height.
    ///Third parameter is the current output character and returned value is a new one.
    /// </summary>
    public delegate PixelBuffer GlyphFilter(char c, UInt32 height, PixelBuffer glyph);

    /// <summary>
    /// Sets a string key equal to a function pointer.
    /// </summary>
    public void AddConverter(string key, ConverterRegistry.GlyphFilter converter)
    {
        // Dictionary.Add throws on a duplicate or null key, and keys compare case-sensitively.
        mConverters.Add(key, converter);
    }

    private Dictionary<string, ConverterRegistry.GlyphFilter> mConverters = new Dictionary<string, ConverterRegistry.GlyphFilter>();
}
