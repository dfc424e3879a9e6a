/*
 * Decodes a layered raster image from a stream into a PixelBuffer. It accepts only a narrow
 * variant: version 5.0, 24 bits per pixel, a single layer, and raw or run-length coded channels.
 * ReadImage checks the file header and image block, prepares the buffer, then hands off to
 * ReadBlocks, which skips top-level blocks until the first layer start block. The layer record,
 * its bitmap info and its channel blocks are then read in file order. Every block opens with a
 * 4-byte tag, a 16-bit id and a 32-bit length, and SkipToEnd uses a recorded start position plus a
 * declared length to step past bytes the reader does not parse. The stream position is the only
 * state the methods share, so their calls must follow the order of the bytes in the file.
 */
using System;
using System.IO;

class PspImageReader
{
    /// <summary>
    /// Read forward from its current position by a single BinaryReader built in ReadImage; nothing
    /// rewinds it, so a second ReadImage call would continue where the first stopped.
    /// </summary>
    private Stream stream;

    /// <summary>
    /// Constant false, so every Log method returns at once and the block-name writes in ReadBlocks
    /// and ReadChannels are skipped; setting it true sends the parsed fields to LogWriter.
    /// </summary>
    private bool DebugOutput => false;

    public PspImageReader(Stream input)
    {
        stream = input;
    }

    /// <summary>
    /// Reads the header, validates it, allocates a buffer of Width by Height, and fills it from the
    /// first layer's channels; any failed check throws EngineException and no partial image is
    /// returned.
    /// </summary>
    public PixelBuffer ReadImage()
    {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        ImageInfo info = ReadHeader(reader);
        ValidateImageInfo(info);

        // A set Bit28 means no mask: the layer then has one bitmap with three channels, while a
        // clear flag requires two bitmaps and four channels, as ValidateLayerBitmapInfo enforces.
        bool hasMask = true;
        if ((info.Contents & (uint)ImageFlags.Bit28) != 0u)
        {
            hasMask = false;
        }

        PixelBuffer image = new PixelBuffer((uint)info.Width, (uint)info.Height, false);
        // Without a mask, no channel writes byte offset 3 of a pixel, so filling every byte slot
        // with 255 first leaves that slot set; pixels outside the layer's saved rectangle also
        // stay at this fill.
        if (!hasMask)
        {
            image.Fill(new RgbaColor(255, 255, 255, 255));
        }

        ReadBlocks(reader, info, image, hasMask);
        return image;
    }

    private ImageInfo ReadHeader(BinaryReader reader)
    {
        FileHeader header = new FileHeader();
        // The expected signature bytes come from the string table as ASCII, and their length must
        // match the 32 bytes read into Signature.
        byte[] expected = System.Text.Encoding.ASCII.GetBytes(StringTable.Get(25897));
        // All three header fields are read before the signature is compared, so a stream shorter
        // than 36 bytes fails inside BinaryReader rather than in CheckSignature.
        header.Signature = reader.ReadBytes(header.Signature.Length);
        header.MajorVersion = reader.ReadUInt16();
        header.MinorVersion = reader.ReadUInt16();
        CheckSignature(header.Signature, expected, StringTable.Get(25866));
        // Only version 5.0 is accepted; any other major or minor number throws before any block is
        // read.
        if (header.MajorVersion != 5 || header.MinorVersion != 0)
        {
            throw new EngineException(StringTable.Get(25982));
        }

        LogFileHeader(header);
        BlockHeader block = ReadBlockHeader(reader);
        // The first block must be the image block, id 0 in PSPBlockID.
        if (block.BlockId != (ushort)PSPBlockID.PSP_IMAGE_BLOCK)
        {
            throw new EngineException(StringTable.Get(26031));
        }

        ImageInfo info = new ImageInfo();
        // The start is taken just after the block header, so DataLength counts from its own field.
        // The fields read here total 46 bytes, so a length of 46 skips nothing, 50 skips 4
        // trailing bytes, and 40 makes SkipToEnd throw.
        long start = reader.BaseStream.Position;
        info.DataLength = reader.ReadUInt32();
        info.Width = reader.ReadInt32();
        info.Height = reader.ReadInt32();
        info.Dpi = reader.ReadDouble();
        info.Reserved1 = reader.ReadByte();
        info.Compression = reader.ReadUInt16();
        info.BitsPerPixel = reader.ReadUInt16();
        info.Planes = reader.ReadUInt16();
        info.MaxColors = reader.ReadUInt32();
        info.Greyscale = reader.ReadByte();
        info.TotalSize = reader.ReadUInt32();
        info.ActiveLayer = reader.ReadInt32();
        info.LayerCount = reader.ReadUInt16();
        info.Contents = reader.ReadUInt32();
        // The image block stores its length twice, and the two values must agree.
        if (info.DataLength != block.BlockLength)
        {
            throw new EngineException(StringTable.Get(26058));
        }

        SkipToEnd(reader, start, info.DataLength);
        return info;
    }

