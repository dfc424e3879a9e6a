/*
 * Implements the level editor screen. It builds two toolbars of tool and command icons, and lets
 * the user pan with the secondary button, two touches or the arrow keys. It previews the active
 * tool while a pointer is held and applies it on release. It also draws the grid, the map and the
 * map's name. The screen works on one EditableLevelMap and one HudOverlayRenderer view for a fixed
 * storage location, and NewMap and LoadMap replace both. Commands that could lose unsaved edits go
 * through confirmation dialogs, and OnDialogConfirmed carries out the action once confirmed.
 * OnStart creates every control the other methods use, and OnActivate makes sure a map exists.
 */
using System;
using System.Linq;
using System.Text;
using RetroRatRace.GameWorld.Entities;

internal class MapEditorScreen : Dialog
{
	const string NewMapLabel = "<new map>";
	LevelMap.MapStorageLocations storageLocation;
	/// <summary>
	/// Storage root path text drawn above the map name; OnStart builds it from storageLocation.
	/// </summary>
	StringBuilder storageRootText;
	/// <summary>
	/// The map being edited. It stays null until OnActivate or LoadMap creates one, and the update,
	/// draw and command handlers below read it directly.
	/// </summary>
	EditableLevelMap map;
	HudOverlayRenderer view;
	IconControl mainToolbar;
	/// <summary>
	/// Each ForwardingIcon groups a column of tool icons. The tool used for previewing, placing and
	/// drawing the gamepad cursor is taken from selectGroup.ActiveGroup.
	/// </summary>
	IconPainter.ForwardingIcon selectGroup;
	IconPainter.IconBase selectTool, addSelectTool, toggleSelectTool, removeSelectTool;
	RectItem selectAllButton;
	IconPainter.ForwardingIcon lineGroup;
	IconPainter.IconBase wireTool, bumperTool, barrierTool, tintZoneTool;
	IconPainter.ForwardingIcon objectGroup;
	IconPainter.IconBase exitPortalTool;
	IconPainter.IconBase medalMarkerTool;
	IconPainter.IconBase textLabelTool;
	IconPainter.IconBase colorBandTool;
	IconPainter.ForwardingIcon logicGroup;
	IconPainter.IconBase timedSwitchTool;
	IconPainter.IconBase pressurePadTool;
	IconPainter.IconBase signalConverterTool;
	IconPainter.IconBase delaySwitchTool;
	IconPainter.IconBase counterTool;
	RectItem deleteButton, helpButton;
	/// <summary>
	/// Flipped by the help button; while it is true, OnAfterDraw draws the label overlay.
	/// </summary>
	bool showHelp;
	IconControl sideToolbar;
	RectItem exitButton;
	RectItem newButton;
	RectItem openButton;
	RectItem saveButton;
	RectItem saveAsButton;
	RectItem playButton;
	RectItem undoButton;
	RectItem redoButton;
	ModalDialog noticeDialog, exitConfirmDialog, newMapConfirmDialog, openConfirmDialog;
	StatusGauge propertyPanel;
	SaveSlotPanel mapSelector;
	LoadSlotPanel saveAsScreen;

	/// <summary>
	/// Current map name. An empty name means the map has not been loaded or saved under a name;
	/// SaveMap, PlayTest and the confirmation prompts test for this.
	/// </summary>
	StringBuilder mapName = new StringBuilder("");
	Scene bodyScene = ShotController.BuildBodyMesh();
	SpriteBatch spriteBatch = new SpriteBatch("EditWorld.DrawWorld", 1500, false);

	/// <summary>
	/// View offset saved when a secondary-button pan starts; a non-null value means a pan is in
	/// progress.
	/// </summary>
	Vec2? panStart = null;
	/// <summary>
	/// View offset saved when a second touch lands soon after the first; a non-null value means a
	/// two-finger pan is in progress.
	/// </summary>
	Vec2? twoFingerPanStart = null;

	public MapEditorScreen(LevelMap.MapStorageLocations location) : base()
	{
		storageLocation = location;
	}

	public LevelMap.MapStorageLocations StorageLocation { get { return storageLocation; } }

	public override uint SpriteSheetId { get { return 7; } }

