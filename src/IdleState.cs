/// <summary>
/// A state that lets the craft move on its own without steering and without
/// showing anything extra on the screen.
/// </summary>
class IdleState : CraftState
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

	public override void Update(PlayerCraft craft, float refSize, bool allowInput)
	{
		craft.SteerToward(0);
		craft.ApplyPhysics(refSize);
	}

	public override void Draw(PlayerCraft craft, Renderer renderer, IRenderTarget target)
	{
		craft.DrawBody(target);
	}

	public override bool CollidesWithMap(PlayerCraft craft)
	{
		return false;
	}

	public override bool IsInPlay
	{
		get { return false; }
	}

	public override bool RecordsReplay(PlayerCraft craft)
	{
		return false;
	}

	public override bool ShowsReplay(PlayerCraft craft)
	{
		return false;
	}

	public override int GetFramesPerReplayStep(PlayerCraft craft)
	{
		return 0;
	}
}
