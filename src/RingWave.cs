/*
 * Spawns ten hovercraft around a ring and supplies title text id 96. Each craft starts offset in Y
 * from its own ring point and bursts at that point's Y.
 */
using SimpleEngineDotNet;

class RingWave : WaveSpawner
{
    public RingWave(LevelMap level)
        : base(level)
    {
    }

    override protected uint TitleTextId
    {
        get { return 96; }
    }

    protected override void BuildFormation(LevelMap level)
    {
        uint nodeColour = 20;
        uint linkColour = 19;
        float nodeSize = UiMetrics.Instance.RingNodeSize;
        float linkSize = UiMetrics.Instance.RingLinkSize;

        float angle = 0;
        // The angle steps by 36 per craft, covering 0 to 324. The Y offset starts at 170 and grows
        // by 20, reaching 350 for the last craft.
        float launchOffset = 170;

        for (uint i = 0; i < 10; i++)
        {
            Vec2 point = new Vec2(0, 0, angle, 50);
            Vec2 start = point;
            start.Y = start.Y + launchOffset;
            AddEntity(level, new Hovercraft(level, start, new Vec2(0, -1),
                new Vec2(0, -0.005f), point.Y, 100, nodeColour, linkColour, nodeSize, linkSize));

            angle += 36;
            launchOffset += 20;
        }
    }
}
