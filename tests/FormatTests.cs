using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

public class FormatTests
{
    /// <summary>
    /// An 18 byte header for a 2 by 2 image. Descriptor 0 puts the origin at the bottom left, so
    /// the first row in the file is the bottom row. Types used here: 2 is raw true colour, 10 is
    /// run length coded true colour, 1 is colour mapped.
    /// </summary>
    private static byte[] TgaHeader(byte imageType, byte bits)
    {
        // id length, colour map type, image type, colour map spec (5), x/y origin, width 2, height 2, bpp, descriptor
        return new byte[] { 0, 0, imageType, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 0, 2, 0, bits, 0 };
    }

    private static PixelBuffer ReadTga(params byte[][] parts)
    {
        MemoryStream stream = new MemoryStream();
        foreach (byte[] part in parts)
        {
            stream.Write(part, 0, part.Length);
        }
        // Rewound after writing so the reader starts at the header rather than at the end of the
        // stream.
        stream.Position = 0;
        return new PspThumbnailReader(stream).ReadImage();
    }

    [Fact]
    public void TgaRawAndRleReadAsRgbaFlippedVertically()
    {
        // bottom row first in the file: blue, green / red, white (BGR order)
        PixelBuffer raw = ReadTga(TgaHeader(2, 24), new byte[] { 255, 0, 0, 0, 255, 0, 0, 0, 255, 255, 255, 255 });
        // Pixels come in B, G, R order. The file's first pixel (255, 0, 0) is blue and lands at
        // row 1. The third pixel (0, 0, 255) is red and opens row 0.
        Assert.Equal(new RgbaColor(0, 0, 255, 255), raw.GetPixel(0, 1));
        Assert.Equal(new RgbaColor(255, 0, 0, 255), raw.GetPixel(0, 0));
        Assert.Equal(new RgbaColor(255, 255, 255, 255), raw.GetPixel(1, 0));

        // a run of three half transparent red pixels, then one raw green pixel
        PixelBuffer rle = ReadTga(TgaHeader(10, 32), new byte[] { 0x82, 0, 0, 255, 128, 0x00, 0, 255, 0, 255 });
        // Packet 0x82 has its high bit set, so it is a run of 0x02 + 1 = 3 pixels of B, G, R, A =
        // 0, 0, 255, 128. Packet 0x00 is one raw pixel. The run fills the bottom row and then
        // wraps to (0, 0).
        Assert.Equal(new RgbaColor(255, 0, 0, 128), rle.GetPixel(0, 1));
        Assert.Equal(new RgbaColor(255, 0, 0, 128), rle.GetPixel(0, 0));
        Assert.Equal(new RgbaColor(0, 255, 0, 255), rle.GetPixel(1, 0));
    }

    [Fact]
    public void TgaRejectsColourMappedImages()
    {
        // The 12 data bytes would be enough for four 24 bit pixels, so the image type alone must
        // cause the refusal.
        Assert.Throws<EngineException>(() => ReadTga(TgaHeader(1, 24), new byte[12]));
    }

    [Fact]
    public void PspFlatImageIsReadOpaqueWithItsOriginAtTheCentre()
    {
        // One byte per pixel in each of three planes, red, green and blue. Pixel 0 is (255, 0, 0)
        // and pixel 1 is (1, 2, 3).
        byte[] file = ConverterTests.Psp(2, 1, new byte[] { 255, 1 }, new byte[] { 0, 2 }, new byte[] { 0, 3 });
        PixelBuffer image = new PspImageReader(new MemoryStream(file)).ReadImage();

        Assert.Equal(new RgbaColor(255, 0, 0, 255), image.GetPixel(0, 0));
        Assert.Equal(new RgbaColor(1, 2, 3, 255), image.GetPixel(1, 0));
        // The origin is half the size: 2 / 2 = 1 and 1 / 2 = 0.5.
        Assert.Equal(1f, image.OriginX);
        Assert.Equal(0.5f, image.OriginY);

        // A changed first signature byte must make reading throw.
        file[0] = (byte)'X';
        Assert.Throws<EngineException>(() => new PspImageReader(new MemoryStream(file)).ReadImage());
    }

