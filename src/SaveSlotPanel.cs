/*
 * Loads the editor map with the typed name and transitions back to the editor. A name with no
 * stored map shows error 102, and exceptions show error 100 with their message.
 */
using System;
using SimpleEngineDotNet;

internal class SaveSlotPanel : SlotNamePanel
{
	public SaveSlotPanel(MapEditorScreen editor) : base(editor) {}

	public override void OnInitialize()
	{
		base.OnInitialize();
		Caption = StringTable.Get(0x519C);
	}

	protected override void OnConfirm()
	{
		try
		{
			if (!LevelMap.MapExists(Editor.StorageLocation, EnteredName))
			{
				ShowError(102);
				return;
			}

			Editor.LoadMap(EnteredName);
			StartTransitionWith(
				Editor,
				Editor.HalfTransitionTime,
				100.0f,
				true
			);
		}
		catch (Exception ex)
		{
			ShowError(100, ex.Message);
			return;
		}
	}
}
