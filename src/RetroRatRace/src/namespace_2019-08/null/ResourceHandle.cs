using OpenTK.Audio;
using System;


class ResourceHandle

        : ResourceBase
{
    private OpenALSound handle = new OpenALSound();
    public OpenALSound Native {
        get { return (handle); }
    }

    public override bool IsActive {
        get { return (handle.IsLoaded); }
    }

    public override void Activate() { handle.Unload(); }
    public override void Load(String a) { handle.Load(a); }   

    ~ResourceHandle()
    {
        Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed) { return; }

        if (disposing)
        {
            handle.Dispose();
        }

        disposed = true;

        base.Dispose(disposing);
    }

    private bool disposed = false;
}
