/*
 * Builds a menu of title, saves, play, resume and options buttons, plus quit and sign-in buttons
 * only where the active console supports them. These sit under a toolbar layer of scale, signup,
 * console and fullscreen controls. Each start refreshes the completion statistics and button
 * states. Each overlay draw shows the completion percentage in a color sampled from a
 * fraction-keyed table, plus three spinning medals and their counts, all fading in with
 * ProgressFraction. Activations and confirmed dialogs lead to session start, session end, other
 * screens or shutdown, and leaving an active session first asks for confirmation.
 */
using System.Collections.Generic;
using System.Text;
using RetroRatRace.GameWorld;
using RetroRatRace.GameWorld.Entities;

/// <summary>
/// Shows the completion statistics and medals, and links to the other menus.
/// </summary>
internal class ResultsScreen : BaseMenuScreen
{
    private const float MedalSize = 16f;
    private const float RowSpacing = 20f;

    private ResultsPanel toolbarLayer;
    private CachedTextDrawable titleLabel;
    private Button savesButton;
    private Button signInButton;
    private Button medalRulesButton;
    private Button playButton;
    private Button resumeButton;
    private Button optionsButton;
    private Button quitButton;
    private ModalDialog quitConfirmDialog;
    private ModalDialog leaveSessionDialog;
    private SpriteBatch medalBatch = new SpriteBatch(StringTable.Get(20744), 60u, true);
    private CompletionStatistics stats = new CompletionStatistics();
    /// <summary>
    /// Keyed by completion fraction from 0 to 1, and sampled by FloatColor.Sample in DrawOverlay.
    /// </summary>
    private SortedList<float, FloatColor> completionColors = new SortedList<float, FloatColor>();

    public override void OnInitialize()
    {
        base.OnInitialize();

        toolbarLayer = new ResultsPanel(this);
        SetChildLayer(toolbarLayer);

        titleLabel = new CachedTextDrawable(HudTheme.Instance);
        AddItem(titleLabel, true);
        savesButton = new Button(HudTheme.Instance.SecondaryButton);
        AddItem(savesButton, true);

        AddItem(new Spacer2(HudTheme.Instance, 3f), true);
        playButton = new Button(HudTheme.Instance);
        playButton.SetId(33u);
        AddItem(playButton, true);
        resumeButton = new Button(HudTheme.Instance);
        resumeButton.SetId(34u);
        AddItem(resumeButton, true);

        AddItem(new Spacer2(HudTheme.Instance, 1.5f), true);
        optionsButton = new Button(HudTheme.Instance);
        optionsButton.SetId(35u);
        AddItem(optionsButton, true);

        // quitButton stays null on consoles without quit, and signInButton and medalRulesButton
        // stay null without sign-in, so later uses check for null or only compare against them.
        if (SessionRunner.Instance.ActiveConsole.SupportsQuit)
        {
            AddItem(new Spacer2(HudTheme.Instance, 1.5f), true);
            quitButton = new Button(HudTheme.Instance.SecondaryButton);
            quitButton.SetId(36u);
            AddItem(quitButton, true);
        }

        if (SessionRunner.Instance.ActiveConsole.SupportsSignIn)
        {
            AddItem(new Spacer2(HudTheme.Instance, 1.5f), true);
            signInButton = new Button(HudTheme.Instance.AccentButton);
            signInButton.SetId(31u);
            AddItem(signInButton, true);
            AddItem(new Spacer2(HudTheme.Instance, 0.5f), true);
            medalRulesButton = new Button(HudTheme.Instance.SecondaryButton);
            medalRulesButton.SetId(32u);
            AddItem(medalRulesButton, true);
        }

        quitConfirmDialog = new ModalDialog(HudTheme.Instance);
        leaveSessionDialog = new ModalDialog(HudTheme.Instance);

        // Filled only once, since SortedList.Add throws on a key it already holds.
        if (completionColors.Count == 0)
        {
            completionColors.Add(0f, new FloatColor(128, 128, 128, 128));
            completionColors.Add(0.33f, new FloatColor(224, 144, 64, 170));
            completionColors.Add(0.66f, new FloatColor(224, 224, 255, 212));
            completionColors.Add(1f, new FloatColor(255, 255, 128, 255));
        }
    }

