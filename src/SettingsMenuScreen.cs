/*
 * Screen for entering a name that is checked against the input state. The field's allowed
 * characters and maximum length come from the input state. Text can be typed, pasted with the
 * paste button or Ctrl+V, or edited in the console's text editor. Confirming shows a success
 * notice if the name exists, and confirming that notice leads to the results screen. Otherwise an
 * error notice appears and the screen stays open. Back and Close go to results.
 */
using SimpleEngineDotNet;

class SettingsMenuScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    TextInput nameInput;
    Button editorButton;
    Button pasteButton;
    Button confirmButton;
    Button backButton;
    ModalDialog successDialog;
    ModalDialog errorDialog;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 69u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        //Name edit
        nameInput = new TextInput(HudTheme.Instance);
        // Both limits are copied once at initialisation, so later changes to the input state are
        // not reflected in the field.
        nameInput.AllowedChars = SessionRunner.Instance.InputState.Name;
        nameInput.MaxLength = SessionRunner.Instance.InputState.Version;
        AddItem(nameInput, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        editorButton = new Button(HudTheme.Instance.SecondaryButton, 70u);
        AddItem(editorButton, true);
        pasteButton = new Button(HudTheme.Instance.SecondaryButton, 71u);
        AddItem(pasteButton, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        //Name validation
        confirmButton = new Button(HudTheme.Instance, 0u);
        AddItem(confirmButton, true);
        AddItem(new Spacer2(HudTheme.Instance, 1f), true);
        backButton = new Button(HudTheme.Instance.SecondaryButton, 4u);
        AddItem(backButton, true);

        //Boxes
        successDialog = new ModalDialog(HudTheme.Instance);
        errorDialog = new ModalDialog(HudTheme.Instance);
    }

    public override void OnControlPressed(FixedControl control)
        //Paste process
    {
        InputState input = SessionRunner.Instance.Source;
        // While either Ctrl key is held, every key press is consumed here: Ctrl+V pastes, other
        // Ctrl combinations do nothing, and none reaches the base handler.
        if (input.IsControlDown(FixedControl.Key_LeftCtrl) || input.IsControlDown(FixedControl.Key_RightCtrl))
        {
            if (control == FixedControl.Key_V)
            {
                PasteFromClipboard();
            }
            return;
        }

        //Normal
        base.OnControlPressed(control);
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == confirmButton || item == nameInput)
        {
            // Exists decides which notice opens.
            if (SessionRunner.Instance.InputState.Exists(nameInput.Text))
            {
                successDialog.ShowNotice(this, 72u, 0u);
            }
            else
            {
                errorDialog.ShowNotice(this, 73u, 0u);
            }
        }

        if (item == editorButton)
        {
            SessionRunner.Instance.ActiveConsole.OpenTextEditor();
        }

        if (item == pasteButton)
        {
            PasteFromClipboard();
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void OnDialogConfirmed(ModalDialog dialog)
    {
        // Only the success notice navigates; confirming the error notice leaves the user on this
        // screen.
        if (dialog == successDialog)
        {
            TransitionTo(GameServices.Instance.ResultsScreen, false);
        }
    }

    public override void Close()
    {
        TransitionTo(GameServices.Instance.ResultsScreen, false);
    }

    void PasteFromClipboard()
    {
        // Replaces the whole field content rather than inserting at the cursor.
        nameInput.SetText(SessionRunner.Instance.ActiveConsole.ClipboardText);
    }
}
