using OpenTK.Audio.OpenAL;

// an OpenAL source; volume on the 0-100 scale of the mixer
internal class pt : IVoicePlayer<pr>
{
    private int source = AL.GenSource();
    private float volume;
    private float pitch = 1.0f;
    private float length;

    public void __n2f485ecfcaf45d88f873a621(pr sound, float volume, float pitch, bool loop)
    {
        AL.SourceStop(source);
        AL.Source(source, ALSourcei.Buffer, sound.Buffer);
        AL.Source(source, ALSourceb.Looping, loop);
        length = sound.Length;
        gqk = volume;
        gql = pitch;
        AL.SourcePlay(source);
    }

    public void __n63811db690319dd62c216dbb()
    {
        AL.SourceStop(source);
    }

    // pause; ezi resumes
    public void ezh()
    {
        AL.SourcePause(source);
    }

    public void ezi(float volume, float pitch)
    {
        gqk = volume;
        gql = pitch;

        if (!gqp)
            AL.SourcePlay(source);
    }

    public bool gqp
    {
        get { return AL.GetSourceState(source) == ALSourceState.Playing; }
    }

    // position in seconds
    public float eze()
    {
        float offset;
        AL.GetSource(source, ALSourcef.SecOffset, out offset);
        return offset;
    }

    // length in seconds
    public float ezf()
    {
        return length;
    }

    public float ezj()
    {
        return volume;
    }

    public float ezk()
    {
        return pitch;
    }

    public float gqk
    {
        set
        {
            volume = value;
            AL.Source(source, ALSourcef.Gain, value / 100.0f);
        }
    }

    public float gql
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
