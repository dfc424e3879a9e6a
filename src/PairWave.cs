/*
 * Spawns eight hovercraft as two mirrored rows of four, using the gold node and link sizes, and
 * supplies title text id 95.
 */
using SimpleEngineDotNet;

class PairWave : WaveSpawner
{
    public PairWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint TitleTextId
    {
        get { return 95; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        // Compared with the first row, the second row is moved 0.1 outward in the width factor,
        // starts 80 further past the bottom edge, and has a burst y that is 60 larger.
        AddFormationRow(level, 0, 00, 00);
        AddFormationRow(level, 0.1f, 80, 60);
    }

    private void AddFormationRow(LevelMap level, float addX, float addY, float addBurstY)
    {
        HitTestTarget cam = SessionRunner.Instance.Output.Camera;

        // Before row offsets, outer craft start 80 past the bottom and burst at 65% of the height,
        // and inner ones start 40 past and burst at 33%.
        float posY = cam.Bottom + 80 + addY;
        float burstY = cam.Top + cam.Height * 0.65f + addBurstY;
        float posY2 = cam.Bottom + 40 + addY;
        float burstY2 = cam.Top + cam.Height * 0.33f + addBurstY;

        uint nodeColour = 12;
        uint linkColour = 13;
        float nodeSize = UiMetrics.Instance.GoldNodeSize;
        float linkSize = UiMetrics.Instance.GoldLinkSize;

        // Width factors are halved. First-row craft sit at 16.5%, 33%, 66.5% and 83% of the width,
        // and second-row craft at 11.5%, 28%, 71.5% and 88%.
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (0.33f - addX), posY), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.01f), burstY, 80, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (0.66f - addX), posY2), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.01f), burstY2, 80, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (1.33f + addX), posY2), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.01f), burstY2, 80, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.5f * (1.66f + addX), posY), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.01f), burstY, 80, nodeColour, linkColour, nodeSize, linkSize));
    }
}
