/// <summary>
/// Lets the player pick a level stored in the documents folder.
/// </summary>
internal class DocumentsScreen : BaseMenuScreen
{
    /// <summary>
    /// Sets both the length of mapButtons and how many radio buttons OnInitialize creates, so all
    /// five buttons form the page handed to the navigator.
    /// </summary>
    private const int PageSize = 5;

    private PageNavigator navigator;
    private StaticLabel previousLabel;
    private StaticLabel nextLabel;
    private Button playButton;
    private Button backButton;

    public override void OnInitialize()
    {
        base.OnInitialize();

        // mapButtons is allocated by its field initializer, which runs before OnInitialize, so the
        // array is ready to be filled here.
        for (int i = 0; i < PageSize; i++)
        {
            mapButtons[i] = new RadioButton(HudTheme.Instance);
            // Each button gets placeholder text made of string table entry 20737 followed by its
            // index, so index 2 gets "2" appended.
            mapButtons[i].SetText(StringTable.Get(20737) + i);
            AddItem(mapButtons[i], true);
        }

        previousLabel = new StaticLabel(HudTheme.Instance, 82u);
        AddItem(previousLabel, false);
        nextLabel = new StaticLabel(HudTheme.Instance, 83u);
        AddItem(nextLabel, false);
        // Both labels must exist before this call because the navigator is built from them and the
        // button array.
        navigator = new PageNavigator(previousLabel, nextLabel, mapButtons);

        playButton = new Button(HudTheme.Instance);
        playButton.SetId(33u);
        AddItem(playButton, true);
        backButton = new Button(HudTheme.Instance);
        backButton.SetId(4u);
        AddItem(backButton, true);
    }

    public override void OnStart()
    {
        // The map list is read from document storage in OnStart, not in OnInitialize, and is
        // passed to the navigator.
        navigator.SetLabels(LevelMap.ListMapNames(LevelMap.MapStorageLocations.DocumentStorage));
    }

    public override void OnItemActivated(Entity item)
    {
        if (item == playButton)
        {
            // The group's selection is read through the first button. If nothing is selected, Play
            // does nothing.
            RadioButton selected = mapButtons[0].SelectedButton;
            if (selected == null)
            {
                return;
            }
            // The selected button's text is passed as the map name, so it must match a stored map
            // name exactly.
            GameSession.Instance.StartSession(true, LevelMap.MapStorageLocations.DocumentStorage, selected.TextBuilder.ToString(), "");
            // The transition uses half of TransitionTime.
            StartTransitionWith(GameServices.Instance.GameMenuPanel, TransitionTime / 2f, 100f, false);
        }

        if (item == backButton)
        {
            Close();
        }
    }

    public override void Close()
    {
        // Closing always goes to ResultsScreen.
        TransitionTo(GameServices.Instance.ResultsScreen, false);
    }

    private RadioButton[] mapButtons = new RadioButton[PageSize];
}