    /// <summary>
    /// Throws on a length mismatch, which also catches short reads because ReadBytes returns fewer
    /// bytes at the end of the stream; otherwise it reports the name and the index of the first
    /// differing byte.
    /// </summary>
    private void CheckSignature(byte[] actual, byte[] expected, string name)
    {
        if (actual.Length != expected.Length)
        {
            throw new EngineException(StringTable.Get(26213));
        }

        for (int index = 0; index < expected.Length; index++)
        {
            if (expected[index] != actual[index])
            {
                throw new EngineException(String.Concat(StringTable.Get(26201), name, StringTable.Get(26295), index.ToString(), StringTable.Get(32228)));
            }
        }
    }

    /// <summary>
    /// Reads the 10-byte block header: a 4-byte tag, a 16-bit id and a 32-bit body length. The id
    /// and length are read before the tag is checked, and the length excludes these 10 bytes, which
    /// is why callers can Skip by it directly.
    /// </summary>
    private BlockHeader ReadBlockHeader(BinaryReader reader)
    {
        BlockHeader block = new BlockHeader();
        byte[] expected = System.Text.Encoding.ASCII.GetBytes(StringTable.Get(26258));
        block.Tag = reader.ReadBytes(block.Tag.Length);
        block.BlockId = reader.ReadUInt16();
        block.BlockLength = reader.ReadUInt32();
        CheckSignature(block.Tag, expected, StringTable.Get(26271));
        return block;
    }

    /// <summary>
    /// Allows one combination only: positive size, compression 0 or 1 (Raw or Rle), 24 bits in one
    /// plane, a colour count of 16777216 (2 to the 24th), no greyscale, one layer, Bit0 set and
    /// Bit31 clear.
    /// </summary>
    private void ValidateImageInfo(ImageInfo info)
    {
        if (info.Width <= 0)
        {
            throw new EngineException(StringTable.Get(26252));
        }

        if (info.Height <= 0)
        {
            throw new EngineException(StringTable.Get(26365));
        }

        if (info.Compression != 0 && info.Compression != 1)
        {
            throw new EngineException(StringTable.Get(26351));
        }

        if (info.BitsPerPixel != 24)
        {
            throw new EngineException(StringTable.Get(26404));
        }

        if (info.Planes != 1)
        {
            throw new EngineException(StringTable.Get(26399));
        }

        if (info.MaxColors != 16777216u)
        {
            throw new EngineException(StringTable.Get(26485));
        }

        if (info.Greyscale != 0)
        {
            throw new EngineException(StringTable.Get(26476));
        }

        if (info.LayerCount != 1)
        {
            throw new EngineException(StringTable.Get(26437));
        }

        if ((info.Contents & (uint)ImageFlags.Bit0) == 0u)
        {
            throw new EngineException(StringTable.Get(26547));
        }

        if ((info.Contents & (uint)ImageFlags.Bit31) == (uint)ImageFlags.Bit31)
        {
            throw new EngineException(StringTable.Get(26499));
        }

        LogImageInfo(info);
    }

    /// <summary>
    /// Rect Right and Bottom act as exclusive edges, so both rectangles must lie inside 0..Width by
    /// 0..Height; this keeps the later channel writes within the image rows and columns.
    /// </summary>
    private void ValidateLayer(BinaryReader reader, LayerBlock layer, ImageInfo info)
    {
        if (layer.Type != 1)
        {
            throw new EngineException(StringTable.Get(26584));
        }

        if (layer.ImageRect.Left < 0 || layer.ImageRect.Top < 0 || layer.ImageRect.Right > info.Width || layer.ImageRect.Bottom > info.Height)
        {
            throw new EngineException(StringTable.Get(26680));
        }

        if (layer.SavedImageRect.Left < 0 || layer.SavedImageRect.Top < 0 || layer.SavedImageRect.Right > info.Width || layer.SavedImageRect.Bottom > info.Height)
        {
            throw new EngineException(StringTable.Get(26633));
        }

        if (layer.Opacity != 255)
        {
            throw new EngineException(StringTable.Get(26714));
        }

        if (layer.Visible != 1)
        {
            throw new EngineException(StringTable.Get(26788));
        }

        if (layer.BlendRangeCount != 0)
        {
            throw new EngineException(StringTable.Get(26766));
        }

        LogLayer(layer);
    }

