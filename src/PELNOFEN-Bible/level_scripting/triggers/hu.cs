using System;
using System.Collections.Generic;
using SimpleEngineDotNet;

abstract class Dialog : Page
{
	/// <summary>
	/// Only initializes once; now has a proper virtual constructor
	/// </summary>
	public abstract void OnStart();

	private bool m_started;		// Check with autonomous virtual constructor initializer.

	// Input virtuals; called from either the active actor list or level script.

	public virtual void OnCommit(Widget __entryUsed)
	{ }

	public virtual void OnFieldClosed(Widget __entryUsed)
	{ }

	public virtual void OnFieldChanged(Widget __entryUsed)
	{ }

	private Widget m_hoverWidget, m_focusedWidget;

	public sealed override void OnControlPressed(FixedControl __key)
	{
		if (Progress < 100f)	// Event still fading in.
			return;

		if(m_focusedWidget != null)
		{
			if(__key == FixedControl.Key_Backspace)
				m_focusedWidget.OnFocus();

			if(__key == FixedControl.Key_Return)
				if(m_focusedWidget.IsHittable())
				{
					OnCommit(m_focusedWidget);
					CloseField();
				}
		}

		OnKeyDown(__key);
	}

	public virtual void OnKeyDown(FixedControl __key)
	{ }

	public sealed override void OnControlReleased(FixedControl __key)
	{
		if(Progress < 100.0f)	// Event still fading in.
			return;

		if(__key == FixedControl.Reserved_Escape && m_focusedWidget != null)
		{
			DismissField();
			return;
		}

		OnKeyUp(__key);
	}

	public virtual void OnKeyUp(FixedControl __key)
	{ }

	public sealed override void OnCharTyped(char __character)
	{
		if(Progress < 100f)	// Event still fading in.
			return;

		if(__character == 127)		// Backspace character
			return;

		if(m_focusedWidget != null)
			m_focusedWidget.OnKeyPress(__character);
	}

	/// <summary>
	/// Enusre only the active clipboard is active.
	/// </summary>
	/// <param name="__interactiveClipboard"></param>
	public void SetFocusedField(TextField __interactiveClipboard)
	{
		if(m_focusedWidget != __interactiveClipboard)
		{
			if(m_focusedWidget != null)
			{
				m_focusedWidget.Deactivate();
				m_focusedWidget = null;
			}

			m_focusedWidget = __interactiveClipboard;
		}
	}

	public virtual float HoldDuration { get { return 0.25f; } }

    public virtual uint DefaultId { get { return uint.MaxValue; } }

    public virtual TextStyle DefaultStyle { get { return default(TextStyle); } }

	protected virtual void CloseField()
	{
		SessionRunner.Instance.Output.ReleaseFocus();			// Clipboard released; stop using.
		m_focusedWidget = null;										// Clear for next use.
	}

	#region INTERACTIVE LIST
	public void AddListener(Panel __interactiveEntry)	// Optionally public.
	{
		m_listeners.Add(__interactiveEntry);
		__interactiveEntry.SetOwner(this);
	}

    private List<Panel> m_listeners = new List<Panel>();

	#endregion

	// This allows a little primitive, rigged modal
	// behavior overall. Not "all" actors should necessarily
	// allow this - but there needs to be an overall 
	// criterion for being and being able to work 
	// active list entries or not.

	public bool HasHover { get { return m_hasHover; } }

	public sealed override bool IsActive
	{
		get { return m_hasHover; }
	}

	public override bool IsOverlay { get { return false; } }

	public sealed override void OnPointerUp(uint in__mouseButton, BoundingBox in__mousetap)
	{
		if(Progress < 100.0f)	// Event still fading in.
			return;

		if(in__mouseButton == 0)
			if(HandlePointerFocus(in__mousetap.X1, in__mousetap.Y1))
				return;

		OnPointerPressed(in__mouseButton, in__mousetap);
	}

	public sealed override void OnPointerCancel(uint in__mouseButton, BoundingBox in__mousetap)
	{
		if(Progress < 100.0f)	// Event still fading in.
			return;

		// See comment in above test.
		if(in__mouseButton == 0)
			if(HandlePointerFocus(in__mousetap.X1, in__mousetap.Y1))
				return;

		OnPointerReleased(in__mouseButton, in__mousetap);
	}

	public virtual void OnPointerPressed(uint in__mouseButton, BoundingBox in__mousetap)
	{
	}

	public virtual void OnPointerReleased(uint in__mouseButton, BoundingBox in__mousetap)
	{
	}

