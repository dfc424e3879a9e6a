/// <summary>
/// Asks for the name of a new save.
/// </summary>
internal class ConfirmSaveScreen : ScreenWithTextInput
{
    protected override uint GetTitleId()
    {
        return 17u;
    }

    /// <summary>
    /// The back button only shows when at least one save slot exists, because Close has nowhere to
    /// go otherwise.
    /// </summary>
    public override void OnLayout()
    {
        backButton.IsVisible = SessionRunner.Instance.Session.SlotCount != 0u;
    }

    public override void Close()
    {
        // With no slots Close does nothing, so a first save must be named before this screen can
        // be left.
        if (SessionRunner.Instance.Session.SlotCount != 0u)
        {
            TransitionTo(GameServices.Instance.SaveSlotsScreen, false);
        }
    }

    protected override void OnConfirm()
    {
        // A name that an existing profile already has shows error 14 and keeps the screen open.
        if (SessionRunner.Instance.Session.HasProfile(GetInputText()))
        {
            ShowError(14u);
            return;
        }

        SessionRunner.Instance.Session.SaveProfile(GetInputText());
        TransitionTo(GameServices.Instance.ProfileNameScreen, false);
    }
}

/// <summary>
/// Asks for a new name for an existing save.
/// </summary>
internal class RenameSaveScreen : ScreenWithTextInput
{
    private string originalName;

    public override void SetText(string text)
    {
        // The name from before editing is kept, so RenameProfile can find the profile to rename.
        originalName = text;
        base.SetText(text);
    }

    protected override uint GetTitleId()
    {
        return 18u;
    }

    public override void Close()
    {
        TransitionTo(GameServices.Instance.SaveSlotsScreen, false);
    }

    protected override void OnConfirm()
    {
        if (!SessionRunner.Instance.Session.RenameProfile(originalName, GetInputText()))
        {
            ShowError(15u);
            return;
        }

        // The slot list is refreshed with the new name once the transition has started.
        TransitionTo(GameServices.Instance.SaveSlotsScreen, false);
        GameServices.Instance.SaveSlotsScreen.RefreshSlots(GetInputText());
    }
}
