/*
 * Defines the drawable scene items and the widget and menu-element layers. Sprite and Line draw
 * themselves through an IRenderTarget, shifted by a view offset and optionally faded by an alpha
 * factor. ObjectPool holds a growing list of them, reuses hidden ones, and draws the visible ones
 * between a SpriteBatch Begin and Accept. Panel places Widget children relative to its own X and
 * Y, routes the first touch or the pointer to the first enabled child under it, and shares focus
 * charge among them; AnchoredPanel takes its position from the camera. Entity is a separate
 * element owned by a MenuScreen.
 */
using System;
using System.Collections.Generic;
using SimpleEngineDotNet;

/// <summary>
/// IsVisible decides both whether a pool draws the item and whether Acquire may hand it out again.
/// </summary>
abstract class SceneItem {
    public abstract bool IsVisible { get; }
    
    /// <summary>
    /// Calls the abstract ResetState before any subclass constructor body runs, so an override must
    /// not depend on state that those bodies set up.
    /// </summary>
    public SceneItem() {
        ResetState();
    }
    
    public abstract void ResetState();
    
    public abstract void DrawOnMap(IRenderTarget target, float offsetX, float offsetY);
    public abstract void DrawOnMap(IRenderTarget target, float offsetX, float offsetY, float alpha);
}

abstract class Sprite : SceneItem {
    public Vec2 Position;
    float W;
    float H;
    uint Texture;
    RgbaColor Tint;

    public void Move(float dx, float dy) {
        Position.X += dx;
        Position.Y += dy;
    }

    public void Offset(Vec2 v) {
        Position.Add(v);
    }

    public float Width {
        get {
            return W;
        }
        set {
            W = value;
        }
    }
    
    public float Height {
        get {
            return H;
        }
        set {
            H = value;
        }
    }

    public uint TextureId {
        get {
            return Texture;
        }
        set {
            Texture = value;
        }
    }

    public RgbaColor GetColor() {
        return Tint;
    }

    public void SetColor(RgbaColor color) {
        Tint = color;
    }
    
    /// <summary>
    /// ResetState runs a second time here, after the base constructor has already run it.
    /// </summary>
    public Sprite() {
        ResetState();
    }
    
    /// <summary>
    /// Defaults are the origin position, zero width, height 1, texture 0 and an opaque white tint.
    /// </summary>
    public override void ResetState() {
        Position = new Vec2(0, 0);
        W = 0;
        H = 1;
        Texture = 0;
        Tint = new RgbaColor(255, 255, 255, 255);
    }
    
    public override void DrawOnMap(IRenderTarget target, float offsetX, float offsetY) {
        // Subtracting the offset moves from map to view coordinates: an item at X 500 with offset
        // 300 is drawn at 200.
        target.DrawRotatedColored(Texture, Position.X - offsetX, Position.Y - offsetY, W, H, Tint);
    }
    
    public override void DrawOnMap(IRenderTarget target, float offsetX, float offsetY, float alpha) {
        // The alpha argument multiplies the tint's alpha byte through ScaleAlpha, capped at 255;
        // the stored tint is left unchanged.
        target.DrawRotatedColored(Texture, Position.X - offsetX, Position.Y - offsetY, W, H, Tint.ScaleAlpha(alpha));
    }
}

abstract class Line : SceneItem {
    public Vec2 start, end;
    float LineThickness;
    uint Texture;
    RgbaColor Tint;

    public void SetPoints(Vec2 startPoint, Vec2 endPoint) {
        start = startPoint;
        end = endPoint;
    }
    
    public void SetPoints(float x1, float y1, float x2, float y2) {
        start = new Vec2(x1, y1);
        end = new Vec2(x2, y2);
    }

    public void SetBounds(float x, float y, float w, float h) {
        start = new Vec2(x, y);
        end = new Vec2(x, y, w, h);
    }

    /// <summary>
    /// Shifts both endpoints by the same amount, so the segment's length and direction are kept.
    /// </summary>
    public void Move(float dx, float dy) {
        start.X += dx;
        start.Y += dy;
        end.X += dx;
        end.Y += dy;
    }

