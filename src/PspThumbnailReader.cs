/*
 * Decodes an uncompressed or run-length-encoded true-color TGA image, at 24 or 32 bits per pixel,
 * from a stream into a PixelBuffer. ReadImage reads the 18-byte header and validates it while
 * creating the buffer. It then skips the id field and color map and fills the buffer as RGBA,
 * reordering the file's BGR(A) bytes and giving 24-bit pixels full alpha. Images stored bottom row
 * first are flipped at the end.
 */
using System;
using System.IO;

class PspThumbnailReader
{
    private Stream stream;

    private bool DebugOutput => false;

    public PspThumbnailReader(Stream input)
    {
        stream = input;
    }

    public PixelBuffer ReadImage()
    {
        // BinaryReader reads the header's 16-bit fields little-endian, as TGA stores them. It is
        // not disposed, so the stream stays open.
        BinaryReader reader = new BinaryReader(stream);
        ImageHeader header = ReadHeader(reader);
        // CreateImage throws on unsupported headers, so no pixel is read from them.
        PixelBuffer image = CreateImage(header);
        SkipIdAndColorMap(reader, header);
        if (IsCompressed(header))
        {
            ReadRlePixels(reader, header, image);
        }
        else
        {
            ReadRawPixels(reader, header, image);
        }

        // descriptor bit 5: the rows are stored top row first
        if ((header.Descriptor & 0x20) == 0)
        {
            image.FlipVertical();
        }

        return image;
    }

    private ImageHeader
        ReadHeader(BinaryReader reader)
    {
        // Fields are read in file order, 18 bytes in all; changing the order misreads every later
        // field.
        ImageHeader header = new ImageHeader();
        header.IdLength = reader.ReadByte();
        header.ColorMapType = reader.ReadByte();
        header.ImageType = reader.ReadByte();
        header.ColorMapStart = reader.ReadUInt16();
        header.ColorMapLength = reader.ReadUInt16();
        header.ColorMapDepth = reader.ReadByte();
        header.XOrigin = reader.ReadUInt16();
        header.YOrigin = reader.ReadUInt16();
        header.Width = reader.ReadUInt16();
        header.Height = reader.ReadUInt16();
        header.BitsPerPixel = reader.ReadByte();
        header.Descriptor = reader.ReadByte();
        LogHeader(header);
        return header;
    }

    private PixelBuffer CreateImage(ImageHeader header)
    {
        // Type 2 is raw true-color and type 10 is its RLE form; any other type throws.
        if (header.ImageType != 2 && header.ImageType != 10)
        {
            throw new EngineException(StringTable.Get(5309));
        }

        if (header.ColorMapType != 0)
        {
            throw new EngineException(StringTable.Get(5269));
        }

        // Width is unsigned, so this rejects only zero.
        if (header.Width <= 0)
        {
            throw new EngineException(StringTable.Get(26252));
        }

        if (header.Height <= 0)
        {
            throw new EngineException(StringTable.Get(26365));
        }

        if (header.BitsPerPixel != 24 && header.BitsPerPixel != 32)
        {
            throw new EngineException(StringTable.Get(5350));
        }

        return new PixelBuffer(header.Width, header.Height, false);
    }

    private void SkipIdAndColorMap(BinaryReader reader, ImageHeader header)
    {
        // Skips that many bytes one at a time; zero skips nothing.
        int count = header.IdLength + header.ColorMapLength;
        if (count == 0)
        {
            return;
        }

        for (int index = 0; index < count; index++)
        {
            reader.ReadByte();
        }
    }

    private bool
        IsCompressed(ImageHeader header)
    {
        if (header.ImageType == 10)
        {
            return true;
        }

        if (header.ImageType == 2)
        {
            return false;
        }

        throw new EngineException(StringTable.Get(5309));
    }

