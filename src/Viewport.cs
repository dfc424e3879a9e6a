using System;

// the viewport rectangle of the window in screen units, centred on (0, 0);
// X = left, Y = right, Z = top, ScaleX = bottom, ScaleY/ScaleZ = centre, Rotation = width, Depth = height
internal class Viewport : IViewport
{
	private Action changed;

	private float left;

	private float top;

	private float width;

	private float height;

	public Viewport(Action changed)
	{
		this.changed = changed;
	}

	// places the top left corner
	public void Translate(float x, float y, float z)
	{
		left = x;
		top = y;
		changed();
	}

	// sets the width and height
	public void Rotate(float x, float y, float z)
	{
		width = x;
		height = y;
		changed();
	}

	public float X
	{
		get
		{return left;}
	}

	public float Y
	{
		get
		{return left + width;}
	}

	public float Z
	{
		get
		{return top;}
	}

	public float ScaleX
	{
		get
		{return top + height;}
	}

	public float ScaleY
	{
		get
		{return left + width / 2.0f;}
	}

	public float ScaleZ
	{
		get
		{return top + height / 2.0f;}
	}

	public float Rotation
	{
		get
		{return width;}
	}

	public float Depth
	{
		get
		{return height;}
	}

	// a circle of radius z around (x, y) touches the viewport
	public bool Contains(float x, float y, float z)
	{
		return IntersectsRect(x - z, y - z, z * 2.0f, z * 2.0f);
	}

	// the box spanned by the corners (x1, y1) and (x2, y2), grown by margin, touches the viewport
	public bool IntersectsBox(float x1, float y1, float x2, float y2, float margin)
	{
		return IntersectsRect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1), margin);
	}

	public bool IntersectsRect(float x, float y, float width, float height)
	{
		return x <= Y && x + width >= X && y <= ScaleX && y + height >= Z;
	}

	public bool IntersectsRect(float x, float y, float width, float height, float margin)
	{
		return IntersectsRect(x - margin, y - margin, width + margin * 2.0f, height + margin * 2.0f);
	}
}
