/*
 * Base panel for choosing a map name from the editor's storage, with a text field, six radio
 * buttons paged over the stored names, previous and next labels, and OK and back buttons. Choosing
 * a radio copies its name into the field, and typing clears the radio selection, so the field
 * holds the name OK acts on. OK trims that name, rejects an empty one with error 101, and
 * otherwise calls the subclass's OnConfirm. Back transitions to the editor.
 */
using System;
using System.Linq;
using System.Text;
using SimpleEngineDotNet;

internal abstract class SlotNamePanel : MenuScreen
{
	private const int PageSize = 6;
	private MapEditorScreen editor;
	private CachedTextDrawable captionLabel;
	private TextInput nameInput;
	/// <summary>
	/// One radio per visible page slot; PageNavigator fills them from the name list.
	/// </summary>
	private RadioButton[] mapButtons = new RadioButton[PageSize];
	private PageNavigator pageNavigator;
	private StaticLabel previousLabel;
	private StaticLabel nextLabel;
	private Button okButton;
	private Button backButton;
	private ModalDialog messageDialog;

	/// <summary>
	/// The editor supplies the storage location, the background render and the return target.
	/// </summary>
	public SlotNamePanel(MapEditorScreen editor) : base(HudTheme.Instance)
	{
		this.editor = editor;
	}

	public override void OnInitialize()
	{
		base.OnInitialize();

		captionLabel = new CachedTextDrawable(HudTheme.Instance);
		AddItem(captionLabel, true);

		nameInput = new TextInput(HudTheme.Instance);
		AddItem(nameInput, true);

		for (int index = 0; index < PageSize; index++)
		{
			mapButtons[index] = new RadioButton(HudTheme.Instance);
			AddItem(mapButtons[index], true);
		}

		previousLabel = new StaticLabel(HudTheme.Instance, 82);
		AddItem(previousLabel, false);

		nextLabel = new StaticLabel(HudTheme.Instance, 83);
		AddItem(nextLabel, false);

		pageNavigator = new PageNavigator(previousLabel, nextLabel, mapButtons);

		okButton = new Button(HudTheme.Instance);
		okButton.SetId(0);
		AddItem(okButton, true);

		backButton = new Button(HudTheme.Instance);
		backButton.SetId(1);
		AddItem(backButton, true);

		messageDialog = new ModalDialog(HudTheme.Instance);
	}

	protected MapEditorScreen Editor
	{
		get { return editor; }
	}

	protected string Caption
	{
		set { captionLabel.SetText(value); }
	}

	public override void OnStart()
	{
		// Each start clears the field and reloads the name list, so maps saved since the last
		// visit appear.
		nameInput.SetText("");
		pageNavigator.SetLabels(LevelMap.ListMapNames(Editor.StorageLocation));
		GameServices.Instance.EffectsManager.ResetParticles(true);
	}

	public override void OnPostUpdate()
	{
		GameServices.Instance.EffectsManager.AdvanceParticles();
	}

	public override void DrawBackground(Renderer2 renderer)
	{
		if (IsVisible)
		{
			Editor.Render(renderer);
		}
		else
		{
			renderer.Clear(new RgbColor(0, 0, 0));
		}

		// Sparks fade with the transition; Progress 50 gives 0.5.
		GameServices.Instance.EffectsManager.DrawSparks(renderer, Progress / 100.0f);
	}

	public override void DrawFrame(Renderer2 renderer, float x, float y, float width, float height)
	{
		renderer.SetTint(new RgbaColor(0, 0, 0, 128).ScaleAlphaPercent(Progress));
	}

	public override void OnItemChanged(Entity item)
	{
		foreach (RadioButton button in mapButtons)
		{
			if (ReferenceEquals(item, button) && button.IsSelected)
			{
				nameInput.SetTextBuilder(button.TextBuilder);
			}
		}
	}

	public override void OnCharacterInput(Entity item)
	{
		if (ReferenceEquals(item, nameInput))
		{
			// The first radio serves as the handle for clearing its whole group.
			mapButtons[0].ClearGroupSelection();
		}
	}

	public override void OnItemActivated(Entity item)
	{
		if (ReferenceEquals(item, okButton))
		{
			// The trimmed text is written back into the field, so EnteredName has no surrounding
			// spaces.
			nameInput.SetText(nameInput.Text.Trim());

			if (nameInput.Text.Length == 0)
			{
				ShowError(
					101,
					""
				);
			}
			else
			{
				OnConfirm();
			}
		}

		if (ReferenceEquals(item, backButton))
		{
			Close();
		}
	}

	public override void Close()
	{
		StartTransitionWith(Editor, Editor.HalfTransitionTime, 100.0f, true);
	}

	protected abstract void OnConfirm();

	protected string EnteredName
	{
		get { return nameInput.Text; }
	}

	protected void ShowError(uint code, string message = "")
	{
		// With no message the notice shows only the text for the code; otherwise the registry
		// text, a separator string and the message are joined.
		if (message == "")
		{
			messageDialog.ShowNotice(this, code, 0);
		}
		else
		{
			StringBuilder text = new StringBuilder();
			text.Append(SessionRunner.Instance.Registry.GetText(code));
			text.Append(StringTable.Get(0x5192));
			text.Append(message);

			messageDialog.ShowNoticeText(this, text, 0);
		}
	}
}
