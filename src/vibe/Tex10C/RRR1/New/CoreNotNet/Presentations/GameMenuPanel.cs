using System;
using SimpleEngineDotNet;

internal class GameMenuPanel : Dialog
{
	private IconControl restartButton;
	private RectItem resumeIcon;
	private IconControl resumeButton;
	private RectItem restartIcon;

	public override void OnStart()
	{
		restartButton = new LayoutConstants.IconButton(IconControl.IconStyle.Primary);
		AddListener(restartButton);

		restartIcon = new IconPainter.LeftArrowIcon(0.0f);
		restartButton.AddChild(restartIcon);

		resumeButton = new LayoutConstants.IconButton(IconControl.IconStyle.Secondary);
		AddListener(resumeButton);

		resumeIcon = new IconPainter.RightArrowIcon(0.0f);
		resumeButton.AddChild(resumeIcon);
	}

	public override uint DefaultId
	{
		get { return 7; }
	}

	public override TextStyle DefaultStyle
	{
		get { return TextStyle.Additive; }
	}

	public override void OnUpdate()
	{
		GameSession.Instance.UpdateCamera();
	}

	public override void OnPreUpdate(bool paused)
	{
		GameSession.Instance.Step(!paused);
	}

	public override void Deactivate()
	{
		TransitionTo(GameServices.Instance.SettingsStore, false);
	}

	public override void OnDraw(IScreenRenderer renderer)
	{
		if ((NextActor != null) && (Progress != 100.0f))
		{
			NextActor.Render(renderer);
		}
		else
		{
			GameSession.Instance.Draw(renderer, !HasHover);
		}
	}

	public override void OnKeyDown(FixedControl control)
	{
		if ((control == FixedControl.Key_R) || (control == FixedControl.Joystick1_Start))
		{
			Restart();
		}
	}

	public override void OnKeyUp(FixedControl control)
	{
		if ((control == FixedControl.Reserved_Escape) || (control == FixedControl.Reserved_Joystick1_Back))
		{
			Resume();
		}
	}

	public override void OnCommit(Widget widget)
	{
		if (ReferenceEquals(widget, resumeIcon))
		{
			Resume();
		}
		else if (ReferenceEquals(widget, restartIcon))
		{
			Restart();
		}
	}

	private void Resume()
	{
		StartTransitionWith(
			GameServices.Instance.SettingsStore,
			DefaultSpeed,
			100.0f,
			false
		);
	}

	private void Restart()
	{
		if (GameSession.Instance.Player.IsTerminal)
		{
			LevelProgress.Instance.IsBonusUnlocked = true;

			GameSession.Instance.Player.EnterSwing(
				SessionRunner.Instance.SoundOutput
			);

			GameSession.Instance.RecordAttempt();
		}
	}
}
