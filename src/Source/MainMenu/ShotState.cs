/// <summary>
/// One state of the player's craft (steering, coasting, crashed, waiting, leaving).
/// </summary>
abstract class ShotState
{
    public abstract void Update(ShotController mainGame, float weight, bool resultsPopup);

    public abstract void Draw(ShotController mainGame, Renderer renderer, IRenderTarget bmpPopup);

    /// <summary>Whether the craft collides with the walls and barriers.</summary>
    public abstract bool IsNearlyStopped(ShotController mainGame);

    /// <summary>Whether the craft is in play (barriers kill, pads and portals react).</summary>
    public abstract bool IsTerminal { get; }

    /// <summary>Whether the frames drawn are kept for the instant replay.</summary>
    public abstract bool CanAdvanceStage(ShotController mainGame);

    /// <summary>Whether the instant replay is shown instead of the live view.</summary>
    public abstract bool ShouldReset(ShotController mainGame);

    /// <summary>Frames per replay step.</summary>
    public abstract int GetSubState(ShotController mainGame);

    protected void SwitchTo(ShotController mainGame, ShotState next)
    {
        mainGame.SetState(next);
    }
}

/// <summary>
/// The craft in play: steered by the player, timed while it moves.
/// </summary>
class SteerState : ShotState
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

    public override void Update(ShotController mainGame, float weight, bool resultsPopup)
    {
        mainGame.SteerToward(resultsPopup ? mainGame.Throttle : 0f);
        mainGame.ApplyPhysics(weight);
        if (mainGame.HasMotion)
        {
            GameSession.Instance.CountFrame();
        }
    }

    public override void Draw(ShotController mainGame, Renderer renderer, IRenderTarget bmpPopup)
    {
        mainGame.DrawBody(bmpPopup);
    }

    public override bool IsNearlyStopped(ShotController mainGame)
    {
        return true;
    }

    public override bool IsTerminal
    {
        get { return true; }
    }

    public override bool CanAdvanceStage(ShotController mainGame)
    {
        return true;
    }

    public override bool ShouldReset(ShotController mainGame)
    {
        return false;
    }

    public override int GetSubState(ShotController mainGame)
    {
        return 0;
    }
}

/// <summary>
/// After a crash: the last frames play back once, then the replay waits for the jump button.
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

    public override void Update(ShotController mainGame, float weight, bool resultsPopup)
    {
        if (GameSession.Instance.IsBatchFull)
        {
            SwitchTo(mainGame, JumpButtonState.Instance);
        }
    }

    public override void Draw(ShotController mainGame, Renderer renderer, IRenderTarget bmpPopup)
    {
    }

    public override bool IsNearlyStopped(ShotController mainGame)
    {
        return false;
    }

    public override bool IsTerminal
    {
        get { return false; }
    }

    public override bool CanAdvanceStage(ShotController mainGame)
    {
        return false;
    }

    public override bool ShouldReset(ShotController mainGame)
    {
        return true;
    }

    public override int GetSubState(ShotController mainGame)
    {
        return 1;
    }
}

/// <summary>
/// Leaves the current run: through the portal reached, or back to the start of the map
/// (after the jump button, or when the results fireworks are over).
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

    public override void Update(ShotController mainGame, float weight, bool resultsPopup)
    {
        mainGame.ReturnToStart();
    }

    public override void Draw(ShotController mainGame, Renderer renderer, IRenderTarget bmpPopup)
    {
    }

    public override bool IsNearlyStopped(ShotController mainGame)
    {
        return false;
    }

    public override bool IsTerminal
    {
        get { return false; }
    }

    public override bool CanAdvanceStage(ShotController mainGame)
    {
        return false;
    }

    public override bool ShouldReset(ShotController mainGame)
    {
        return false;
    }

    public override int GetSubState(ShotController mainGame)
    {
        return 0;
    }
}
