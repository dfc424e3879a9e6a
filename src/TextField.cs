/*
 * Typed keys and SetContent both go through OnKeyPress, so text entered either way is filtered by
 * CharacterSet and cut off at MaxLength. Activating the field registers it as the focused field
 * and starts text input. Drawing takes two passes: a translucent box in the sprite batch, then the
 * centred text and a blinking caret in the overlay.
 */
using System.Linq;
using System.Text;

/// <summary>
/// A one-line text entry widget: takes typed characters of its CharacterSet up to MaxLength.
/// </summary>
internal class TextField : Widget
{
    private StringBuilder content = new StringBuilder();
    private string characterSet = StringTable.Get(20673);
    /// <summary>
    /// The default length limit is 10 characters.
    /// </summary>
    private uint maxLength = 10U;

    public TextField(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    public string CharacterSet
    {
        get { return characterSet; }
        set { characterSet = value; }
    }

    public uint MaxLength
    {
        get { return maxLength; }
        set { maxLength = value; }
    }

    public string Content
    {
        get { return content.ToString(); }
    }

    public StringBuilder ContentBuilder()
    {
        // Returns the live builder rather than a copy, so changes made through it skip the
        // character-set and length checks.
        return content;
    }

    public void SetContent(string value)
    {
        // Clears the text, then replays the value one character at a time. Characters outside the
        // set are dropped, and so is anything past MaxLength; for example, a 12-character value
        // keeps its first 10 accepted characters.
        content.Length = 0;
        foreach (char c in value)
        {
            OnKeyPress(c);
        }
    }

    public bool CaretVisible
    {
        // The caret shows during the first 500 ms of each second, and only while the field is
        // topmost.
        get { return IsTopmost && SessionRunner.Instance.ElapsedMilliseconds % 1000L < 500L; }
    }

    public override bool TakesFocus
    {
        get { return true; }
    }

    public override void Activate()
    {
        Host.SetFocusedField(this);
        SessionRunner.Instance.Output.BeginTextInput(false);
    }

    internal override void OnKeyPress(char c)
    {
        if (characterSet.Contains<char>(c) && content.Length < maxLength)
        {
            content.Append(c);
        }
    }

    internal override void OnBackspace()
    {
        if (content.Length > 0)
        {
            content.Length--;
        }
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge)
    {
        // Alpha runs from 0.25 at charge 0 to 0.5 at charge 100, then is scaled by the dialog's
        // progress.
        RgbaColor color = new RgbaColor(1f, 1f, 1f, 0.25f + 0.25f * charge / 100f);
        batch.DrawRectColored(0, x, y, Width, Height, color.ScaleAlphaPercent(dialog.Progress));
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge)
    {
        // Text height is 80% of the field's height. The caret flag is re-evaluated on every draw.
        renderer.DrawTextLayout(0u, Height * 0.8f, x, y, Width, Height, content, TextAlign.Center, TextStyle.Normal,
            new RgbaColor(255, 255, 255, 255).ScaleAlphaPercent(dialog.Progress), CaretVisible, null);
    }
}
