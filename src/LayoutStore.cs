/*
 * Keeps sprite sheets and font metrics by sheet id, uploads pixel buffers as OpenGL textures, and
 * draws frames as immediate-mode quads or as client-side vertex arrays. Frames arrive in three
 * ways: AddFrame gives a frame its own texture, Schedule records an atlas frame with no texture,
 * and AddAtlas uploads the atlas and hands its texture to every frame whose texture is still 0. So
 * a sheet's scheduled frames must be added before the AddAtlas call for their atlas. Adding a
 * frame to a new id creates its sheet, and Unload or Dispose removes sheets with their textures.
 * Measuring an unknown sheet or frame yields zero or black, and drawing one draws nothing.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

// the sprite sheets and font metrics of the window, by sheet id, with their GL textures
internal class LayoutStore : IDisposable
{
	private Dictionary<uint, SpriteSheet> sheets = new Dictionary<uint, SpriteSheet>();

	private Dictionary<uint, FontMetrics> metrics = new Dictionary<uint, FontMetrics>();

	/// <summary>
	/// Shared fallback for GetMetrics, built from zeros and an empty kerning list.
	/// </summary>
	private static readonly FontMetrics NoMetrics = new FontMetrics(0, 0.0f, 0.0f, new List<KerningPair>(), 0);

	// the textures live in the GL context of the given window
	public LayoutStore(Encoder window)
	{
	}

	public void Dispose()
	{
		// Iterates a copy of the keys because Unload removes entries, which would break
		// enumeration of sheets.Keys itself.
		foreach(uint id in new List<uint>(sheets.Keys))
		{Unload(id);}
	}

	public SpriteSheet GetSheet(uint id)
	{
		SpriteSheet sheet;
		// A missing id leaves sheet null, which every caller here treats as no sheet.
		sheets.TryGetValue(id, out sheet);
		return sheet;
	}

	// drops a sheet and its textures, so that the id can be loaded afresh
	public void Unload(uint id)
	{
		SpriteSheet sheet = GetSheet(id);
		if(sheet == null)
		{return;}

		// The textures are deleted through GL, so this has to run while the GL context that
		// created them is current.
		foreach(int texture in sheet.Textures)
		{GL.DeleteTexture(texture);}

		sheets.Remove(id);
		// Metrics go with the sheet, so reloading the id needs SetMetrics again.
		metrics.Remove(id);
	}

	public bool HasSheet(uint id)
	{
		return sheets.ContainsKey(id);
	}

	// a frame with a texture of its own
	public void AddFrame(uint id, uint frame, PixelBuffer buffer, float originX, float originY, bool repeat, bool nearest)
	{
		// Column and row 0, since the frame fills a texture of its own.
		SpriteFrame item = MakeFrame(buffer, 0, 0, originX, originY);
		item.Texture = Upload(buffer, repeat, nearest);
		// Records the padded size the texture was uploaded with, which MakeFrame does not set.
		item.SourceWidth = buffer.PaddedWidth;
		item.SourceHeight = buffer.PaddedHeight;
		Sheet(id).SetFrame(frame, item);
	}

	// the atlas of a sheet: its frame sits at (column, row), the frames scheduled before share its texture
	public void AddAtlas(uint id, uint frame, PixelBuffer atlas, uint column, uint row, float originX, float originY, bool repeat, bool nearest)
	{
		SpriteSheet sheet = Sheet(id);
		// Setting the frame before the loop lets the loop hand it the new texture along with the
		// scheduled frames.
		sheet.SetFrame(frame, MakeFrame(atlas, column, row, originX, originY));

		int texture = Upload(atlas, repeat, nearest);
		// Walks every frame slot; empty slots are skipped, and frames that already have a texture
		// from AddFrame or an earlier atlas keep it.
		for(uint index = 0; index < sheet.FrameCount; index ++)
		{
			SpriteFrame item = sheet[index];
			if(item != null && item.Texture == 0)
			{
				item.Texture = texture;
				item.SourceWidth = atlas.PaddedWidth;
				item.SourceHeight = atlas.PaddedHeight;
			}
		}
	}

	// a frame of the atlas that AddAtlas uploads next
	public void Schedule(uint id, uint frame, PixelBuffer buffer, uint column, uint row, float originX, float originY)
	{
		// The frame has no texture until the next AddAtlas call on this sheet.
		Sheet(id).SetFrame(frame, MakeFrame(buffer, column, row, originX, originY));
	}

	public void SetMetrics(uint id, FontMetrics value)
	{
		// Replaces earlier metrics for the id, and works even for an id that has no sheet yet.
		metrics[id] = value;
	}

	// a sheet without a font section has metrics of size 0
	public FontMetrics GetMetrics(uint id)
	{
		FontMetrics value;
		if(metrics.TryGetValue(id, out value) == false)
		{return NoMetrics;}

		return value;
	}

	public float MeasureWidth(uint id, uint frame)
	{
		SpriteFrame item = GetFrame(id, frame);
		// An unknown sheet or frame measures 0.
		return item == null ? 0.0f : item.Width;
	}

	public float MeasureHeight(uint id, uint frame)
	{
		SpriteFrame item = GetFrame(id, frame);
		return item == null ? 0.0f : item.Height;
	}

	public float MeasureOriginX(uint id, uint frame)
	{
		SpriteFrame item = GetFrame(id, frame);
		return item == null ? 0.0f : item.OriginX;
	}

	public float MeasureOriginY(uint id, uint frame)
	{
		SpriteFrame item = GetFrame(id, frame);
		return item == null ? 0.0f : item.OriginY;
	}

	// the line pitch of the sheet's font, in pixels of the sheet
	public float MeasureLineSpacing(uint id, uint frame)
	{
		FontMetrics font = GetMetrics(id);
		// Font size times line spacing; for example, size 16 and spacing 1.25 give 20 pixels.
		return font.LineSpacing * font.Size;
	}

	public RgbColor GetFrameColor(uint id, uint frame)
	{
		SpriteFrame item = GetFrame(id, frame);
		// Black for an unknown frame, the same as a frame without opaque pixels.
		return item == null ? new RgbColor(0, 0, 0) : item.Color;
	}

	// a square of the given size centred on (x, y)
	public void DrawCell(uint id, uint frame, float x, float y, float size)
	{
		// Example: size 10 at (50, 50) gives corners from (45, 45) to (55, 55).
		float half = size / 2.0f;
		DrawCorners(id, frame, x - half, y - half, x + half, y - half, x + half, y + half, x - half, y + half);
	}

	// the frame stretched from (x1, y1) to (x2, y2), width wide
	public void DrawStretched(uint id, uint frame, float x1, float y1, float x2, float y2, float width)
	{
		float length = MathUtil.Magnitude(x2 - x1, y2 - y1);
		// A zero-length segment has no direction, and dividing by it below would give NaN corners,
		// so nothing is drawn.
		if(length == 0.0f)
		{return;}

		// (nx, ny) is the segment's unit normal scaled to half the width; from (0, 0) to (10, 0)
		// with width 4 it is (0, 2), giving corners (0, 2), (0, -2), (10, -2), (10, 2).
		float nx = -(y2 - y1) / length * width / 2.0f;
		float ny = (x2 - x1) / length * width / 2.0f;
		DrawCorners(id, frame, x1 + nx, y1 + ny, x1 - nx, y1 - ny, x2 - nx, y2 - ny, x2 + nx, y2 + ny);
	}

	// the frame placed by its origin at (x, y)
	public void DrawFrame(uint id, uint frame, float x, float y)
	{
		// No rotation and a scale of 1 put the frame's origin exactly at (x, y).
		DrawFrame(id, frame, x, y, 0.0f, 1.0f, 1.0f);
	}

	public void DrawFrame(uint id, uint frame, float x, float y, float angle, float scale)
	{
		DrawFrame(id, frame, x, y, angle, scale, scale);
	}

	// the frame placed by its origin at (x, y), turned by angle degrees about it and scaled
	public void DrawFrame(uint id, uint frame, float x, float y, float angle, float scaleX, float scaleY)
	{
		SpriteFrame item = GetFrame(id, frame);
		if(item == null)
		{return;}

		// Corners are first taken relative to the origin, then rotated by the standard 2D rotation
		// and moved to (x, y).
		double radians = MathUtil.ToRadians(angle);
		float cos = (float)Math.Cos(radians);
		float sin = (float)Math.Sin(radians);
		// Example: a 20 by 10 frame with origin (10, 5) at scale 1 gives left -10, top -5, right
		// 10, bottom 5, so it is centred on (x, y).
		float left = -item.OriginX * scaleX;
		float top = -item.OriginY * scaleY;
		float right = left + item.Width * scaleX;
		float bottom = top + item.Height * scaleY;

		// Each corner (cx, cy) becomes (x + cx cos - cy sin, y + cx sin + cy cos), passed as top
		// left, top right, bottom right, bottom left.
		DrawCorners(id, frame,
			x + left * cos - top * sin, y + left * sin + top * cos,
			x + right * cos - top * sin, y + right * sin + top * cos,
			x + right * cos - bottom * sin, y + right * sin + bottom * cos,
			x + left * cos - bottom * sin, y + left * sin + bottom * cos);
	}

	// the quads of a batch, with the texture of its sheet
	public void DrawBatch(SpriteBatch sprites)
	{
		SpriteSheet sheet = GetSheet(sprites.SheetId);
		// Frame 0's texture is bound for the whole batch, so every quad must come from that
		// texture; a batch with no quads draws nothing.
		if(sheet == null || sheet[0] == null || sprites.QuadCount == 0)
		{return;}

		GL.Enable(EnableCap.Texture2D);
		GL.BindTexture(TextureTarget.Texture2D, sheet[0].Texture);
		GL.EnableClientState(ArrayCap.VertexArray);
		GL.EnableClientState(ArrayCap.TextureCoordArray);
		// Two floats per vertex for both positions and texture coordinates, read from the client
		// arrays when DrawElements runs.
		GL.VertexPointer(2, VertexPointerType.Float, 0, sprites.Positions);
		GL.TexCoordPointer(2, TexCoordPointerType.Float, 0, sprites.TexCoords);
		// A tinted batch uses one color for all vertices; otherwise each vertex has its own color
		// of four bytes.
		if(sprites.IsTinted)
		{GL.Color4(sprites.Tint.Red, sprites.Tint.Green, sprites.Tint.Blue, sprites.Tint.Alpha);}
		else
		{
			GL.EnableClientState(ArrayCap.ColorArray);
			GL.ColorPointer(4, ColorPointerType.UnsignedByte, 0, sprites.Colors);
		}

		// Six indices per quad make two triangles; the indices are 16-bit, so one batch can reach
		// at most 65536 vertices.
		GL.DrawElements(PrimitiveType.Triangles, (int)sprites.QuadCount * 6, DrawElementsType.UnsignedShort, sprites.Indices);

		// The color array is disabled in both cases, because disabling an array that is not
		// enabled has no effect.
		GL.DisableClientState(ArrayCap.ColorArray);
		GL.DisableClientState(ArrayCap.TextureCoordArray);
		GL.DisableClientState(ArrayCap.VertexArray);
		GL.Disable(EnableCap.Texture2D);
	}

	private SpriteFrame GetFrame(uint id, uint frame)
	{
		SpriteSheet sheet = GetSheet(id);
		return sheet == null ? null : sheet[frame];
	}

	/// <summary>
	/// Gets or creates the sheet for an id, so the first frame added for an id starts its sheet.
	/// </summary>
	private SpriteSheet Sheet(uint id)
	{
		SpriteSheet sheet = GetSheet(id);
		if(sheet == null)
		{
			sheet = new SpriteSheet();
			sheets[id] = sheet;
		}

		return sheet;
	}

	private static SpriteFrame MakeFrame(PixelBuffer buffer, uint column, uint row, float originX, float originY)
	{
		SpriteFrame item = new SpriteFrame();
		item.Column = column;
		item.Row = row;
		item.Width = buffer.Width;
		item.Height = buffer.Height;
		item.OriginX = originX;
		item.OriginY = originY;

		// Averages the color of pixels with nonzero alpha from RGBA bytes, four per pixel; for
		// example, opaque reds of 200 and 100 give 150, transparent pixels are ignored, and a
		// fully transparent buffer gives black.
		long red = 0, green = 0, blue = 0, count = 0;
		byte[] pixels = buffer.RawPixels();
		for(int index = 0; index < pixels.Length; index += 4)
		{
			if(pixels[index + 3] != 0)
			{
				red += pixels[index];
				green += pixels[index + 1];
				blue += pixels[index + 2];
				count ++;
			}
		}

		if(count != 0)
		{item.Color = new RgbColor((byte)(red / count), (byte)(green / count), (byte)(blue / count));}
		else
		{item.Color = new RgbColor(0, 0, 0);}

		return item;
	}

	/// <summary>
	/// Creates the texture at the padded size from the raw RGBA bytes and leaves it bound.
	/// </summary>
	private static int Upload(PixelBuffer buffer, bool repeat, bool nearest)
	{
		int texture = GL.GenTexture();
		GL.BindTexture(TextureTarget.Texture2D, texture);
		GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, (int)buffer.PaddedWidth, (int)buffer.PaddedHeight, 0, PixelFormat.Rgba, PixelType.UnsignedByte, buffer.RawPixels());

		// One filter serves both minification and magnification; since no mipmaps are uploaded,
		// Nearest or Linear keeps the texture usable.
		int filter = nearest ? (int)TextureMinFilter.Nearest : (int)TextureMinFilter.Linear;
		// Repeat tiles the texture past the 0 to 1 range of coordinates; ClampToEdge repeats the
		// edge pixels.
		int wrap = repeat ? (int)TextureWrapMode.Repeat : (int)TextureWrapMode.ClampToEdge;
		GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
		GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
		GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, wrap);
		GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, wrap);
		return texture;
	}

	// one textured quad through the four corners (top left, top right, bottom right, bottom left)
	private void DrawCorners(uint id, uint frame, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
	{
		SpriteSheet sheet = GetSheet(id);
		// GetFrame looks the sheet up again, and a null frame also covers a missing sheet, so
		// sheet is non-null after the check.
		SpriteFrame item = GetFrame(id, frame);
		if(item == null)
		{return;}

		float u0, v0, u1, v1;
		// The sheet gives the frame's texture coordinates; below, (u0, v0) maps to the first
		// corner and (u1, v1) to the third.
		sheet.GetTexCoords(frame, out u0, out v0, out u1, out v1);

		// Texturing is enabled only for this quad and turned off again after it.
		GL.Enable(EnableCap.Texture2D);
		GL.BindTexture(TextureTarget.Texture2D, item.Texture);
		GL.Begin(PrimitiveType.Quads);
		GL.TexCoord2(u0, v0);
		GL.Vertex2(x1, y1);
		GL.TexCoord2(u1, v0);
		GL.Vertex2(x2, y2);
		GL.TexCoord2(u1, v1);
		GL.Vertex2(x3, y3);
		GL.TexCoord2(u0, v1);
		GL.Vertex2(x4, y4);
		GL.End();
		GL.Disable(EnableCap.Texture2D);
	}
}
