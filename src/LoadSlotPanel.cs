/*
 * Confirms a typed map name by saving the editor's map under it, then transitions back to the
 * editor. If a map of that name already exists, a choice dialog appears and the save waits for its
 * confirmation. Exceptions are shown as error 100 with their message.
 */
using System;
using SimpleEngineDotNet;

internal class LoadSlotPanel : SlotNamePanel
{
	private ModalDialog overwriteDialog;

	public LoadSlotPanel(MapEditorScreen editor) : base(editor) {}

	public override void OnInitialize()
	{
		base.OnInitialize();
		Caption = StringTable.Get(0x5186);
		overwriteDialog = new ModalDialog(HudTheme.Instance);
	}

	protected override void OnConfirm()
	{
		try
		{
			if (LevelMap.MapExists(Editor.StorageLocation, EnteredName))
			{
				// Returning here leaves the save to OnDialogConfirmed.
				overwriteDialog.ShowChoice(this, 103, 0, 1);
				return;
			}

			SaveEnteredMap();
		}
		catch (Exception ex)
		{
			ShowError(100, ex.Message);
			return;
		}
	}

	public override void OnDialogConfirmed(ModalDialog dialog)
	{
		if (ReferenceEquals(dialog, overwriteDialog))
		{
			try
			{
				SaveEnteredMap();
			}
			catch (Exception ex)
			{
				ShowError(100, ex.Message);
			}
		}
	}

	private void SaveEnteredMap()
	{
		Editor.SaveMapAs(EnteredName);
		StartTransitionWith(
			Editor,
			Editor.HalfTransitionTime,
			100.0f,
			true
		);
	}
}
