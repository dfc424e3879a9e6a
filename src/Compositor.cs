using System;

/// <summary>
/// Switches between actors: the current actor fades in over the one it came from,
/// each frame the visible actors are updated, the current one is drawn (it draws
/// the one below it), and pointer input goes to the current actor.
/// </summary>
internal class Compositor
{
    private Actor current;
    private Actor previous;
    private float step;             // transition advance per frame, in percent
    /// <summary>
    /// Starts at 100 so that nothing counts as a transition before the first TransitionTo.
    /// </summary>
    private float position = 100f;  // transition position, 0 to 100
    private float hold;             // progress the actor underneath keeps
    private bool returning;         // the new actor is the one underneath

    public Actor Current
    {
        get { return current; }
    }

    public Actor PreviousActor
    {
        get { return previous; }
    }

    public bool IsInTransition
    {
        get { return position < 100f; }
    }

    public void TransitionTo(Actor next, float time, float hold, bool returning)
    {
        // A null actor, or the one already current, is ignored. It does not restart the
        // transition.
        if (next == null || next == current)
        {
            return;
        }

        // Only one previous actor is kept. An earlier one is dropped.
        previous = current;
        current = next;
        this.hold = hold;
        this.returning = returning;
        position = time > 0f ? 0f : 100f;
        // Time is counted at 60 updates per second. For example, 0.5 gives 30 frames with a step
        // of about 3.33. A time of zero or less finishes at once.
        step = time > 0f ? 100f / (time * 60f) : 100f;
        current.Activate();
    }

    public float GetProgress(Actor actor)
    {
        if (actor == current)
        {
            // When returning, the new actor rises from hold to 100, so hold 40 at position 50
            // gives 70. Otherwise progress equals position.
            return returning ? hold + (100f - hold) * position / 100f : position;
        }

        if (actor == previous)
        {
            // When returning, the old actor falls from 100 to 0. Otherwise it falls from 100 to
            // hold, so hold 40 at position 50 gives 70.
            return returning ? 100f - position : 100f - (100f - hold) * position / 100f;
        }

        return 0f;
    }

    public bool IsVisible(Actor actor)
    {
        return actor == current;
    }

    public Actor GetActorBelow(Actor actor)
    {
        return actor == current ? previous : null;
    }

    public Actor GetActiveChild(Actor actor)
    {
        return GetActorBelow(actor);
    }

    public void Update()
    {
        if (current == null)
        {
            return;
        }

        if (position < 100f)
        {
            // Clamped so that IsInTransition turns false exactly at 100.
            position = Math.Min(100f, position + step);
            if (previous != null)
            {
                // Called on every update while the transition runs, including the update that
                // reaches 100.
                previous.OnFadingOut();
            }
        }

        current.Refresh();
    }

    public void Render(Renderer2 renderer)
    {
        if (current != null)
        {
            current.Render(renderer);
        }
    }

    public void Deactivate()
    {
        if (current != null)
        {
            current.Deactivate();
        }
    }

    public void OnPrimaryDown(uint lane, BoundingBox box)
    {
        if (current != null)
        {
            current.OnPointerDown(lane, box);
        }
    }

    public void OnPrimaryUp(uint lane, BoundingBox box)
    {
        if (current != null)
        {
            current.OnPointerUp(lane, box);
        }
    }

    public void OnSecondaryDown(uint lane, BoundingBox box)
    {
        if (current != null)
        {
            current.OnTouchDown(lane, box);
        }
    }

    public void OnSecondaryUp(uint lane, BoundingBox box)
    {
        if (current != null)
        {
            current.OnTouchUp(lane, box);
        }
    }
}