    /// <summary>
    /// The bitmap and channel counts must match the mask choice made from Bit28, so ReadChannels
    /// reads exactly 4 channel blocks with a mask and 3 without.
    /// </summary>
    private void ValidateLayerBitmapInfo(BinaryReader reader, LayerHeader header, bool hasMask)
    {
        if (hasMask)
        {
            if (header.BitmapCount != 2)
            {
                throw new EngineException(StringTable.Get(26862));
            }

            if (header.ChannelCount != 4)
            {
                throw new EngineException(StringTable.Get(26911));
            }
        }
        else
        {
            if (header.BitmapCount != 1)
            {
                throw new EngineException(StringTable.Get(26953));
            }

            if (header.ChannelCount != 3)
            {
                throw new EngineException(StringTable.Get(27122));
            }
        }

        LogLayerBitmapInfo(header);
    }

    /// <summary>
    /// Bitmap type 0 must carry channel type 1, 2 or 3, and bitmap type 1 must carry channel type
    /// 0; ReadChannel maps these to byte offsets 0, 1, 2 and 3 within a pixel.
    /// </summary>
    private void ValidateChannel(ChannelHeader channel)
    {
        if (channel.BitmapType != 0 && channel.BitmapType != 1)
        {
            throw new EngineException(StringTable.Get(27172));
        }

        if (channel.BitmapType == 0)
        {
            if (channel.ChannelType != 1 && channel.ChannelType != 2 && channel.ChannelType != 3)
            {
                throw new EngineException(StringTable.Get(27237));
            }
        }
        else if (channel.ChannelType != 0)
        {
            throw new EngineException(StringTable.Get(27321));
        }

        LogChannel(channel);
    }

    private void ReadBlocks(System.IO.BinaryReader reader, ImageInfo info, PixelBuffer image,
        bool hasMask)
    {
        // Each pass reads one top-level block header, so the stream must sit on a block boundary
        // whenever HasMoreData is checked.
        while (HasMoreData(reader))
        {
            BlockHeader block = ReadBlockHeader(reader);
            if (DebugOutput)
            {
                LogWriter.Instance.Write(String.Concat(StringTable.Get(27376), GetBlockName(block.BlockId), StringTable.Get(27387), block.BlockId, StringTable.Get(20882)));
            }

            // Only the first layer start block is decoded; the method returns right after it, so
            // later blocks are never read, and a file with no such block leaves the buffer as
            // ReadImage prepared it.
            if (block.BlockId == (ushort)PSPBlockID.PSP_LAYER_START_BLOCK)
            {
                ReadLayerStart(reader, info, image, hasMask);
                return;
            }

            // BlockLength covers only the body after the 10-byte header, so skipping it lands on
            // the next block header.
            Skip(reader, block.BlockLength);
        }
    }

    /// <summary>
    /// The layer start block's body is not skipped; the next bytes are read as a nested layer block
    /// header, which must carry id 4.
    /// </summary>
    private void ReadLayerStart(BinaryReader reader, ImageInfo info, PixelBuffer image, bool hasMask)
    {
        BlockHeader block = ReadBlockHeader(reader);
        if (block.BlockId != (ushort)PSPBlockID.PSP_LAYER_BLOCK)
        {
            throw new EngineException(StringTable.Get(27363));
        }

        // blockStart and layerStart hold the same position: layerStart bounds the layer record by
        // its own Length, and blockStart bounds the whole layer block, including its channels, by
        // the block header's length.
        long blockStart = reader.BaseStream.Position;
        LayerBlock layer = new LayerBlock();
        ushort nameLength;
        long layerStart = reader.BaseStream.Position;
        layer.Length = reader.ReadUInt32();
        nameLength = reader.ReadUInt16();
        // The layer name is skipped unread; its length is a 16-bit count of bytes.
        Skip(reader, nameLength);
        layer.Type = reader.ReadByte();
        layer.ImageRect = ReadRect(reader);
        layer.SavedImageRect = ReadRect(reader);
        layer.Opacity = reader.ReadByte();
        layer.BlendMode = reader.ReadByte();
        layer.Visible = reader.ReadByte();
        layer.TransparencyProtected = reader.ReadByte();
        layer.LinkGroup = reader.ReadByte();
        layer.MaskRect = ReadRect(reader);
        layer.SavedMaskRect = ReadRect(reader);
        layer.MaskLinked = reader.ReadByte();
        layer.MaskDisabled = reader.ReadByte();
        layer.InvertMask = reader.ReadByte();
        layer.BlendRangeCount = reader.ReadUInt16();
        // The ten 4-byte fields are read to keep the stream aligned with the record layout, and
        // none of them is checked.
        layer.Extra1 = reader.ReadBytes(4);
        layer.Extra2 = reader.ReadBytes(4);
        layer.Extra3 = reader.ReadBytes(4);
        layer.Extra4 = reader.ReadBytes(4);
        layer.Extra5 = reader.ReadBytes(4);
        layer.Extra6 = reader.ReadBytes(4);
        layer.Extra7 = reader.ReadBytes(4);
        layer.Extra8 = reader.ReadBytes(4);
        layer.Extra9 = reader.ReadBytes(4);
        layer.Extra10 = reader.ReadBytes(4);
        // Skips whatever the layer record declares beyond the fields read here, so the bitmap info
        // starts at the right offset.
        SkipToEnd(reader, layerStart, layer.Length);
        ValidateLayer(reader, layer, info);
        LayerHeader bitmapInfo = ReadLayerBitmapInfo(reader);
        // The mask flag is derived again from the same Bit28 test used in ReadImage, so the two
        // stay in step.
        ValidateLayerBitmapInfo(reader, bitmapInfo, (info.Contents & (uint)ImageFlags.Bit28) == 0u);
        // Channel data is placed at SavedImageRect, not ImageRect, and the number of channel
        // blocks comes from the bitmap info, not from the mask flag.
        ReadChannels(reader, layer.SavedImageRect, (CompressionMode)info.Compression, bitmapInfo.ChannelCount, image);
        // Skips any bytes left in the layer block after the last channel, so the stream ends on
        // that block's boundary.
        SkipToEnd(reader, blockStart, block.BlockLength);
    }

