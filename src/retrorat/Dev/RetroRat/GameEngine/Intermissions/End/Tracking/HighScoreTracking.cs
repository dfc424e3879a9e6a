using System;
using System.Linq;
using System.Text;
using SimpleEngineDotNet;
using RetroRatRace.GameWorld.Entities.ResultsIntermission;

internal class ResultsMedalOverlay : ScreenElement
{
    private Medal medal;
    private StringBuilder descriptionStringBuilder = new StringBuilder();
    private RgbaColor medalTrackingColor = new RgbaColor(0.5f, 1f, 1f, 1f);
    private PhaseCycle fader = new PhaseCycle();

    public ResultsMedalOverlay(LevelMap world, LevelMap laterScores)
        : base(world)
    {
        init(laterScores);
    }

    private void init(LevelMap laterScores)
    {
        Medal laterMedal = entityScore(laterScores, GameSession.Instance.BestTime);

        // Record a new best time if this run was faster.
        bool newTargetTimeGet = false;
        if (GameSession.Instance.ElapsedSeconds < GameSession.Instance.BestTime || GameSession.Instance.BestTime == 0.0f)
        {
            GameSession.Instance.BestTime = GameSession.Instance.ElapsedSeconds;
            newTargetTimeGet = true;
        }
        Medal earlierMedal = entityScore(laterScores, GameSession.Instance.ElapsedSeconds);
        GameSession.Instance.SaveMedal(earlierMedal);
        Medal targetMedal = entityScore(laterScores, GameSession.Instance.BestTime);
        GameSession.Instance.EarnedMedal = targetMedal;

        // Case where you didn't beat the target time.
        if (targetMedal == Medal.None)
        {
            appendBreak(84);
            descriptionStringBuilder.AppendFormat(StringTable.Get(20034), laterScores.BronzeThreshold);
            appendBreak(85);
            medalTrackingColor = new RgbaColor(1f, 0f, 0.05f, 1f);
        }
        // Improved medal
        else if (earlierMedal > laterMedal)
        {
            if (earlierMedal == Medal.Bronze)
            {
                appendBreak(86);
                descriptionStringBuilder.AppendFormat(StringTable.Get(20149), laterScores.SilverThreshold);
                medalTrackingColor = new RgbaColor(0.75f, 0.50f, 0.15f, 1f);
            }
            // Silver medal
            else if (earlierMedal == Medal.Silver)
            {
                appendBreak(87);
                descriptionStringBuilder.AppendFormat(StringTable.Get(20149), laterScores.GoldThreshold);
                medalTrackingColor = new RgbaColor(0.85f, 0.85f, 1f, 1f);
            }
            // Gold medal
            else
            {
                appendBreak(88);
                medalTrackingColor = new RgbaColor(1f, 1f, 0.25f, 1f);
            }
        }
        else // No improvement.
        {
            // Gold medal, possibly with a new best time.
            if (targetMedal == Medal.Gold)
            {
                if (newTargetTimeGet)
                {
                    appendBreak(89);
                    medalTrackingColor = new RgbaColor(1f, 1f, .5f, 1f);
                }
                else
                {
                    appendBreak(90);
                }
            }
            // Silver medal
            else if (targetMedal == Medal.Silver)
            {
                appendBreak(91);
                descriptionStringBuilder.AppendFormat(StringTable.Get(20149), laterScores.GoldThreshold);
            }
            // Bronze medal
            else if (targetMedal == Medal.Bronze)
            {
                appendBreak(92);
                descriptionStringBuilder.AppendFormat(StringTable.Get(20149), laterScores.SilverThreshold);
            }
        }

        if (earlierMedal != Medal.None)
        {
            this.Owner.AddObjectEntity(Guid.NewGuid().ToString(), new MedalEffect(this.Owner, earlierMedal, false));
        }
        if (targetMedal != Medal.None)
        {
            this.Owner.AddObjectEntity(Guid.NewGuid().ToString(), new MedalEffect(this.Owner, targetMedal, true));
        }

        medal = earlierMedal;
    }

    public Medal CurrentMedal
    {
        get
        {
            return medal;
        }
    }

    private void appendBreak(uint descriptionIndex)
    {
        descriptionStringBuilder.Append(SessionRunner.Instance.Registry.GetText(descriptionIndex));
    }

    private Medal entityScore(LevelMap highScores, float timeSeconds)
    {
        if (timeSeconds == 0.0f)
        {
            return Medal.None;
        }
        else if (timeSeconds <= highScores.GoldThreshold)
        {
            return Medal.Gold;
        }
        else if (timeSeconds <= highScores.SilverThreshold)
        {
            return Medal.Silver;
        }
        else if (timeSeconds <= highScores.BronzeThreshold)
        {
            return Medal.Bronze;
        }

        return Medal.None;
    }

    public override bool ContainsPoint(Vec2 a, float dst)
    {
        return false;
    }

    public override bool Overlaps(Vec2 a, Vec2 b)
    {
        return false;
    }

    public override bool TryHit(IViewport target, float dx, float dy)
    {
        return true;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool selected)
    {
    }

    public override void DrawOverlay(Renderer renderer, IScreenRenderer overlay)
    {
    }

    public override void OnInput(Renderer renderer, IScreenRenderer viewport, bool selected)
    {
        RgbaColor color = new RgbaColor(medalTrackingColor.RedF, medalTrackingColor.GreenF, medalTrackingColor.BlueF,
            GameSession.Instance.Hud.Scale(0.75f) * fader.InterpolateEased(0.75f, 1f)
        );

        viewport.DrawTextLayout(
            3,
            GameSession.Instance.Hud.Scale(12.0f) * fader.InterpolateEased(0.99f, 1f),
            viewport.Bounds.Left + 10f,
            viewport.Bounds.Top + 20f + GameSession.Instance.Hud.Rotation * 0.25f,
            viewport.Bounds.Width - 20f,
            60.0f,
            descriptionStringBuilder,
            TextAlign.Left,
            TextStyle.Outlined,
            color,
            false,
            2f
        );

        viewport.DrawCellStyled(
            7,
            6,
            viewport.Bounds.Left,
            viewport.Bounds.Top + 50f + GameSession.Instance.Hud.Rotation * 0.125f,
            viewport.Bounds.Right,
            viewport.Bounds.Top + 50f + GameSession.Instance.Hud.Rotation * 0.125f,
            GameSession.Instance.Hud.Scale(30.0f) * fader.InterpolateEased(0.8f, 1f),
            TextStyle.Outlined,
            new RgbaColor(GameSession.Instance.Hud.Scale(0.4f) * fader.InterpolateEased(0.8f, 1f))
        );
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        throw new EngineException(StringTable.Get(19258));
    }

    public override string Label
    {
        get {
            throw new EngineException(StringTable.Get(19258));
        }
    }

    public override void Tick(float TimeElapsed)
    {
        if (GameSession.Instance.Hud.Rotation == 0f)
        {
            fader.Phase += 0.01f;
        }
    }

    public override bool IsVisible
    {
        get
        {
            return false;
        }
    }

    public override bool IsEnabled
    {
        get
        {
            return false;
        }
    }

    public override void Layout(ShotController shot, ISoundOutput click)
    {
    }
}
