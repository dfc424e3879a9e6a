internal abstract class StatefulElement : SizedElement
{
    public const float DefaultRadius = 32f;
    public const float DefaultMargin = 8f;
    Tween highlight = new Tween(0f);
    float duration = 32f;

    public StatefulElement(LevelMap map, float x, float y, float width, float height) : base(map, x, y, width, height)
    {
    }

    public StatefulElement(LevelMap map, ElementReader reader) : base(map, reader)
    {
    }

    public Tween Highlight
    {
        get
        {
            return this.highlight;
        }
    }

    public float Duration
    {
        get
        {
            return this.duration;
        }
    }

    public override void Tick(float delta)
    {
        this.highlight.Amount -= 1f / this.duration;
    }

    public virtual void ApplyState(ScreenElement.SwitchStates state, uint depth)
    {
    }

    public override void Notify(ScreenElement.SwitchStates state, float duration, uint depth)
    {
        this.duration = duration;
        this.ApplyState(state, depth);
    }

    public override bool Collides
    {
        get
        {
            return false;
        }
    }

    public override bool DeflectsDust
    {
        get
        {
            return false;
        }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
    }

    public static readonly RgbColor HighlightColor = new RgbColor(1f, 0.75f, 1f);

    public static readonly RgbColor OffColor = new RgbColor(0.5f, 0.5f, 1f);

    public static readonly RgbColor OnColor = new RgbColor(1f, 0.25f, 0.5f);
}
