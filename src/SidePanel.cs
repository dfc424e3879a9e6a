internal class SidePanel : Panel
{
    #region Constant and Readonly Data

    public const float NoValue = -1000000.0f;
    public enum DockSide
    {
        Absolute = 0,
        Relative = 1,
        Top = Absolute,
        Primary = Absolute,
        Left = Relative,
        Secondary = Relative,
    }

    public enum DockAlign
    {
        Start = 0,
        Center = 1,
        End = 2,
    }
    #endregion

    #region Fields

    private DockSide side;
    private DockAlign align;
    private float width;
    private float height;

    #endregion

    #region Constructors

    public SidePanel(DockSide side, float width) :
        this(side, width, NoValue, DockAlign.Start)
    {
    }
    public SidePanel(DockSide side,
        float width, float height, DockAlign align)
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
            if (side == DockSide.Absolute)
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
            IViewport viewport = SessionRunner.Instance.Output.Camera;
            if (height == NoValue)
            {
                return viewport.Top;
            }
            if (align == DockAlign.Start)
            {
                return viewport.Top;
            }
            else if (align == DockAlign.Center)
            {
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

    public DockSide Side
    {
        get { return side; }
    }

    public DockAlign Align
    {
        get { return align; }
    }
    #endregion
}
