/// <summary>
/// One state of the player's craft (steering, coasting, crashed, waiting, leaving).
/// </summary>
abstract class ShotState
{
    public abstract void Update(ShotController craft, float refSize, bool allowInput);

    public abstract void Draw(ShotController craft, Renderer renderer, IRenderTarget target);

    /// <summary>Whether the craft collides with the walls and barriers.</summary>
    public abstract bool CollidesWithMap(ShotController craft);

    /// <summary>Whether the craft is in play (barriers kill, pads and portals react).</summary>
    public abstract bool IsInPlay { get; }

    /// <summary>Whether the frames drawn are kept for the instant replay.</summary>
    public abstract bool RecordsReplay(ShotController craft);

    /// <summary>Whether the instant replay is shown instead of the live view.</summary>
    public abstract bool ShowsReplay(ShotController craft);

    /// <summary>Frames per replay step.</summary>
    public abstract int GetFramesPerReplayStep(ShotController craft);

    /// <summary>
    /// The new state applies to craft.State at once, but the caller finishes its update with the
    /// old state object.
    /// </summary>
    protected void SwitchTo(ShotController craft, ShotState next)
    {
        craft.SetState(next);
    }
}

/// <summary>
/// The craft in play: steered by the player, timed while it moves.
/// </summary>
class SteerState : ShotState
{
    /// <summary>
    /// One instance is shared because states keep no fields; all per-craft data lives in
    /// ShotController.
    /// </summary>
    private static SteerState instance = null;
    public static SteerState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SteerState();
            }

            return instance;
        }
    }

    public override void Update(ShotController craft, float refSize, bool allowInput)
    {
        // Without input, thrust is 0 but physics still runs, so the craft coasts and slows down.
        craft.SteerToward(allowInput ? craft.Throttle : 0f);
        craft.ApplyPhysics(refSize);
        // Frames are counted only once the player has thrust since the last Reset.
        if (craft.HasMotion)
        {
            GameSession.Instance.CountFrame();
        }
    }

    public override void Draw(ShotController craft, Renderer renderer, IRenderTarget target)
    {
        craft.DrawBody(target);
    }

    public override bool CollidesWithMap(ShotController craft)
    {
        return true;
    }

    public override bool IsInPlay
    {
        get { return true; }
    }

    public override bool RecordsReplay(ShotController craft)
    {
        return true;
    }

    public override bool ShowsReplay(ShotController craft)
    {
        return false;
    }

    /// <summary>
    /// This is 0 where no replay is shown; SwingState uses 1.
    /// </summary>
    public override int GetFramesPerReplayStep(ShotController craft)
    {
        return 0;
    }
}

/// <summary>
/// After a crash: the last frames play back once, then the replay waits for the retry button.
/// </summary>
class SwingState : ShotState
{
    private static SwingState instance = null;
    public static SwingState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SwingState();
            }

            return instance;
        }
    }

    public override void Update(ShotController craft, float refSize, bool allowInput)
    {
        // The state waits until GameSession reports that the replay has reached its end.
        if (GameSession.Instance.IsReplayAtEnd)
        {
            SwitchTo(craft, JumpButtonState.Instance);
        }
    }

    /// <summary>
    /// Nothing is drawn because ShowsReplay is true, so the replay is on screen instead.
    /// </summary>
    public override void Draw(ShotController craft, Renderer renderer, IRenderTarget target)
    {
    }

    public override bool CollidesWithMap(ShotController craft)
    {
        return false;
    }

    public override bool IsInPlay
    {
        get { return false; }
    }

    public override bool RecordsReplay(ShotController craft)
    {
        return false;
    }

    public override bool ShowsReplay(ShotController craft)
    {
        return true;
    }

    public override int GetFramesPerReplayStep(ShotController craft)
    {
        return 1;
    }
}

/// <summary>
/// Leaves the current run: through the portal reached, or back to the start of the map
/// (after the retry button, or when the results fireworks are over).
/// </summary>
class ReturnToStartState : ShotState
{
    private static ReturnToStartState instance = null;
    public static ReturnToStartState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ReturnToStartState();
            }

            return instance;
        }
    }

    public override void Update(ShotController craft, float refSize, bool allowInput)
    {
        // This runs on every update while this state holds. The destination is cleared on the
        // first run, so any later run restarts the map.
        craft.ReturnToStart();
    }

    public override void Draw(ShotController craft, Renderer renderer, IRenderTarget target)
    {
    }

    public override bool CollidesWithMap(ShotController craft)
    {
        return false;
    }

    public override bool IsInPlay
    {
        get { return false; }
    }

    public override bool RecordsReplay(ShotController craft)
    {
        return false;
    }

    public override bool ShowsReplay(ShotController craft)
    {
        return false;
    }

    public override int GetFramesPerReplayStep(ShotController craft)
    {
        return 0;
    }
}
