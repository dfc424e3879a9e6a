using System;
using System.Collections.Generic;
using System.Linq;

internal class ConnectorRegistry : ElementRegistry<Wire>, IMapComponent
{
    private List<ConnectionPoint> connectionPoints = new List<ConnectionPoint>();

    public ConnectorRegistry(LevelMap owner)
        : base(owner)
    {
    }

    public override void AddItem(string key, Wire wire)
    {
        // The same endpoints in either direction count as a duplicate wire and are rejected.
        foreach (Wire existing in Items.Values)
        {
            if ((existing.start == wire.start && existing.end == wire.end) || (existing.end == wire.start && existing.start == wire.end))
            {
                throw new InvalidEntityException(StringTable.Get(18915));
            }
        }
        // Connection points are added before the wire is stored. Nothing in between can throw.
        OnItemAdded(wire);
        Items.Add(key, wire);
        Owner.IsDirty = true;
    }

    public override void RemoveItem(string key)
    {
        // A missing key is ignored.
        if (Items.Keys.Contains(key))
        {
            Wire wire = Items[key];
            // The wire leaves Items before its points are released, so it is not counted as still
            // using its own endpoints.
            Items.Remove(key);
            OnItemRemoving(wire);
            Owner.IsDirty = true;
        }
    }

    protected override void OnItemAdded(ScreenElement element)
    {
        Wire wire = (Wire)element;
        AddConnectionPoint(wire.start, wire.Kind, wire.HitRadius);
        AddConnectionPoint(wire.end, wire.Kind, wire.HitRadius);
    }

    protected override void OnItemRemoving(ScreenElement element)
    {
        Wire wire = (Wire)element;
        Vec2 start = wire.start;
        Vec2 end = wire.end;
        RemoveConnectionPoint(start, wire.Kind);
        RemoveConnectionPoint(end, wire.Kind);
    }

    public override void DrawAll(Renderer renderer, IRenderTarget target, bool editing)
    {
        base.DrawAll(renderer, target, editing);
        HitTestTarget camera = SessionRunner.Instance.Output.Camera;
        foreach (ConnectionPoint point in connectionPoints)
        {
            // With camera depth, every point is drawn. Otherwise, points are culled against the
            // camera after subtracting the renderer offset.
            if (renderer.HasCameraDepth || camera.IntersectsCircle(point.Position.X - renderer.OffsetX, point.Position.Y - renderer.OffsetY, point.Radius))
            {
                renderer.DrawQuad(target, point.Kind, point.Position.X, point.Position.Y, point.Radius);
            }
        }
    }

    public void DeflectDust(ActorLayer layer, ClickInfo sound)
    {
        foreach (Wire wire in Items.Values)
        {
            if (wire.DeflectsDust)
            {
                layer.DeflectDust(wire.start, wire.end, wire, sound);
            }
        }
    }

    public void AttachSendersTo(IMapComponent component)
    {
        foreach (Wire wire in Items.Values)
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
            foreach (Wire wire in Items.Values)
            {
                // A wire is never attached to itself.
                if (wire.ReceivesSignals && !ReferenceEquals(wire, element))
                {
                    // An endpoint within 0.5 of the element's bounds counts as touching.
                    if (sized.ContainsPointWithMargin(wire.start, 0.5f) || sized.ContainsPointWithMargin(wire.end, 0.5f))
                    {
                        element.AddChild(wire);
                    }
                }
            }
        }
    }

    public void Attach(Wire wire)
    {
        foreach (Wire other in Items.Values)
        {
            if (other.ReceivesSignals && !ReferenceEquals(other, wire))
            {
                // A receiver attaches when it lies near the sender's end. Senders other than
                // TimedSwitch also attach receivers near their start.
                if (Wire.AreNear(other.start, wire.end, 0.5f) || Wire.AreNear(other.end, wire.end, 0.5f)
                    || (!(wire is TimedSwitch) && (Wire.AreNear(other.start, wire.start, 0.5f) || Wire.AreNear(other.end, wire.start, 0.5f))))
                {
                    wire.AddChild(other);
                }
            }
        }
    }

    private void AddConnectionPoint(Vec2 position, uint kind, float radius)
    {
        // There is one point per position and kind. The first wire's radius is kept.
        foreach (ConnectionPoint point in connectionPoints)
        {
            if (point.Position == position && point.Kind == kind)
            {
                return;
            }
        }
        connectionPoints.Add(new ConnectionPoint(position, kind, radius));
    }

    private void RemoveConnectionPoint(Vec2 position, uint kind)
    {
        // A point stays while any remaining wire of the same kind still ends at that position.
        foreach (Wire wire in Items.Values)
        {
            if (wire.start == position || wire.end == position)
            {
                if (wire.Kind == kind)
                {
                    return;
                }
            }
        }
        foreach (ConnectionPoint point in connectionPoints)
        {
            if (point.Position == position && point.Kind == kind)
            {
                connectionPoints.Remove(point);
                return;
            }
        }
    }

    private class ConnectionPoint
    {
        public Vec2 Position;
        public uint Kind;
        public float Radius;

        public ConnectionPoint(Vec2 position, uint kind, float radius)
        {
            Position = position;
            Kind = kind;
            Radius = radius;
        }
    }
}
