using SimpleEngineDotNet;

internal class OptionsPanel : BaseMenuScreen
{
	private CachedTextDrawable titleLabel;
	private CachedTextDrawable firstLabel;
	private SliderControl firstSlider;
	private CachedTextDrawable secondLabel;
	private SliderControl secondSlider;
	private Button resetButton;
	private Button backButton;

	public override void OnInitialize()
	{
		base.OnInitialize();

		titleLabel = new CachedTextDrawable(HudTheme.Instance.LargeFrame, 52);
		AddItem(titleLabel, true);
		AddItem(new Spacer2(HudTheme.Instance, 2), true);
		firstLabel = new CachedTextDrawable(HudTheme.Instance, 53);
		AddItem(firstLabel, true);

		// First slider
		firstSlider = new SliderControl(HudTheme.Instance);
		AddItem(firstSlider, true);
		AddItem(new Spacer2(HudTheme.Instance), true);
		secondLabel = new CachedTextDrawable(HudTheme.Instance, 54);
		AddItem(secondLabel, true);

		// Second slider
		secondSlider = new SliderControl(HudTheme.Instance);
		AddItem(secondSlider, true);
		AddItem(new Spacer2(HudTheme.Instance, 2), true);

		resetButton = new Button(HudTheme.Instance.HeaderBar, 55);
		AddItem(resetButton, true);
		backButton = new Button(HudTheme.Instance.HeaderBar, 4);
		AddItem(backButton, true);
		backButton.PosY = Height - backButton.SizeY;
	}

	public override void OnStart()
	{
		firstSlider.Percent = SessionRunner.Instance.SoundOutput.MasterVolume;
		secondSlider.Percent = SessionRunner.Instance.SoundOutput.MusicVolume;
	}

	public override void TickCountdown()
	{
		if (firstSlider.IsInside && SessionRunner.Instance.FrameCount % 60 == 0)
		{
			SessionRunner.Instance.SoundOutput.PlayTone(
				1,
				4,
				35.0f,
				1
			);
		}
	}

	public override void OnItemFocused(Entity item)
	{
		if (ReferenceEquals(item, firstSlider))
		{
			SessionRunner.Instance.SoundOutput.MasterVolume = firstSlider.Percent;
		}
		else if (ReferenceEquals(item, secondSlider))
		{
			SessionRunner.Instance.SoundOutput.MusicVolume = secondSlider.Percent;
		}
	}

	public override void OnItemActivated(Entity item)
	{
		if (ReferenceEquals(item, resetButton))
		{
			firstSlider.Percent = SessionRunner.Instance.SoundOutput.ResetMasterVolume();
			secondSlider.Percent = SessionRunner.Instance.SoundOutput.ResetMusicVolume();
		}

		if (ReferenceEquals(item, backButton))
		{
			Close();
		}
	}

	public override void Close()
	{
		TransitionTo(GameServices.Instance.SpriteAtlas, false);
	}
}
