/// <summary>
/// Controls screen with one slider bound to the input source's dead zone, plus reset and back
/// buttons. The slider is loaded from the source on start, and every slider change is written
/// straight back. The default button resets the dead zone and shows the returned value. Back and
/// Close both return to the audio menu.
/// </summary>
class ControlsMenuScreen : BaseMenuScreen
{
    CachedTextDrawable titleText;
    CachedTextDrawable sensitivityLabel;
    SliderControl sensitivitySlider;
    Button defaultButton;
    Button backButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 56u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        sensitivityLabel = new CachedTextDrawable(HudTheme.Instance, 57u);
        AddItem(sensitivityLabel, true);
        sensitivitySlider = new SliderControl(HudTheme.Instance);
        AddItem(sensitivitySlider, true);
        AddItem(new Spacer2(HudTheme.Instance), true);

        defaultButton = new Button(HudTheme.Instance.SecondaryButton, 55u);
        AddItem(defaultButton, true);
        backButton = new Button(HudTheme.Instance.SecondaryButton, 4u);
        AddItem(backButton, true);
        // Pins the back button to the bottom edge of the menu area.
        backButton.PosY = Height - backButton.SizeY;
    }

    public override void OnStart()
    {
        //Value
        sensitivitySlider.Percent = SessionRunner.Instance.Source.DeadZone;
    }

    public override void OnItemChanged(Entity item)
    {
        if (item == sensitivitySlider)
        {
            SessionRunner.Instance.Source.DeadZone = sensitivitySlider.Percent;
        }
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == defaultButton)
        {
            // The value returned by ResetDeadZone is shown on the slider so it matches the
            // restored setting.
            sensitivitySlider.Percent = SessionRunner.Instance.Source.ResetDeadZone();
        }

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
