/// <summary>
/// Menu screen with a large title, an animated block of text, a spacer and a back button. The text
/// animation restarts on every layout, and activating back, like any other Close, transitions to
/// the audio menu screen.
/// </summary>
class SpeedMenuScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    AnimatedCachedText infoText;
    Button backButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 66u);
        AddItem(titleText, true);

        infoText = new AnimatedCachedText(HudTheme.Instance, 10f);
        infoText.AddLineId(67u);
        infoText.AddLineId(68u);
        // Lines fetched from the active console are appended after the two fixed text lines.
        infoText.AddLines(SessionRunner.Instance.ActiveConsole.GetStrings(100u, 75u));
        infoText.WaitTime = 8f;
        AddItem(infoText, true);

        AddItem(new Spacer2(HudTheme.Instance), true);
        backButton = new Button(HudTheme.Instance.SecondaryButton, 4u);
        AddItem(backButton, true);
    }

    public override void OnLayout()
        //Reset menu
    {
        base.OnLayout();

        infoText.ResetAnimation();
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
        TransitionTo(GameServices.Instance.AudioMenuScreen, false);
    }
}
