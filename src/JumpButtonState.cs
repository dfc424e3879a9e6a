/*
 * Final replay state: the session plays recorded frames back with a retry prompt, and the first
 * retry input moves the craft to ReturnToStartState.
 */
using SimpleEngineDotNet;

/// <summary>
/// A state that waits for the retry button before returning to the start.
/// </summary>
class JumpButtonState : ShotState
{
    private static JumpButtonState instance = null;
    public static JumpButtonState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new JumpButtonState();
            }

            return instance;
        }
    }

    /// <summary>
    /// True while any one of touch 0, button 0, Space or joystick 1 A, B, X or Y is down; it reads
    /// the current down state, so an input that is already held also counts.
    /// </summary>
    public static bool IsRetryPressed
    {
        get
        {
            InputState input = SessionRunner.Instance.Source;
            return (input.IsTouchDown(0u) ||
                    input.IsButtonDown(0u) ||
                    input.IsControlDown(FixedControl.Key_Space) ||
                    input.IsControlDown(FixedControl.Joystick1_A) ||
                    input.IsControlDown(FixedControl.Joystick1_B) ||
                    input.IsControlDown(FixedControl.Joystick1_X) ||
                    input.IsControlDown(FixedControl.Joystick1_Y));
        }
    }

    public override void Update(ShotController craft, float refSize, bool allowInput)
    {
        if(IsRetryPressed)
        {
            SwitchTo(craft, ReturnToStartState.Instance);
        }
    }

    /// <summary>
    /// Draws nothing itself, because GameSession draws the replay frames and the prompt in this
    /// state.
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

    /// <summary>
    /// With ShowsReplay true and 2 here, RingBatchPool.Tick moves playback one recorded frame on
    /// every second call.
    /// </summary>
    public override int GetFramesPerReplayStep(ShotController craft)
    {
        return 2;
    }
}