    public float Thickness {
        get {
            return LineThickness;
        }
        set {
            LineThickness = value;
        }
    }

    public uint TextureId {
        get {
            return Texture;
        }
        set {
            Texture = value;
        }
    }

    public RgbaColor GetColor() {
        return Tint;
    }

    public void SetColor(RgbaColor color) {
        Tint = color;
    }

    public Line() {
        ResetState();
    }

    /// <summary>
    /// Restores zeroed endpoints, thickness 1, texture 0 and an opaque white tint.
    /// </summary>
    public override void ResetState() {
        start.Set(0, 0);
        end.Set(0, 0);
        LineThickness = 1;
        Texture = 0;
        Tint = new RgbaColor(255, 255, 255, 255);
    }
    
    public override void DrawOnMap(IRenderTarget target, float offsetX, float offsetY) {
        // Both endpoints get the same offset, so the segment moves together with the view.
        target.DrawStretched(Texture, start.X - offsetX, start.Y - offsetY, end.X - offsetX, end.Y - offsetY, LineThickness, Tint);
    }    
    
    public override void DrawOnMap(IRenderTarget target, float offsetX, float offsetY, float alpha) {
        target.DrawStretched(Texture, start.X - offsetX, start.Y - offsetY, end.X - offsetX, end.Y - offsetY, LineThickness, Tint.ScaleAlpha(alpha));
    }
}

/// <summary>
/// A pool of scene items that only grows: the constructor fills it with count new items, and
/// Acquire adds one more whenever every existing item is visible.
/// </summary>
class ObjectPool<T> where T : SceneItem, new() {
    string PoolName;
    List<T> PoolItems;

    /// <summary>
    /// count is cast to int for the list capacity; ResetAll then resets every item again after its
    /// own constructor already did.
    /// </summary>
    public ObjectPool(string name, uint count) {
        PoolName = name;
        PoolItems = new List<T>((int)count);
        for (uint i = 0; i < count; i++) {
            PoolItems.Add(new T());
        }
        
        ResetAll();
    }
    
    public string Name {
        get {
            return PoolName;
        }
    }
    
    public int Count {
        get {
            return PoolItems.Count;
        }
    }

    public virtual void ResetAll() {
        foreach (T item in PoolItems) {
            item.ResetState();
        }
    }
    
    /// <summary>
    /// There is no range check here, so an out-of-range i throws from the list.
    /// </summary>
    public T this[int i] {
        get {
            return PoolItems[i];
        }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers affect the pool directly.
    /// </summary>
    public List<T> Items {
        get {
            return PoolItems;
        }
    }

    /// <summary>
    /// Returns the first item whose IsVisible is false, scanning in list order. Acquire changes
    /// nothing on the item, so the caller must make it visible, or the next call returns the same
    /// item.
    /// </summary>
    public T Acquire() {
        foreach (T item in PoolItems) {
            if (!item.IsVisible) {
                return item;
            }
        }

        T created = new T();
        PoolItems.Add(created);
        return created;
    }

    /// <summary>
    /// Begin is called before any item draws into the batch, and Accept is called after the last
    /// one, handing the batch to the renderer.
    /// </summary>
    public void Render(SpriteBatch batch, Renderer2 renderer, float x, float y, uint textureId, TextStyle style) {
        batch.Begin(textureId, style);
        DrawItems(batch, x, y);
        batch.Accept(renderer);
    }

    public void Render(SpriteBatch batch, Renderer2 renderer, float x, float y, uint textureId, TextStyle style, float alpha) {
        batch.Begin(textureId, style);
        DrawItems(batch, x, y, alpha);
        batch.Accept(renderer);
    }

    public virtual void DrawItems(IRenderTarget target, float offsetX, float offsetY) {
        // The profiler scope wraps the loop and is closed by Dispose even if a draw throws; its
        // name includes the pool name.
        using (new TraceScope(StringTable.Get(29984), StringTable.Get(29977) + PoolName, StringTable.Get(29959))) { 
            foreach (T item in PoolItems) {
                // Hidden items are skipped, and these are the same items that Acquire hands out
                // again.
                if (item.IsVisible) {
                    item.DrawOnMap(target, offsetX, offsetY);
                }
            }
        }
    }

    /// <summary>
    /// Same as the other overload, but it passes alpha to each item's DrawOnMap.
    /// </summary>
    public virtual void DrawItems(IRenderTarget target, float offsetX, float offsetY, float alpha) {
        using (new TraceScope(StringTable.Get(29984), StringTable.Get(29977) + PoolName, StringTable.Get(29959))) { 
            foreach (T item in PoolItems) {
                if (item.IsVisible) {
                    item.DrawOnMap(target, offsetX, offsetY, alpha);
                }
            }
        }
    }
}

/// <summary>
/// A container of widgets placed relative to X and Y, which subclasses compute.
/// </summary>
abstract class Panel {
    Dialog OwnerDialog;
    List<Widget> Children = new List<Widget>();
    
