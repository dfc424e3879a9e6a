using SimpleEngineDotNet;

class SweepWave : WaveSpawner
{
    public SweepWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint SpriteIndex
    {
        get { return 93; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        IViewport cam = SessionRunner.Instance.Output.Camera;

        float posY = cam.Bottom + 60;
        float endx = cam.Top + cam.Height * 0.65f;
        float posY2 = cam.Bottom + 40;
        float endx2 = cam.Top + cam.Height * 0.33f;

        uint vas = 16;
        uint hor = 17;
        float horx1 = UiMetrics.Instance.LineHeightC;
        float horx2 = UiMetrics.Instance.LineHeightG;

        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 0.33f, posY), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.005f), endx, 80, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 0.66f, posY2), new Vec2(0.1f, -0.60f),
            new Vec2(0, -0.01f), endx2, 80, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 1.33f, posY2), new Vec2(-0.1f, -0.60f),
            new Vec2(0, -0.01f), endx2, 80, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 1.66f, posY), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.005f), endx, 80, vas, hor, horx1, horx2));
    }
}
