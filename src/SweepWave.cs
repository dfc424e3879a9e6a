/*
 * Spawns four hovercraft in a mirrored sweep using the bronze node and link sizes and supplies
 * title text id 93. The base constructor calls BuildFormation once.
 */
using SimpleEngineDotNet;

class SweepWave : WaveSpawner
{
    public SweepWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint TitleTextId
    {
        get { return 93; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        HitTestTarget cam = SessionRunner.Instance.Output.Camera;

        // Outer craft start 60 past the bottom edge and burst at 65% of the height from the top;
        // inner ones start 40 past and burst at 33%.
        float posY = cam.Bottom + 60;
        float burstY = cam.Top + cam.Height * 0.65f;
        float posY2 = cam.Bottom + 40;
        float burstY2 = cam.Top + cam.Height * 0.33f;

        uint nodeColour = 16;
        uint linkColour = 17;
        float nodeSize = UiMetrics.Instance.BronzeNodeSize;
        float linkSize = UiMetrics.Instance.BronzeLinkSize;

        // Width factors are halved, placing the craft at 16.5%, 33%, 66.5% and 83% of the width.
        // The x component of the second vector flips sign on the right half.
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 0.33f, posY), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.005f), burstY, 80, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 0.66f, posY2), new Vec2(0.1f, -0.60f),
            new Vec2(0, -0.01f), burstY2, 80, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 1.33f, posY2), new Vec2(-0.1f, -0.60f),
            new Vec2(0, -0.01f), burstY2, 80, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * 1.66f, posY), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.005f), burstY, 80, nodeColour, linkColour, nodeSize, linkSize));
    }
}
