/// <summary>
/// A panel pinned to the left or right edge of the camera view, with a fixed width. Its height is
/// either fixed and aligned to the top, middle or bottom, or, when no height is given, the camera's
/// full height. Position is recomputed from the camera on every read rather than stored.
/// </summary>
internal class IconControl : Panel
{
    #region Constant and Readonly Data

    /// <summary>
    /// Sentinel height meaning the panel follows the camera height. It is stored and compared
    /// exactly, so setting Height back to it restores that behavior.
    /// </summary>
    public const float NoValue = -1000000.0f;
    public enum IconStyle
    {
        Absolute = 0,
        Relative = 1,
        /// <summary>
        /// Top and Primary alias Absolute, which places the panel at the left edge. Left and
        /// Secondary alias Relative, which places it at the right edge.
        /// </summary>
        Top = Absolute,
        Primary = Absolute,
        Left = Relative,
        Secondary = Relative,
    }

    public enum IconAlign
    {
        Start = 0,
        Center = 1,
        End = 2,
    }
    #endregion

    #region Fields

    private IconStyle side;
    private IconAlign align;
    private float width;
    private float height;

    #endregion

    #region Constructors

    public IconControl(IconStyle side, float width) :
        this(side, width, NoValue, IconAlign.Start)
    {
    }
    public IconControl(IconStyle side,
        float width, float height, IconAlign align)
    {
        this.side = side;
        this.align = align;
        this.width = width;
        this.height = height;
    }

    #endregion

    #region Properties

    public override float X
    {
        get
        {
            if (side == IconStyle.Absolute)
            {
                return SessionRunner.Instance.Output.Camera.Left;
            }
            return SessionRunner.Instance.Output.Camera.Right - Width;
        }
    }

    public override float Y
    {
        get
        {
            HitTestTarget viewport = SessionRunner.Instance.Output.Camera;
            if (height == NoValue)
            {
                return viewport.Top;
            }
            if (align == IconAlign.Start)
            {
                return viewport.Top;
            }
            else if (align == IconAlign.Center)
            {
                // For example, viewport top 0, viewport height 600 and icon height 100 give Y = 0
                // + (600 - 100) / 2 = 250.
                return viewport.Top + (viewport.Height - height) / 2f;
            }
            return viewport.Bottom - height;
        }
    }

    public override float Width
    {
        get { return width; }
        set { width = value; }
    }

    public override float Height
    {
        get
        {
            if (height == NoValue)
            {
                return SessionRunner.Instance.Output.Camera.Height;
            }
            return height;
        }
        set { height = value; }
    }

    public IconStyle Side
    {
        get { return side; }
    }

    public IconAlign Align
    {
        get { return align; }
    }
    #endregion
}
