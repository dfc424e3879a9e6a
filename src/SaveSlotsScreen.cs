/*
 * Shows the current session's save profiles as up to five radio buttons and lets the player load,
 * create, rename or delete them. RefreshSlots builds the list from SessionRunner.Instance.Session.
 * Every action reads the chosen profile back from the selected button's text through
 * GetSelectedName, so the button labels act as profile keys. New and rename move to other
 * text-entry screens with the field prefilled. Delete and quit first ask for confirmation through
 * modal dialogs, and the answer comes back in OnDialogConfirmed. A missing selection, a full list
 * and failed operations are reported through noticeDialog.
 */
using System;

/// <summary>
/// Lists the save slots and lets the player load, create, rename or delete them.
/// </summary>
internal class SaveSlotsScreen : BaseMenuScreen
{
    /// <summary>
    /// Caps both the number of slot buttons and how many profiles the New button allows.
    /// </summary>
    private const uint MaxSlots = 5u;

    private CachedTextDrawable headerLabel;
    private RadioButton[] slotButtons;
    private Button loadButton;
    private Button newButton;
    private Button renameButton;
    private Button deleteButton;
    private Button quitButton;
    private ModalDialog deleteConfirmDialog;
    private ModalDialog noticeDialog;
    private ModalDialog quitConfirmDialog;

    public override void OnInitialize()
    {
        headerLabel = new CachedTextDrawable(HudTheme.Instance.SmallTextStyle, 5u);
        AddItem(headerLabel, true);
        AddItem(new Spacer2(HudTheme.Instance), true);

        slotButtons = new RadioButton[MaxSlots];
        for (uint i = 0u; i < MaxSlots; i++)
        {
            slotButtons[i] = new RadioButton(HudTheme.Instance);
            AddItem(slotButtons[i], true);
        }

        AddItem(new Spacer2(HudTheme.Instance), true);

        loadButton = new Button(HudTheme.Instance, 0u);
        AddItem(loadButton, true);
        newButton = new Button(HudTheme.Instance.SecondaryButton, 7u);
        AddItem(newButton, true);
        renameButton = new Button(HudTheme.Instance.SecondaryButton, 8u);
        AddItem(renameButton, true);
        deleteButton = new Button(HudTheme.Instance.SecondaryButton, 9u);
        AddItem(deleteButton, true);

        // The quit button is only created on consoles that support quitting; otherwise quitButton
        // stays null.
        if (SessionRunner.Instance.ActiveConsole.SupportsQuit)
        {
            quitButton = new Button(HudTheme.Instance, 36u);
            AddItem(quitButton, true);
        }

        deleteConfirmDialog = new ModalDialog(HudTheme.Instance);
        noticeDialog = new ModalDialog(HudTheme.Instance);
        quitConfirmDialog = new ModalDialog(HudTheme.Instance);

        // This is the first fill of the slots; a slot is pre-selected only if its label equals the
        // passed name.
        RefreshSlots("");
    }

    public override void OnLayout()
    {
        // Focus goes to New when there are no profiles, since Load would have nothing to act on.
        if (SessionRunner.Instance.Session.SlotCount == 0u)
        {
            SetFocus(newButton, false);
            return;
        }
        SetFocus(loadButton, false);
    }

    public void RefreshSlots(string selectedName)
    {
        // The old group selection is cleared first, so a slot whose profile was deleted or renamed
        // does not stay selected.
        slotButtons[0].ClearGroupSelection();
        ISession session = SessionRunner.Instance.Session;
        for (uint i = 0u; i < MaxSlots; i++)
        {
            slotButtons[i].SetId(6u);
            // Slots past SlotCount are disabled but keep their earlier text. With three profiles,
            // slots 0 to 2 are enabled and slots 3 and 4 are disabled.
            if (i < session.SlotCount)
            {
                slotButtons[i].SetText(session.GetProfileName(i));
                slotButtons[i].IsEnabled = true;
                // The slot is re-selected by comparing its label with the requested name.
                if (slotButtons[i].TextBuilder.ToString() == selectedName)
                {
                    slotButtons[i].Select();
                }
            }
            else
            {
                slotButtons[i].IsEnabled = false;
            }
        }
    }

