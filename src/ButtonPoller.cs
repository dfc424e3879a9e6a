using System.Collections.Generic;
using SimpleEngineDotNet;

/// <summary>
/// This class checks verious inputs and sends them on
/// through. We believe it solves overlap in analog state.
/// </summary>
class ButtonPoller
{
	public ButtonPoller()
	{
        m_buttonStates = new Dictionary<FixedControl, ButtonState>();

        m_buttonStates.Add(FixedControl.Joystick1_DPad_Up, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_DPad_Down, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_DPad_Left, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_DPad_Right, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickLeftX_Left, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickLeftX_Right, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickLeftY_Up, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickLeftY_Down, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickRightX_Left, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickRightX_Right, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickRightY_Up, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickRightY_Down, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_TriggerLeft, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_TriggerRight, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_A, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_B, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_X, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_Y, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ShoulderLeft, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ShoulderRight, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickLeft, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_ThumbStickRight, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Reserved_Joystick1_Back, new ButtonPoller.ButtonState(false));
        m_buttonStates.Add(FixedControl.Joystick1_Start, new ButtonPoller.ButtonState(false));
	}

	/// <summary>
	/// A control that is still held above 0.33 will fire again on the next poll after this reset.
	/// </summary>
	public void ResetPressed()
	{
        // Reset analog converted button press prevention.
        // To be used when the window regains focus for
        // joystick buttons.

        foreach (FixedControl control in m_buttonStates.Keys)
		{
            // Only the ButtonState object's field changes, not the dictionary, so this is allowed
            // during the foreach over Keys.
            m_buttonStates[control].Pressed = false;

        }
	}

	/// <summary>
	/// Edge-triggered. Each control reports once when its value rises above 0.33 and must drop back
	/// to 0.33 or below before it can report again. Holding a stick therefore gives one press, not
	/// one per frame.
	/// </summary>
	public void PollButtons(IInputSink receiver)
	{
		/*
		 * Because this is made for the exact purpose of registering the
		 * movement of an analog stick once rather then every frame as
		 * well as after "resting" too be treated as input activity again.
		 * 
		 * It also provides the illusion of two axis per stick.
		 */

		InputState input = SessionRunner.Instance.Source;

		// Iterate thru each check button state.

		foreach(FixedControl control in m_buttonStates.Keys)
		{
			if(!m_buttonStates[control].Pressed)
			{
				if(input.GetControlValue(control) > 0.33f)
				{
                    // Controls the input state marks as reserved are delivered as releases at the
                    // moment they cross the threshold, never as presses.
                    if (input.IsReservedControl(control))
                        receiver.OnControlReleased(control);
                    else
                        receiver.OnControlPressed(control);

					m_buttonStates[control].Pressed = true;
				}
			}
			else
			{
				if(input.GetControlValue(control) <= 0.33f)
				{
                    // We only test on the down condition; up is total release state.

					m_buttonStates[control].Pressed = false;	// Release.
				}
			}
		}
	}

    /// <summary>
    /// Kept as a class so the flag can be changed through the dictionary lookup without re-storing
    /// the entry.
    /// </summary>
    private class ButtonState
    {
        public bool Pressed;

        public ButtonState(bool pressed)
        {
            Pressed = pressed;
        }
    }

	// Name for input code; state check.					
	private Dictionary< FixedControl, ButtonState > m_buttonStates;
}
