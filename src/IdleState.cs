/// <summary>
/// A state that lets the craft move on its own without steering and without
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

	/// <summary>
	/// One shared instance is created on first access; the state keeps no fields of its own, so
	/// every craft can use it.
	/// </summary>
	public override void Update(ShotController craft, float refSize, bool allowInput)
	{
		// allowInput is ignored, and physics still runs after the steer call, so the craft keeps
		// moving without player control.
		craft.SteerToward(0);
		craft.ApplyPhysics(refSize);
	}

	public override void Draw(ShotController craft, Renderer renderer, IRenderTarget target)
	{
		craft.DrawBody(target);
	}

	public override bool CollidesWithMap(ShotController craft)
	{
		return false;
	}

	public override bool IsInPlay
	{
		get { return false; }
	}

	public override bool RecordsReplay(ShotController craft)
	{
		return false;
	}

	public override bool ShowsReplay(ShotController craft)
	{
		return false;
	}

	public override int GetFramesPerReplayStep(ShotController craft)
	{
		return 0;
	}
}