    /// <summary>
    /// Reads the small bitmap info record whose Length counts from its own field, then skips any
    /// fields beyond the two counts.
    /// </summary>
    private LayerHeader ReadLayerBitmapInfo(BinaryReader reader)
    {
        LayerHeader header = new LayerHeader();
        long start = reader.BaseStream.Position;
        header.Length = reader.ReadUInt32();
        header.BitmapCount = reader.ReadUInt16();
        header.ChannelCount = reader.ReadUInt16();
        SkipToEnd(reader, start, header.Length);
        return header;
    }

    /// <summary>
    /// The channel blocks must follow one another directly; any other block id among them throws.
    /// </summary>
    private void ReadChannels(BinaryReader reader, Rect2 bounds, CompressionMode compression, int channelCount, PixelBuffer image)
    {
        for (int channel = 0; channel < channelCount; channel++)
        {
            BlockHeader block = ReadBlockHeader(reader);
            if (DebugOutput)
            {
                LogWriter.Instance.Write(String.Concat(StringTable.Get(27376), GetBlockName(block.BlockId), StringTable.Get(27387), block.BlockId, StringTable.Get(20882)));
            }

            if (block.BlockId == (ushort)PSPBlockID.PSP_CHANNEL_BLOCK)
            {
                ReadChannel(reader, bounds, compression, image);
            }
            else
            {
                throw new EngineException(StringTable.Get(27416));
            }
        }
    }

    private void ReadChannel(BinaryReader reader, Rect2 bounds, CompressionMode compression,
        PixelBuffer image)
    {
        ChannelHeader channel = new ChannelHeader();
        // The channel header's Length counts from its own field; after SkipToEnd the stream sits
        // at the first byte of the channel data, whose size is CompressedSize.
        long start = reader.BaseStream.Position;
        channel.Length = reader.ReadUInt32();
        channel.CompressedSize = reader.ReadUInt32();
        channel.UncompressedSize = reader.ReadUInt32();
        channel.BitmapType = reader.ReadUInt16();
        channel.ChannelType = reader.ReadUInt16();
        SkipToEnd(reader, start, channel.Length);
        ValidateChannel(channel);
        uint channelOffset;
        // Channel types map to a byte offset inside each pixel: 1 to 0, 2 to 1, 3 to 2, and 0 to
        // 3.
        switch (channel.ChannelType)
        {
            case 0:
                channelOffset = 3u;
                break;
            case 1:
                channelOffset = 0u;
                break;
            case 2:
                channelOffset = 1u;
                break;
            case 3:
                channelOffset = 2u;
                break;
            default:
                throw new EngineException(StringTable.Get(27456));
        }

        if (compression == CompressionMode.Raw)
        {
            ReadRawChannel(reader, bounds, channel.CompressedSize, channelOffset, image);
            return;
        }

        if (compression == CompressionMode.Rle)
        {
            ReadRleChannel(reader, bounds, channel.CompressedSize, channelOffset, image);
            return;
        }

        // CompressionMode values 2 and 3 fall through to here; ValidateImageInfo already rejects
        // them.
        throw new EngineException(StringTable.Get(27538));
    }

