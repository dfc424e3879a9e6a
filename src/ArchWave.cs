/*
 * Spawns a wave of six hovercraft laid out as a mirrored arch across the camera view and supplies
 * title text id 94 for the base class to show. The base constructor calls BuildFormation, which
 * reads the camera at that moment and registers each craft through AddEntity.
 */
using SimpleEngineDotNet;

class ArchWave : WaveSpawner
{
    public ArchWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint TitleTextId
    {
        get { return 94; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        HitTestTarget cam = SessionRunner.Instance.Output.Camera;

        // There are three pairs. The outer pair starts 60 past the bottom edge and bursts at 80%
        // of the height from the top, the middle pair 50 and 55%, and the inner pair 40 and 30%.
        // The inner pair therefore bursts closest to the top edge.
        float posY = cam.Bottom + 60;
        float burstY = cam.Top + cam.Height * 0.8f;
        float posY2 = cam.Bottom + 50;
        float burstY2 = cam.Top + cam.Height * 0.55f;
        float posY3 = cam.Bottom + 40;
        float burstY3 = cam.Top + cam.Height * 0.3f;

        uint nodeColour = 14;
        uint linkColour = 15;
        float nodeSize = UiMetrics.Instance.SilverNodeSize;
        float linkSize = UiMetrics.Instance.SilverLinkSize;

        // Craft sit at 12.5%, 25% and 37.5% of the width, mirrored at 62.5%, 75% and 87.5%. The x
        // component of the second vector flips sign on the right half, for example 0.15 against
        // -0.15.
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.125f, posY), new Vec2(0.15f, -0.50f),
            new Vec2(0, -0.005f), burstY, 90, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.25f, posY2), new Vec2(0.125f, -0.55f),
            new Vec2(0, -0.0075f), burstY2, 90, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.375f, posY3), new Vec2(0.1f, -0.60f),
            new Vec2(0, -0.01f), burstY3, 90, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.625f, posY3), new Vec2(-0.1f, -0.60f),
            new Vec2(0, -0.01f), burstY3, 90, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.75f, posY2), new Vec2(-0.125f, -0.55f),
            new Vec2(0, -0.0075f), burstY2, 90, nodeColour, linkColour, nodeSize, linkSize));
        AddEntity(level, new Hovercraft(level, new Vec2(cam.Left + cam.Width * 0.875f, posY), new Vec2(-0.15f, -0.50f),
            new Vec2(0, -0.005f), burstY, 90, nodeColour, linkColour, nodeSize, linkSize));
    }
}
