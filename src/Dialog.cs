using System;
using System.Collections.Generic;
using SimpleEngineDotNet;

/// <summary>
/// Base for menu pages built from panels of widgets, with one focused text widget and pointer
/// hover. All input is ignored until the page has fully faded in.
/// </summary>
abstract class Dialog : Page
{
	/// <summary>
	/// Only initializes once; now has a proper virtual constructor
	/// </summary>
	public abstract void OnStart();

	/// <summary>
	/// Makes OnStart run only on the first Activate; OnActivate runs every time.
	/// </summary>
	private bool m_started;		// Check with autonomous virtual constructor initializer.

	// Input virtuals; called from either the active actor list or level script.

	public virtual void OnCommit(Widget widget)
	{ }

	public virtual void OnFieldClosed(Widget widget)
	{ }

	public virtual void OnFieldChanged(Widget widget)
	{ }

	private Widget m_hoverWidget, m_focusedWidget;

	public sealed override void OnControlPressed(FixedControl control)
	{
		if (Progress < 100f)	// Event still fading in.
			return;

		if(m_focusedWidget != null)
		{
			if(control == FixedControl.Key_Backspace)
				m_focusedWidget.OnBackspace();

			if(control == FixedControl.Key_Return)
				if(m_focusedWidget.TryCommit())
				{
					OnCommit(m_focusedWidget);
					CloseField();
				}
		}

		// Reached whatever the focused widget did with the key, so subclasses see Backspace and
		// Return too.
		OnKeyDown(control);
	}

	public virtual void OnKeyDown(FixedControl control)
	{ }

	public sealed override void OnControlReleased(FixedControl control)
	{
		if(Progress < 100.0f)	// Event still fading in.
			return;

		// Escape on an open field dismisses it and is not passed on to OnKeyUp.
		if(control == FixedControl.Reserved_Escape && m_focusedWidget != null)
		{
			DismissField();
			return;
		}

		OnKeyUp(control);
	}

	public virtual void OnKeyUp(FixedControl control)
	{ }

	public sealed override void OnCharTyped(char character)
	{
		if(Progress < 100f)	// Event still fading in.
			return;

		// Backspace is handled as Key_Backspace in OnControlPressed; this character is dropped so
		// the field does not take it as text.
		if(character == 127)		// Backspace character
			return;

		if(m_focusedWidget != null)
			m_focusedWidget.OnKeyPress(character);
	}

	/// <summary>
	/// Enusre only the active clipboard is active.
	/// </summary>
	/// <param name="field"></param>
	public void SetFocusedField(TextField field)
	{
		if(m_focusedWidget != field)
		{
			if(m_focusedWidget != null)
			{
				m_focusedWidget.Deactivate();
				m_focusedWidget = null;
			}

			m_focusedWidget = field;
		}
	}

	public virtual float HighlightFadeTime { get { return 0.25f; } }

    public virtual uint SpriteSheetId { get { return uint.MaxValue; } }

    public virtual TextStyle SpriteStyle { get { return default(TextStyle); } }

	protected virtual void CloseField()
	{
		SessionRunner.Instance.Output.ReleaseFocus();			// Clipboard released; stop using.
		m_focusedWidget = null;										// Clear for next use.
	}

	#region INTERACTIVE LIST
	public void AddPanel(Panel panel)	// Optionally public.
	{
		m_panels.Add(panel);
		panel.SetOwner(this);
	}

    private List<Panel> m_panels = new List<Panel>();

	#endregion

	// This allows a little primitive, rigged modal
	// behavior overall. Not "all" actors should necessarily
	// allow this - but there needs to be an overall 
	// criterion for being and being able to work 
	// active list entries or not.

	public bool HasHover { get { return m_hasHover; } }

	/// <summary>
	/// True only while the pointer is over some widget.
	/// </summary>
	public sealed override bool IsActive
	{
		get { return m_hasHover; }
	}

	public override bool IsOverlay { get { return false; } }

	public sealed override void OnPointerUp(uint button, BoundingBox area)
	{
		if(Progress < 100.0f)	// Event still fading in.
			return;

		// Only button 0 can move focus; other buttons go straight to the subclass.
		if(button == 0)
			if(HandlePointerFocus(area.X1, area.Y1))
				return;

		OnPrimaryPointerUp(button, area);
	}

	public sealed override void OnTouchUp(uint button, BoundingBox area)
	{
		if(Progress < 100.0f)	// Event still fading in.
			return;

		// See comment in above test.
		if(button == 0)
			if(HandlePointerFocus(area.X1, area.Y1))
				return;

		OnSecondaryPointerUp(button, area);
	}

	public virtual void OnPrimaryPointerUp(uint button, BoundingBox area)
	{
	}

	public virtual void OnSecondaryPointerUp(uint button, BoundingBox area)
	{
	}