    public abstract float X { get; }
    public abstract float Y { get; }
    
    public abstract float Width { get; set; }
    public abstract float Height { get; set; }

    internal void SetOwner(Dialog dialog) {
        OwnerDialog = dialog;
    }
    
    /// <summary>
    /// Draws a white rectangle at alpha 32, faded by dialog.Progress read as a percent: Progress 50
    /// gives alpha 16, and Progress 100 gives 32.
    /// </summary>
    protected virtual void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float w, float h) {
        RgbaColor color = new RgbaColor(255, 255, 255, 32);
        batch.DrawRectColored(0, x, y, w, h, color.ScaleAlphaPercent(dialog.Progress));
    }
    
    /// <summary>
    /// A hook run at the start of every TryHitTest, before the children begin their update.
    /// </summary>
    public virtual void Prepare() {
    }

    internal Dialog Owner {
        get {
            return OwnerDialog;
        }
    }

    /// <summary>
    /// Replaces the list rather than clearing it, so removed widgets keep their parent link.
    /// </summary>
    public void ClearChildren() {
        Children = new List<Widget>();
    }

    /// <summary>
    /// Appends the child and sets its parent, which Widget needs before its X, Y or Host can be
    /// read.
    /// </summary>
    public void AddChild(Widget child) {
        Children.Add(child);
        child.SetParent(this);
    }
    
    public uint ChildCount {
        get {
            return (uint)Children.Count;
        }
    }
    
    /// <summary>
    /// An out-of-range index returns null instead of throwing.
    /// </summary>
    public Widget GetChild(uint index) {
        if (index >= Children.Count) {
            return null;
        }
        return Children[(int)index];
    }

    /// <summary>
    /// Edges are inclusive.
    /// </summary>
    public bool Contains(float x, float y) {
        return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
    }
    
    internal void UpdateAll() {
        foreach (Widget child in Children) {
            child.Update();
        }
    }
    
    /// <summary>
    /// Returns true when the input point lies inside the panel, with w set to the first enabled
    /// child under it or to null. Returns false, with w null, when the point lies outside. While
    /// touch 0 is down the pointer is ignored, and children added earlier win where they overlap.
    /// </summary>
    internal bool TryHitTest(out Widget w) {
        // Prepare and every child's BeginUpdate run on each call, even when the point misses the
        // panel.
        Prepare();

        foreach (Widget child in Children) {
            child.BeginUpdate();
        }

        InputState input = SessionRunner.Instance.Source;
        if (input.IsTouchDown(0)) {
            if (Contains(input.GetTouchX(0), input.GetTouchY(0))) {
                foreach (Widget child in Children) {
                    if (child.HitTest(input.GetTouchX(0), input.GetTouchY(0))) {
                        w = child;
                        return true;
                    }
                }
                w = null;
                return true;
            }
        } else {
            if (Contains(input.PointerX, input.PointerY)) {
                foreach (Widget child in Children) {
                    if (child.HitTest(input.PointerX, input.PointerY)) {
                        w = child;
                        return true;
                    }
                }
                w = null;
                return true;
            }
        }

        w = null;
        return false;
    }
    
