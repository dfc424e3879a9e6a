/*
 * Screen with master and music volume sliders bound to the session's sound output. OnStart copies
 * the current volumes into the sliders, each slider change writes its value back, and reset
 * restores the values the sound output returns. Back or Close returns to AudioMenuScreen.
 */
using SimpleEngineDotNet;

internal class OptionsPanel : BaseMenuScreen
{
	private CachedTextDrawable titleLabel;
	private CachedTextDrawable volumeLabel;
	private SliderControl volumeSlider;
	private CachedTextDrawable musicLabel;
	private SliderControl musicSlider;
	private Button resetButton;
	private Button backButton;

	public override void OnInitialize()
	{
		base.OnInitialize();

		titleLabel = new CachedTextDrawable(HudTheme.Instance.LargeTextStyle, 52);
		AddItem(titleLabel, true);
		AddItem(new Spacer2(HudTheme.Instance, 2), true);
		volumeLabel = new CachedTextDrawable(HudTheme.Instance, 53);
		AddItem(volumeLabel, true);

		// Volume slider
		volumeSlider = new SliderControl(HudTheme.Instance);
		AddItem(volumeSlider, true);
		AddItem(new Spacer2(HudTheme.Instance), true);
		musicLabel = new CachedTextDrawable(HudTheme.Instance, 54);
		AddItem(musicLabel, true);

		// Music slider
		musicSlider = new SliderControl(HudTheme.Instance);
		AddItem(musicSlider, true);
		AddItem(new Spacer2(HudTheme.Instance, 2), true);

		resetButton = new Button(HudTheme.Instance.SecondaryButton, 55);
		AddItem(resetButton, true);
		backButton = new Button(HudTheme.Instance.SecondaryButton, 4);
		AddItem(backButton, true);
		// Set after adding, so the back button sits flush with the panel's bottom edge using its
		// own height.
		backButton.PosY = Height - backButton.SizeY;
	}

	public override void OnStart()
	{
		volumeSlider.Percent = SessionRunner.Instance.SoundOutput.MasterVolume;
		musicSlider.Percent = SessionRunner.Instance.SoundOutput.MusicVolume;
	}

	public override void TickCountdown()
	{
		// While the volume slider has focus, a tone plays on every frame number divisible by 60,
		// so the master level can be heard during adjustment.
		if (volumeSlider.IsFocused && SessionRunner.Instance.FrameCount % 60 == 0)
		{
			SessionRunner.Instance.SoundOutput.PlayTone(
				1,
				4,
				35.0f,
				1
			);
		}
	}

	public override void OnItemChanged(Entity item)
	{
		if (ReferenceEquals(item, volumeSlider))
		{
			// Writes happen on every change, not on leaving, so the output tracks the slider live.
			SessionRunner.Instance.SoundOutput.MasterVolume = volumeSlider.Percent;
		}
		else if (ReferenceEquals(item, musicSlider))
		{
			SessionRunner.Instance.SoundOutput.MusicVolume = musicSlider.Percent;
		}
	}

	public override void OnItemActivated(Entity item)
	{
		if (ReferenceEquals(item, resetButton))
		{
			// The reset calls return the restored values, which are copied into the sliders so
			// display and output agree.
			volumeSlider.Percent = SessionRunner.Instance.SoundOutput.ResetMasterVolume();
			musicSlider.Percent = SessionRunner.Instance.SoundOutput.ResetMusicVolume();
		}

		if (ReferenceEquals(item, backButton))
		{
			Close();
		}
	}

	public override void Close()
	{
		TransitionTo(GameServices.Instance.AudioMenuScreen, false);
	}
}
