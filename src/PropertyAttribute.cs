using System;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal sealed class PropertyAttribute : Attribute
{
    uint order;
    uint group;
    string label = "";

    public PropertyAttribute(uint order)
    {
        this.order = order;
    }

    public uint Order
    {
        get { return order; }
        set { order = value; }
    }

    public string Label
    {
        get { return label; }
        set { label = value; }
    }

    public uint Group
    {
        get { return group; }
        set { group = value; }
    }
}