	public override void OnStart()
	{
		//Setup UI's
		storageRootText = new StringBuilder(LevelMap.GetStorageRoot(storageLocation));
		// y is the running vertical offset for main toolbar entries. Each group or button takes 24
		// units, and a 2.5 gap is added before delete and before help. Example: the four groups
		// end at 96, delete sits at 98.5 and help at 125.
		float y = 0;
		mainToolbar = new LayoutConstants.ToggleIconButton(IconControl.IconStyle.Top, 48);
		AddPanel(mainToolbar);
		selectGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(selectGroup);
		lineGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(lineGroup);
		objectGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(objectGroup);
		logicGroup = new IconPainter.ForwardingIcon(y); y += 24;
		mainToolbar.AddChild(logicGroup);
		y += 2.5f;
		// The delete button is given GetSelectedCount as its count source; since that method reads
		// the map field, it follows whichever map is current.
		deleteButton = new IconPainter.TimerIcon(y, new IconPainter.TimerIcon.CountProvider(GetSelectedCount));
		y += 24;
		mainToolbar.AddChild(deleteButton);
		y += 2.5f;
		helpButton = new IconPainter.GearIcon(y);
		y += 24;
		mainToolbar.AddChild(helpButton);
		// Each group's tools stack from that group's own offset, one every 24 units, and each tool
		// is added to both the toolbar and its group.
		float selectY = selectGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		selectTool = new IconPainter.ModifierIcon(24, selectY, SelectMode.Replace);
		selectY += 24;
		mainToolbar.AddChild(selectTool);
		selectGroup.AddChild(selectTool);
		addSelectTool = new IconPainter.ModifierIcon(24, selectY, SelectMode.Add);
		selectY += 24;
		mainToolbar.AddChild(addSelectTool);
		selectGroup.AddChild(addSelectTool);
		toggleSelectTool = new IconPainter.ModifierIcon(24, selectY, SelectMode.Toggle);
		selectY += 24;
		mainToolbar.AddChild(toggleSelectTool);
		selectGroup.AddChild(toggleSelectTool);
		removeSelectTool = new IconPainter.ModifierIcon(24, selectY, SelectMode.Remove);
		selectY += 24;
		mainToolbar.AddChild(removeSelectTool);
		selectGroup.AddChild(removeSelectTool);
		selectAllButton = new IconPainter.LabelIcon(24, selectY);
		selectY += 24;
		mainToolbar.AddChild(selectAllButton);
		selectGroup.AddChild(selectAllButton);
		float lineY = lineGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		wireTool = new IconPainter.SaveIcon(24, lineY);
		lineY += 24;
		mainToolbar.AddChild(wireTool);
		lineGroup.AddChild(wireTool);
		bumperTool = new IconPainter.CopyIcon(24, lineY);
		lineY += 24;
		mainToolbar.AddChild(bumperTool);
		lineGroup.AddChild(bumperTool);
		barrierTool = new IconPainter.DeleteIcon(24, lineY);
		lineY += 24;
		mainToolbar.AddChild(barrierTool);
		lineGroup.AddChild(barrierTool);
		tintZoneTool = new IconPainter.HighlightIcon(24, lineY);
		lineY += 24;
		mainToolbar.AddChild(tintZoneTool);
		lineGroup.AddChild(tintZoneTool);
		float objectY = objectGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		exitPortalTool = new IconPainter.StorageIcon(24, objectY, storageLocation);
		objectY += 24;
		mainToolbar.AddChild(exitPortalTool);
		objectGroup.AddChild(exitPortalTool);
		medalMarkerTool = new IconPainter.StorageMedalIcon(24, objectY, storageLocation);
		objectY += 24;
		mainToolbar.AddChild(medalMarkerTool);
		objectGroup.AddChild(medalMarkerTool);
		textLabelTool = new IconPainter.LogIcon(24, objectY);
		objectY += 24;
		mainToolbar.AddChild(textLabelTool);
		objectGroup.AddChild(textLabelTool);
		colorBandTool = new IconPainter.CrossIcon(24, objectY);
		objectY += 24;
		mainToolbar.AddChild(colorBandTool);
		objectGroup.AddChild(colorBandTool);
		float logicY = logicGroup.OffsetY;
		mainToolbar.AddChild(new Spacer());
		timedSwitchTool = new IconPainter.LockIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(timedSwitchTool);
		logicGroup.AddChild(timedSwitchTool);
		pressurePadTool = new IconPainter.SignalIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(pressurePadTool);
		logicGroup.AddChild(pressurePadTool);
		signalConverterTool = new IconPainter.SwitchIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(signalConverterTool);
		logicGroup.AddChild(signalConverterTool);
		delaySwitchTool = new IconPainter.GateIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(delaySwitchTool);
		logicGroup.AddChild(delaySwitchTool);
		counterTool = new IconPainter.ToggleBarIcon(24, logicY);
		logicY += 24;
		mainToolbar.AddChild(counterTool);
		logicGroup.AddChild(counterTool);
		// Initial selection makes the line group active and gives every group a default tool.
		// Touch devices start with the Replace selection mode, other devices with Add.
		lineGroup.Select();
		if (SessionRunner.Instance.ActiveConsole.IsTouchEnabled)
		{
			selectTool.Select();
		}
		else
		{
			addSelectTool.Select();
		}
		wireTool.Select();
		exitPortalTool.Select();
		timedSwitchTool.Select();
		//Advanced Menu
		float sideY = 0;
		// The side toolbar uses the same 24-unit spacing, with 2.5-unit gaps separating exit, the
		// file commands, play, and undo/redo.
		sideToolbar = new LayoutConstants.ToggleIconButton(IconControl.IconStyle.Left, 24);
		AddPanel(sideToolbar);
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
		undoButton = new IconPainter.ShoeIcon(sideY); sideY += 24;
		sideToolbar.AddChild(undoButton);
		redoButton = new IconPainter.MirroredShoeIcon(sideY); sideY += 24;
		sideToolbar.AddChild(redoButton);
		noticeDialog = new ModalDialog(HudTheme.Instance);
		exitConfirmDialog = new ModalDialog(HudTheme.Instance);
		newMapConfirmDialog = new ModalDialog(HudTheme.Instance);
		openConfirmDialog = new ModalDialog(HudTheme.Instance);

		// The property panel's IsValid flag gates placing, Save and Save As.
		propertyPanel = new StatusGauge(); AddPanel(propertyPanel);

		//Map selection
		mapSelector = new SaveSlotPanel(this);

		//Save As
		saveAsScreen = new LoadSlotPanel(this);
	}