    public override void OnStart()
    {
        // Resume is offered only while a game session is active, and OnLayout then focuses it.
        resumeButton.IsEnabled = GameSession.Instance.IsActive;
        GameServices.Instance.EffectsManager.ResetParticles(!(PreviousActor is MenuScreen));
        stats.Refresh();
        if (signInButton != null)
        {
            signInButton.IsVisible = !SessionRunner.Instance.InputState.IsLoaded;
        }
        // medalRulesButton exists only when signInButton does, so signInButton is non-null here.
        // Both show only until the input state is loaded.
        if (medalRulesButton != null)
        {
            medalRulesButton.IsVisible = signInButton.IsVisible;
        }
    }

    public override void OnLayout()
    {
        SessionRunner.Instance.SoundOutput.PlayMusic(0u, 100f, 2f, false);
        titleLabel.SetId(28u);
        // The title is its text id followed by the name last saved.
        titleLabel.AppendText(SessionRunner.Instance.Session.LastSavedName);
        savesButton.SetId(29u);
        // Focus goes to Resume when a session can be resumed, otherwise to Play.
        if (resumeButton.IsEnabled)
        {
            SetFocus(resumeButton, false);
            return;
        }
        SetFocus(playButton, false);
    }

    public override void DrawOverlay(Renderer2 renderer, float left, float top, float width, float height)
    {
        HitTestTarget bounds = renderer.Bounds;
        float progress = ProgressFraction;

        // The color comes from the table at the completion fraction, with alpha scaled to 90% of
        // the fade progress.
        RgbaColor percentColor = FloatColor.Sample(completionColors, stats.PercentageCompleteDecimal).ScaleAlpha(progress * 0.9f);
        RgbaColor captionColor = percentColor;
        float textY = ContentTop;
        float columnWidth = ColumnWidth;
        // Shrinks from 13% to 11% of the bounds height as progress goes from 0 to 1: at height 600
        // and full progress, 600 × 0.11 = 66.
        float textSize = bounds.Height * (0.13f - 0.02f * progress);
        StringBuilder measureText = new StringBuilder(StringTable.Get(20835));
        // Measured on a table string rather than the percentage text, so the caption's offset does
        // not depend on the digits shown.
        float lineHeight = renderer.MeasureTextHeight(3u, textSize, measureText);
        renderer.DrawTextLayout(3u, textSize, bounds.Left, textY, columnWidth, lineHeight, stats.PercentageCompleteText, TextAlign.TopCenter, TextStyle.Normal, percentColor, false, null);
        textY += lineHeight;
        // The caption is 40% of the percentage size, directly under it.
        renderer.DrawTextAligned(3u, textSize * 0.4f, bounds.Left, textY, columnWidth, 1000f, 41u, TextAlign.TopCenter, TextStyle.Normal, captionColor, null);

        RgbaColor labelColor = new RgbaColor(1f, 1f, 1f, progress * 0.5f);
        float medalX = MedalColumnX;
        float rowY = ContentTop;
        float labelSize = bounds.Height * 0.04f;

        // All three medals go into one batch, which Accept then hands to the renderer.
        medalBatch.Begin(6u, TextStyle.Normal);
        // Medals sit RowSpacing apart, each with its own spin period and start angle, and each
        // lower one is fainter: 0.9, 0.85, then 0.8 of progress.
        GameSession.Instance.Hud.DrawMedal(medalBatch, medalX, rowY, MedalSize, MedalSize, 0f, SpinAngle(30f, 120L), progress * 0.9f, ResultsIntermission.Medal.Bronze, false);
        rowY += RowSpacing;
        GameSession.Instance.Hud.DrawMedal(medalBatch, medalX, rowY, MedalSize, MedalSize, 0f, SpinAngle(60f, 118L), progress * 0.85f, ResultsIntermission.Medal.Silver, false);
        rowY += RowSpacing;
        GameSession.Instance.Hud.DrawMedal(medalBatch, medalX, rowY, MedalSize, MedalSize, 0f, SpinAngle(0f, 116L), progress * 0.8f, ResultsIntermission.Medal.Gold, false);
        medalBatch.Accept(renderer);

        // Counts sit 20 units right of the medals on the same rows, centered vertically in each
        // MedalSize-tall row.
        medalX = MedalColumnX + 20f;
        rowY = ContentTop;
        float labelWidth = labelSize * 3f;
        renderer.DrawTextLayout(3u, labelSize, medalX, rowY, labelWidth, MedalSize, stats.BronzeCompleteText, TextAlign.MiddleLeft, TextStyle.Normal, labelColor, false, null);
        rowY += RowSpacing;
        renderer.DrawTextLayout(3u, labelSize, medalX, rowY, labelWidth, MedalSize, stats.SilverCompleteText, TextAlign.MiddleLeft, TextStyle.Normal, labelColor, false, null);
        rowY += RowSpacing;
        renderer.DrawTextLayout(3u, labelSize, medalX, rowY, labelWidth, MedalSize, stats.GoldCompleteText, TextAlign.MiddleLeft, TextStyle.Normal, labelColor, false, null);
    }

