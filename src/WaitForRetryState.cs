using SimpleEngineDotNet;

/// <summary>
/// A state that waits for the retry button before returning to the start.
/// </summary>
class WaitForRetryState : CraftState
{
    private static WaitForRetryState instance = null;
    public static WaitForRetryState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WaitForRetryState();
            }

            return instance;
        }
    }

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

    public override void Update(PlayerCraft craft, float refSize, bool allowInput)
    {
        if(IsRetryPressed)
        {
            SwitchTo(craft, ReturnToStartState.Instance);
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
        return 2;
    }
}