    /// <summary>
    /// Raw data holds one byte per pixel, row by row across the rectangle, so dataLength must equal
    /// its area exactly.
    /// </summary>
    private void ReadRawChannel(BinaryReader reader, Rect2 bounds, uint dataLength,
        uint channelOffset, PixelBuffer image)
    {
        uint pixelCount = (uint)((bounds.Right - bounds.Left) * (bounds.Bottom - bounds.Top));
        if (pixelCount != dataLength)
        {
            throw new EngineException(StringTable.Get(27624));
        }

        if (bounds.Left < 0 || bounds.Top < 0 || bounds.Right > image.PaddedWidth ||
            bounds.Bottom > image.PaddedHeight)
        {
            throw new EngineException(StringTable.Get(27655));
        }

        // For example, with Left 2, Top 1, Right 5, Bottom 3, PaddedWidth 8, 4 bytes per pixel and
        // channel offset 1, the start is (2+8)*4 = 40. The first row writes bytes 41, 45 and 49,
        // the position then reaches 53, and adding rowSkip (8-3)*4 = 20 gives 73, which is byte
        // offset 1 of pixel (2,2).
        int start = (bounds.Left + (int)image.PaddedWidth * bounds.Top) * (int)image.BytesPerPixel;
        int rowSkip = ((int)image.PaddedWidth - (bounds.Right - bounds.Left)) * (int)image.BytesPerPixel;
        byte[] pixels = image.RawPixels();
        int position = start;
        position += (int)channelOffset;
        for (int row = bounds.Top; row < bounds.Bottom; row++)
        {
            for (int column = bounds.Left; column < bounds.Right; column++)
            {
                pixels[position] = reader.ReadByte();
                position += (int)image.BytesPerPixel;
            }

            position += rowSkip;
        }
    }

    /// <summary>
    /// Each control byte above 128 starts a run that repeats the next byte (control - 128) times.
    /// Any other control byte starts a literal of that many following bytes. For example, bytes
    /// 131, 7, 2, 9, 4 write 7, 7, 7, 9, 4. Exactly dataLength bytes are consumed whatever the
    /// pixel count.
    /// </summary>
    private void ReadRleChannel(BinaryReader reader, Rect2 bounds, uint dataLength,
        uint channelOffset, PixelBuffer image)
    {
        if (bounds.Left < 0 || bounds.Top < 0 || bounds.Right > image.PaddedWidth ||
            bounds.Bottom > image.PaddedHeight)
        {
            throw new EngineException(StringTable.Get(27655));
        }

        int start = (bounds.Left + (int)image.PaddedWidth * bounds.Top) * (int)image.BytesPerPixel;
        int rowSkip = ((int)image.PaddedWidth - (bounds.Right - bounds.Left)) * (int)image.BytesPerPixel;
        byte[] pixels = image.RawPixels();
        int position = start;
        // Counts the columns left in the current row; when it reaches zero, rowSkip moves the
        // position to the same channel slot at the start of the next row.
        int remaining = bounds.Right - bounds.Left;
        // Cast to long before multiplying, this caps the total writes at the rectangle's area even
        // if the data holds more runs.
        long pixelsLeft = (long)(bounds.Right - bounds.Left) * (bounds.Bottom - bounds.Top);
        byte count = 0;
        RleState state = RleState.Start;
        position += (int)channelOffset;
        for (uint index = 0u; index < dataLength; index++)
        {
            byte value = reader.ReadByte();
            byte repeat;
            switch (state)
            {
                case RleState.Start:
                    // The value 128 counts as a literal of 128 bytes, so a zero count arises only
                    // from a control byte of 0, which is rejected.
                    if (value > 128)
                    {
                        state = RleState.Repeat;
                        count = (byte)(value - 128);
                    }
                    else
                    {
                        state = RleState.Literal;
                        count = value;
                    }

                    if (count == 0)
                    {
                        throw new EngineException(StringTable.Get(27825));
                    }

                    break;
                case RleState.Repeat:
                    // In Repeat state the byte just read is the value to copy, and all count
                    // copies are written before the next control byte is read.
                    for (repeat = 0; repeat < count; repeat++)
                    {
                        // Checked before every write, so excess data or a bad position throws
                        // instead of writing outside the rectangle or the array.
                        if (pixelsLeft <= 0L || position < 0 || position >= pixels.Length)
                        {
                            throw new EngineException(StringTable.Get(27655));
                        }

                        pixelsLeft--;
                        pixels[position] = value;
                        position += (int)image.BytesPerPixel;
                        remaining--;
                        if (remaining == 0)
                        {
                            remaining = bounds.Right - bounds.Left;
                            position += rowSkip;
                        }
                    }

                    state = RleState.Start;
                    count = 0;
                    break;
                // Each literal byte takes one pass of the outer loop; the state returns to Start
                // once count reaches zero.
                case RleState.Literal:
                    if (pixelsLeft <= 0L || position < 0 || position >= pixels.Length)
                    {
                        throw new EngineException(StringTable.Get(27655));
                    }

                    pixelsLeft--;
                    pixels[position] = value;
                    position += (int)image.BytesPerPixel;
                    remaining--;
                    if (remaining == 0)
                    {
                        remaining = bounds.Right - bounds.Left;
                        position += rowSkip;
                    }

                    count--;
                    if (count == 0)
                    {
                        state = RleState.Start;
                    }

                    break;
                default:
                    throw new EngineException(StringTable.Get(27862));
            }
        }

        // The data must end on a run boundary; stopping after a control byte or inside a literal
        // throws.
        if (state != RleState.Start)
        {
            throw new EngineException(StringTable.Get(28023));
        }
    }

