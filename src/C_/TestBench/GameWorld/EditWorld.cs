using System;
using System.Linq;
using System.Text;
using RetroRatRace.GameWorld.Entities;

internal class MapEditorScreen : Dialog
{
	const string NewMapLabel = "<new map>";
	LevelMap.MapStorageLocations storageLocation;
	System.Text.StringBuilder storageRootText;
	EditableLevelMap map;
	HudOverlayRenderer view;
	IconControl mainToolbar;
	IconPainter.ForwardingIcon toolGroup;
	IconPainter.IconBase cellTool, playerStartTool, redSwitchTool, blueSwitchTool;
	RectItem labelButton;
	IconPainter.ForwardingIcon editGroup;
	IconPainter.IconBase saveIcon, copyIcon, deleteIcon, highlightIcon;
	IconPainter.ForwardingIcon storageGroup;
	IconPainter.IconBase storageIcon;
	IconPainter.IconBase storageMedalIcon;
	IconPainter.IconBase logIcon;
	IconPainter.IconBase crossIcon;
	IconPainter.ForwardingIcon logicGroup;
	IconPainter.IconBase lockIcon;
	IconPainter.IconBase signalIcon;
	IconPainter.IconBase switchIcon;
	IconPainter.IconBase gateIcon;
	IconPainter.IconBase toggleBarIcon;
	RectItem timerButton, helpButton;
	bool showHelp;
	IconControl sideToolbar;
	RectItem exitButton;
	RectItem newButton;
	RectItem openButton;
	RectItem saveButton;
	RectItem saveAsButton;
	RectItem playButton;
	RectItem shoeButton;
	RectItem mirroredShoeButton;
	ModalDialog noticeDialog, exitConfirmDialog, newMapConfirmDialog, openConfirmDialog;
	StatusGauge statusGauge;
	SaveSlotPanel mapSelector;
	LoadSlotPanel mapExporter;

	System.Text.StringBuilder mapName = new System.Text.StringBuilder("");
	Scene bodyScene = ShotController.BuildBodyMesh();
	SpriteBatch spriteBatch = new SpriteBatch("EditWorld.DrawWorld", 1500, false);

	Vec2? panStart = null;
	Vec2? twoFingerPanStart = null;

	public MapEditorScreen(LevelMap.MapStorageLocations location) : base()
	{
		storageLocation = location;
	}

	public LevelMap.MapStorageLocations StorageLocation { get { return storageLocation; } }

	public override uint DefaultId { get { return 7; } }

