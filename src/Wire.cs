using System;
using OpenTK.Graphics.OpenGL;
using SimpleEngineDotNet;

internal class Wire : ScreenElement
{
    public const string X1Key = "x1";
    public const string Y1Key = "y1";
    public const string X2Key = "x2";
    public const string Y2Key = "y2";
    public Vec2 start;
    public Vec2 end;
    protected Tween glow = new Tween(0f);

    public Wire(LevelMap map, float x1, float y1, float x2, float y2) : base(map)
    {
        this.start = new Vec2(x1, y1);
        this.end = new Vec2(x2, y2);
        this.Validate();
    }

    public Wire(LevelMap map, ElementReader reader) : base(map)
    {
        this.start = new Vec2(reader.GetFloat(StringTable.Get(19114), 0.0f), reader.GetFloat(StringTable.Get(19093), 0.0f));
        this.end = new Vec2(reader.GetFloat(StringTable.Get(19088), 0.0f), reader.GetFloat(StringTable.Get(19091), 0.0f));
        this.Validate();
    }

    void Validate()
    {
        if (this.start.X == this.end.X && this.start.Y == this.end.Y)
        {
            throw new InvalidEntityException(StringTable.Get(19102));
        }
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        return new Wire(base.Owner, this.start.X + offset.X, this.start.Y + offset.Y, this.end.X + offset.X, this.end.Y + offset.Y);
    }

    public override string Label
    {
        get
        {
            return StringTable.Get(19152);
        }
    }

    public override void Write(ElementWriter writer)
    {
        base.Write(writer);
        writer.SetValue(StringTable.Get(19114), this.start.X);
        writer.SetValue(StringTable.Get(19093), this.start.Y);
        writer.SetValue(StringTable.Get(19088), this.end.X);
        writer.SetValue(StringTable.Get(19091), this.end.Y);
    }

    public virtual uint Kind
    {
        get
        {
            return 0u;
        }
    }

    public virtual float HitRadius
    {
        get
        {
            return UiMetrics.CornerSize;
        }
    }

    [PropertyAttribute(161u)]
    public float OffsetX
    {
        get
        {
            return this.end.X - this.start.X;
        }
        set
        {
            value += this.start.X;
            if (this.end.X != value)
            {
                Wire previous = (Wire)base.Origin();
                this.end.X = value;
                try
                {
                    this.Validate();
                }
                catch (InvalidEntityException)
                {
                    this.end.X = previous.end.X;
                    throw;
                }
                base.Owner.OnEntityModified(this, previous);
            }
        }
    }

    [PropertyAttribute(162u)]
    public float OffsetY
    {
        get
        {
            return this.end.Y - this.start.Y;
        }
        set
        {
            value += this.start.Y;
            if (this.end.Y != value)
            {
                Wire previous = (Wire)base.Origin();
                this.end.Y = value;
                try
                {
                    this.Validate();
                }
                catch (InvalidEntityException)
                {
                    this.end.Y = previous.end.Y;
                    throw;
                }
                base.Owner.OnEntityModified(this, previous);
            }
        }
    }

    public override void Tick(float delta)
    {
        this.glow.Amount -= 0.025f;
    }

    public override bool IsInView(HitTestTarget target, float offsetX, float offsetY)
    {
        return target.IntersectsBox(this.start.X - offsetX, this.start.Y - offsetY, this.end.X - offsetX, this.end.Y - offsetY, UiMetrics.InViewMargin);
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        renderer.DrawStretched(target, 1u, this.start.X, this.start.Y, this.end.X, this.end.Y, UiMetrics.LineWidth);
        if (this.glow.Amount != 0f)
        {
            RgbaColor glowColor = new RgbaColor(0.75f, 1f, 0.75f, this.glow.Amount);
            renderer.DrawStretched(target, 8u, this.start.X, this.start.Y, this.end.X, this.end.Y, this.glow.Lerp(UiMetrics.LineWidth, UiMetrics.GlowLineWidth), glowColor);
            renderer.DrawQuad(target, 6u, this.start.X, this.start.Y, this.glow.Lerp(UiMetrics.CornerSize, UiMetrics.GlowCornerSize), glowColor);
            renderer.DrawQuad(target, 6u, this.end.X, this.end.Y, this.glow.Lerp(UiMetrics.CornerSize, UiMetrics.GlowCornerSize), glowColor);
        }
    }

    public override bool Collides
    {
        get
        {
            return true;
        }
    }

    public override bool DeflectsDust
    {
        get
        {
            return true;
        }
    }

    public virtual bool AllowsEditing
    {
        get
        {
            return true;
        }
    }

    public virtual bool IsHidden
    {
        get
        {
            return false;
        }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
        Vec2 hit = new Vec2(craft.Position);
        if (this.TryHitPoint(craft.Position, ShotController.Radius, out hit))
        {
            this.glow.Amount = 1f;
            craft.Bounce(hit, sound, false, 0.65f);
        }
    }

    public static bool AreNear(Vec2 first, Vec2 second, float distance)
    {
        return first.VectorTo(second).Length <= distance;
    }

    public virtual void Pulse(bool active)
    {
        this.glow.Amount += 0.045f;
    }

    public override bool ContainsPoint(Vec2 point, float tolerance)
    {
        Vec2 closest;
        return Geometry2.TryFindClosest(point, tolerance, this.start, this.end, out closest);
    }

    public bool TryHitPoint(Vec2 point, float tolerance, out Vec2 closest)
    {
        return Geometry2.TryFindClosest(point, tolerance, this.start, this.end, out closest);
    }

    public override void DrawOverlay(Renderer renderer, Renderer2 target)
    {
        if (!this.Selected)
        {
            return;
        }
        renderer.DrawOutlineLine(target, this.start.X, this.start.Y, this.end.X, this.end.Y, true);
    }

    public override bool Overlaps(Vec2 from, Vec2 to)
    {
        float left = Math.Min(this.start.X, this.end.X);
        float top = Math.Min(this.start.Y, this.end.Y);
        float width = Math.Abs(this.start.X - this.end.X);
        float height = Math.Abs(this.start.Y - this.end.Y);
        return Geometry2.Contains(new Vec2(left, top), new Vec2(width, height), from, to);
    }
}
