/// <summary>
/// A state that lets the shot move on its own without steering and without
/// showing anything extra on the screen.
/// </summary>
class IdleState : ShotState
{
	private static IdleState instance = null;
	public static IdleState Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new IdleState();
			}

			return instance;
		}
	}

	public override void Update(ShotController mainGame, float weight, bool resultsPopup)
	{
		mainGame.SteerToward(0);
		mainGame.ApplyPhysics(weight);
	}

	public override void Draw(ShotController mainGame, Renderer renderer, IRenderTarget bmpPopup)
	{
		mainGame.DrawBody(bmpPopup);
	}

	public override bool IsNearlyStopped(ShotController mainGame)
	{
		return false;
	}

	public override bool IsTerminal
	{
		get { return false; }
	}

	public override bool CanAdvanceStage(ShotController mainGame)
	{
		return false;
	}

	public override bool ShouldReset(ShotController mainGame)
	{
		return false;
	}

	public override int GetSubState(ShotController mainGame)
	{
		return 0;
	}
}