	public override void OnStart()
	{
		//Setup UI's
		storageRootText = new StringBuilder(LevelMap.GetStorageRoot(storageLocation));
		float y = 0;
		mainToolbar = new LayoutConstants.ToggleIconButton(IconControl.IconStyle.Top, 48);
		AddListener(mainToolbar);
		toolGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(toolGroup);
		editGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(editGroup);
		storageGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(storageGroup);
		logicGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(logicGroup);
		y += 2.5f;
		timerButton = new IconPainter.TimerIcon(y, new IconPainter.TimerIcon.CountProvider(GetTimerCount));
		y += 24;
		mainToolbar.AddChild(timerButton);
		y += 2.5f;
		helpButton = new IconPainter.GearIcon(y);
		y += 24;
		mainToolbar.AddChild(helpButton);
		float modeY = toolGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		cellTool = new IconPainter.ModifierIcon(24, modeY, SelectMode.Cell);
		modeY += 24;
		mainToolbar.AddChild(cellTool);
		toolGroup.AddChild(cellTool);
		playerStartTool = new IconPainter.ModifierIcon(24, modeY, SelectMode.PlayerStart);
		modeY += 24;
		mainToolbar.AddChild(playerStartTool);
		toolGroup.AddChild(playerStartTool);
		redSwitchTool = new IconPainter.ModifierIcon(24, modeY, SelectMode.RedSwitch);
		modeY += 24;
		mainToolbar.AddChild(redSwitchTool);
		toolGroup.AddChild(redSwitchTool);
		blueSwitchTool = new IconPainter.ModifierIcon(24, modeY, SelectMode.BlueSwitch);
		modeY += 24;
		mainToolbar.AddChild(blueSwitchTool);
		toolGroup.AddChild(blueSwitchTool);
		labelButton = new IconPainter.LabelIcon(24, modeY);
		modeY += 24;
		mainToolbar.AddChild(labelButton);
		toolGroup.AddChild(labelButton);
		float editY = editGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		saveIcon = new IconPainter.SaveIcon(24, editY);
		editY += 24;
		mainToolbar.AddChild(saveIcon);
		editGroup.AddChild(saveIcon);
		copyIcon = new IconPainter.CopyIcon(24, editY);
		editY += 24;
		mainToolbar.AddChild(copyIcon);
		editGroup.AddChild(copyIcon);
		deleteIcon = new IconPainter.DeleteIcon(24, editY);
		editY += 24;
		mainToolbar.AddChild(deleteIcon);
		editGroup.AddChild(deleteIcon);
		highlightIcon = new IconPainter.HighlightIcon(24, editY);
		editY += 24;
		mainToolbar.AddChild(highlightIcon);
		editGroup.AddChild(highlightIcon);
		float storageY = storageGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		storageIcon = new IconPainter.StorageIcon(24, storageY, storageLocation);
		storageY += 24;
		mainToolbar.AddChild(storageIcon);
		storageGroup.AddChild(storageIcon);
		storageMedalIcon = new IconPainter.StorageMedalIcon(24, storageY, storageLocation);
		storageY += 24;
		mainToolbar.AddChild(storageMedalIcon);
		storageGroup.AddChild(storageMedalIcon);
		logIcon = new IconPainter.LogIcon(24, storageY);
		storageY += 24;
		mainToolbar.AddChild(logIcon);
		storageGroup.AddChild(logIcon);
		crossIcon = new IconPainter.CrossIcon(24, storageY);
		storageY += 24;
		mainToolbar.AddChild(crossIcon);
		storageGroup.AddChild(crossIcon);
		float logicY = logicGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		lockIcon = new IconPainter.LockIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(lockIcon);
		logicGroup.AddChild(lockIcon);
		signalIcon = new IconPainter.SignalIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(signalIcon);
		logicGroup.AddChild(signalIcon);
		switchIcon = new IconPainter.SwitchIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(switchIcon);
		logicGroup.AddChild(switchIcon);
		gateIcon = new IconPainter.GateIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(gateIcon);
		logicGroup.AddChild(gateIcon);
		toggleBarIcon = new IconPainter.ToggleBarIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(toggleBarIcon);
		logicGroup.AddChild(toggleBarIcon);
		editGroup.Select();
		if (SessionRunner.Instance.ActiveConsole.IsTouchEnabled)
		{
			cellTool.Select();
		}
		else
		{
			playerStartTool.Select();
		}
		saveIcon.Select();
		storageIcon.Select();
		lockIcon.Select();
		//Advanced Menu
		float sideY = 0;
		sideToolbar = new LayoutConstants.ToggleIconButton(IconControl.IconStyle.Left, 24);
		AddListener(sideToolbar);
		exitButton = new IconPainter.CornerIcon(sideY); sideY += 24;
		sideToolbar.AddChild(exitButton);
		sideY += 2.5f;
		newButton = new IconPainter.FlagIcon(sideY); sideY += 24;
		sideToolbar.AddChild(newButton);
		openButton = new IconPainter.ArrowIcon(sideY); sideY += 24;
		sideToolbar.AddChild(openButton);
		saveButton = new IconPainter.ShieldIcon(sideY); sideY += 24;
		sideToolbar.AddChild(saveButton);
		saveAsButton = new IconPainter.DoorIcon(sideY); sideY += 24;
		sideToolbar.AddChild(saveAsButton);
		sideY += 2.5f;
		playButton = new IconPainter.TriangleIcon(sideY); sideY += 24;
		sideToolbar.AddChild(playButton);
		sideY += 2.5f;
		shoeButton = new IconPainter.ShoeIcon(sideY); sideY += 24;
		sideToolbar.AddChild(shoeButton);
		mirroredShoeButton = new IconPainter.MirroredShoeIcon(sideY); sideY += 24;
		sideToolbar.AddChild(mirroredShoeButton);
		noticeDialog = new ModalDialog((ControlData)HudTheme.Instance);
		exitConfirmDialog = new ModalDialog((ControlData)HudTheme.Instance);
		newMapConfirmDialog = new ModalDialog((ControlData)HudTheme.Instance);
		openConfirmDialog = new ModalDialog((ControlData)HudTheme.Instance);

		statusGauge = new StatusGauge(); AddListener(statusGauge);

		//Map selection
		mapSelector = new SaveSlotPanel(this);

		//Map Exporter
		mapExporter = new LoadSlotPanel(this);
	}

