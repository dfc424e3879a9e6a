/*
 * Defines the base for map elements. ScreenElement holds the owning LevelMap, a selection flag and
 * a child list used to pass switch signals. It also declares the drawing, collision, hit-test and
 * copy operations that each element kind must supply. PositionedElement adds an x/y position that
 * is read from and written to element storage under the keys "x" and "y". Setting either
 * coordinate marks the owning map dirty.
 */
using System.Collections.Generic;

internal abstract class ScreenElement
{
	LevelMap map;
	private bool selected;

	public ScreenElement(LevelMap owner)
	{
		map = owner;
	}

	public LevelMap Owner { get { return map; } }

	public abstract string Label { get; }


	public virtual void Write(ElementWriter writer)
	{ }

	public abstract void Tick(float elapsed);

	public abstract bool IsInView(HitTestTarget target, float x, float y);

	public abstract void Draw(Renderer renderer, IRenderTarget target, bool editing);

	public abstract bool Collides { get; }
	public abstract bool DeflectsDust { get; }

	public abstract void Collide(ShotController controller, ClickInfo sound);

	public abstract bool ContainsPoint(Vec2 point, float radius);

	public abstract bool Overlaps(Vec2 min, Vec2 max);

	public abstract void DrawOverlay(Renderer renderer, Renderer2 overlay);

	public abstract ScreenElement OffsetBy(Vec2 offset);

	/// <summary>
	/// Returns whatever the subclass's OffsetBy produces for a zero offset.
	/// </summary>
	public ScreenElement Origin()
	{ return OffsetBy(new Vec2(0, 0)); }

	public enum SwitchStates : int
	{
		[Code(178)]
		Off = 0,
		[Code(179)]
		On = 1
	}

	public virtual void Notify(ScreenElement.SwitchStates state, float delay, uint depth)
	{
	}

	public virtual bool ReceivesSignals { get { return false; } }

	public virtual bool SendsSignals { get { return false; } }

	List<ScreenElement> children = new List<ScreenElement>();
	public void AddChild(ScreenElement child)
	{ children.Add(child); }

	/// <summary>
	/// Each level of propagation adds one to depth and 8 to delay, and propagation stops once depth
	/// reaches 100, which bounds long chains and loops of linked elements. Example: a call with
	/// depth 0 and delay 0 notifies each child with depth 1 and delay 8.
	/// </summary>
	protected void NotifyChildren(ScreenElement.SwitchStates state, float delay, uint depth)
	{
		++depth;
		if (depth >= 100)
			return;
		foreach (var child in children)
		{
			child.Notify(state, delay + 8, depth);
		}
	}

	public virtual void Reset()
	{
	}

	public virtual void OnMapStarted()
	{
	}

	public virtual void DrawText(Renderer renderer, Renderer2 overlay, bool editing)
	{ }

	public void Deselect()
	{
		selected = false;
	}
	public void Toggle()
	{
		selected = !selected;
	}
	public bool Selected { get { return selected; } set { selected = value; } }

	public enum YesNo
	{
		[Code(176)]
		No = 0,
		[Code(177)]
		Yes = 1
	}
}
internal abstract class PositionedElement : ScreenElement
{
	protected const string XKey = "x";
	protected const string YKey = "y";
	float x;
	float y;

	public PositionedElement(LevelMap owner, float x, float y) : base(owner)
	{
		this.x = x;
		this.y = y;
	}

	public PositionedElement(LevelMap owner, ElementReader reader) : base(owner)
	{
		// Missing keys fall back to 0.
		x = reader.GetFloat(XKey, 0);
		y = reader.GetFloat(YKey, 0);
	}

	public override void Write(ElementWriter writer)
	{
		writer.SetValue(XKey, x);
		writer.SetValue(YKey, y);
	}

	public float X
	{
		get { return x; }
		// Setting a coordinate marks the owner as changed, so Owner must be non-null for the
		// setter to work.
		set { x = value; Owner.IsDirty = true; }
	}

	public float Y
	{
		get { return y; }
		set { y = value; Owner.IsDirty = true; }
	}
}
