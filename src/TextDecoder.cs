/// <summary>
/// Maps each character through ShiftChar, so applying Decode twice gives back the input.
/// </summary>
class TextDecoder
{
    /// <summary>
    /// Caesar cypher with a shift of 47
    /// </summary>
    public static string Decode(string text)
    {
        char[] chars = text.ToCharArray();

        for (int ind = 0; ind < chars.Length; ind++)
        {
            chars[ind] = ShiftChar(chars[ind]);
        }

        return new string(chars);
    }

    private static char ShiftChar(char c)
    {
        int value = c;

        // The two ranges swap 32–78 with 79–125, so 'A' (65) becomes 'p' (112) and 'p' becomes
        // 'A'; all other characters pass through unchanged.
        if (value >= 32 && value <= 78)
        {
            value += 47;
        }
        else if (value >= 79 && value <= 125)
        {
            value -= 47;
        }

        return (char)value;
    }
}
