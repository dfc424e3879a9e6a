/// <summary>
/// Form with one text field (emailInput), a prompt, two hints, and confirm and back buttons.
/// Confirming, or activating the field, checks the text. Empty text shows notice 26, and a failed
/// TrySignUp shows notice 27; in both cases the screen stays open. Success goes to the results
/// screen, and back or Close goes there too.
/// </summary>
class ProfileNameScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    CachedTextDrawable promptText;
    LatinTextInput emailInput;
    CachedTextDrawable hintText1;
    CachedTextDrawable hintText2;
    Button confirmButton;
    Button backButton;
    ModalDialog errorDialog;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.SmallTextStyle, 20u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        promptText = new CachedTextDrawable(HudTheme.Instance, 21u);
        AddItem(promptText, true);
        emailInput = new LatinTextInput(HudTheme.Instance);
        AddItem(emailInput, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        hintText1 = new CachedTextDrawable(HudTheme.Instance, 22u);
        AddItem(hintText1, true);
        hintText2 = new CachedTextDrawable(HudTheme.Instance, 23u);
        AddItem(hintText2, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        confirmButton = new Button(HudTheme.Instance, 24u);
        AddItem(confirmButton, true);
        AddItem(new Spacer2(HudTheme.Instance), true);
        backButton = new Button(HudTheme.Instance.SecondaryButton, 25u);
        AddItem(backButton, true);

        errorDialog = new ModalDialog(HudTheme.Instance);
    }

    public override void OnLayout()
    {
        // Cleared on layout so each visit starts with an empty field.
        emailInput.SetText("");
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == confirmButton || item == emailInput)
        {
            // Checked first, so TrySignUp never receives empty text.
            if (emailInput.Text.Length == 0)
            {
                errorDialog.ShowNotice(this, 26u, 0u);
                // Returning keeps the screen open under the notice so the entry can be retried.
                return;
            }

            if (!SessionRunner.Instance.Renderer.TrySignUp(emailInput.Text))
            {
                errorDialog.ShowNotice(this, 27u, 0u);
                return;
            }

            TransitionTo(GameServices.Instance.ResultsScreen, false);
            return;
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
    {
        TransitionTo(GameServices.Instance.ResultsScreen, false);
    }
}
