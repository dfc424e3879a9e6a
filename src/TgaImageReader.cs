using System;
using System.IO;

class TgaImageReader
{
    private Stream stream;

    private bool DebugOutput => false;

    public TgaImageReader(Stream input)
    {
        stream = input;
    }

    public PixelBuffer ReadImage()
    {
        BinaryReader reader = new BinaryReader(stream);
        ImageHeader header = ReadHeader(reader);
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
        if (header.ImageType != 2 && header.ImageType != 10)
        {
            throw new EngineException(StringTable.Get(5309));
        }

        if (header.ColorMapType != 0)
        {
            throw new EngineException(StringTable.Get(5269));
        }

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
        byte[] pixels = image.RawPixels();
        int offset = 0;
        int total = (int)(image.PaddedWidth * image.PaddedHeight) * 4;
        while (offset < total)
        {
            byte packet = reader.ReadByte();
            int count = (packet & 127) + 1;
            if (count > (total - offset) / 4 || offset + count * 4 > pixels.Length)
            {
                throw new EngineException(StringTable.Get(27655));
            }
            byte red;
            byte green;
            byte blue;
            byte alpha;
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
                        pixels[offset + 3] = 255;
                        offset += 4;
                    }
                }
                else
                {
                    alpha = reader.ReadByte();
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
        int total = (int)(image.PaddedWidth * image.PaddedHeight) * 4;
        if (bytesPerPixel == 3)
        {
            while (offset < total)
            {
                byte blue = reader.ReadByte();
                byte green = reader.ReadByte();
                byte red = reader.ReadByte();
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
        if (!DebugOutput)
        {
            return;
        }

        LogWriter log = LogWriter.Instance;
        object[] parts = new object[25];
        parts[0] = StringTable.Get(5428);
        parts[1] = header.IdLength;
        parts[2] = StringTable.Get(5401);
        parts[3] = header.ColorMapType;
        parts[4] = StringTable.Get(5502);
        parts[5] = header.ImageType;
        parts[6] = StringTable.Get(5459);
        parts[7] = header.ColorMapStart;
        parts[8] = StringTable.Get(5543);
        parts[9] = header.ColorMapLength;
        parts[10] = StringTable.Get(5508);
        parts[11] = header.ColorMapDepth;
        parts[12] = StringTable.Get(5625);
        parts[13] = header.XOrigin;
        parts[14] = StringTable.Get(5581);
        parts[15] = header.YOrigin;
        parts[16] = StringTable.Get(5666);
        parts[17] = header.Width;
        parts[18] = StringTable.Get(5639);
        parts[19] = header.Height;
        parts[20] = StringTable.Get(5732);
        parts[21] = header.BitsPerPixel;
        parts[22] = StringTable.Get(5721);
        parts[23] = header.Descriptor;
        parts[24] = StringTable.Get(28111);
        log.Write(String.Concat(parts));
    }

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
