internal abstract class SizedElement : PositionedElement
{
    protected const string WidthKey = "width";
    protected const string HeightKey = "height";
    float width;
    float height;

    public SizedElement(LevelMap map, float x, float y, float width, float height) : base(map, x, y)
    {
        this.width = width;
        this.height = height;
    }

    public SizedElement(LevelMap map, ElementReader reader) : base(map, reader)
    {
        // Missing keys read as 0, which the size setters would reject. Subclasses such as
        // SignalCounter check the size after loading.
        this.width = reader.GetFloat(StringTable.Get(18837), 0.0f);
        this.height = reader.GetFloat(StringTable.Get(18835), 0.0f);
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        writer.SetValue(StringTable.Get(18837), this.width);
        writer.SetValue(StringTable.Get(18835), this.height);
    }

    [PropertyAttribute(161u)]
    public float Width
    {
        get
        {
            return this.width;
        }
        set
        {
            // A non-positive size throws even when it equals the current value.
            if (value <= 0f)
            {
                throw new InvalidEntityException(StringTable.Get(18842));
            }
            if (this.width != value)
            {
                // The snapshot is taken before the assignment so OnEntityModified gets the old
                // size.
                SizedElement previous = (SizedElement)base.Origin();
                this.width = value;
                base.Owner.OnEntityModified(this, previous);
            }
        }
    }

    [PropertyAttribute(162u)]
    public float Height
    {
        get
        {
            return this.height;
        }
        set
        {
            if (value <= 0f)
            {
                throw new InvalidEntityException(StringTable.Get(18934));
            }
            if (this.height != value)
            {
                SizedElement previous = (SizedElement)base.Origin();
                this.height = value;
                base.Owner.OnEntityModified(this, previous);
            }
        }
    }

    public override bool IsInView(HitTestTarget target, float offsetX, float offsetY)
    {
        return target.IntersectsRect(base.X - offsetX, base.Y - offsetY, this.Width, this.Height, UiMetrics.InViewMargin);
    }

    public override bool ContainsPoint(Vec2 point, float tolerance)
    {
        return Geometry2.ClampedWithinDistance(point, tolerance, new Vec2(base.X, base.Y), new Vec2(this.Width, this.Height));
    }

    public override bool Overlaps(Vec2 from, Vec2 to)
    {
        return Geometry2.Contains(new Vec2(base.X, base.Y), new Vec2(this.Width, this.Height), from, to);
    }

    public bool ContainsPointWithMargin(Vec2 point, float margin)
    {
        // Edges are inclusive and the margin widens every side. With X 10, Width 5 and margin 1, X
        // from 9 to 16 is accepted.
        return point.X >= base.X - margin && point.X <= base.X + this.Width + margin && point.Y >= base.Y - margin && point.Y <= base.Y + this.Height + margin;
    }

    public override void DrawOverlay(Renderer renderer, Renderer2 target)
    {
        if (!this.Selected)
        {
            return;
        }
        renderer.DrawOutlineLine(target, base.X, base.Y, base.X + this.Width, base.Y, true);
        renderer.DrawOutlineLine(target, base.X, base.Y + this.Height, base.X + this.Width, base.Y + this.Height, true);
        renderer.DrawOutlineLine(target, base.X, base.Y, base.X, base.Y + this.Height, true);
        renderer.DrawOutlineLine(target, base.X + this.Width, base.Y, base.X + this.Width, base.Y + this.Height, true);
    }

    public void DrawLabel(Renderer renderer, Renderer2 target, System.Text.StringBuilder text, RgbaColor color)
    {
        float left = base.X;
        float top = base.Y;
        float right = base.X + this.Width;
        float bottom = base.Y + this.Height;
        // Both corners are projected first so the text box is measured in projected units.
        renderer.ProjectPoint(ref left, ref top);
        renderer.ProjectPoint(ref right, ref bottom);
        float width = right - left;
        float height = bottom - top;
        float size;
        // Text size is half the shorter projected side, so a 40 by 20 box gives size 10.
        if (width < height)
        {
            size = width * 0.5f;
        }
        else
        {
            size = height * 0.5f;
        }
        target.DrawTextLayout(2u, size, left, top, width, height, text, TextAlign.Center, TextStyle.Normal, color, false, default(float?));
    }
}
