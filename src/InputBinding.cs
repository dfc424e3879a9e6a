using OpenTK.Input;
using SimpleEngineDotNet;

class InputBinding
{
    private FixedControl mControl;
    private string mName;
    private char mCharacter;
    private bool mRepeats;
    private InputBinding.ValueSource mValueReader;
    private Key? mKey = null;
    private MouseButton? mMouseButton = null;

    public InputBinding(FixedControl control, string name, Key? key, char character, bool repeats = false)
    {
        mControl = control;
        mName = name;
        mKey = key;
        mCharacter = character;
        mRepeats = repeats;
    }

    public InputBinding(FixedControl control, string name, MouseButton button)
    {
        mControl = control;
        mName = name;
        mMouseButton = button;
    }

    public InputBinding(FixedControl control, string name, InputBinding.ValueSource valueReader, bool repeats = false)
    {
        mControl = control;
        mName = name;
        mValueReader = valueReader;
        mRepeats = repeats;
    }

    public FixedControl Control { get { return mControl; } }

    public string Name { get { return mName; } }

    public Key? Key { get { return mKey; } }

    public char Character { get { return mCharacter; } }

    public bool Repeats { get { return mRepeats; } }

    public MouseButton? MouseButton { get { return mMouseButton; } }

    public InputBinding.ValueSource ValueReader { get { return mValueReader; } }

    public delegate float ValueSource();
}
