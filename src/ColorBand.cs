/*
 * A decorative rectangle drawn as a depth box in one colour, with separate opacity at bottom and
 * top, loaded from and saved to element data by string keys. Either constructor stores the fields
 * and then runs Validate, which throws InvalidEntityException on bad sizes or alphas. Each
 * property setter copies the element via Origin before changing it, so the owner's
 * OnEntityModified receives both the old and the new state. The band never collides, ignores dust
 * and does nothing per tick.
 */
using System;
using SimpleEngineDotNet;

class ColorBand : SizedElement
{
    protected const string BottomZKey = "bottomZ";
    protected const string HeightZKey = "heightZ";
    protected const string ColorKey = "color";
    protected const string AlphaBottomKey = "alphapercentagebottom";
    protected const string AlphaTopKey = "alphapercentagetop";

    private float bandBottomZ;
    private float bandHeightZ;
    private Colors bandColor;
    private float alphaBottom;
    private float alphaTop;


    public ColorBand(LevelMap level, float x, float y, float width, float height, float bottomZ, float heightZ, Colors color,
        float alphaPercentageBottom, float alphaPercentageTop)
        : base(level, x, y, width, height)
    {
        bandBottomZ = bottomZ;
        bandHeightZ = heightZ;
        bandColor = color;
        alphaBottom = alphaPercentageBottom;
        alphaTop = alphaPercentageTop;

        Validate();
    }

    public ColorBand(LevelMap level, ElementReader reader)
        : base(level, reader)
    {
        // Missing keys fall back to bottom 0, height 10 and Red, and alphaBottom and alphaTop
        // default to 15 and 50. Enum.Parse throws if the stored colour name is not a Colors
        // member.
        bandBottomZ = reader.GetFloat(BottomZKey, 0);
        bandHeightZ = reader.GetFloat(HeightZKey, 10);
        bandColor = (Colors)(System.Enum.Parse(typeof(Colors), reader.GetString(ColorKey, "Red")));
        alphaBottom = reader.GetFloat(AlphaTopKey, 15);
        alphaTop = reader.GetFloat(AlphaBottomKey, 50);

        Validate();
    }


    /// <summary>
    /// Write stores each field under the same key that the reader constructor loads it from, so a
    /// saved band reloads with identical values.
    /// </summary>
    public override void Write(ElementWriter writer)
    {
        base.Write(writer);

        writer.SetValue(BottomZKey, bandBottomZ);
        writer.SetValue(HeightZKey, bandHeightZ);
        writer.SetValue(ColorKey, this.Color.ToString());
        writer.SetValue(AlphaTopKey, alphaBottom);
        writer.SetValue(AlphaBottomKey, alphaTop);
    }


    /// <summary>
    /// All five setters follow the same pattern. An unchanged value does nothing; otherwise the
    /// previous copy is taken before assignment and handed to the owner once Validate returns.
    /// </summary>
    [Property(169)]
    public float BottomZ
    {
        get { return bandBottomZ; }
        set
        {
            if (bandBottomZ != value)
            {
                ColorBand prev = (ColorBand)(this.Origin());
                bandBottomZ = value;
                this.Validate();

                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(170)]
    public float HeightZ
    {
        get { return bandHeightZ; }
        set
        {
            if (bandHeightZ != value)
            {
                ColorBand prev = (ColorBand)(this.Origin());
                bandHeightZ = value;
                this.Validate();

                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(165)]
    public Colors Color
    {
        get { return bandColor; }
        set
        {
            if (bandColor != value)
            {
                ColorBand prev = (ColorBand)(this.Origin());
                bandColor = value;
                this.Validate();

                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(167)]
    public float AlphaBottomPercent
    {
        get { return alphaBottom; }
        set
        {
            if (alphaBottom != value)
            {
                ColorBand prev = (ColorBand)(this.Origin());
                alphaBottom = value;
                this.Validate();

                this.Owner.OnEntityModified(this, prev);
            }
        }
    }

    [Property(168)]
    public float AlphaTopPercent
    {
        get { return alphaTop; }
        set
        {
            if (alphaTop != value)
            {
                ColorBand prev = (ColorBand)(this.Origin());
                alphaTop = value;
                this.Validate();

                this.Owner.OnEntityModified(this, prev);
            }
        }
    }


    /// <summary>
    /// Only width, height and the two alpha percentages are checked, and each must be strictly
    /// above zero, so an alpha of 0 is rejected. Depth bottom, depth height and colour accept any
    /// value.
    /// </summary>
    private void Validate()
    {
        if (Width <= 0 || Height <= 0)
            throw new InvalidEntityException("Theme widths/heights must be greater than zero");

        if (alphaBottom <= 0)
            throw new InvalidEntityException("Theme alpha percentage bottom must be greater than zero");

        if (alphaTop <= 0)
            throw new InvalidEntityException("Theme alpha percentage top must be greater than zero");
    }

    /// <summary>
    /// Returns a new band shifted by offset with every other field kept; the new instance is
    /// validated by its own constructor.
    /// </summary>
    public override ScreenElement OffsetBy(Vec2 offset)
    {
        return new ColorBand(Owner, X + offset.X, Y + offset.Y, Width, Height, bandBottomZ, bandHeightZ, bandColor, alphaBottom, alphaTop);
    }

    public override string Label
    {
        get { return "dyTheme"; }
    }

    public override void Tick(float delta)
    {
        // do nothing, aesthetic only
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        // Alpha percentages become fractions for the two end colours, so 15 gives 0.15 and 50
        // gives 0.5.
        renderer.DrawDepthBox(target, this.X, this.Y, this.X + this.Width, this.Y + this.Height, bandBottomZ, bandHeightZ, new RgbaColor(bandColor, alphaBottom / 100), new RgbaColor(bandColor, alphaTop / 100));
    }

    public override bool Collides
    {
        get { return false; }
    }

    public override bool DeflectsDust
    {
        get { return false; }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
    }
}
