using OpenTK.Audio.OpenAL;
using System.IO;

// a sound loaded from a WAV in the sound folder into an OpenAL buffer
internal class pr : ISoundData
{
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

    public bool gqh
    {
        get { return buffer != 0; }
    }

    public void __nce9c58d0a1be345e8a4bddf1(string path)
    {
        SoundBuffer sound;

        using (Stream stream = Application.ResourceProvider.OpenStream(path, new string[] { StringTable.Get(6766) }))
        {
            sound = WavReader.LoadWav(stream);
        }

        sound.ApplyXorMask();
        __nc59582f9267722e5fe04187e();
        buffer = AL.GenBuffer();
        AL.BufferData(buffer, formats[(int)sound.Format], sound.Data, sound.Length, sound.SampleRate);
        length = (float)sound.Length / (sound.Channels * sound.BitsPerSample / 8) / sound.SampleRate;
    }

    public void __nc59582f9267722e5fe04187e()
    {
        if (buffer == 0)
            return;

        AL.DeleteBuffer(buffer);
        buffer = 0;
    }

    public void Dispose()
    {
        __nc59582f9267722e5fe04187e();
    }
}