    /// <summary>
    /// The background is drawn first so children draw over it; each visible child draws at its
    /// absolute position with its own charge.
    /// </summary>
    internal void DrawAll(Dialog dialog, SpriteBatch batch) {
        DrawBackground(dialog, batch, X, Y, Width, Height);
        foreach (Widget child in Children) {
            if (child.IsVisible) {
                child.DrawWidget(dialog, batch, child.X, child.Y, child.Charge);
            }
        }
    }
    
    /// <summary>
    /// A second pass over the visible children that draws through the renderer rather than the
    /// batch.
    /// </summary>
    internal void DrawAllWith(Dialog dialog, Renderer2 renderer) {
        foreach (Widget child in Children) {
            if (child.IsVisible) {
                child.DrawOverlay(dialog, renderer, child.X, child.Y, child.Charge);
            }
        }
    }

    /// <summary>
    /// Raises the focused child's charge by change and lowers every other child's by the same
    /// amount, each clamped to 0–100 by AddCharge. With change 10, a focused child at 95 reaches
    /// 100, while another child at 5 drops to 0. Passing null lowers every child.
    /// </summary>
    internal void FocusChild(Widget focused, float change) {
        foreach (Widget child in Children) {
            if (child == focused) {
                child.AddCharge(change);
                continue;
            }
            child.AddCharge(-change);
        }
    }
}

/// <summary>
/// Its position is computed from the camera view each time X or Y is read, so it follows camera
/// moves without updates.
/// </summary>
class AnchoredPanel : Panel {
    /// <summary>
    /// A sentinel width meaning the full camera width; while it is set, X ignores the horizontal
    /// alignment.
    /// </summary>
    public const float UnsetValue = -1000000;
    
    AnchoredPanel.VerticalAlign2 VAlign;
    AnchoredPanel.HorizontalAlign2 HAlign;
    float PanelWidth;
    float PanelHeight;
    
    /// <summary>
    /// Width is left unset and alignment is Left, so the panel spans the camera width at height h.
    /// </summary>
    public AnchoredPanel(AnchoredPanel.VerticalAlign2 vertical, float h) : this(vertical, UnsetValue, h, HorizontalAlign2.Left) {
    }
    
    public AnchoredPanel(AnchoredPanel.VerticalAlign2 vertical, float w, float h, AnchoredPanel.HorizontalAlign2 horizontal) {
        VAlign = vertical;
        HAlign = horizontal;
        PanelWidth = w;
        PanelHeight = h;
        
    }
    
    public override float X {
        get {
            HitTestTarget view = SessionRunner.Instance.Output.Camera;

            if (PanelWidth == UnsetValue) {
                return view.Left;
            }
            
            // Center example: a camera left of 0, camera width 800 and panel width 200 give X 300.
            // Right, and any other value, put the panel's right edge on the camera's right edge.
            switch (HAlign) {
                case HorizontalAlign2.Left:
                    return view.Left;
                case HorizontalAlign2.Center:
                    return view.Left + (view.Width - PanelWidth) / 2.0f;
                default:
                    return view.Right - PanelWidth;
            }
        }
    }
    
    public override float Y {
        get {
            // Top puts the panel on the camera's top; any other value puts the panel's bottom edge
            // on the camera's bottom, using Height.
            switch (VAlign) {
                case VerticalAlign2.Top:
                    return SessionRunner.Instance.Output.Camera.Top;
                default:
                    return SessionRunner.Instance.Output.Camera.Bottom - Height;
            }
        }
    }
    
    /// <summary>
    /// Reading an unset width returns the camera width; any value that is set, UnsetValue included,
    /// is stored as it is.
    /// </summary>
    public override float Width {
        get {
            if (PanelWidth == UnsetValue) {
                return SessionRunner.Instance.Output.Camera.Width;
            }
            return PanelWidth;
        }
        set {
            PanelWidth = value;
        }
    }
    
    public override float Height {
        get {
            return PanelHeight;
        }
        set {
            PanelHeight = value;
        }
    }

    public AnchoredPanel.VerticalAlign2 VerticalAlign {
        get {
            return VAlign;
        }
    }
    
    public AnchoredPanel.HorizontalAlign2 HorizontalAlign {
        get {
            return HAlign;
        }
    }
    
