/*
 * Editing state for a level map in which every change can be undone. Each change goes through
 * Record as an IActionHandler: it may be run, it is pushed on the undo list, the redo list is
 * emptied and the map is marked dirty. Undo and Redo move the last action between the two lists,
 * calling Undo or Do on it. Selection, deletion and moves are passed to each of the map's
 * components; each component adds its actions to a CompositeHandler, which is recorded as one
 * step. Pointer areas arrive in screen space and the renderer turns them into map space.
 */
using System.Collections.Generic;

/// <summary>
/// The map the editor works on: a LevelMap with a selection and undo / redo of every change.
/// </summary>
internal class EditableLevelMap : LevelMap
{
    private const float PickRadius = 5f;

    private List<IActionHandler> undoActions = new List<IActionHandler>();
    private List<IActionHandler> redoActions = new List<IActionHandler>();

    public EditableLevelMap()
    {
    }

    public EditableLevelMap(MapStorageLocations location, string mapPathnameStem, bool loadXPSM)
        : base(location, mapPathnameStem, loadXPSM)
    {
    }

    /// <summary>
    /// Runs a change and keeps it, with the action that takes it back, for undo.
    /// </summary>
    public void Execute(MapActionDelegate action, MapActionDelegate undo)
    {
        // GuardedActionPair wraps the two delegates so the pair can be recorded like any other
        // action.
        Record(new GuardedActionPair(action, undo), true);
    }

    private void Record(IActionHandler action, bool run)
    {
        // run is false when the change has already happened, as with property edits reported
        // through OnEntityModified.
        if (run)
        {
            action.Do(this);
        }
        undoActions.Add(action);
        // A new change throws away any undone steps, so Redo only replays steps undone since the
        // last change.
        redoActions.Clear();
        IsDirty = true;
    }

    /// <summary>
    /// Undo.
    /// </summary>
    public void Undo()
    {
        if (undoActions.Count > 0)
        {
            // Takes the newest action, reverses it and makes it available to Redo; an empty list
            // does nothing.
            IActionHandler action = undoActions[undoActions.Count - 1];
            undoActions.RemoveAt(undoActions.Count - 1);
            action.Undo(this);
            redoActions.Add(action);
        }
    }

    /// <summary>
    /// Redo.
    /// </summary>
    public void Redo()
    {
        if (redoActions.Count > 0)
        {
            IActionHandler action = redoActions[redoActions.Count - 1];
            redoActions.RemoveAt(redoActions.Count - 1);
            action.Do(this);
            undoActions.Add(action);
        }
    }

    /// <summary>
    /// Selects everything.
    /// </summary>
    public void SelectAll()
    {
        foreach (IMapComponent component in Components)
        {
            component.SelectAll();
        }
    }

    /// <summary>
    /// Deletes the selected elements.
    /// </summary>
    public void DeleteSelected()
    {
        CompositeHandler handler = new CompositeHandler();
        foreach (IMapComponent component in Components)
        {
            component.DeleteSelected(handler);
        }
        // An empty delete records nothing, so it adds no undo step.
        if (handler.ActionCount > 0)
        {
            Record(handler, true);
        }
    }

    /// <summary>
    /// The number of selected elements.
    /// </summary>
    public uint SelectedCount
    {
        get
        {
            uint count = 0;
            foreach (IMapComponent component in Components)
            {
                count += component.SelectedCount;
            }
            return count;
        }
    }

    /// <summary>
    /// What the property grid shows: the one selected element, else the map.
    /// </summary>
    public object PropertyTarget
    {
        get
        {
            object selection = this;
            // With exactly one element selected, the components are asked in turn until one
            // reports it; otherwise the map itself is the target.
            if (SelectedCount == 1)
            {
                foreach (IMapComponent component in Components)
                {
                    if (component.TryGetSelection(ref selection))
                    {
                        break;
                    }
                }
            }
            return selection;
        }
    }

    public void ClearSelection()
    {
        foreach (IMapComponent component in Components)
        {
            component.ClearSelection();
        }
    }

