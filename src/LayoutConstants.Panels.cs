partial class LayoutConstants
{
    public class ToolbarPanel : SidePanel
   {
       public ToolbarPanel(SidePanel.DockSide side, float size) : base(side, size) { }
       protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
       {
           if (Side == SidePanel.DockSide.Absolute)
               GameSession.Instance.Hud.DrawFlatBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.95f);
           else
               GameSession.Instance.Hud.DrawSideBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.95f);
       }
   }

    public class IconButton : SidePanel
   {
       public IconButton(SidePanel.DockSide side) : base(side, LayoutConstants.ButtonDiameter, LayoutConstants.ButtonDiameter, SidePanel.DockAlign.Center) { }
       protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
       {
           if (Side == SidePanel.DockSide.Absolute)
               GameSession.Instance.Hud.DrawCheckerBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.5f);
           else
               GameSession.Instance.Hud.DrawAltCheckerBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.5f);
       }
   }

    public class HeaderGroup : AnchoredPanel
   {
       public HeaderGroup(AnchoredPanel.HorizontalAnchor align) : base(AnchoredPanel.VerticalAnchor.Top, AnchoredPanel.UnsetValue, LayoutConstants.HeaderHeight, align) { }
       protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
       {
       }
   }
}
