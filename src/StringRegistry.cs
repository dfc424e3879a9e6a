/*
 * Maps numeric keys to text, with fixed fallback text for the reserved default key and for unknown
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;




class StringRegistry : 
            IRegistry
{
    /// <summary>
    /// Reserved key: GetText returns defaultText for it even if SetText has stored something under
    /// this value.
    /// </summary>
    public static uint DefaultKey {
        get { return (2000000000); }
    }

    private readonly StringBuilder defaultText = new StringBuilder("// EVERYTHING's fine :) - for the VC to be informed, the user helped, or what already exists must be displayed");
    private readonly StringBuilder missingText = new StringBuilder("// THIS IS BAD, REALLY BAD.  We can live here for a while - something didn't work, or it did and it means there's a bug status of everything inside:  jumping, -50 points, and not allowed to go past 25% (can check for below 50%)");

    public void SetText(uint key, String text)
    {
        // Replaces any existing entry for the key; the stored builder is a new copy of the text.
        texts[key] = new StringBuilder(text);
    }
    /// <summary>
    /// Returns the stored StringBuilder itself rather than a copy, so changes a caller makes to it
    /// alter the registry; the fallback builders are shared by every caller.
    /// </summary>
    public StringBuilder GetText(uint i)
    {
        if (i == DefaultKey) { return (defaultText); }

        if (!texts.Keys.Contains(i)) { return (missingText); }

        return (texts[i]);
    }

    private Dictionary<uint, StringBuilder> texts = new Dictionary<uint, StringBuilder>();
}
