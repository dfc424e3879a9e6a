internal class ControlData
{
    #region Fields

    private BaseStyle baseStyle;
    private FrameStyle frame;
    private ButtonStyle button;
    private ButtonHoverStyle buttonHover;
    private LabelStyle label;
    private HighlightStyle highlight;
    private HighlightStyle dropdown;
    private PressedStyle pressed;
    private ScrollbarStyle scrollbar;
    private SliderStyle slider;
    private ToggleStyle toggle;

    #endregion

    #region Constructors

    public ControlData(float width, float height)
    {
        float margin = width * 0.05f;
        float innerWidth = width - margin * 2f;
        float rowHeight = height / 12f;
        float largeRowHeight = height / 8f;
        float padRatio = 0.25f;
        float shadeRatio = 0.125f;
        float labelHeight = height / 32f;
        baseStyle = new BaseStyle();
        frame = new FrameStyle(width, height);
        button = new ButtonStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        buttonHover = new ButtonHoverStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        label = new LabelStyle(margin, innerWidth, labelHeight, 0f);
        highlight = new HighlightStyle(margin, innerWidth, largeRowHeight, largeRowHeight * padRatio);
        dropdown = new HighlightStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        pressed = new PressedStyle(margin, innerWidth, rowHeight, rowHeight * shadeRatio);
        scrollbar = new ScrollbarStyle(largeRowHeight * 2f, largeRowHeight);
        slider = new SliderStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        toggle = new ToggleStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
    }

    #endregion

    #region Properties

    public BaseStyle Base
    {
        get { return baseStyle; }
        set { baseStyle = value; }
    }

    public FrameStyle Frame
    {
        get { return frame; }
        set { frame = value; }
    }

    public ButtonStyle Button
    {
        get { return button; }
        set { button = value; }
    }

    public ButtonHoverStyle ButtonHover
    {
        get { return buttonHover; }
        set { buttonHover = value; }
    }

    public LabelStyle Label
    {
        get { return label; }
        set { label = value; }
    }

    public HighlightStyle Highlight
    {
        get { return highlight; }
        set { highlight = value; }
    }

    public HighlightStyle Dropdown
    {
        get { return dropdown; }
        set { dropdown = value; }
    }

    public PressedStyle Pressed
    {
        get { return pressed; }
        set { pressed = value; }
    }

    public ScrollbarStyle Scrollbar
    {
        get { return scrollbar; }
        set { scrollbar = value; }
    }

    public SliderStyle Slider
    {
        get { return slider; }
        set { slider = value; }
    }

    public ToggleStyle Toggle
    {
        get { return toggle; }
        set { toggle = value; }
    }

    #endregion

    #region Static precalculated readonly colors

    private static readonly RgbaColor viewFieldGenericBackGroundColor =
        new RgbaColor((byte)128, (byte)128, (byte)128, (byte)255);

    private static readonly RgbaColor viewFieldMouseOverColor =
        new RgbaColor((byte)192, (byte)192, (byte)192, (byte)255);

    private static readonly RgbaColor viewFieldDragColor =
        new RgbaColor((byte)224, (byte)224, (byte)224, (byte)255);

    #endregion

    #region Nested styles

    public class FrameStyle
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public float Padding;
        public float Spacing;
        public MenuScreen.Alignment BorderStyle = MenuScreen.Alignment.Center;

        public FrameStyle(float left, float top)
        {
            Left = left;
            Top = top;
        }
    }

    public class ElementStyle
    {
        public float X;
        public float Y;
        public float Wide;
        public float Tall;
        public Entity.MovedHandler Background;
        public Entity.ActionHandler Foreground;

        public ElementStyle(float x, float y, float wide, float tall)
        {
            X = x;
            Y = y;
            Wide = wide;
            Tall = tall;
            Background = null;
            Foreground = null;
        }
    }

    public class BaseStyle
    {
        public ModalDialog.AcceptHandler Header;
        public ModalDialog.CancelHandler Footer;
        public ModalDialog.DrawHandler Font;

        public BaseStyle()
        {
            Footer = null;
            Font = new ModalDialog.DrawHandler(ModalDialog.DrawDialogFrame);
        }
    }

    public class ButtonStyle : ElementStyle
    {
        public uint Corner;
        public float Margin;
        public float Gap;
        public TextStyle Font;
        public TextAlign Alignment = TextAlign.Center;
        public RgbaColor Color = viewFieldGenericBackGroundColor;

        public ButtonStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
            Margin = wide;
        }
    }

    public class ButtonHoverStyle : ButtonStyle
    {
        public ButtonHoverStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
        }
    }

    public class LabelStyle : ElementStyle
    {
        public LabelStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
        }
    }

    public class HighlightStyle : ButtonStyle
    {
        public RgbaColor Fill = viewFieldMouseOverColor;
        public float Zoom = 1.1f;

        public HighlightStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
            Margin = wide;
        }
    }

    public class PressedStyle : HighlightStyle
    {
        public RgbaColor Shade = viewFieldDragColor;

        public PressedStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
        }
    }

    public class ScrollbarStyle : HighlightStyle
    {
        public ScrollbarStyle(float y, float wide) : base(0f, y, wide, 0f)
        {
            Margin = wide;
        }
    }

    public class SliderStyle : ElementStyle
    {
        public uint Corner;
        public float Margin;
        public float Gap;
        public TextStyle Font;
        public float Stretch = 1.05f;
        public TextAlign Alignment = TextAlign.Center;
        public RgbaColor Color = viewFieldGenericBackGroundColor;
        public RgbaColor Fill = viewFieldMouseOverColor;

        public SliderStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
            Margin = wide;
        }
    }

    public class ToggleStyle : ElementStyle
    {
        public SliderControl.DrawCallback Mode;
        public TextStyle Font;
        public RgbaColor Color = viewFieldGenericBackGroundColor;
        public RgbaColor Fill = viewFieldMouseOverColor;
        public float Thickness = 1f;
        public float Scale = 2f;
        public float Opacity = 1f;
        public float Spacing = 2f;

        public ToggleStyle(float x, float y, float wide, float tall) : base(x, y, wide, tall)
        {
        }
    }

    #endregion
}
