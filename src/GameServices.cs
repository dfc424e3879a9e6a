/*
 * Holds one shared instance of every menu screen and panel, plus the effects manager, so screens
 * can reach each other through it. For example, the map editor moves to the results screen or the
 * game menu panel this way. Field initializers build all of these objects when the single
 * GameServices object is first created through Instance. The same objects are returned on every
 * later read, so any state a screen keeps survives leaving it and coming back.
 */
using System.Diagnostics.CodeAnalysis;

internal class GameServices
{
	/// <summary>
	/// Backing field for Instance; it stays null until Instance is first read.
	/// </summary>
	private static GameServices instance;
	EffectsManager effectsManager = new EffectsManager();
	SaveSlotsScreen saveSlotsScreen = new SaveSlotsScreen();
	ConfirmSaveScreen confirmSaveScreen = new ConfirmSaveScreen();
	RenameSaveScreen renameSaveScreen = new RenameSaveScreen();
	ProfileNameScreen profileNameScreen = new ProfileNameScreen();
	ResultsScreen resultsScreen = new ResultsScreen();
	AudioMenuScreen audioMenuScreen = new AudioMenuScreen();
	OptionsPanel optionsPanel = new OptionsPanel();
	VideoMenuScreen videoMenuScreen = new VideoMenuScreen();
	ControlsMenuScreen controlsMenuScreen = new ControlsMenuScreen();
	SpeedMenuScreen speedMenuScreen = new SpeedMenuScreen();
	DocumentsScreen documentsScreen = new DocumentsScreen();
	MainMenuScreen mainMenuScreen = new MainMenuScreen();
	SettingsMenuScreen settingsMenuScreen = new SettingsMenuScreen();
	ProgressScreen progressScreen = new ProgressScreen();
	GameMenuPanel gameMenuPanel = new GameMenuPanel();
	/// <summary>
	/// There are two separate editor screens, one for each storage location. Each keeps its own
	/// map, name and view, so editing asset maps leaves the document map editor untouched.
	/// </summary>
	MapEditorScreen assetMapScreen = new MapEditorScreen(LevelMap.MapStorageLocations.AssetStorage);
	MapEditorScreen documentMapScreen = new MapEditorScreen(LevelMap.MapStorageLocations.DocumentStorage);
	/// <summary>
	/// The constructor is private, so Instance is the only way to get the object.
	/// </summary>
	GameServices()
	{
	}

	public static GameServices Instance
	{
		get
		{
			// Created lazily, so the first caller pays for constructing every screen and panel
			// above.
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

	public ConfirmSaveScreen ConfirmSaveScreen
	{
		get { return confirmSaveScreen; }
	}

	public RenameSaveScreen RenameSaveScreen
	{
		get { return renameSaveScreen; }
	}

	public ProfileNameScreen ProfileNameScreen
	{
		get { return profileNameScreen; }
	}

	public ResultsScreen ResultsScreen
	{
		get { return resultsScreen; }
	}

	public AudioMenuScreen AudioMenuScreen
	{
		get { return audioMenuScreen; }
	}

	public OptionsPanel OptionsPanel
	{
		get { return optionsPanel; }
	}

	public VideoMenuScreen VideoMenuScreen
	{
		get { return videoMenuScreen; }
	}

	public ControlsMenuScreen ControlsMenuScreen
	{
		get { return controlsMenuScreen; }
	}

	public SpeedMenuScreen SpeedMenuScreen
	{
		get { return speedMenuScreen; }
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

	public GameMenuPanel GameMenuPanel
	{
		get { return gameMenuPanel; }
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