    [Fact]
    public void WavWrittenIsReadBack()
    {
        // 8 bytes at 2 channels of 16 bits make 2 sample frames of 4 bytes each.
        byte[] samples = { 1, 2, 3, 4, 5, 6, 7, 8 };
        MemoryStream stream = new MemoryStream();
        WavWriter.WriteWavData(stream, samples, 2, 16, 22050);
        // a trailing chunk after the data must not become part of the samples
        byte[] file = stream.ToArray();
        MemoryStream read = new MemoryStream();
        read.Write(file, 0, file.Length);
        // This LIST chunk, with size 0, sits after the data. The data must end at the data chunk's
        // own size.
        read.Write(new byte[] { (byte)'L', (byte)'I', (byte)'S', (byte)'T', 0, 0, 0, 0 }, 0, 8);
        read.Position = 0;

        SoundBuffer sound = WavReader.LoadWav(read);

        Assert.Equal(2, sound.Channels);
        Assert.Equal(16, sound.BitsPerSample);
        Assert.Equal(22050, sound.SampleRate);
        Assert.Equal(samples, sound.Data);
    }

    [Fact]
    public void WavWithALongerFormatChunkAndAChunkBeforeTheDataIsRead()
    {
        // an 18 byte format chunk (extension size 0), then a LIST chunk, then the data
        MemoryStream stream = new MemoryStream();
        BinaryWriter b = new BinaryWriter(stream);
        // RIFF size 54 = 4 ("WAVE") + 8 + 18 (fmt) + 8 + 4 (LIST) + 8 + 4 (data).
        b.Write(Encoding.ASCII.GetBytes("RIFF")); b.Write(54); b.Write(Encoding.ASCII.GetBytes("WAVE"));
        b.Write(Encoding.ASCII.GetBytes("fmt ")); b.Write(18);
        // PCM, 1 channel, 8000 Hz, 16000 bytes a second = 8000 × 2, block align 2, 16 bits,
        // extension size 0.
        b.Write((short)1); b.Write((short)1); b.Write(8000); b.Write(16000); b.Write((short)2); b.Write((short)16); b.Write((short)0);
        // The reader has to skip this chunk by its size to reach the data.
        b.Write(Encoding.ASCII.GetBytes("LIST")); b.Write(4); b.Write(Encoding.ASCII.GetBytes("INFO"));
        b.Write(Encoding.ASCII.GetBytes("data")); b.Write(4); b.Write(new byte[] { 1, 2, 3, 4 });
        stream.Position = 0;

        SoundBuffer sound = WavReader.LoadWav(stream);

        Assert.Equal(1, sound.Channels);
        Assert.Equal(16, sound.BitsPerSample);
        Assert.Equal(8000, sound.SampleRate);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, sound.Data);
    }

    /// <summary>
    /// A 3 by 2 frame with its origin at the centre. The unset pixels stay transparent black, and
    /// (2, 0) has alpha 128, so both transparency and partial alpha must survive the round trip.
    /// </summary>
    private static PixelBuffer TestFrame()
    {
        PixelBuffer frame = new PixelBuffer(3, 2, 1.5f, 1f);
        frame.SetPixel(1, 0, new RgbaColor(10, 20, 30, 255));
        frame.SetPixel(2, 0, new RgbaColor(40, 50, 60, 128));
        frame.SetPixel(0, 1, new RgbaColor(70, 80, 90, 255));
        return frame;
    }

    [Fact]
    public void SpriteSheetWithFontSectionIsReadBack()
    {
        MemoryStream stream = new MemoryStream();
        List<KerningPair> pairs = new List<KerningPair> { new KerningPair('A', 'V', -1.5f) };
        // The arguments the reader reports back are: 1 frame, font section on, width 64, font size
        // 12, line height 14.5 and glyph padding 7.
        SpriteSheetWriter writer = new SpriteSheetWriter(stream, 1, true, 64, 32, 12, 14.5f, 1f, pairs, 7);
        // The offsets 5 and 6 are stored with the frame and come back through ReadFrame's out
        // parameters.
        writer.WriteFrameRuns(TestFrame(), 5, 6);
        stream.Position = 0;

        SpriteSheetReader reader = new SpriteSheetReader(stream);
        uint offsetX, offsetY;
        PixelBuffer frame = reader.ReadFrame(out offsetX, out offsetY);

        Assert.True(reader.HasFontSection);
        Assert.True(reader.HasFrameOffsets);
        Assert.Equal(1u, reader.FrameCount);
        Assert.Equal(64u, reader.Width);
        Assert.Equal(12u, reader.FontSize);
        Assert.Equal(14.5f, reader.LineHeight);
        Assert.Equal(7u, reader.GlyphPadding);
        Assert.Equal('V', reader.KerningPairs[0].Right);
        Assert.Equal(-1.5f, reader.KerningPairs[0].Amount);
        Assert.Equal(5u, offsetX);
        Assert.Equal(6u, offsetY);
        Assert.Equal(1.5f, frame.OriginX);
        AssertSameFrame(TestFrame(), frame);
    }

    [Fact]
    public void SpriteSheetWithoutFontSectionIsReadBack()
    {
        MemoryStream stream = new MemoryStream();
        SpriteSheetWriter writer = new SpriteSheetWriter(stream, 2, false, 16, 16);
        writer.WriteFrame(TestFrame());
        // A frame with no pixels set must still be written and read back as fully transparent.
        writer.WriteFrame(new PixelBuffer(2, 2));
        stream.Position = 0;

        SpriteSheetReader reader = new SpriteSheetReader(stream);
        uint offsetX, offsetY;
        AssertSameFrame(TestFrame(), reader.ReadFrame(out offsetX, out offsetY));
        PixelBuffer empty = reader.ReadFrame(out offsetX, out offsetY);

        Assert.False(reader.HasFontSection);
        Assert.Equal(2u, reader.FrameCount);
        Assert.Equal(new RgbaColor(0, 0, 0, 0), empty.GetPixel(1, 1));
    }

    [Fact]
    public void SpriteSheetWithoutMagicIsRefused()
    {
        // 32 zero bytes hold no magic. The constructor itself must throw, before any frame is
        // read.
        Assert.Throws<EngineException>(() => new SpriteSheetReader(new MemoryStream(new byte[32])));
    }

    private static void AssertSameFrame(PixelBuffer expected, PixelBuffer actual)
    {
        // Sizes are compared first, so a smaller frame fails here instead of indexing past its
        // edge in the loop.
        Assert.Equal(expected.Width, actual.Width);
        Assert.Equal(expected.Height, actual.Height);
        for (uint y = 0; y < expected.Height; y++)
        {
            for (uint x = 0; x < expected.Width; x++)
            {
                Assert.Equal(expected.GetPixel(x, y), actual.GetPixel(x, y));
            }
        }
    }

    /// <summary>
    /// Dashes do not count. The first key has 27 characters, too many. "0123-4567" has 8, too few.
    /// A valid key has 24 in six groups of four.
    /// </summary>
    [Theory]
    [InlineData("0123456789ABCDEF01234567890")]
    [InlineData("0123-4567")]
    public void LicenseKeyOfWrongLengthIsRejected(string key)
    {
        LicenseKey.LicenseKeyException error = Assert.Throws<LicenseKey.LicenseKeyException>(() => new LicenseKey().Load(key));
        Assert.Equal("The license key must have 24 digits / letters.", error.Message);
    }

    [Fact]
    public void LicenseKeyThatIsNotHexIsRejected()
    {
        // This key has the right count, so only the letters G to N can fail it.
        LicenseKey.LicenseKeyException error = Assert.Throws<LicenseKey.LicenseKeyException>(() => new LicenseKey().Load("0123-4567-89AB-CDEF-GHIJ-KLMN"));
        Assert.StartsWith("The license key can only contain numbers 0-9", error.Message);
    }

    [Fact]
    public void LicenseKeyForAnotherProductDoesNotMatch()
    {
        LicenseKey key = new LicenseKey();
        key.Load("0123-4567-89AB-CDEF-0123-4567");
        // A key that passes the length and character checks can still fail MatchesId.
        Assert.False(key.MatchesId(StringTable.Get(20602)));
    }
}
