using System;
using System.Linq;
using System.Text;
using SimpleEngineDotNet;
using RetroRatRace.GameWorld.Entities.ResultsIntermission;

internal class ResultsMedalOverlay : ScreenElement
{
    private Medal medal;
    private StringBuilder description = new StringBuilder();
    private RgbaColor textColor = new RgbaColor(0.5f, 1f, 1f, 1f);
    private PhaseCycle fader = new PhaseCycle();

    public ResultsMedalOverlay(LevelMap world, LevelMap playedMap)
        : base(world)
    {
        init(playedMap);
    }

    private void init(LevelMap playedMap)
    {
        // previousMedal must be computed before BestTime is updated below, or the improvement test
        // would compare the run with itself.
        Medal previousMedal = medalFor(playedMap, GameSession.Instance.BestTime);

        // Record a new best time if this run was faster.
        bool isNewBestTime = false;
        // A BestTime of 0 means no time has been recorded yet, so the first finish always sets it.
        if (GameSession.Instance.ElapsedSeconds < GameSession.Instance.BestTime || GameSession.Instance.BestTime == 0.0f)
        {
            GameSession.Instance.BestTime = GameSession.Instance.ElapsedSeconds;
            isNewBestTime = true;
        }
        Medal runMedal = medalFor(playedMap, GameSession.Instance.ElapsedSeconds);
        GameSession.Instance.CountMedal(runMedal);
        Medal bestMedal = medalFor(playedMap, GameSession.Instance.BestTime);
        GameSession.Instance.EarnedMedal = bestMedal;

        // Case where you didn't beat the target time.
        if (bestMedal == Medal.None)
        {
            // Even the best time missed bronze, so the message quotes the bronze threshold.
            appendText(84);
            description.AppendFormat(StringTable.Get(20034), playedMap.BronzeThreshold);
            appendText(85);
            textColor = new RgbaColor(1f, 0f, 0.05f, 1f);
        }
        // Improved medal
        else if (runMedal > previousMedal)
        {
            // The comparison above treats larger Medal values as better. Each message quotes the
            // next threshold still to beat.
            if (runMedal == Medal.Bronze)
            {
                appendText(86);
                description.AppendFormat(StringTable.Get(20149), playedMap.SilverThreshold);
                textColor = new RgbaColor(0.75f, 0.50f, 0.15f, 1f);
            }
            // Silver medal
            else if (runMedal == Medal.Silver)
            {
                appendText(87);
                description.AppendFormat(StringTable.Get(20149), playedMap.GoldThreshold);
                textColor = new RgbaColor(0.85f, 0.85f, 1f, 1f);
            }
            // Gold medal
            else
            {
                appendText(88);
                textColor = new RgbaColor(1f, 1f, 0.25f, 1f);
            }
        }
        else // No improvement.
        {
            // Gold medal, possibly with a new best time.
            if (bestMedal == Medal.Gold)
            {
                if (isNewBestTime)
                {
                    appendText(89);
                    textColor = new RgbaColor(1f, 1f, .5f, 1f);
                }
                else
                {
                    appendText(90);
                }
            }
            // Silver medal
            else if (bestMedal == Medal.Silver)
            {
                appendText(91);
                description.AppendFormat(StringTable.Get(20149), playedMap.GoldThreshold);
            }
            // Bronze medal
            else if (bestMedal == Medal.Bronze)
            {
                appendText(92);
                description.AppendFormat(StringTable.Get(20149), playedMap.SilverThreshold);
            }
        }

        // Up to two effects are added: one for this run and one, flagged true, for the best time.
        if (runMedal != Medal.None)
        {
            this.Owner.AddObjectEntity(Guid.NewGuid().ToString(), new MedalEffect(this.Owner, runMedal, false));
        }
        if (bestMedal != Medal.None)
        {
            this.Owner.AddObjectEntity(Guid.NewGuid().ToString(), new MedalEffect(this.Owner, bestMedal, true));
        }

        // CurrentMedal reports this run's medal, not the best one.
        medal = runMedal;
    }

