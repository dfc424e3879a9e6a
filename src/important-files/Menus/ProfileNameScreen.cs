class ProfileNameScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    CachedTextDrawable promptText;
    LatinTextInput nameInput;
    CachedTextDrawable hintText1;
    CachedTextDrawable hintText2;
    Button confirmButton;
    Button backButton;
    ModalDialog errorDialog;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.SmallFrame, 20u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        promptText = new CachedTextDrawable(HudTheme.Instance, 21u);
        AddItem(promptText, true);
        nameInput = new LatinTextInput(HudTheme.Instance);
        AddItem(nameInput, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        hintText1 = new CachedTextDrawable(HudTheme.Instance, 22u);
        AddItem(hintText1, true);
        hintText2 = new CachedTextDrawable(HudTheme.Instance, 23u);
        AddItem(hintText2, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        confirmButton = new Button(HudTheme.Instance, 24u);
        AddItem(confirmButton, true);
        AddItem(new Spacer2(HudTheme.Instance), true);
        backButton = new Button(HudTheme.Instance.HeaderBar, 25u);
        AddItem(backButton, true);

        errorDialog = new ModalDialog(HudTheme.Instance);
    }

    public override void OnLayout()
    {
        nameInput.SetText("");
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == confirmButton || item == nameInput)
        {
            if (nameInput.Text.Length == 0)
            {
                errorDialog.ShowNotice(this, 26u, 0u);
                return;
            }

            if (!SessionRunner.Instance.Renderer.TrySignUp(nameInput.Text))
            {
                errorDialog.ShowNotice(this, 27u, 0u);
                return;
            }

            TransitionTo(GameServices.Instance.SettingsStore, false);
            return;
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
    {
        TransitionTo(GameServices.Instance.SettingsStore, false);
    }
}
