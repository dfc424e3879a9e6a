/*
 * Reads a WAV through the resource provider, applies its XOR mask and uploads the samples into a
 * new OpenAL buffer, keeping the duration; a buffer id of zero means nothing is loaded.
 */
using OpenTK.Audio.OpenAL;
using System.IO;

// a sound loaded from a WAV in the sound folder into an OpenAL buffer
internal class OpenALSound : ISoundData
{
    /// <summary>
    /// Indexed by (int)sound.Format, so that enum must follow this order.
    /// </summary>
    private static readonly ALFormat[] formats = { ALFormat.Mono8, ALFormat.Mono16, ALFormat.Stereo8, ALFormat.Stereo16 };

    private int buffer;
    private float length;

    public int Buffer
    {
        get { return buffer; }
    }

    // seconds
    public float Length
    {
        get { return length; }
    }

    public bool IsLoaded
    {
        get { return buffer != 0; }
    }

    public void Load(string path)
    {
        SoundBuffer sound;

        using (Stream stream = Application.ResourceProvider.OpenStream(path, new string[] { StringTable.Get(6766) }))
        {
            sound = WavReader.LoadWav(stream);
        }

        sound.ApplyXorMask();
        // Runs only after the WAV is read, so a failing read leaves the old buffer loaded.
        Unload();
        buffer = AL.GenBuffer();
        AL.BufferData(buffer, formats[(int)sound.Format], sound.Data, sound.Length, sound.SampleRate);
        // Bytes divided by bytes per frame, then by the rate: 176400 bytes of 16-bit stereo at
        // 44100 Hz gives 176400 / 4 / 44100 = 1 second.
        length = (float)sound.Length / (sound.Channels * sound.BitsPerSample / 8) / sound.SampleRate;
    }

    public void Unload()
    {
        if (buffer == 0)
            return;

        AL.DeleteBuffer(buffer);
        buffer = 0;
    }

    public void Dispose()
    {
        Unload();
    }
}
