/// <summary>
/// One state of the player's craft (steering, coasting, crashed, waiting, leaving).
/// </summary>
abstract class CraftState
{
    public abstract void Update(PlayerCraft craft, float refSize, bool allowInput);

    public abstract void Draw(PlayerCraft craft, Renderer renderer, IRenderTarget target);

    /// <summary>Whether the craft collides with the walls and barriers.</summary>
    public abstract bool CollidesWithMap(PlayerCraft craft);

    /// <summary>Whether the craft is in play (barriers kill, pads and portals react).</summary>
    public abstract bool IsInPlay { get; }

    /// <summary>Whether the frames drawn are kept for the instant replay.</summary>
    public abstract bool RecordsReplay(PlayerCraft craft);

    /// <summary>Whether the instant replay is shown instead of the live view.</summary>
    public abstract bool ShowsReplay(PlayerCraft craft);

    /// <summary>Frames per replay step.</summary>
    public abstract int GetFramesPerReplayStep(PlayerCraft craft);

    protected void SwitchTo(PlayerCraft craft, CraftState next)
    {
        craft.SetState(next);
    }
}

/// <summary>
/// The craft in play: steered by the player, timed while it moves.
/// </summary>
class SteerState : CraftState
{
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

    public override void Update(PlayerCraft craft, float refSize, bool allowInput)
    {
        craft.SteerToward(allowInput ? craft.Throttle : 0f);
        craft.ApplyPhysics(refSize);
        if (craft.HasMotion)
        {
            GameSession.Instance.CountFrame();
        }
    }

    public override void Draw(PlayerCraft craft, Renderer renderer, IRenderTarget target)
    {
        craft.DrawBody(target);
    }

    public override bool CollidesWithMap(PlayerCraft craft)
    {
        return true;
    }

    public override bool IsInPlay
    {
        get { return true; }
    }

    public override bool RecordsReplay(PlayerCraft craft)
    {
        return true;
    }

    public override bool ShowsReplay(PlayerCraft craft)
    {
        return false;
    }

    public override int GetFramesPerReplayStep(PlayerCraft craft)
    {
        return 0;
    }
}

/// <summary>
/// After a crash: the last frames play back once, then the replay waits for the retry button.
/// </summary>
class CrashedState : CraftState
{
    private static CrashedState instance = null;
    public static CrashedState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CrashedState();
            }

            return instance;
        }
    }

    public override void Update(PlayerCraft craft, float refSize, bool allowInput)
    {
        if (GameSession.Instance.IsReplayAtEnd)
        {
            SwitchTo(craft, WaitForRetryState.Instance);
        }
    }

    public override void Draw(PlayerCraft craft, Renderer renderer, IRenderTarget target)
    {
    }

    public override bool CollidesWithMap(PlayerCraft craft)
    {
        return false;
    }

    public override bool IsInPlay
    {
        get { return false; }
    }

    public override bool RecordsReplay(PlayerCraft craft)
    {
        return false;
    }

    public override bool ShowsReplay(PlayerCraft craft)
    {
        return true;
    }

    public override int GetFramesPerReplayStep(PlayerCraft craft)
    {
        return 1;
    }
}

/// <summary>
/// Leaves the current run: through the portal reached, or back to the start of the map
/// (after the retry button, or when the results fireworks are over).
/// </summary>
class ReturnToStartState : CraftState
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

    public override void Update(PlayerCraft craft, float refSize, bool allowInput)
    {
        craft.ReturnToStart();
    }

    public override void Draw(PlayerCraft craft, Renderer renderer, IRenderTarget target)
    {
    }

    public override bool CollidesWithMap(PlayerCraft craft)
    {
        return false;
    }

    public override bool IsInPlay
    {
        get { return false; }
    }

    public override bool RecordsReplay(PlayerCraft craft)
    {
        return false;
    }

    public override bool ShowsReplay(PlayerCraft craft)
    {
        return false;
    }

    public override int GetFramesPerReplayStep(PlayerCraft craft)
    {
        return 0;
    }
}
