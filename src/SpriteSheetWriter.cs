/*
 * Writes the binary sprite sheet format that SpriteSheetReader parses. A constructor writes the
 * whole header immediately, with or without the font section depending on the overload used.
 * Frames are then appended one at a time with WriteFrame or WriteFrameRuns. The flag constants are
 * shared with the reader, and the field order here must stay identical to the order the reader
 * reads.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A sprite sheet file writer
/// </summary>
class SpriteSheetWriter
{
    public const int FlagHasFontSection = 1;
    public const int FlagHasFrameOffsets = 2;

    public static readonly string AssetPath = SpriteSheetReader.AssetPath;

    private BinaryWriter privWriter;

    public SpriteSheetWriter(Stream save_stream, uint frame_count, bool has_frame_offsets, uint width, uint height)
    {
        privWriter = new BinaryWriter(save_stream);

        int flags = 0;

        if (has_frame_offsets)
        {
            flags |= FlagHasFrameOffsets;
        }

        // This overload never sets FlagHasFontSection, so the reader goes straight on to the end
        // marker.
        WriteHeader(flags, frame_count, width, height);
        WriteHeaderEnd();
    }

    public SpriteSheetWriter(Stream save_stream, uint frame_count, bool has_frame_offsets, uint width, uint height, uint font_size, float line_height, float baseline, List<KerningPair> kerning_pairs, uint glyph_padding)
    {
        privWriter = new BinaryWriter(save_stream);

        int flags = FlagHasFontSection;

        if (has_frame_offsets)
        {
            flags |= FlagHasFrameOffsets;
        }

        WriteHeader(flags, frame_count, width, height);
        WriteFontSection(font_size, line_height, baseline, kerning_pairs, glyph_padding);
        WriteHeaderEnd();
    }

    private void WriteHeader(int flags, uint frame_count, uint width, uint height)
    {
        //Magic word
        privWriter.Write((byte)'S');
        privWriter.Write((byte)'P');
        privWriter.Write((byte)'R');

        //File format version
        privWriter.Write((byte)0);

        privWriter.Write(flags);
        privWriter.Write(frame_count);
        privWriter.Write(width);
        privWriter.Write(height);
    }

    private void WriteFontSection(uint font_size, float line_height, float baseline, List<KerningPair> kerning_pairs, uint glyph_padding)
    {
        privWriter.Write((byte)'F');
        privWriter.Write((byte)'N');
        privWriter.Write((byte)'T');

        privWriter.Write(font_size);
        privWriter.Write(line_height);
        privWriter.Write(baseline);

        //Store the kernings
        privWriter.Write((uint)kerning_pairs.Count);

        foreach (KerningPair pair in kerning_pairs)
        {
            privWriter.Write(pair.Left);
            privWriter.Write(pair.Right);
            privWriter.Write(pair.Amount);
        }

        privWriter.Write(glyph_padding);
    }

    private void WriteHeaderEnd()
    {
        privWriter.Write((byte)'S');
        privWriter.Write((byte)'P');
        privWriter.Write((byte)'B');
    }

    public void WriteFrame(PixelBuffer frame)
    {
        WriteFrameRuns(frame, 0, 0);
    }

    /// <summary>
    /// Writes a frame as runs of opaque pixels separated by counts of transparent ones
    /// </summary>
    public void WriteFrameRuns(PixelBuffer frame, uint offset_x, uint offset_y)
    {
        uint run_start = 0;

        // The sizes, offsets and origin precede the pixel data, in the same order that ReadFrame
        // reads them.
        privWriter.Write(frame.PaddedWidth);
        privWriter.Write(frame.PaddedHeight);
        privWriter.Write(offset_x);
        privWriter.Write(offset_y);
        privWriter.Write(frame.OriginX);
        privWriter.Write(frame.OriginY);

        uint run_length = 0;
        RunState state = RunState.Transparent;
        byte[] pixels = frame.RawPixels();

        for (uint row = 0; row < frame.PaddedHeight; row++)
        {
            // pixel_index is a byte offset into RawPixels at four bytes per pixel, so run_start
            // also counts bytes and each run is written as run_length * 4 bytes.
            uint pixel_index = frame.PaddedWidth * 4 * row;

            for (uint column = 0; column < frame.PaddedWidth; column++)
            {
                byte alpha = pixels[pixel_index + 3];

                if (state == RunState.Transparent)
                {
                    // When an opaque pixel ends a transparent stretch, the skip count is written.
                    // Control then falls into the opaque branch below in the same iteration, which
                    // counts this pixel as the first of the run.
                    if (alpha != 0)
                    {
                        privWriter.Write(run_length);
                        run_start = pixel_index;
                        run_length = 0;
                        state = RunState.Opaque;
                    }
                    else
                    {
                        run_length++;
                    }
                }

                if (state == RunState.Opaque)
                {
                    if (alpha == 0 || column == frame.PaddedWidth - 1)
                    {
                        if (alpha != 0)
                        {
                            run_length++;
                        }

                        privWriter.Write(run_length);
                        privWriter.Write(pixels, (int)run_start, (int)run_length * 4);
                        run_start = 0;
                        state = RunState.Transparent;
                        // The transparent pixel that ended the run is counted as the first of the
                        // next skip. Example row with alphas 0, 5, 5, 0, 5: this writes 1, 2,
                        // eight bytes, then 1, 1, four bytes, then -1.
                        run_length = 1;
                    }
                    else
                    {
                        run_length++;
                    }
                }

                pixel_index += 4;
            }

            //End of the row
            privWriter.Write(-1);
            run_start = 0;
            run_length = 0;
            state = RunState.Transparent;
        }
    }

    private enum RunState
    {
        Transparent = 0,
        Opaque = 1,
    }
}
