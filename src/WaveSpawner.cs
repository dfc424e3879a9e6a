/*
 * Base class for hovercraft waves. The constructor calls the subclass's BuildFormation, which
 * creates craft and passes each to AddEntity, so every craft is both tracked here and added to the
 * level. While the player is idle, Tick fades the wave title in once any craft is flying and moves
 * the player to the return-to-start state when every craft is spent. DrawText draws that title
 * using TitleTextId.
 */
using System;
using System.Collections.Generic;
using SimpleEngineDotNet;

abstract class WaveSpawner : ScreenElement
{
    abstract protected uint TitleTextId { get; }


    private Tween fade;
    private List<Hovercraft> rockets = new List<Hovercraft>();


    public WaveSpawner(LevelMap level)
        : base(level)
    {
        fade = new Tween(0);
        // BuildFormation runs inside the base constructor, before any subclass constructor body,
        // so formations must not rely on subclass fields.
        BuildFormation(level);

        System.Random rand = new System.Random();
        // A flag set by the previous wave decides whether one random craft in this wave gets
        // AutoReverse. This wave then sets the flag for the next one with a one-in-three chance.
        if (LevelProgress.Instance.NextFlyoverWanders)
        {
            // With no craft, Next(0) returns 0 and the range check skips the assignment.
            int idx = rand.Next(rockets.Count);
            if (idx < rockets.Count && idx >= 0)
                rockets[idx].AutoReverse = true;
        }

        if (rand.Next(3) == 0)
            LevelProgress.Instance.NextFlyoverWanders = true;
        else
            LevelProgress.Instance.NextFlyoverWanders = false;
    }
    protected void AddEntity(LevelMap level, Hovercraft rocket)
    {
        rockets.Add(rocket);
        // Each craft gets a fresh GUID string as its level key.
        level.AddObjectEntity(Guid.NewGuid().ToString(), rocket);
    }

    abstract protected void BuildFormation(LevelMap level);


    public override bool ContainsPoint(Vec2 point, float radius)
    {
        return false;
    }

    public override bool Overlaps(Vec2 min, Vec2 max)
    {
        return false;
    }

    public override void DrawOverlay(Renderer renderer, Renderer2 overlay)
    {
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        throw new EngineException("Prototype used in game");
    }

    public override string Label
    {
        get { throw new EngineException("Prototype used in game"); }
    }

    public override void Tick(float delta)
    {
        // Runs only while the player is in the idle state.
        if (GameSession.Instance.Player.State != IdleState.Instance)
            return;

        bool hasStartedAnimating = false;
        // Starts true, so a wave with no craft counts as finished on its first idle tick.
        bool allFinished = true;
        foreach (Hovercraft rocket in rockets)
        {
            if (rocket.IsFlying)
                hasStartedAnimating = true;

            if (rocket.IsSpent == false)
                allFinished = false;
        }

        // The fade moves by 0.01 per tick, so going from 0 to 1 takes 100 ticks with a craft
        // flying.
        if (hasStartedAnimating)
            fade.Amount += 0.01f;
        else
            fade.Amount -= 0.01f;

        if (allFinished)
            GameSession.Instance.Player.SetState(ReturnToStartState.Instance);
    }

    public override bool IsInView(HitTestTarget target, float x, float y)
    {
        return true;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
    }

    public override void DrawText(Renderer renderer, Renderer2 overlay, bool editing)
    {
        // Title alpha reaches 0.9 at full fade. The text size eases from 7.2 to 18 and its top
        // moves up by 5 as the fade rises.
        RgbaColor colour = new RgbaColor(0.5f, 1, 1, fade.EasedAmount * 0.90f);

        overlay.DrawTextAligned(3, 18 * fade.InterpolateEased(0.4f, 1), overlay.Bounds.Left + 10, overlay.Bounds.Top + 25 - fade.EasedAmount * 5, overlay.Bounds.Width - 20, 60, TitleTextId, TextAlign.Center, TextStyle.Normal, colour, 2);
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
