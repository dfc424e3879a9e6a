/*
 * Draws heads-up overlay elements onto a render target: panels, buttons, gauges, bar grids, the
 * pointer, hint text, medals, bevels and outlines. Most of them pass through a shared pseudo-3D
 * camera. Callers set the camera's x/y offset, depth and outline offset through SetOffset,
 * Translate, CameraDepth and OutlineOffset, and each draw call reads those values when it runs.
 * ProjectPoint subtracts the offset and, when a depth is involved, divides by the distance to a
 * reference plane 100 units away. Its alpha-taking overload also applies ApplyDepthFade, so
 * elements fade as the camera moves in or out. The constructor builds the medal scenes and the
 * unit hexagon once, and DrawMedal and DrawGauge reuse them on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SimpleEngineDotNet;
using RetroRatRace.GameWorld.Entities;

/// <summary>
/// Holds camera state as mutable fields, so all draws made between two state changes share one
/// projection.
/// </summary>
class HudOverlayRenderer : Renderer {
    #region members

    /// <summary>
    /// Pointer distances from the origin: below MinPointerDistance the pointer is hidden, and at
    /// MaxPointerDistance or beyond its progress saturates at 1.
    /// </summary>
    const float MinPointerDistance = 8f;
    const float MaxPointerDistance = 30f;

    public const float DefaultStep = 5f;
    public const float HalfScale = 0.5f;
    /// <summary>
    /// Camera depths at which ApplyDepthFade reaches zero alpha: FarFadeDepth for negative depths
    /// and NearFadeDepth for positive ones.
    /// </summary>
    public const float FarFadeDepth = -500f;
    public const float NearFadeDepth = 90f;

    /// <summary>
    /// Subtracted from every projected point and added back by Transform, so the two move
    /// coordinates in opposite directions.
    /// </summary>
    float offsetX; // X offset of camera
    float offsetY; // Y offset of camera

    /// <summary>
    /// Zero means a flat view: ProjectPoint then only subtracts the offset unless the caller passes
    /// its own depth.
    /// </summary>
    float cameraDepth;

    /// <summary>
    /// Fixed at construction; when false, ApplyDepthFade returns alpha unchanged whatever the
    /// camera depth.
    /// </summary>
    bool fadeWithDepth;

    /// <summary>
    /// A screen-space shift added after projection by the outline methods; any nonzero length also
    /// halves their thickness and doubles their alpha.
    /// </summary>
    Vec2 outlineOffset;

    /// <summary>
    /// Six unit-scale vertices, built once and scaled per call by DrawGauge to the gauge's half
    /// extents.
    /// </summary>
    List<Vec2> hexagonPoints;

    /// <summary>
    /// One prebuilt Scene per medal value. Each draw reuses the instance and overwrites its
    /// Transform.
    /// </summary>
    Dictionary<ResultsIntermission.Medal, Scene> medalScenes;

    #endregion members

    public HudOverlayRenderer (bool fadeWithDepth) {
        this.fadeWithDepth = fadeWithDepth;

        // Vertex i starts at polar angle i*60 with radius 1. Vertices 1 and 2 then get X forced to
        // 1, and vertices 4 and 5 get X forced to -1, so they sit on the unit box's right and left
        // edges. Vertices 0 and 3 keep their polar X.
        this.hexagonPoints = new List<Vec2>(6);
        for (int index = 0; index < 6; ++index) {
            Vec2 point = new Vec2();
            point.SetPolar(index * 60f, 1f);
            if (index == 1 || index == 2) {
                point.X = 1f;
            }
            if (index == 4 || index == 5) {
                point.X = -1f;
            }
            this.hexagonPoints.Add(point);
        }

        // Capacity is the number of Medal enum values; the check after the adds relies on that
        // same count.
        medalScenes = new Dictionary<ResultsIntermission.Medal, Scene>(Enum.GetValues(typeof(ResultsIntermission.Medal)).Length);

        // none
        Scene none = new Scene();
        // None reuses the bronze node and link sizes; only the integer counts passed to BuildStar
        // differ between the four scenes.
        MedalEffect.BuildStar(none, 0.5f, 0.25f, 6u, UiMetrics.Instance.BronzeNodeSize, 7u, UiMetrics.Instance.BronzeLinkSize);
        this.medalScenes.Add(ResultsIntermission.Medal.None, none);

        // bronze
        Scene bronze = new Scene();
        MedalEffect.BuildStar(bronze, 0.5f, 0.25f, 16u, UiMetrics.Instance.BronzeNodeSize, 17u, UiMetrics.Instance.BronzeLinkSize);
        this.medalScenes.Add(ResultsIntermission.Medal.Bronze, bronze);

        // silver
        Scene silver = new Scene();
        MedalEffect.BuildStar(silver, 0.5f, 0.25f, 14u, UiMetrics.Instance.SilverNodeSize, 15u, UiMetrics.Instance.SilverLinkSize);
        this.medalScenes.Add(ResultsIntermission.Medal.Silver, silver);

        // gold
        Scene gold = new Scene();
        MedalEffect.BuildStar(gold, 0.5f, 0.25f, 12u, UiMetrics.Instance.GoldNodeSize, 13u, UiMetrics.Instance.GoldLinkSize);
        this.medalScenes.Add(ResultsIntermission.Medal.Gold, gold);

        // Add throws on duplicate keys, so the four entries are distinct. This check then throws
        // if the enum has gained a value that no scene was built for.
        if (Enum.GetValues(typeof(ResultsIntermission.Medal)).Length != this.medalScenes.Count) {
            throw new ApplicationException("Medal sprite dictionary invalid.");
        }
    }

    /// <summary>
    /// Replaces the offset outright, while Translate adds to it. Either way the new value affects
    /// every later projection and Transform call.
    /// </summary>
    public void SetOffset (float x, float y) {
        this.offsetX = x;
        this.offsetY = y;
    }
    public float OffsetX {
        get {
            return offsetX;
        }
    }
    public float OffsetY {
        get {
            return offsetY;
        }
    }
    public void Translate (float x, float y) {
        this.offsetX += x;
        this.offsetY += y;
    }

    /// <summary>
    /// The distance from the camera at which projection scale is 1. A point at total depth 200 is
    /// drawn at half size.
    /// </summary>
    public float ReferenceSize {
        get {
            return 100f;
        }
    }

    /// <summary>
    /// Positive values move toward the scene and negative values move away; see ApplyDepthFade for
    /// how each sign fades.
    /// </summary>
    public float CameraDepth {
        get {
            return cameraDepth;
        }
        set {
            cameraDepth = value;
        }
    }

    /// <summary>
    /// Kept as a value; setting it only affects later outline draws, not anything already drawn.
    /// </summary>
    public Vec2 OutlineOffset {
        get {
            return outlineOffset;
        }
        set {
            outlineOffset = value;
        }
    }

    /// <summary>
    /// Moves a box by +offset, the opposite of ProjectPoint's subtraction. For example, with offset
    /// (10, 0), X1 = 3 becomes 13.
    /// </summary>
    public BoundingBox Transform (BoundingBox bounds, bool snap = false) {
        BoundingBox result = bounds;

        result.X1 += offsetX;
        result.Y1 += offsetY;
        result.X2 += offsetX;
        result.Y2 += offsetY;

        // Each edge rounds independently to a multiple of 5. Math.Round uses banker's rounding, so
        // 12.5 becomes 12.5/5 = 2.5, rounds to 2, and yields 10.
        if (snap) {
            // snap to pixel

            result.X1 = SnapToGrid(result.X1);
            result.Y1 = SnapToGrid(result.Y1);
            result.X2 = SnapToGrid(result.X2);
            result.Y2 = SnapToGrid(result.Y2);
        }

        return result;
    }

    /// <summary>
    /// The alpha-carrying form at depth 0. With CameraDepth 0 it only subtracts the offset and
    /// leaves alpha untouched.
    /// </summary>
    void ProjectPoint (ref float x, ref float y, ref float alpha) {
        ProjectPoint(0f, ref x, ref y, ref alpha);
    }

    /// <summary>
    /// Subtracts the offset, then divides by depth + 100 - cameraDepth. Example: x = 10 with
    /// cameraDepth 50 and depth 0 gives 100*10/50 = 20. With cameraDepth 0 and depth 100 the same x
    /// gives 100*10/200 = 5. Float division means a zero denominator yields infinity or NaN rather
    /// than an exception.
    /// </summary>
    void ProjectPoint (float depth, ref float x, ref float y, ref float alpha) {
        x -= offsetX;
        y -= offsetY;
        // Skipping the divide keeps flat drawing exact: with no depth anywhere, the denominator
        // would be 100 and change nothing.
        if (cameraDepth != 0f || depth != 0f) {
            depth += ReferenceSize - cameraDepth;
            x = ReferenceSize * x / depth;
            y = ReferenceSize * y / depth;

            // Fade is applied only when projection ran, and it reads cameraDepth alone. With
            // cameraDepth 0 and a nonzero depth, alpha therefore comes back unchanged.
            alpha = this.ApplyDepthFade(alpha);
        }
    }

    /// <summary>
    /// Fades linearly from full alpha at depth 0 to zero at the two fade limits, clamping beyond
    /// them. Positive or negative camera depth selects which limit is used.
    /// </summary>
    public float ApplyDepthFade (float alpha) {
        if (fadeWithDepth) {
            if (cameraDepth < 0f) {
                if (cameraDepth <= FarFadeDepth) {
                    alpha = 0f;
                }
                else {
                    // Example: cameraDepth -250 gives (-500 + 250) / -500 = 0.5, so alpha is
                    // halved. At -500 or below the result is 0.
                    alpha = alpha * (FarFadeDepth - cameraDepth) / FarFadeDepth;
                }
            }
            else if (cameraDepth > 0f) {
                if (cameraDepth >= NearFadeDepth) {
                    alpha = 0f;
                }
                else {
                    // Example: cameraDepth 45 gives (90 - 45) / 90 = 0.5. At 90 or beyond alpha is
                    // 0.
                    alpha = alpha * (NearFadeDepth - cameraDepth) / NearFadeDepth;
                }
            }
        }

        return alpha;
    }

    /// <summary>
    /// Public counterpart without alpha, for callers that only need positions. It applies the same
    /// math as the private overloads but no fade.
    /// </summary>
    public void ProjectPoint (ref float x, ref float y) {
        ProjectPoint(0f, ref x, ref y);
    }

    /// <summary>
    /// Duplicates the projection of the alpha-taking overload, so any change to the camera math has
    /// to be made in both.
    /// </summary>
    public void ProjectPoint (float depth, ref float x, ref float y) {
        x -= offsetX;
        y -= offsetY;
        if (cameraDepth != 0f || depth != 0f) {
            depth += ReferenceSize - cameraDepth;
            x = ReferenceSize * x / depth;
            y = ReferenceSize * y / depth;
        }
    }

    /// <summary>
    /// True whenever the camera has left the flat plane; a caller-supplied depth alone does not set
    /// it.
    /// </summary>
    public bool HasCameraDepth {
        get {
            return cameraDepth != 0f;
        }
    }

    /// <summary>
    /// Draws a faint halo: base alpha 0.1, faded by depth, at 2.75 times the given size.
    /// </summary>
    public void DrawGlowDot (IRenderTarget target, float x, float y, float size) {
        float alpha = 0.1f;
        ProjectPoint(ref x, ref y, ref alpha);

        target.DrawQuad(4u, x, y, size * 2.75f, new RgbaColor(1f, 1f, 1f, alpha));
    }

    /// <summary>
    /// Layers four quads at one point. Only coreAlpha goes through projection and fade; the ring,
    /// inner and outer layers keep their intensity-derived alpha.
    /// </summary>
    public void DrawGlow (IRenderTarget target, float x, float y, float size, float intensity, float phase) {
        float coreAlpha = 0.0f + intensity * 0.75f;
        float ringAlpha = 0.0f + intensity * 1.00f;
        float innerAlpha = intensity * 0.50f;
        float outerAlpha = intensity * 0.075f;
        // Drives the two sprite-4 layers. With phase 1 and intensity 0.5, spread is 0.5, so the
        // inner quad is size*3 and the outer is size*6. A negative spread shrinks them.
        float spread = phase - intensity;

        // Projection happens once, so all four layers share the same screen center.
        ProjectPoint(ref x, ref y, ref coreAlpha);

        target.DrawQuad(2u, x, y, size * 2.5f * (1.0f + intensity * 0.15f), new RgbaColor(1.0f, 1.0f, 1.0f, coreAlpha));
        target.DrawQuad(3u, x, y, size * 3.5f * (1.0f + intensity * 0.50f), new RgbaColor(0.0f, 1.0f, 1.0f, ringAlpha));
        target.DrawQuad(4u, x, y, size * (2f + 2f * spread), new RgbaColor(0.5f, 1.0f, 1.0f, innerAlpha));
        target.DrawQuad(4u, x, y, size * (3f + 6f * spread), new RgbaColor(1.0f, 1.0f, 1.0f, outerAlpha));
    }

    /// <summary>
    /// Only the first endpoint carries alpha through the fade. Because the fade depends on
    /// cameraDepth alone, the second endpoint would get the same factor anyway.
    /// </summary>
    public void DrawStretched (IRenderTarget target, uint sprite, float x1, float y1, float x2, float y2, float width) {
        float alpha = 1f;
        ProjectPoint(ref x1, ref y1, ref alpha);
        // The public, alpha-free overload, so the fade is not applied a second time.
        this.ProjectPoint(ref x2, ref y2);
        target.DrawStretched(sprite, x1, y1, x2, y2, width, new RgbaColor(alpha));
    }

    public void DrawQuad (IRenderTarget target, uint sprite, float x, float y, float size) {
        float alpha = 1f;
        ProjectPoint(ref x, ref y, ref alpha);
        target.DrawQuad(sprite, x, y, size, new RgbaColor(alpha));
    }

    public void DrawStretched (IRenderTarget target, uint sprite, float x1, float y1, float x2, float y2, float width, RgbaColor color) {
        float alpha = color.AlphaF;
        ProjectPoint(ref x1, ref y1, ref alpha);
        this.ProjectPoint(ref x2, ref y2);
        color = new RgbaColor(color.RedF, color.GreenF, color.BlueF, alpha);
        target.DrawStretched(sprite, x1, y1, x2, y2, width, color);
    }

    /// <summary>
    /// Each end keeps its own alpha, and both are faded by the same cameraDepth factor, so the
    /// gradient ratio is preserved.
    /// </summary>
    public void DrawStretched (IRenderTarget target, uint sprite, float x1, float y1, float x2, float y2, float width, RgbaColor startColor, RgbaColor endColor) {
        float startAlpha = startColor.AlphaF;
        float endAlpha = endColor.AlphaF;
        ProjectPoint(ref x1, ref y1, ref startAlpha);
        ProjectPoint(ref x2, ref y2, ref endAlpha);
        startColor = new RgbaColor(startColor.RedF, startColor.GreenF, startColor.BlueF, startAlpha);
        endColor = new RgbaColor(endColor.RedF, endColor.GreenF, endColor.BlueF, endAlpha);
        target.DrawStretched(sprite, x1, y1, x2, y2, width, startColor, endColor);
    }

    public void DrawQuad (IRenderTarget target, uint sprite, float x, float y, float size, RgbaColor color) {
        float alpha = color.AlphaF;
        ProjectPoint(ref x, ref y, ref alpha);
        color = new RgbaColor(color.RedF, color.GreenF, color.BlueF, alpha);
        target.DrawQuad(sprite, x, y, size, color);
    }

    /// <summary>
    /// Draws four edges through DrawStretched, so each edge's endpoints are projected separately.
    /// Width and height are in pre-projection units.
    /// </summary>
    public void DrawOutline (IRenderTarget target, uint sprite, float x, float y, float width, float height, float thickness, RgbaColor color) {
        DrawStretched(target, sprite, x, y, x + width, y, thickness, color);
        DrawStretched(target, sprite, x, y + height, x + width, y + height, thickness, color);
        DrawStretched(target, sprite, x, y, x, y + height, thickness, color);
        DrawStretched(target, sprite, x + width, y, x + width, y + height, thickness, color);
    }

    /// <summary>
    /// Draws a rectangle pushed back by depth. When depth is positive, the projected corners are
    /// clamped into the same rectangle projected at depth 0. Otherwise the corners get cross
    /// markers and all four sides are drawn unclamped. Clamping assumes x1 &lt;= x2 and y1 &lt;=
    /// y2.
    /// </summary>
    public void DrawBar (IRenderTarget target, float x1, float y1, float x2, float y2, float depth, float alpha) {
        float minX = x1;
        float minY = y1;
        float maxX = x2;
        float maxY = y2;
        // Only a positive depth clamps. For zero or negative depth the min/max copies stay
        // unprojected and are used only in the always-true side tests below.
        bool clamp = depth > 0f;
        if (clamp) {
            // Computes the depth-0 frame used as clamp limits. When cameraDepth is nonzero this
            // call also fades alpha, and the depth call after it can fade again.
            ProjectPoint(0f, ref minX, ref minY, ref alpha);
            this.ProjectPoint(0f, ref maxX, ref maxY);
        }
        // Projects the actual bar corners at the requested depth. Example: with offset 0,
        // cameraDepth 0 and depth 100, the box (-50,-50)-(50,50) projects to (-25,-25)-(25,25).
        ProjectPoint(depth, ref x1, ref y1, ref alpha);
        this.ProjectPoint(depth, ref x2, ref y2);
        // Pulls each projected coordinate back into the depth-0 frame, so a bar projected wider
        // than the frame cannot extend beyond it.
        if (clamp) {
            // limit to specified bounds

            if (x1 < minX) {
                x1 = minX;
            }
            if (x1 > maxX) {
                x1 = maxX;
            }
            if (x2 < minX) {
                x2 = minX;
            }
            if (x2 > maxX) {
                x2 = maxX;
            }
            if (y1 < minY) {
                y1 = minY;
            }
            if (y1 > maxY) {
                y1 = maxY;
            }
            if (y2 < minY) {
                y2 = minY;
            }
            if (y2 > maxY) {
                y2 = maxY;
            }
        }
        else {
            // don't limit to specified bounds; lines into "infinite" are going to extend far off and cause artifacts, so cross out instead
            target.DrawQuad(10u, x1, y1, UiMetrics.FrameCornerSize, new RgbaColor(alpha));
            // Sprite-10 corner markers at all four projected corners mark where the frame ends,
            // since no clamping bounds it.
            target.DrawQuad(10u, x2, y1, UiMetrics.FrameCornerSize, new RgbaColor(alpha));
            target.DrawQuad(10u, x1, y2, UiMetrics.FrameCornerSize, new RgbaColor(alpha));
            target.DrawQuad(10u, x2, y2, UiMetrics.FrameCornerSize, new RgbaColor(alpha));
        }

        // sides
        if (y1 > minY || !clamp) {
            // When clamped, a side is drawn only if it lies strictly inside the frame; a side
            // pinned onto the frame's edge is skipped. In the (-25,-25)-(25,25) example all four
            // sides are drawn.
            target.DrawStretched(11u, x1, y1, x2, y1, UiMetrics.FrameLineWidth, new RgbaColor(alpha));
        }
        if (y2 < maxY || !clamp) {
            target.DrawStretched(11u, x1, y2, x2, y2, UiMetrics.FrameLineWidth, new RgbaColor(alpha));
        }
        if (x1 > minX || !clamp) {
            target.DrawStretched(11u, x1, y1, x1, y2, UiMetrics.FrameLineWidth, new RgbaColor(alpha));
        }
        if (x2 < maxX || !clamp) {
            target.DrawStretched(11u, x2, y1, x2, y2, UiMetrics.FrameLineWidth, new RgbaColor(alpha));
        }
    }

    /// <summary>
    /// Centers the medal in the given box and builds a matrix of Y-rotation, then width/height
    /// scale, then translation. It then draws the medal's scene either through the camera or flat.
    /// </summary>
    public void DrawMedal (IRenderTarget target, float x, float y, float width, float height, float depth, float angle, float alpha, ResultsIntermission.Medal medal, bool useCamera) {
        // center x and y
        x += width * 0.5f;
        y += height * 0.5f;

        // set up draw matrix 

        AffineMatrix matrix = new AffineMatrix();
        matrix.SetIdentity();
        matrix.RotateY(angle);
        matrix.Scale(width, height, 1f);
        if (useCamera) {
            // Uses the same denominator as ProjectPoint (depth + 100 - cameraDepth) as the Z
            // translation, so camera-drawn medals line up with projected overlay points.
            matrix.Translate(x - this.OffsetX, y - this.OffsetY, depth + this.ReferenceSize - this.CameraDepth);
        }
        else {
            matrix.Translate(x, y, 0);
        }

        // Starts with the None scene. The indexer throws for a value with no entry, such as an
        // out-of-range cast, and the catch then keeps this fallback.
        Scene scene = this.medalScenes[ResultsIntermission.Medal.None];
        try {
            scene = medalScenes[medal];
        }
        catch (Exception) {
            // ignore
        }
        // The scene object is shared across calls, so Transform must be set before the apply step
        // and Draw on every call; a stale matrix from an earlier draw would otherwise be used.
        scene.Transform = matrix;

        // Only the camera path fades alpha, and it uses the same cameraDepth fade as the 2D
        // methods.
        if (useCamera) {
            scene.ApplyCamera(this.ReferenceSize, false);

            alpha = this.ApplyDepthFade(alpha);
        }
        else {
            scene.ApplyTransform();
        }

        scene.Draw(target, alpha);
    }

    /// <summary>
    /// Draws a projected rectangle at -depth and, when extrusion is nonzero, a second rectangle at
    /// -(depth + extrusion). Four gradient lines join the matching corners, running from color to
    /// extrusionColor.
    /// </summary>
    public void DrawDepthBox (IRenderTarget target, float x1, float y1, float x2, float y2, float depth, float extrusion, RgbaColor color, RgbaColor extrusionColor) {
        float alpha = color.AlphaF;
        float farX1 = x1;
        float farY1 = y1;
        float farX2 = x2;
        float farY2 = y2;
        // The far-corner copies were taken before this call, because the projection overwrites
        // x1..y2 in place.
        ProjectPoint(-depth, ref x1, ref y1, ref alpha);
        this.ProjectPoint(-depth, ref x2, ref y2);
        color.AlphaF = alpha;

        // simple
        target.DrawStretched(7u, x1, y1, x2, y1, UiMetrics.FrameLineWidth, color);
        target.DrawStretched(7u, x1, y2, x2, y2, UiMetrics.FrameLineWidth, color);
        target.DrawStretched(7u, x1, y1, x1, y2, UiMetrics.FrameLineWidth, color);
        target.DrawStretched(7u, x2, y1, x2, y2, UiMetrics.FrameLineWidth, color);

        // directional
        if (extrusion != 0f) {
            float farAlpha = extrusionColor.AlphaF;

            // The far rectangle's alpha is faded separately from the near one, starting from
            // extrusionColor's own alpha.
            ProjectPoint(-(depth + extrusion), ref farX1, ref farY1, ref farAlpha);
            this.ProjectPoint(-(depth + extrusion), ref farX2, ref farY2);
            extrusionColor.AlphaF = farAlpha;
            target.DrawStretched(7u, farX1, farY1, farX2, farY1, UiMetrics.FrameLineWidth, extrusionColor);
            target.DrawStretched(7u, farX1, farY2, farX2, farY2, UiMetrics.FrameLineWidth, extrusionColor);
            target.DrawStretched(7u, farX1, farY1, farX1, farY2, UiMetrics.FrameLineWidth, extrusionColor);
            target.DrawStretched(7u, farX2, farY1, farX2, farY2, UiMetrics.FrameLineWidth, extrusionColor);

            // connecting
            target.DrawStretched(7u, x1, y1, farX1, farY1, UiMetrics.FrameLineWidth, color, extrusionColor);
            target.DrawStretched(7u, x2, y1, farX2, farY1, UiMetrics.FrameLineWidth, color, extrusionColor);
            target.DrawStretched(7u, x1, y2, farX1, farY2, UiMetrics.FrameLineWidth, color, extrusionColor);
            target.DrawStretched(7u, x2, y2, farX2, farY2, UiMetrics.FrameLineWidth, color, extrusionColor);
        }
    }

    /// <summary>
    /// Draws a four-sided panel frame with a corner quad at each corner. When useCamera is false,
    /// coordinates and alpha pass through unchanged.
    /// </summary>
    public void DrawPanel (IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, bool useCamera) {
        // Projecting only the two opposite corners keeps the panel axis-aligned on screen. The
        // second call is alpha-free so the fade is applied once.
        if (useCamera) {
            // handle camera rotation & offset

            ProjectPoint(ref x1, ref y1, ref alpha);

            this.ProjectPoint(ref x2, ref y2);
        }

        // sides
        
        RgbaColor lineColor = new RgbaColor(color, alpha);

        target.DrawStretched(7u, x1, y1, x2, y1, thickness, lineColor);
        target.DrawStretched(7u, x1, y2, x2, y2, thickness, lineColor);
        target.DrawStretched(7u, x1, y1, x1, y2, thickness, lineColor);
        target.DrawStretched(7u, x2, y1, x2, y2, thickness, lineColor);

        // corners
        
        target.DrawQuad(6u, x1, y1, cornerSize, lineColor);
        target.DrawQuad(6u, x2, y1, cornerSize, lineColor);
        target.DrawQuad(6u, x1, y2, cornerSize, lineColor);
        target.DrawQuad(6u, x2, y2, cornerSize, lineColor);
    }

    /// <summary>
    /// Draws a diamond whose vertices are the midpoints of the box's edges, with an optional
    /// vertical divider and corner quads at the four vertices.
    /// </summary>
    public void DrawButton (IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, bool showDivider, bool useCamera) {
        if (useCamera) {
            // handle camera rotation & offset

            ProjectPoint(ref x1, ref y1, ref alpha);

            this.ProjectPoint(ref x2, ref y2);
        }

        // midpoints

        float midX = x1 + (x2 - x1) * 0.5f;
        // Example: box (0,0)-(10,20) gives midX 5 and midY 10, so the vertices are (5,0), (10,10),
        // (5,20) and (0,10).
        float midY = y1 + (y2 - y1) * 0.5f;

        // sides

        RgbaColor lineColor = new RgbaColor(color, alpha);

        // The edges go top, right, bottom, left in turn, each ending where the next begins, so the
        // outline closes.
        target.DrawStretched(7u, midX, y1, x2, midY, thickness, lineColor);
        target.DrawStretched(7u, x2, midY, midX, y2, thickness, lineColor);
        target.DrawStretched(7u, midX, y2, x1, midY, thickness, lineColor);
        target.DrawStretched(7u, x1, midY, midX, y1, thickness, lineColor);

        // middle

        if (showDivider) {
            // The divider always uses FrameLineWidth rather than the caller's thickness.
            target.DrawStretched(7u, midX, y1, midX, y2, UiMetrics.FrameLineWidth, lineColor);
        }

        // corners

        target.DrawQuad(6u, midX, y1, cornerSize, lineColor);
        target.DrawQuad(6u, x2, midY, cornerSize, lineColor);
        target.DrawQuad(6u, midX, y2, cornerSize, lineColor);
        target.DrawQuad(6u, x1, midY, cornerSize, lineColor);
    }

    /// <summary>
    /// Draws the unit hexagon scaled into the box, plus a spinner dot whose angle follows progress.
    /// </summary>
    public void DrawGauge (IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, RgbColor spinnerColor, float progress, bool useCamera) {
        if (useCamera) {
            // handle camera rotation & offset

            ProjectPoint(ref x1, ref y1, ref alpha);

            this.ProjectPoint(ref x2, ref y2);
        }

        // sides

        RgbaColor lineColor = new RgbaColor(color, alpha);
        RgbaColor spinnerLineColor = new RgbaColor(spinnerColor, alpha);

        // The hexagon's unit coordinates are scaled by these half extents, so vertices at X = ±1
        // land exactly on the box's left and right edges.
        float halfWidth = (x2 - x1) * 0.5f;
        float halfHeight = (y2 - y1) * 0.5f;
        float centerX = x1 + halfWidth;
        float centerY = y1 + halfHeight;

        // Starting from the last vertex makes the first segment join vertex 5 to vertex 0, which
        // closes the shape. Drawing the corner at "previous" then covers each vertex exactly once.
        var previous = this.hexagonPoints[this.hexagonPoints.Count - 1];
        foreach (Vec2 point in this.hexagonPoints) {
            // hexa lines

            target.DrawStretched(7u, centerX + previous.X * halfWidth, centerY + previous.Y * halfHeight, centerX + point.X * halfWidth, centerY + point.Y * halfHeight, thickness, lineColor);

            // hexa corners

            target.DrawQuad(6u, centerX + previous.X * halfWidth, centerY + previous.Y * halfHeight, cornerSize, lineColor);

            // Vec2 is copied here, so the stored hexagon points are never modified.
            previous = point;
        }

        // spinner

        Vec2 spinner = new Vec2();
        // A full turn per unit of progress, negated. Progress 0 and 1 give the same position, and
        // the spinner sits on an ellipse at half the hexagon's extents.
        spinner.SetPolar(-360f * progress, 1f);
        spinner.X = spinner.X * (halfWidth * 0.5f);
        spinner.Y = spinner.Y * (halfHeight * 0.5f);

        target.DrawQuad(6u, centerX + spinner.X, centerY + spinner.Y, cornerSize * 1.5f, spinnerLineColor);
    }

    /// <summary>
    /// Draws a framed column of barCount horizontal bars. The first activeBars of them, counted up
    /// from y2, are drawn in the frame color, and they are optionally highlighted.
    /// </summary>
    public void DrawGrid (IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, RgbColor barColor, int barCount, int activeBars, bool highlightActive, bool useCamera) {
        // One more slot than bars, so the bars leave equal gaps above and below. A barCount of 0
        // gives one slot and draws only the frame.
        int slots = barCount + 1;
        if (useCamera) {
            // handle camera rotation & offset

            ProjectPoint(ref x1, ref y1, ref alpha);

            this.ProjectPoint(ref x2, ref y2);
        }

        // sides

        float height = y2 - y1;
        // Example: y1 = 0, y2 = 40 and barCount 3 give slots 4 and spacing 10, placing bars at y =
        // 30, 20 and 10.
        float spacing = height / slots; // bar+spacing height

        RgbaColor frameColor = new RgbaColor(color, alpha);

        target.DrawStretched(7u, x1, y1, x2, y1, thickness, frameColor);
        target.DrawStretched(7u, x1, y2, x2, y2, thickness, frameColor);
        target.DrawStretched(7u, x1, y1, x1, y2, thickness, frameColor);
        target.DrawStretched(7u, x2, y1, x2, y2, thickness, frameColor);

        // corners

        target.DrawQuad(6u, x1, y1, cornerSize, frameColor);
        target.DrawQuad(6u, x2, y1, cornerSize, frameColor);
        target.DrawQuad(6u, x1, y2, cornerSize, frameColor);
        target.DrawQuad(6u, x2, y2, cornerSize, frameColor);

        // bars

        RgbaColor inactiveColor = new RgbaColor(barColor, alpha * 0.65f);
        RgbaColor activeColor = new RgbaColor(barColor, alpha);

        for (int bar = 0; bar < barCount; ++bar) {
            // Bars are inset 1.25 units from each side so their end quads sit inside the frame.
            float left = x1 + 1.25f;
            float right = x2 - 1.25f;

            // Bar 0 is nearest y2 and later bars step toward y1.
            float barY = y2 - (bar + 1) * spacing;

            // Active bars draw their base line in the frame color; inactive ones use barColor at
            // 65% alpha.
            RgbaColor stateColor = activeBars > bar ? frameColor : inactiveColor; // set active state

            target.DrawStretched(7u, left, barY, right, barY, thickness, stateColor);
            target.DrawQuad(6u, left, barY, cornerSize, stateColor);
            target.DrawQuad(6u, right, barY, cornerSize, stateColor);

            // The highlight is a second, double-thickness sprite-8 line in full-alpha barColor,
            // with larger end quads, laid over the active bar.
            if (activeBars > bar) {
                if (highlightActive) {
                    // active content
                    target.DrawStretched(8u, left, barY, right, barY, thickness * 2f, activeColor);
                    target.DrawQuad(6u, left, barY, cornerSize * 1.5f, activeColor);
                    target.DrawQuad(6u, right, barY, cornerSize * 1.5f, activeColor);
                }
            }
        }
    }

    /// <summary>
    /// (x, y) is measured from the origin, not from the camera offset. Near the origin the player's
    /// body is drawn instead of the pointer.
    /// </summary>
    public void DrawPointer (IRenderTarget target, float x, float y, float fade, RenderFlags flags, bool active) {
        float distance = MathUtil.Magnitude(x, y);

        // The body is also drawn while fade is above 0.5 and the SkipLeftPanels bit is clear, so
        // it can appear together with a far-out pointer.
        if (distance < MinPointerDistance || (fade > 0.50f && (flags & RenderFlags.SkipLeftPanels) != RenderFlags.SkipLeftPanels)) {
            GameSession.Instance.Player.DrawBody(target);
        }

        // Reads mouse button 1 directly each frame. "pressed" changes the pointer's look only when
        // "active" is also true.
        if (distance >= MinPointerDistance) {
            bool pressed = SessionRunner.Instance.Source.IsControlDown(SimpleEngineDotNet.FixedControl.MouseButton1);
            float angle = MathUtil.AngleOf(x, y);

            DrawPointerCenter(target, x, y, active, pressed);
            // Example: distance 19 gives progress (19 - 8) / 22 = 0.5, so the arms are 4 units
            // long. At distance 30 or more they reach 6.
            float length = 2f + 4f * GetProgress(distance);

            // The two arms are drawn at the pointer's angle ±120 degrees from its center, forming
            // an arrowhead pointing away from the origin.
            DrawPointerLine(target, x, y, x + MathUtil.SinOffset(angle - 120f, length), y + MathUtil.CosOffset(angle - 120f, length), active, pressed);
            DrawPointerLine(target, x, y, x + MathUtil.SinOffset(angle + 120f, length), y + MathUtil.CosOffset(angle + 120f, length), active, pressed);
        }
    }

    /// <summary>
    /// Draws up to four text hint panels, each a gradient quad sized to its measured text. Flag
    /// bits in flags skip individual panels, and fade scales every color.
    /// </summary>
    public void DrawHintPanels (Renderer2 renderer, float fade, RenderFlags flags) {
        uint distanceText = 198u;
        uint speedText = 197u;
        uint leftControlsText = 193u;
        uint rightControlsText = 194u;
        // The wide-screen text ids replace all four defaults at once.
        if (SessionRunner.Instance.ActiveConsole.IsWideScreen) {
            distanceText = 196u;
            speedText = 195u;
            leftControlsText = 191u;
            rightControlsText = 192u;
        }

        // colors
        RgbaColor gradient1 = new RgbaColor(2, 8, 8, 192).ScaleAlpha(fade);
        RgbaColor gradient2 = new RgbaColor(2, 6, 6, 160).ScaleAlpha(fade);
        RgbaColor gradient3 = new RgbaColor(1, 2, 2, 128).ScaleAlpha(fade);
        RgbaColor gradient4 = new RgbaColor(1, 4, 4, 96).ScaleAlpha(fade);

        // text
        float padding = 1.5f; // padding
        uint font = 3u;
        float measureSize = 10f;
        // Text shrinks as fade grows (fade 1 gives 8), while boxes are still measured at size 10,
        // so the text stays inside its box.
        float textSize = measureSize * (1f - fade * 0.2f);

        // Both this panel and the next are skipped when the SkipLeftPanels bit is set.
        if ((flags & RenderFlags.SkipLeftPanels) != RenderFlags.SkipLeftPanels) {
            Vec2 position = new Vec2();
            // Placed 45 units from the origin, opposite the session's start angle, with Y squeezed
            // to 75%. The next panel sits 75 units out along the start angle itself.
            position.SetPolar(GameSession.Instance.StartAngle - 180f, 45f);
            position.Y = position.Y * 0.75f;
            uint text = distanceText;
            float width = renderer.MeasureTextWidth(font, measureSize, text, null);
            float height = renderer.MeasureTextHeight(font, measureSize, text);
            float left = position.X - width * 0.5f;
            float top = position.Y - height * 0.5f;
            renderer.DrawGradientQuad(left - padding, top, width + padding * 2f, height, TextStyle.Normal, gradient1, gradient2, gradient3, gradient4);
            renderer.DrawTextAligned(font, textSize, left, top, width, height, text, TextAlign.Center, TextStyle.Normal, new RgbaColor(224, 255, 255, 192).ScaleAlpha(fade), null);
        }
        if ((flags & RenderFlags.SkipLeftPanels) != RenderFlags.SkipLeftPanels) {
            Vec2 position = new Vec2();
            position.SetPolar(GameSession.Instance.StartAngle, 75f);
            position.Y = position.Y * 0.75f;
            uint text = speedText;
            float width = renderer.MeasureTextWidth(font, measureSize, text, null);
            float height = renderer.MeasureTextHeight(font, measureSize, text);
            float left = position.X - width * 0.5f;
            float top = position.Y - height * 0.5f;
            renderer.DrawGradientQuad(left - padding, top, width + padding * 2f, height, TextStyle.Normal, gradient1, gradient2, gradient3, gradient4);
            renderer.DrawTextAligned(font, textSize, left, top, width, height, text, TextAlign.Center, TextStyle.Normal, new RgbaColor(224, 255, 255, 192).ScaleAlpha(fade), null);
        }

        // controls
        if ((flags & RenderFlags.SkipRightPanels) != RenderFlags.SkipRightPanels) {
            // This block is gated on SkipRightPanels and the next on SkipLeftPanels. Both anchor
            // to the renderer's top edge rather than to polar positions.
            uint text = leftControlsText;
            float width = renderer.MeasureTextWidth(font, measureSize, text, null);
            float height = renderer.MeasureTextHeight(font, measureSize, text);
            float left = renderer.Bounds.Left + LayoutConstants.HeaderHeight * 1.1f;
            float top = renderer.Bounds.Top + LayoutConstants.HeaderHeight * 0.25f;
            renderer.DrawGradientQuad(left - padding, top, width + padding * 2f, height, TextStyle.Normal, gradient1, gradient2, gradient3, gradient4);
            renderer.DrawTextAligned(font, textSize, left, top, width, height, text, TextAlign.Center, TextStyle.Normal, new RgbaColor(0xff, 64, 48, 224).ScaleAlpha(fade), null);
        }
        if ((flags & RenderFlags.SkipLeftPanels) != RenderFlags.SkipLeftPanels) {
            uint text = rightControlsText;
            float width = renderer.MeasureTextWidth(font, measureSize, text, null);
            float height = renderer.MeasureTextHeight(font, measureSize, text);
            // Right-aligned: the box's right edge sits 1.1 header heights in from the bounds'
            // right edge, mirroring the left panel's inset.
            float left = renderer.Bounds.Right - LayoutConstants.HeaderHeight * 1.1f - width;
            float top = renderer.Bounds.Top + LayoutConstants.HeaderHeight * 0.25f;
            renderer.DrawGradientQuad(left - padding, top, width + padding * 2f, height, TextStyle.Normal, gradient1, gradient2, gradient3, gradient4);
            renderer.DrawTextAligned(font, textSize, left, top, width, height, text, TextAlign.Center, TextStyle.Normal, new RgbaColor(0xff, 255, 255, 192).ScaleAlpha(fade), null);
        }
    }

    /// <summary>
    /// Draws a centered text block along the bottom of the renderer's bounds over a full-width dark
    /// gradient band. Colors scale with fade, and text shrinks by up to 20%.
    /// </summary>
    public void DrawTextBlock (Renderer2 renderer, System.Text.StringBuilder text, float fade) {
        uint font = 3u;
        float measureSize = 18f;
        float textSize = measureSize * (1f - fade * 0.2f);
        float lineSpacing = 2f;
        float width = renderer.MeasureTextWidth(font, measureSize, text, lineSpacing);
        // The band is twice the measured text height, which leaves room below the top-left-aligned
        // text.
        float height = renderer.MeasureTextHeight(font, measureSize, text) * 2f;
        float left = renderer.Bounds.Left + (renderer.Bounds.Width - width) / 2f;
        // The block is bottom-anchored, so taller text extends upward from the bottom edge.
        float top = renderer.Bounds.Bottom - height;

        RgbaColor fadeTop = new RgbaColor(0, 0, 0, 64).ScaleAlpha(fade);
        RgbaColor fadeBottom = new RgbaColor(0, 4, 4, 0xff).ScaleAlpha(fade);
        // The top two corners use the faint color and the bottom two the dense one, darkening
        // toward the bottom edge.
        renderer.DrawGradientQuad(renderer.Bounds.Left, top, renderer.Bounds.Width, renderer.Bounds.Bottom - top, TextStyle.Normal, fadeTop, fadeTop, fadeBottom, fadeBottom);
        
        renderer.DrawTextLayout(font, textSize, left, top, width, height, text, TextAlign.TopLeft, TextStyle.Normal, new RgbaColor(160, 255, 255, 224).ScaleAlpha(fade), false, lineSpacing);
    }

    /// <summary>
    /// Draws four lines radiating from the origin, leaving a 30-unit gap around it. Each line's
    /// alpha is 1 at its outer end and 0.1 next to the gap. Horizontal lines reach the bounds'
    /// edges, and vertical lines stop at ±100.
    /// </summary>
    public void DrawCrosshair (Renderer2 renderer, IRenderTarget target) {
        const float gap = 30f;

        // left horizontal
        this.DrawDualLine(target, renderer.Bounds.Left, 0f, 0f - gap, 0f, 1f, 0.1f);

        // right horizontal
        this.DrawDualLine(target, gap, 0f, renderer.Bounds.Right, 0f, 0.1f, 1f);

        // bottom vertical
        this.DrawDualLine(target, 0f, -100f, 0f, 0f - gap, 1f, 0.1f);

        // top vertical
        this.DrawDualLine(target, 0f, gap, 0f, 100f, 0.1f, 1f);
    }

    /// <summary>
    /// This and the next two helpers draw in raw coordinates; they bypass projection and fade.
    /// </summary>
    public void DrawGridLine (IRenderTarget target, float x1, float y1, float x2, float y2, float alpha) {
        target.DrawStretched(3u, x1, y1, x2, y2, UiMetrics.ThinLineWidth, new RgbaColor(alpha));
    }

    public void DrawDot (IRenderTarget target, float x, float y, float alpha) {
        target.DrawQuad(2u, x, y, UiMetrics.DotSize, new RgbaColor(alpha));
    }

    /// <summary>
    /// Alpha is interpolated along the line from startAlpha to endAlpha.
    /// </summary>
    public void DrawDualLine (IRenderTarget target, float x1, float y1, float x2, float y2, float startAlpha, float endAlpha) {
        target.DrawStretched(3u, x1, y1, x2, y2, UiMetrics.ThinLineWidth, new RgbaColor(startAlpha), new RgbaColor(endAlpha));
    }

    /// <summary>
    /// Each bevel passes its light and shade colors to DrawRectGradient in a different corner
    /// order. Only the order and the color pair vary among the five methods.
    /// </summary>
    public void DrawFlatBevel (IRenderTarget target, float x1, float y1, float x2, float y2, float alpha = 0.5f) {
        RgbaColor light = BevelLight(alpha);
        RgbaColor shade = BevelShade(alpha);
        target.DrawRectGradient(7u, x1, y1, x2, y2, light, shade, shade, shade);
    }

    public void DrawSideBevel (IRenderTarget target, float x1, float y1, float x2, float y2, float alpha = 0.5f) {
        RgbaColor light = BevelLight(alpha);
        RgbaColor shade = BevelShade(alpha);
        target.DrawRectGradient(7u, x1, y1, x2, y2, shade, light, shade, shade);
    }

    /// <summary>
    /// Light and shade alternate across the four corners; DrawAltCheckerBevel swaps which corners
    /// get which.
    /// </summary>
    public void DrawCheckerBevel (IRenderTarget target, float x1, float y1, float x2, float y2, float alpha = 0.5f) {
        RgbaColor light = CheckerLight(alpha);
        RgbaColor shade = CheckerShade(alpha);
        target.DrawRectGradient(7u, x1, y1, x2, y2, light, shade, light, shade);
    }

    public void DrawAltCheckerBevel (IRenderTarget target, float x1, float y1, float x2, float y2, float alpha = 0.5f) {
        RgbaColor light = CheckerLight(alpha);
        RgbaColor shade = CheckerShade(alpha);
        target.DrawRectGradient(7u, x1, y1, x2, y2, shade, light, shade, light);
    }

    public void DrawSolidBevel (IRenderTarget target, float x1, float y1, float x2, float y2, float alpha = 0.5f) {
        RgbaColor light = CheckerLight(alpha);
        RgbaColor shade = CheckerShade(alpha);
        target.DrawRectGradient(7u, x1, y1, x2, y2, light, shade, shade, shade);
    }

    /// <summary>
    /// Defaults to thickness 1 and white at 0.8 alpha.
    /// </summary>
    public void DrawOutlineLine (Renderer2 renderer, float x1, float y1, float x2, float y2, bool useCamera) {
        DrawOutlineLine(renderer, x1, y1, x2, y2, useCamera, 1, new RgbaColor(1, 1, 1, 0.8f));
    }

    public void DrawOutlineLine (Renderer2 renderer, float x1, float y1, float x2, float y2, bool useCamera, float thickness, RgbaColor color) {
        // Any nonzero outline offset halves the thickness and doubles the alpha for this line.
        if (outlineOffset.Length != 0f) {
            color = new RgbaColor(color.RedF, color.GreenF, color.BlueF, color.AlphaF * 2f);
            thickness *= 0.5f;
        }
        if (useCamera) {
            this.ProjectPoint(ref x1, ref y1);
            this.ProjectPoint(ref x2, ref y2);
        }
        // The offset is added after projection, so it shifts the line by a fixed screen amount
        // regardless of camera depth.
        x1 += outlineOffset.X;
        y1 += outlineOffset.Y;
        x2 += outlineOffset.X;
        y2 += outlineOffset.Y;
        renderer.DrawStretched(7u, 5u, x1, y1, x2, y2, UiMetrics.ImageLineWidth * thickness, TextStyle.Normal, color);
    }

    public void DrawOutlineRect (Renderer2 renderer, float x, float y, float width, float height, bool useCamera, float thickness, RgbaColor color) {
        DrawOutlineLine(renderer, x, y, x + width, y, useCamera, thickness, color); // top
        DrawOutlineLine(renderer, x, y + height, x + width, y + height, useCamera, thickness, color); // bottom
        DrawOutlineLine(renderer, x, y, x, y + height, useCamera, thickness, color); // left
        DrawOutlineLine(renderer, x + width, y, x + width, y + height, useCamera, thickness, color); // right
    }

    /// <summary>
    /// Like DrawOutlineLine, but this path projects through the fading overload, so depth fade also
    /// lowers alpha.
    /// </summary>
    public void DrawOutlinePoint (Renderer2 renderer, float x, float y, bool useCamera, float size, RgbaColor color) {
        float alpha = color.AlphaF;
        // Mirrors the outline-line rule: a nonzero offset halves the point's size and doubles its
        // alpha.
        if (outlineOffset.Length != 0f) {
            alpha *= 2f;
            size *= 0.5f;
        }
        if (useCamera) {
            this.ProjectPoint(ref x, ref y, ref alpha);
        }
        x += outlineOffset.X;
        y += outlineOffset.Y;
        color = new RgbaColor(color.RedF, color.GreenF, color.BlueF, alpha);
        renderer.DrawCell(7u, 4u, x, y, UiMetrics.ImageCellSize * size, TextStyle.Normal, color);
    }

    /// <summary>
    /// Fills the camera rectangle with faint 5-unit grid lines whose origin follows the camera
    /// offset. The four loops step outward from that origin in each direction.
    /// </summary>
    public void DrawGrid (IRenderTarget target) {
        var output = SessionRunner.Instance.Output;

        // Same 5-unit spacing that SnapToGrid rounds to.
        float grid = 100 * 0.05f;
        float alpha = 0.1f;

        // vertical
        float upStart, downStart, lineY;

        // Starts at the origin line and steps toward Camera.Top. The next loop starts one step
        // past it so the origin line is drawn only once.
        upStart = 0f - offsetY;

        // The loops assume Top < Bottom and Left < Right; with the other order no lines are drawn.
        for (lineY = upStart; lineY > output.Camera.Top; lineY -= grid) {
            this.DrawGridLine(target, output.Camera.Left, lineY, output.Camera.Right, lineY, alpha);
        }

        downStart = 0f - offsetY + grid;

        for (lineY = downStart; lineY < output.Camera.Bottom; lineY += grid) {
            this.DrawGridLine(target, output.Camera.Left, lineY, output.Camera.Right, lineY, alpha);
        }

        // horizontal
        float leftStart, rightStart, lineX;

        leftStart = 0f - offsetX;

        for (lineX = leftStart; lineX > output.Camera.Left; lineX -= grid) {
            this.DrawGridLine(target, lineX, output.Camera.Top, lineX, output.Camera.Bottom, alpha);
        }

        rightStart = 0f - offsetX + grid;

        for (lineX = rightStart; lineX < output.Camera.Right; lineX += grid) {
            this.DrawGridLine(target, lineX, output.Camera.Top, lineX, output.Camera.Bottom, alpha);
        }
    }

    /// <summary>
    /// Rounds to the nearest multiple of 5 with banker's rounding; see Transform for a traced
    /// midpoint.
    /// </summary>
    private float SnapToGrid (float value) {
        return (float)Math.Round(value / (100 * 0.05f)) * (100 * 0.05f);
    }

    static RgbaColor BevelLight (float alpha) {
        return new RgbaColor(0f, 0.5f, 0.5f, alpha);
    }

    /// <summary>
    /// The shade keeps 15% of the requested alpha in a darker teal; BevelLight keeps the full
    /// alpha.
    /// </summary>
    static RgbaColor BevelShade (float alpha) {
        alpha *= 0.15f;
        return new RgbaColor(0f, 0.25f, 0.25f, alpha);
    }

    static RgbaColor CheckerLight (float alpha) {
        return new RgbaColor(0f, 0.2f, 0.2f, alpha);
    }

    static RgbaColor CheckerShade (float alpha) {
        alpha *= 0.8f;
        return new RgbaColor(0f, 0.025f, 0.025f, alpha);
    }

    /// <summary>
    /// Maps distance linearly onto 0..1 between 8 and 30. Distances below 8 give 0 and those above
    /// 30 give 1.
    /// </summary>
    public float GetProgress (float distance) {
        if (distance < MinPointerDistance) {
            return 0f;
        }
        // Example: distance 25 gives (25 - 8) / 22 ≈ 0.77.
        float progress = (distance - MinPointerDistance) / (MaxPointerDistance - MinPointerDistance);
        if (progress > 1f) {
            progress = 1f;
        }
        return progress;
    }

    private void DrawPointerLine (IRenderTarget target, float x1, float y1, float x2, float y2, bool active, bool pressed) {
        target.DrawStretched(1u, x1, y1, x2, y2, this.GetLineWidth(active, pressed), this.GetPointerColor(active, pressed));
    }

    private void DrawPointerCenter (IRenderTarget target, float x, float y, bool active, bool pressed) {
        target.DrawQuad(0u, x, y, this.GetCenterSize(active, pressed), this.GetPointerColor(active, pressed));
    }

    /// <summary>
    /// The enlarged size and width apply only when the pointer is both active and pressed; inactive
    /// pointers ignore the button.
    /// </summary>
    private float GetCenterSize (bool active, bool pressed) {
        if (active && pressed) {
            return UiMetrics.PressedPointerCenterSize;
        }
        return UiMetrics.PointerCenterSize;
    }

    private float GetLineWidth (bool active, bool pressed) {
        if (active && pressed) {
            return UiMetrics.PressedPointerLineWidth;
        }
        return UiMetrics.PointerLineWidth;
    }

    /// <summary>
    /// Gray levels: 0.95 when active and pressed, 0.85 when active, and 0.45 otherwise.
    /// </summary>
    private RgbaColor GetPointerColor (bool active, bool pressed) {
        if (active) {
            if (pressed) {
                return new RgbaColor(0.95f);
            }
            return new RgbaColor(0.85f);
        }
        return new RgbaColor(0.45f);
    }

    /// <summary>
    /// Flag bits tested with (flags &amp; X) != X, so each bit is checked on its own and
    /// combinations skip both groups.
    /// </summary>
    [Flags]
    public enum RenderFlags {
        None = 0,
        SkipLeftPanels = 1,
        SkipRightPanels = 2,
        /// <summary>
        /// Aliases sharing the skip bits: passing Unlocked behaves exactly like SkipLeftPanels, and
        /// Bonus like SkipRightPanels.
        /// </summary>
        Unlocked = SkipLeftPanels,
        Bonus = SkipRightPanels,
    }

}