    /// <summary>
    /// A rectangle is four signed 32-bit values in the order left, top, right, bottom, 16 bytes in
    /// all.
    /// </summary>
    private Rect2 ReadRect(BinaryReader reader)
    {
        Rect2 rect = new Rect2();
        rect.Left = reader.ReadInt32();
        rect.Top = reader.ReadInt32();
        rect.Right = reader.ReadInt32();
        rect.Bottom = reader.ReadInt32();
        return rect;
    }

    /// <summary>
    /// Like the other Log methods, this does nothing while DebugOutput is false; the message text
    /// comes from the string table.
    /// </summary>
    private void LogFileHeader(FileHeader header)
    {
        if (!DebugOutput)
        {
            return;
        }

        LogWriter.Instance.Write(String.Concat(StringTable.Get(28059), header.MajorVersion, StringTable.Get(28112), header.MinorVersion, StringTable.Get(28111)));
    }

    private void LogImageInfo(ImageInfo info)
    {
        if (!DebugOutput)
        {
            return;
        }

        // Writes every parsed image field, then the names of the set Contents flags, then ends the
        // line.
        LogWriter.Instance.Write(String.Concat(StringTable.Get(28106), info.DataLength, StringTable.Get(28192), info.Width, StringTable.Get(28191), info.Height, StringTable.Get(28278), info.Compression, StringTable.Get(28269), info.BitsPerPixel, StringTable.Get(28228), info.Planes, StringTable.Get(28339), info.MaxColors, StringTable.Get(28330), info.Greyscale, StringTable.Get(28289), info.TotalSize, StringTable.Get(28408), info.ActiveLayer, StringTable.Get(28375), info.LayerCount, StringTable.Get(28366), info.Contents, StringTable.Get(20882)));
        LogContents(info.Contents);
        LogWriter.Instance.NewLine();
    }

    /// <summary>
    /// Traces the layer record in three groups: type and rectangles, opacity and display bytes,
    /// then mask bytes and the blend range count.
    /// </summary>
    private void LogLayer(LayerBlock layer)
    {
        if (!DebugOutput)
        {
            return;
        }

        LogWriter.Instance.Write(String.Concat(StringTable.Get(28453), layer.Type, StringTable.Get(20882)));
        LogRect(StringTable.Get(28528), layer.ImageRect);
        LogRect(StringTable.Get(28502), layer.SavedImageRect);
        LogWriter.Instance.Write(String.Concat(StringTable.Get(28596), layer.Opacity, StringTable.Get(28586), layer.BlendMode, StringTable.Get(28553), layer.Visible, StringTable.Get(28648), layer.TransparencyProtected, StringTable.Get(28623), layer.LinkGroup, StringTable.Get(20882)));
        LogRect(StringTable.Get(4142), layer.MaskRect);
        LogRect(StringTable.Get(4108), layer.SavedMaskRect);
        LogWriter.Instance.Write(String.Concat(StringTable.Get(4194), layer.MaskLinked, StringTable.Get(4160), layer.MaskDisabled, StringTable.Get(4263), layer.InvertMask, StringTable.Get(4230), layer.BlendRangeCount, StringTable.Get(20882)));
    }

    private void LogLayerBitmapInfo(LayerHeader header)
    {
        if (!DebugOutput)
        {
            return;
        }

        LogWriter.Instance.Write(String.Concat(StringTable.Get(4325), header.Length, StringTable.Get(4409), header.BitmapCount, StringTable.Get(4358), header.ChannelCount, StringTable.Get(20882)));
    }

    private void LogChannel(ChannelHeader channel)
    {
        if (!DebugOutput)
        {
            return;
        }

        LogWriter.Instance.Write(String.Concat(StringTable.Get(4451), channel.Length, StringTable.Get(4512), channel.CompressedSize, StringTable.Get(4493), channel.UncompressedSize, StringTable.Get(4586), channel.BitmapType, StringTable.Get(4663), channel.ChannelType, StringTable.Get(20882)));
    }

