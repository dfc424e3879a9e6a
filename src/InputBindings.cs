//
// Notes:
//
// A gamepad is XInput device.
//
// If more than one gamepad is installed, there is currently no way of knowing 
// which gamepad is generating input events.
// i.e. no way of knowing which input event comes from which controller
//

using System;
using System.Collections.Generic;
using OpenTK.Input;
using SimpleEngineDotNet;

/// <summary>
/// 注： 依据Xbox 360有线手柄。
/// </summary>
class InputBindings
{
	/// <summary>
	/// Holds a fixed, ordered table that maps each FixedControl value to its keyboard key, mouse
	/// button, gamepad reader, display name, typed character and reserved flag, and answers lookups
	/// against it. The constructor fills the table in enum order and then checks that each entry's
	/// position equals its control's integer value, because every lookup indexes the list with
	/// (int)control instead of searching. Gamepad entries carry static delegates that poll
	/// GamePad.GetState(0) each time they are invoked, so they only ever read pad index 0. The
	/// constant here is the sentinel character for entries that type nothing, and it is also what
	/// GetChar returns for an out-of-range control.
	/// </summary>
	const char cNotACharacter = (char)0;

	/// <summary>
	/// Indexed by (int)FixedControl, so the order of the initializer in the constructor is part of
	/// the contract: inserting, removing or reordering an entry without matching the enum makes the
	/// constructor throw. It is only assigned in the constructor and is never resized afterwards.
	/// </summary>
	private List<InputBinding> bindings;

