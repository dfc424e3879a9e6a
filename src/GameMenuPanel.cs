/*
 * Drives the in-game view: it adds a restart and a menu icon button, plays the map music on
 * activation, and steps and draws the shared GameSession each frame. Keys and icon commits are
 * routed to two actions. Restart crashes the player only while in play and records it, while
 * OpenMenu starts a timed transition to the results screen.
 */
using System;
using SimpleEngineDotNet;

internal class GameMenuPanel : Dialog
{
	private IconControl restartButton;
	private RectItem menuIcon;
	private IconControl menuButton;
	private RectItem restartIcon;

	public override void OnStart()
	{
		restartButton = new LayoutConstants.IconButton(IconControl.IconStyle.Primary);
		AddPanel(restartButton);

		restartIcon = new IconPainter.LeftArrowIcon(0.0f);
		restartButton.AddChild(restartIcon);

		menuButton = new LayoutConstants.IconButton(IconControl.IconStyle.Secondary);
		AddPanel(menuButton);

		menuIcon = new IconPainter.RightArrowIcon(0.0f);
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
		// The session receives the inverse of the pause flag, so a paused update passes false.
		GameSession.Instance.Step(!paused);
	}

	public override void Deactivate()
	{
		TransitionTo(GameServices.Instance.ResultsScreen, false);
	}

	public override void OnDraw(Renderer2 renderer)
	{
		// While a screen below exists and the transition has not reached 100, that screen is drawn
		// instead of the session.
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
		// Restart fires on key down, while the menu opens on key up for Escape or the gamepad back
		// control.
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
			GameServices.Instance.ResultsScreen,
			TransitionTime,
			100.0f,
			false
		);
	}

	private void Restart()
	{
		// Outside play the call does nothing, so no restart is recorded.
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