    public enum VerticalAlign2 {
        Top,
        Bottom
    }
    
    public enum HorizontalAlign2 {
        Left,
        Center,
        Right
    }
}

/// <summary>
/// A top-anchored panel, spanning the camera width with height size, that holds one ColorBarItem;
/// the empty DrawBackground override suppresses the default translucent background.
/// </summary>
class ColorBar : AnchoredPanel {
    ColorBar.ColorBarItem BarItem;
    
    /// <summary>
    /// The item sits at offset 0,0, so it starts at the panel's own X and Y.
    /// </summary>
    public ColorBar(float size, uint textId, uint texture) : base(AnchoredPanel.VerticalAlign2.Top, size) {
        BarItem = new ColorBar.ColorBarItem(size, textId, texture);
        AddChild(BarItem);
    }
    
    public ColorBar.ColorBarItem Bar {
        get {
            return BarItem;
        }
    }
    
    protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float w, float h) {
    
    }
    public class ColorBarItem : RectItem {
        uint BarTexture;
        
        /// <summary>
        /// The width is passed as both width and height, making the item square.
        /// </summary>
        public ColorBarItem(float w, uint textId, uint texture) : base(0, 0, w, w, textId) {
            BarTexture = texture;
        }
        
        public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge) {
            // The texture's measured height; 0 is replaced by 1 so the division below is never by
            // zero.
            float size = SessionRunner.Instance.TextMeasurer.MeasureHeight(dialog.SpriteSheetId, BarTexture);
            if (size == 0) {
                size = 1;
            }
            
            // Example: an item height of 64 and a measured height of 32 give scale 2.
            float scale = Height / size;
            // A white tint whose alpha follows dialog.ProgressFraction, clamped to 0–1 before it
            // is converted to a byte.
            RgbaColor color = new RgbaColor(dialog.ProgressFraction * 1.0f);
            batch.DrawRotatedColored(BarTexture, x + Width / 2.0f, y + Height / 2.0f, 0, scale, color);
        }
    }
}

/// <summary>
/// A UI element placed by offset inside a parent Panel; its absolute X and Y, Host and IsTopmost
/// all read the parent, so they throw until AddChild has set it.
/// </summary>
abstract class Widget {
    Panel ParentPanel;
    float OffX;
    float OffY;
    float W;
    float H;
    float ChargeValue;
    bool Visible;
    bool Enabled;
    
    public abstract void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge);
    public abstract void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge);
    
    internal void SetParent(Panel p) {
        ParentPanel = p;
    }

    public Widget(float x, float y, float w, float h) {
        OffX = x;
        OffY = y;
        W = w;
        H = h;
        // New widgets start visible and enabled, with zero charge.
        Visible = true;
        Enabled = true;
    }
    
    internal Panel Parent {
        get {
            return ParentPanel;
        }
    }
    
    internal Dialog Host {
        get {
            return ParentPanel.Owner;
        }
    }
    
    public void SetOffset(float x, float y) {
        OffX = x;
        OffY = y;
    }
    
    public void SetSize(float w, float h) {
        W = w;
        H = h;
    }
    
    /// <summary>
    /// Absolute position: a panel at X 100 plus offset 20 gives 120. It is recomputed on every
    /// read, so it follows a moving panel.
    /// </summary>
    public float X {
        get {
            return ParentPanel.X + OffsetX;
        }
    }
    
    public float Y {
        get {
            return ParentPanel.Y + OffsetY;
        }
    }
    
    public float OffsetX {
        get {
            return OffX;
        }
        set {
            OffX = value;
        }
    }
    
    public float OffsetY {
        get {
            return OffY;
        }
        set {
            OffY = value;
        }
    }
    
    public float Width {
        get {
            return W;
        }
        set {
            W = value;
        }
    }
    
    public float Height {
        get {
            return H;
        }
        set {
            H = value;
        }
    }
    
    public float Charge {
        get {
            return ChargeValue;
        }
    }
    
    public bool IsVisible {
        get {
            return Visible;
        }
        set {
            Visible = value;
        }
    }
    
    /// <summary>
    /// A hidden widget always reports disabled, whatever its Enabled flag.
    /// </summary>
    public bool IsEnabled {
        get {
            if (!Visible) {
                return false;
            }
            return Enabled;
        }
        set {
            Enabled = value;
        }
    }
    
    public virtual void Update() {
    }

    public virtual void BeginUpdate() {
    }

    public virtual void Activate() {
    }

    public virtual void Deactivate() {
    }

    public virtual bool TryCommit() {
        return true;
    }
    
    public virtual bool TakesFocus {
        get {
            return false;
        }
    }

    /// <summary>
    /// Disabled or hidden widgets never hit; edges are inclusive.
    /// </summary>
    internal bool HitTest(float x, float y) {
        if (!IsEnabled) {
            return false;
        }
        return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
    }
    
    public bool IsTopmost {
        get {
            return Host.IsFocused(this);
        }
    }

    /// <summary>
    /// Clamps to 0–100, the range that RectItem maps to its alpha.
    /// </summary>
    internal void AddCharge(float change) {
        ChargeValue += change;
        if (ChargeValue < 0) {
            ChargeValue = 0;
        }
        if (ChargeValue > 100) {
            ChargeValue = 100;
        }
    }
    internal virtual void OnKeyPress(char c) {
    }
    internal virtual void OnBackspace() {
    }
    internal virtual void OnBlur() {
    }
}

