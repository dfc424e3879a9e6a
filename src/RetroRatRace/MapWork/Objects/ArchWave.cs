using SimpleEngineDotNet;

class ArchWave : WaveSpawner
{
    public ArchWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint SpriteIndex
    {
        get { return 94; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        IViewport cam = SessionRunner.Instance.Output.Camera;

        float posY = cam.Bottom + 60;
        float endx = cam.Top + cam.Height * 0.8f;
        float posY2 = cam.Bottom + 50;
        float endx2 = cam.Top + cam.Height * 0.55f;
        float posZ3 = cam.Bottom + 40;
        float endx3 = cam.Top + cam.Height * 0.3f;

        uint vas = 14;
        uint hor = 15;
        float horx1 = UiMetrics.Instance.LineHeightB;
        float horx2 = UiMetrics.Instance.LineHeightF;

        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.125f, posY), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.005f), endx, 90, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.25f, posY2), new Vec2(0.125f, -0.55f),
            new Vec2(0, -0.0075f), endx2, 90, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.375f, posZ3), new Vec2(0.1f, -0.60f),
            new Vec2(0, -0.01f), endx3, 90, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.625f, posZ3), new Vec2(-0.1f, -0.60f),
            new Vec2(0, -0.01f), endx3, 90, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.75f, posY2), new Vec2(-0.125f, -0.55f),
            new Vec2(0, -0.0075f), endx2, 90, vas, hor, horx1, horx2));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.875f, posY), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.005f), endx, 90, vas, hor, horx1, horx2));
    }
}
