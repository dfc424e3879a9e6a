/*
 * Writes audio as a canonical PCM WAV file: a 44-byte RIFF header followed by the raw sample
 * bytes.
 */
using OpenTK.Audio.OpenAL;
using System.IO;
using System.Text;



class WavWriter
{
    public static void WriteClip(Stream stream, SoundBuffer audio)
    {
        WriteWavData(stream, audio.Data, audio.Channels, audio.BitsPerSample, audio.SampleRate);
    }

    public static void WriteWavData(Stream stream, byte[] data, int channels, int bits, int rate)
    {
        // Disposing the BinaryWriter also closes the passed stream, so callers can't keep writing
        // to it afterwards. Multi-byte values are written little-endian, as WAV requires.
        using (BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII))
        {
            // With ASCII encoding each char is written as one byte, producing the four-byte chunk
            // tags.
            char[] RIFF = { 'R', 'I', 'F', 'F' };
            char[] WAVE = { 'W', 'A', 'V', 'E' };
            char[] FMT_ = { 'f', 'm', 't', ' ' };
            char[] DATA = { 'd', 'a', 't', 'a' };

            int subChunk1Size = 16;
            // Format code 1 marks uncompressed PCM.
            short audioFormat = 1;
            short numChannels = (short)channels;
            int sampleRate = rate;
            // Bytes per second of audio; e.g. 44100 Hz stereo at 16 bits gives 44100 * 2 * 16 / 8
            // = 176400, and a blockAlign of 4 bytes per sample frame.
            int byteRate = rate * channels * bits / 8;
            short blockAlign = (short)(channels * bits / 8);
            short bitsPerSample = (short)bits;
            int subChunk2Size = data.Length;
            // RIFF size counts everything after the first 8 bytes: 36 header bytes plus the data.
            int chunkSize = 36 + subChunk2Size;

            writer.Write(RIFF);                 // 0 bytes
            writer.Write(chunkSize);            // 4
            writer.Write(WAVE);                 // 8
            writer.Write(FMT_);                 // 12
            writer.Write(subChunk1Size);        // 16

            writer.Write(audioFormat);          // 20
            writer.Write(numChannels);          // 22
            writer.Write(sampleRate);           // 24
            writer.Write(byteRate);             // 28
            writer.Write(blockAlign);           // 32
            writer.Write(bitsPerSample);        // 34
            writer.Write(DATA);                 // 36
            writer.Write(subChunk2Size);        // 40

            // Data is copied unchanged, so it must already be interleaved PCM in the described
            // channel count and bit depth.
            writer.Write(data);
        }
    }
}
