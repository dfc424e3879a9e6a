using OpenTK.Audio;
using System;


class ResourceHandle

        : ResourceBase
{
    private pr handle = new pr();
    public pr Native {
        get { return (handle); }
    }

    public override bool IsActive {
        get { return (handle.gqh); }
    }

    public override void Activate() { handle.__nc59582f9267722e5fe04187e(); }
    public override void Load(String a) { handle.__nce9c58d0a1be345e8a4bddf1(a); }   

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