    private void
        ReadRlePixels(BinaryReader reader, ImageHeader header, PixelBuffer image)
    {
        int bytesPerPixel = header.BitsPerPixel / 8;
        // Writes straight into the buffer's backing bytes.
        byte[] pixels = image.RawPixels();
        int offset = 0;
        // Fills the padded buffer, 4 bytes per pixel, as one flat run, so packets may span rows.
        int total = (int)(image.PaddedWidth * image.PaddedHeight) * 4;
        while (offset < total)
        {
            byte packet = reader.ReadByte();
            // The low 7 bits plus one give 1 to 128 pixels: packet 0x83 repeats one pixel 4 times,
            // while 0x02 is followed by 3 literal pixels.
            int count = (packet & 127) + 1;
            // A packet longer than the pixels left, or running past the array, throws before
            // anything is written.
            if (count > (total - offset) / 4 || offset + count * 4 > pixels.Length)
            {
                throw new EngineException(StringTable.Get(27655));
            }
            byte red;
            byte green;
            byte blue;
            byte alpha;
            // Run packet: one color is read once and copied count times.
            if ((packet & 128) == 128)
            {
                blue = reader.ReadByte();
                green = reader.ReadByte();
                red = reader.ReadByte();
                if (bytesPerPixel == 3)
                {
                    for (int n = 0; n < count; n++)
                    {
                        pixels[offset] = red;
                        pixels[offset + 1] = green;
                        pixels[offset + 2] = blue;
                        // 24-bit pixels get opaque alpha.
                        pixels[offset + 3] = 255;
                        offset += 4;
                    }
                }
                else
                {
                    alpha = reader.ReadByte();
                    // 32-bit runs carry their own alpha after the color.
                    for (int n = 0; n < count; n++)
                    {
                        pixels[offset] = red;
                        pixels[offset + 1] = green;
                        pixels[offset + 2] = blue;
                        pixels[offset + 3] = alpha;
                        offset += 4;
                    }
                }
            }
            else if (bytesPerPixel == 3)
            {
                // Raw packet: count pixels, each read in turn.
                for (int n = 0; n < count; n++)
                {
                    blue = reader.ReadByte();
                    green = reader.ReadByte();
                    red = reader.ReadByte();
                    pixels[offset] = red;
                    pixels[offset + 1] = green;
                    pixels[offset + 2] = blue;
                    pixels[offset + 3] = 255;
                    offset += 4;
                }
            }
            else
            {
                for (int n = 0; n < count; n++)
                {
                    blue = reader.ReadByte();
                    green = reader.ReadByte();
                    red = reader.ReadByte();
                    alpha = reader.ReadByte();
                    pixels[offset] = red;
                    pixels[offset + 1] = green;
                    pixels[offset + 2] = blue;
                    pixels[offset + 3] = alpha;
                    offset += 4;
                }
            }
        }
    }

    private void
        ReadRawPixels(BinaryReader reader, ImageHeader header, PixelBuffer image)
    {
        int bytesPerPixel = header.BitsPerPixel / 8;
        byte[] pixels = image.RawPixels();
        int offset = 0;
        // Reads exactly PaddedWidth × PaddedHeight pixels; a short stream ends in an
        // EndOfStreamException from BinaryReader.
        int total = (int)(image.PaddedWidth * image.PaddedHeight) * 4;
        if (bytesPerPixel == 3)
        {
            while (offset < total)
            {
                byte blue = reader.ReadByte();
                byte green = reader.ReadByte();
                byte red = reader.ReadByte();
                // The file order is blue, green, red, while the buffer takes red, green, blue,
                // alpha.
                pixels[offset] = red;
                pixels[offset + 1] = green;
                pixels[offset + 2] = blue;
                pixels[offset + 3] = 255;
                offset += 4;
            }

            return;
        }

        while (offset < total)
        {
            byte blue = reader.ReadByte();
            byte green = reader.ReadByte();
            byte red = reader.ReadByte();
            byte alpha = reader.ReadByte();
            pixels[offset] = red;
            pixels[offset + 1] = green;
            pixels[offset + 2] = blue;
            pixels[offset + 3] = alpha;
            offset += 4;
        }
    }

    private void LogHeader(ImageHeader header)
    {
        // Writes nothing unless DebugOutput is true; then it logs every header field on one line.
        if (!DebugOutput)
        {
            return;
        }

        LogWriter.Instance.Write(String.Concat(StringTable.Get(5428), header.IdLength, StringTable.Get(5401), header.ColorMapType, StringTable.Get(5502), header.ImageType, StringTable.Get(5459), header.ColorMapStart, StringTable.Get(5543), header.ColorMapLength, StringTable.Get(5508), header.ColorMapDepth, StringTable.Get(5625), header.XOrigin, StringTable.Get(5581), header.YOrigin, StringTable.Get(5666), header.Width, StringTable.Get(5639), header.Height, StringTable.Get(5732), header.BitsPerPixel, StringTable.Get(5721), header.Descriptor, StringTable.Get(28111)));
    }

    /// <summary>
    /// Holds the header fields in file order, with the sizes BinaryReader reads.
    /// </summary>
    private class ImageHeader
    {
        public byte IdLength;
        public byte ColorMapType;
        public byte ImageType;
        public ushort ColorMapStart;
        public ushort ColorMapLength;
        public byte ColorMapDepth;
        public ushort XOrigin;
        public ushort YOrigin;
        public ushort Width;
        public ushort Height;
        public byte BitsPerPixel;
        public byte Descriptor;
    }
}
