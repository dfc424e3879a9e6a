using System.Collections.Generic;

// the frames of one sheet id: where each sits in its GL texture, its size and its origin
internal class SpriteSheet
{
	private List<SpriteFrame> frames = new List<SpriteFrame>();

	public uint FrameCount
	{
		get
		{return (uint)frames.Count;}
	}

	/// <summary>
	/// Same value as FrameCount.
	/// </summary>
	public uint Count
	{
		get
		{return (uint)frames.Count;}
	}

	// null for a frame that was never loaded
	public SpriteFrame this[uint frame]
	{
		get
		{return frame < frames.Count ? frames[(int)frame] : null;}
	}

	internal void SetFrame(uint frame, SpriteFrame value)
	{
		// Pads with nulls up to the index, so skipped frames read back as null.
		while(frames.Count <= frame)
		{frames.Add(null);}

		frames[(int)frame] = value;
	}

	// texture coordinates of a frame; an unknown frame gives the whole texture of frame 0
	public void GetTexCoords(uint frame, out float u0, out float v0, out float u1, out float v1)
	{
		SpriteFrame item = this[frame];
		if(item == null)
		{
			u0 = 0.0f;
			v0 = 0.0f;
			u1 = 1.0f;
			v1 = 1.0f;
			return;
		}

		// The pixel rectangle is divided by the texture size. Column 32, Width 16 and SourceWidth
		// 128 give u0 0.25 and u1 0.375.
		u0 = (float)item.Column / item.SourceWidth;
		v0 = (float)item.Row / item.SourceHeight;
		u1 = (float)(item.Column + item.Width) / item.SourceWidth;
		v1 = (float)(item.Row + item.Height) / item.SourceHeight;
	}

	// GL textures of the sheet (frames of one atlas share one)
	internal IEnumerable<int> Textures
	{
		get
		{
			// The set drops duplicate textures shared by atlas frames and skips 0.
			HashSet<int> textures = new HashSet<int>();
			foreach(SpriteFrame item in frames)
			{
				if(item != null && item.Texture != 0)
				{textures.Add(item.Texture);}
			}
			return textures;
		}
	}
}

internal class SpriteFrame
{
	// GL texture name (0 while an atlas frame waits for its texture)
	public int Texture;

	// place of the frame in the texture, in pixels
	public uint Column;

	public uint Row;

	public uint Width;

	public uint Height;

	public float OriginX;

	public float OriginY;

	// size of the whole texture, in pixels
	public uint SourceWidth;

	public uint SourceHeight;

	// mean colour of the frame's visible pixels
	public RgbColor Color;

	public uint CellWidth
	{
		get
		{return Width;}
	}

	public uint CellHeight
	{
		get
		{return Height;}
	}

	// position of this frame in the texture, in cells of the reference frame
	public float GetOffsetX(SpriteFrame reference)
	{return (float)Column / reference.CellWidth;}

	/// <summary>
	/// Same as GetOffsetX along rows. Row 64 with a reference height of 32 gives 2.
	/// </summary>
	public float GetOffsetY(SpriteFrame reference)
	{return (float)Row / reference.CellHeight;}
}
