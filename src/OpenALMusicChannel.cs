using OpenTK.Audio;



class OpenALMusicChannel
            : MusicChannel<OpenALMusicTrack>
{
    private OpenALVoice voice = new OpenALVoice();


    public override float Position {
        get { return voice.GetPosition(); }
    }

    public override float Length {
        get { return voice.GetLength(); }
    }
    protected override bool IsPlaying {
        get { return voice.IsPlaying; }
    }
    protected override void PauseTrack() { voice.Pause(); }   

    protected override float CurrentVolume {
        get { return (voice.GetVolume()); }
        set { voice.Volume = value; }
    }
    protected override float CurrentPitch {
        get { return (voice.GetPitch()); }
        set { voice.Pitch = value; }
    }

    protected override void StartTrack(MusicTrack track, float volume, float pitch)
    {
        voice.Play(((OpenALMusicTrack)track).Sound, volume, pitch, true);
    }


    protected override void ResumeTrack(float volume, float pitch)
    {
        voice.Resume(volume, pitch);
    }
    
    

    ~OpenALMusicChannel()
    {
        Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed) { return; }

        if (disposing)
        {
            voice.Dispose();
        }

        disposed = true;

        base.Dispose(disposing);
    }

    private bool disposed = false;
}
