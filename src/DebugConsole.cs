/*
 * A full-screen console actor that fades in over the actor below it. Printable typed characters
 * build the input line, Backspace removes the last one, and Return passes the line to Execute.
 * Execute tries each command in list order and prints the command list when none of them accepts
 * the line. Releasing Escape fades back to the actor below.
 */
using System.Collections.Generic;
using System.Text;
using SimpleEngineDotNet;

/// <summary>
/// The in-game console: shows the log transcript, takes a typed command line
/// and runs the first registered command that matches it.
/// </summary>
internal class DebugConsole : Actor
{
    private uint fontId;
    private float fontSize;
    private float lineSpacing;
    private List<CommandMatcher> commands;
    private StringBuilder line = new StringBuilder();

    public DebugConsole(uint fontId, float fontSize, float lineSpacing, List<CommandMatcher> commands)
    {
        this.fontId = fontId;
        this.fontSize = fontSize;
        this.lineSpacing = lineSpacing;
        this.commands = commands;
    }

    public void ShowCommandList()
    {
        foreach (CommandMatcher command in commands)
        {
            // Each entry is the pattern padded to 24 columns, then its help text; it is written to
            // the log so it appears in the transcript.
            LogWriter.Instance.WriteError(command.Pattern.PadRight(24) + command.HelpText);
        }
    }

    public void Execute(string text)
    {
        foreach (CommandMatcher command in commands)
        {
            if (command.TryExecute(text))
            {
                return;
            }
        }

        ShowCommandList();
    }

    public override void Activate()
    {
        // Each opening starts with an empty input line.
        line.Length = 0;
    }

    public override void Refresh()
    {
    }

    public override void Deactivate()
    {
    }

    public override bool IsActive
    {
        // Counts as active only once it has fully faded in.
        get { return Progress >= 100f; }
    }

    public override void OnControlPressed(FixedControl control)
    {
        if (control == FixedControl.Key_Backspace && line.Length > 0)
        {
            line.Length--;
        }
        else if (control == FixedControl.Key_Return && line.Length > 0)
        {
            string text = line.ToString();
            // The line is cleared before Execute runs, so the text is gone even when no command
            // matches it.
            line.Length = 0;
            Execute(text);
        }
    }

    public override void OnControlReleased(FixedControl control)
    {
        if (control == FixedControl.Reserved_Escape && ActorBelow != null)
        {
            StartTransitionWith(ActorBelow, 0.35f, 0f);
        }
    }

    public override void OnCharTyped(char character)
    {
        // Control characters are left to OnControlPressed, which handles Backspace and Return.
        if (!char.IsControl(character))
        {
            line.Append(character);
        }
    }

    public override void Render(Renderer2 renderer)
    {
        // While fading, the actor below is drawn first so the console blends over it.
        if (ActorBelow != null && Progress < 100f)
        {
            ActorBelow.Render(renderer);
        }

        HitTestTarget bounds = renderer.Bounds;
        float lineHeight = fontSize + lineSpacing;
        renderer.DrawQuad(bounds.Left, bounds.Top, bounds.Width, bounds.Height, TextStyle.Normal, new RgbaColor(0, 0, 0, 224).ScaleAlphaPercent(Progress));
        RgbaColor color = new RgbaColor(160, 255, 255, 255).ScaleAlphaPercent(Progress);
        // The transcript fills the area above the input strip and is bottom-aligned, so the newest
        // log lines stay in view. The strip at the bottom is 1.5 line heights tall and shows the
        // cursor.
        renderer.DrawTextLayout(fontId, fontSize, bounds.Left + lineSpacing, bounds.Top, bounds.Width - lineSpacing * 2f, bounds.Height - lineHeight * 1.5f, LogWriter.Instance.Transcript, TextAlign.Bottom, TextStyle.Normal, color, false, null);
        renderer.DrawTextLayout(fontId, fontSize, bounds.Left + lineSpacing, bounds.Bottom - lineHeight * 1.5f, bounds.Width - lineSpacing * 2f, lineHeight, line, TextAlign.VerticalCenter, TextStyle.Normal, color, true, null);
    }
}
