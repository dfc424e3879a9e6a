/*
 * Draws small line-and-dot icons for editor dialogs and turns the placement icons into map edits.
 * Icon alphas mostly come from GetIconAlpha, which scales with the dialog's ProgressFraction and
 * rises with a charge value on a 0–100 scale; most icons finish with PaintFrame, an inset
 * rectangle with corner dots. Icons deriving from IconBase also implement IIconRenderer:
 * DrawPreview sketches the object over a transformed area and prints its size through ShowValues.
 * Place, apart from ModifierIcon's selection change, hands EditableLevelMap.Execute a pair of
 * actions that add and remove one new object under a fresh GUID key. Several overlay draws share
 * the static overlayBatch, which each caller opens with Begin and hands to the overlay with Accept
 * before the next caller uses it, and ForwardingIcon passes the three IIconRenderer calls on to
 * whichever IconBase its toggle group has selected.
 */
using System;
using System.Text;

/// <summary>
/// Class IconPainter
/// </summary>
internal class IconPainter
{
    /// <summary>
    /// The line width
    /// </summary>
    private const float lineWidth = 10f;

    /// <summary>
    /// The dot size
    /// </summary>
    private const float dotSize = 12.5f;

    /// <summary>
    /// The frame inset
    /// </summary>
    private const float frameInset = 0.1f;

    /// <summary>
    /// The sprite batch used for placement previews.
    /// </summary>
    private static SpriteBatch overlayBatch = new SpriteBatch(StringTable.Get(20657), 10u, false);

    /// <summary>
    /// Gets the icon alpha.
    /// </summary>
    private static float GetIconAlpha(Dialog dialog, float charge)
    {
        // Default fade curve for the plain toolbar icons: 65% brightness at charge 0, rising
        // linearly to 100% at charge 100, before the progress scaling. For example, charge 40
        // gives 0.65 + 0.4 × 0.35 = 0.79.
        return GetIconAlpha(dialog, charge, 0.65f, 0.35f);
    }

    /// <summary>
    /// Gets the icon alpha.
    /// </summary>
    private static float GetIconAlpha(Dialog dialog, float charge, float initial, float range)
    {
        // Charge is read as a percentage: at 0 the result is initial, at 100 it is initial +
        // range, and the sum is then multiplied by ProgressFraction. Nothing is clamped, so a
        // charge above 100 or a fraction above 1 gives a larger value. Example: initial 0.7, range
        // 0.3, charge 50 and fraction 0.5 give (0.7 + 0.15) × 0.5 = 0.425.
        return (initial + charge / 100f * range) * dialog.ProgressFraction;
    }

    /// <summary>
    /// Paints the frame.
    /// </summary>
    private static void PaintFrame(SpriteBatch sprites, float x, float y, float w, float h, float alpha, float charge, bool selected = false)
    {
        // Taken from the incoming alpha before the selection branch rescales it, so the white
        // selection fill uses 20% of the caller's alpha, while the lines use 75% when selected and
        // 12.5% otherwise. Example: alpha 0.8 gives a fill of 0.16, and lines of 0.6 when selected
        // or 0.1 when not.
        float highlight = alpha * 0.2f;

        if (selected)
        {
            alpha *= 0.75f;
        }
        else
        {
            alpha *= 0.125f;
        }

        HudOverlayRenderer hud = GameSession.Instance.Hud;
        // frameInset 0.1 pulls each edge in by a tenth of the size, so the frame covers the middle
        // 80% of the box. Example: x 0 and w 24 give x1 2.4 and x2 21.6; the same rule applies
        // vertically.
        float x1 = x + w * frameInset;
        float x2 = x + w * (1 - frameInset);
        float y1 = y + h * frameInset;
        float y2 = y + h * (1 - frameInset);
        // The four edges form one closed loop, x1,y1 → x2,y1 → x2,y2 → x1,y2 → back to the start.
        // A dot is then placed on each corner at the same alpha.
        hud.DrawGridLine(sprites, x1, y1, x2, y1, alpha);
        hud.DrawGridLine(sprites, x2, y1, x2, y2, alpha);
        hud.DrawGridLine(sprites, x2, y2, x1, y2, alpha);
        hud.DrawGridLine(sprites, x1, y2, x1, y1, alpha);
        hud.DrawDot(sprites, x1, y1, alpha);
        hud.DrawDot(sprites, x2, y1, alpha);
        hud.DrawDot(sprites, x1, y2, alpha);
        hud.DrawDot(sprites, x2, y2, alpha);

        // The cyan tint's alpha grows linearly with charge up to 0.1 at 100, so charge 50 fills at
        // 0.05. A charge of zero or below draws no fill. Both fills cover the inset rectangle that
        // the lines enclose.
        if (charge > 0f)
        {
            sprites.DrawRectColored(7u, x1, y1, x2 - x1, y2 - y1, new RgbaColor(0.5f, 1f, 1f, charge / 100f * 0.1f));
        }

        // Drawn after the charge tint, so on a selected frame the white fill lies over it.
        if (selected)
        {
            sprites.DrawRectColored(7u, x1, y1, x2 - x1, y2 - y1, new RgbaColor(1f, 1f, 1f, highlight));
        }
    }

    /// <summary>
    /// Paints an outline given by point offsets around a center, the segments between them and the dots on them.
    /// </summary>
    private static void PaintOutline(SpriteBatch sprites, float centerX, float centerY, float size, float[] offsetsX, float[] offsetsY, int[] segments, int[] dots, float iconAlpha)
    {
        HudOverlayRenderer hud = GameSession.Instance.Hud;
        // Points are computed once, so segments and dots can share them by index. Each offset is
        // multiplied by size and added to the centre, so an offset of 0.5 with size 12 lands 6
        // units from the centre. offsetsX and offsetsY are paired by index and need the same
        // length; pointsY takes its length from offsetsY, but the loop fills it only up to
        // pointsX.Length.
        float[] pointsX = new float[offsetsX.Length];
        float[] pointsY = new float[offsetsY.Length];

        for (int index = 0; index < pointsX.Length; index++)
        {
            pointsX[index] = centerX + offsetsX[index] * size;
            pointsY[index] = centerY + offsetsY[index] * size;
        }

        // segments is a flat list of index pairs read two at a time, so it needs an even length,
        // and every index must fall inside the point arrays. For example, {0, 1, 1, 2, 2, 0} draws
        // a closed triangle through points 0, 1 and 2.
        for (int index = 0; index < segments.Length; index += 2)
        {
            int from = segments[index];
            int to = segments[index + 1];
            hud.DrawGridLine(sprites, pointsX[from], pointsY[from], pointsX[to], pointsY[to], iconAlpha);
        }

        // Dots index the same points and may name only some of them, so a shape can have corners
        // without markers.
        foreach (int dot in dots)
        {
            hud.DrawDot(sprites, pointsX[dot], pointsY[dot], iconAlpha);
        }
    }

    /// <summary>
    /// Class PulseIcon
    /// </summary>
    public class PulseIcon : RectItem
    {
        /// <summary>
        /// The sprite frame that DrawWidget draws. It is also the frame whose height MeasureHeight
        /// reports for the dialog's sprite sheet.
        /// </summary>
        private uint frameIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="PulseIcon" /> class.
        /// </summary>
        public PulseIcon(float x, float y, uint itemId, uint frameIndex)
            : base(x, y, LayoutConstants.HeaderIconSize, LayoutConstants.HeaderIconSize, itemId)
        {
            this.frameIndex = frameIndex;
        }

        /// <summary>
        /// Draws the frame, growing it with the charge value.
        /// </summary>
        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            // The measured value is used below to divide the item's height. A result of zero is
            // replaced by 1, because float division by zero would give infinity as the sprite
            // size.
            float ratio = SessionRunner.Instance.TextMeasurer.MeasureHeight(dialog.SpriteSheetId, this.frameIndex);
            if (ratio == 0f)
            {
                ratio = 1f;
            }

