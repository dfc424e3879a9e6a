using OpenTK.Audio;



class ResourceController
            : Tween2<ResourceHandle>
{
    private OpenALVoice controller = new OpenALVoice();


    public override float MinValue {
        get { return controller.GetPosition(); }
    }

    public override float MaxValue {
        get { return controller.GetLength(); }
    }
    protected override bool CanStep {
        get { return controller.IsPlaying; }
    }
    protected override void OnComplete() { controller.Pause(); }   

    protected override float CurrentValue {
        get { return (controller.GetVolume()); }
        set { controller.Volume = value; }
    }
    protected override float Goal {
        get { return (controller.GetPitch()); }
        set { controller.Pitch = value; }
    }

    protected override void StartTween(ResourceBase a, float x, float y)
    {
        OpenALSound handle = ((ResourceHandle)a).Native;

        controller.Play(handle, x, y, true);
    }


    protected override void Seek(float x, float y)
    {
        controller.Resume(x, y);
    }
    
    

    ~ResourceController()
    {
        Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed) { return; }

        if (disposing)
        {
            controller.Dispose();
        }

        disposed = true;

        base.Dispose(disposing);
    }

    private bool disposed = false;
}
