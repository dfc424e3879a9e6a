using SimpleEngineDotNet;

class PairWave : WaveSpawner
{
    public PairWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint SpriteIndex
    {
        get { return 95; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        AddFormationRow(level, 0, 00, 00);
        AddFormationRow(level, 0.1f, 80, 60);
    }

    private void AddFormationRow(LevelMap level, float addX, float addZ, float addEndX)
    {
        IViewport cam = SessionRunner.Instance.Output.Camera;

        float posY = cam.Bottom + 80 + addZ;
        float endx = cam.Top + cam.Height * 0.65f + addEndX;
        float posY2 = cam.Bottom + 40 + addZ;
        float endx2 = cam.Top + cam.Height * 0.33f + addEndX;

        uint vas = 12;
        uint hor = 13;
        float horx1 = UiMetrics.Instance.LineHeightA;
        float horx2 = UiMetrics.Instance.LineHeightE;

        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (0.33f - addX), posY), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.01f), endx, 80, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (0.66f - addX), posY2), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.01f), endx2, 80, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (1.33f + addX), posY2), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.01f), endx2, 80, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (1.66f + addX), posY), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.01f), endx, 80, vas, hor, horx1, horx2));
    }
}
