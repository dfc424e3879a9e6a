/// <summary>
/// A menu screen with a caption, a single text entry field and OK/back buttons.
/// </summary>
internal abstract class ScreenWithTextInput : BaseMenuScreen
{
    protected CachedTextDrawable headerLabel;
    protected TextInput textInput;
    protected Button okButton;
    protected Button backButton;
    protected ModalDialog messageBox;

    /// <summary>
    /// Called from OnInitialize to get the caption's string id, so an override must not rely on
    /// state that is set later.
    /// </summary>
    protected abstract uint GetTitleId();

    /// <summary>
    /// Runs only when the input is non-empty, whether confirmed with OK or from the field itself.
    /// </summary>
    protected abstract void OnConfirm();

    /// <summary>
    /// The field only exists after OnInitialize, so callers should set text after the screen is
    /// initialized.
    /// </summary>
    public virtual void SetText(string text)
    {
        textInput.SetText(text);
    }

    public override void OnInitialize()
    {
        base.OnInitialize();

        AddItem(new Spacer2(HudTheme.Instance, 4f), true);

        headerLabel = new CachedTextDrawable(HudTheme.Instance.SmallTextStyle, GetTitleId());
        AddItem(headerLabel, true);

        AddItem(new Spacer2(HudTheme.Instance), true);
        textInput = new TextInput(HudTheme.Instance);
        // Input is limited to the characters in string table entry 20673 and to at most 20
        // characters.
        textInput.AllowedChars = StringTable.Get(20673);
        textInput.MaxLength = 20u;
        AddItem(textInput, true);
        AddItem(new Spacer2(HudTheme.Instance), true);

        okButton = new Button(HudTheme.Instance, 0u);
        AddItem(okButton, true);
        backButton = new Button(HudTheme.Instance, 1u);
        AddItem(backButton, true);

        messageBox = new ModalDialog(HudTheme.Instance);
    }

    public override void OnItemActivated(Entity item)
    {
        // Activating the text field itself counts the same as pressing OK.
        if (item == okButton || item == textInput)
        {
            if (textInput.Text == "")
            {
                // An empty entry shows notice 12 and skips OnConfirm.
                messageBox.ShowNotice(this, 12u, 0u);
                return;
            }
            OnConfirm();
            return;
        }

        if (item == backButton)
        {
            Close();
        }
    }

    protected string GetInputText()
    {
        return textInput.Text;
    }

    /// <summary>
    /// Lets subclasses report a failure by message id through the shared messageBox.
    /// </summary>
    protected void ShowError(uint messageId)
    {
        messageBox.ShowNotice(this, messageId, 0u);
    }
}