	// 依据Xbox 360有线手柄
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadUp			= () => OpenTK.Input.GamePad.GetState(0).DPad.IsUp    ? 1.0f : 0.0f;
	/// <summary>
	/// The digital gamepad readers, the D-pad ones and the buttons below alike, turn a pressed or
	/// not-pressed state into 1.0f or 0.0f, so callers can treat buttons and analog inputs through
	/// the same float-returning delegate type. Each call fetches a fresh state from pad 0 rather
	/// than caching one.
	/// </summary>
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadDown			= () => OpenTK.Input.GamePad.GetState(0).DPad.IsDown ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadLeft			= () => OpenTK.Input.GamePad.GetState(0).DPad.IsLeft ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadRight		= () => OpenTK.Input.GamePad.GetState(0).DPad.IsRight ? 1.0f : 0.0f;
	/// <summary>
	/// Each stick axis is split into two half-axis readers that both return a non-negative
	/// magnitude, so one physical axis can drive two separate controls. For example, with Left.X at
	/// -0.6 the XMinus reader negates it and returns 0.6 while the XPlus reader returns 0; at
	/// exactly 0 both return 0.
	/// </summary>
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickXMinus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.X; return _fX < 0.0f ? -_fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickXPlus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.X; return _fX > 0.0f ? _fX : 0.0f; };
	/// <summary>
	/// The Y readers follow the same split as X: a positive Y value feeds the YPlus reader (bound
	/// to the Up control below) and a negative one feeds YMinus (bound to Down), each as a
	/// magnitude.
	/// </summary>
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickYPlus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.Y; return _fY > 0.0f ? _fY : 0.0f ; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickYMinus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.Y; return _fY < 0.0f ? -_fY : 0.0f; };
	/// <summary>
	/// The right stick uses the same half-axis split as the left, reading ThumbSticks.Right instead
	/// of ThumbSticks.Left.
	/// </summary>
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickXMinus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.X; return _fX < 0.0f ? -_fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickXPlus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.X; return _fX > 0.0f ? _fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickYPlus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.Y; return _fY > 0.0f ? _fY : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickYMinus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.Y; return _fY < 0.0f ? -_fY : 0.0f; };
	/// <summary>
	/// The triggers are not split or thresholded: the reader returns the raw trigger value from the
	/// pad state as it is.
	/// </summary>
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftTrigger		= () => OpenTK.Input.GamePad.GetState(0).Triggers.Left;
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightTrigger		= () => OpenTK.Input.GamePad.GetState(0).Triggers.Right;
	/// <summary>
	/// Face, shoulder, stick-click, Back and Start buttons compare against ButtonState.Pressed, so
	/// any other state reads as 0.0f.
	/// </summary>
	static InputBinding.ValueSource sfmGetValueDelegateButton_A				= () => OpenTK.Input.GamePad.GetState(0).Buttons.A == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_B				= () => OpenTK.Input.GamePad.GetState(0).Buttons.B == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_X				= () => OpenTK.Input.GamePad.GetState(0).Buttons.X == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_Y				= () => OpenTK.Input.GamePad.GetState(0).Buttons.Y == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_LeftShoulder	= () => OpenTK.Input.GamePad.GetState(0).Buttons.LeftShoulder == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_RightShoulder	= () => OpenTK.Input.GamePad.GetState(0).Buttons.RightShoulder == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_LeftStick		= () => OpenTK.Input.GamePad.GetState(0).Buttons.LeftStick == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_RightStick	= () => OpenTK.Input.GamePad.GetState(0).Buttons.RightStick == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_Back			= () => OpenTK.Input.GamePad.GetState(0).Buttons.Back == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateButton_Start			= () => OpenTK.Input.GamePad.GetState(0).Buttons.Start == OpenTK.Input.ButtonState.Pressed ? 1.0f : 0.0f;

	/// <summary>
	/// 依据Xbox 360有线手柄的
	/// http://www.ogre3d.org/docs/api/1.9/_o_i_s_joy_stick_8h_source.html
	/// </summary>
	public InputBindings()
	{
		// Controls
		bindings = new List<InputBinding>()
		{
			// General
new InputBinding(FixedControl.None,                         StringTable.Get(7200),						null,		cNotACharacter, true),

new InputBinding(FixedControl.MouseButton1,                 StringTable.Get(7215), MouseButton.Left),
new InputBinding(FixedControl.MouseButton2,                 StringTable.Get(7190), MouseButton.Right),
new InputBinding(FixedControl.MouseButton3,                 StringTable.Get(7197), MouseButton.Middle),

			// Function keys
new InputBinding(FixedControl.Reserved_Escape,               StringTable.Get(7172),						Key.Escape,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F1,                   StringTable.Get(7171),						Key.F1,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F2,                   StringTable.Get(7182),						Key.F2,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F3,                   StringTable.Get(7177),						Key.F3,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F4,                   StringTable.Get(7284),						Key.F4,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F5,                   StringTable.Get(7287),						Key.F5,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F6,                   StringTable.Get(7282),						Key.F6,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F7,                   StringTable.Get(7293),						Key.F7,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F8,                   StringTable.Get(7288),						Key.F8,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F9,                   StringTable.Get(7291),						Key.F9,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F10,                  StringTable.Get(7270),						Key.F10,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F11,                  StringTable.Get(7266),						Key.F11,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F12,                  StringTable.Get(7278),						Key.F12,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_PrintScreen,          StringTable.Get(7274),						Key.PrintScreen,	cNotACharacter, true),
new InputBinding(FixedControl.Reserved_ScrollLock,           StringTable.Get(7263),						Key.ScrollLock,		cNotACharacter, true),
new InputBinding(FixedControl.Reserved_Pause,                StringTable.Get(5782),						Key.Pause,			cNotACharacter, true),

			// Key_
new InputBinding(FixedControl.Key_Grave,                    StringTable.Get(7235),						Key.Grave,			cNotACharacter, false),

new InputBinding(FixedControl.Key_1,                        StringTable.Get(31045),					Key.Number1,		'1',			false),
new InputBinding(FixedControl.Key_2,                        StringTable.Get(7245),						Key.Number2,		'2',			false),
new InputBinding(FixedControl.Key_3,                        StringTable.Get(7247),						Key.Number3,		'3',			false),
new InputBinding(FixedControl.Key_4,                        StringTable.Get(7241),						Key.Number4,		'4',			false),
new InputBinding(FixedControl.Key_5,                        StringTable.Get(7243),						Key.Number5,		'5',			false),
new InputBinding(FixedControl.Key_6,                        StringTable.Get(7349),						Key.Number6,		'6',			false),
new InputBinding(FixedControl.Key_7,                        StringTable.Get(7351),						Key.Number7,		'7',			false),
new InputBinding(FixedControl.Key_8,                        StringTable.Get(7345),						Key.Number8,		'8',			false),
new InputBinding(FixedControl.Key_9,                        StringTable.Get(7347),						Key.Number9,		'9',			false),
new InputBinding(FixedControl.Key_0,                        StringTable.Get(29501),					Key.Number0,		'0',			false),
new InputBinding(FixedControl.Key_Minus,                    StringTable.Get(20619),					Key.Minus,			'-',			false),
new InputBinding(FixedControl.Key_Equals,                   StringTable.Get(32021),					Key.Plus,			'=',			false),
new InputBinding(FixedControl.Key_Backspace,                StringTable.Get(7357),						Key.BackSpace,		cNotACharacter, false),
new InputBinding(FixedControl.Key_Tab,                      StringTable.Get(7335),						Key.Tab,			cNotACharacter, false),
new InputBinding(FixedControl.Key_CapsLock,                 StringTable.Get(7331),						Key.CapsLock,		cNotACharacter, false),
new InputBinding(FixedControl.Key_LeftShift,                StringTable.Get(7336),						Key.ShiftLeft,		cNotACharacter, false),
new InputBinding(FixedControl.Key_Backslash,                StringTable.Get(7312),						Key.BackSlash,		'\\',			false),
new InputBinding(FixedControl.Key_Backslash2,               StringTable.Get(7326),						Key.NonUSBackSlash,	'\\',			false),
new InputBinding(FixedControl.Key_LeftCtrl,                 StringTable.Get(7320),						Key.ControlLeft,	cNotACharacter, false),
new InputBinding(FixedControl.Key_LeftAlt,                  StringTable.Get(7303),						Key.AltLeft,		cNotACharacter, false),
new InputBinding(FixedControl.Key_A,                        StringTable.Get(20725),					Key.A,				'A',			false),
new InputBinding(FixedControl.Key_B,                        StringTable.Get(7309),						Key.B,				'B',			false),
new InputBinding(FixedControl.Key_C,                        StringTable.Get(7311),						Key.C,				'C',			false),
new InputBinding(FixedControl.Key_D,                        StringTable.Get(7305),						Key.D,				'D',			false),
new InputBinding(FixedControl.Key_E,                        StringTable.Get(7307),						Key.E,				'E',			false),
new InputBinding(FixedControl.Key_F,                        StringTable.Get(7413),						Key.F,				'F',			false),
new InputBinding(FixedControl.Key_G,                        StringTable.Get(7415),						Key.G,				'G',			false),
new InputBinding(FixedControl.Key_H,                        StringTable.Get(7409),						Key.H,				'H',			false),
new InputBinding(FixedControl.Key_I,                        StringTable.Get(7411),						Key.I,				'I',			false),
new InputBinding(FixedControl.Key_J,                        StringTable.Get(7421),						Key.J,				'J',			false),
new InputBinding(FixedControl.Key_K,                        StringTable.Get(7423),						Key.K,				'K',			false),
new InputBinding(FixedControl.Key_L,                        StringTable.Get(7417),						Key.L,				'L',			false),
new InputBinding(FixedControl.Key_M,                        StringTable.Get(7419),						Key.M,				'M',			false),
new InputBinding(FixedControl.Key_N,                        StringTable.Get(7397),						Key.N,				'N',			false),
new InputBinding(FixedControl.Key_O,                        StringTable.Get(7399),						Key.O,				'O',			false),
new InputBinding(FixedControl.Key_P,                        StringTable.Get(7393),						Key.P,				'P',			false),
new InputBinding(FixedControl.Key_Q,                        StringTable.Get(7395),						Key.Q,				'Q',			false),
new InputBinding(FixedControl.Key_R,                        StringTable.Get(19828),					Key.R,				'R',			false),
new InputBinding(FixedControl.Key_S,                        StringTable.Get(7405),						Key.S,				'S',			false),
new InputBinding(FixedControl.Key_T,                        StringTable.Get(7407),						Key.T,				'T',			false),
new InputBinding(FixedControl.Key_U,                        StringTable.Get(7401),						Key.U,				'U',			false),
new InputBinding(FixedControl.Key_V,                        StringTable.Get(7403),						Key.V,				'V',			false),
new InputBinding(FixedControl.Key_W,                        StringTable.Get(7381),						Key.W,				'W',			false),
new InputBinding(FixedControl.Key_X,                        StringTable.Get(30639),					Key.X,				'X',			false),
new InputBinding(FixedControl.Key_Y,                        StringTable.Get(7383),						Key.Y,				'Y',			false),
new InputBinding(FixedControl.Key_Z,                        StringTable.Get(7377),						Key.Z,				'Z',			false),
new InputBinding(FixedControl.Key_LeftSquareBracket,        StringTable.Get(32040),					Key.BracketLeft,	'[',			false),
new InputBinding(FixedControl.Key_RightSquareBracket,       StringTable.Get(7379),						Key.BracketRight,	']',			false),
new InputBinding(FixedControl.Key_SemiColin,                StringTable.Get(7389),						Key.Semicolon,		';',			false),
new InputBinding(FixedControl.Key_Apostrophe,               StringTable.Get(31578),					Key.Quote,			'\'',			false),
new InputBinding(FixedControl.Key_Return,                   StringTable.Get(7391),						Key.Enter,			cNotACharacter, false),
new InputBinding(FixedControl.Key_Comma,                    StringTable.Get(19842),					Key.Comma,			',',			false),
new InputBinding(FixedControl.Key_FullStop,                 StringTable.Get(32228),					Key.Period,			'.',			false),
new InputBinding(FixedControl.Key_Slash,                    StringTable.Get(18863),					Key.Slash,			'/',			false),
new InputBinding(FixedControl.Key_RightShift,               StringTable.Get(7366),						Key.ShiftRight,		cNotACharacter, false),
new InputBinding(FixedControl.Key_RightAlt,                 StringTable.Get(7374),						Key.AltRight,		cNotACharacter, false),
new InputBinding(FixedControl.Key_RightCtrl,                StringTable.Get(7476),						Key.ControlRight,	cNotACharacter, false),
new InputBinding(FixedControl.Key_Space,                    StringTable.Get(7475),						Key.Space,			' ',			false),
new InputBinding(FixedControl.Key_Insert,                   StringTable.Get(7481),						Key.Insert,			cNotACharacter, false),
new InputBinding(FixedControl.Key_Delete,                   StringTable.Get(21050),					Key.Delete,			cNotACharacter, false),
new InputBinding(FixedControl.Key_Home,                     StringTable.Get(7456),						Key.Home,			cNotACharacter, false),
new InputBinding(FixedControl.Key_End,                      StringTable.Get(7469),						Key.End,			cNotACharacter, false),
new InputBinding(FixedControl.Key_PGUP,                     StringTable.Get(7465),						Key.PageUp,			cNotACharacter, false),
new InputBinding(FixedControl.Key_PGDN,                     StringTable.Get(7440),						Key.PageDown,		cNotACharacter, false),
new InputBinding(FixedControl.Key_LeftArrow,                StringTable.Get(7455),						Key.Left,			cNotACharacter, false),
new InputBinding(FixedControl.Key_RightArrow,               StringTable.Get(7428),						Key.Right,			cNotACharacter, false),
new InputBinding(FixedControl.Key_UpArrow,                  StringTable.Get(7426),						Key.Up,				cNotACharacter, false),
new InputBinding(FixedControl.Key_DownArrow,                StringTable.Get(7437),						Key.Down,			cNotACharacter, false),
new InputBinding(FixedControl.Key_NumLock,                  StringTable.Get(7434),						Key.NumLock,		cNotACharacter, false),

new InputBinding(FixedControl.Key_Num_Slash,                StringTable.Get(7538),						Key.KeypadDivide,	'/',			false),
new InputBinding(FixedControl.Key_Num_Asterisk,             StringTable.Get(7544),						Key.KeypadMultiply,	'*',			false),
new InputBinding(FixedControl.Key_Num_Minus,                StringTable.Get(7526),						Key.KeypadMinus,	'-',			false),
new InputBinding(FixedControl.Key_Num_Plus,                 StringTable.Get(7532),						Key.KeypadPlus,		'+',			false),
new InputBinding(FixedControl.Key_Num_Enter,                StringTable.Get(7530),						Key.KeypadEnter,	cNotACharacter, false),

new InputBinding(FixedControl.Key_Num_Point,                StringTable.Get(7506),						Key.KeypadDecimal,	'.',			false),
new InputBinding(FixedControl.Key_Num_0,                    StringTable.Get(7512),						Key.Keypad0,		'0',			false),
new InputBinding(FixedControl.Key_Num_1,                    StringTable.Get(7494),						Key.Keypad1,		'1',			false),
new InputBinding(FixedControl.Key_Num_2,                    StringTable.Get(7500),						Key.Keypad2,		'2',			false),
new InputBinding(FixedControl.Key_Num_3,                    StringTable.Get(7498),						Key.Keypad3,		'3',			false),
new InputBinding(FixedControl.Key_Num_4,                    StringTable.Get(7600),						Key.Keypad4,		'4',			false),
new InputBinding(FixedControl.Key_Num_5,                    StringTable.Get(7614),						Key.Keypad5,		'5',			false),
new InputBinding(FixedControl.Key_Num_6,                    StringTable.Get(7588),						Key.Keypad6,		'6',			false),
new InputBinding(FixedControl.Key_Num_7,                    StringTable.Get(7586),						Key.Keypad7,		'7',			false),
new InputBinding(FixedControl.Key_Num_8,                    StringTable.Get(7592),						Key.Keypad8,		'8',			false),
new InputBinding(FixedControl.Key_Num_9,                    StringTable.Get(7574),						Key.Keypad9,		'9',			false),

			// Gamepad
new InputBinding(FixedControl.Joystick1_DPad_Up,					StringTable.Get(7580),						sfmGetValueDelegateKey_DPadUp,			false),
new InputBinding(FixedControl.Joystick1_DPad_Down,					StringTable.Get(7556),						sfmGetValueDelegateKey_DPadDown,		false),
new InputBinding(FixedControl.Joystick1_DPad_Left,					StringTable.Get(7566),						sfmGetValueDelegateKey_DPadLeft,		false),
new InputBinding(FixedControl.Joystick1_DPad_Right,				StringTable.Get(7664),						sfmGetValueDelegateKey_DPadRight,		false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftX_Left,			StringTable.Get(7675),						sfmGetValueDelegateKey_LeftStickXMinus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftX_Right,			StringTable.Get(7663),						sfmGetValueDelegateKey_LeftStickXPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftY_Up,			StringTable.Get(7644),						sfmGetValueDelegateKey_LeftStickYPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftY_Down,			StringTable.Get(7622),						sfmGetValueDelegateKey_LeftStickYMinus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightX_Left,			StringTable.Get(7626),						sfmGetValueDelegateKey_RightStickXMinus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightX_Right,			StringTable.Get(7742),						sfmGetValueDelegateKey_RightStickXPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightY_Up,			StringTable.Get(7715),						sfmGetValueDelegateKey_RightStickYPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightY_Down,			StringTable.Get(7701),						sfmGetValueDelegateKey_RightStickYMinus,	false),
new InputBinding(FixedControl.Joystick1_TriggerLeft,				StringTable.Get(7705),						sfmGetValueDelegateKey_LeftTrigger,		false),
new InputBinding(FixedControl.Joystick1_TriggerRight,				StringTable.Get(7682),						sfmGetValueDelegateKey_RightTrigger,	false),
new InputBinding(FixedControl.Joystick1_A,						StringTable.Get(7691),						sfmGetValueDelegateButton_A,			false),
new InputBinding(FixedControl.Joystick1_B,						StringTable.Get(7804),						sfmGetValueDelegateButton_B,			false),
new InputBinding(FixedControl.Joystick1_X,						StringTable.Get(7781),						sfmGetValueDelegateButton_X,			false),
new InputBinding(FixedControl.Joystick1_Y,						StringTable.Get(7790),						sfmGetValueDelegateButton_Y,			false),
new InputBinding(FixedControl.Joystick1_ShoulderLeft,			StringTable.Get(7767),						sfmGetValueDelegateButton_LeftShoulder,	false),
new InputBinding(FixedControl.Joystick1_ShoulderRight,			StringTable.Get(7770),						sfmGetValueDelegateButton_RightShoulder,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeft,				StringTable.Get(7757),						sfmGetValueDelegateButton_LeftStick,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRight,			StringTable.Get(7860),						sfmGetValueDelegateButton_RightStick,	false),
new InputBinding(FixedControl.Reserved_Joystick1_Back,					StringTable.Get(20875),					sfmGetValueDelegateButton_Back,			true),
new InputBinding(FixedControl.Joystick1_Start,					StringTable.Get(7859),						sfmGetValueDelegateButton_Start,		false),
		};

		// 检查枚举是否与向量索引一致
		for (int index = 0 ; index < bindings.Count ; ++index)
		{
			// Position in the list must equal the enum value, because GetKey, GetName and the
			// other accessors jump straight to bindings[(int)control]. If an entry were inserted
			// out of order, say a control whose value is 6 placed at index 5, this check throws
			// during construction instead of letting later lookups silently return the wrong row.
			InputBinding binding = bindings[index];
			// The exception text comes from StringTable, so the failure is reported with a message
			// from the table rather than the control involved; the loop stops at the first
			// mismatch.
			if (index != (int)binding.Control)
				throw new ApplicationException(StringTable.Get(7865));
		}
	}

	/// <summary>
	/// Reports how many controls the table holds, which is also the exclusive upper bound that
	/// IsControlValid uses for (int)control.
	/// </summary>
	public uint Count
	{ 
		get
		{
			// The list count is never negative, so the cast to uint does not wrap.
			return (uint)bindings.Count;
		}
	}

	/// <summary>
	/// Returns the keyboard key for a control by direct index, or null when the control is outside
	/// the table's range.
	/// </summary>
	public Key? GetKey(FixedControl control)
	{
		// Which key an entry holds depends on how InputBinding stores the argument it was built
		// with; the value is passed through unchanged here, so mouse and gamepad rows give back
		// whatever their binding holds.
		if (IsControlValid(control))
			return bindings[(int)control].Key;
		return null;
	}

	/// <summary>
	/// Returns the mouse button bound to a control, or null for an out-of-range control, using the
	/// same index-then-guard pattern as GetKey.
	/// </summary>
	public MouseButton? GetMouseButton(FixedControl control)
	{
		if (IsControlValid(control))
			return bindings[(int)control].MouseButton;
		return null;
	}

	/// <summary>
	/// Returns the character the control types, which lets text entry translate a control into a
	/// char. Several controls share a character: Key_1 and Key_Num_1 both give '1', and both
	/// backslash keys give '\\', so the result cannot be mapped back to a single control.
	/// </summary>
	public char GetChar(FixedControl control)
	{
		if (IsControlValid(control))
			return bindings[(int)control].Character;
		// Out-of-range controls return the same sentinel as keys that type nothing, so callers
		// cannot tell these two cases apart from the result alone.
		return cNotACharacter;
	}

	/// <summary>
	/// Reports the reserved flag from the table. In the constructor it is set for None, Escape, the
	/// function keys through Pause, and the gamepad Back button, and cleared for every other entry.
	/// </summary>
	public bool IsReserved(FixedControl control)
	{
		// The && short-circuits, so an out-of-range control returns false without indexing the
		// list and cannot throw.
		return (IsControlValid(control) && bindings[(int)control].IsReserved);
	}

	/// <summary>
	/// Returns the display name fetched from StringTable when the table was built, so names reflect
	/// the string table as it was at construction time.
	/// </summary>
	public string GetName(FixedControl control)
	{
		if (IsControlValid(control))
			return bindings[(int)control].Name;
		// An out-of-range control gets a fixed fallback string from StringTable instead of null,
		// so callers can always display the result.
		return StringTable.Get(7915);
	}

	/// <summary>
	/// Reverse lookup from a key to its control by a linear scan in table order. If more than one
	/// entry matches, the one with the lowest enum value wins.
	/// </summary>
	public FixedControl FindControlByKey(Key key)
	{
		foreach (InputBinding binding in bindings)
		{
			// The comparison runs against every entry, including mouse and gamepad rows, so the
			// outcome for those rows depends on what their Key property holds.
			if (binding.Key == key)
				return binding.Control;
		}
		// With no match the result is FixedControl.None, which is also a real entry at index 0, so
		// callers should treat None as meaning not found.
		return FixedControl.None;
	}

	/// <summary>
	/// Reverse lookup from a mouse button to its control, working the same way as FindControlByKey:
	/// a linear scan where the first entry in table order wins.
	/// </summary>
	public FixedControl FindControlByMouseButton(MouseButton button)
	{
		foreach (InputBinding binding in bindings)
		{
			// Every entry is compared, not only the mouse rows near the start of the list, so a
			// later entry holding the same button would never be reached once an earlier one
			// matches.
			if (binding.MouseButton == button)
				return binding.Control;
		}
		// Falls back to None when nothing matches, like FindControlByKey.
		return FixedControl.None;
	}

	/// <summary>
	/// Hands out the delegate stored for a control so the caller can poll it each frame. For
	/// gamepad rows this is one of the static readers above, which read pad 0 whenever they are
	/// invoked.
	/// </summary>
	public InputBinding.ValueSource GetValueReader(FixedControl control)
	{
		// Which delegate, if any, keyboard and mouse rows hold is decided by InputBinding; this
		// method returns the stored value as it is.
		if (IsControlValid(control))
			return bindings[(int)control].ValueReader;
		// Out-of-range controls give null, so callers must check the result before invoking it.
		return null;
	}

	/// <summary>
	/// Guards every indexed accessor. A FixedControl can hold any integer through a cast, so both
	/// ends of the range are checked before the value is used as a list index.
	/// </summary>
	private bool IsControlValid(FixedControl control)
	{
		// Negative values are rejected first; used as a list index they would throw
		// ArgumentOutOfRangeException.
		if ((int)control < 0)
			return false;
		// Values equal to or above the list count are rejected. For example, casting Count itself
		// to FixedControl returns false here rather than indexing one past the last entry.
		if ((int)control >= bindings.Count)
			return false;
		// Once both bounds pass, the control is a usable index, and the constructor check ensures
		// the entry at that index belongs to that control.
		return true;
	}
}
