partial class LayoutConstants
{
    /// <summary>
    /// Icon control whose background is a HUD bevel: flat for the Absolute style, side bevel
    /// otherwise. It is drawn at 95% of the dialog's progress fraction so it fades in with the
    /// dialog.
    /// </summary>
    public class ToggleIconButton : IconControl
   {
       public ToggleIconButton(IconControl.IconStyle side, float size) : base(side, size) { }
       protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
       {
           if (Side == IconControl.IconStyle.Absolute)
               GameSession.Instance.Hud.DrawFlatBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.95f);
           else
               GameSession.Instance.Hud.DrawSideBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.95f);
       }
   }

    /// <summary>
    /// Square icon button of ButtonDiameter with a centred icon. Its checker bevel, alternate for
    /// non-Absolute styles, is drawn at half the dialog progress, fainter than the toggle.
    /// </summary>
    public class IconButton : IconControl
   {
       public IconButton(IconControl.IconStyle side) : base(side, LayoutConstants.ButtonDiameter, LayoutConstants.ButtonDiameter, IconControl.IconAlign.Center) { }
       protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
       {
           if (Side == IconControl.IconStyle.Absolute)
               GameSession.Instance.Hud.DrawCheckerBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.5f);
           else
               GameSession.Instance.Hud.DrawAltCheckerBevel(batch, x, y, width, height, dialog.ProgressFraction * 0.5f);
       }
   }

    /// <summary>
    /// Top-aligned panel of HeaderHeight with an empty background, so it only takes up space.
    /// </summary>
    public class SpacerControl : AnchoredPanel
   {
       public SpacerControl(AnchoredPanel.HorizontalAlign2 align) : base(AnchoredPanel.VerticalAlign2.Top, AnchoredPanel.UnsetValue, LayoutConstants.HeaderHeight, align) { }
       protected override void DrawBackground(Dialog dialog, SpriteBatch batch, float x, float y, float width, float height)
       {
       }
   }
}
