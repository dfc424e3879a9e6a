/*
 * A modal popup with a title, a confirm button and an optional cancel button, drawn over the page
 * that opened it. The Show* methods record the caller and a host, set the texts, clear the
 * caller's focus and start a transition to this dialog. OnLayout sizes the frame around the
 * measured title text. Confirm, cancel, Escape or an optional frame countdown start a transition
 * back to the caller and notify the host through OnDialogConfirmed or OnDialogDismissed.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using SimpleEngineDotNet;

internal class ModalDialog : MenuScreen
{
    /// <summary>
    /// Taken from the style's AcceptHandler and CancelHandler. They are called from OnLayout and
    /// OnPostUpdate only when the caller is not a MenuScreen.
    /// </summary>
    private ModalDialog.AcceptHandler layoutHandler;
    private ModalDialog.CancelHandler postUpdateHandler;
    private ModalDialog.DrawHandler drawHandler;
    private Page caller;
    private IBindingHost host;
    /// <summary>
    /// Countdown length in frames and frames left. A length of 0 disables the automatic close.
    /// </summary>
    private float timeoutFrames;
    private float remainingFrames;
    private CachedTextDrawable titleItem;
    private Button confirmItem;
    private Button cancelItem;
    public ModalDialog(ControlData data) : this(data, data.Dialog)
    {
    }
    public ModalDialog(ControlData data, ControlData.BaseStyle style) : this(data, style, new CachedTextDrawable(data), new Button(data), new Button(data))
    {
    }
    public ModalDialog(ControlData data, CachedTextDrawable title, Button confirm, Button cancel) : this(data, data.Dialog, title, confirm, cancel)
    {
    }
    public ModalDialog(ControlData data, ControlData.BaseStyle style, CachedTextDrawable title, Button confirm, Button cancel) : base(data)
    {
        this.layoutHandler = style.AcceptHandler;
        this.postUpdateHandler = style.CancelHandler;
        this.drawHandler = style.DrawHandler;
        this.caller = null;
        this.host = null;
        this.timeoutFrames = 0f;
        this.remainingFrames = 0f;
        this.titleItem = title;
        this.confirmItem = confirm;
        this.cancelItem = cancel;
    }
    public Page Caller
    {
        get
        {
            return this.caller;
        }
    }
    public override bool IsOverlay
    {
        get
        {
            return true;
        }
    }
    public CachedTextDrawable TitleItem
    {
        get
        {
            return this.titleItem;
        }
    }
    public Button ConfirmItem
    {
        get
        {
            return this.confirmItem;
        }
    }
    public Button CancelItem
    {
        get
        {
            return this.cancelItem;
        }
    }
    /// <summary>
    /// Worked example: 3 seconds at 60 fps gives 180 frames. The countdown restarts each time a
    /// Show* method runs.
    /// </summary>
    public void SetTimeout(float seconds, float framesPerSecond = 60f)
    {
        this.timeoutFrames = seconds * framesPerSecond;
        this.remainingFrames = this.timeoutFrames;
    }
    /// <summary>
    /// The caller also serves as the host that receives the result.
    /// </summary>
    public void ShowNotice(Page caller, uint titleId, uint confirmId)
    {
        this.ShowNotice(caller, caller, titleId, confirmId);
    }
    /// <summary>
    /// Does nothing for a null caller. Otherwise it hides the cancel button, so this is a
    /// single-button notice.
    /// </summary>
    public void ShowNotice(Page caller, IBindingHost host, uint titleId, uint confirmId)
    {
        if (caller == null)
        {
            return;
        }
        this.caller = caller;
        this.host = host;
        this.remainingFrames = this.timeoutFrames;
        this.titleItem.SetId(titleId);
        this.confirmItem.SetId(confirmId);
        this.cancelItem.IsVisible = false;
        // Clears the caller's focus so no item on it stays highlighted beneath the dialog.
        caller.ResetFocus();
        // The transition target is this dialog. The closing paths pass the caller instead.
        this.StartTransitionWith(this, caller.HalfTransitionTime, 100f, false);
    }
    public void ShowChoice(Page caller, uint titleId, uint confirmId, uint cancelId)
    {
        this.ShowChoice(caller, caller, titleId, confirmId, cancelId);
    }
    public void ShowChoice(Page caller, IBindingHost host, uint titleId, uint confirmId, uint cancelId)
    {
        if (caller == null)
        {
            return;
        }
        this.caller = caller;
        this.host = host;
        this.remainingFrames = this.timeoutFrames;
        this.titleItem.SetId(titleId);
        this.confirmItem.SetId(confirmId);
        this.cancelItem.SetId(cancelId);
        this.cancelItem.IsVisible = true;
        caller.ResetFocus();
        this.StartTransitionWith(this, caller.HalfTransitionTime, 100f, false);
    }
    /// <summary>
    /// Like ShowNotice, but the title text comes from a StringBuilder instead of an id.
    /// </summary>
    public void ShowNoticeText(Page caller, StringBuilder text, uint confirmId)
    {
        this.ShowNoticeText(caller, caller, text, confirmId);
    }
    public void ShowNoticeText(Page caller, IBindingHost host, StringBuilder text, uint confirmId)
    {
        if (caller == null)
        {
            return;
        }
        this.caller = caller;
        this.host = host;
        this.remainingFrames = this.timeoutFrames;
        this.titleItem.SetBuilder(text);
        this.confirmItem.SetId(confirmId);
        this.cancelItem.IsVisible = false;
        caller.ResetFocus();
        this.StartTransitionWith(this, caller.HalfTransitionTime, 100f, false);
    }
    public void ShowChoiceText(Page caller, StringBuilder text, uint confirmId, uint cancelId)
    {
        this.ShowChoiceText(caller, caller, text, confirmId, cancelId);
    }
    public void ShowChoiceText(Page caller, IBindingHost host, StringBuilder text, uint confirmId, uint cancelId)
    {
        if (caller == null)
        {
            return;
        }
        this.caller = caller;
        this.host = host;
        this.remainingFrames = this.timeoutFrames;
        this.titleItem.SetBuilder(text);
        this.confirmItem.SetId(confirmId);
        this.cancelItem.SetId(cancelId);
        this.cancelItem.IsVisible = true;
        caller.ResetFocus();
        this.StartTransitionWith(this, caller.HalfTransitionTime, 100f, false);
    }
    /// <summary>
    /// AddItem stacks these items, but OnLayout later sets all of their positions explicitly.
    /// </summary>
    public override void OnInitialize()
    {
        this.AddItem(this.titleItem);
        this.AddItem(this.confirmItem);
        this.AddItem(this.cancelItem);
    }
    /// <summary>
    /// Worked example: title 300 × 40, font size 20 (the spacing), confirm with no height and font
    /// size 20 gives a confirm height of 30. The total is 20 + 40 + 20 + 30 = 110, plus 10 + 30 if
    /// cancel is visible, plus 20, which gives 170; the width is 340. The title sits at (20, 20),
    /// confirm at y 80 and cancel at y 120. Cancel is positioned even when hidden.
    /// </summary>
    public override void OnLayout()
    {
        float width = SessionRunner.Instance.TextMeasurer.MeasureTextWidth(this.titleItem.FontId, this.titleItem.FontSize, this.titleItem.TextBuilder, null);
        float height = SessionRunner.Instance.TextMeasurer.MeasureTextHeight(this.titleItem.FontId, this.titleItem.FontSize, this.titleItem.TextBuilder);
        float spacing = this.titleItem.FontSize;
        this.titleItem.SetSize(width, height);
        if (this.confirmItem.SizeY == 0f)
        {
            this.confirmItem.SetSize(width, this.confirmItem.FontSize * 1.5f);
        }
        else
        {
            this.confirmItem.SetSize(width, this.confirmItem.SizeY);
        }
        if (this.cancelItem.SizeY == 0f)
        {
            this.cancelItem.SetSize(width, this.cancelItem.FontSize * 1.5f);
        }
        else
        {
            this.cancelItem.SetSize(width, this.cancelItem.SizeY);
        }
        float totalHeight = spacing + height + spacing + this.confirmItem.SizeY;
        if (this.cancelItem.IsVisible)
        {
            totalHeight += (spacing / 2f) + this.cancelItem.SizeY;
        }
        totalHeight += spacing;
        this.SetSize(width + (spacing * 2f), totalHeight);
        this.titleItem.SetBounds(spacing, spacing, width, height);
        this.confirmItem.SetPosition(spacing, this.titleItem.PosY + height + spacing);
        this.cancelItem.SetPosition(spacing, (this.confirmItem.PosY + this.confirmItem.SizeY) + (spacing / 2f));
        if (this.caller != null && !(this.caller is MenuScreen) && this.layoutHandler != null)
        {
            this.layoutHandler();
        }
    }
    /// <summary>
    /// Called once per Refresh. Because Refresh runs it even while the dialog is transitioning, the
    /// countdown also runs during the fade.
    /// </summary>
    public override void TickCountdown()
    {
        if (this.timeoutFrames > 0f)
        {
            this.remainingFrames--;
            if (this.remainingFrames <= 0f)
            {
                this.Close();
            }
        }
    }
    /// <summary>
    /// A MenuScreen caller keeps its own post-update logic running while the dialog covers it. Any
    /// other caller uses the style's handler.
    /// </summary>
    public override void OnPostUpdate()
    {
        if (this.caller != null)
        {
            if (this.caller is MenuScreen)
            {
                ((MenuScreen)this.caller).OnPostUpdate();
            }
            else
            {
                if (this.postUpdateHandler != null)
                {
                    this.postUpdateHandler();
                }
            }
        }
    }
    /// <summary>
    /// Draws the caller beneath while visible, then the frame through the style's draw handler, or
    /// through DrawDialogFrame when the style has none.
    /// </summary>
    public override void Render(Renderer2 renderer, float x, float y, float width, float height)
    {
        if (this.IsVisible)
        {
            this.RenderCaller(renderer);
        }
        ModalDialog.DrawHandler handler;
        if (this.drawHandler == null)
        {
            handler = new ModalDialog.DrawHandler(ModalDialog.DrawDialogFrame);
        }
        else
        {
            handler = this.drawHandler;
        }
        handler(renderer, x, y, width, height, this.Progress, this.IsVisible);
    }
    /// <summary>
    /// Default frame: a dark tint and a dark translucent quad, both with alpha scaled by the
    /// transition progress.
    /// </summary>
    public static void DrawDialogFrame(Renderer2 renderer, float x, float y, float width, float height, float progress, bool visible)
    {
        renderer.SetTint(new RgbaColor(0, 0, 0, 160).ScaleAlphaPercent(progress));
        renderer.DrawQuad(x, y, width, height, TextStyle.Normal, new RgbaColor(16, 16, 16, 160).ScaleAlphaPercent(progress));
    }
    /// <summary>
    /// Requires an earlier Show* call, since it uses the caller and host recorded there.
    /// </summary>
    public override void Close()
    {
        this.StartTransitionWith(this.caller, this.caller.HalfTransitionTime, 100f, true);
        this.host.OnDialogDismissed(this);
    }
    /// <summary>
    /// Confirm and cancel both transition back to the caller and differ only in the host callback.
    /// Activating the title does nothing.
    /// </summary>
    public override void OnItemActivated(Entity item)
    {
        if (object.ReferenceEquals(item, this.confirmItem))
        {
            this.StartTransitionWith(this.caller, this.caller.HalfTransitionTime, 100f, true);
            this.host.OnDialogConfirmed(this);
        }
        else
        {
            if (object.ReferenceEquals(item, this.cancelItem))
            {
                this.StartTransitionWith(this.caller, this.caller.HalfTransitionTime, 100f, true);
                this.host.OnDialogDismissed(this);
            }
        }
    }
    protected void RenderCaller(Renderer2 renderer)
    {
        if (this.caller != null)
        {
            this.caller.Render(renderer);
        }
    }
    public delegate void AcceptHandler();
    public delegate void CancelHandler();
    public delegate void DrawHandler(Renderer2 renderer, float x, float y, float width, float height, float progress, bool visible);
}
