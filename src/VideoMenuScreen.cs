/*
 * Video settings screen with a scale slider, a fullscreen toggle, and a fullscreen-mode picker
 * that is added only when display modes are supported. It also has a page of five resolution radio
 * buttons with previous and next labels, a vsync picker, and apply and back buttons. Scale and
 * vsync changes take effect immediately, and Close restores the values captured at layout. Apply
 * with a different resolution chooses it and opens a timed confirmation. Confirming applies the
 * mode and moves on; dismissing restores the previous mode.
 */
using SimpleEngineDotNet;

class VideoMenuScreen : BaseMenuScreen
{
    /// <summary>
    /// Number of radio buttons handed to the page navigator.
    /// </summary>
    const int ResolutionCount = 5;
    CachedTextDrawable titleText;
    CachedTextDrawable resolutionLabel;
    SliderControl scaleSlider;
    Button fullscreenButton;

    ChoicePicker modePicker;
    PageNavigator resolutionNavigator;
    StaticLabel previousLabel;
    StaticLabel nextLabel;
    ChoicePicker vsyncPicker;
    Button applyButton;
    Button backButton;
    ModalDialog confirmDialog;

    /// <summary>
    /// Captured in OnLayout and restored only by Close; the apply and confirm paths keep the
    /// current values.
    /// </summary>
    int originalScale;
    VideoModeVerticalSync originalVerticalSync;

    RadioButton[] resolutionButtons = new RadioButton[ResolutionCount];

    public override void OnInitialize()
    {
        base.OnInitialize();

        titleText = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 59u);
        AddItem(titleText, true);
        AddItem(new Spacer2(HudTheme.Instance), true);

        //Resolution
        resolutionLabel = new CachedTextDrawable(HudTheme.Instance, 60u);
        // Most rows are shrunk to 65% height and font size to fit the long list.
        resolutionLabel.SizeY *= 0.65f;
        resolutionLabel.FontSize *= 0.65f;
        AddItem(resolutionLabel, true);

        scaleSlider = new SliderControl(HudTheme.Instance);
        AddItem(scaleSlider, true);

        //Fullscreen
        fullscreenButton = new Button(HudTheme.Instance.SecondaryButton, 61u);
        fullscreenButton.SizeY *= 0.65f;
        fullscreenButton.FontSize *= 0.65f;
        AddItem(fullscreenButton, true);
        AddItem(new Spacer2(HudTheme.Instance), true);

        //Fullscreen mode
        modePicker = new ChoicePicker(HudTheme.Instance, 62u);
        // When modes are unsupported the picker is never added, but its value (Red) is still
        // passed to GetModes when resolutions are refreshed.
        modePicker.SelectedValue = SessionRunner.Instance.Output.DisplayModes.SupportsModes ? QualityLevel.Blue : QualityLevel.Red;
        modePicker.SizeY *= 0.65f;
        modePicker.FontSize *= 0.65f;

        if (SessionRunner.Instance.Output.DisplayModes.SupportsModes)
            AddItem(modePicker, true);

        //Resolution
        for (int index = 0; index < resolutionButtons.Length; index++)
        {
            resolutionButtons[index] = new RadioButton(HudTheme.Instance);
            resolutionButtons[index].SizeX *= 0.65f;
            // Width is shrunk before PosX is computed, so the button is centred at its new size.
            resolutionButtons[index].PosX = (Width - resolutionButtons[index].SizeX) / 2;
            resolutionButtons[index].SizeY *= 0.65f;
            resolutionButtons[index].FontSize *= 0.65f;
            AddItem(resolutionButtons[index], true);
        }
        AddItem(new Spacer2(HudTheme.Instance), true);

        previousLabel = new StaticLabel(HudTheme.Instance, 82u);
        AddItem(previousLabel, true);
        nextLabel = new StaticLabel(HudTheme.Instance, 83u);
        AddItem(nextLabel, true);

        resolutionNavigator = new PageNavigator(previousLabel, nextLabel, resolutionButtons);

        //Vsync
        vsyncPicker = new ChoicePicker(HudTheme.Instance, 64u);
        vsyncPicker.SizeY *= 0.65f;
        vsyncPicker.FontSize *= 0.65f;
        AddItem(vsyncPicker, true);
        AddItem(new Spacer2(HudTheme.Instance, 2f), true);

        applyButton = new Button(HudTheme.Instance.SecondaryButton, 65u);
        AddItem(applyButton, true);

