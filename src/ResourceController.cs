/*
 * Adapts an OpenALVoice to the overridable members of Tween2<ResourceHandle>, forwarding position,
 * length, play state, volume, pitch, start, pause and resume to the voice.
 */
using OpenTK.Audio;



class ResourceController
            : Tween2<ResourceHandle>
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

    protected override void StartTrack(ResourceBase track, float volume, float pitch)
    {
        // The cast requires the track to be a ResourceHandle; any other ResourceBase throws
        // InvalidCastException.
        voice.Play(((ResourceHandle)track).Sound, volume, pitch, true);
    }


    protected override void ResumeTrack(float volume, float pitch)
    {
        voice.Resume(volume, pitch);
    }
    
    

    ~ResourceController()
    {
        Dispose(false);
    }

    /// <summary>
    /// The voice is disposed only on an explicit Close, not from the finalizer; the base Dispose
    /// always runs afterwards.
    /// </summary>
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
