/// <summary>
/// Builds the full set of control styles from a screen size and hands them out through read/write
/// properties. The constructor derives a 5 percent side margin, an inner width, a normal row of one
/// twelfth of the height, a large row of one eighth and a spacer row of one thirty-second, then
/// passes these into each nested style. The fourth constructor argument of each element style
/// becomes its Y. The nested styles share three static colors as their defaults, and every style
/// with a font size starts it at its height.
/// </summary>
internal class ControlData
{
    #region Fields

    private BaseStyle dialogStyle;
    private FrameStyle frame;
    private ButtonStyle button;
    private ButtonHoverStyle scrollingText;
    private LabelStyle menuSpacer;
    private HighlightStyle highlight;
    private HighlightStyle choicePicker;
    private PressedStyle radioButton;
    private ScrollbarStyle title;
    private SliderStyle textInput;
    private ToggleStyle slider;

    #endregion

    #region Constructors

    public ControlData(float width, float height)
    {
        // For an 800 by 600 screen this gives margin 40, inner width 720, row 50, large row 75 and
        // spacer 18.75. The quarter-row padding is 12.5, and the eighth-row padding used by the
        // radio button is 6.25.
        float margin = width * 0.05f;
        float innerWidth = width - margin * 2f;
        float rowHeight = height / 12f;
        float largeRowHeight = height / 8f;
        float padRatio = 0.25f;
        float shadeRatio = 0.125f;
        float spacerHeight = height / 32f;
        dialogStyle = new BaseStyle();
        frame = new FrameStyle(width, height);
        button = new ButtonStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        scrollingText = new ButtonHoverStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        menuSpacer = new LabelStyle(margin, innerWidth, spacerHeight, 0f);
        highlight = new HighlightStyle(margin, innerWidth, largeRowHeight, largeRowHeight * padRatio);
        choicePicker = new HighlightStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        radioButton = new PressedStyle(margin, innerWidth, rowHeight, rowHeight * shadeRatio);
        // The title style ignores the margin: its X and Y are 0, its width is two large rows (150
        // at a height of 600), and its height and font size are one large row.
        title = new ScrollbarStyle(largeRowHeight * 2f, largeRowHeight);
        textInput = new SliderStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
        slider = new ToggleStyle(margin, innerWidth, rowHeight, rowHeight * padRatio);
    }

    #endregion

    #region Properties