        backButton = new Button(HudTheme.Instance.SecondaryButton, 1u);
        AddItem(backButton, true);

        confirmDialog = new ModalDialog(HudTheme.Instance);
        confirmDialog.SetTimeout(7f, 60);
    }

    public override void OnLayout()
    {
        // Originals are taken here, so Close reverts to the values current when layout last ran.
        scaleSlider.Percent = SessionRunner.Instance.Output.ScreenScale;
        originalScale = SessionRunner.Instance.Output.ScreenScale;
        RefreshResolutions();

        vsyncPicker.SelectedValue = SessionRunner.Instance.Output.DisplayModes.VerticalSync;
        originalVerticalSync = SessionRunner.Instance.Output.DisplayModes.VerticalSync;
    }

    void RefreshResolutions()
    {
        resolutionNavigator.ClearLabels();
        // Labels are the mode strings. SelectCurrentResolution and apply compare them with
        // CurrentMode.ToString, so both must use the same format.
        foreach (ResolutionChoice mode in SessionRunner.Instance.Output.DisplayModes.GetModes((QualityLevel)modePicker.SelectedValue))
            resolutionNavigator.AddLabel(mode.ToString());

        SelectCurrentResolution();
    }

    void SelectCurrentResolution()
    {
        // Selects every button whose text matches the current mode; if that mode is not on the
        // shown page, none is selected.
        string current = SessionRunner.Instance.Output.DisplayModes.CurrentMode.ToString();
        foreach (RadioButton button in resolutionButtons)
            if (button.TextBuilder.ToString() == current)
                button.Select();
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == fullscreenButton)
        {
            SessionRunner.Instance.Output.ToggleFullscreen();
            // Toggling fullscreen can change the screen scale, so the slider is read again.
            scaleSlider.Percent = SessionRunner.Instance.Output.ScreenScale;
        }

        if (item == previousLabel || item == nextLabel)
        {
            // Paging changes the button texts, so the current mode is selected again if it appears
            // on the new page.
            SelectCurrentResolution();
        }

        if (item == applyButton)
        {
            //Selected resolution set
            RadioButton selected = resolutionButtons[0].SelectedButton;
            // With no selection, or with the current mode selected, the screen leaves without a
            // dialog and, unlike Close, keeps the scale and vsync changes.
            if (selected == null)
            {
                TransitionTo(GameServices.Instance.AudioMenuScreen, false);
            }
            else if (selected.TextBuilder.ToString() == SessionRunner.Instance.Output.DisplayModes.CurrentMode.ToString())
            {
                TransitionTo(GameServices.Instance.AudioMenuScreen, false);
            }
            else
            {
                // The mode is chosen before the dialog opens; the dialog's outcome then calls
                // ApplyMode or RestoreMode.
                SessionRunner.Instance.Output.DisplayModes.ChooseMode(new ResolutionChoice(selected.TextBuilder.ToString()));
                confirmDialog.ShowChoice(this, 63u, 2u, 3u);
            }
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
        //Original values
    {
        SessionRunner.Instance.Output.ScreenScale = originalScale;
        SessionRunner.Instance.Output.DisplayModes.VerticalSync = originalVerticalSync;
        TransitionTo(GameServices.Instance.AudioMenuScreen, false);
    }

    public override void OnItemChanged(Entity item)
    {
        if (item == scaleSlider)
        {
            // The cast truncates, so 99.7 becomes 99.
            SessionRunner.Instance.Output.ScreenScale = (int)scaleSlider.Percent;
        }
        else if (item == modePicker)
        {
            // A new mode level rebuilds the resolution list for that level.
            RefreshResolutions();
        }
        else if (item == vsyncPicker)
        {
            SessionRunner.Instance.Output.DisplayModes.VerticalSync = (VideoModeVerticalSync)vsyncPicker.SelectedValue;
        }
    }

    public override void OnDialogConfirmed(ModalDialog dialog)
    {
        if (dialog == confirmDialog)
        {
            SessionRunner.Instance.Output.DisplayModes.ApplyMode();

            TransitionTo(GameServices.Instance.AudioMenuScreen, false);
        }
    }

    public override void OnDialogDismissed(ModalDialog dialog)
    {
        if (dialog == confirmDialog)
        {
            // Dismissing restores the earlier mode and leaves the screen open.
            SessionRunner.Instance.Output.DisplayModes.RestoreMode();
        }
    }
}
