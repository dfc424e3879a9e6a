/*
 * Loads a sprite sheet resource into an engine under one sprite id. LoadInto reads the whole
 * resource into memory through ReadAllBytes and parses the header with SpriteSheetReader. It then
 * either merges offset frames into one atlas or registers each frame separately, and finally
 * passes any font metrics to the engine. The repeat and nearest flags given at construction are
 * forwarded to AddAtlas and AddFrame.
 */
using System.IO;

/// <summary>
/// Loads a sprite sheet file into the engine
/// </summary>
class SpriteLoader
{
    private string privPath;
    private bool privRepeat;
    private bool privNearest;

    public SpriteLoader(string path, bool repeat, bool nearest)
    {
        privPath = path;
        privRepeat = repeat;
        privNearest = nearest;
    }

    public void LoadInto(uint sprite_id, IEngineBase engine)
    {
        using (new TraceScope(StringTable.Get(24618), StringTable.Get(24579), privPath))
        {
            byte[] data;

            using (Stream stream = Application.ResourceProvider.OpenStream(privPath, new string[] { SpriteSheetReader.AssetPath }))
            {
                // The stream is copied into a byte array and closed before parsing, and the reader
                // then works on a read-only MemoryStream over those bytes.
                data = ReadAllBytes(stream);
            }

            using (MemoryStream memory = new MemoryStream(data, false))
            {
                SpriteSheetReader reader = new SpriteSheetReader(memory);
                uint offset_x, offset_y;

                if (reader.HasFrameOffsets)
                {
                    //Combine all the frames into one sheet
                    PixelBuffer frame = reader.ReadFrame(out offset_x, out offset_y);
                    // The sheet's width, height and origin are taken from the first frame. That
                    // frame is only copied into the sheet, while later frames are also handed to
                    // Schedule with their index and offsets.
                    PixelBuffer sheet = new PixelBuffer(reader.Width, reader.Height, false);
                    sheet.Width = frame.Width;
                    sheet.Height = frame.Height;
                    sheet.OriginX = frame.OriginX;
                    sheet.OriginY = frame.OriginY;

                    frame.CopyRegion(0, 0, frame.Width, frame.Height, sheet, offset_x, offset_y);

                    for (uint ind = 1; ind < reader.FrameCount; ind++)
                    {
                        frame = reader.ReadFrame(out offset_x, out offset_y);
                        engine.Schedule(sprite_id, ind, frame, offset_x, offset_y);
                        frame.CopyRegion(0, 0, frame.Width, frame.Height, sheet, offset_x, offset_y);
                    }

                    // The merged sheet is added as a single atlas once every frame has been copied
                    // into it.
                    engine.AddAtlas(sprite_id, sheet, 1, 1, privRepeat, privNearest);
                }
                else
                {
                    // Without offsets, each frame is added under its own index, starting at 0.
                    for (uint ind = 0; ind < reader.FrameCount; ind++)
                    {
                        PixelBuffer frame = reader.ReadFrame(out offset_x, out offset_y);
                        engine.AddFrame(sprite_id, ind, frame, privRepeat, privNearest);
                    }
                }

                if (reader.HasFontSection)
                {
                    engine.SetMetrics(sprite_id, reader.FontSize, reader.LineHeight, reader.Baseline, reader.KerningPairs, reader.GlyphPadding);
                }
            }
        }
    }

    private byte[] ReadAllBytes(Stream stream)
    {
        using (new TraceScope(StringTable.Get(24618), StringTable.Get(24695), ""))
        {
            BinaryReader reader = new BinaryReader(stream);
            byte[] result = new byte[0];
            // Reads in 32768-byte chunks until ReadBytes returns an empty array. A 40000-byte
            // stream gives chunks of 32768 and 7232 bytes, joined into one 40000-byte array; an
            // empty stream returns an empty array.
            byte[] chunk = reader.ReadBytes(32768);

            while (chunk.Length != 0)
            {
                if (result.Length == 0)
                {
                    result = chunk;
                }
                else
                {
                    byte[] combined = new byte[result.Length + chunk.Length];
                    System.Buffer.BlockCopy(result, 0, combined, 0, result.Length);
                    System.Buffer.BlockCopy(chunk, 0, combined, result.Length, chunk.Length);
                    result = combined;
                }

                chunk = reader.ReadBytes(32768);
            }

            return result;
        }
    }
}