    private float ContentTop
    {
        // Just under the title, 1.5 title heights below its top, in screen coordinates.
        get { return ScreenY + titleLabel.PosY + titleLabel.SizeY * 1.5f; }
    }

    private float ColumnWidth
    {
        // Half of what is left after subtracting half the camera height from its width: 800 by 600
        // gives (800 - 300) / 2 = 250.
        get { return (SessionRunner.Instance.Output.Camera.Width - SessionRunner.Instance.Output.Camera.Height * 0.5f) * 0.5f; }
    }

    private float MedalColumnX
    {
        // Half a column width in from the camera's right edge, then 20 units further left.
        get { return SessionRunner.Instance.Output.Camera.Right - ColumnWidth * 0.5f - 20f; }
    }

    private float SpinAngle(float baseAngle, long period)
    {
        if (period == 0L)
        {
            return baseAngle;
        }
        // Turns once every period frames: at frame 60 with period 120 and base 30, phase 60 gives
        // 30 + 0.5 × 360 = 210 degrees.
        long phase = SessionRunner.Instance.FrameCount % period;
        return baseAngle + (float)phase / period * 360f;
    }

    public override void OnItemActivated(Entity item)
    {
        // Each branch tests one button and no item matches more than one, so the checks can run in
        // sequence without returns.
        if (item == savesButton)
        {
            if (GameSession.Instance.IsActive)
            {
                // Leaving an active session needs confirmation; the confirmed dialog then ends it
                // in OnDialogConfirmed.
                leaveSessionDialog.ShowChoice(this, 30u, 2u, 3u);
                return;
            }
            EndSessionAndShowSaves();
        }

        if (item == signInButton)
        {
            SessionRunner.Instance.InputState.Save();
        }

        if (item == medalRulesButton)
        {
            TransitionTo(GameServices.Instance.SettingsMenuScreen, false);
        }

        if (item == playButton)
        {
            // Starts a new session from asset storage with the map named by the string table, then
            // moves to the game menu panel in half the transition time.
            GameSession.Instance.StartSession(true, LevelMap.MapStorageLocations.AssetStorage, StringTable.Get(20840), "");
            StartTransitionWith(GameServices.Instance.GameMenuPanel, TransitionTime / 2f, 100f, false);
        }

        if (item == resumeButton)
        {
            // Close returns to the game only while a session is active.
            Close();
        }

        if (item == optionsButton)
        {
            TransitionTo(GameServices.Instance.AudioMenuScreen, false);
        }

        if (item == quitButton)
        {
            quitConfirmDialog.ShowChoice(this, 39u, 2u, 3u);
        }
    }

    public override void OnDialogConfirmed(ModalDialog dialog)
    {
        if (dialog == quitConfirmDialog)
        {
            SessionRunner.Instance.Shutdown();
        }

        if (dialog == leaveSessionDialog)
        {
            EndSessionAndShowSaves();
        }
    }

    public override void Close()
    {
        // With no active session, Close does nothing and the screen stays up.
        if (GameSession.Instance.IsActive)
        {
            StartTransitionWith(GameServices.Instance.GameMenuPanel, TransitionTime / 2f, 100f, false);
        }
    }

    private void EndSessionAndShowSaves()
    {
        // Resume is disabled first, so the screen cannot offer to resume the session being ended.
        resumeButton.IsEnabled = false;
        GameSession.Instance.Deactivate();
        TransitionTo(GameServices.Instance.SaveSlotsScreen, false);
        // The save slots are refreshed with the last saved name after the transition starts.
        GameServices.Instance.SaveSlotsScreen.RefreshSlots(SessionRunner.Instance.Session.LastSavedName);
    }

