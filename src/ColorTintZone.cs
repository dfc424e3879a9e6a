/*
 * A map wire that only paints a see-through coloured stripe between its two end points; it takes
 * no collisions and cannot be edited. Its tint and alpha percentage are read from and written to
 * the element data. Changes made through its property setters are reported to the owning map
 * together with a copy of the previous state, so they can be undone.
 */
using System;
using System.Linq;
using SimpleEngineDotNet;

internal class ColorTintZone : Wire
{
    protected const string ColorKey = "color";
    protected const string AlphaPercentageKey = "alphapercentage";

    private Colors tint;
    private float alphaPercentage;


    public ColorTintZone(LevelMap world, float x1, float y1, float x2, float y2, Colors tint, float alphaPercentage)
        : base(world, x1, y1, x2, y2)
    {
        this.tint = tint;
        this.alphaPercentage = alphaPercentage;

        checkFill();
    }


    public ColorTintZone(LevelMap world, ElementReader reader)
        : base(world, reader)
    {
        // The colour name must parse as a Colors member or Enum.Parse throws; missing keys give
        // Black at 50 percent.
        tint = (Colors) Enum.Parse(typeof(Colors), reader.GetString(ColorKey, "Black"));
        alphaPercentage= reader.GetFloat(AlphaPercentageKey, 50.0f);

        checkFill();
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        writer.SetValue(ColorKey, this.Tint.ToString());
        writer.SetValue(AlphaPercentageKey, alphaPercentage);
    }

    [PropertyAttribute(165)]
    public Colors Tint
    {
        get { return tint; }
        set
        {
            if (tint != value)
            {
                // The copy is taken before the field changes, so OnEntityModified receives both
                // the old and the new state.
                ColorTintZone oldCopy = (ColorTintZone) Origin();
                tint = value;
                checkFill();
                this.Owner.OnEntityModified(this, oldCopy);
            }
        }
    }

    [PropertyAttribute(166)]
    public float AlphaPercentage
    {
        get { return alphaPercentage; }
        set
        {
            if (alphaPercentage != value)
            {
                ColorTintZone oldCopy = (ColorTintZone) Origin();
                alphaPercentage = value;
                checkFill();
                this.Owner.OnEntityModified(this, oldCopy);
            }
        }
    }

    private void checkFill()
    {
        // Zero or negative alpha throws, both at construction and from either setter.
        if (alphaPercentage <= 0)
        {
            throw new InvalidEntityException(StringTable.Get(19041));
        }
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        // Returns a new, shifted zone with the same tint and alpha and leaves this one in place.
        return new ColorTintZone(this.Owner, start.X + offset.X, start.Y + offset.Y, end.X + offset.X, end.Y + offset.Y, tint, alphaPercentage);
    }

    public override string Label
    {
        get { return StringTable.Get(20152); }
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        // The percentage becomes an alpha from 0 to 1: 50 gives 0.5.
        renderer.DrawStretched(target, 7, start.X, start.Y, end.X, end.Y, UiMetrics.LineWidth, new RgbaColor(tint, alphaPercentage / 100f));
    }

    public override bool Collides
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