    /// <summary>
    /// Records a change made to an element in place (by the property grid), so it can be undone.
    /// </summary>
    public override void OnEntityModified(ScreenElement element, ScreenElement previous)
    {
        // The element has already changed. The first component that holds it records swapping in
        // the previous copy, and the step is recorded without being run again.
        CompositeHandler handler = new CompositeHandler();
        foreach (IMapComponent component in Components)
        {
            if (component.ReplaceElement(element, previous, handler))
            {
                break;
            }
        }
        Record(handler, false);
    }

    /// <summary>
    /// A drag that starts on a selected element moves the selection.
    /// </summary>
    private bool IsMove(Renderer renderer, BoundingBox area, SelectMode mode)
    {
        // Only a drag in Replace mode can move elements; clicks and every other mode select
        // instead.
        if (mode != SelectMode.Replace || IsClick(area))
        {
            return false;
        }
        BoundingBox bounds = renderer.Transform(area, false);
        foreach (IMapComponent component in Components)
        {
            // The drag's start point, in map space, must lie within PickRadius of a selected
            // element.
            if (component.IsSelectedAt(new Vec2(bounds.X1, bounds.Y1), PickRadius))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsClick(BoundingBox area)
    {
        // Both sides must be under PickRadius: a 3 by 4 area is a click, a 10 by 2 area is not.
        return area.Width < PickRadius && area.Height < PickRadius;
    }

    public void DrawSelectionPreview(Renderer renderer, Renderer2 overlay, BoundingBox area)
    {
        RgbaColor color = new RgbaColor(0, 255, 255, 128);
        // A move is previewed as a line from the drag start to the current point; a selection is
        // previewed as a faint filled rectangle with its outline.
        if (IsMove(renderer, area, SelectMode.Replace))
        {
            overlay.DrawLine(area.X1, area.Y1, area.X2, area.Y2, 1f, TextStyle.Additive, color);
            return;
        }
        overlay.DrawQuad(area.MinX, area.MinY, area.Width, area.Height, TextStyle.Additive, new RgbaColor(0, 255, 255, 32));
        overlay.DrawLine(area.X1, area.Y1, area.X2, area.Y1, 1f, TextStyle.Additive, color);
        overlay.DrawLine(area.X2, area.Y1, area.X2, area.Y2, 1f, TextStyle.Additive, color);
        overlay.DrawLine(area.X2, area.Y2, area.X1, area.Y2, 1f, TextStyle.Additive, color);
        overlay.DrawLine(area.X1, area.Y2, area.X1, area.Y1, 1f, TextStyle.Additive, color);
    }

    /// <summary>
    /// Moves the selection, or selects at a point or in a rectangle.
    /// </summary>
    public void ApplySelection(Renderer renderer, BoundingBox area, SelectMode mode)
    {
        if (IsMove(renderer, area, mode))
        {
            // The snapped transform gives the offset between the drag's start and end: a drag from
            // (10,10) to (30,15) moves the selection by (20,5).
            BoundingBox snapped = renderer.Transform(area, true);
            Vec2 offset = new Vec2(snapped.X2 - snapped.X1, snapped.Y2 - snapped.Y1);
            CompositeHandler removals = new CompositeHandler();
            CompositeHandler additions = new CompositeHandler();
            foreach (IMapComponent component in Components)
            {
                component.MoveSelected(offset, removals, additions);
            }
            CompositeHandler move = new CompositeHandler();
            // Removals are placed before additions, and both go into one composite, so the whole
            // move is a single undo step.
            move.AddAction(removals);
            move.AddAction(additions);
            Record(move, true);
            return;
        }
        BoundingBox bounds = renderer.Transform(area, false);
        foreach (IMapComponent component in Components)
        {
            if (IsClick(area))
            {
                // A click selects at the release point; a drag selects inside the rectangle given
                // by its minimum corner and size.
                component.SelectAtPoint(new Vec2(bounds.X2, bounds.Y2), PickRadius, mode);
            }
            else
            {
                component.UpdateSelectionInRect(new Vec2(bounds.MinX, bounds.MinY), new Vec2(bounds.Width, bounds.Height), mode);
            }
        }
    }
}
