/// <summary>
/// Shared base for the menu screens. It centres the menu, sets a larger top margin on small
/// screens, and paints a common backdrop. The backdrop is the running game session, or black when
/// no session is active, with a tinted info box on top: two gradient lids, smoke and sparks, and a
/// pulsing two-layer title tile. Each update advances the pulse. Each post-update advances all
/// particles and, while the screen is visible, emits one smoke particle into a band below the
/// camera top. The info box fades with the transition progress unless the move is from one menu
/// screen to another.
/// </summary>
abstract class BaseMenuScreen : MenuScreen
{
    /// <summary>
    /// Drives the breathing effect in DrawInfoBox; its EasedPhase scales the title tile and its
    /// glow.
    /// </summary>
    PhaseCycle pulse = new PhaseCycle();

    public BaseMenuScreen() : base(HudTheme.Instance)
    {
        Anchor = MenuScreen.Alignment.Center;
        // Top serves as the layout margin and also as the height unit for the smoke band and the
        // title tile.
        Top = SessionRunner.Instance.ActiveConsole.IsSmallScreen ? 50f : 40f;
    }

    public override float TransitionTime { get { return 0.75f; } }

    public override float HalfTransitionTime { get { return 0.5f; } }

    public override void OnUpdate()
    {
        // Advances one percent per update, so the pulse speed is tied to the update rate.
        pulse.Percent += 1f;
    }

    public override void OnPostUpdate()
    {
        // Particles advance even while the screen is hidden, so smoke already emitted keeps moving
        // after the screen fades out.
        GameServices.Instance.EffectsManager.AdvanceParticles();

        HitTestTarget viewport = SessionRunner.Instance.Output.Camera;
        // The smoke band starts 0.375 × Top below the camera top and is 0.25 × Top tall; with Top
        // = 40 that is a band from 15 to 25 units down.
        if (IsVisible)
            GameServices.Instance.EffectsManager.EmitSmoke(viewport.Left, viewport.Top + Top * 0.375f, viewport.Width, Top * 0.25f);
    }

    public override void DrawBackground(Renderer2 renderer)
    {
        if (GameSession.Instance.IsActive)
        {
            GameSession.Instance.Draw(renderer, false);
        }
        else
        {
            renderer.Clear(new RgbColor(0f, 0f, 0f));
        }

        float percent = 100f;
        // Coming from another menu screen keeps the box at 100, so it only fades when entering
        // from or leaving to a non-menu actor.
        if (PreviousActor is MenuScreen == false)
            percent = Progress;

        //Information box
        DrawInfoBox(renderer, percent, IsVisible);
    }

    public override void DrawFrame(Renderer2 renderer, float x, float y, float width, float height)
    {
        if (Progress != 100f)
        {
            // During a transition over a non-menu actor, the box is drawn again here at the
            // current progress so it fades with the frame.
            if (ActorBelow != null && ActorBelow is MenuScreen == false)
            {
                DrawInfoBox(renderer, Progress, IsVisible);
            }
        }
    }

    //Information box
    void DrawInfoBox(Renderer2 renderer, float percent, bool withSparks)
    {
        HitTestTarget bounds = renderer.Bounds;
        // Each colour goes through ScaleAlphaPercent with the same percent, so the whole box fades
        // as one.
        RgbaColor tint = new RgbaColor(4, 12, 12, 200).ScaleAlphaPercent(percent);
        RgbaColor edgeOuter = new RgbaColor(0, 16, 16, 0).ScaleAlphaPercent(percent);
        RgbaColor edgeInner = new RgbaColor(0, 8, 8, 0).ScaleAlphaPercent(percent);
        RgbaColor lidLight = new RgbaColor(32, 128, 128, 208).ScaleAlphaPercent(percent);
        RgbaColor lidDark = new RgbaColor(16, 64, 64, 208).ScaleAlphaPercent(percent);

        renderer.SetTint(tint);

        //Lids
        float lidHeight = bounds.Height * 0.1f;
        renderer.DrawGradientQuad(bounds.Left, bounds.Bottom - lidHeight, bounds.Width, lidHeight, TextStyle.Additive, edgeOuter, edgeInner, lidLight, lidDark);
        renderer.DrawGradientQuad(bounds.Left, bounds.Top, bounds.Width, lidHeight, TextStyle.Additive, lidDark, lidLight, edgeInner, edgeOuter);

        if (withSparks)
            GameServices.Instance.EffectsManager.DrawSparks(renderer, percent / 100f);

        GameServices.Instance.EffectsManager.DrawSmoke(renderer, percent / 100f);

        // fade runs from 0 to 1. At fade 1, width is 0.65 × scaleX and height is 0.5 × scaleY. At
        // fade 0, width is 2.6 and height is 4, so the tile starts large and shrinks into place as
        // the screen fades in.
        float fade = percent * 0.01f;
        float scaleX = 1f + 0.004f * pulse.EasedPhase * fade;
        float scaleY = 1f + 0.002f * pulse.EasedPhase * fade;
        float glow = 0.85f + 0.15f * pulse.EasedPhase;
        float width = 0.65f * (4f - 3f * fade) * scaleX;
        float height = 0.50f * (8f - 7f * fade) * scaleY;
        // The same tile is drawn twice: an additive layer whose alpha pulses with glow, then a
        // normal layer with steady alpha. Dividing Top by the tile's measured height makes a scale
        // of 1 draw the tile Top units tall.
        renderer.DrawTile(1u, 0u, 0f, renderer.Bounds.Top + Top * 0.50f, 0f, Top / SessionRunner.Instance.TextMeasurer.MeasureHeight(1u, 0u) * width, Top / SessionRunner.Instance.TextMeasurer.MeasureHeight(1u, 0u) * height, TextStyle.Additive, new RgbaColor(1f, 1f, 1f, 0.6f * fade * glow));
        renderer.DrawTile(1u, 1u, 0f, renderer.Bounds.Top + Top * 0.50f, 0f, Top / SessionRunner.Instance.TextMeasurer.MeasureHeight(1u, 0u) * width, Top / SessionRunner.Instance.TextMeasurer.MeasureHeight(1u, 0u) * height, TextStyle.Normal, new RgbaColor(1f, 1f, 1f, 0.65f * fade));
    }
}
