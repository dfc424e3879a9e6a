using System;
using SimpleEngineDotNet;

/// <summary>
/// What is referred to as an interactive.
/// The game keeps an "Active Actor" at ALL times; an snap/rail enabled
/// interface for player control in tool areas.
/// </summary>
abstract class Actor : IInputSink
{
    /// <summary>
    /// Filled once in the constructor, so TypeName never changes over the actor's life.
    /// </summary>
    string m_typeName;

    public abstract void Activate();

    public abstract void Refresh();

    public abstract void Deactivate();

    public abstract void Render(Renderer2 renderer);

    public abstract bool IsActive
    { get; }

    public Actor()
    {
        // GetType() in a base constructor gives the most-derived type, so TypeName is the concrete
        // subclass name, never "Actor".
        m_typeName = this.GetType().Name;
    }

    public string TypeName
    {
        get { return m_typeName; }
    }

    /// <summary>
	/// Usually used for pseudo object destruction in replacement to properly destroy.
	/// </summary>
	public virtual void OnFadingOut()
	{ }

    public virtual bool IsOverlay
    { get { return false; } }

    public virtual float TransitionTime
    { get { return 0.75f; } }

    public virtual float TransitionHold 
    { get { return 50.0f; } }

    /// <summary>
    /// These compositor lookups need SessionRunner.Instance and its Compositor to exist before they
    /// are read.
    /// </summary>
    public virtual bool IsVisible
    {
        get { return SessionRunner.Instance.Compositor.IsVisible(this); }
    }

    public Actor PreviousActor
    {
        get { return SessionRunner.Instance.Compositor.PreviousActor; }
    }

    public Actor ActorBelow
    {
        get { return SessionRunner.Instance.Compositor.GetActorBelow(this); }
    }

    /// <summary>
    /// 100% maximum.
    /// </summary>
    public virtual float Progress
    {
        get { return SessionRunner.Instance.Compositor.GetProgress(this); }
    }

    /// <summary>
    /// The 0 to 1.0f float version of the above.
    /// </summary>
    public float ProgressFraction
    {
        // Progress runs 0 to 100, so a Progress of 75 gives 0.75.
        get { return Progress / 100f; }
    }

    public bool IsInTransition
    { get { return SessionRunner.Instance.Compositor.IsInTransition; } }

    // Input virtuals.

    public virtual void OnControlPressed(FixedControl control)
    {
    }

    public virtual void OnControlReleased(FixedControl control)
    {
    }

    public virtual void OnCharTyped(char character)
    {
    }

    public virtual void OnPointerDown(uint button, BoundingBox area)
    {
    }

    public virtual void OnPointerUp(uint button, BoundingBox area)
    {
    }

    public virtual void OnTouchDown(uint button, BoundingBox area)
    {
    }

    public virtual void OnTouchUp(uint button, BoundingBox area)
    {
    }

    // Hard coded actions; hijacks internal menu navigation abilities.

    protected void TransitionTo(Actor next, bool returning = false)
    {
        // Uses this actor's own TransitionTime and TransitionHold (0.75 and 50 unless overridden);
        // call StartTransitionWith to pass other timings.
        StartTransitionWith(next, TransitionTime, TransitionHold, returning);
    }

    protected void StartTransitionWith(Actor next, float time, float hold, bool returning = false)
    {
        SessionRunner.Instance.Compositor.TransitionTo(next, time, hold, returning);
    }
}
