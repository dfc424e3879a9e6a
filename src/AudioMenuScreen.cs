/// <summary>
/// Builds a vertical menu of a title, option buttons and a back button, then maps each activated
/// button to a screen transition. The video and controls buttons are created only when the active
/// console reports a small screen; otherwise those fields stay null and their branches in
/// OnItemActivated do not match a real item. Closing, from the back button or directly, goes to the
/// results screen.
/// </summary>
class AudioMenuScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    Button audioButton;
    Button videoButton;
    Button controlsButton;
    Button aboutButton;
    Button backButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 47u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        audioButton = new Button(HudTheme.Instance, 48u);
        AddItem(audioButton, true);

        // Only on small screens are the two extra buttons and their thin spacers inserted between
        // the audio button and the about button, so the layout order depends on this check.
        if (SessionRunner.Instance.ActiveConsole.IsSmallScreen)
        {
            AddItem(new Spacer2(HudTheme.Instance, 0.25f), true);

            videoButton = new Button(HudTheme.Instance, 49u);
            AddItem(videoButton, true);

            AddItem(new Spacer2(HudTheme.Instance, 0.25f), true);

            controlsButton = new Button(HudTheme.Instance, 50u);
            AddItem(controlsButton, true);
        }
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        aboutButton = new Button(HudTheme.Instance.SecondaryButton, 51u);
        AddItem(aboutButton, true);
        AddItem(new Spacer2(HudTheme.Instance, 1f), true);

        backButton = new Button(HudTheme.Instance.SecondaryButton, 4u);
        AddItem(backButton, true);
    }

    /// <summary>
    /// The audio entry leads to OptionsPanel, whose own Close transitions back to this screen.
    /// </summary>
    public override void OnItemActivated(Entity item)
    {
        if (item == audioButton)
        {
            TransitionTo(GameServices.Instance.OptionsPanel, false);
        }

        if (item == videoButton)
        {
            TransitionTo(GameServices.Instance.VideoMenuScreen, false);
        }

        if (item == controlsButton)
        {
            TransitionTo(GameServices.Instance.ControlsMenuScreen, false);
        }

        if (item == aboutButton)
        {
            TransitionTo(GameServices.Instance.SpeedMenuScreen, false);
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
    {
        // Back and any direct Close share this target.
        TransitionTo(GameServices.Instance.ResultsScreen, false);
    }
}