            // Example: Height 24 and ratio 2 give 12. Charge 100 then scales this by 1.1 to 13.2,
            // and charge 50 gives 12.6.
            float size = Height / ratio;
            // This icon fades less than the default curve: 75% brightness at charge 0, up to 100%
            // at charge 100, before the progress scaling.
            RgbaColor color = new RgbaColor(GetIconAlpha(dialog, charge, 0.75f, 0.25f));
            size *= 1f + charge / 100f * 0.1f;
            // Drawn centred in the item rectangle with no rotation, so growth with charge spreads
            // evenly around the centre.
            sprites.DrawRotatedColored(this.frameIndex, x + Width / 2f, y + Height / 2f, 0f, size, color);
        }
    }

    /// <summary>
    /// Class ChargeIcon
    /// </summary>
    public class ChargeIcon : RectItem
    {
        /// <summary>
        /// The text share
        /// </summary>
        private const float textShare = 0.65f;

        /// <summary>
        /// The growth of the text with the charge value
        /// </summary>
        private const float textGrowth = 0.1f;

        /// <summary>
        /// The text id
        /// </summary>
        private uint textId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChargeIcon" /> class.
        /// </summary>
        public ChargeIcon(float x, float y, uint textId)
            : base(x, y, GetTextWidth(LayoutConstants.HeaderIconSize, textId), LayoutConstants.HeaderIconSize)
        {
            this.textId = textId;
        }

        /// <summary>
        /// Nothing is drawn in the sprite pass; this icon is pure text, drawn in DrawOverlay.
        /// </summary>
        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        public override void DrawOverlay(Dialog dialog, Renderer2 overlay, float x, float y, float charge)
        {
            // Uses the same 0.75/0.25 curve as PulseIcon. The text is 65% of the item's height and
            // grows by up to 10% with charge; for example, Height 20 at charge 100 gives 13 × 1.1
            // = 14.3.
            RgbaColor color = new RgbaColor(GetIconAlpha(dialog, charge, 0.75f, 0.25f));
            float textSize = Height * textShare;
            textSize *= 1f + charge / 100f * textGrowth;
            // The first argument 2 matches the one GetTextWidth passes to MeasureTextWidth, so the
            // width the item was given was measured with the same setting used for drawing.
            overlay.DrawTextAligned(2u, textSize, x, y, Width, Height, this.textId, TextAlign.MiddleCenter, TextStyle.Normal, color, null);
        }

        /// <summary>
        /// Gets the width of the text.
        /// </summary>
        private static float GetTextWidth(float height, uint textId)
        {
            // Static because it runs in the constructor's base initializer, before textId is
            // stored. The factor 0.65 × 1.1 is the largest text size DrawOverlay reaches, at
            // charge 100, so the item is wide enough for the grown text. With a height of 20, the
            // text is measured at 14.3.
            return SessionRunner.Instance.TextMeasurer.MeasureTextWidth(2u, height * textShare * 1.1f, textId, null);
        }
    }

    /// <summary>
    /// Class LeftArrowIcon
    /// </summary>
    public class LeftArrowIcon : RectItem
    {
        /// <summary>
        /// Placed at x 0, with both sides LayoutConstants.ButtonDiameter long and item id 191.
        /// </summary>
        public LeftArrowIcon(float y)
            : base(0f, y, LayoutConstants.ButtonDiameter, LayoutConstants.ButtonDiameter, 191u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            // This is the default 0.65/0.35 curve, written out. The frame is drawn first and the
            // glyph over it.
            float iconAlpha = GetIconAlpha(dialog, charge, 0.65f, 0.35f);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
            x += Width * 0.5f;
            y += Height * 0.5f;
            // Glyph coordinates are relative to the item centre, with size set to 70% of the
            // width. Example: Width 20 gives size 14, a bar at centre −2.8, a tip at −1.75 and
            // line ends at +2.8, spanning ±3.5 vertically.
            float size = 0.7f * Width;
            float barX = x - 0.2f * size;
            float tipX = x - 0.125f * size;
            float tailX = x + 0.2f * size;
            float y1 = y - 0.25f * size;
            float y2 = y + 0.25f * size;
            // A vertical bar, plus two lines meeting at the tip, forms a chevron that opens toward
            // +x with the bar just beyond its point.
            hud.DrawGridLine(sprites, barX, y1, barX, y2, iconAlpha);
            hud.DrawGridLine(sprites, tailX, y1, tipX, y, iconAlpha);
            hud.DrawGridLine(sprites, tailX, y2, tipX, y, iconAlpha);
        }
    }

    /// <summary>
    /// Class RightArrowIcon
    /// </summary>
    public class RightArrowIcon : RectItem
    {
        /// <summary>
        /// Same placement as LeftArrowIcon, with item id 192.
        /// </summary>
        public RightArrowIcon(float y)
            : base(0f, y, LayoutConstants.ButtonDiameter, LayoutConstants.ButtonDiameter, 192u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float iconAlpha = GetIconAlpha(dialog, charge, 0.65f, 0.35f);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
            x += Width * 0.5f;
            y += Height * 0.5f;
            // Two vertical bars sit at ±0.125 of size around the centre. With Width 20 (size 14),
            // they are 1.75 either side of the centre and span ±3.5 vertically.
            float size = 0.7f * Width;
            float leftX = x - 0.125f * size;
            float rightX = x + 0.125f * size;
            float y1 = y - 0.25f * size;
            float y2 = y + 0.25f * size;
            hud.DrawGridLine(sprites, leftX, y1, leftX, y2, iconAlpha);
            hud.DrawGridLine(sprites, rightX, y1, rightX, y2, iconAlpha);
        }
    }

    /// <summary>
    /// Interface IIconRenderer
    /// </summary>
    public interface IIconRenderer
    {
        /// <summary>
        /// Shared contract of the placement tools: DrawCursor draws at a pointer position,
        /// DrawPreview sketches what Place would create for an area, and Place commits it to the
        /// host.
        /// </summary>
        void DrawCursor(Renderer renderer, Renderer2 overlay, float x, float y);

        void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area);

        void Place(Renderer renderer, EditableLevelMap host, BoundingBox area);
    }

    /// <summary>
    /// Class IconBase
    /// </summary>
    public abstract class IconBase : ToggleItem, IIconRenderer
    {
        /// <summary>
        /// Reused by every ShowValues call. Its length is reset to zero first, so no text carries
        /// over from an earlier call.
        /// </summary>
        private StringBuilder valuesText = new StringBuilder(21);

        /// <summary>
        /// Every IconBase is a 24 by 24 toggle item whose item id comes from the subclass.
        /// </summary>
        public IconBase(float x, float y, uint itemId)
            : base(x, y, 24f, 24f, itemId)
        {
        }

        public abstract void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area);

        public abstract void Place(Renderer renderer, EditableLevelMap host, BoundingBox area);

        /// <summary>
        /// Empty by default. ModifierIcon and ToggleIconBase override it to draw at the pointer.
        /// </summary>
        public virtual void DrawCursor(Renderer renderer, Renderer2 overlay, float x, float y)
        {
        }

        /// <summary>
        /// Shows the width, the height and the diagonal of the area.
        /// </summary>
        protected void ShowValues(Renderer2 overlay, float x, float y, float width, float height)
        {
            // The diagonal is the Euclidean length of width and height; width 3 and height 4 give
            // 5. The three numbers are fed to the string-table format string in the order width,
            // height, diagonal.
            float length = (float)Math.Sqrt(width * width + height * height);
            valuesText.Length = 0;
            valuesText.AppendFormat(StringTable.Get(20648), width, height, length);
            // Size 5 text, anchored bottom-left at an offset of +1.5 in x and −5.5 in y from the
            // given corner. The 1000 by 1000 layout box is far larger than the text.
            overlay.DrawTextLayout(2u, 5f, x + 1.5f, y - 5.5f, 1000f, 1000f, valuesText, TextAlign.BottomLeft, TextStyle.Normal, new RgbaColor(255, 255, 255, 255), false, null);
        }
    }

    /// <summary>
    /// Class ModifierIcon
    /// </summary>
    public class ModifierIcon : IconBase
    {
        /// <summary>
        /// Default selection mode. It picks the item's text id and label, and it is used whenever
        /// no modifier key is held.
        /// </summary>
        private SelectMode mode;

        /// <summary>
        /// The build string
        /// </summary>
        private StringBuilder textBuffer = new StringBuilder(3);

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifierIcon" /> class.
        /// </summary>
        public ModifierIcon(float x, float y, SelectMode mode)
            : base(x, y, GetTextId(mode))
        {
            this.mode = mode;
        }

        /// <summary>
        /// Gets the text id.
        /// </summary>
        private static uint GetTextId(SelectMode mode)
        {
            // Each mode maps to one of the item ids 109 to 112. Any other value falls back to 109,
            // the same as Replace.
            switch (mode)
            {
                case SelectMode.Replace:
                    return 109;

                case SelectMode.Add:
                    return 110;
                case SelectMode.Toggle:
                    return 111;
                case SelectMode.Remove:
                    return 112;
                default:
                    return 109;
            }
        }

        public override void DrawCursor(Renderer renderer, Renderer2 overlay, float x, float y)
        {
            // The cursor label follows ActiveMode, so holding a modifier key changes it at once,
            // while Draw shows the fixed mode. The text height is 2.5% of the overlay's height,
            // for example 18 for an overlay 720 high.
            BuildString(this.ActiveMode);
            overlay.DrawTextLayout(2u, overlay.Bounds.Height * 0.025f, x + 3.5f, y - 500f, 1000f, 1000f, this.textBuffer, TextAlign.BottomCenter, TextStyle.Additive, new RgbaColor(64, 255, 255, 255), false, null);
        }

        /// <summary>
        /// Three grid lines form a triangle with corners at (33%, 25%), (33%, 75%) and (66%, 60%)
        /// of the box, with a dot on each corner. The frame is drawn last, over the glyph.
        /// </summary>
        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float iconAlpha = GetIconAlpha(dialog, charge);

            float x2 = x + (width * 0.33f);
            float y2 = y + (height * 0.25f);
            float x3 = x + (width * 0.33f);
            float y3 = y + (height * 0.75f);
            float x4 = x + (width * 0.66f);
            float y4 = y + (height * 0.6f);
            hud.DrawGridLine(sprites, x2, y2, x3, y3, iconAlpha);
            hud.DrawGridLine(sprites, x3, y3, x4, y4, iconAlpha);
            hud.DrawGridLine(sprites, x4, y4, x2, y2, iconAlpha);
            hud.DrawDot(sprites, x2, y2, iconAlpha);
            hud.DrawDot(sprites, x3, y3, iconAlpha);
            hud.DrawDot(sprites, x4, y4, iconAlpha);

            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            // Uses the item's own Width and Height rather than the width and height parameters.
            // The text alpha runs from 70% at charge 0 to 100% at charge 100; charge 50 gives 85%.
            BuildString(this.mode);
            overlay.DrawTextLayout(2u, Height * 0.25f, x + Width * 0.25f, y + Height * 0.1f, Width * 0.5f, Height * 0.8f, this.textBuffer, TextAlign.TopLeft, TextStyle.Normal, new RgbaColor(64, 255, 255, 255).ScaleAlphaPercent(70f + 0.3f * charge), false, null);
        }

        /// <summary>
        /// Builds the text of the mode.
        /// </summary>
        private void BuildString(SelectMode mode)
        {
            // Cleared on each call. Replace, and any mode without a case, leaves the buffer empty,
            // so only Add, Toggle and Remove append anything.
            this.textBuffer.Length = 0;
            switch (mode)
            {
                case SelectMode.Add:
                    this.textBuffer.Append(StringTable.Get(20621));
                    break;
                case SelectMode.Toggle:
                    this.textBuffer.Append(StringTable.Get(20617));
                    break;
                case SelectMode.Remove:
                    this.textBuffer.Append(StringTable.Get(20619));
                    break;
            }
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            // The selection preview is drawn by the host; this tool adds only the size readout at
            // the area's X1, Y1 corner.
            host.DrawSelectionPreview(renderer, overlay, area);
            ShowValues(overlay, area.X1, area.Y1, area.Width, area.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            // ActiveMode is read at the moment of placing, so the keys held then decide how the
            // selection changes. Unlike the other tools, this one does not go through
            // host.Execute.
            host.ApplySelection(renderer, area, this.ActiveMode);
        }

        /// <summary>
        /// Gets the mode chosen by the held modifier keys.
        /// </summary>
        private SelectMode ActiveMode
        {
            get
            {
                // Keys are checked in a fixed order, and the first match wins: Ctrl gives Add,
                // then Shift gives Toggle, then Alt gives Remove. Holding Ctrl and Shift together
                // therefore gives Add. With none held, the mode passed to the constructor is used.
                if (SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.Key_LeftCtrl) || SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.Key_RightCtrl))
                {
                    return SelectMode.Add;
                }

                if (SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.Key_LeftShift) || SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.Key_RightShift))
                {
                    return SelectMode.Toggle;
                }

                if (SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.Key_LeftAlt) || SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.Key_RightAlt))
                {
                    return SelectMode.Remove;
                }

                return this.mode;
            }
        }
    }

    /// <summary>
    /// Class LabelIcon
    /// </summary>
    public class LabelIcon : RectItem
    {
        private StringBuilder textBuffer = new StringBuilder(3);

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelIcon" /> class.
        /// </summary>
        public LabelIcon(float x, float y)
            : base(x, y, 24f, 24f, 113u)
        {
            // The label text is read from the registry once, when the icon is built, and is drawn
            // unchanged afterwards.
            this.textBuffer.Append(SessionRunner.Instance.Registry.GetText(108u));
        }

        /// <summary>
        /// Only the frame is drawn in the sprite pass; the label is added in DrawOverlay.
        /// </summary>
        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }

        public override void DrawOverlay(Dialog dialog, Renderer2 overlay, float x, float y, float charge)
        {
            // The text height is 20% of the item height, for example 4.8 for a 24-high item. It
            // uses the same 70%–100% charge alpha ramp as ModifierIcon.
            overlay.DrawTextLayout(2u, Height * 0.2f, x, y, Width, Height, this.textBuffer, TextAlign.MiddleCenter, TextStyle.Normal, new RgbaColor(64, 255, 255, 255).ScaleAlphaPercent(70f + 0.3f * charge), false, null);
        }
    }

    /// <summary>
    /// Class ForwardingIcon
    /// </summary>
    public class ForwardingIcon : ToggleGroup, IIconRenderer
    {
        /// <summary>
        /// A 24 by 24 toggle group placed at x 0. It has no tool behaviour of its own and forwards
        /// the IIconRenderer calls to its selected member.
        /// </summary>
        public ForwardingIcon(float y)
            : base(0f, y, 24f, 24f)
        {
        }

        public void DrawCursor(Renderer renderer, Renderer2 overlay, float x, float y)
        {
            // FindSelected may return no member, or a member that is not an IconBase; in both
            // cases the call is dropped without any effect. The same check is repeated in
            // DrawPreview and Place.
            IconBase selected = FindSelected() as IconBase;
            if (selected != null)
            {
                selected.DrawCursor(renderer, overlay, x, y);
            }
        }

        public void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            IconBase selected = FindSelected() as IconBase;
            if (selected != null)
            {
                selected.DrawPreview(renderer, overlay, host, area);
            }
        }

        public void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            IconBase selected = FindSelected() as IconBase;
            if (selected != null)
            {
                selected.Place(renderer, host, area);
            }
        }

        public override void RenderFrame(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open)
        {
            // The group outline is dimmed to 35% of the default curve.
            float iconAlpha = GetIconAlpha(dialog, charge) * 0.35f;
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            // Draws the top, bottom and left edges of the inset box but no right edge. From the
            // right corners, short diagonals step out by a tenth of the width, and vertical lines
            // continue from their ends to the camera's Top and Bottom. Example: width 24 gives a
            // step of 2.4, so each diagonal ends 2.4 to the right of its corner and 2.4 further
            // out vertically.
            float step = width * 0.1f;
            float x1 = x + width * 0.1f;
            float x2 = x + width * 0.9f;
            float y1 = y + height * 0.1f;
            float y2 = y + height * 0.9f;
            hud.DrawGridLine(sprites, x1, y1, x2, y1, iconAlpha);
            hud.DrawGridLine(sprites, x2, y2, x1, y2, iconAlpha);
            hud.DrawGridLine(sprites, x1, y1, x1, y2, iconAlpha);
            hud.DrawGridLine(sprites, x2, y1, x2 + step, y1 - step, iconAlpha);
            hud.DrawGridLine(sprites, x2, y2, x2 + step, y2 + step, iconAlpha);
            hud.DrawGridLine(sprites, x2 + step, y1 - step, x2 + step, SessionRunner.Instance.Output.Camera.Top, iconAlpha);
            hud.DrawGridLine(sprites, x2 + step, y2 + step, x2 + step, SessionRunner.Instance.Output.Camera.Bottom, iconAlpha);
            // Dots mark the four box corners and the two diagonal ends, but not the points where
            // the long vertical lines meet the camera edges.
            hud.DrawDot(sprites, x1, y1, iconAlpha);
            hud.DrawDot(sprites, x2, y1, iconAlpha);
            hud.DrawDot(sprites, x1, y2, iconAlpha);
            hud.DrawDot(sprites, x2, y2, iconAlpha);
            hud.DrawDot(sprites, x2 + step, y1 - step, iconAlpha);
            hud.DrawDot(sprites, x2 + step, y2 + step, iconAlpha);
        }

        /// <summary>
        /// Nothing is drawn in the overlay pass for the group itself.
        /// </summary>
        public override void DrawFrame(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open)
        {
        }
    }

    /// <summary>
    /// Class ToggleIconBase
    /// </summary>
    public abstract class ToggleIconBase : IconBase
    {
        /// <summary>
        /// Gets the item identifier.
        /// </summary>
        public abstract uint LineCellId { get; }
        /// <summary>
        /// Gets the width of the icon.
        /// </summary>
        public abstract float IconWidth { get; }
        /// <summary>
        /// Gets the overlay identifier.
        /// </summary>
        public abstract uint? EndCellId { get; }
        /// <summary>
        /// Gets the height of the icon.
        /// </summary>
        public abstract float IconHeight { get; }
        /// <summary>
        /// Gets the tint.
        /// </summary>
        public abstract RgbColor Tint { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleIconBase" /> class.
        /// </summary>
        public ToggleIconBase(float x, float y, uint textId)
            : base(x, y, textId)
        {

        }

        /// <summary>
        /// Only tools with an EndCellId draw a cursor: their end cell is drawn tinted, with alpha
        /// value 192, at the pointer at dotSize 12.5. HighlightIcon and LockIcon return null, so
        /// they show nothing here.
        /// </summary>
        public override void DrawCursor(Renderer renderer, Renderer2 overlay, float x, float y)
        {
            if (this.EndCellId.HasValue)
            {
                overlay.DrawCell(6u, this.EndCellId.Value, x, y, dotSize, TextStyle.Additive, new RgbaColor(this.Tint, 192));
            }
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            // Tool icons use the 0.7/0.3 curve (70% at charge 0 up to 100% at charge 100) and pass
            // the selected flag on to the frame.
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);

            // The sample line runs diagonally from 32% to 68% of the box; with width 24, that is
            // from 7.68 to 16.32. It is drawn lineWidth 10 thick in the tool's tint, with the icon
            // alpha.
            float x3 = x + 0.32f * width;
            float y3 = y + 0.32f * height;
            float x4 = x + 0.68f * width;
            float y4 = y + 0.68f * height;

            overlay.DrawStretched(6u, this.LineCellId, x3, y3, x4, y4, lineWidth, TextStyle.Additive, new RgbaColor(this.Tint.RedF, this.Tint.GreenF, this.Tint.BlueF, iconAlpha));

            // End caps are drawn at both ends only when the tool defines an EndCellId.
            if (this.EndCellId.HasValue)
            {
                overlay.DrawCell(6u, this.EndCellId.Value, x3, y3, dotSize, TextStyle.Additive, new RgbaColor(this.Tint.RedF, this.Tint.GreenF, this.Tint.BlueF, iconAlpha));
                overlay.DrawCell(6u, this.EndCellId.Value, x4, y4, dotSize, TextStyle.Additive, new RgbaColor(this.Tint.RedF, this.Tint.GreenF, this.Tint.BlueF, iconAlpha));
            }
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            // The area is transformed first, and the strips run from corner 2 to corner 1, the
            // same order in which these tools' Place methods pass the corners to the new object.
            BoundingBox bounds = renderer.Transform(area, true);
            // Begin opens the shared static batch, and Accept hands it to the overlay. Both strips
            // must be drawn between the two calls, and no other user of overlayBatch may begin
            // until Accept has run. A strip of cell 7 at half alpha and UiMetrics.LineWidth lies
            // under the tool's own line cell, which is drawn at full alpha and width 10.
            overlayBatch.Begin(6u, TextStyle.Additive);
            renderer.DrawStretched(overlayBatch, 7u, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, UiMetrics.LineWidth, new RgbaColor(this.Tint.RedF, this.Tint.GreenF, this.Tint.BlueF, 0.5f));
            renderer.DrawStretched(overlayBatch, this.LineCellId, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, 10f, new RgbaColor(this.Tint.RedF, this.Tint.GreenF, this.Tint.BlueF, 1f));
            overlayBatch.Accept(overlay);
            // The readout uses the transformed width and height but is placed at the untransformed
            // area corner X1, Y1. The other tools' previews do the same.
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }
    }

    /// <summary>
    /// Class SaveIcon
    /// </summary>
    public class SaveIcon : ToggleIconBase
    {
        public SaveIcon(float x, float y)
            : base(x, y, 114u)
        {
        }

        /// <summary>
        /// A white line with end cells: cell 1 for the line and cell 0 for its ends.
        /// </summary>
        public override uint LineCellId { get { return 1u; } }
        public override float IconWidth { get { return UiMetrics.LineWidth; } }
        public override uint? EndCellId { get { return 0u; } }
        public override float IconHeight { get { return UiMetrics.CornerSize; } }
        public override RgbColor Tint { get { return new RgbColor(255, 255, 255); } }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            // bounds and commandKey are computed once, outside the two actions, so both actions
            // capture the same values. The second action removes exactly what the first added
            // under that GUID, and a new GUID per Place keeps separate wires apart.
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The wire runs from the transformed corner 2 to corner 1. It is marked
                    // Selected after the old selection is cleared, then registered as a connector.
                    Wire wire = new Wire(host, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1);
                    wire.Selected = true;
                    host.AddConnector(commandKey, wire);
                },
                () => host.RemoveConnector(commandKey));
        }
    }

    /// <summary>
    /// Class DeleteIcon
    /// </summary>
    public class DeleteIcon : ToggleIconBase
    {
        public DeleteIcon(float x, float y)
            : base(x, y, 116u)
        {
        }

        /// <summary>
        /// A red-tinted line, using cell 3 for the line and cell 2 for its ends.
        /// </summary>
        public override uint LineCellId { get { return 3u; } }
        public override float IconWidth { get { return UiMetrics.BarrierWidth; } }
        public override uint? EndCellId { get { return 2u; } }
        public override float IconHeight { get { return UiMetrics.BarrierHitRadius; } }
        public override RgbColor Tint { get { return new RgbColor(255, 64, 64); } }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // Placed as a Switch between the transformed corners, starting in the On
                    // state, and registered as a connector under the GUID key, as the wire is in
                    // SaveIcon.
                    Switch part = new Switch(host, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, ScreenElement.SwitchStates.On);
                    part.Selected = true;
                    host.AddConnector(commandKey, part);
                },
                () => host.RemoveConnector(commandKey));
        }
    }

    /// <summary>
    /// Class CopyIcon
    /// </summary>
    public class CopyIcon : ToggleIconBase
    {
        public CopyIcon(float x, float y)
            : base(x, y, 115u)
        {
        }

        /// <summary>
        /// A white line using cell 5, with cell 4 for its ends.
        /// </summary>
        public override uint LineCellId { get { return 5u; } }
        public override float IconWidth { get { return UiMetrics.BumperWidth; } }
        public override uint? EndCellId { get { return 4u; } }
        public override float IconHeight { get { return UiMetrics.BumperHitRadius; } }
        public override RgbColor Tint { get { return new RgbColor(255, 255, 255); } }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // Switch2 takes the two corners, the value 0, and two states, On followed by
                    // Off.
                    Switch2 part = new Switch2(host, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, 0f, ScreenElement.SwitchStates.On, ScreenElement.SwitchStates.Off);
                    part.Selected = true;
                    host.AddConnector(commandKey, part);
                },
                () => host.RemoveConnector(commandKey));
        }
    }

    /// <summary>
    /// Class HighlightIcon
    /// </summary>
    public class HighlightIcon : ToggleIconBase
    {
        public HighlightIcon(float x, float y)
            : base(x, y, 117u)
        {
        }

        public override uint LineCellId { get { return 7u; } }
        public override float IconWidth { get { return UiMetrics.LineWidth; } }
        /// <summary>
        /// With no end cell, this tool draws no cursor mark and no caps in Draw.
        /// </summary>
        public override uint? EndCellId { get { return null; } }
        public override float IconHeight { get { return 0f; } }
        public override RgbColor Tint { get { return new RgbColor(0, 255, 255); } }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // Unlike the connector tools, the zone goes through AddLink and RemoveLink. It
                    // is cyan and gets the value 30.
                    ColorTintZone zone = new ColorTintZone(host, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, SimpleEngineDotNet.Colors.Cyan, 30f);
                    zone.Selected = true;
                    host.AddLink(commandKey, zone);
                },
                () => host.RemoveLink(commandKey));
        }
    }

    /// <summary>
    /// Class StorageIcon
    /// </summary>
    public class StorageIcon : IconBase
    {
        /// <summary>
        /// The storage location, passed unchanged to every portal this tool places.
        /// </summary>
        private LevelMap.MapStorageLocations mapStorage;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageIcon" /> class.
        /// </summary>
        public StorageIcon(float x, float y, LevelMap.MapStorageLocations mapStorage)
            : base(x, y, 118u)
        {
            this.mapStorage = mapStorage;
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            // Three concentric squares at 20%, 30% and 38% insets, each fainter than the last
            // (full, 35% and 15% of the icon alpha). With width 24, the outer square spans 4.8 to
            // 19.2 and the innermost 9.12 to 14.88.
            this.PaintArrows(overlay, x, y, width, height, 0.2f, iconAlpha);
            this.PaintArrows(overlay, x, y, width, height, 0.3f, iconAlpha * 0.35f);
            this.PaintArrows(overlay, x, y, width, height, 0.38f, iconAlpha * 0.15f);
        }

        /// <summary>
        /// Draws a square inset by offset on every side: four stretched edges of cell 11 and a cell
        /// 10 dot on each corner, all at one alpha.
        /// </summary>
        private void PaintArrows(Renderer2 overlay, float x, float y, float width, float height, float offset, float alpha)
        {
            float x2 = x + width * offset;
            float y2 = y + height * offset;
            float x3 = x + width * (1f - offset);
            float y3 = y + height * (1f - offset);

            overlay.DrawStretched(6u, 11u, x2, y2, x3, y2, lineWidth, TextStyle.Additive, new RgbaColor(alpha));
            overlay.DrawStretched(6u, 11u, x2, y3, x3, y3, lineWidth, TextStyle.Additive, new RgbaColor(alpha));
            overlay.DrawStretched(6u, 11u, x2, y2, x2, y3, lineWidth, TextStyle.Additive, new RgbaColor(alpha));
            overlay.DrawStretched(6u, 11u, x3, y2, x3, y3, lineWidth, TextStyle.Additive, new RgbaColor(alpha));

            overlay.DrawCell(6u, 10u, x2, y2, dotSize, TextStyle.Additive, new RgbaColor(alpha));
            overlay.DrawCell(6u, 10u, x3, y2, dotSize, TextStyle.Additive, new RgbaColor(alpha));
            overlay.DrawCell(6u, 10u, x2, y3, dotSize, TextStyle.Additive, new RgbaColor(alpha));
            overlay.DrawCell(6u, 10u, x3, y3, dotSize, TextStyle.Additive, new RgbaColor(alpha));
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            // The bar preview runs from corner 2 to corner 1 inside the shared batch, while Place
            // builds the portal from MinX, MinY, Width and Height instead of the two corners.
            renderer.DrawBar(overlayBatch, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, 0f, 1f);
            overlayBatch.Accept(overlay);
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The portal receives the box's minimum corner and its size, the stored
                    // location, and three empty strings.
                    MapWarpPortal portal = new MapWarpPortal(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, this.mapStorage, "", "", "");
                    portal.Selected = true;
                    host.AddObjectEntity(commandKey, portal);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class StorageMedalIcon
    /// </summary>
    public class StorageMedalIcon : IconBase
    {
        /// <summary>
        /// The storage location, passed unchanged to every marker this tool places.
        /// </summary>
        private LevelMap.MapStorageLocations mapStorage;

        public StorageMedalIcon(float x, float y, LevelMap.MapStorageLocations mapStorage)
            : base(x, y, 119u)
        {
            this.mapStorage = mapStorage;
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            overlayBatch.Begin(6u, TextStyle.Additive);
            // A silver medal fills the central 60% of the icon at the icon alpha. It is drawn
            // through the shared batch, so it must sit between Begin and Accept.
            hud.DrawMedal(overlayBatch, x + width * 0.2f, y + height * 0.2f, width * 0.6f, height * 0.6f, 0f, 0f, iconAlpha, RetroRatRace.GameWorld.Entities.ResultsIntermission.Medal.Silver, false);
            overlayBatch.Accept(overlay);
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            // The preview medal spans the whole transformed box at alpha 0.5 with its last flag
            // set to true. A half-transparent cyan outline then marks the same box, drawn straight
            // onto the overlay after the batch is accepted.
            renderer.DrawMedal(overlayBatch, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, 0f, 0f, 0.5f, RetroRatRace.GameWorld.Entities.ResultsIntermission.Medal.Silver, true);
            overlayBatch.Accept(overlay);
            renderer.DrawOutlineRect(overlay, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, true, 0.2f, new RgbaColor(0, 255, 255, 128));
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The marker gets the box's minimum corner and size, the stored location, and
                    // an empty string.
                    MedalMarker marker = new MedalMarker(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, this.mapStorage, "");
                    marker.Selected = true;
                    host.AddObjectEntity(commandKey, marker);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class LogIcon
    /// </summary>
    public class LogIcon : IconBase
    {
        private StringBuilder labelText;

        public LogIcon(float x, float y)
            : base(x, y, 120u)
        {
            // The label text is fetched once, when the icon is built. The same builder is drawn by
            // the icon and by the preview.
            this.labelText = new StringBuilder(StringTable.Get(20725));
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            // The text height is 80% of the box height. With a 24-high icon that is 19.2, centred
            // in the box.
            overlay.DrawTextLayout(3u, height * 0.8f, x, y, width, height, this.labelText, TextAlign.MiddleCenter, TextStyle.Additive, new RgbaColor(0f, 255f, 255f, iconAlpha), false, null);
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            float left = bounds.MinX;
            float bottom = bounds.MinY;
            float width = bounds.Width;
            float height = bounds.Height;
            // The preview text is also 80% of the box height, so it scales with the area; a box 50
            // high draws text 40 high, under a half-transparent cyan outline.
            overlay.DrawTextLayout(3u, height * 0.8f, left, bottom, width, height, this.labelText, TextAlign.MiddleCenter, TextStyle.Additive, new RgbaColor(0, 255, 255, 128), false, null);
            renderer.DrawOutlineRect(overlay, left, bottom, width, height, true, 0.2f, new RgbaColor(0, 255, 255, 128));
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The label starts with empty text, in cyan, with the value 50, at the box's
                    // minimum corner and size.
                    TextLabel label = new TextLabel(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, "", SimpleEngineDotNet.Colors.Cyan, 50f);
                    label.Selected = true;
                    host.AddObjectEntity(commandKey, label);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class CrossIcon
    /// </summary>
    public class CrossIcon : IconBase
    {
        public CrossIcon(float x, float y)
            : base(x, y, 121u)
        {
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            // Two cyan squares at 20% and 30% insets, the inner one at 35% of the icon alpha. With
            // width 24, they start at 4.8 and 7.2.
            this.PaintSquare(overlay, x, y, width, height, 0.2f, iconAlpha);
            this.PaintSquare(overlay, x, y, width, height, 0.3f, iconAlpha * 0.35f);
        }

        private void PaintSquare(Renderer2 overlay, float x, float y, float width, float height, float offset, float alpha)
        {
            float x2 = x + width * offset;
            float y2 = y + height * offset;
            float x3 = x + width * (1f - offset);
            float y3 = y + height * (1f - offset);

            // Each edge is cell 7 stretched between two corners, lineWidth 10 thick, tinted cyan
            // at the given alpha.
            overlay.DrawStretched(6u, 7u, x2, y2, x3, y2, lineWidth, TextStyle.Additive, new RgbaColor(SimpleEngineDotNet.Colors.Cyan, alpha));
            overlay.DrawStretched(6u, 7u, x2, y3, x3, y3, lineWidth, TextStyle.Additive, new RgbaColor(SimpleEngineDotNet.Colors.Cyan, alpha));
            overlay.DrawStretched(6u, 7u, x2, y2, x2, y3, lineWidth, TextStyle.Additive, new RgbaColor(SimpleEngineDotNet.Colors.Cyan, alpha));
            overlay.DrawStretched(6u, 7u, x3, y2, x3, y3, lineWidth, TextStyle.Additive, new RgbaColor(SimpleEngineDotNet.Colors.Cyan, alpha));
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            // The preview is a cyan outline at half alpha around the transformed box, drawn
            // through the shared batch.
            renderer.DrawOutline(overlayBatch, 7u, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, UiMetrics.LineWidth, new RgbaColor(SimpleEngineDotNet.Colors.Cyan, 0.5f));
            overlayBatch.Accept(overlay);
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The ColorBand receives the minimum corner and size, followed by 0, 10, cyan,
                    // 15 and 30.
                    ColorBand band = new ColorBand(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, 0f, 10f, SimpleEngineDotNet.Colors.Cyan, 15f, 30f);
                    band.Selected = true;
                    host.AddObjectEntity(commandKey, band);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class LockIcon
    /// </summary>
    public class LockIcon : ToggleIconBase
    {
        public LockIcon(float x, float y)
            : base(x, y, 122u)
        {
        }

        /// <summary>
        /// Line cell 9 in the HighlightColor tint, with no end cell, so there is no cursor mark and
        /// no caps.
        /// </summary>
        public override uint LineCellId { get { return 9u; } }
        public override float IconWidth { get { return UiMetrics.SignalLinkWidth; } }
        public override uint? EndCellId { get { return null; } }
        public override float IconHeight { get { return 0f; } }
        public override RgbColor Tint { get { return StatefulElement.HighlightColor; } }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The TimedSwitch is built from the transformed corners and registered through
                    // AddLink, like HighlightIcon's zone.
                    TimedSwitch part = new TimedSwitch(host, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1);
                    part.Selected = true;
                    host.AddLink(commandKey, part);
                },
                () => host.RemoveLink(commandKey));
        }
    }

    /// <summary>
    /// Class SignalIcon
    /// </summary>
    public class SignalIcon : IconBase
    {
        public SignalIcon(float x, float y)
            : base(x, y, 123u)
        {
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            // An outer panel in HighlightColor at a 20% inset and an inner one in OffColor at
            // about 29%. With width 24, they start at 4.8 and about 6.96.
            this.PaintPanel(overlay, x, y, width, height, 0.2f, iconAlpha, StatefulElement.HighlightColor);
            this.PaintPanel(overlay, x, y, width, height, 0.29000002f, iconAlpha, StatefulElement.OffColor);
        }

        private void PaintPanel(Renderer2 overlay, float x, float y, float width, float height, float offset, float alpha, RgbColor color)
        {
            float x2 = x + width * offset;
            float y2 = y + height * offset;
            float x3 = x + width * (1f - offset);
            float y3 = y + height * (1f - offset);
            // Each PaintPanel call opens and accepts the shared batch itself, so Draw submits two
            // separate batches.
            overlayBatch.Begin(6u, TextStyle.Additive);
            GameSession.Instance.Hud.DrawPanel(overlayBatch, x2, y2, x3, y3, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, alpha, color, false);
            overlayBatch.Accept(overlay);
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            renderer.DrawPanel(overlayBatch, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, 0.5f, StatefulElement.HighlightColor, true);
            float borderX, borderY;
            // The inner panel's inset comes from ResetDelaySwitch.ComputeBorderSize for the
            // transformed width and height, rather than from a fixed fraction. X2 and Y2 move by
            // +border, and X1 and Y1 move by −border.
            ResetDelaySwitch.ComputeBorderSize(bounds.Width, bounds.Height, out borderX, out borderY);
            float innerX2 = bounds.X2 + borderX;
            float innerY2 = bounds.Y2 + borderY;
            float innerX1 = bounds.X1 - borderX;
            float innerY1 = bounds.Y1 - borderY;
            renderer.DrawPanel(overlayBatch, innerX2, innerY2, innerX1, innerY1, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, 0.5f, StatefulElement.OffColor, true);
            overlayBatch.Accept(overlay);
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // Placed with the Off state, the Yes option and the value 0.5, at the box's
                    // minimum corner and size.
                    ResetDelaySwitch part = new ResetDelaySwitch(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, ScreenElement.SwitchStates.Off, ScreenElement.YesNo.Yes, 0.5f);
                    part.Selected = true;
                    host.AddObjectEntity(commandKey, part);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class SwitchIcon
    /// </summary>
    public class SwitchIcon : IconBase
    {
        public SwitchIcon(float x, float y)
            : base(x, y, 124u)
        {
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            float x1 = x + 0.2f * width;
            float y1 = y + 0.2f * height;
            float x2 = x + 0.8f * width;
            float y2 = y + 0.8f * height;
            overlayBatch.Begin(6u, TextStyle.Additive);
            // A button in HighlightColor fills the central 60% of the icon at the icon alpha; with
            // width 24, it spans 4.8 to 19.2.
            hud.DrawButton(overlayBatch, x1, y1, x2, y2, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, iconAlpha, StatefulElement.HighlightColor, false, false);
            overlayBatch.Accept(overlay);
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            renderer.DrawButton(overlayBatch, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, UiMetrics.FrameLineWidth, UiMetrics.FrameCornerSize, 0.5f, StatefulElement.HighlightColor, false, true);
            overlayBatch.Accept(overlay);
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The SignalConverter starts with the NoChange type.
                    SignalConverter part = new SignalConverter(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, SignalConverter.SignalConverterType.NoChange);
                    part.Selected = true;
                    host.AddObjectEntity(commandKey, part);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class GateIcon
    /// </summary>
    public class GateIcon : IconBase
    {
        public GateIcon(float x, float y)
            : base(x, y, 125u)
        {
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float x1 = x + 0.2f * width;
            float y1 = y + 0.2f * height;
            float x2 = x + 0.8f * width;
            float y2 = y + 0.8f * height;
            overlayBatch.Begin(6u, TextStyle.Additive);
            // Unlike the other tool icons, the gauge uses a fixed alpha of 0.5, so it does not
            // follow the dialog progress or the charge; only the frame drawn by Render does.
            hud.DrawGauge(overlayBatch, x1, y1, x2, y2, UiMetrics.LineWidth, UiMetrics.CornerSize, 0.5f, StatefulElement.HighlightColor, StatefulElement.OffColor, 0f, false);
            overlayBatch.Accept(overlay);
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            renderer.DrawGauge(overlayBatch, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, UiMetrics.LineWidth, UiMetrics.CornerSize, 0.5f, StatefulElement.HighlightColor, StatefulElement.OffColor, 0f, true);
            overlayBatch.Accept(overlay);
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // Placed with No, the values 1 and 0, and the Off state, at the box's minimum
                    // corner and size.
                    DelayedSwitch part = new DelayedSwitch(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, ScreenElement.YesNo.No, 1f, 0f, ScreenElement.SwitchStates.Off);
                    part.Selected = true;
                    host.AddObjectEntity(commandKey, part);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class ToggleBarIcon
    /// </summary>
    public class ToggleBarIcon : IconBase
    {
        public ToggleBarIcon(float x, float y)
            : base(x, y, 126u)
        {
        }

        public override void Render(Dialog dialog, SpriteBatch sprites, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            float iconAlpha = GetIconAlpha(dialog, charge, 0.7f, 0.3f);
            PaintFrame(sprites, x, y, width, height, iconAlpha, charge, selected);
        }

        public override void Draw(Dialog dialog, Renderer2 overlay, float x, float y, float charge, float width, float height, bool open, bool selected)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float x1 = x + 0.2f * width;
            float y1 = y + 0.2f * height;
            float x2 = x + 0.8f * width;
            float y2 = y + 0.8f * height;
            overlayBatch.Begin(6u, TextStyle.Additive);
            // The icon draws the grid with the values 5 and 2, while the preview uses 3 and 0.
            hud.DrawGrid(overlayBatch, x1, y1, x2, y2, UiMetrics.LineWidth, UiMetrics.CornerSize, 0.5f, StatefulElement.HighlightColor, StatefulElement.OffColor, 5, 2, true, false);
            overlayBatch.Accept(overlay);
        }

        public override void DrawPreview(Renderer renderer, Renderer2 overlay, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            overlayBatch.Begin(6u, TextStyle.Additive);
            // The 3 here matches the count given to the SignalCounter that Place creates.
            renderer.DrawGrid(overlayBatch, bounds.X2, bounds.Y2, bounds.X1, bounds.Y1, UiMetrics.LineWidth, UiMetrics.CornerSize, 0.5f, StatefulElement.HighlightColor, StatefulElement.OffColor, 3, 0, true, true);
            overlayBatch.Accept(overlay);
            ShowValues(overlay, area.X1, area.Y1, bounds.Width, bounds.Height);
        }

        public override void Place(Renderer renderer, EditableLevelMap host, BoundingBox area)
        {
            BoundingBox bounds = renderer.Transform(area, true);
            string commandKey = Guid.NewGuid().ToString();
            host.Execute(
                () =>
                {
                    host.ClearSelection();
                    // The SignalCounter starts with 3 and the Off state, at the box's minimum
                    // corner and size.
                    SignalCounter part = new SignalCounter(host, bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, 3, ScreenElement.SwitchStates.Off);
                    part.Selected = true;
                    host.AddObjectEntity(commandKey, part);
                },
                () => host.RemoveObjectEntity(commandKey));
        }
    }

    /// <summary>
    /// Class TimerIcon
    /// </summary>
    public class TimerIcon : RectItem
    {
        /// <summary>
        /// Offsets are in units of size around the centre, paired by index with OutlineY. Points
        /// 0–3 form a rectangle from −0.3 to 0.3 in x and −0.4 to 0.5 in y. Points 4–5 make a cross
        /// line at y −0.3, 6–9 a small tab beyond the y −0.4 edge, and 10–15 three parallel bars at
        /// x −0.15, 0 and 0.15.
        /// </summary>
        private static readonly float[] OutlineX = { -0.3f, -0.3f, 0.3f, 0.3f, -0.3f, 0.3f, -0.1f, -0.1f, 0.1f, 0.1f, -0.15f, -0.15f, 0f, 0f, 0.15f, 0.15f };
        private static readonly float[] OutlineY = { -0.4f, 0.5f, 0.5f, -0.4f, -0.3f, -0.3f, -0.4f, -0.5f, -0.5f, -0.4f, -0.2f, 0.4f, -0.2f, 0.4f, -0.2f, 0.4f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 3, 3, 0, 4, 5, 6, 7, 7, 8, 8, 9, 10, 11, 12, 13, 14, 15 };
        /// <summary>
        /// Dots go only on the rectangle corners and the two ends of the cross line.
        /// </summary>
        private static readonly int[] Dots = { 0, 1, 2, 3, 4, 5 };

        /// <summary>
        /// Supplied by whoever creates the icon and called on every overlay draw, so the shown
        /// count stays current. It is invoked without a null check, so it must not be null.
        /// </summary>
        private CountProvider counter;
        private StringBuilder countText = new StringBuilder(3);

        public TimerIcon(float y, CountProvider counter)
            : base(0f, y, 24f, 24f, 127u)
        {
            this.counter = counter;
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            // The outline size is 60% of the width. For Width 24 that is 14.4, so the rectangle
            // spans ±4.32 in x.
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.6f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }

        public override void DrawOverlay(Dialog dialog, Renderer2 overlay, float x, float y, float charge)
        {
            uint count = this.counter();
            // The builder is refilled on every draw. A count of zero is formatted but not drawn.
            this.countText.Length = 0;
            this.countText.Append(count);
            if (count > 0u)
            {
                // The text is 20% of the height, aligned top-right in the inner 70% by 80% box,
                // with the 70%–100% charge alpha ramp.
                overlay.DrawTextLayout(2u, Height * 0.2f, x + Width * 0.15f, y + Height * 0.1f, Width * 0.7f, Height * 0.8f, this.countText, TextAlign.TopRight, TextStyle.Normal, new RgbaColor(192, 255, 255, 255).ScaleAlphaPercent(70f + 0.3f * charge), false, null);
            }
        }

        /// <summary>
        /// Signature of the count source: it takes no arguments and returns the number to display.
        /// </summary>
        public delegate uint CountProvider();
    }

    /// <summary>
    /// Class GearIcon
    /// </summary>
    public class GearIcon : RectItem
    {
        /// <summary>
        /// Points 0–7 form an octagon reaching ±0.5, closed by the segment 7→0. Points 8–11 and
        /// 12–15 form two narrow rectangles, each 0.15 wide, one from y −0.35 to −0.2 and one from
        /// −0.1 to 0.35.
        /// </summary>
        private static readonly float[] OutlineX = { -0.5f, -0.2f, 0.2f, 0.5f, 0.5f, 0.2f, -0.2f, -0.5f, -0.075f, 0.075f, 0.075f, -0.075f, -0.075f, 0.075f, 0.075f, -0.075f };
        private static readonly float[] OutlineY = { -0.2f, -0.5f, -0.5f, -0.2f, 0.2f, 0.5f, 0.5f, 0.2f, -0.35f, -0.35f, -0.2f, -0.2f, -0.1f, -0.1f, 0.35f, 0.35f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 0, 8, 9, 9, 10, 10, 11, 11, 8, 12, 13, 13, 14, 14, 15, 15, 12 };
        /// <summary>
        /// Dots mark only the octagon's corners.
        /// </summary>
        private static readonly int[] Dots = { 0, 1, 2, 3, 4, 5, 6, 7 };

        public GearIcon(float y)
            : base(0f, y, 24f, 24f, 128u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            // The outline size is half the width, so with Width 24 the octagon reaches 6 from the
            // centre, inside the frame, whose edges lie 9.6 from it.
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.5f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class CornerIcon
    /// </summary>
    public class CornerIcon : RectItem
    {
        public CornerIcon(float y)
            : base(0f, y, 24f, 24f, 129u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float iconAlpha = GetIconAlpha(dialog, charge);
            // Two diagonals cross between 33% and 66% of the box, with dots on all four ends and
            // the frame drawn last.
            float x1 = x + Width * 0.33f;
            float x2 = x + Width * 0.66f;
            float y1 = y + Height * 0.33f;
            float y2 = y + Height * 0.66f;
            hud.DrawGridLine(sprites, x1, y1, x2, y2, iconAlpha);
            hud.DrawGridLine(sprites, x1, y2, x2, y1, iconAlpha);
            hud.DrawDot(sprites, x1, y1, iconAlpha);
            hud.DrawDot(sprites, x2, y1, iconAlpha);
            hud.DrawDot(sprites, x1, y2, iconAlpha);
            hud.DrawDot(sprites, x2, y2, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class FlagIcon
    /// </summary>
    public class FlagIcon : RectItem
    {
        public FlagIcon(float y)
            : base(0f, y, 24f, 24f, 130u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            HudOverlayRenderer hud = GameSession.Instance.Hud;
            float iconAlpha = GetIconAlpha(dialog, charge);
            // Columns sit at 30%, 55% and 70% of the width and rows at 25%, 40% and 75% of the
            // height.
            float x1 = x + Width * 0.3f;
            float x2 = x + Width * 0.54999995f;
            float x3 = x + Width * 0.7f;
            float y1 = y + Height * 0.25f;
            float y2 = y + Height * 0.4f;
            float y3 = y + Height * 0.75f;
            // The lines form a closed five-sided outline: the top edge, a diagonal from (x2, y1)
            // to (x3, y2), and the right, bottom and left edges. A vertical and a horizontal line
            // cut off a triangle under the diagonal.
            hud.DrawGridLine(sprites, x1, y1, x2, y1, iconAlpha);
            hud.DrawGridLine(sprites, x2, y1, x3, y2, iconAlpha);
            hud.DrawGridLine(sprites, x2, y1, x2, y2, iconAlpha);
            hud.DrawGridLine(sprites, x2, y2, x3, y2, iconAlpha);
            hud.DrawGridLine(sprites, x1, y1, x1, y3, iconAlpha);
            hud.DrawGridLine(sprites, x3, y2, x3, y3, iconAlpha);
            hud.DrawGridLine(sprites, x1, y3, x3, y3, iconAlpha);
            hud.DrawDot(sprites, x1, y1, iconAlpha);
            hud.DrawDot(sprites, x2, y1, iconAlpha);
            hud.DrawDot(sprites, x2, y2, iconAlpha);
            hud.DrawDot(sprites, x3, y2, iconAlpha);
            hud.DrawDot(sprites, x1, y3, iconAlpha);
            hud.DrawDot(sprites, x3, y3, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class ArrowIcon
    /// </summary>
    public class ArrowIcon : RectItem
    {
        /// <summary>
        /// Segments trace 0→1→2→3→4→5 as an open path and 0→6→7→8→0 as a closed loop. All nine
        /// points get dots.
        /// </summary>
        private static readonly float[] OutlineX = { -0.5f, -0.5f, -0.25f, -0.15f, 0.3f, 0.3f, -0.3f, 0.5f, 0.3f };
        private static readonly float[] OutlineY = { 0.4f, -0.4f, -0.4f, -0.25f, -0.25f, -0.1f, -0.1f, -0.1f, 0.4f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 0, 6, 6, 7, 7, 8, 8, 0 };
        private static readonly int[] Dots = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

        public ArrowIcon(float y)
            : base(0f, y, 24f, 24f, 131u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.6f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class ShieldIcon
    /// </summary>
    public class ShieldIcon : RectItem
    {
        /// <summary>
        /// Points 0–4 form a closed five-sided outline with one cut corner between (−0.334, 0.5)
        /// and (−0.5, 0.334). Points 5–8 form an open three-sided shape hanging from the y −0.5
        /// edge, and 9–12 another rising from the y 0.5 edge.
        /// </summary>
        private static readonly float[] OutlineX = { -0.5f, 0.5f, 0.5f, -0.334f, -0.5f, -0.33f, -0.33f, 0.33f, 0.33f, -0.25f, -0.25f, 0.25f, 0.25f };
        private static readonly float[] OutlineY = { -0.5f, -0.5f, 0.5f, 0.5f, 0.334f, -0.5f, 0f, 0f, -0.5f, 0.5f, 0.166f, 0.166f, 0.5f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 0, 5, 6, 6, 7, 7, 8, 9, 10, 10, 11, 11, 12 };
        private static readonly int[] Dots = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

        public ShieldIcon(float y)
            : base(0f, y, 24f, 24f, 132u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.5f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class DoorIcon
    /// </summary>
    public class DoorIcon : RectItem
    {
        /// <summary>
        /// The outline resembles ShieldIcon's, but its x 0.5 edge is split into 0→1→2 and 3→4,
        /// leaving a gap between y −0.334 and −0.166. A rectangle 17→18→19→20→17 runs through that
        /// gap to x 0.666, and point 21 at (−0.25, −0.25) is joined to 17 and 20 to make a point.
        /// </summary>
        private static readonly float[] OutlineX = { -0.5f, 0.5f, 0.5f, 0.5f, 0.5f, -0.334f, -0.5f, -0.33f, -0.33f, 0.33f, 0.33f, 0.33f, 0.33f, -0.25f, -0.25f, 0.25f, 0.25f, 0f, 0.666f, 0.666f, 0f, -0.25f };
        private static readonly float[] OutlineY = { -0.5f, -0.5f, -0.334f, -0.166f, 0.5f, 0.5f, 0.334f, -0.5f, 0f, 0f, -0.166f, -0.334f, -0.5f, 0.5f, 0.166f, 0.166f, 0.5f, -0.33f, -0.33f, -0.166f, -0.166f, -0.25f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 3, 4, 4, 5, 5, 6, 6, 0, 7, 8, 8, 9, 9, 10, 11, 12, 13, 14, 14, 15, 15, 16, 17, 18, 18, 19, 19, 20, 20, 17, 17, 21, 21, 20 };
        /// <summary>
        /// Fourteen dots leave points 2, 3, 10, 11 and 17 to 20 unmarked.
        /// </summary>
        private static readonly int[] Dots = { 0, 1, 4, 5, 6, 7, 8, 9, 12, 13, 14, 15, 16, 21 };

        public DoorIcon(float y)
            : base(0f, y, 24f, 24f, 133u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.5f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class TriangleIcon
    /// </summary>
    public class TriangleIcon : RectItem
    {
        /// <summary>
        /// Three points make a triangle with its apex at +0.5 in x and its base on x −0.5, spanning
        /// ±0.5 in y.
        /// </summary>
        private static readonly float[] OutlineX = { 0.5f, -0.5f, -0.5f };
        private static readonly float[] OutlineY = { 0f, -0.5f, 0.5f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 0 };
        private static readonly int[] Dots = { 0, 1, 2 };

        public TriangleIcon(float y)
            : base(0f, y, 24f, 24f, 134u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.5f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class ShoeIcon
    /// </summary>
    public class ShoeIcon : RectItem
    {
        /// <summary>
        /// An open path 0→1→2→3→4→5, plus two spurs from point 0 to points 6 and 7, with every
        /// point dotted.
        /// </summary>
        private static readonly float[] OutlineX = { -0.5f, 0.3f, 0.5f, 0.5f, 0.3f, -0.1f, -0.3f, -0.3f };
        private static readonly float[] OutlineY = { -0.3f, -0.3f, -0.1f, 0.2f, 0.4f, 0.4f, -0.5f, -0.1f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 0, 6, 0, 7 };
        private static readonly int[] Dots = { 0, 1, 2, 3, 4, 5, 6, 7 };

        public ShoeIcon(float y)
            : base(0f, y, 24f, 24f, 135u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.5f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }

    /// <summary>
    /// Class MirroredShoeIcon
    /// </summary>
    public class MirroredShoeIcon : RectItem
    {
        /// <summary>
        /// The same table as ShoeIcon with every x offset negated, so the shape is mirrored left to
        /// right. The y offsets, segments and dots are identical.
        /// </summary>
        private static readonly float[] OutlineX = { 0.5f, -0.3f, -0.5f, -0.5f, -0.3f, 0.1f, 0.3f, 0.3f };
        private static readonly float[] OutlineY = { -0.3f, -0.3f, -0.1f, 0.2f, 0.4f, 0.4f, -0.5f, -0.1f };
        private static readonly int[] Segments = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 0, 6, 0, 7 };
        private static readonly int[] Dots = { 0, 1, 2, 3, 4, 5, 6, 7 };

        public MirroredShoeIcon(float y)
            : base(0f, y, 24f, 24f, 136u)
        {
        }

        public override void DrawWidget(Dialog dialog, SpriteBatch sprites, float x, float y, float charge)
        {
            float iconAlpha = GetIconAlpha(dialog, charge);
            PaintOutline(sprites, x + Width * 0.5f, y + Height * 0.5f, 0.5f * Width, OutlineX, OutlineY, Segments, Dots, iconAlpha);
            PaintFrame(sprites, x, y, Width, Height, iconAlpha, charge, false);
        }
    }
}
