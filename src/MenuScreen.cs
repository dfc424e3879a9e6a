/*
 * Base menu page that keeps an ordered list of entities, places its frame on the camera from size,
 * margins and anchor bits, and drives hover, focus, an edit target and a fading highlight charge
 * for each item. Activate does the setup: OnInitialize on first use only, then OnStart, initial
 * hover and focus, and OnLayout last. Refresh runs the per-frame hooks, but item handling and
 * input only take effect once the transition Progress reaches 100. Key, pad, mouse and touch input
 * is routed to the focused, hovered or edit item and reported through the virtual On* hooks. Focus
 * moves only among items whose IsBlocking is true, and the edit target is an item whose IsStatic
 * is true.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SimpleEngineDotNet;

internal abstract class MenuScreen : Page
{
    /// <summary>
    /// Frame rate assumed when UpdateCharges turns HighlightFadeTime into a per-call charge step.
    /// </summary>
    private const int FramesPerSecond = 60;
    /// <summary>
    /// Number of UpdateItems calls a thumbstick must stay held between automatic focus moves.
    /// </summary>
    private const int RepeatInterval = 20;
    /// <summary>
    /// Starting value for the repeat counters. From -3 it takes 23 held frames to reach the first
    /// repeat, and 20 frames for each one after that.
    /// </summary>
    private const int RepeatReset = -3;
    /// <summary>
    /// Optional nested dialog. Activate, Refresh, OnFadingOut, Render and the pointer and touch
    /// handlers all forward to it.
    /// </summary>
    private Dialog childLayer;
    private Entity hoveredItem;
    private Entity focusedItem;
    /// <summary>
    /// Item that receives typed characters, Backspace, and Return when nothing is focused.
    /// UpdateItems drops it once its IsStatic is false.
    /// </summary>
    private Entity editItem;
    /// <summary>
    /// Last activation target. RegisterActivation compares against it to detect a second activation
    /// of the same item.
    /// </summary>
    private Entity lastActivatedItem;
    /// <summary>
    /// Makes OnInitialize run only on the first Activate, so items added there are not added again.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Size, margins from the camera edges and the anchor bits are combined by ScreenX and ScreenY
    /// into the frame's top-left corner.
    /// </summary>
    private float width;
    private float height;
    private float left;
    private float top;
    private float right;
    private float bottom;
    private Alignment anchor;
    /// <summary>
    /// Held-frame counters for thumbstick auto-repeat. They are reset to RepeatReset on Activate
    /// and whenever the stick is released.
    /// </summary>
    private int upRepeat;
    private int downRepeat;
    /// <summary>
    /// List order is also the order used for focus navigation, hit testing, updates and drawing.
    /// </summary>
    private List<Entity> items = new List<Entity>();
    public abstract void Close();
    public virtual void OnInitialize()
    {
    }
    public virtual void OnStart()
    {
    }
    public virtual void OnLayout()
    {
    }
    public virtual void OnUpdate()
    {
    }
    public virtual void TickCountdown()
    {
    }
    public virtual void OnPostUpdate()
    {
    }
    public virtual void OnItemActivated(Entity item)
    {
    }
    public virtual void OnItemDoubleActivated(Entity item)
    {
    }
    public virtual void OnItemChanged(Entity item)
    {
    }
    public virtual void OnCharacterInput(Entity item)
    {
    }
    public virtual void DrawBackground(Renderer2 renderer)
    {
        renderer.Clear(new RgbColor(0, 0, 0));
    }
    public virtual void DrawFrame(Renderer2 renderer, float x, float y, float width, float height)
    {
        renderer.DrawQuad(x, y, width, height, TextStyle.Normal, new RgbaColor(255, 255, 255, 16).ScaleAlphaPercent(Progress));
    }
    public virtual void DrawOverlay(Renderer2 renderer, float x, float y, float width, float height)
    {
    }
    public virtual void OnFocusChanged(Entity previous, Entity next)
    {
    }
    /// <summary>
    /// Seconds a charge takes to move by 100. UpdateCharges divides by this value, so a value of
    /// zero makes the step infinite.
    /// </summary>
    public virtual float HighlightFadeTime
    {
        get
        {
            return 0.25f;
        }
    }
    public MenuScreen(ControlData data) : this(data.Frame)
    {
    }
    public MenuScreen(ControlData.FrameStyle style) : base()
    {
        this.focusedItem = null;
        this.hoveredItem = null;
        this.editItem = null;
        this.lastActivatedItem = null;
        this.initialized = false;
        this.width = style.Width;
        this.height = style.Height;
        this.left = style.Left;
        this.top = style.Top;
        this.right = style.Right;
        this.bottom = style.Bottom;
        this.anchor = style.Anchor;
        this.upRepeat = 0;
        this.downRepeat = 0;
    }
    /// <summary>
    /// Ignores an item that is already listed. With stack true, the item's PosY is shifted below
    /// the lowest existing item before the item is appended and given this screen as owner.
    /// </summary>
    protected void AddItem(Entity item, bool stack = true)
    {
        if (this.items.Contains(item))
        {
            return;
        }
        if (stack)
        {
            // Worked example: an existing item at PosY 10 with SizeY 30 gives a bottom of 40, so a
            // new item with PosY 5 lands at 45.
            float? offset = this.ContentBottom;
            if (!offset.HasValue)
            {
                // With no items yet, a stacked item is placed at the top and any offset it already
                // had is discarded.
                item.PosY = 0f;
            }
            else
            {
                item.PosY = item.PosY + offset.Value;
            }
        }
        this.items.Add(item);
        item.SetOwner(this);
    }
    protected void SetChildLayer(Dialog layer)
    {
        this.childLayer = layer;
    }
    public void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }
    public void SetMargins(float left, float top, float right, float bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
    public Alignment Anchor
    {
        get
        {
            return this.anchor;
        }
        set
        {
            this.anchor = value;
        }
    }
    public float Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }
    public float Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = value;
        }
    }
    public float Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }
    public float Right
    {
        get
        {
            return this.right;
        }
        set
        {
            this.right = value;
        }
    }
    public float Top
    {
        get
        {
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }
    public float Bottom
    {
        get
        {
            return this.bottom;
        }
        set
        {
            this.bottom = value;
        }
    }
    /// <summary>
    /// Worked example with camera Left 0, camera Width 800, margins 10 and 10, and Width 200: the
    /// CenterX bit gives 10 + (800 − 10 − 10 − 200) / 2 = 300, the Right bit gives 800 − 10 − 200 =
    /// 590, and otherwise the result is 10. When no output exists, the result is 0.
    /// </summary>
    public float ScreenX
    {
        get
        {
            if (SessionRunner.Instance.Output == null)
            {
                return 0f;
            }
            ITimed output = SessionRunner.Instance.Output;
            if ((this.anchor & Alignment.CenterX) != Alignment.None)
            {
                return output.Camera.Left + this.left + (output.Camera.Width - this.left - this.right - this.Width) / 2f;
            }
            if ((this.anchor & Alignment.Right) != Alignment.None)
            {
                return output.Camera.Left + output.Camera.Width - this.right - this.Width;
            }
            return output.Camera.Left + this.left;
        }
    }
    /// <summary>
    /// The vertical counterpart of ScreenX. The Up bit centers the frame between the top and bottom
    /// margins, the Bottom bit pins it to the bottom margin, and otherwise it sits Top below the
    /// camera top.
    /// </summary>
    public float ScreenY
    {
        get
        {
            if (SessionRunner.Instance.Output == null)
            {
                return 0f;
            }
            ITimed output = SessionRunner.Instance.Output;
            if ((this.anchor & Alignment.Up) != Alignment.None)
            {
                return output.Camera.Top + this.top + (output.Camera.Height - this.top - this.bottom - this.Height) / 2f;
            }
            if ((this.anchor & Alignment.Bottom) != Alignment.None)
            {
                return output.Camera.Top + output.Camera.Height - this.bottom - this.Height;
            }
            return output.Camera.Top + this.top;
        }
    }
    /// <summary>
    /// Clears focus without calling OnFocusChanged.
    /// </summary>
    public override void ResetFocus()
    {
        this.SetFocus(null, true);
    }
    /// <summary>
    /// Null clears focus. A non-null item takes focus only if it is in the list and its IsBlocking
    /// is true, and anything else leaves focus unchanged. Passing silent skips both OnFocusChanged
    /// and OnLinked.
    /// </summary>
    public void SetFocus(Entity item, bool silent = false)
    {
        if (item == null)
        {
            if (!silent && this.focusedItem != null)
            {
                this.OnFocusChanged(this.focusedItem, null);
            }
            this.focusedItem = null;
            return;
        }
        foreach (Entity candidate in this.items)
        {
            if (object.ReferenceEquals(candidate, item))
            {
                if (item.IsBlocking)
                {
                    if (!silent && !object.ReferenceEquals(this.focusedItem, candidate))
                    {
                        this.OnFocusChanged(this.focusedItem, candidate);
                        // OnLinked receives the previously focused item, which may be null.
                        candidate.OnLinked(this, this.focusedItem);
                    }
                    this.focusedItem = candidate;
                }
                return;
            }
        }
    }
    public bool IsFocused(Entity item)
    {
        return object.ReferenceEquals(item, this.focusedItem);
    }
    public bool IsEditItem(Entity item)
    {
        return object.ReferenceEquals(item, this.editItem);
    }
    public uint ItemCount
    {
        get
        {
            return (uint)this.items.Count;
        }
    }
    /// <summary>
    /// An index past the end returns null instead of throwing.
    /// </summary>
    public Entity GetItem(uint index)
    {
        if (index >= this.items.Count)
        {
            return null;
        }
        return this.items[(int)index];
    }
    /// <summary>
    /// Each call moves every item's charge toward or away from full highlight. With the default
    /// 0.25 s fade, the step is 100 / 0.25 / 60 ≈ 6.67, so 15 calls move a charge by 100.
    /// </summary>
    private void UpdateCharges()
    {
        float step = (100f / this.HighlightFadeTime) / FramesPerSecond;
        bool highlighted;
        foreach (Entity item in this.items)
        {
            // Non-blocking items can never take focus, so they light up under hover instead.
            // Blocking items light up only while focused.
            highlighted = (this.IsItemFocused(item) || (!item.IsBlocking && object.ReferenceEquals(item, this.hoveredItem)));
            // While the screen is not visible, every item fades down.
            if (highlighted && this.IsVisible)
            {
                item.AddCharge(step);
            }
            else
            {
                item.AddCharge(-step);
            }
        }
    }
    /// <summary>
    /// During a fade-in over a non-overlay page, that page is drawn first so it shows around the
    /// frame. Otherwise the background is cleared before the frame is drawn.
    /// </summary>
    public virtual void Render(Renderer2 renderer, float x, float y, float width, float height)
    {
        if (this.ActorBelow != null && (!this.ActorBelow.IsOverlay && (this.IsVisible && this.Progress < 100f)))
        {
            this.ActorBelow.Render(renderer);
            this.DrawFrame(renderer, x, y, width, height);
            return;
        }
        this.DrawBackground(renderer);
        this.DrawFrame(renderer, x, y, width, height);
    }
    /// <summary>
    /// Sets up the screen each time it is shown. Charges and the double-activation tracker are
    /// reset, so nothing carries over from the previous showing.
    /// </summary>
    public override void Activate()
    {
        if (!this.initialized)
        {
            this.OnInitialize();
            this.initialized = true;
        }
        if (this.childLayer != null)
        {
            this.childLayer.Activate();
        }
        this.OnStart();
        this.lastActivatedItem = null;
        this.ResetCharges();
        InputState input = SessionRunner.Instance.Source;
        // The loop has no break, so when several items overlap the pointer, the last one in list
        // order becomes hovered.
        foreach (Entity item in this.items)
        {
            if (item.Intersects(this, this.GetItemX(item), this.GetItemY(item), input.PointerX, input.PointerY))
            {
                this.hoveredItem = item;
            }
        }
        this.upRepeat = RepeatReset;
        this.downRepeat = RepeatReset;
        // Focus starts on the first item, or moves to the next blocking one. Example: for items
        // [Spacer2, Button], FocusNext moves focus to the Button. If FocusNext wraps back to the
        // first item, no item is blocking and focus is cleared.
        if (this.items.Count > 0)
        {
            this.focusedItem = this.items[0];
            if (!this.focusedItem.IsBlocking)
            {
                this.FocusNext();
                if (object.ReferenceEquals(this.focusedItem, this.items[0]))
                {
                    this.focusedItem = null;
                }
            }
            this.FindEditItem();
        }
        // Runs last so layout sees every item and the final focus.
        this.OnLayout();
    }
    public override void Refresh()
    {
        if (this.childLayer != null)
        {
            this.childLayer.Refresh();
        }
        this.OnUpdate();
        this.UpdateCharges();
        // Hover, focus changes, item updates and stick repeat are skipped while the screen is
        // still transitioning. Charges keep fading during that time.
        if (this.Progress >= 100f)
        {
            this.UpdateItems();
        }
        this.TickCountdown();
        this.OnPostUpdate();
    }
    /// <summary>
    /// Dropping hover lets hovered items fade out during the exit. Focused items stay lit for as
    /// long as the screen is still visible.
    /// </summary>
    public override void OnFadingOut()
    {
        if (this.childLayer != null)
        {
            this.childLayer.OnFadingOut();
        }
        this.hoveredItem = null;
        this.UpdateCharges();
    }
    public override void Deactivate()
    {
    }
    /// <summary>
    /// Draw order: frame, items, overlay, then any overlay page below once it has started
    /// appearing, and the child layer last so it sits on top.
    /// </summary>
    public override void Render(Renderer2 renderer)
    {
        this.Render(renderer, this.ScreenX, this.ScreenY, this.Width, this.Height);
        this.DrawItems(renderer);
        this.DrawOverlay(renderer, this.ScreenX, this.ScreenY, this.Width, this.Height);
        if (this.ActorBelow != null && (this.ActorBelow.IsOverlay && this.ActorBelow.Progress > 0f))
        {
            this.ActorBelow.Render(renderer);
        }
        if (this.childLayer != null)
        {
            this.childLayer.Render(renderer);
        }
    }
    public override bool IsActive
    {
        get
        {
            return this.Progress >= 100f;
        }
    }
    /// <summary>
    /// Ignored until Progress reaches 100. Each group of controls is handled in its own switch and
    /// returns. Up and down move focus, and an IsStatic item they land on becomes the edit item.
    /// </summary>
    public override void OnControlPressed(SimpleEngineDotNet.FixedControl control)
    {
        if (this.Progress < 100f)
        {
            return;
        }
        switch (control)
        {
            case FixedControl.Key_UpArrow:
            case FixedControl.Joystick1_DPad_Up:
            case FixedControl.Joystick1_ThumbStickLeftY_Up:
            case FixedControl.Joystick1_ThumbStickRightY_Up:
            {
                this.FocusPrevious();
                if (this.focusedItem != null && this.focusedItem.IsStatic)
                {
                    this.editItem = this.focusedItem;
                }
                return;
            }
        }
        switch (control)
        {
            case FixedControl.Key_DownArrow:
            case FixedControl.Joystick1_DPad_Down:
            case FixedControl.Joystick1_ThumbStickLeftY_Down:
            case FixedControl.Joystick1_ThumbStickRightY_Down:
            {
                this.FocusNext();
                if (this.focusedItem != null && this.focusedItem.IsStatic)
                {
                    this.editItem = this.focusedItem;
                }
                return;
            }
        }
        switch (control)
        {
            case FixedControl.Key_LeftArrow:
            case FixedControl.Joystick1_DPad_Left:
            case FixedControl.Joystick1_ThumbStickLeftX_Left:
            case FixedControl.Joystick1_ThumbStickRightX_Left:
            {
                if (this.focusedItem != null)
                {
                    this.focusedItem.OnLeftPressed();
                }
                return;
            }
        }
        switch (control)
        {
            case FixedControl.Key_RightArrow:
            case FixedControl.Joystick1_DPad_Right:
            case FixedControl.Joystick1_ThumbStickLeftX_Right:
            case FixedControl.Joystick1_ThumbStickRightX_Right:
            {
                if (this.focusedItem != null)
                {
                    this.focusedItem.OnRightPressed();
                }
                return;
            }
        }
        switch (control)
        {
            case FixedControl.Key_Return:
            case FixedControl.Key_Space:
            case FixedControl.Joystick1_A:
            case FixedControl.Joystick1_B:
            case FixedControl.Joystick1_X:
            case FixedControl.Joystick1_Y:
            {
                // Space is not treated as activation while an edit item exists. This leaves Space
                // free for OnCharTyped.
                if ((control == FixedControl.Key_Space) && this.editItem != null)
                {
                    return;
                }
                if (this.focusedItem != null)
                {
                    this.focusedItem.OnActivated();
                    this.OnItemActivated(this.focusedItem);
                    this.RegisterActivation(this.focusedItem);
                }
                else
                {
                    // Return with nothing focused activates the edit item. This path does not go
                    // through RegisterActivation, so it never counts toward a double activation.
                    if ((this.editItem != null) && (control == FixedControl.Key_Return))
                    {
                        this.editItem.OnActivated();
                        this.OnItemActivated(this.editItem);
                    }
                }
                return;
            }
        }
        if (control == FixedControl.MouseButton1)
        {
            InputState input = SessionRunner.Instance.Source;
            this.ClickAt(input.PointerX, input.PointerY);
            return;
        }
        // After deleting, the edit item is refocused silently. This only takes effect if its
        // IsBlocking is true.
        if (this.editItem != null && control == FixedControl.Key_Backspace)
        {
            this.editItem.OnBackspace();
            this.SetFocus(this.editItem, true);
        }
    }
    /// <summary>
    /// Closing happens on release of Escape or the pad's back control, not on press, and only once
    /// the screen is fully in.
    /// </summary>
    public override void OnControlReleased(SimpleEngineDotNet.FixedControl control)
    {
        if (this.Progress < 100f)
        {
            return;
        }
        if (control == FixedControl.Reserved_Escape || control == FixedControl.Reserved_Joystick1_Back)
        {
            this.Close();
        }
    }
    public override void OnCharTyped(char character)
    {
        if (this.Progress < 100f)
        {
            return;
        }
        // Character 127 (ASCII DEL) is not passed to the edit item.
        if (character == 127)
        {
            return;
        }
        if (this.editItem != null)
        {
            this.editItem.OnKeyPress(character);
            this.SetFocus(this.editItem, true);
        }
    }
    /// <summary>
    /// Only forwards to the child layer, so pointer release does nothing on this screen itself.
    /// </summary>
    public override void OnPointerUp(uint pointer, BoundingBox bounds)
    {
        if (this.childLayer != null)
        {
            this.childLayer.OnPointerUp(pointer, bounds);
        }
    }
    /// <summary>
    /// The child layer receives the event even during a transition. The screen itself reacts only
    /// to pointer 0, and only once it is fully in.
    /// </summary>
    public override void OnTouchUp(uint pointer, BoundingBox bounds)
    {
        if (this.childLayer != null)
        {
            this.childLayer.OnTouchUp(pointer, bounds);
        }
        if (this.Progress < 100f)
        {
            return;
        }
        if (pointer != 0u)
        {
            return;
        }
        this.ClickAt(bounds.X1, bounds.Y1);
    }
    /// <summary>
    /// Only the hovered item is hit-tested, at the given point. A click anywhere else does nothing.
    /// </summary>
    private void ClickAt(float x, float y)
    {
        if (this.hoveredItem != null && this.hoveredItem.Intersects(this, this.GetItemX(this.hoveredItem), this.GetItemY(this.hoveredItem), x, y))
        {
            // Focus is set directly here, without the IsBlocking check. UpdateItems clears it on
            // the next frame if the item is not blocking.
            this.focusedItem = this.hoveredItem;
            if (this.hoveredItem.IsStatic)
            {
                this.editItem = this.hoveredItem;
            }
            this.hoveredItem.OnActivated();
            // An IsStatic item still gets its own OnActivated and counts toward a double
            // activation, but OnItemActivated is not raised for it.
            if (!this.hoveredItem.IsStatic)
            {
                this.OnItemActivated(this.hoveredItem);
            }
            this.RegisterActivation(this.hoveredItem);
        }
    }
    private void ResetCharges()
    {
        foreach (Entity item in this.items)
        {
            item.ResetCharge();
        }
    }
    /// <summary>
    /// Drops a focus or edit item whose flags no longer qualify, then updates hover. It updates all
    /// items before running any of their effects, so effects see a fully updated list.
    /// </summary>
    private void UpdateItems()
    {
        InputState input = SessionRunner.Instance.Source;
        if (this.focusedItem != null && !this.focusedItem.IsBlocking)
        {
            this.focusedItem = null;
        }
        if (this.editItem != null && !this.editItem.IsStatic)
        {
            this.editItem = null;
        }
        this.UpdateHover();
        foreach (Entity item in this.items)
        {
            item.Apply(this, this.GetItemX(item), this.GetItemY(item), this.IsItemFocused(item));
        }
        foreach (Entity movedItem in this.items)
        {
            movedItem.RunUpdateEffect(this.GetItemX(movedItem), this.GetItemY(movedItem));
        }
        // A held stick advances the counter on each call. Releasing it resets the counter, so a
        // fresh hold waits the longer initial delay again.
        if ((input.IsControlDown(FixedControl.Joystick1_ThumbStickLeftY_Up) || input.IsControlDown(FixedControl.Joystick1_ThumbStickRightY_Up)))
        {
            this.upRepeat++;
            if (this.upRepeat >= RepeatInterval)
            {
                this.upRepeat = 0;
                this.FocusPrevious();
            }
        }
        else
        {
            this.upRepeat = RepeatReset;
        }
        if ((input.IsControlDown(FixedControl.Joystick1_ThumbStickLeftY_Down) || input.IsControlDown(FixedControl.Joystick1_ThumbStickRightY_Down)))
        {
            this.downRepeat++;
            if (this.downRepeat >= RepeatInterval)
            {
                this.downRepeat = 0;
                this.FocusNext();
            }
        }
        else
        {
            this.downRepeat = RepeatReset;
        }
    }
    /// <summary>
    /// Touch 0 is checked before the mouse pointer. The first item in list order that is hit, and
    /// is not already hovered, becomes hovered and is offered focus. When nothing is hit, hover
    /// stays on the previous item.
    /// </summary>
    private void UpdateHover()
    {
        InputState input = SessionRunner.Instance.Source;
        foreach (Entity item in this.items)
        {
            if (!object.ReferenceEquals(item, this.hoveredItem) && input.IsTouchDown(0u) && item.Intersects(this, this.GetItemX(item), this.GetItemY(item), input.GetTouchX(0u), input.GetTouchY(0u)))
            {
                this.hoveredItem = item;
                this.SetFocus(item, false);
                return;
            }
        }
        foreach (Entity pointedItem in this.items)
        {
            if (!object.ReferenceEquals(pointedItem, this.hoveredItem) && pointedItem.Intersects(this, this.GetItemX(pointedItem), this.GetItemY(pointedItem), input.PointerX, input.PointerY))
            {
                this.hoveredItem = pointedItem;
                this.SetFocus(pointedItem, false);
                return;
            }
        }
    }
    /// <summary>
    /// Runs two passes so every item's draw effects render above all items' bodies.
    /// </summary>
    private void DrawItems(Renderer2 renderer)
    {
        foreach (Entity item in this.items)
        {
            if (item.IsVisible)
            {
                item.DrawEntity(this, renderer, this.GetItemX(item), this.GetItemY(item), item.Charge);
            }
        }
        foreach (Entity actedItem in this.items)
        {
            if (actedItem.IsVisible)
            {
                actedItem.RunDrawEffect(renderer, this.GetItemX(actedItem), this.GetItemY(actedItem), actedItem.Charge);
            }
        }
    }
    /// <summary>
    /// With no focus, selects the first item whether or not it is blocking. Otherwise it scans
    /// forward with wrap-around for the next item whose IsBlocking is true. If the focused item is
    /// not in the list, focus stays as it is.
    /// </summary>
    private void FocusNext()
    {
        if (this.focusedItem == null)
        {
            if (this.items.Count == 0)
            {
                return;
            }
            this.focusedItem = this.items[0];
            return;
        }
        int index = -1;
        for (int i = 0; i < this.items.Count; i++)
        {
            if (object.ReferenceEquals(this.items[i], this.focusedItem))
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return;
        }
        // The loop stops when it returns to the current item. If that item is blocking, it is
        // reselected, and otherwise focus is unchanged.
        do
        {
            index++;
            if (index >= this.items.Count)
            {
                index = 0;
            }
            if (this.items[index].IsBlocking)
            {
                this.focusedItem = this.items[index];
                return;
            }
        }
        while (!object.ReferenceEquals(this.items[index], this.focusedItem));
    }
    /// <summary>
    /// Mirror of FocusNext: with no focus it selects the last item, and otherwise it scans backward
    /// with wrap-around.
    /// </summary>
    private void FocusPrevious()
    {
        if (this.focusedItem == null)
        {
            if (this.items.Count == 0)
            {
                return;
            }
            this.focusedItem = this.items[this.items.Count - 1];
            return;
        }
        int index = -1;
        for (int i = 0; i < this.items.Count; i++)
        {
            if (object.ReferenceEquals(this.items[i], this.focusedItem))
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return;
        }
        do
        {
            index--;
            if (index < 0)
            {
                index = this.items.Count - 1;
            }
            if (this.items[index].IsBlocking)
            {
                this.focusedItem = this.items[index];
                return;
            }
        }
        while (!object.ReferenceEquals(this.items[index], this.focusedItem));
    }
    /// <summary>
    /// Picks the first IsStatic item in list order, or null when there is none.
    /// </summary>
    private void FindEditItem()
    {
        this.editItem = null;
        foreach (Entity item in this.items)
        {
            if (item.IsStatic)
            {
                this.editItem = item;
                return;
            }
        }
    }
    /// <summary>
    /// Returns the largest PosY + SizeY over all items, or null for an empty list. AddItem stacks
    /// new items below this value.
    /// </summary>
    private float? ContentBottom
    {
        get
        {
            float? maxBottom = null;
            float itemBottom;
            foreach (Entity item in this.items)
            {
                itemBottom = item.PosY + item.SizeY;
                if (!maxBottom.HasValue)
                {
                    maxBottom = itemBottom;
                }
                else
                {
                    if (itemBottom > maxBottom)
                    {
                        maxBottom = itemBottom;
                    }
                }
            }
            return maxBottom;
        }
    }
    /// <summary>
    /// Item positions are offsets from the frame's top-left corner, so they move along with the
    /// anchor and the camera.
    /// </summary>
    private float GetItemX(Entity item)
    {
        return this.ScreenX + item.PosX;
    }
    private float GetItemY(Entity item)
    {
        return this.ScreenY + item.PosY;
    }
    private bool IsItemFocused(Entity item)
    {
        return object.ReferenceEquals(item, this.focusedItem);
    }
    /// <summary>
    /// Two activations of the same item in a row, with no time limit between them, raise
    /// OnItemDoubleActivated. Clearing the tracker afterward means a third activation starts a new
    /// pair.
    /// </summary>
    private void RegisterActivation(Entity item)
    {
        if (object.ReferenceEquals(this.lastActivatedItem, item))
        {
            this.OnItemDoubleActivated(item);
            this.lastActivatedItem = null;
            return;
        }
        this.lastActivatedItem = item;
    }
    /// <summary>
    /// Bit flags read by ScreenX and ScreenY. Only the bits 1 (Up/Top), 2 (Bottom), 4 (CenterX) and
    /// 8 (Right) are tested. Composites such as TopCenter (5 = 1 | 4) set both the CenterX and Up
    /// bits, so both axes take their centering branch.
    /// </summary>
    [Flags]
    public enum Alignment
    {
        None = 0,
        Top = 1,
        TopCenter = 5,
        Center = TopCenter,
        TopRight = 9,
        Left = 0,
        Up = 1,
        Bottom = 2,
        Middle = 0,
        CenterX = 4,
        Right = 8
    }
}
