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
			if (LevelMap.MapExists(Slot.StorageLocation, EnteredName))
			{
				overwriteDialog.ShowChoice(this, 103, 0, 1);
				return;
			}

			StoreEnteredName();
		}
		catch (Exception ex)
		{
			ShowError(100, ex.Message);
			return;
		}
	}

	public override void AddItem(ModalDialog dialog)
	{
		if (ReferenceEquals(dialog, overwriteDialog))
		{
			try
			{
				StoreEnteredName();
			}
			catch (Exception ex)
			{
				ShowError(100, ex.Message);
			}
		}
	}

	private void StoreEnteredName()
	{
		Slot.SaveMapAs(EnteredName);
		StartTransitionWith(
			Slot,
			Slot.HalfTransitionTime,
			100.0f,
			true
		);
	}
}
