/*
 * Enumerates fixed inputs: three mouse buttons, keyboard keys grouped roughly by keyboard row,
 * then the numeric keypad, then the buttons, directions and triggers of one joystick.
 */
namespace SimpleEngineDotNet
{
    /// <summary>
    /// No values are assigned, so members are numbered upward from zero in declaration order, and
    /// inserting or moving a member renumbers every member after it.
    /// </summary>
    enum FixedControl
    {
        /// <summary>
        /// None is zero, so it is also the default value of any field of this type.
        /// </summary>
        None,
        MouseButton1,MouseButton2,MouseButton3,
        Reserved_Escape,Reserved_F1,Reserved_F2,Reserved_F3,Reserved_F4,Reserved_F5,
        Reserved_F6,Reserved_F7,Reserved_F8,Reserved_F9,Reserved_F10,Reserved_F11,Reserved_F12,
        Reserved_PrintScreen,Reserved_ScrollLock,Reserved_Pause,
        Key_Grave,Key_1,Key_2,Key_3,Key_4,Key_5,Key_6,Key_7,Key_8,Key_9,Key_0,Key_Minus,Key_Equals,Key_Backspace,
        
        Key_Tab,Key_CapsLock,Key_LeftShift,Key_Backslash,Key_Backslash2,Key_LeftCtrl,Key_LeftAlt,
        Key_A,Key_B,Key_C,Key_D,Key_E,Key_F,Key_G,Key_H,Key_I,Key_J,Key_K,Key_L,Key_M,Key_N,Key_O,Key_P,Key_Q,Key_R,Key_S,Key_T,Key_U,Key_V,Key_W,Key_X,Key_Y,Key_Z,
        Key_LeftSquareBracket,Key_RightSquareBracket,Key_SemiColin,Key_Apostrophe,Key_Return,Key_Comma,Key_FullStop,Key_Slash,Key_RightShift,Key_RightAlt,Key_RightCtrl,Key_Space,
        Key_Insert,Key_Delete,Key_Home,Key_End,Key_PGUP,Key_PGDN,
        Key_LeftArrow,Key_RightArrow,Key_UpArrow,Key_DownArrow,
        Key_NumLock,Key_Num_Slash,Key_Num_Asterisk,Key_Num_Minus,Key_Num_Plus,Key_Num_Enter,Key_Num_Point,
        Key_Num_0,Key_Num_1,Key_Num_2,Key_Num_3,Key_Num_4,Key_Num_5,Key_Num_6,Key_Num_7,Key_Num_8,Key_Num_9,

        Joystick1_DPad_Up,Joystick1_DPad_Down,Joystick1_DPad_Left,Joystick1_DPad_Right,
        /// <summary>
        /// Each stick axis is split into two members, one per direction, so each half of an axis
        /// acts as its own control.
        /// </summary>
        Joystick1_ThumbStickLeftX_Left,Joystick1_ThumbStickLeftX_Right,Joystick1_ThumbStickLeftY_Up,Joystick1_ThumbStickLeftY_Down,
        Joystick1_ThumbStickRightX_Left,Joystick1_ThumbStickRightX_Right,Joystick1_ThumbStickRightY_Up,Joystick1_ThumbStickRightY_Down,
        Joystick1_TriggerLeft,Joystick1_TriggerRight,
        Joystick1_A,Joystick1_B,Joystick1_X,Joystick1_Y,
        Joystick1_ShoulderLeft,Joystick1_ShoulderRight,
        Joystick1_ThumbStickLeft,Joystick1_ThumbStickRight,
        Reserved_Joystick1_Back,Joystick1_Start,
    }
}
