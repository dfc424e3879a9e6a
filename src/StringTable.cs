/*
 * Reads a tab-separated list of numbered strings from an embedded resource once, on first use of
 * the class, unescaping each value, and then serves lookups by number.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

internal static class StringTable
{
    /// <summary>
    /// Any exception thrown by Load surfaces as a TypeInitializationException on first use of the
    /// class.
    /// </summary>
    private static readonly Dictionary<int, string> table = Load();

    private static Dictionary<int, string> Load()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("StringTable.txt"))
        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int tab = line.IndexOf('\t');
                // tab > 0 skips lines with no tab or an empty id, and a repeated id keeps the last
                // value read.
                if (tab > 0)
                {
                    result[int.Parse(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
        }
        return result;
    }

    private static string Unescape(string text)
    {
        StringBuilder builder = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            // A lone backslash at the very end is kept as it is.
            if (text[i] != '\\' || i + 1 >= text.Length)
            {
                builder.Append(text[i]);
                continue;
            }
            char next = text[++i];
            switch (next)
            {
                case 'n': builder.Append('\n'); break;
                case '0': builder.Append('\0'); break;
                case 'x':
                    // Reads exactly two hex digits, so \x41 gives 'A'; fewer than two characters
                    // left throws.
                    builder.Append((char)System.Convert.ToInt32(text.Substring(i + 1, 2), 16));
                    i += 2;
                    break;
                // Any other escaped character stands for itself, so \\ gives one backslash.
                default: builder.Append(next); break;
            }
        }
        return builder.ToString();
    }

    public static string Get(int id)
    {
        string text;
        // An unknown id throws rather than returning null.
        if (!table.TryGetValue(id, out text))
        {
            throw new KeyNotFoundException("StringTable id " + id);
        }
        return text;
    }
}
