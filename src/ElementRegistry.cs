using System.Collections.Generic;
using System.Linq;
using System.Xml;
using OpenTK.Graphics.OpenGL;
using SimpleEngineDotNet;

/// <summary>
/// Keyed store of screen elements for a LevelMap. Subclasses decide how items enter and leave.
/// Edits are queued on a CompositeHandler as pairs of a step and its inverse, not applied here.
/// </summary>
internal abstract class ElementRegistry<T> where T : ScreenElement
{
    LevelMap owner;
    Dictionary<string, T> items = new Dictionary<string, T>();

    public ElementRegistry(LevelMap owner)
    {
        this.owner = owner;
    }

    protected LevelMap Owner
    {
        get
        {
            return this.owner;
        }
    }

    protected Dictionary<string, T> Items
    {
        get
        {
            return this.items;
        }
    }

    public abstract void AddItem(string key, T item);

    public abstract void RemoveItem(string key);

    protected virtual void OnItemAdded(ScreenElement element)
    {
    }

    protected virtual void OnItemRemoving(ScreenElement element)
    {
    }

    /// <summary>
    /// Replace sets every item's selection from the rectangle test and so clears the rest. The
    /// other modes only change items that overlap.
    /// </summary>
    public void UpdateSelectionInRect(Vec2 from, Vec2 to, SelectMode mode)
    {
        foreach (T item in this.items.Values)
        {
            switch (mode)
            {
                case SelectMode.Replace:
                    item.Selected = item.Overlaps(from, to);
                    break;
                case SelectMode.Toggle:
                    if (item.Overlaps(from, to))
                    {
                        item.Toggle();
                    }
                    break;
                case SelectMode.Add:
                    if (item.Overlaps(from, to))
                    {
                        item.Selected = true;
                    }
                    break;
                case SelectMode.Remove:
                    if (item.Overlaps(from, to))
                    {
                        item.Selected = false;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Every item under the point is affected, not only one. Replace also deselects misses. Returns
    /// true if anything was hit.
    /// </summary>
    public bool SelectAtPoint(Vec2 point, float tolerance, SelectMode mode)
    {
        bool result = false;
        foreach (T item in this.items.Values)
        {
            if (item.ContainsPoint(point, tolerance))
            {
                switch (mode)
                {
                    case SelectMode.Replace:
                        item.Selected = true;
                        break;
                    case SelectMode.Toggle:
                        item.Toggle();
                        break;
                    case SelectMode.Add:
                        item.Selected = true;
                        break;
                    case SelectMode.Remove:
                        item.Selected = false;
                        break;
                }
                result = true;
            }
            else if (mode == SelectMode.Replace)
            {
                item.Selected = false;
            }
        }
        return result;
    }

    public void SelectAll()
    {
        foreach (T item in this.items.Values)
        {
            item.Selected = true;
        }
    }

    /// <summary>
    /// Scans all items on each read.
    /// </summary>
    public uint SelectedCount
    {
        get
        {
            uint count = 0u;
            foreach (T item in this.items.Values)
            {
                if (item.Selected)
                {
                    count += 1u;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Yields the first selected item in dictionary order, which is unspecified. Leaves selected
    /// untouched when nothing is selected.
    /// </summary>
    public bool TryGetSelection(ref object selected)
    {
        foreach (T item in this.items.Values)
        {
            if (item.Selected)
            {
                selected = item;
                return true;
            }
        }
        return false;
    }

    public void ClearSelection()
    {
        foreach (T item in this.items.Values)
        {
            item.Deselect();
        }
    }

    public bool IsSelectedAt(Vec2 point, float tolerance)
    {
        foreach (T item in this.items.Values)
        {
            if (item.Selected && item.ContainsPoint(point, tolerance))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removals and re-adds reuse the same key and go to separate handlers, so every original can
    /// be taken out before any moved copy is put back.
    /// </summary>
    public void MoveSelected(Vec2 offset, CompositeHandler removals, CompositeHandler additions)
    {
        foreach (string key in this.items.Keys)
        {
            // A fresh cell and change per item, so each delegate keeps its own key and item.
            ItemCell cell = new ItemCell();
            cell.Item = this.items[key];
            if (cell.Item.Selected)
            {
                ItemChange change = new ItemChange();
                change.cell = cell;
                change.owner = this;
                change.key = key;
                change.moved = (T)cell.Item.OffsetBy(offset);
                // The moved copy stays selected, so the selection follows the move.
                change.moved.Selected = true;
                removals.AddAction(new GuardedActionPair(new LevelMap.MapActionDelegate(change.RemoveOriginal), new LevelMap.MapActionDelegate(change.RemoveMoved)));
                additions.AddAction(new GuardedActionPair(new LevelMap.MapActionDelegate(change.AddMoved), new LevelMap.MapActionDelegate(change.AddOriginal)));
            }
        }
    }

    /// <summary>
    /// Undo re-adds the same instance under the same key.
    /// </summary>
    public void DeleteSelected(CompositeHandler actions)
    {
        foreach (string key in this.items.Keys)
        {
            ElementCell cell = new ElementCell();
            cell.element = this.items[key];
            if (cell.element.Selected)
            {
                ElementChange change = new ElementChange();
                change.cell = cell;
                change.owner = this;
                change.key = key;
                actions.AddAction(new GuardedActionPair(new LevelMap.MapActionDelegate(change.Remove), new LevelMap.MapActionDelegate(change.Add)));
            }
        }
    }

    /// <summary>
    /// Matches by reference and handles only the first match. Returns false with nothing queued
    /// when original is absent.
    /// </summary>
    public bool ReplaceElement(ScreenElement original, ScreenElement replacement, CompositeHandler actions)
    {
        SwapContext context = new SwapContext();
        context.second = replacement;
        context.owner = this;
        context.first = original.Origin();
        foreach (string key in this.items.Keys)
        {
            SwapStep step = new SwapStep();
            step.context = context;
            step.key = key;
            if (this.items[step.key] == original)
            {
                this.OnItemRemoving(context.second);
                this.OnItemAdded(original);
                actions.AddAction(new GuardedActionPair(new LevelMap.MapActionDelegate(step.RemoveFirst), new LevelMap.MapActionDelegate(step.RemoveSecond)));
                actions.AddAction(new GuardedActionPair(new LevelMap.MapActionDelegate(step.SelectFirst), new LevelMap.MapActionDelegate(step.SelectSecond)));
                return true;
            }
        }
        return false;
    }

    public virtual void DrawAll(Renderer renderer, IRenderTarget target, bool editing)
    {
        HitTestTarget camera = SessionRunner.Instance.Output.Camera;
        foreach (T item in this.items.Values)
        {
            // With camera depth every item is drawn. Otherwise items outside the camera at the
            // renderer's offset are skipped.
            if (renderer.HasCameraDepth || item.IsInView(camera, renderer.OffsetX, renderer.OffsetY))
            {
                item.Draw(renderer, target, editing);
            }
        }
    }

    public virtual void DrawLabels(Renderer renderer, Renderer2 target, bool editing)
    {
        foreach (T item in this.items.Values)
        {
            item.DrawText(renderer, target, editing);
        }
    }

    public void DrawOutlines(Renderer renderer, Renderer2 target)
    {
        foreach (T item in this.items.Values)
        {
            item.DrawOverlay(renderer, target);
        }
    }

    public void Update(float delta)
    {
        foreach (T item in this.items.Values)
        {
            item.Tick(delta);
        }
    }

    public void CollideAll(ShotController craft, ClickInfo sound)
    {
        foreach (T item in this.items.Values)
        {
            if (item.Collides)
            {
                item.Collide(craft, sound);
            }
        }
    }

    /// <summary>
    /// Each element is named by the item's Label, and the key becomes its text.
    /// </summary>
    public void SaveItems(ElementWriter writer, XmlWriter xml)
    {
        foreach (string key in this.items.Keys)
        {
            T item = this.items[key];
            xml.WriteStartElement(item.Label);
            // The item writes before the key text. XmlWriter does not accept attributes after
            // content.
            item.Write(writer);
            xml.WriteString(key);
            xml.WriteEndElement();
        }
    }

    /// <summary>
    /// Sums key characters only, so it ignores order and item content. "ab" and "ba" both give 195.
    /// Empty gives 0. uint addition wraps on overflow.
    /// </summary>
    public uint ComputeChecksum()
    {
        uint checksum = 0u;
        foreach (string key in this.items.Keys)
        {
            foreach (char c in key)
            {
                checksum += (uint)c;
            }
        }
        return checksum;
    }

    sealed class ItemCell
    {
        public T Item;
    }

    sealed class ItemChange
    {
        public ItemCell cell;
        public string key;
        public T moved;
        public ElementRegistry<T> owner;

        public void RemoveOriginal()
        {
            this.owner.RemoveItem(this.key);
        }

        public void RemoveMoved()
        {
            this.owner.RemoveItem(this.key);
        }

        public void AddMoved()
        {
            this.owner.AddItem(this.key, this.moved);
        }

        public void AddOriginal()
        {
            this.owner.AddItem(this.key, this.cell.Item);
        }
    }

    sealed class ElementCell
    {
        public T element;
    }

    sealed class ElementChange
    {
        public ElementCell cell;
        public string key;
        public ElementRegistry<T> owner;

        public void Remove()
        {
            this.owner.RemoveItem(this.key);
        }

        public void Add()
        {
            this.owner.AddItem(this.key, this.cell.element);
        }
    }

    sealed class SwapContext
    {
        public ScreenElement first;
        public ElementRegistry<T> owner;
        public ScreenElement second;
    }

    sealed class SwapStep
    {
        public SwapContext context;
        public string key;

        public void RemoveFirst()
        {
            this.context.owner.RemoveItem(this.key);
        }

        public void RemoveSecond()
        {
            this.context.owner.RemoveItem(this.key);
        }

        public void SelectFirst()
        {
            this.context.owner.AddItem(this.key, (T)this.context.first);
            this.context.first.Selected = true;
        }

        public void SelectSecond()
        {
            this.context.owner.AddItem(this.key, (T)this.context.second);
            this.context.second.Selected = true;
        }
    }
}
