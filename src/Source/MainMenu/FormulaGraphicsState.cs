using SimpleEngineDotNet;

/// <summary>
/// A state that waits for the jump button before returning to the start.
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

    public static bool IsJumpPressed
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

    public override void Update(ShotController mainGame, float weight, bool resultsPopup)
    {
        if(IsJumpPressed)
        {
            SwitchTo(mainGame, ReturnToStartState.Instance);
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
        return 2;
    }
}
