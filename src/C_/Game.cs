using System.Diagnostics.CodeAnalysis;

internal class GameServices
{
	private static GameServices instance;
	EffectsManager mapCache = new EffectsManager();
	SaveSlotsScreen rosterStore = new SaveSlotsScreen();
	NewSaveScreen audioPlayer = new NewSaveScreen();
	RenameSaveScreen inputState = new RenameSaveScreen();
	NewsSignupScreen saveProfile = new NewsSignupScreen();
	HubMenuScreen settingsStore = new HubMenuScreen();
	OptionsMenuScreen spriteAtlas = new OptionsMenuScreen();
	AudioMenuScreen cameraRig = new AudioMenuScreen();
	VideoMenuScreen physicsWorld = new VideoMenuScreen();
	ControlsMenuScreen scoreBoard = new ControlsMenuScreen();
	AboutMenuScreen timerService = new AboutMenuScreen();
	DocumentsScreen levelCatalog = new DocumentsScreen();
	MainMenuScreen tutorialFlow = new MainMenuScreen();
	SettingsMenuScreen medalRules = new SettingsMenuScreen();
	ProgressScreen menuNavigator = new ProgressScreen();
	GameplayScreen progressTracker = new GameplayScreen();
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

	public EffectsManager MapCache
	{
		get { return mapCache; }
	}

	public SaveSlotsScreen RosterStore
	{
		get { return rosterStore; }
	}

	public NewSaveScreen AudioPlayer
	{
		get { return audioPlayer; }
	}

	public RenameSaveScreen InputState
	{
		get { return inputState; }
	}

	public NewsSignupScreen SaveProfile
	{
		get { return saveProfile; }
	}

	public HubMenuScreen SettingsStore
	{
		get { return settingsStore; }
	}

	public OptionsMenuScreen SpriteAtlas
	{
		get { return spriteAtlas; }
	}

	public AudioMenuScreen CameraRig
	{
		get { return cameraRig; }
	}

	public VideoMenuScreen PhysicsWorld
	{
		get { return physicsWorld; }
	}

	public ControlsMenuScreen ScoreBoard
	{
		get { return scoreBoard; }
	}

	public AboutMenuScreen TimerService
	{
		get { return timerService; }
	}

	public DocumentsScreen LevelCatalog
	{
		get { return levelCatalog; }
	}

	public MainMenuScreen TutorialFlow
	{
		get { return tutorialFlow; }
	}

	public SettingsMenuScreen MedalRules
	{
		get { return medalRules; }
	}

	public GameplayScreen ProgressTracker
	{
		get { return progressTracker; }
	}

	public ProgressScreen MenuNavigator
	{
		get { return menuNavigator; }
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
