using System;
using System.Collections.Generic;
using SimpleEngineDotNet;

abstract class WaveSpawner : ScreenElement
{
    abstract protected uint SpriteIndex { get; }


    private Tween fade;
    private List<Hovercraft> hovercrafts = new List<Hovercraft>();


    public WaveSpawner(LevelMap level)
        : base(level)
    {
        fade = new Tween(0);
        BuildFormation(level);

        System.Random rand = new System.Random();
        if (LevelProgress.Instance.NextFlyoverWanders)
        {
            int idx = rand.Next(hovercrafts.Count);
            if (idx < hovercrafts.Count && idx >= 0)
                hovercrafts[idx].AutoReverse = true;
        }

        if (rand.Next(3) == 0)
            LevelProgress.Instance.NextFlyoverWanders = true;
        else
            LevelProgress.Instance.NextFlyoverWanders = false;
    }
    protected void AddEntity(LevelMap level, Hovercraft hovercraft)
    {
        hovercrafts.Add(hovercraft);
        level.AddObjectEntity(Guid.NewGuid().ToString(), hovercraft);
    }

    abstract protected void BuildFormation(LevelMap level);


    public override bool ContainsPoint(Vec2 position, float rad)
    {
        return false;
    }

    public override bool Overlaps(Vec2 point1, Vec2 point2)
    {
        return false;
    }

    public override void DrawOverlay(Renderer renderer, IScreenRenderer camera)
    {
    }

    public override ScreenElement OffsetBy(Vec2 setPoint)
    {
        throw new EngineException("Prototype used in game");
    }

    public override string Label
    {
        get { throw new EngineException("Prototype used in game"); }
    }

    public override void Tick(float gameSecondsDelta)
    {
        if (GameSession.Instance.Player.State != IdleState.Instance)
            return;

        bool hasStartedAnimating = false;
        bool allFinished = true;
        foreach (Hovercraft st in hovercrafts)
        {
            if (st.IsAboveLimit)
                hasStartedAnimating = true;

            if (st.IsIdleNearGround == false)
                allFinished = false;
        }

        if (hasStartedAnimating)
            fade.Amount += 0.01f;
        else
            fade.Amount -= 0.01f;

        if (allFinished)
            GameSession.Instance.Player.SetState(ReturnToStartState.Instance);
    }

    public override bool IsInView(IViewport ss, float winLeft, float winTop)
    {
        return true;
    }

    public override void Draw(Renderer renderer, IRenderTarget layer, bool isVisible)
    {
    }

    public override void DrawText(Renderer renderer, IScreenRenderer font, bool showLabel)
    {
        RgbaColor colour = new RgbaColor(0.5f, 1, 1, fade.EasedAmount * 0.90f);

        font.DrawTextAligned(3, 18 * fade.InterpolateEased(0.4f, 1), font.Bounds.Left + 10, font.Bounds.Top + 25 - fade.EasedAmount * 5, font.Bounds.Width - 20, 60, SpriteIndex, TextAlign.Center, TextStyle.Normal, colour, 2);
    }

    public override bool Collides
    {
        get { return false; }
    }

    public override bool DeflectsDust
    {
        get { return false; }
    }

    public override void Collide(PlayerCraft craft, ISoundOutput click)
    {
    }
}