    public Medal CurrentMedal
    {
        get
        {
            return medal;
        }
    }

    private void appendText(uint textId)
    {
        description.Append(SessionRunner.Instance.Registry.GetText(textId));
    }

    /// <summary>
    /// Zero means no time and earns nothing. Thresholds are tested gold first with &lt;=, so a tie
    /// earns that medal; with thresholds 30, 45 and 60, a time of 45 is Silver.
    /// </summary>
    private Medal medalFor(LevelMap map, float timeSeconds)
    {
        if (timeSeconds == 0.0f)
        {
            return Medal.None;
        }
        else if (timeSeconds <= map.GoldThreshold)
        {
            return Medal.Gold;
        }
        else if (timeSeconds <= map.SilverThreshold)
        {
            return Medal.Silver;
        }
        else if (timeSeconds <= map.BronzeThreshold)
        {
            return Medal.Bronze;
        }

        return Medal.None;
    }

    /// <summary>
    /// Never hit by points or areas, and always treated as in view.
    /// </summary>
    public override bool ContainsPoint(Vec2 point, float radius)
    {
        return false;
    }

    public override bool Overlaps(Vec2 min, Vec2 max)
    {
        return false;
    }

    public override bool IsInView(HitTestTarget target, float x, float y)
    {
        return true;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
    }

    public override void DrawOverlay(Renderer renderer, Renderer2 overlay)
    {
    }

    public override void DrawText(Renderer renderer, Renderer2 overlay, bool editing)
    {
        // Alpha and size are scaled by the HUD depth fade and the fader. The text and the bar
        // shift down with CameraDepth at different rates, 0.25 and 0.125.
        RgbaColor color = new RgbaColor(textColor.RedF, textColor.GreenF, textColor.BlueF,
            GameSession.Instance.Hud.ApplyDepthFade(0.75f) * fader.InterpolateEased(0.75f, 1f)
        );

        overlay.DrawTextLayout(
            3,
            GameSession.Instance.Hud.ApplyDepthFade(12.0f) * fader.InterpolateEased(0.99f, 1f),
            overlay.Bounds.Left + 10f,
            overlay.Bounds.Top + 20f + GameSession.Instance.Hud.CameraDepth * 0.25f,
            overlay.Bounds.Width - 20f,
            60.0f,
            description,
            TextAlign.Left,
            TextStyle.Normal,
            color,
            false,
            2f
        );

        overlay.DrawStretched(
            7,
            6,
            overlay.Bounds.Left,
            overlay.Bounds.Top + 50f + GameSession.Instance.Hud.CameraDepth * 0.125f,
            overlay.Bounds.Right,
            overlay.Bounds.Top + 50f + GameSession.Instance.Hud.CameraDepth * 0.125f,
            GameSession.Instance.Hud.ApplyDepthFade(30.0f) * fader.InterpolateEased(0.8f, 1f),
            TextStyle.Normal,
            new RgbaColor(GameSession.Instance.Hud.ApplyDepthFade(0.4f) * fader.InterpolateEased(0.8f, 1f))
        );
    }

    public override ScreenElement OffsetBy(Vec2 offset)
    {
        // Offsetting or labelling this overlay throws, so it must stay out of paths that do
        // either.
        throw new EngineException(StringTable.Get(19258));
    }

    public override string Label
    {
        get {
            throw new EngineException(StringTable.Get(19258));
        }
    }

    public override void Tick(float elapsed)
    {
        // The fader advances 0.01 per tick, and only while the camera depth is exactly zero.
        if (GameSession.Instance.Hud.CameraDepth == 0f)
        {
            fader.Phase += 0.01f;
        }
    }

    public override bool Collides
    {
        get
        {
            return false;
        }
    }

    public override bool DeflectsDust
    {
        get
        {
            return false;
        }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
    }
}
