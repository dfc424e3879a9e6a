class OptionsMenuScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    Button cameraRigButton;
    Button physicsButton;
    Button scoreBoardButton;
    Button timerButton;
    Button backButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeFrame, 47u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        cameraRigButton = new Button(HudTheme.Instance, 48u);
        AddItem(cameraRigButton, true);

        if (SessionRunner.Instance.ActiveConsole.IsSmallScreen)
        {
            AddItem(new Spacer2(HudTheme.Instance, 0.25f), true);

            physicsButton = new Button(HudTheme.Instance, 49u);
            AddItem(physicsButton, true);

            AddItem(new Spacer2(HudTheme.Instance, 0.25f), true);

            scoreBoardButton = new Button(HudTheme.Instance, 50u);
            AddItem(scoreBoardButton, true);
        }
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        timerButton = new Button(HudTheme.Instance.HeaderBar, 51u);
        AddItem(timerButton, true);
        AddItem(new Spacer2(HudTheme.Instance, 1f), true);

        backButton = new Button(HudTheme.Instance.HeaderBar, 4u);
        AddItem(backButton, true);
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == cameraRigButton)
        {
            TransitionTo(GameServices.Instance.AudioMenuScreen, false);
        }

        if (item == physicsButton)
        {
            TransitionTo(GameServices.Instance.VideoMenuScreen, false);
        }

        if (item == scoreBoardButton)
        {
            TransitionTo(GameServices.Instance.ControlsMenuScreen, false);
        }

        if (item == timerButton)
        {
            TransitionTo(GameServices.Instance.AboutMenuScreen, false);
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
    {
        TransitionTo(GameServices.Instance.HubMenuScreen, false);
    }
}
