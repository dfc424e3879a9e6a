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
			if (!LevelMap.MapExists(Slot.StorageLocation, EnteredName))
			{
				ShowError(102);
				return;
			}

			Slot.LoadMap(EnteredName);
			StartTransitionWith(
				Slot,
				Slot.HalfTransitionTime,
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
