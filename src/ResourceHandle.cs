/*
 * Wraps an OpenALSound as a ResourceBase, forwarding Load, Unload and IsLoaded to it and disposing
 * it on Close.
 */
using OpenTK.Audio;
using System;


class ResourceHandle

        : ResourceBase
{
    private OpenALSound sound = new OpenALSound();
    /// <summary>
    /// Exposes the wrapped sound so ResourceController can play it.
    /// </summary>
    public OpenALSound Sound {
        get { return (sound); }
    }

    public override bool IsLoaded {
        get { return (sound.IsLoaded); }
    }

    public override void Unload() { sound.Unload(); }
    public override void Load(String path) { sound.Load(path); }   

    ~ResourceHandle()
    {
        Dispose(false);
    }

    /// <summary>
    /// The sound is released only when disposing is true, i.e. from Close; the finalizer path just
    /// marks this object disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed) { return; }

        if (disposing)
        {
            sound.Dispose();
        }

        disposed = true;

        base.Dispose(disposing);
    }

    private bool disposed = false;
}
