/*
 * Drives one OpenAL source, created when the object is built, so an OpenAL context must already be
 * current. Play attaches a sound's buffer and sets looping, gain and pitch before starting. The
 * stored volume, pitch and length echo what was last set.
 */
using OpenTK.Audio.OpenAL;

// an OpenAL source; volume on the 0-100 scale of the mixer
internal class OpenALVoice : IVoicePlayer<OpenALSound>
{
    private int source = AL.GenSource();
    private float volume;
    private float pitch = 1.0f;
    private float length;

    public void Play(OpenALSound sound, float volume, float pitch, bool loop)
    {
        // Stopping first lets the new buffer be attached, since OpenAL refuses a buffer change on
        // a playing or paused source.
        AL.SourceStop(source);
        AL.Source(source, ALSourcei.Buffer, sound.Buffer);
        AL.Source(source, ALSourceb.Looping, loop);
        length = sound.Length;
        Volume = volume;
        Pitch = pitch;
        AL.SourcePlay(source);
    }

    public void Stop()
    {
        AL.SourceStop(source);
    }

    // pause; Resume resumes
    public void Pause()
    {
        AL.SourcePause(source);
    }

    public void Resume(float volume, float pitch)
    {
        Volume = volume;
        Pitch = pitch;

        // A paused source continues from its offset, while a stopped one starts over.
        if (!IsPlaying)
            AL.SourcePlay(source);
    }

    public bool IsPlaying
    {
        get { return AL.GetSourceState(source) == ALSourceState.Playing; }
    }

    // position in seconds
    public float GetPosition()
    {
        float offset;
        AL.GetSource(source, ALSourcef.SecOffset, out offset);
        return offset;
    }

    // length in seconds
    public float GetLength()
    {
        // Length of the sound last passed to Play, not queried from OpenAL.
        return length;
    }

    public float GetVolume()
    {
        return volume;
    }

    public float GetPitch()
    {
        return pitch;
    }

    public float Volume
    {
        set
        {
            volume = value;
            // Gain is volume / 100, so 50 gives 0.5.
            AL.Source(source, ALSourcef.Gain, value / 100.0f);
        }
    }

    public float Pitch
    {
        set
        {
            pitch = value;
            AL.Source(source, ALSourcef.Pitch, value);
        }
    }

    public void Dispose()
    {
        AL.SourceStop(source);
        AL.DeleteSource(source);
    }
}
