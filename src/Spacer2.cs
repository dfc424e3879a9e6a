/*
 * An empty gap entity for stacked menu layouts. It draws nothing, ignores Apply, never hits a
 * pointer, and reports IsBlocking false, so focus navigation passes over it.
 */
using System.Xml.Serialization;
using SimpleEngineDotNet;

internal class Spacer2 : Entity
{
    public Spacer2(ControlData data) : this(data.Spacer2)
    {
    }
    public Spacer2(ControlData.LabelStyle style) : base(style)
    {
    }
    public Spacer2(ControlData data, float lines) : this(data.Spacer2, lines)
    {
    }
    public Spacer2(ControlData.LabelStyle style, float lines) : base(style)
    {
        // Height is the style's height times lines, e.g. 20 × 1.5 = 30, which AddItem's stacking
        // then adds below.
        this.SizeY = style.Height * lines;
    }
    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
    }
    public override void DrawEntity(MenuScreen screen, Renderer2 renderer, float x, float y, float charge)
    {
    }
    public override bool IsBlocking
    {
        get
        {
            return false;
        }
    }
    public override bool Intersects(MenuScreen screen, float x, float y, float pointerX, float pointerY)
    {
        return false;
    }
}