    /// <summary>
    /// The empty body means a Close request leaves this screen open.
    /// </summary>
    public override void Close()
    {
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == loadButton)
        {
            // An empty name means no slot is selected, so notice 10 is shown instead.
            if (GetSelectedName() == "")
            {
                noticeDialog.ShowNotice(this, 10u, 0u);
                return;
            }
            LoadSlot(GetSelectedName());
            return;
        }

        if (item == newButton)
        {
            // Once SlotCount reaches MaxSlots, for example five profiles, New shows notice 16
            // instead of opening the entry screen.
            if (SessionRunner.Instance.Session.SlotCount >= MaxSlots)
            {
                noticeDialog.ShowNotice(this, 16u, 0u);
                return;
            }
            // The field is cleared after switching screens, so the new profile name starts blank.
            TransitionTo(GameServices.Instance.ConfirmSaveScreen, false);
            GameServices.Instance.ConfirmSaveScreen.SetText("");
            return;
        }

        if (item == renameButton)
        {
            if (GetSelectedName() == "")
            {
                noticeDialog.ShowNotice(this, 10u, 0u);
                return;
            }
            TransitionTo(GameServices.Instance.RenameSaveScreen, false);
            // The rename screen's field is prefilled with the current profile name.
            GameServices.Instance.RenameSaveScreen.SetText(GetSelectedName());
            return;
        }

        if (item == deleteButton)
        {
            if (GetSelectedName() == "")
            {
                noticeDialog.ShowNotice(this, 10u, 0u);
                return;
            }
            // Nothing is deleted here; the choice result arrives in OnDialogConfirmed.
            deleteConfirmDialog.ShowChoice(this, 11u, 2u, 3u);
            return;
        }

        if (item == quitButton)
        {
            quitConfirmDialog.ShowChoice(this, 39u, 2u, 3u);
        }
    }

    public override void OnItemDoubleActivated(Entity item)
    {
        // Double-activating a slot loads its profile directly, without the empty-selection check
        // the Load button does.
        for (uint i = 0u; i < MaxSlots; i++)
        {
            if (item == slotButtons[i])
            {
                LoadSlot(slotButtons[i].TextBuilder.ToString());
                return;
            }
        }
    }

    public override void OnDialogConfirmed(ModalDialog dialog)
    {
        if (dialog == deleteConfirmDialog)
        {
            // The selection is read again when the dialog is confirmed.
            if (GetSelectedName() == "")
            {
                return;
            }
            // DeleteProfile reports success as a bool. On success the list is rebuilt with nothing
            // selected; on failure notice 13 is shown.
            if (SessionRunner.Instance.Session.DeleteProfile(GetSelectedName()))
            {
                RefreshSlots("");
                return;
            }
            noticeDialog.ShowNotice(this, 13u, 0u);
            return;
        }

        if (dialog == quitConfirmDialog)
        {
            SessionRunner.Instance.Shutdown();
        }
    }

    private string GetSelectedName()
    {
        // Reads the group selection through the first button and returns an empty string when
        // nothing is selected.
        RadioButton selected = slotButtons[0].SelectedButton;
        if (selected == null)
        {
            return "";
        }
        return selected.TextBuilder.ToString();
    }

    private void LoadSlot(string name)
    {
        // Any exception from SaveProfile is logged by its message and reported with notice 19, and
        // the screen stays open. Only a call that returns normally moves on to ResultsScreen.
        try
        {
            SessionRunner.Instance.Session.SaveProfile(name);
        }
        catch (Exception ex)
        {
            SessionRunner.Instance.Log.WriteError(ex.Message);
            noticeDialog.ShowNotice(this, 19u, 0u);
            return;
        }
        TransitionTo(GameServices.Instance.ResultsScreen, false);
    }
}
