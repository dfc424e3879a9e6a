/// <summary>
/// A rectangle described by floats
/// </summary>
struct FloatRect
{
    public float Left;
    public float Top;
    public float Width;
    public float Height;

    /// <summary>
    /// Nothing is validated; negative width or height is stored as given.
    /// </summary>
    public FloatRect(float left, float top, float width, float height)
    {
        Left = left;
        Top = top;
        Width = width;
        Height = height;
    }
}
