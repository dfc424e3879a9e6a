/*
 * Keeps the map's wires by key. It rejects a wire whose endpoints match an existing wire's in
 * either direction, and marks the map dirty on each add or remove. It also builds the signal
 * links: AttachSendersTo hands each sending wire to another component's Attach. The Attach
 * overloads add a receiving wire as a child of an element or wire it touches within 0.5, and
 * NotifyChildren later reaches those children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleEngineDotNet;

internal class WireRegistry : ElementRegistry<Wire>, IMapComponent
{
    public WireRegistry(LevelMap map) : base(map)
    {
    }

    public override void AddItem(string key, Wire item)
    {
        foreach (Wire existing in this.Items.Values)
        {
            // A wire from A to B and one from B to A count as the same wire.
            if ((existing.start == item.start && existing.end == item.end) || (existing.end == item.start && existing.start == item.end))
            {
                // Throws before anything is added, so the registry and the dirty flag stay
                // unchanged.
                throw new InvalidEntityException(StringTable.Get(18915));
            }
        }
        this.Items.Add(key, item);
        this.Owner.IsDirty = true;
    }

    public override void RemoveItem(string key)
    {
        // An unknown key is ignored and does not mark the map dirty.
        if (this.Items.Keys.Contains(key))
        {
            this.Items.Remove(key);
            this.Owner.IsDirty = true;
        }
    }

    public void AttachSendersTo(IMapComponent component)
    {
        foreach (Wire wire in this.Items.Values)
        {
            if (wire.SendsSignals)
            {
                component.Attach(wire);
            }
        }
    }

    public void Attach(ScreenElement element)
    {
        SizedElement sized = element as SizedElement;
        if (sized != null)
        {
            foreach (Wire wire in this.Items.Values)
            {
                // A receiver is linked when its start point lies inside the element, with a 0.5
                // margin. The element itself is skipped.
                if (wire.ReceivesSignals && wire != element && sized.ContainsPointWithMargin(wire.start, 0.5f))
                {
                    element.AddChild(wire);
                }
            }
        }
    }

    public void Attach(Wire wire)
    {
        foreach (Wire other in this.Items.Values)
        {
            if (other.ReceivesSignals && other != wire)
            {
                // Links a receiver whose start meets this wire's end. For any wire except a
                // TimedSwitch, a receiver whose start meets this wire's start is linked too, so a
                // TimedSwitch passes signals only onward from its end.
                if (Wire.AreNear(other.start, wire.end, 0.5f))
                {
                    wire.AddChild(other);
                }
                else if (!(wire is TimedSwitch) && Wire.AreNear(other.start, wire.start, 0.5f))
                {
                    wire.AddChild(other);
                }
            }
        }
    }
}
