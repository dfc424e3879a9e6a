using System;
using System.Linq;
using SimpleEngineDotNet;

internal class ColorTintZone : Wire
{
    protected const string ColorKey = "color";
    protected const string AlphaPercentageKey = "alphapercentage";

    private Colors styleInterior;
    private float fillInterior;


    public ColorTintZone(LevelMap world, float destLLX, float destLLY, float destURX, float destURY, Colors selectTargetBorderedInterior, float selectTargetBorderedInterior2)
        : base(world, destLLX, destLLY, destURX, destURY)
    {
        this.styleInterior = selectTargetBorderedInterior;
        this.fillInterior = selectTargetBorderedInterior2;

        checkFill();
    }


    public ColorTintZone(LevelMap world, ElementReader reader)
        : base(world, reader)
    {
        styleInterior = (Colors) Enum.Parse(typeof(Colors), reader.GetString(ColorKey, "Black"));
        fillInterior= reader.GetFloat(AlphaPercentageKey, 50.0f);

        checkFill();
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        writer.SetValue(ColorKey, this.Tint.ToString());
        writer.SetValue(AlphaPercentageKey, fillInterior);
    }

    [PropertyAttribute(165)]
    public Colors Tint
    {
        get { return styleInterior; }
        set
        {
            if (styleInterior != value)
            {
                ColorTintZone oldCopy = (ColorTintZone) Origin();
                styleInterior = value;
                checkFill();
                this.Owner.OnEntityModified(this, oldCopy);
            }
        }
    }

    [PropertyAttribute(166)]
    public float AlphaPercentage
    {
        get { return fillInterior; }
        set
        {
            if (fillInterior != value)
            {
                ColorTintZone oldCopy = (ColorTintZone) Origin();
                fillInterior = value;
                checkFill();
                this.Owner.OnEntityModified(this, oldCopy);
            }
        }
    }

    private void checkFill()
    {
        if (fillInterior <= 0)
        {
            throw new InvalidEntityException(StringTable.Get(19041));
        }
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        return new ColorTintZone(this.Owner, start.X + offset.X, start.Y + offset.Y, end.X + offset.X, end.Y + offset.Y, styleInterior, fillInterior);
    }

    public override string Label
    {
        get { return StringTable.Get(20152); }
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool selected)
    {
        renderer.DrawStretched(target, 7, start.X, start.Y, end.X, end.Y, UiMetrics.SmallText, new RgbaColor(styleInterior, fillInterior / 100f));
    }

    public override bool IsVisible
    {
        get
        {
            return false;
        }
    }

    public override bool AllowsEditing
    {
        get
        {
            return false;
        }
    }
}
