using System;
using SimpleEngineDotNet;

internal class GameplayScreen : Dialog
{
	private SidePanel restartButton;
	private RectItem menuIcon;
	private SidePanel menuButton;
	private RectItem restartIcon;

	public override void OnStart()
	{
		restartButton = new LayoutConstants.IconButton(SidePanel.DockSide.Primary);
		AddPanel(restartButton);

		restartIcon = new IconPainter.RestartIcon(0.0f);
		restartButton.AddChild(restartIcon);

		menuButton = new LayoutConstants.IconButton(SidePanel.DockSide.Secondary);
		AddPanel(menuButton);

		menuIcon = new IconPainter.PauseIcon(0.0f);
		menuButton.AddChild(menuIcon);
	}

	public override uint SpriteSheetId
	{
		get { return 7; }
	}

	public override TextStyle SpriteStyle
	{
		get { return TextStyle.Additive; }
	}

	public override void OnActivate()
	{
		GameSession.Instance.PlayMapMusic();
	}

	public override void OnPreUpdate(bool paused)
	{
		GameSession.Instance.Step(!paused);
	}

	public override void Deactivate()
	{
		TransitionTo(GameServices.Instance.HubMenuScreen, false);
	}

	public override void OnDraw(IScreenRenderer renderer)
	{
		if ((ActorBelow != null) && (Progress != 100.0f))
		{
			ActorBelow.Render(renderer);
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
			OpenMenu();
		}
	}

	public override void OnCommit(Widget widget)
	{
		if (ReferenceEquals(widget, menuIcon))
		{
			OpenMenu();
		}
		else if (ReferenceEquals(widget, restartIcon))
		{
			Restart();
		}
	}

	private void OpenMenu()
	{
		StartTransitionWith(
			GameServices.Instance.HubMenuScreen,
			TransitionTime,
			100.0f,
			false
		);
	}

	private void Restart()
	{
		if (GameSession.Instance.Player.IsInPlay)
		{
			LevelProgress.Instance.HasRestarted = true;

			GameSession.Instance.Player.Crash(
				SessionRunner.Instance.SoundOutput
			);

			GameSession.Instance.RecordRestart();
		}
	}
}