/// <summary>
/// A widget that draws a plain rectangle and stores a text id.
/// </summary>
class RectItem : Widget {
    uint TextIdValue;

    /// <summary>
    /// Without an id it uses StringRegistry.DefaultKey, the same value that ResetTextId restores.
    /// </summary>
    public RectItem(float x, float y, float w, float h) : this(x, y, w, h, StringRegistry.DefaultKey) {
    }

    public RectItem(float x, float y, float w, float h, uint textId) : base(x, y, w, h) {
        TextIdValue = textId;
    }

    public override void DrawWidget(Dialog dialog, SpriteBatch batch, float x, float y, float charge) {
        // Disabled widgets draw at half brightness.
        float shade = 1.0f;
        if (!IsEnabled) {
            shade = 0.5f;
        }
        // Alpha runs from 0.25 at charge 0 to 0.5 at charge 100, bytes 63 to 127, and is then
        // faded by dialog.Progress as a percent: charge 0 at Progress 50 gives 31.
        RgbaColor color = new RgbaColor(shade, shade, shade, 0.25f + 0.25f * charge / 100.0f);
        batch.DrawRectColored(0, x, y, Width, Height, color.ScaleAlphaPercent(dialog.Progress));
    }

    public override void DrawOverlay(Dialog dialog, Renderer2 renderer, float x, float y, float charge) {
    }
    
    public void ResetTextId() {
        TextIdValue = StringRegistry.DefaultKey;
    }
    public void SetTextId(uint textId) {
        TextIdValue = textId;
    }
    
    public uint TextId {
        get {
            return TextIdValue;
        }
        set {
            TextIdValue = value;
        }
    }
}

/// <summary>
/// A menu element tied to a MenuScreen, with its own bounds, enable state, a 0–100 charge, optional
/// update and draw effect delegates taken from its style, and activation events.
/// </summary>
abstract class Entity {
    MenuScreen OwnerScreen;
    float X;
    float Y;
    float W;
    float H;
    bool Visible;
    bool Enabled;
    float ChargeValue;
    Entity.MovedHandler UpdateEffect;
    Entity.ActionHandler DrawEffect;