	/// <summary>
	/// Count source for the delete button; it needs a map to be loaded.
	/// </summary>
	uint GetSelectedCount() { return map.SelectedCount; }

	/// <summary>
	/// A blank map is created only when none exists, so a map set earlier, including one from
	/// LoadMap, is kept on reactivation.
	/// </summary>
	public override void OnActivate()
	{
		//Check we've got a map loaded
		if (map == null)
			NewMap();
	}

	public override void OnPreUpdate(bool hasHover)
	{
		InputState input = SessionRunner.Instance.Source;
		// Secondary-button pan: the span from X1/Y1 to X2/Y2 of the pointer box, converted by
		// view.Transform, is added to the offset saved at press time. Example: a saved X of 10 and
		// a drag from 100 to 130 give an offset X of 40. Releasing the button ends the pan.
		if (panStart.HasValue)
		{
			BoundingBox pointer = input.GetButtonState(1);
			if (pointer.IsDown)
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
			// The two-finger pan moves the view by how far the midpoint of the two touches has
			// moved from its starting point, relative to the offset saved in OnTouchDown. It runs
			// only while both touches are held.
			BoundingBox first = view.Transform(input.GetTouchState(0), false);
			BoundingBox second = view.Transform(input.GetTouchState(1), false);
			Vec2 currentMid = Midpoint(new Vec2(first.X2, first.Y2), new Vec2(second.X2, second.Y2));
			Vec2 startMid = Midpoint(new Vec2(first.X1, first.Y1), new Vec2(second.X1, second.Y1));
			view.SetOffset(twoFingerPanStart.Value.X + (currentMid.X - startMid.X), twoFingerPanStart.Value.Y + (currentMid.Y - startMid.Y));
		}
		//Keyboard
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_LeftArrow))
		{ view.Translate(-HudOverlayRenderer.DefaultStep, 0); }
		// Each held arrow key, including the left one checked just above, moves the view by
		// DefaultStep on every update, so opposite keys cancel out.
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_RightArrow))
		{ view.Translate(HudOverlayRenderer.DefaultStep, 0); }
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_UpArrow))
		{ view.Translate(0, -HudOverlayRenderer.DefaultStep); }
		if (input.IsControlDown(SimpleEngineDotNet.FixedControl.Key_DownArrow))
		{ view.Translate(0, HudOverlayRenderer.DefaultStep); }
		// The property panel is rebound to the map's current property target on every update, so
		// it follows selection changes and map replacement.
		propertyPanel.Bind(138, map.PropertyTarget);
	}

	/// <summary>
	/// Computed as start plus half of (end - start); for example, (0,0) and (4,2) give (2,1).
	/// </summary>
	Vec2 Midpoint(Vec2 start, Vec2 end)
	{
		var half = Vec2.Difference(end, start); half.Scale(0.5f);
		return Vec2.Sum(start, half);
	}

	public override void Deactivate()
	{
	}

	public override void OnDraw(Renderer2 renderer)
	{
		// During a transition (Progress not 100) with a screen underneath, that screen is drawn
		// first and tinted using ProgressFraction as the alpha. Otherwise the screen is cleared to
		// black.
		if (Progress != 100 && ActorBelow != null)
		{
			ActorBelow.Render(renderer);
			renderer.SetTint(new RgbaColor(0, 0, 0, ProgressFraction));
		}
		else
		{
			renderer.Clear(new RgbColor(0, 0, 0));
		}
		// Drawing takes three batched passes: the grid, then the body mesh transformed by the
		// map's start angle and the negated view offset, then the map contents. Each pass is begun
		// and handed to the renderer before the next one starts.
		spriteBatch.Begin(7, TextStyle.Normal);
		//World From Top - Grid
		view.DrawGrid(spriteBatch);
		spriteBatch.Accept(renderer);
		//World From Top - Contents
		AffineMatrix matrix = new AffineMatrix();
		matrix.SetIdentity();
		matrix.RotateZ(map.StartAngle);
		matrix.Translate(-view.OffsetX, -view.OffsetY, 0);
		bodyScene.Transform = matrix;
		bodyScene.ApplyTransform();
		spriteBatch.Begin(5, TextStyle.Normal);
		bodyScene.Draw(spriteBatch, 1);
		spriteBatch.Accept(renderer);
		spriteBatch.Begin(6, TextStyle.Normal);
		map.Draw(view, spriteBatch, renderer, true);
		spriteBatch.Accept(renderer);

		HitTestTarget bounds = renderer.Bounds;
		// Header text is sized from the renderer height: the name line is 8% of it and the storage
		// root line half that, drawn above the name. Example: a height of 720 gives a 57.6 name
		// line and a 28.8 root line, with text at 0.8 of each.
		float nameHeight = bounds.Height * 0.08f;
		float rootHeight = nameHeight * 0.5f;
		renderer.DrawTextLayout(2, rootHeight * 0.8f, bounds.Left, bounds.Top, bounds.Width, rootHeight, storageRootText, TextAlign.TopLeft, TextStyle.Normal, new RgbaColor(0, 255, 255, 192), false);
		RgbaColor nameColour = new RgbaColor(255, 128, 0);
		// The name is drawn green when the map has no unsaved changes and orange when it is dirty.
		if (map.IsDirty == false)
		{
			nameColour = new RgbaColor(0, 255, 0);
		}
		renderer.DrawTextLayout(2, nameHeight * 0.8f, bounds.Left, bounds.Top + rootHeight, bounds.Width, nameHeight, mapName, TextAlign.TopLeft, TextStyle.Normal, nameColour, false);
	}

	public override void OnAfterDraw(Renderer2 renderer, bool hasHover)
	{
		// Tool previews are drawn only while the screen is visible and not in a transition, with
		// the outline offset reset to zero first.
		if (IsVisible && IsInTransition == false)
		{
			view.OutlineOffset = new Vec2(0, 0);
			//Multi Touch
			InputState input = SessionRunner.Instance.Source;
			// A held first touch previews the tool unless a two-finger pan is active; a held
			// primary button previews it as well.
			if (input.IsTouchDown(0) && twoFingerPanStart.HasValue == false)
			{ PreviewTool(renderer, input.GetTouchState(0)); }
			if (input.IsButtonDown(0))
			{ PreviewTool(renderer, input.GetButtonState(0)); }
			if (hasHover == false)
			{ renderer.DrawPointer(); }
			IconPainter.IIconRenderer tool = selectGroup.ActiveGroup as IconPainter.IIconRenderer;

			if (tool != null)
			{
				// With a gamepad, the active tool draws its own cursor at the pointer position.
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

	/// <summary>
	/// Shades the area between the two toolbars, then labels visible items from their TextId.
	/// Selected toggle items are labelled to the right of the main toolbar, and unselected toggles
	/// get no label. Non-toggle items are labelled right-aligned at the toolbar's position. Side
	/// toolbar items are labelled in a 250-wide box to their left. A final text block is placed
	/// near the top centre.
	/// </summary>
	void DrawHelpOverlay(Renderer2 renderer)
	{
		renderer.DrawGradientQuad(this.mainToolbar.X + this.mainToolbar.Width, renderer.Bounds.Top, renderer.Bounds.Width - this.mainToolbar.Width - this.sideToolbar.Width, renderer.Bounds.Height, TextStyle.Normal, new RgbaColor(16, 16, 16, 192), new RgbaColor(8, 8, 8, 160), new RgbaColor(8, 8, 8, 160), new RgbaColor(0, 0, 0, 128));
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
						renderer.DrawTextAligned(2, 5, this.mainToolbar.X + this.mainToolbar.Width + item.Width * 0.25f, item.Y, item.Width, item.Height, item.TextId, TextAlign.Left, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null);
					}
				}
				else
				{
					renderer.DrawTextAligned(2, 5, this.mainToolbar.X, item.Y, item.Width, item.Height, item.TextId, TextAlign.TopRight, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null);
				}
			}
		}
		//Other Menu Stuff
		for (uint index = 0; index < this.sideToolbar.ChildCount; ++index)
		{
			var item = this.sideToolbar.GetChild(index) as RectItem;
			if (item != null && item.IsVisible)
			{ renderer.DrawTextAligned(2, 5, item.X - 250 - item.Width * 0.25f, item.Y, 250, item.Height, item.TextId, TextAlign.BottomLeft, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null); }
		}
		renderer.DrawTextAligned(2, 4, renderer.Bounds.CenterX, renderer.Bounds.Top + renderer.Bounds.Height * 0.1f, renderer.Bounds.Width * 0.25f, renderer.Bounds.Height, 137, TextAlign.None, TextStyle.Normal, new RgbaColor(128, 255, 255, 255), null);
	}

	/// <summary>
	/// Handles a button press by comparing the widget with each stored button. Exit, new and open
	/// go through Request methods, which may ask for confirmation first.
	/// </summary>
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
		if (widget == undoButton)
		{ map.Undo(); }
		if (widget == redoButton)
		{ map.Redo(); }
		if (widget == selectAllButton)
		{ map.SelectAll(); }
		if (widget == deleteButton)
		{ map.DeleteSelected(); }
		if (widget == helpButton)
		{ showHelp = (showHelp == false); }
	}

	/// <summary>
	/// Runs the action that was waiting on a confirmation; each dialog corresponds to one action.
	/// </summary>
	public override void OnDialogConfirmed(ModalDialog dialog)
	{
		if (dialog == exitConfirmDialog) { Exit(); }
		if (dialog == newMapConfirmDialog) { NewMap(); }
		if (dialog == openConfirmDialog) { ShowMapSelector(); }
	}

	public override void OnKeyDown(SimpleEngineDotNet.FixedControl control)
	{ }

	/// <summary>
	/// Escape is handled on key release and behaves like the exit button.
	/// </summary>
	public override void OnKeyUp(SimpleEngineDotNet.FixedControl control)
	{
		if (control == SimpleEngineDotNet.FixedControl.Reserved_Escape)
		{ RequestExit(); }
	}

	/// <summary>
	/// A secondary button press saves the current offset as the pan origin; OnPreUpdate then moves
	/// the view while the button is held.
	/// </summary>
	public override void OnPointerDown(uint button, BoundingBox box)
	{
		if (button == 1)
		{
			box = view.Transform(box, false);
			panStart = new Vec2(view.OffsetX, view.OffsetY);
		}
	}

	/// <summary>
	/// Releasing the primary button applies the active tool to the pointer box; releasing the
	/// secondary button ends any pan.
	/// </summary>
	public override void OnPrimaryPointerUp(uint button, BoundingBox box)
	{
		if (button == 0)
		{ ApplyTool(box); }
		if (button == 1)
		{
			if (panStart.HasValue == true)
			{ panStart = null; }
		}
	}

	/// <summary>
	/// Touch 1 landing while touch 0 is down starts a two-finger pan only if touch 0's ElapsedTime
	/// is 250 or less. So a second finger added well after the first does not turn a single-touch
	/// action into a pan.
	/// </summary>
	public override void OnTouchDown(uint button, BoundingBox box)
	{
		InputState input = SessionRunner.Instance.Source;
		if (button == 1 && input.IsTouchDown(0))
		{
			if (input.GetTouchState(0).ElapsedTime <= 250)
			{
				twoFingerPanStart = new Vec2(view.OffsetX, view.OffsetY);
			}
		}
	}

	/// <summary>
	/// Lifting either finger of a two-finger pan ends the pan and resets touch state, and no tool
	/// is applied. Without a pan, lifting touch 0 applies the tool.
	/// </summary>
	public override void OnSecondaryPointerUp(uint button, BoundingBox box)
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

	/// <summary>
	/// Confirmation is asked for only when the map has unsaved changes.
	/// </summary>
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
	{ StartTransitionWith(GameServices.Instance.ResultsScreen, TransitionTime, 100, false); }

	void PreviewTool(Renderer2 renderer, BoundingBox box)
	{
		if (IsOverToolbar(box))
			return;
		IconPainter.IIconRenderer tool = selectGroup.ActiveGroup as IconPainter.IIconRenderer;
		if (tool != null)
		{
			tool.DrawPreview(view, renderer, map, box);
		}
	}

	void ApplyTool(BoundingBox box)
	{
		if (IsOverToolbar(box))
			return;
		// Placing is refused with a notice while the property panel holds invalid values.
		if (propertyPanel.IsValid == false)
		{
			noticeDialog.ShowNotice(this, 106u, 0);
			return;
		}
		IconPainter.IIconRenderer tool = selectGroup.ActiveGroup as IconPainter.IIconRenderer;
		if (tool != null)
		{
			tool.Place(view, map, box);
		}
	}

	/// <summary>
	/// True when either the box's start point (X1,Y1) or end point (X2,Y2) hits a panel.
	/// PreviewTool and ApplyTool use this so presses on toolbars do not edit the map.
	/// </summary>
	bool IsOverToolbar(BoundingBox box)
	{
		if (HitAnyPanel(box.X2, box.Y2) || HitAnyPanel(box.X1, box.Y1))
			return true;
		return false;
	}

	void RequestNewMap()
	{
		// When the map is dirty, the prompt text depends on whether the map has a name yet;
		// confirming it runs NewMap.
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

	/// <summary>
	/// Replaces both the map and the view, which also resets the pan offset. The name is cleared,
	/// so the next Save goes to Save As.
	/// </summary>
	void NewMap()
	{
		map = new EditableLevelMap();
		view = new HudOverlayRenderer(false);
		mapName.Length = 0;
		mapName.Append("");
	}

	void RequestOpenMap()
	{
		// Uses the same prompt choice as RequestNewMap; confirming it opens the map selector.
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
	{ StartTransitionWith(mapSelector, HalfTransitionTime, 100, false); }

	/// <summary>
	/// Saving needs valid properties, and an unnamed map is sent to Save As. An exception from the
	/// map's save is shown as a notice with its message instead of being passed on.
	/// </summary>
	void SaveMap()
	{
		if (propertyPanel.IsValid == false)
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
		if (propertyPanel.IsValid == false)
		{
			noticeDialog.ShowNotice(this, 105u, 0);
			return;
		}
		StartTransitionWith(saveAsScreen, HalfTransitionTime, 100, false);
	}

	/// <summary>
	/// Play testing needs a named map with no unsaved edits, because the session is started from
	/// the storage location and saved name, not from the map object being edited.
	/// </summary>
	void PlayTest()
	{
		if (mapName.ToString() == "" || map.IsDirty)
		{
			noticeDialog.ShowNotice(this, 104, 0);
			return;
		}
		GameSession.Instance.StartSession(true, storageLocation, mapName.ToString(), "");

		StartTransitionWith(GameServices.Instance.GameMenuPanel, 0.5f, 100, false);
	}

	/// <summary>
	/// NewMap resets the view and name first; the map loaded from storage then replaces the blank
	/// one, and the name is set.
	/// </summary>
	public void LoadMap(string name)
	{
		NewMap();
		map = new EditableLevelMap(storageLocation, name, false);
		mapName.Length = 0;
		mapName.Append(name);
	}

	/// <summary>
	/// The name is set before the save runs, and unlike SaveMap, this method does not catch
	/// exceptions from the save.
	/// </summary>
	public void SaveMapAs(string name)
	{
		mapName.Length = 0; mapName.Append(name); map.SaveMap(storageLocation, name);
	}
}
