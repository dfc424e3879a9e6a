/// <summary>
/// Screen with only a back button; activating it, or calling Close, goes to the documents screen.
/// </summary>
class HelpMenuScreen : BaseMenuScreen
{
    Button backButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        backButton = new Button(HudTheme.Instance);
        backButton.SetId(34u);
        AddItem(backButton, true);
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
    {
        TransitionTo(GameServices.Instance.DocumentsScreen, false);
    }
}