    private void LogRect(string name, Rect2 rect)
    {
        if (!DebugOutput)
        {
            return;
        }

        LogWriter.Instance.Write(string.Concat(name, StringTable.Get(25812), rect.Left, StringTable.Get(19842), rect.Top, StringTable.Get(4636), rect.Right, StringTable.Get(19842), rect.Bottom, StringTable.Get(25158)));
    }

    /// <summary>
    /// Reads byte by byte so it also works on streams that cannot seek; running past the end makes
    /// ReadByte throw EndOfStreamException.
    /// </summary>
    private void Skip(BinaryReader reader, long count)
    {
        if (count == 0L)
        {
            return;
        }

        for (long index = 0L; index < count; index++)
        {
            reader.ReadByte();
        }
    }

    /// <summary>
    /// Skips the rest of a record that began at start and declares length bytes. For example, with
    /// start 100, length 46 and position 140, 6 bytes are skipped. If more bytes were read than
    /// declared, remaining is negative and it throws.
    /// </summary>
    private void
        SkipToEnd(BinaryReader reader, long start, uint length)
    {
        long position = reader.BaseStream.Position;
        long consumed = position - start;
        // length is widened to long here, so the subtraction cannot wrap around for large unsigned
        // lengths.
        long remaining = length - consumed;
        if (remaining < 0L)
        {
            throw new EngineException(StringTable.Get(4634));
        }

        Skip(reader, remaining);
    }

    /// <summary>
    /// PeekChar looks ahead without consuming, and returns -1 once the stream is exhausted.
    /// </summary>
    private bool HasMoreData(BinaryReader reader)
    {
        return !(reader.PeekChar() == -1);
    }

    /// <summary>
    /// Turns a block id into the enum member's name for trace messages in ReadBlocks and
    /// ReadChannels.
    /// </summary>
    private string GetBlockName(ushort blockId)
    {
        try
        {
            PSPBlockID id = (PSPBlockID)blockId;
            return id.ToString();
        }
        catch
        {
            return StringTable.Get(4677);
        }
    }

    /// <summary>
    /// Writes one string-table label for each known flag bit that is set, in ascending bit order.
    /// </summary>
    private void LogContents(uint contents)
    {
        if (!DebugOutput)
        {
            return;
        }

        if ((contents & (uint)ImageFlags.Bit0) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(4784));
        }