    public abstract void Apply(MenuScreen screen, float x, float y, bool focused);
    public abstract void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float highlight);
    public abstract bool IsBlocking { get; }
    public abstract bool Intersects(MenuScreen screen, float left, float top, float pointX, float pointY);
        
    /// <summary>
    /// Starts with no owner, so IsFocused and IsActive report false until SetOwner is called.
    /// </summary>
    public Entity(ControlData.ElementStyle style) {
        OwnerScreen = null;
        X = style.X;
        Y = style.Y;
        W = style.Width;
        H = style.Height;
        Visible = true;
        Enabled = true;
        ChargeValue = 0;
        UpdateEffect = style.UpdateEffect;
        DrawEffect = style.DrawEffect;
    }

    internal void SetOwner(MenuScreen screen) {
        OwnerScreen = screen;
    }
    
    public MenuScreen Owner {
        get {
            return OwnerScreen;
        }
    }

    public void SetBounds(float x, float y, float w, float h) {
        SetPosition(x, y);
        SetSize(w, h);
    }

    public void SetPosition(float x, float y) {
        X = x;
        Y = y;
    }
        
    public void SetSize(float w, float h) {
        W = w;
        H = h;
    }
        
    public float PosX {
        get {
            return X;
        }
        set {
            X = value;
        }
    }
        
    public float PosY {
        get {
            return Y;
        }
        set {
            Y = value;
        }
    }

    public float SizeX {
        get {
            return W;
        }
        set {
            W = value;
        }
    }

    public float SizeY {
        get {
            return H;
        }
        set {
            H = value;
        }
    }

    public bool IsVisible {
        get {
            return Visible;
        }
        set {
            Visible = value;
        }
    }

    public bool IsEnabled {
        get {
            if (!Visible) {
                return false;
            }
            return Enabled;
        }
        set {
            Enabled = value;
        }
    }

    public virtual void OnLinked(MenuScreen screen, Entity entity) {
    }
    
    public virtual bool IsStatic {
        get {
            return false;
        }
    }
    
    public bool IsFocused {
        get {
            if (OwnerScreen == null) {
                return false;
            }
            return OwnerScreen.IsFocused(this);
        }
    }
    
    public bool IsActive {
        get {
            if (OwnerScreen == null) {
                return false;
            }
            return OwnerScreen.IsEditItem(this);
        }
    }
    
    /// <summary>
    /// Passes the current charge along with the position, and does nothing when the style gave no
    /// delegate.
    /// </summary>
    internal void RunUpdateEffect(float x, float y) {
        if (UpdateEffect != null) {
            UpdateEffect(x, y, Charge, this);
        }
    }
    
    /// <summary>
    /// Alpha is multiplied by the owner's ProgressFraction, which requires the owner to be an
    /// Actor; when a draw effect is set, a null owner or any other MenuScreen type throws.
    /// </summary>
    internal void RunDrawEffect(Renderer2 renderer, float x, float y, float alpha) {
        if (DrawEffect != null) {
            DrawEffect(renderer, x, y, alpha * ((Actor)Owner).ProgressFraction, this);
        }
    }

    /// <summary>
    /// Keeps the colour channels and divides alpha by three, so an opaque colour ends at alpha 85.
    /// </summary>
    public RgbaColor Fade(RgbaColor color) {
        return new RgbaColor(color.RedF, color.GreenF, color.BlueF, color.AlphaF / 3.0f);
    }

    public float Charge {
        get {
            return ChargeValue;
        }
    }

    internal void ResetCharge() {
        ChargeValue = 0;
    }

    internal void AddCharge(float amount) {
        ChargeValue += amount;
        if (ChargeValue > 100) {
            ChargeValue = 100;
        }
        if (ChargeValue < 0) {
            ChargeValue = 0;
        }
    }
    
    /// <summary>
    /// Each raising method checks for subscribers, so an event with no handlers does nothing.
    /// </summary>
    internal virtual void OnActivated() {
        if (Activated != null) {
            Activated(this);
        }
    }

    internal virtual void OnLeftPressed() {
        if (LeftPressed != null) {
            LeftPressed(this);
        }
    }

    internal virtual void OnRightPressed() {
        if (RightPressed != null) {
            RightPressed(this);
        }
    }
    
    internal event Entity.EntityHandler Activated;
    
    internal event Entity.EntityHandler LeftPressed;
    
    internal event Entity.EntityHandler RightPressed;
    
    internal virtual void OnKeyPress(char c) {
    }
    
    internal virtual void OnBackspace() {
    }
    
    internal virtual void OnBlur() {
    }
    public delegate void MovedHandler(float x, float y, float charge, Entity entity);
    public delegate void ActionHandler(Renderer2 renderer, float x, float y, float alpha, Entity entity);
    public delegate void EntityHandler(Entity entity);
}
