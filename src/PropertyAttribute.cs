/*
 * Marks a property with a sort order and, optionally, a maximum length and a character set. It can
 * be applied once per property and is declared inheritable.
 */
using System;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal sealed class PropertyAttribute : Attribute
{
    uint order;
    uint maxLength;
    string characterSet = "";

    public PropertyAttribute(uint order)
    {
        this.order = order;
    }

    public uint Order
    {
        get { return order; }
        set { order = value; }
    }

    public string CharacterSet
    {
        get { return characterSet; }
        set { characterSet = value; }
    }

    public uint MaxLength
    {
        get { return maxLength; }
        set { maxLength = value; }
    }
}
