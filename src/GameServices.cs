using System.Diagnostics.CodeAnalysis;

internal class GameServices
{
	private static GameServices instance;
	EffectsManager effectsManager = new EffectsManager();
	SaveSlotsScreen saveSlotsScreen = new SaveSlotsScreen();
	NewSaveScreen newSaveScreen = new NewSaveScreen();
	RenameSaveScreen renameSaveScreen = new RenameSaveScreen();
	NewsSignupScreen newsSignupScreen = new NewsSignupScreen();
	HubMenuScreen hubMenuScreen = new HubMenuScreen();
	OptionsMenuScreen optionsMenuScreen = new OptionsMenuScreen();
	AudioMenuScreen audioMenuScreen = new AudioMenuScreen();
	VideoMenuScreen videoMenuScreen = new VideoMenuScreen();
	ControlsMenuScreen controlsMenuScreen = new ControlsMenuScreen();
	AboutMenuScreen aboutMenuScreen = new AboutMenuScreen();
	DocumentsScreen documentsScreen = new DocumentsScreen();
	MainMenuScreen mainMenuScreen = new MainMenuScreen();
	SettingsMenuScreen settingsMenuScreen = new SettingsMenuScreen();
	ProgressScreen progressScreen = new ProgressScreen();
	GameplayScreen gameplayScreen = new GameplayScreen();
	MapEditorScreen assetMapScreen = new MapEditorScreen(LevelMap.MapStorageLocations.AssetStorage);
	MapEditorScreen documentMapScreen = new MapEditorScreen(LevelMap.MapStorageLocations.DocumentStorage);
	GameServices()
	{
	}

	public static GameServices Instance
	{
		get
		{
			if (instance == null)
				instance = new GameServices();
			return instance;
		}
	}

	public EffectsManager EffectsManager
	{
		get { return effectsManager; }
	}

	public SaveSlotsScreen SaveSlotsScreen
	{
		get { return saveSlotsScreen; }
	}

	public NewSaveScreen NewSaveScreen
	{
		get { return newSaveScreen; }
	}

	public RenameSaveScreen RenameSaveScreen
	{
		get { return renameSaveScreen; }
	}

	public NewsSignupScreen NewsSignupScreen
	{
		get { return newsSignupScreen; }
	}

	public HubMenuScreen HubMenuScreen
	{
		get { return hubMenuScreen; }
	}

	public OptionsMenuScreen OptionsMenuScreen
	{
		get { return optionsMenuScreen; }
	}

	public AudioMenuScreen AudioMenuScreen
	{
		get { return audioMenuScreen; }
	}

	public VideoMenuScreen VideoMenuScreen
	{
		get { return videoMenuScreen; }
	}

	public ControlsMenuScreen ControlsMenuScreen
	{
		get { return controlsMenuScreen; }
	}

	public AboutMenuScreen AboutMenuScreen
	{
		get { return aboutMenuScreen; }
	}

	public DocumentsScreen DocumentsScreen
	{
		get { return documentsScreen; }
	}

	public MainMenuScreen MainMenuScreen
	{
		get { return mainMenuScreen; }
	}

	public SettingsMenuScreen SettingsMenuScreen
	{
		get { return settingsMenuScreen; }
	}

	public GameplayScreen GameplayScreen
	{
		get { return gameplayScreen; }
	}

	public ProgressScreen ProgressScreen
	{
		get { return progressScreen; }
	}

	public MapEditorScreen AssetMapScreen
	{
		get { return assetMapScreen; }
	}

	public MapEditorScreen DocumentMapScreen
	{
		get { return documentMapScreen; }
	}
}