	uint GetTimerCount() { return map.TimerCount; }

	public override void OnUpdate()
	{
		//Check we've got a map loaded
		if (map == null)
			NewMap();
	}

	public override void OnPreUpdate(bool active)
	{
		InputState input = SessionRunner.Instance.Source;
		if (panStart.HasValue)
		{
			BoundingBox pointer = input.GetButtonState(1);
			if (pointer.IsVisible)
			{
				pointer = view.Transform(pointer, false);
				view.SetOffset(panStart.Value.X + (pointer.X2 - pointer.X1), panStart.Value.Y + (pointer.Y2 - pointer.Y1));
			}
			else
			{ panStart = null; }
		}
		// Two Finger
		if (twoFingerPanStart.HasValue && input.IsTouchDown(0) && input.IsTouchDown(1))
		{
			BoundingBox first = view.Transform(input.GetTouchState(0), false);
			BoundingBox second = view.Transform(input.GetTouchState(1), false);
			Vec2 currentMid = Midpoint(new Vec2(first.X2, first.Y2), new Vec2(second.X2, second.Y2));
			Vec2 startMid = Midpoint(new Vec2(first.X1, first.Y1), new Vec2(second.X1, second.Y1));
			view.SetOffset(twoFingerPanStart.Value.X + (currentMid.X - startMid.X), twoFingerPanStart.Value.Y + (currentMid.Y - startMid.Y));
		}
		//Keyboard
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_LeftArrow))
		{ view.Translate(-5, 0); }
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_RightArrow))
		{ view.Translate(5, 0); }
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_UpArrow))
		{ view.Translate(0, -5); }
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_DownArrow))
		{ view.Translate(0, 5); }
		statusGauge.Bind(138, map.StatusValue);
	}

	Vec2 Midpoint(Vec2 start, Vec2 end)
	{
		var half = Vec2.Difference(end, start); half.Scale(0.5f);
		return Vec2.Sum(start, half);
	}

	public override void Deactivate()
	{
	}

	public override void OnDraw(IScreenRenderer renderer)
	{
		if (Progress != 100 && NextActor != null)
		{
			NextActor.Render(renderer);
			renderer.SetTint(new RgbaColor(0, 0, 0, ProgressFraction));
		}
		else
		{
			renderer.Clear(new RgbColor(0, 0, 0));
		}
		spriteBatch.Begin(7, TextStyle.Blended);
		//World From Top - Grid
		view.DrawGrid(spriteBatch);
		spriteBatch.Accept(renderer);
		//World From Top - Contents
		AffineMatrix matrix;
		matrix = new AffineMatrix();
		matrix.SetIdentity();
		matrix.RotateZ(map.Time);
		matrix.Translate(-view.OffsetX, -view.OffsetY, 0);
		bodyScene.Transform = matrix;
		bodyScene.ApplyTransform();
		spriteBatch.Begin(5, TextStyle.Blended);
		bodyScene.Draw(spriteBatch, 1);
		spriteBatch.Accept(renderer);
		spriteBatch.Begin(6, TextStyle.Blended);
		map.ProcessFrame(view, spriteBatch, renderer, true);
		spriteBatch.Accept(renderer);

		IViewport bounds = renderer.Bounds;
		float y = (bounds.Height * 0.08f) * 1;
		float x = y * 0.5f;
		renderer.DrawTextLayout(2, ((x * 0.8f)), bounds.Left, bounds.Top, bounds.Width, x, storageRootText, TextAlign.TopLeft, TextStyle.Normal, new RgbaColor(0, 255, 255, 192), false);
		RgbaColor nameColour = new RgbaColor(255, 128, 0);
		if (map.IsDirty == false)
		{
			nameColour = new RgbaColor(0, 255, 0);
		}
		renderer.DrawTextLayout(2, (y * 0.8f), bounds.Left, bounds.Top + x, bounds.Width, y, mapName, TextAlign.TopLeft, TextStyle.Normal, nameColour, false);
	}

	public override void OnAfterDraw(IScreenRenderer renderer, bool deferFlush)
	{
		if (IsVisible && IsPaused == false)
		{
			view.Pointer = new Vec2(0, 0);
			//Multi Touch
			InputState input = SessionRunner.Instance.Source;
			if (input.IsTouchDown(0) && twoFingerPanStart.HasValue == false)
			{ PreviewTool(renderer, input.GetTouchState(0)); }
			if (input.IsButtonDown(0))
			{ PreviewTool(renderer, input.GetButtonState(0)); }
			if (deferFlush == false)
			{ renderer.DrawPointer(); }
			IconPainter.IIconRenderer tool = toolGroup.SelectedItem as IconPainter.IIconRenderer;

			if (tool != null)
			{
				if (SessionRunner.Instance.Source.HasGamepad)
				{
					tool.DrawCursor(view, renderer, SessionRunner.Instance.Source.PointerX, SessionRunner.Instance.Source.PointerY);
				}
			}
		}
		if (showHelp == true)
		{
			DrawHelpOverlay(renderer);
		}
	}

	void DrawHelpOverlay(IScreenRenderer renderer)
	{
		renderer.DrawGradientQuad((this.mainToolbar.X + this.mainToolbar.Width), ((renderer.Bounds.Top)), ((renderer.Bounds.Width) - this.mainToolbar.Width - this.sideToolbar.Width), (renderer.Bounds.Height), TextStyle.Normal, new RgbaColor(16, 16, 16, 192), new RgbaColor(8, 8, 8, 160), new RgbaColor(8, 8, 8, 160), new RgbaColor(0, 0, 0, 128));
		for (uint index = 0; index < this.mainToolbar.ChildCount; ++index)
		{
			RectItem item = this.mainToolbar.GetChild(index) as RectItem;
			if (item != null && item.IsVisible)
			{
				var toggle = item as ToggleItem;
				if (toggle != null)
				{
					if (toggle.IsSelected)
					{
						renderer.DrawTextAligned(2, 5, this.mainToolbar.X + this.mainToolbar.Width + item.Width * 0.25f, item.Y, item.Width, item.Height, item.TextureId, TextAlign.Left, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null);
					}
				}
				else
				{
					renderer.DrawTextAligned(2, 5, this.mainToolbar.X, item.Y, item.Width, item.Height, item.TextureId, TextAlign.TopRight, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null);
				}
			}
		}
		//Other Menu Stuff
		for (uint index = 0; index < this.sideToolbar.ChildCount; ++index)
		{
			var item = this.sideToolbar.GetChild(index) as RectItem;
			if (item != null && item.IsVisible)
			{ renderer.DrawTextAligned(2, 5, (item.X - 250 - item.Width * 0.25f), item.Y, 250, item.Height, item.TextureId, TextAlign.BottomLeft, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null); }
		}
		renderer.DrawTextAligned(2, 4, (renderer.Bounds.CenterX), renderer.Bounds.Top + renderer.Bounds.Height * 0.1f, renderer.Bounds.Width * 0.25f, renderer.Bounds.Height, 137, TextAlign.None, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null);
	}

	public override void OnCommit(Widget widget)
	{
		if (widget == exitButton)
		{ RequestExit(); }
		if (widget == newButton)
		{ RequestNewMap(); }
		if (widget == openButton)
		{ RequestOpenMap(); }
		if (widget == saveButton)
		{ SaveMap(); }
		if (widget == saveAsButton)
		{ ShowSaveAs(); }
		if (widget == playButton)
		{ PlayTest(); }
		if (widget == shoeButton)
		{ map.ApplyShoe(); }
		if (widget == mirroredShoeButton)
		{ map.ApplyMirroredShoe(); }
		if (widget == labelButton)
		{ map.ApplyLabel(); }
		if (widget == timerButton)
		{ map.CycleTimer(); }
		if (widget == helpButton)
		{ showHelp = (showHelp == false); }
	}

	public override void AddItem(ModalDialog dialog)
	{
		if (dialog == exitConfirmDialog) { Exit(); }
		if (dialog == newMapConfirmDialog) { NewMap(); }
		if (dialog == openConfirmDialog) { ShowMapSelector(); }
	}

	public override void OnKeyDown(SimpleEngineDotNet.FixedControl control)
	{ }

	public override void OnKeyUp(SimpleEngineDotNet.FixedControl control)
	{
		if (control == SimpleEngineDotNet.FixedControl.Reserved_Escape)
		{ RequestExit(); }
	}

	public override void OnPointerDown(uint button, BoundingBox box)
	{
		if (button == 1)
		{
			box = view.Transform(box, false);
			panStart = new Vec2(view.OffsetX, view.OffsetY);
		}
	}

	public override void OnPointerPressed(uint button, BoundingBox box)
	{
		if (button == 0)
		{ ApplyTool(box); }
		if (button == 1)
		{
			if (panStart.HasValue == true)
			{ panStart = null; }
		}
	}

	public override void OnPointerMove(uint button, BoundingBox box)
	{
		InputState input = SessionRunner.Instance.Source;
		if (button == 1 && input.IsTouchDown(0))
		{
			if (input.GetTouchState(0).FrameId <= 250)
			{
				twoFingerPanStart = new Vec2(view.OffsetX, view.OffsetY);
			}
		}
	}

	public override void OnPointerReleased(uint button, BoundingBox box)
	{
		if (twoFingerPanStart.HasValue == true)
		{
			if (button == 0 || button == 1)
			{
				SessionRunner.Instance.Source.ResetTouches();
				twoFingerPanStart = null;
			}
		}
		else
		{
			if (button == 0)
			{ ApplyTool(box); }
		}
	}

	void RequestExit()
	{
		if (map.IsDirty == true)
		{
			exitConfirmDialog.ShowChoice(this, 97u, 0, 1);
		}
		else
		{ Exit(); }
	}

	void Exit()
	{ StartTransitionWith(GameServices.Instance.SettingsStore, DefaultSpeed, 100, false); }

	void PreviewTool(IScreenRenderer renderer, BoundingBox box)
	{
		if (IsOverToolbar(box))
			return;
		IconPainter.IIconRenderer tool = toolGroup.SelectedItem as IconPainter.IIconRenderer;
		if (tool != null)
		{
			tool.DrawPreview(view, renderer, map, box);
		}
	}

	void ApplyTool(BoundingBox box)
	{
		if (IsOverToolbar(box))
			return;
		if (statusGauge.IsValid == false)
		{
			noticeDialog.ShowNotice(this, 106u, 0);
			return;
		}
		IconPainter.IIconRenderer tool = toolGroup.SelectedItem as IconPainter.IIconRenderer;
		if (tool != null)
		{
			tool.Place(view, map, box);
		}
	}

	bool IsOverToolbar(BoundingBox box)
	{
		if (HitAnyListener(box.X2, box.Y2) || HitAnyListener(box.X1, box.Y1))
			return true;
		return false;
	}

	void RequestNewMap()
	{
		if (map.IsDirty == true)
		{
			uint messageId;
			if (mapName.ToString() == "")
			{ messageId = 98; }
			else
			{ messageId = 99; }
			newMapConfirmDialog.ShowChoice(this, messageId, 2, 3);
			return;
		}
		NewMap();
	}

	void NewMap()
	{
		map = new EditableLevelMap();
		view = new HudOverlayRenderer(false);
		mapName.Length = 0;
		mapName.Append("");
	}

	void RequestOpenMap()
	{
		if (map.IsDirty == true)
		{
			uint messageId;
			if (mapName.ToString() == "")
			{ messageId = 98; }
			else
			{ messageId = 99; }
			openConfirmDialog.ShowChoice(this, messageId, 2, 3);
			return;
		}
		ShowMapSelector();
	}

	void ShowMapSelector()
	{ StartTransitionWith(mapSelector, HalfDefaultSpeed, 100, false); }

	void SaveMap()
	{
		if (statusGauge.IsValid == false)
		{
			noticeDialog.ShowNotice(this, 105u, 0);
			return;
		}
		if (mapName.ToString() == "")
		{
			ShowSaveAs();
			return;
		}
		try { map.SaveMap(StorageLocation, mapName.ToString()); }
		catch (Exception ex)
		{ noticeDialog.ShowNoticeText(this, new StringBuilder(ex.Message), 0); }
	}

	void ShowSaveAs()
	{
		if (statusGauge.IsValid == false)
		{
			noticeDialog.ShowNotice(this, 105u, 0);
			return;
		}
		StartTransitionWith(mapExporter, HalfDefaultSpeed, 100, false);
	}

	void PlayTest()
	{
		if (mapName.ToString() == "" || map.IsDirty)
		{
			noticeDialog.ShowNotice(this, 104, 0);
			return;
		}
		GameSession.Instance.StartSession(true, storageLocation, mapName.ToString(), "");

		StartTransitionWith(GameServices.Instance.ProgressTracker, 0.5f, 100, false);
	}

	public void LoadMap(string name)
	{
		NewMap();
		map = new EditableLevelMap(storageLocation, name, false);
		mapName.Length = 0;
		mapName.Append(name);
	}

	public void SaveMapAs(string name)
	{
		mapName.Length = 0; mapName.Append(name); map.SaveMap(storageLocation, name);
	}
}
