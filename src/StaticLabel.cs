/*
 * A Button built from a scrollbar style, with an optional text id that defaults to the registry's
 * default key. IsBlocking is false, so MenuScreen focus skips it, and it highlights only under
 * hover.
 */
using System.Xml.Serialization;
using SimpleEngineDotNet;

internal class StaticLabel : Button
{
    public StaticLabel(ControlData data) : this(data.Title, StringRegistry.DefaultKey)
    {
    }
    public StaticLabel(ControlData data, uint textId) : this(data.Title, textId)
    {
    }
    public StaticLabel(ControlData.ScrollbarStyle style) : this(style, StringRegistry.DefaultKey)
    {
    }
    public StaticLabel(ControlData.ScrollbarStyle style, uint textId) : base(style, textId)
    {
    }
    public override bool IsBlocking
    {
        get
        {
            return false;
        }
    }
}
