/// <summary>
/// Autonomous input/animator actor.
/// </summary>
abstract class Page : Actor, IBindingHost
{
    /// <summary>
    /// Scene has changed so reset internal delta time stuff.
    /// </summary>
    public abstract void ResetFocus();

    public virtual float HalfTransitionTime
    { get { return TransitionTime / 2.0f; } }

    public virtual void OnDialogConfirmed(ModalDialog dialog)
    { }

    /// <summary>
    /// Supplies any back modification needed in regards to
    /// an oob volume.
    /// </summary>
    /// <param name="dialog"></param>
    public virtual void OnDialogDismissed(ModalDialog dialog)
    { }

    protected Page()
    {
    }
}
