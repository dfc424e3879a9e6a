/*
 * Parses a RIFF/WAVE stream into its raw sample bytes plus the channel count, bits per sample and
 * sample rate, and LoadWav wraps these in a SoundBuffer. ReadWavData checks the header tags
 * against StringTable entries, reads the format chunk, then skips other chunks until it finds the
 * data chunk. A missing stream throws ArgumentNullException, and any tag mismatch throws
 * NotSupportedException.
 */
using System.IO;

internal class WavReader
{
    public const string WavExtension = "wav";
    public const string SwvExtension = "swv";

    public static SoundBuffer LoadWav(Stream stream)
    {
        int channels, bitsPerSample, sampleRate;
        byte[] data = ReadWavData(stream, out channels, out bitsPerSample, out sampleRate);
        return new SoundBuffer(SoundBuffer.GetFormat(channels, bitsPerSample), sampleRate, data);
    }

    public static byte[] ReadWavData(Stream stream, out int channels, out int bitsPerSample, out int sampleRate)
    {
        if (stream == null)
            throw new System.ArgumentNullException(StringTable.Get(1790));

        // Disposing the BinaryReader also closes the caller's stream.
        using (BinaryReader reader = new BinaryReader(stream))
        {
            string riff = new string(reader.ReadChars(4));

            if (riff != StringTable.Get(1765))
                throw new System.NotSupportedException(StringTable.Get(1762));

            // The RIFF size field is read and ignored.
            reader.ReadInt32();
            string wave = new string(reader.ReadChars(4));

            if (wave != StringTable.Get(1743))
                throw new System.NotSupportedException(StringTable.Get(1762));

            string format = new string(reader.ReadChars(4));

            if (format != StringTable.Get(1844))
                throw new System.NotSupportedException(StringTable.Get(1841));

            int formatSize = reader.ReadInt32();
            // Reads the format chunk fields in WAV order: format code (skipped), channels, sample
            // rate, byte rate and block align (both skipped), then bits per sample.
            reader.ReadInt16();
            int channelCount = reader.ReadInt16();
            int rate = reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt16();
            int bits = reader.ReadInt16();
            // Skips any format bytes past the 16 already read, plus a pad byte for odd sizes: size
            // 18 skips 2, size 17 skips 2, size 16 skips none.
            reader.ReadBytes(formatSize - 16 + (formatSize & 1));
            string dataSignature = new string(reader.ReadChars(4));

            // skip the chunks before the data (a chunk of odd size is padded to even)
            while (dataSignature.Length == 4 && dataSignature != StringTable.Get(1823))
            {
                int chunkSize = reader.ReadInt32();
                reader.ReadBytes(chunkSize + (chunkSize & 1));
                dataSignature = new string(reader.ReadChars(4));
            }

            // Also reached when the stream ends before a data chunk, because ReadChars then
            // returns fewer than four chars.
            if (dataSignature != StringTable.Get(1823))
                throw new System.NotSupportedException(StringTable.Get(1841));

            int dataSize = reader.ReadInt32();
            channels = channelCount;
            bitsPerSample = bits;
            sampleRate = rate;
            // ReadBytes returns fewer than dataSize bytes if the stream ends early.
            return reader.ReadBytes(dataSize);
        }
    }
}
