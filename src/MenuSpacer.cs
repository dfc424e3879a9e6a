using System.Xml.Serialization;
using SimpleEngineDotNet;

internal class MenuSpacer : Entity
{
    public MenuSpacer(ControlData data) : this(data.MenuSpacer)
    {
    }
    public MenuSpacer(ControlData.MenuSpacerStyle style) : base(style)
    {
    }
    public MenuSpacer(ControlData data, float lines) : this(data.MenuSpacer, lines)
    {
    }
    public MenuSpacer(ControlData.MenuSpacerStyle style, float lines) : base(style)
    {
        this.SizeY = style.Height * lines;
    }
    public override void Apply(MenuScreen screen, float x, float y, bool focused)
    {
    }
    public override void DrawEntity(MenuScreen screen, IScreenRenderer renderer, float x, float y, float charge)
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