	/// <summary>
	/// Moves the focus to the hovered entry when it is hit;
	/// returns true when the pointer input was consumed.
	/// </summary>
	private bool HandlePointerFocus(float x, float y)
	{
		// Clicking another widget while a field is open first commits that field; a rejected
		// commit swallows the click and keeps focus there.
		if(m_hoverWidget != null && m_hoverWidget.HitTest(x, y))
		{
			if(m_focusedWidget != null)
			{
				if(m_hoverWidget != m_focusedWidget)
				{
					if(m_focusedWidget.TryCommit())
					{
						if(m_hoverWidget.TakesFocus)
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
					// Clicking the already focused field keeps it focused and unlocks focus.
					SessionRunner.Instance.Output.SetFocusLocked(false);
				}
			}
			else if(m_hoverWidget.TakesFocus)
			{
				m_focusedWidget = m_hoverWidget;
				SessionRunner.Instance.Output.SetFocusLocked(false);
			}

			m_hoverWidget.Activate();
			OnCommit(m_hoverWidget);
			return true;
		}

		// A click outside every widget commits and closes the open field, or is swallowed if the
		// commit is rejected.
		if(m_focusedWidget != null && m_focusedWidget.TakesFocus)
		{
			if(m_focusedWidget.TryCommit())
				CloseField();
			else
				return true;
		}

		return false;
	}

	/// <summary>
	/// One batch is shared by all dialogs; each Render begins and accepts it before drawing the
	/// actor below, so nested renders do not interleave.
	/// </summary>
	private static SpriteBatch s_spriteBatch = new SpriteBatch(StringTable.Get(30069), 20, false);

	// UI component members.

	public bool HitAnyPanel(float x, float y)
	{
		foreach (Panel panel in m_panels)
		{
			if (panel.Contains(x, y))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tests whether the given entry holds the focus.
	/// </summary>
	/// <param name="widget"></param>
	/// <returns></returns>
	public bool IsFocused(Widget widget)
	{
		return widget == m_focusedWidget;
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

		OnActivate();
	}

	public abstract void OnActivate();

	public override void ResetFocus()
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
		UpdatePanels();
	
		// A widget that stops taking focus loses it here.
		if(m_focusedWidget != null)
			if(!m_focusedWidget.TakesFocus)
				m_focusedWidget = null;

		// Hover is recomputed only at full fade-in; during a fade the last hover stays.
		if(Progress == 100.0f)	UpdateHover();

		foreach(Panel panel in m_panels)
			panel.UpdateAll();

		// Allow children to have pre-interactive logic.

		OnPreUpdate(m_hasHover);
    }

	public override void OnFadingOut()
	{
		// Clearing hover lets the panels fade every highlight out while the page fades.
		m_hoverWidget = null;			// Needs to cease existing in mouse frame.
		UpdatePanels();
	}

	// The basic component list update.
	private void UpdatePanels()
	{
		float step;

		// With the default 0.25 s this is 100 / 0.25 / 60 ≈ 6.67 percent per frame, a full
		// highlight in 15 frames at 60 frames per second.
		step = 100.0f / HighlightFadeTime / 60f;       // 60 fps for 0.25 seconds.

		foreach(Panel panel in m_panels)
		{		
			if(IsVisible)
				panel.FocusChild(m_hoverWidget, step);
			else
				panel.FocusChild(null, step);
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

		// The first panel that reports a hit wins, so earlier panels take precedence.
		foreach(Panel panel in m_panels)
			if(panel.TryHitTest(out m_hoverWidget))
			{ 
				m_hasHover = true;
				break;
			}
	}

	/*
	 * Adds pre-interactive update for every frame in real time
	 */
	public abstract void OnPreUpdate(bool hasHover);


	private bool m_hasHover;		// a interactive was found.


	/// <summary>
	/// Draws the actor, its list entries and a following overlay actor.
	/// </summary>
	public sealed override void Render(Renderer2 renderer)
	{
		OnDraw(renderer);			// Get numerical control override first - virtual.

		s_spriteBatch.Begin(SpriteSheetId, SpriteStyle);

		foreach(Panel panel in m_panels)
			panel.DrawAll(this, s_spriteBatch);

		s_spriteBatch.Accept(renderer);

		// Let children draw before list entries; small edge over mouse.
		foreach(Panel panel in m_panels)
			panel.DrawAllWith(this, renderer);

		OnAfterDraw(renderer, m_hasHover);

		// Only an overlay below is drawn, and it is drawn after this page, so it appears on top.
		if(ActorBelow != null)
			if(ActorBelow.IsOverlay)
				ActorBelow.Render(renderer);
	}


	/// <summary>
	/// Supplies an override on a per-class basis for number key table usage.
	/// </summary>
	public abstract void OnDraw(Renderer2 renderer);

	/// <summary>
	/// Supplies the as-of-call-time updated textbase availability.
	/// </summary>
	public virtual void OnAfterDraw(Renderer2 renderer, bool hasHover)
	{
	}

	protected Dialog()
	{
	}
}
