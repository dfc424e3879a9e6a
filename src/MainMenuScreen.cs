/// <summary>
/// Credits screen that lists a title, a subtitle, three credit lines and three buttons, separated
/// by spacers, in the order they are added. Support saves the input state and keeps the screen
/// open. Next goes to the settings screen. Back and Close go to the results screen. StartFadeIn
/// starts a transition targeting this screen itself, so it can appear without coming from another
/// screen.
/// </summary>
class MainMenuScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    CachedTextDrawable subtitleText;
    CachedTextDrawable creditText1;
    CachedTextDrawable creditText2;
    CachedTextDrawable creditText3;
    Button supportButton;
    Button backButton;
    Button nextButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 74u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        subtitleText = new CachedTextDrawable(HudTheme.Instance.SmallTextStyle, 75u);
        AddItem(subtitleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        creditText1 = new CachedTextDrawable(HudTheme.Instance.TinyTextStyle, 76u);
        AddItem(creditText1, true);
        creditText2 = new CachedTextDrawable(HudTheme.Instance.TinyTextStyle, 77u);
        AddItem(creditText2, true);
        creditText3 = new CachedTextDrawable(HudTheme.Instance.TinyTextStyle, 78u);
        AddItem(creditText3, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        supportButton = new Button(HudTheme.Instance.AccentButton, 79u);
        AddItem(supportButton, true);
        AddItem(new Spacer2(HudTheme.Instance, 1f), true);

        nextButton = new Button(HudTheme.Instance.SecondaryButton, 81u);
        AddItem(nextButton, true);
        AddItem(new Spacer2(HudTheme.Instance, 1f), true);

        // Added after next, so back sits last in the list.
        backButton = new Button(HudTheme.Instance.SecondaryButton, 80u);
        AddItem(backButton, true);
    }

    public void StartFadeIn()
    {
        StartTransitionWith(this, TransitionTime, 100f, false);
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == supportButton)
        {
            SessionRunner.Instance.InputState.Save();
        }

        if (item == nextButton)
        {
            TransitionTo(GameServices.Instance.SettingsMenuScreen, false);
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