        if ((contents & (uint)ImageFlags.Bit1) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(4743));
        }

        if ((contents & (uint)ImageFlags.Bit2) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(4822));
        }

        if ((contents & (uint)ImageFlags.Bit24) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(4901));
        }

        if ((contents & (uint)ImageFlags.Bit25) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(4980));
        }

        if ((contents & (uint)ImageFlags.Bit26) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(4955));
        }

        if ((contents & (uint)ImageFlags.Bit27) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(5034));
        }

        if ((contents & (uint)ImageFlags.Bit28) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(5113));
        }

        if ((contents & (uint)ImageFlags.Bit29) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(5064));
        }

        if ((contents & (uint)ImageFlags.Bit30) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(5151));
        }

        if ((contents & (uint)ImageFlags.Bit31) != 0u)
        {
            LogWriter.Instance.Write(StringTable.Get(5230));
        }
    }

    /// <summary>
    /// Right and Bottom serve as exclusive edges throughout: the width is Right - Left and the
    /// height is Bottom - Top.
    /// </summary>
    private class Rect2
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    private class FileHeader
    {
        public ushort MajorVersion;
        public ushort MinorVersion;
        /// <summary>
        /// The array's 32-byte length sets how many bytes ReadHeader reads for the signature.
        /// </summary>
        public byte[] Signature = new byte[32];
    }

    private class BlockHeader
    {
        public ushort BlockId;
        public uint BlockLength;
        /// <summary>
        /// The 4-byte length sets how many tag bytes ReadBlockHeader reads before comparing them.
        /// </summary>
        public byte[] Tag = new byte[4];
    }

    /// <summary>
    /// Holds the fields of the image block in file order; ValidateImageInfo constrains most of
    /// them, while Dpi, Reserved1, TotalSize and ActiveLayer are read only to keep the stream in
    /// step.
    /// </summary>
    private class ImageInfo
    {
        public uint DataLength;
        public int Width;
        public int Height;
        public double Dpi;
        public byte Reserved1;
        public ushort Compression;
        public ushort BitsPerPixel;
        public ushort Planes;
        public uint MaxColors;
        public byte Greyscale;
        public uint TotalSize;
        public int ActiveLayer;
        public ushort LayerCount;
        public uint Contents;
    }

    /// <summary>
    /// Holds the fields of the layer record in file order; only Type, the two image rectangles,
    /// Opacity, Visible and BlendRangeCount are checked.
    /// </summary>
    private class LayerBlock
    {
        public uint Length;
        public byte Type;
        public Rect2 ImageRect;
        public Rect2 SavedImageRect;
        public byte Opacity;
        public byte BlendMode;
        public byte Visible;
        public byte TransparencyProtected;
        public byte LinkGroup;
        public Rect2 MaskRect;
        public Rect2 SavedMaskRect;
        public byte MaskLinked;
        public byte MaskDisabled;
        public byte InvertMask;
        public ushort BlendRangeCount;
        public byte[] Extra1 = new byte[4];
        public byte[] Extra2 = new byte[4];
        public byte[] Extra3 = new byte[4];
        public byte[] Extra4 = new byte[4];
        public byte[] Extra5 = new byte[4];
        public byte[] Extra6 = new byte[4];
        public byte[] Extra7 = new byte[4];
        public byte[] Extra8 = new byte[4];
        public byte[] Extra9 = new byte[4];
        public byte[] Extra10 = new byte[4];
    }

    private class LayerHeader
    {
        public uint Length;
        public ushort BitmapCount;
        public ushort ChannelCount;
    }

    /// <summary>
    /// CompressedSize is the number of data bytes handed to the raw or run-length decoder after
    /// this header.
    /// </summary>
    private class ChannelHeader
    {
        public uint Length;
        public uint CompressedSize;
        public uint UncompressedSize;
        public ushort BitmapType;
        public ushort ChannelType;
    }

    /// <summary>
    /// Member values run from 0 upward, and headers are compared against them numerically: image 0,
    /// layer start 3, layer 4, channel 5.
    /// </summary>
    private enum PSPBlockID : ushort
    {
        PSP_IMAGE_BLOCK = 0,
        PSP_CREATOR_BLOCK,
        PSP_COLOR_BLOCK,
        PSP_LAYER_START_BLOCK,
        PSP_LAYER_BLOCK,
        PSP_CHANNEL_BLOCK,
        PSP_SELECTION_BLOCK,
        PSP_ALPHA_BANK_BLOCK,
        PSP_ALPHA_CHANNEL_BLOCK,
        PSP_COMPOSITE_IMAGE_BLOCK,
        PSP_EXTENDED_DATA_BLOCK,
        PSP_TUBE_BLOCK,
        PSP_ADJUSTMENT_EXTENSION_BLOCK,
        PSP_VECTOR_EXTENSION_BLOCK,
        PSP_SHAPE_BLOCK,
        PSP_PAINTSTYLE_BLOCK,
        PSP_COMPOSITE_IMAGE_BANK_BLOCK,
        PSP_COMPOSITE_ATTRIBUTES_BLOCK,
        PSP_JPEG_BLOCK,
        PSP_LINESTYLE_BLOCK,
        PSP_TABLE_BANK_BLOCK,
        PSP_TABLE_BLOCK,
        PSP_PAPER_BLOCK,
        PSP_PATTERN_BLOCK,
    }

    /// <summary>
    /// info.Compression is cast to this enum, so 0 means Raw and 1 means Rle.
    /// </summary>
    private enum CompressionMode : ushort
    {
        Raw,
        Rle,
        Reserved2,
        Reserved3
    }

    /// <summary>
    /// Each member is a single bit of the Contents field, named by its bit position.
    /// </summary>
    private enum ImageFlags : uint
    {
        Bit0 = 1u,
        Bit1 = 2u,
        Bit2 = 4u,
        Bit24 = 16777216u,
        Bit25 = 33554432u,
        Bit26 = 67108864u,
        Bit27 = 134217728u,
        Bit28 = 268435456u,
        Bit29 = 536870912u,
        Bit30 = 1073741824u,
        Bit31 = 2147483648u
    }

    private enum SampleKind : byte
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4
    }

    private enum ChunkKind : byte
    {
        Kind1 = 1,
        Kind2
    }

    private enum MaskKind : ushort
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3
    }

    private enum EffectKind : ushort
    {
        Kind0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4,
        Kind5 = 5,
        Kind6 = 6,
        Kind7 = 7,
        Kind8 = 8,
        Kind9 = 9,
        Kind10 = 10,
        Kind11 = 11,
        Kind12 = 12
    }

    /// <summary>
    /// Tracks whether the next byte of run-length data is a control byte, the value of a repeat
    /// run, or one byte of a literal run.
    /// </summary>
    private enum RleState
    {
        Start = 0,
        Repeat,
        Literal
    }
}
