/*
 * Base for loadable resources, giving derived classes a shared dispose pattern in which Close and
 * the finalizer both route through Dispose.
 */
using System;

abstract class ResourceBase
{
    public abstract bool IsLoaded {
        get;
    }
    public abstract void Unload();
    public abstract void Load(String fileName);
        

    ~ResourceBase()
    {
        Dispose(false);
    }

    /// <summary>
    /// Disposes with managed cleanup and suppresses the finalizer, so Dispose(false) then never
    /// runs for this object.
    /// </summary>
    public void Close()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    // LEAVE ME VIRTUAL
    protected virtual void Dispose(bool disposing)
    {
        if (disposed) { return; }

        // The flag makes repeated calls harmless; derived classes keep their own flag as well.
        disposed = true;
    }

    private bool disposed = false;

}     