    public BaseStyle Dialog
    {
        get { return dialogStyle; }
        set { dialogStyle = value; }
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

    public ButtonHoverStyle ScrollingText
    {
        get { return scrollingText; }
        set { scrollingText = value; }
    }

    public LabelStyle Spacer2
    {
        get { return menuSpacer; }
        set { menuSpacer = value; }
    }

    public HighlightStyle Highlight
    {
        get { return highlight; }
        set { highlight = value; }
    }

    public HighlightStyle ChoicePicker
    {
        get { return choicePicker; }
        set { choicePicker = value; }
    }

    public PressedStyle RadioButton
    {
        get { return radioButton; }
        set { radioButton = value; }
    }

    public ScrollbarStyle Title
    {
        get { return title; }
        set { title = value; }
    }

    public SliderStyle TextInput
    {
        get { return textInput; }
        set { textInput = value; }
    }

    public ToggleStyle Slider
    {
        get { return slider; }
        set { slider = value; }
    }

    #endregion

    #region Static precalculated readonly colors

    /// <summary>
    /// These three shades supply the defaults for the base, the hover/focus/fill and the selected
    /// colors of the nested styles.
    /// </summary>
    private static readonly RgbaColor viewFieldGenericBackGroundColor =
        new RgbaColor(128, 128, 128, 255);

    private static readonly RgbaColor viewFieldMouseOverColor =
        new RgbaColor(192, 192, 192, 255);

    private static readonly RgbaColor viewFieldDragColor =
        new RgbaColor(224, 224, 224, 255);

    #endregion

    #region Nested styles

    public class FrameStyle
    {
        public float Width;
        public float Height;
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
        /// <summary>
        /// Left, Top, Right and Bottom stay 0 until set, and the frame anchor defaults to the
        /// center.
        /// </summary>
        public MenuScreen.Alignment Anchor = MenuScreen.Alignment.Center;

        public FrameStyle(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public class ElementStyle
    {
        public float X;
        public float Width;
        public float Height;
        public float Y;
        /// <summary>
        /// Both effect handlers start as null and are attached after construction.
        /// </summary>
        public Entity.MovedHandler UpdateEffect;
        public Entity.ActionHandler DrawEffect;

        public ElementStyle(float x, float width, float height, float y)
        {
            X = x;
            Width = width;
            Height = height;
            Y = y;
            UpdateEffect = null;
            DrawEffect = null;
        }
    }

    public class BaseStyle
    {
        public ModalDialog.AcceptHandler AcceptHandler;
        public ModalDialog.CancelHandler CancelHandler;
        public ModalDialog.DrawHandler DrawHandler;

        /// <summary>
        /// No accept handler is set here, and drawing defaults to the standard dialog frame.
        /// </summary>
        public BaseStyle()
        {
            CancelHandler = null;
            DrawHandler = new ModalDialog.DrawHandler(ModalDialog.DrawDialogFrame);
        }
    }

    public class ButtonStyle : ElementStyle
    {
        public uint FontId;
        public float FontSize;
        public float LetterSpacing;
        public TextStyle Style;
        public TextAlign Alignment = TextAlign.Center;
        public RgbaColor Color = viewFieldGenericBackGroundColor;

        public ButtonStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
            // The font fills the row: its size starts equal to the element height.
            FontSize = height;
        }
    }

    public class ButtonHoverStyle : ButtonStyle
    {
        /// <summary>
        /// Adds no fields and differs from ButtonStyle only in type.
        /// </summary>
        public ButtonHoverStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
        }
    }

    public class LabelStyle : ElementStyle
    {
        public LabelStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
        }
    }

    public class HighlightStyle : ButtonStyle
    {
        public RgbaColor HoverColor = viewFieldMouseOverColor;
        /// <summary>
        /// With 1.1, a fully highlighted control draws its text 10 percent larger (see
        /// Button.ScaleFor).
        /// </summary>
        public float HoverScale = 1.1f;

        public HighlightStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
            FontSize = height;
        }
    }

    public class PressedStyle : HighlightStyle
    {
        public RgbaColor SelectedColor = viewFieldDragColor;

        public PressedStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
        }
    }

    public class ScrollbarStyle : HighlightStyle
    {
        /// <summary>
        /// Sits at the origin with no padding, unlike the row-based styles.
        /// </summary>
        public ScrollbarStyle(float width, float height) : base(0f, width, height, 0f)
        {
            FontSize = height;
        }
    }

    public class SliderStyle : ElementStyle
    {
        public uint FontId;
        public float FontSize;
        public float LetterSpacing;
        public TextStyle Style;
        public float ExpansionFactor = 1.05f;
        public TextAlign Alignment = TextAlign.Center;
        public RgbaColor Color = viewFieldGenericBackGroundColor;
        public RgbaColor FocusColor = viewFieldMouseOverColor;

        public SliderStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
            FontSize = height;
        }
    }

    public class ToggleStyle : ElementStyle
    {
        /// <summary>
        /// The draw callback starts as null, and the remaining fields are fixed defaults that do
        /// not depend on the screen size.
        /// </summary>
        public SliderControl.DrawCallback DrawCallback;
        public TextStyle Style;
        public RgbaColor TrackColor = viewFieldGenericBackGroundColor;
        public RgbaColor FillColor = viewFieldMouseOverColor;
        public float BorderWidth = 1f;
        public float InnerSpacing = 2f;
        public float StepSize = 1f;
        public float Speed = 2f;

        public ToggleStyle(float x, float width, float height, float y) : base(x, width, height, y)
        {
        }
    }

    #endregion
}
