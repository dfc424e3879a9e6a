using System.Linq;

class EntityCollection : ElementRegistry<ScreenElement>, IMapComponent
{
    public EntityCollection(LevelMap gameWorld) : base(gameWorld)
    {
    }

    public override void AddItem(string key, ScreenElement renderingObject)
    {
        ValidateNewItem(renderingObject);
        Items.Add(key, renderingObject);
        Owner.IsDirty = true;
    }

    public override void RemoveItem(string key)
    {
        if (Items.Keys.Contains(key))
        {
            Items.Remove(key);
            Owner.IsDirty = true;
        }
    }

    public void RetargetPortals(string fromMapName, string toMapName, string unlockedByMapName)
    {
        MapWarpPortal t;
        foreach (ScreenElement renderingObject in Items.Values)
        {
            if (renderingObject is MapWarpPortal)
            {
                t = (MapWarpPortal)renderingObject;
                if (t.DestinationMapName.ToUpper() == fromMapName)
                {
                    t.DestinationMapName = toMapName;
                    t.UnlockedByMapName = unlockedByMapName;
                }
            }
        }
    }

    public void AttachAllTo(IMapComponent intoThis)
    {
        foreach (ScreenElement item in Items.Values)
        {
            intoThis.Attach(item);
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
            if (sizedElement != null && sizedToBeAdded.X == sizedElement.X && sizedToBeAdded.Y == sizedElement.Y && sizedToBeAdded.Width == sizedElement.Width && sizedToBeAdded.Height == sizedElement.Height)
            {
                throw new InvalidEntityException(StringTable.Get(19240));
            }
        }
    }

    private void CheckPositionDuplicate(PositionedElement pmiToBeAdded)
    {
        PositionedElement pmiPositioned;

        foreach (ScreenElement mapItem in Items.Values)
        {
            pmiPositioned = mapItem as PositionedElement;
            if (pmiPositioned != null && pmiToBeAdded.X == pmiPositioned.X && pmiToBeAdded.Y == pmiPositioned.Y)
            {
                throw new InvalidEntityException(StringTable.Get(19303));
            }
        }
    }
}
