/*
 * Parses the binary sprite sheet format that SpriteSheetWriter produces. The constructor reads and
 * checks the whole header at once: a three-byte start marker, a version byte, flags, frame count,
 * sheet size, an optional font section and a three-byte end marker. A bad marker throws
 * EngineException. The stream is then positioned at the first frame, and each ReadFrame call
 * consumes the next frame, so frames are read in sequence, as SpriteLoader does up to FrameCount.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A sprite sheet file interpreter
/// </summary>
class SpriteSheetReader
{
    public static readonly string AssetPath = StringTable.Get(24622);

    private BinaryReader privFile;
    private int privFlags;
    private uint privFrameCount;
    private uint privWidth;
    private uint privHeight;
    private uint privFontSize;
    private float privLineHeight;
    private float privBaseline;
    private List<KerningPair> privKerningPairs;
    private uint privGlyphPadding;

    public SpriteSheetReader(Stream file_stream)
    {
        using (new TraceScope(StringTable.Get(32588), StringTable.Get(32588), ""))
        {
            // The BinaryReader is kept for ReadFrame and is not disposed here, so the caller still
            // owns the stream.
            privFile = new BinaryReader(file_stream);

            //Check for the file type
            byte marker_byte1 = privFile.ReadByte();
            byte marker_byte2 = privFile.ReadByte();
            byte marker_byte3 = privFile.ReadByte();

            if (marker_byte1 != 'S' || marker_byte2 != 'P' || marker_byte3 != 'R')
            {
                throw new EngineException(StringTable.Get(32701));
            }

            //Skip the file version
            privFile.ReadByte();

            //Get the flags
            privFlags = privFile.ReadInt32();

            //Get the frame count and the sheet size
            privFrameCount = privFile.ReadUInt32();
            privWidth = privFile.ReadUInt32();
            privHeight = privFile.ReadUInt32();

            //Is there font information
            if ((privFlags & SpriteSheetWriter.FlagHasFontSection) != 0)
            {
                // The font section sits between the sheet size and the end marker, so it must be
                // read here for the end marker check to line up.
                ReadFontSection();
            }

            //Check for the end of the header
            byte end_byte1 = privFile.ReadByte();
            byte end_byte2 = privFile.ReadByte();
            byte end_byte3 = privFile.ReadByte();

            // A wrong end marker also catches a header whose flags do not match its actual layout.
            if (end_byte1 != 'S' || end_byte2 != 'P' || end_byte3 != 'B')
            {
                throw new EngineException(StringTable.Get(32669));
            }
        }
    }

    private void ReadFontSection()
    {
        using (new TraceScope(StringTable.Get(32588), StringTable.Get(32738), ""))
        {
            byte font_byte1 = privFile.ReadByte();
            byte font_byte2 = privFile.ReadByte();
            byte font_byte3 = privFile.ReadByte();

            if (font_byte1 != 'F' || font_byte2 != 'N' || font_byte3 != 'T')
            {
                throw new EngineException(StringTable.Get(32731));
            }

            privFontSize = privFile.ReadUInt32();
            privLineHeight = privFile.ReadSingle();
            privBaseline = privFile.ReadSingle();

            //Load the kern pairs
            privKerningPairs = new List<KerningPair>();

            // Each kerning entry is two chars, read with the reader's default UTF-8 encoding,
            // followed by a four-byte float amount.
            uint num_kern_pairs = privFile.ReadUInt32();

            for (uint ind = 0; ind < num_kern_pairs; ind++)
            {
                privKerningPairs.Add(new KerningPair(privFile.ReadChar(), privFile.ReadChar(), privFile.ReadSingle()));
            }

            privGlyphPadding = privFile.ReadUInt32();
        }
    }

    /*************************Data***************************/

    public uint FrameCount
    {
        get { return privFrameCount; }
    }

    public bool HasFrameOffsets
    {
        get { return (privFlags & SpriteSheetWriter.FlagHasFrameOffsets) != 0; }
    }

    public uint Width
    {
        get { return privWidth; }
    }

    public uint Height
    {
        get { return privHeight; }
    }

    public bool HasFontSection
    {
        get { return (privFlags & SpriteSheetWriter.FlagHasFontSection) != 0; }
    }

    public uint FontSize
    {
        get { return privFontSize; }
    }

    public float LineHeight
    {
        get { return privLineHeight; }
    }

    public float Baseline
    {
        get { return privBaseline; }
    }

    public List<KerningPair> KerningPairs
    {
        get { return privKerningPairs; }
    }

    public uint GlyphPadding
    {
        get { return privGlyphPadding; }
    }

    /// <summary>
    /// Reads the next run length encoded frame
    /// </summary>
    public PixelBuffer ReadFrame(out uint offset_x, out uint offset_y)
    {
        // Each frame starts with its width, height, offsets and origin; the offsets are returned
        // to the caller and the origin goes into the PixelBuffer.
        int frame_width = privFile.ReadInt32();
        int frame_height = privFile.ReadInt32();
        offset_x = privFile.ReadUInt32();
        offset_y = privFile.ReadUInt32();
        float origin_x = privFile.ReadSingle();
        float origin_y = privFile.ReadSingle();

        // Rejects negative sizes and any frame whose four-bytes-per-pixel size would exceed
        // int.MaxValue; the product is computed as a long so that it cannot overflow first.
        if (frame_width < 0 || frame_height < 0 || (long)frame_width * frame_height * 4 > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        PixelBuffer frame = new PixelBuffer((uint)frame_width, (uint)frame_height, origin_x, origin_y, true);

        int x = 0;
        int y = 0;

        while (y < frame_height)
        {
            // Each row is a series of entries, each made of a transparent skip count, a run length
            // and that many RGBA pixels, and the row is ended by -1. Example at width 5: 1, 2,
            // eight bytes, 1, 1, four bytes, -1 fills pixels 1, 2 and 4 and leaves pixels 0 and 3
            // unset.
            int skip = privFile.ReadInt32();

            if (skip == -1)
            {
                //End of the row
                x = 0;
                y++;
            }
            else
            {
                // Both the skip and the run are limited to what is left of the row, so a frame
                // never writes past its width; a row may end early and leave its remaining pixels
                // untouched.
                if (skip < 0 || skip > frame_width - x)
                {
                    throw new InvalidDataException();
                }

                x += skip;

                int run_length = privFile.ReadInt32();

                if (run_length < 0 || run_length > frame_width - x)
                {
                    throw new InvalidDataException();
                }

                for (int ind = 0; ind < run_length; ind++)
                {
                    byte r = privFile.ReadByte();
                    byte g = privFile.ReadByte();
                    byte b = privFile.ReadByte();
                    byte a = privFile.ReadByte();

                    frame.SetPixel((uint)x, (uint)y, new RgbaColor(r, g, b, a));
                    x++;
                }
            }
        }

        return frame;
    }
}
