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
	const char cNotACharacter = (char)0;

	private List<InputBinding> fmaFixedControlDescriptions;

	// 依据Xbox 360有线手柄
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadUp			= () => OpenTK.Input.GamePad.GetState(0).DPad.IsUp    ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadDown			= () => OpenTK.Input.GamePad.GetState(0).DPad.IsDown ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadLeft			= () => OpenTK.Input.GamePad.GetState(0).DPad.IsLeft ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateKey_DPadRight		= () => OpenTK.Input.GamePad.GetState(0).DPad.IsRight ? 1.0f : 0.0f;
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickXMinus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.X; return _fX < 0.0f ? -_fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickXPlus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.X; return _fX > 0.0f ? _fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickYPlus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.Y; return _fY > 0.0f ? _fY : 0.0f ; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftStickYMinus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Left.Y; return _fY < 0.0f ? -_fY : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickXMinus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.X; return _fX < 0.0f ? -_fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickXPlus	= () => { float _fX = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.X; return _fX > 0.0f ? _fX : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickYPlus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.Y; return _fY > 0.0f ? _fY : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightStickYMinus	= () => { float _fY = OpenTK.Input.GamePad.GetState(0).ThumbSticks.Right.Y; return _fY < 0.0f ? -_fY : 0.0f; };
	static InputBinding.ValueSource sfmGetValueDelegateKey_LeftTrigger		= () => OpenTK.Input.GamePad.GetState(0).Triggers.Left;
	static InputBinding.ValueSource sfmGetValueDelegateKey_RightTrigger		= () => OpenTK.Input.GamePad.GetState(0).Triggers.Right;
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
		fmaFixedControlDescriptions = new List<InputBinding>()
		{
			// General
new InputBinding(FixedControl.None,                         StringTable.ConvertFromOtherUnicodeCodePage(7200),						null,		cNotACharacter, true),

new InputBinding(FixedControl.MouseButton1,                 StringTable.ConvertFromOtherUnicodeCodePage(7215), MouseButton.Left),
new InputBinding(FixedControl.MouseButton2,                 StringTable.ConvertFromOtherUnicodeCodePage(7190), MouseButton.Right),
new InputBinding(FixedControl.MouseButton3,                 StringTable.ConvertFromOtherUnicodeCodePage(7197), MouseButton.Middle),

			// Function keys
new InputBinding(FixedControl.Reserved_Escape,               StringTable.ConvertFromOtherUnicodeCodePage(7172),						Key.Escape,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F1,                   StringTable.ConvertFromOtherUnicodeCodePage(7171),						Key.F1,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F2,                   StringTable.ConvertFromOtherUnicodeCodePage(7182),						Key.F2,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F3,                   StringTable.ConvertFromOtherUnicodeCodePage(7177),						Key.F3,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F4,                   StringTable.ConvertFromOtherUnicodeCodePage(7284),						Key.F4,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F5,                   StringTable.ConvertFromOtherUnicodeCodePage(7287),						Key.F5,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F6,                   StringTable.ConvertFromOtherUnicodeCodePage(7282),						Key.F6,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F7,                   StringTable.ConvertFromOtherUnicodeCodePage(7293),						Key.F7,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F8,                   StringTable.ConvertFromOtherUnicodeCodePage(7288),						Key.F8,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F9,                   StringTable.ConvertFromOtherUnicodeCodePage(7291),						Key.F9,				cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F10,                  StringTable.ConvertFromOtherUnicodeCodePage(7270),						Key.F10,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F11,                  StringTable.ConvertFromOtherUnicodeCodePage(7266),						Key.F11,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_F12,                  StringTable.ConvertFromOtherUnicodeCodePage(7278),						Key.F12,			cNotACharacter, true),
new InputBinding(FixedControl.Reserved_PrintScreen,          StringTable.ConvertFromOtherUnicodeCodePage(7274),						Key.PrintScreen,	cNotACharacter, true),
new InputBinding(FixedControl.Reserved_ScrollLock,           StringTable.ConvertFromOtherUnicodeCodePage(7263),						Key.ScrollLock,		cNotACharacter, true),
new InputBinding(FixedControl.Reserved_Pause,                StringTable.ConvertFromOtherUnicodeCodePage(5782),						Key.Pause,			cNotACharacter, true),

			// Key_
new InputBinding(FixedControl.Key_Grave,                    StringTable.ConvertFromOtherUnicodeCodePage(7235),						Key.Grave,			cNotACharacter, false),

new InputBinding(FixedControl.Key_1,                        StringTable.ConvertFromOtherUnicodeCodePage(31045),					Key.Number1,		'1',			false),
new InputBinding(FixedControl.Key_2,                        StringTable.ConvertFromOtherUnicodeCodePage(7245),						Key.Number2,		'2',			false),
new InputBinding(FixedControl.Key_3,                        StringTable.ConvertFromOtherUnicodeCodePage(7247),						Key.Number3,		'3',			false),
new InputBinding(FixedControl.Key_4,                        StringTable.ConvertFromOtherUnicodeCodePage(7241),						Key.Number4,		'4',			false),
new InputBinding(FixedControl.Key_5,                        StringTable.ConvertFromOtherUnicodeCodePage(7243),						Key.Number5,		'5',			false),
new InputBinding(FixedControl.Key_6,                        StringTable.ConvertFromOtherUnicodeCodePage(7349),						Key.Number6,		'6',			false),
new InputBinding(FixedControl.Key_7,                        StringTable.ConvertFromOtherUnicodeCodePage(7351),						Key.Number7,		'7',			false),
new InputBinding(FixedControl.Key_8,                        StringTable.ConvertFromOtherUnicodeCodePage(7345),						Key.Number8,		'8',			false),
new InputBinding(FixedControl.Key_9,                        StringTable.ConvertFromOtherUnicodeCodePage(7347),						Key.Number9,		'9',			false),
new InputBinding(FixedControl.Key_0,                        StringTable.ConvertFromOtherUnicodeCodePage(29501),					Key.Number0,		'0',			false),
new InputBinding(FixedControl.Key_Minus,                    StringTable.ConvertFromOtherUnicodeCodePage(20619),					Key.Minus,			'-',			false),
new InputBinding(FixedControl.Key_Equals,                   StringTable.ConvertFromOtherUnicodeCodePage(32021),					Key.Plus,			'=',			false),
new InputBinding(FixedControl.Key_Backspace,                StringTable.ConvertFromOtherUnicodeCodePage(7357),						Key.BackSpace,		cNotACharacter, false),
new InputBinding(FixedControl.Key_Tab,                      StringTable.ConvertFromOtherUnicodeCodePage(7335),						Key.Tab,			cNotACharacter, false),
new InputBinding(FixedControl.Key_CapsLock,                 StringTable.ConvertFromOtherUnicodeCodePage(7331),						Key.CapsLock,		cNotACharacter, false),
new InputBinding(FixedControl.Key_LeftShift,                StringTable.ConvertFromOtherUnicodeCodePage(7336),						Key.ShiftLeft,		cNotACharacter, false),
new InputBinding(FixedControl.Key_Backslash,                StringTable.ConvertFromOtherUnicodeCodePage(7312),						Key.BackSlash,		'\\',			false),
new InputBinding(FixedControl.Key_Backslash2,               StringTable.ConvertFromOtherUnicodeCodePage(7326),						Key.NonUSBackSlash,	'\\',			false),
new InputBinding(FixedControl.Key_LeftCtrl,                 StringTable.ConvertFromOtherUnicodeCodePage(7320),						Key.ControlLeft,	cNotACharacter, false),
new InputBinding(FixedControl.Key_LeftAlt,                  StringTable.ConvertFromOtherUnicodeCodePage(7303),						Key.AltLeft,		cNotACharacter, false),
new InputBinding(FixedControl.Key_A,                        StringTable.ConvertFromOtherUnicodeCodePage(20725),					Key.A,				'A',			false),
new InputBinding(FixedControl.Key_B,                        StringTable.ConvertFromOtherUnicodeCodePage(7309),						Key.B,				'B',			false),
new InputBinding(FixedControl.Key_C,                        StringTable.ConvertFromOtherUnicodeCodePage(7311),						Key.C,				'C',			false),
new InputBinding(FixedControl.Key_D,                        StringTable.ConvertFromOtherUnicodeCodePage(7305),						Key.D,				'D',			false),
new InputBinding(FixedControl.Key_E,                        StringTable.ConvertFromOtherUnicodeCodePage(7307),						Key.E,				'E',			false),
new InputBinding(FixedControl.Key_F,                        StringTable.ConvertFromOtherUnicodeCodePage(7413),						Key.F,				'F',			false),
new InputBinding(FixedControl.Key_G,                        StringTable.ConvertFromOtherUnicodeCodePage(7415),						Key.G,				'G',			false),
new InputBinding(FixedControl.Key_H,                        StringTable.ConvertFromOtherUnicodeCodePage(7409),						Key.H,				'H',			false),
new InputBinding(FixedControl.Key_I,                        StringTable.ConvertFromOtherUnicodeCodePage(7411),						Key.I,				'I',			false),
new InputBinding(FixedControl.Key_J,                        StringTable.ConvertFromOtherUnicodeCodePage(7421),						Key.J,				'J',			false),
new InputBinding(FixedControl.Key_K,                        StringTable.ConvertFromOtherUnicodeCodePage(7423),						Key.K,				'K',			false),
new InputBinding(FixedControl.Key_L,                        StringTable.ConvertFromOtherUnicodeCodePage(7417),						Key.L,				'L',			false),
new InputBinding(FixedControl.Key_M,                        StringTable.ConvertFromOtherUnicodeCodePage(7419),						Key.M,				'M',			false),
new InputBinding(FixedControl.Key_N,                        StringTable.ConvertFromOtherUnicodeCodePage(7397),						Key.N,				'N',			false),
new InputBinding(FixedControl.Key_O,                        StringTable.ConvertFromOtherUnicodeCodePage(7399),						Key.O,				'O',			false),
new InputBinding(FixedControl.Key_P,                        StringTable.ConvertFromOtherUnicodeCodePage(7393),						Key.P,				'P',			false),
new InputBinding(FixedControl.Key_Q,                        StringTable.ConvertFromOtherUnicodeCodePage(7395),						Key.Q,				'Q',			false),
new InputBinding(FixedControl.Key_R,                        StringTable.ConvertFromOtherUnicodeCodePage(19828),					Key.R,				'R',			false),
new InputBinding(FixedControl.Key_S,                        StringTable.ConvertFromOtherUnicodeCodePage(7405),						Key.S,				'S',			false),
new InputBinding(FixedControl.Key_T,                        StringTable.ConvertFromOtherUnicodeCodePage(7407),						Key.T,				'T',			false),
new InputBinding(FixedControl.Key_U,                        StringTable.ConvertFromOtherUnicodeCodePage(7401),						Key.U,				'U',			false),
new InputBinding(FixedControl.Key_V,                        StringTable.ConvertFromOtherUnicodeCodePage(7403),						Key.V,				'V',			false),
new InputBinding(FixedControl.Key_W,                        StringTable.ConvertFromOtherUnicodeCodePage(7381),						Key.W,				'W',			false),
new InputBinding(FixedControl.Key_X,                        StringTable.ConvertFromOtherUnicodeCodePage(30639),					Key.X,				'X',			false),
new InputBinding(FixedControl.Key_Y,                        StringTable.ConvertFromOtherUnicodeCodePage(7383),						Key.Y,				'Y',			false),
new InputBinding(FixedControl.Key_Z,                        StringTable.ConvertFromOtherUnicodeCodePage(7377),						Key.Z,				'Z',			false),
new InputBinding(FixedControl.Key_LeftSquareBracket,        StringTable.ConvertFromOtherUnicodeCodePage(32040),					Key.BracketLeft,	'[',			false),
new InputBinding(FixedControl.Key_RightSquareBracket,       StringTable.ConvertFromOtherUnicodeCodePage(7379),						Key.BracketRight,	']',			false),
new InputBinding(FixedControl.Key_SemiColin,                StringTable.ConvertFromOtherUnicodeCodePage(7389),						Key.Semicolon,		';',			false),
new InputBinding(FixedControl.Key_Apostrophe,               StringTable.ConvertFromOtherUnicodeCodePage(31578),					Key.Quote,			'\'',			false),
new InputBinding(FixedControl.Key_Return,                   StringTable.ConvertFromOtherUnicodeCodePage(7391),						Key.Enter,			cNotACharacter, false),
new InputBinding(FixedControl.Key_Comma,                    StringTable.ConvertFromOtherUnicodeCodePage(19842),					Key.Comma,			',',			false),
new InputBinding(FixedControl.Key_FullStop,                 StringTable.ConvertFromOtherUnicodeCodePage(32228),					Key.Period,			'.',			false),
new InputBinding(FixedControl.Key_Slash,                    StringTable.ConvertFromOtherUnicodeCodePage(18863),					Key.Slash,			'/',			false),
new InputBinding(FixedControl.Key_RightShift,               StringTable.ConvertFromOtherUnicodeCodePage(7366),						Key.ShiftRight,		cNotACharacter, false),
new InputBinding(FixedControl.Key_RightAlt,                 StringTable.ConvertFromOtherUnicodeCodePage(7374),						Key.AltRight,		cNotACharacter, false),
new InputBinding(FixedControl.Key_RightCtrl,                StringTable.ConvertFromOtherUnicodeCodePage(7476),						Key.ControlRight,	cNotACharacter, false),
new InputBinding(FixedControl.Key_Space,                    StringTable.ConvertFromOtherUnicodeCodePage(7475),						Key.Space,			' ',			false),
new InputBinding(FixedControl.Key_Insert,                   StringTable.ConvertFromOtherUnicodeCodePage(7481),						Key.Insert,			cNotACharacter, false),
new InputBinding(FixedControl.Key_Delete,                   StringTable.ConvertFromOtherUnicodeCodePage(21050),					Key.Delete,			cNotACharacter, false),
new InputBinding(FixedControl.Key_Home,                     StringTable.ConvertFromOtherUnicodeCodePage(7456),						Key.Home,			cNotACharacter, false),
new InputBinding(FixedControl.Key_End,                      StringTable.ConvertFromOtherUnicodeCodePage(7469),						Key.End,			cNotACharacter, false),
new InputBinding(FixedControl.Key_PGUP,                     StringTable.ConvertFromOtherUnicodeCodePage(7465),						Key.PageUp,			cNotACharacter, false),
new InputBinding(FixedControl.Key_PGDN,                     StringTable.ConvertFromOtherUnicodeCodePage(7440),						Key.PageDown,		cNotACharacter, false),
new InputBinding(FixedControl.Key_LeftArrow,                StringTable.ConvertFromOtherUnicodeCodePage(7455),						Key.Left,			cNotACharacter, false),
new InputBinding(FixedControl.Key_RightArrow,               StringTable.ConvertFromOtherUnicodeCodePage(7428),						Key.Right,			cNotACharacter, false),
new InputBinding(FixedControl.Key_UpArrow,                  StringTable.ConvertFromOtherUnicodeCodePage(7426),						Key.Up,				cNotACharacter, false),
new InputBinding(FixedControl.Key_DownArrow,                StringTable.ConvertFromOtherUnicodeCodePage(7437),						Key.Down,			cNotACharacter, false),
new InputBinding(FixedControl.Key_NumLock,                  StringTable.ConvertFromOtherUnicodeCodePage(7434),						Key.NumLock,		cNotACharacter, false),

new InputBinding(FixedControl.Key_Num_Slash,                StringTable.ConvertFromOtherUnicodeCodePage(7538),						Key.KeypadDivide,	'/',			false),
new InputBinding(FixedControl.Key_Num_Asterisk,             StringTable.ConvertFromOtherUnicodeCodePage(7544),						Key.KeypadMultiply,	'*',			false),
new InputBinding(FixedControl.Key_Num_Minus,                StringTable.ConvertFromOtherUnicodeCodePage(7526),						Key.KeypadMinus,	'-',			false),
new InputBinding(FixedControl.Key_Num_Plus,                 StringTable.ConvertFromOtherUnicodeCodePage(7532),						Key.KeypadPlus,		'+',			false),
new InputBinding(FixedControl.Key_Num_Enter,                StringTable.ConvertFromOtherUnicodeCodePage(7530),						Key.KeypadEnter,	cNotACharacter, false),

new InputBinding(FixedControl.Key_Num_Point,                StringTable.ConvertFromOtherUnicodeCodePage(7506),						Key.KeypadDecimal,	'.',			false),
new InputBinding(FixedControl.Key_Num_0,                    StringTable.ConvertFromOtherUnicodeCodePage(7512),						Key.Keypad0,		'0',			false),
new InputBinding(FixedControl.Key_Num_1,                    StringTable.ConvertFromOtherUnicodeCodePage(7494),						Key.Keypad1,		'1',			false),
new InputBinding(FixedControl.Key_Num_2,                    StringTable.ConvertFromOtherUnicodeCodePage(7500),						Key.Keypad2,		'2',			false),
new InputBinding(FixedControl.Key_Num_3,                    StringTable.ConvertFromOtherUnicodeCodePage(7498),						Key.Keypad3,		'3',			false),
new InputBinding(FixedControl.Key_Num_4,                    StringTable.ConvertFromOtherUnicodeCodePage(7600),						Key.Keypad4,		'4',			false),
new InputBinding(FixedControl.Key_Num_5,                    StringTable.ConvertFromOtherUnicodeCodePage(7614),						Key.Keypad5,		'5',			false),
new InputBinding(FixedControl.Key_Num_6,                    StringTable.ConvertFromOtherUnicodeCodePage(7588),						Key.Keypad6,		'6',			false),
new InputBinding(FixedControl.Key_Num_7,                    StringTable.ConvertFromOtherUnicodeCodePage(7586),						Key.Keypad7,		'7',			false),
new InputBinding(FixedControl.Key_Num_8,                    StringTable.ConvertFromOtherUnicodeCodePage(7592),						Key.Keypad8,		'8',			false),
new InputBinding(FixedControl.Key_Num_9,                    StringTable.ConvertFromOtherUnicodeCodePage(7574),						Key.Keypad9,		'9',			false),

			// Gamepad
new InputBinding(FixedControl.Joystick1_DPad_Up,					StringTable.ConvertFromOtherUnicodeCodePage(7580),						sfmGetValueDelegateKey_DPadUp,			false),
new InputBinding(FixedControl.Joystick1_DPad_Down,					StringTable.ConvertFromOtherUnicodeCodePage(7556),						sfmGetValueDelegateKey_DPadDown,		false),
new InputBinding(FixedControl.Joystick1_DPad_Left,					StringTable.ConvertFromOtherUnicodeCodePage(7566),						sfmGetValueDelegateKey_DPadLeft,		false),
new InputBinding(FixedControl.Joystick1_DPad_Right,				StringTable.ConvertFromOtherUnicodeCodePage(7664),						sfmGetValueDelegateKey_DPadRight,		false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftX_Left,			StringTable.ConvertFromOtherUnicodeCodePage(7675),						sfmGetValueDelegateKey_LeftStickXMinus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftX_Right,			StringTable.ConvertFromOtherUnicodeCodePage(7663),						sfmGetValueDelegateKey_LeftStickXPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftY_Up,			StringTable.ConvertFromOtherUnicodeCodePage(7644),						sfmGetValueDelegateKey_LeftStickYPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeftY_Down,			StringTable.ConvertFromOtherUnicodeCodePage(7622),						sfmGetValueDelegateKey_LeftStickYMinus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightX_Left,			StringTable.ConvertFromOtherUnicodeCodePage(7626),						sfmGetValueDelegateKey_RightStickXMinus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightX_Right,			StringTable.ConvertFromOtherUnicodeCodePage(7742),						sfmGetValueDelegateKey_RightStickXPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightY_Up,			StringTable.ConvertFromOtherUnicodeCodePage(7715),						sfmGetValueDelegateKey_RightStickYPlus,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRightY_Down,			StringTable.ConvertFromOtherUnicodeCodePage(7701),						sfmGetValueDelegateKey_RightStickYMinus,	false),
new InputBinding(FixedControl.Joystick1_TriggerLeft,				StringTable.ConvertFromOtherUnicodeCodePage(7705),						sfmGetValueDelegateKey_LeftTrigger,		false),
new InputBinding(FixedControl.Joystick1_TriggerRight,				StringTable.ConvertFromOtherUnicodeCodePage(7682),						sfmGetValueDelegateKey_RightTrigger,	false),
new InputBinding(FixedControl.Joystick1_A,						StringTable.ConvertFromOtherUnicodeCodePage(7691),						sfmGetValueDelegateButton_A,			false),
new InputBinding(FixedControl.Joystick1_B,						StringTable.ConvertFromOtherUnicodeCodePage(7804),						sfmGetValueDelegateButton_B,			false),
new InputBinding(FixedControl.Joystick1_X,						StringTable.ConvertFromOtherUnicodeCodePage(7781),						sfmGetValueDelegateButton_X,			false),
new InputBinding(FixedControl.Joystick1_Y,						StringTable.ConvertFromOtherUnicodeCodePage(7790),						sfmGetValueDelegateButton_Y,			false),
new InputBinding(FixedControl.Joystick1_ShoulderLeft,			StringTable.ConvertFromOtherUnicodeCodePage(7767),						sfmGetValueDelegateButton_LeftShoulder,	false),
new InputBinding(FixedControl.Joystick1_ShoulderRight,			StringTable.ConvertFromOtherUnicodeCodePage(7770),						sfmGetValueDelegateButton_RightShoulder,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickLeft,				StringTable.ConvertFromOtherUnicodeCodePage(7757),						sfmGetValueDelegateButton_LeftStick,	false),
new InputBinding(FixedControl.Joystick1_ThumbStickRight,			StringTable.ConvertFromOtherUnicodeCodePage(7860),						sfmGetValueDelegateButton_RightStick,	false),
new InputBinding(FixedControl.Reserved_Joystick1_Back,					StringTable.ConvertFromOtherUnicodeCodePage(20875),					sfmGetValueDelegateButton_Back,			true),
new InputBinding(FixedControl.Joystick1_Start,					StringTable.ConvertFromOtherUnicodeCodePage(7859),						sfmGetValueDelegateButton_Start,		false),
		};

		// 检查枚举是否与向量索引一致
		for (int _i = 0 ; _i < fmaFixedControlDescriptions.Count ; ++_i)
		{
			InputBinding _pCDesc = fmaFixedControlDescriptions[_i];
			if (_i != (int)_pCDesc.Control)
				throw new ApplicationException(StringTable.ConvertFromOtherUnicodeCodePage(7865));
		}
	}

	public uint Count
	{ 
		get
		{
			return (uint)fmaFixedControlDescriptions.Count;
		}
	}

	public Key? GetKey(FixedControl pCFCType)
	{
		if (IsFixedControlTypeValid(pCFCType))
			return fmaFixedControlDescriptions[(int)pCFCType].Key;
		return null;
	}

	public MouseButton? GetMouseButton(FixedControl pCFCType)
	{
		if (IsFixedControlTypeValid(pCFCType))
			return fmaFixedControlDescriptions[(int)pCFCType].MouseButton;
		return null;
	}

	public char GetChar(FixedControl pCFCType)
	{
		if (IsFixedControlTypeValid(pCFCType))
			return fmaFixedControlDescriptions[(int)pCFCType].Character;
		return cNotACharacter;
	}

	public bool IsHeldDown(FixedControl pCFCType)
	{
		return (IsFixedControlTypeValid(pCFCType) && fmaFixedControlDescriptions[(int)pCFCType].Repeats);
	}

	public string GetName(FixedControl pCFCType)
	{
		if (IsFixedControlTypeValid(pCFCType))
			return fmaFixedControlDescriptions[(int)pCFCType].Name;
		return StringTable.ConvertFromOtherUnicodeCodePage(7915);
	}

	public FixedControl FindControlByKey(Key pCKey)
	{
		foreach (InputBinding _pCFCDesc in fmaFixedControlDescriptions)
		{
			if (_pCFCDesc.Key == pCKey)
				return _pCFCDesc.Control;
		}
		return FixedControl.None;
	}

	public FixedControl FindControlByMouseButton(MouseButton pCMouseButton)
	{
		foreach (InputBinding _pCFCDesc in fmaFixedControlDescriptions)
		{
			if (_pCFCDesc.MouseButton == pCMouseButton)
				return _pCFCDesc.Control;
		}
		return FixedControl.None;
	}

	public InputBinding.ValueSource GetValueReader(FixedControl pCFCType)
	{
		if (IsFixedControlTypeValid(pCFCType))
			return fmaFixedControlDescriptions[(int)pCFCType].Handler;
		return null;
	}

	private bool IsFixedControlTypeValid(FixedControl pCFCType)
	{
		if ((int)pCFCType < 0)
			return false;
		if ((int)pCFCType >= fmaFixedControlDescriptions.Count)
			return false;
		return true;
	}
}