	/// <summary>
	/// Moves the focus to the hovered entry when it is hit;
	/// returns true when the pointer input was consumed.
	/// </summary>
	private bool HandlePointerFocus(float stX, float stY)
	{
		if(m_hoverWidget != null && m_hoverWidget.HitTest(stX, stY))
		{
			if(m_focusedWidget != null)
			{
				if(m_hoverWidget != m_focusedWidget)
				{
					if(m_focusedWidget.IsHittable())
					{
						if(m_hoverWidget.IsHovered)
						{
							m_focusedWidget.Deactivate();
							m_focusedWidget = m_hoverWidget;
						}
						else
							CloseField();
					}
					else
					{
						return true;
					}
				}
				else
				{
					SessionRunner.Instance.Output.SetFocusLocked(false);
				}
			}
			else if(m_hoverWidget.IsHovered)
			{
				m_focusedWidget = m_hoverWidget;
				SessionRunner.Instance.Output.SetFocusLocked(false);
			}

			m_hoverWidget.Activate();
			OnCommit(m_hoverWidget);
			return true;
		}

		if(m_focusedWidget != null && m_focusedWidget.IsHovered)
		{
			if(m_focusedWidget.IsHittable())
				CloseField();
			else
				return true;
		}

		return false;
	}

	private static SpriteBatch s_spriteBatch = new SpriteBatch(StringTable.Get(30069), 20, false);

	// UI component members.

	public bool HitAnyListener(float stX, float stY)
	{
		foreach (Panel interactive in m_listeners)
		{
			if (interactive.Contains(stX, stY))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tests whether the given entry holds the focus.
	/// </summary>
	/// <param name="in_instance"></param>
	/// <returns></returns>
	public bool IsFocused(Widget in_instance)
	{
		return in_instance == m_focusedWidget;
	}

	/// <summary>
	/// Sets it to the sleepy no input modal.
	/// </summary>
	public sealed override void Activate()
	{
		if(m_started == false)
		{
			m_started = true;			
			OnStart();
		}

		OnUpdate();
	}

	public abstract void OnUpdate();

	public override void Initialize()
	{ }

	/// <summary>
	/// Called by all children to provide
	/// the consistent deactivation of the focused clipboard.
	/// </summary>
	public virtual void DismissField()
	{
		if(m_focusedWidget != null)				// Check for another clipboard
		{
			m_focusedWidget.Deactivate();	// Deactivate and return.
			SessionRunner.Instance.Output.ReleaseFocus();		// Release clipboard.
			m_focusedWidget = null;
		}
	}

	public sealed override void Refresh()
	{
		UpdateListeners();
	
		if(m_focusedWidget != null)
			if(!m_focusedWidget.IsHovered)
				m_focusedWidget = null;

		if(Progress == 100.0f)	UpdateHover();

		foreach(Panel haze in m_listeners)
			haze.UpdateAll();

		// Allow children to have pre-interactive logic.

		OnPreUpdate(m_hasHover);
    }

	public override void OnEnter()
	{
		m_hoverWidget = null;			// Needs to cease existing in mouse frame.
		UpdateListeners();
	}

	// The basic component list update.
	private void UpdateListeners()
	{
		float timedif;

		timedif = 100.0f / HoldDuration / 60f;       // 60 fps for 0.25 seconds.

		foreach(Panel haze in m_listeners)
		{		
			if(IsVisible)
				haze.FocusChild(m_hoverWidget, timedif);
			else
				haze.FocusChild(null, timedif);
		}
	}

	/*
	 * Updates the hovered entry; the first list element
	 * that reports a hit is taken.
	 */
	private void UpdateHover()
	{
		m_hasHover = false;
		m_hoverWidget = null;

		foreach(Panel haze in m_listeners)
			if(haze.TryHitTest(out m_hoverWidget))
			{ 
				m_hasHover = true;
				break;
			}
	}

	/*
	 * Adds pre-interactive update for every frame in real time
	 */
	public abstract void OnPreUpdate(bool __actorRegistered);


	private bool m_hasHover;		// a interactive was found.


	/// <summary>
	/// Draws the actor, its list entries and a following overlay actor.
	/// </summary>
	public sealed override void Render(IScreenRenderer __graphicsController)
	{
		OnDraw(__graphicsController);			// Get numerical control override first - virtual.

		s_spriteBatch.Begin(DefaultId, DefaultStyle);

		foreach(Panel interactive in m_listeners)
			interactive.DrawAll(this, s_spriteBatch);

		s_spriteBatch.Accept(__graphicsController);

		// Let children draw before list entries; small edge over mouse.
		foreach(Panel interactive in m_listeners)
			interactive.DrawAllWith(this, __graphicsController);

		OnAfterDraw(__graphicsController, m_hasHover);

		if(NextActor != null)
			if(NextActor.IsOverlay)
				NextActor.Render(__graphicsController);
	}


	/// <summary>
	/// Supplies an override on a per-class basis for number key table usage.
	/// </summary>
	public abstract void OnDraw(IScreenRenderer __graphicsController);

	/// <summary>
	/// Supplies the as-of-call-time updated textbase availability.
	/// </summary>
	public virtual void OnAfterDraw(IScreenRenderer __graphicsController, bool __actorRegistered)
	{
	}

	protected Dialog()
	{
	}
}
