using System;

// the viewport rectangle of the window in screen units, centred on (0, 0)
internal class Scheduler : HitTestTarget
{
	private Action changed;

	private float left;

	private float top;

	private float width;

	private float height;

	public Scheduler(Action changed)
	{
		this.changed = changed;
	}

	// places the top left corner
	public void MoveTo(float x, float y, float z)
	{
		left = x;
		top = y;
		// Every change fires the callback, so moving and then resizing fires it twice.
		changed();
	}

	// sets the width and height
	public void Resize(float x, float y, float z)
	{
		width = x;
		height = y;
		changed();
	}

	public float Left
	{
		get
		{return left;}
	}

	public float Right
	{
		get
		{return left + width;}
	}

	public float Top
	{
		get
		{return top;}
	}

	public float Bottom
	{
		get
		{return top + height;}
	}

	public float CenterX
	{
		get
		{return left + width / 2.0f;}
	}

	public float CenterY
	{
		get
		{return top + height / 2.0f;}
	}

	public float Width
	{
		get
		{return width;}
	}

	public float Height
	{
		get
		{return height;}
	}

	// a circle of the given radius around (x, y) touches the viewport
	public bool IntersectsCircle(float x, float y, float radius)
	{
		// This tests the circle's bounding square, so a circle just off a viewport corner can
		// still count as touching.
		return IntersectsRect(x - radius, y - radius, radius * 2.0f, radius * 2.0f);
	}

	// the box spanned by the corners (x1, y1) and (x2, y2), grown by margin, touches the viewport
	public bool IntersectsBox(float x1, float y1, float x2, float y2, float margin)
	{
		// Min and Abs let the corners come in either order.
		return IntersectsRect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1), margin);
	}

	public bool IntersectsRect(float x, float y, float width, float height)
	{
		// The comparisons are inclusive, so rectangles that share only an edge count as
		// intersecting.
		return x <= Right && x + width >= Left && y <= Bottom && y + height >= Top;
	}

	public bool IntersectsRect(float x, float y, float width, float height, float margin)
	{
		// The margin grows every side. For example, margin 5 turns (10, 10, 20, 20) into (5, 5,
		// 30, 30).
		return IntersectsRect(x - margin, y - margin, width + margin * 2.0f, height + margin * 2.0f);
	}
}