    public void OpenAssetMapEditor()
    {
        if (CanOpenMapEditor())
        {
            StartTransitionWith(GameServices.Instance.AssetMapScreen, TransitionTime, 0f, false);
        }
    }

    public void OpenDocumentMapEditor()
    {
        if (CanOpenMapEditor())
        {
            StartTransitionWith(GameServices.Instance.DocumentMapScreen, TransitionTime, 0f, false);
        }
    }

    private bool CanOpenMapEditor()
    {
        // Logs a blank error line and then a message, and returns false, so neither editor screen
        // is opened.
        SessionRunner.Instance.Log.WriteError("");
        SessionRunner.Instance.Log.WriteError(StringTable.Get(20820));
        return false;
    }

    /// <summary>
    /// Toolbar layer with scale up, scale down and signup icons anchored left, a console bar, and a
    /// fullscreen icon anchored right.
    /// </summary>
    private class ResultsPanel : MenuLayer
    {
        private LayoutConstants.SpacerControl leftGroup;
        private RectItem scaleUpIcon;
        private RectItem scaleDownIcon;
        private RectItem signupIcon;
        private LayoutConstants.SpacerControl rightGroup;
        private RectItem fullscreenIcon;
        private ColorBar consoleBar;

        public ResultsPanel(MenuScreen owner) : base(owner)
        {
        }

        public override uint SpriteSheetId
        {
            get { return 4u; }
        }

        public override void OnStart()
        {
            leftGroup = new LayoutConstants.SpacerControl(AnchoredPanel.HorizontalAlign2.Left);
            AddPanel(leftGroup);
            float leftX = LayoutConstants.HeaderInset;
            scaleUpIcon = new IconPainter.PulseIcon(leftX, LayoutConstants.HeaderInset, 43u, 1u);
            leftGroup.AddChild(scaleUpIcon);
            // Icons step by one icon plus two insets: icon size 16 and inset 4 give 24.
            leftX += IconSpacing;
            scaleDownIcon = new IconPainter.PulseIcon(leftX, LayoutConstants.HeaderInset, 44u, 0u);
            leftGroup.AddChild(scaleDownIcon);
            leftX += IconSpacing;
            signupIcon = new IconPainter.ChargeIcon(leftX, LayoutConstants.HeaderInset, 45u);
            leftGroup.AddChild(signupIcon);
            leftX += signupIcon.Width + LayoutConstants.HeaderInset * 2f;
            // The left group ends two insets past the signup icon.
            leftGroup.Width = leftX;

            consoleBar = new ColorBar(LayoutConstants.HeaderIconSize, 42u, 2u);
            AddPanel(consoleBar);

            rightGroup = new LayoutConstants.SpacerControl(AnchoredPanel.HorizontalAlign2.Right);
            AddPanel(rightGroup);
            float rightX = LayoutConstants.HeaderInset;
            fullscreenIcon = new IconPainter.ChargeIcon(rightX, LayoutConstants.HeaderInset, 46u);
            rightGroup.AddChild(fullscreenIcon);
            rightX += fullscreenIcon.Width + LayoutConstants.HeaderInset * 2f;
            // The width is the icon plus one inset on each side.
            rightGroup.Width = rightX - LayoutConstants.HeaderInset;
        }

        private float IconSpacing
        {
            get { return LayoutConstants.HeaderIconSize + LayoutConstants.HeaderInset * 2f; }
        }

        public override void OnCommit(Widget widget)
        {
            // The console bar falls through to the other checks, which cannot match it, while the
            // icon branches return.
            if (widget == consoleBar.Bar)
            {
                SessionRunner.Instance.ShowConsole();
            }

            if (widget == scaleUpIcon)
            {
                SessionRunner.Instance.Renderer.IncreaseScale();
                return;
            }

            if (widget == scaleDownIcon)
            {
                SessionRunner.Instance.Renderer.DecreaseScale();
                return;
            }

            if (widget == signupIcon)
            {
                TransitionTo(GameServices.Instance.ProfileNameScreen, false);
                return;
            }

            if (widget == fullscreenIcon)
            {
                SessionRunner.Instance.Renderer.ToggleFullscreen();
            }
        }

        public override void OnDraw(Renderer2 renderer)
        {
        }
    }
}
