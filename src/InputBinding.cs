/*
 * Describes one input mapped to a control under a name. The input is a keyboard key with its
 * character, a mouse button, or a callback that returns a float value. Each constructor fills only
 * its own source and leaves the others null or default. Which of Key, MouseButton or ValueReader
 * is set therefore shows the kind of binding.
 */
using OpenTK.Input;
using SimpleEngineDotNet;

class InputBinding
{
    private FixedControl mControl;
    private string mName;
    private char mCharacter;
    private bool mReserved;
    private InputBinding.ValueSource mValueReader;
    private Key? mKey = null;
    private MouseButton? mMouseButton = null;

    public InputBinding(FixedControl control, string name, Key? key, char character, bool reserved = false)
    {
        mControl = control;
        mName = name;
        mKey = key;
        mCharacter = character;
        mReserved = reserved;
    }

    /// <summary>
    /// Mouse bindings are never reserved, and their character stays '\0'.
    /// </summary>
    public InputBinding(FixedControl control, string name, MouseButton button)
    {
        mControl = control;
        mName = name;
        mMouseButton = button;
    }

    public InputBinding(FixedControl control, string name, InputBinding.ValueSource valueReader, bool reserved = false)
    {
        mControl = control;
        mName = name;
        mValueReader = valueReader;
        mReserved = reserved;
    }

    public FixedControl Control { get { return mControl; } }

    public string Name { get { return mName; } }

    public Key? Key { get { return mKey; } }

    public char Character { get { return mCharacter; } }

    public bool IsReserved { get { return mReserved; } }

    public MouseButton? MouseButton { get { return mMouseButton; } }

    public InputBinding.ValueSource ValueReader { get { return mValueReader; } }

    /// <summary>
    /// Called to read the current value of a non-button input; the binding only stores the
    /// delegate.
    /// </summary>
    public delegate float ValueSource();
}
