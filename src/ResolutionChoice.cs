// a full screen display mode, shown and parsed as "width x height x bits"
internal class ResolutionChoice
{
    /// <summary>
    /// Spaces are included, so parsed labels must match exactly.
    /// </summary>
    private const string Separator = " x ";

    public ResolutionChoice(int width, int height, int bitsPerPixel)
    {
        Width = width;
        Height = height;
        BitsPerPixel = bitsPerPixel;
    }

    public ResolutionChoice(string label)
    {
        // "1920 x 1080 x 32" gives 1920, 1080 and 32; fewer than three parts or a non-number
        // throws.
        string[] parts = label.Split(new string[] { Separator }, System.StringSplitOptions.None);
        Width = int.Parse(parts[0]);
        Height = int.Parse(parts[1]);
        BitsPerPixel = int.Parse(parts[2]);
    }

    public int Width { get; private set; }

    public int Height { get; private set; }

    public int BitsPerPixel { get; private set; }

    public override string ToString()
    {
        // Builds the same text the string constructor parses.
        return Width + Separator + Height + Separator + BitsPerPixel;
    }
}
