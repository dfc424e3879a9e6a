using System.Linq;

/// <summary>
/// Registry of the elements on a level map. Every add, and every remove that finds its key, marks
/// the owning map dirty.
/// </summary>
class EntityCollection : ElementRegistry<ScreenElement>, IMapComponent
{
    public EntityCollection(LevelMap map) : base(map)
    {
    }

    public override void AddItem(string key, ScreenElement element)
    {
        // Validation runs before the insert, so a rejected element leaves both Items and IsDirty
        // unchanged. A repeated key still throws from the dictionary.
        ValidateNewItem(element);
        Items.Add(key, element);
        Owner.IsDirty = true;
    }

    public override void RemoveItem(string key)
    {
        // Removing an absent key does nothing and leaves the map clean.
        if (Items.Keys.Contains(key))
        {
            Items.Remove(key);
            Owner.IsDirty = true;
        }
    }

    public void RetargetPortals(string fromMapName, string toMapName, string unlockedByMapName)
    {
        MapWarpPortal portal;
        foreach (ScreenElement element in Items.Values)
        {
            if (element is MapWarpPortal)
            {
                portal = (MapWarpPortal)element;
                // Only the destination is upper-cased, so fromMapName must already be upper case
                // to match anything.
                if (portal.DestinationMapName.ToUpper() == fromMapName)
                {
                    portal.DestinationMapName = toMapName;
                    // The destination and the unlocking map are always replaced together.
                    portal.UnlockedByMapName = unlockedByMapName;
                }
            }
        }
    }

    public void AttachAllTo(IMapComponent component)
    {
        foreach (ScreenElement item in Items.Values)
        {
            component.Attach(item);
        }
    }

    public void NotifyMapStarted()
    {
        foreach (ScreenElement item in Items.Values)
        {
            item.OnMapStarted();
        }
    }

    public void Attach(ScreenElement item)
    {
    }

    /// <summary>
    /// A wire gains as children every signal-receiving sized element whose area, widened by 0.5,
    /// holds the wire's end. One wire can therefore link several elements.
    /// </summary>
    public void Attach(Wire item)
    {
        SizedElement sizedElement;
        foreach (ScreenElement mapItem in Items.Values)
        {
            sizedElement = mapItem as SizedElement;
            if (sizedElement != null && mapItem.ReceivesSignals && mapItem != item && sizedElement.ContainsPointWithMargin(item.end, 0.5f))
            {
                item.AddChild(mapItem);
            }
        }
    }

    /// <summary>
    /// A sized element is checked only against full rectangles, never by position alone. Other
    /// positioned elements are checked by point. Elements of neither kind are not checked.
    /// </summary>
    private void ValidateNewItem(ScreenElement item)
    {
        SizedElement sizedToBeAdded;

        sizedToBeAdded = item as SizedElement;
        if (sizedToBeAdded != null)
        {
            CheckSizedDuplicate(sizedToBeAdded);
        }
        else
        {
            PositionedElement positionedToBeAdded = item as PositionedElement;
            if (positionedToBeAdded != null)
            {
                CheckPositionDuplicate(positionedToBeAdded);
            }
        }
    }

    private void CheckSizedDuplicate(SizedElement sizedToBeAdded)
    {
        SizedElement sizedElement;
        foreach (ScreenElement mapItem in Items.Values)
        {
            sizedElement = mapItem as SizedElement;
            // A duplicate needs exact float equality of all four values. Overlapping rectangles,
            // or rectangles of another size at the same spot, are accepted.
            if (sizedElement != null && sizedToBeAdded.X == sizedElement.X && sizedToBeAdded.Y == sizedElement.Y && sizedToBeAdded.Width == sizedElement.Width && sizedToBeAdded.Height == sizedElement.Height)
            {
                throw new InvalidEntityException(StringTable.Get(19240));
            }
        }
    }

    private void CheckPositionDuplicate(PositionedElement positionedToBeAdded)
    {
        PositionedElement positioned;

        foreach (ScreenElement mapItem in Items.Values)
        {
            positioned = mapItem as PositionedElement;
            // Compared against every positioned item already present, not only other point
            // elements.
            if (positioned != null && positionedToBeAdded.X == positioned.X && positionedToBeAdded.Y == positioned.Y)
            {
                throw new InvalidEntityException(StringTable.Get(19303));
            }
        }
    }
}
