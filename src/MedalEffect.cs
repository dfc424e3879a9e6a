/*
 * A spinning star for a results medal, placed near one side of the camera and emitting sparks from
 * its centre to its points. The constructor picks radii, colours, sizes and spark settings from
 * the medal, then BuildStar fills a Scene with ten nodes and ten links. Each Tick rebuilds the
 * star's transform from the spin angle and the HUD camera depth, projects the scene and, while the
 * depth is at or below zero, adds two sparks. Draw renders the projected scene.
 */
using System;

using SimpleEngineDotNet;

class MedalEffect : ScreenElement
{
    private Scene scene;
    private float sparkScale;
    private float sparkLength;
    private bool isLeftSide;
    private Random random = new Random();
    /// <summary>
    /// Spin angle in degrees, advanced by 4 per active tick, so one full turn takes 90 ticks.
    /// </summary>
    private Angle spin = new Angle(0);


    public MedalEffect(LevelMap level, RetroRatRace.GameWorld.Entities.ResultsIntermission.Medal medal, bool isLeftSide)
        : base(level)
    {
        this.isLeftSide = isLeftSide;

        uint nodeColour;
        uint linkColour;
        float nodeSize;
        float linkSize;

        // These starting radii are overwritten by every branch below.
        float outerRadius = 20;
        float innerRadius = 10;

        switch (medal)
        {
            case RetroRatRace.GameWorld.Entities.ResultsIntermission.Medal.Gold:
                {
                    sparkScale = 0.55f;
                    sparkLength = 125;
                    nodeColour = 12;
                    linkColour = 13;
                    nodeSize = UiMetrics.Instance.GoldNodeSize;
                    linkSize = UiMetrics.Instance.GoldLinkSize;
                    outerRadius = 12;
                    innerRadius = 6;
                    break;
                }
            case RetroRatRace.GameWorld.Entities.ResultsIntermission.Medal.Silver:
                {
                    sparkScale = 0.45f;
                    sparkLength = 100;
                    nodeColour = 14;
                    linkColour = 15;
                    nodeSize = UiMetrics.Instance.SilverNodeSize;
                    linkSize = UiMetrics.Instance.SilverLinkSize;
                    outerRadius = 11;
                    innerRadius = 5.5f;
                    break;
                }
            // Any medal other than Gold or Silver uses these settings.
            default:
                {
                    sparkScale = 0.65f;
                    sparkLength = 75;
                    nodeColour = 16;
                    linkColour = 17;
                    nodeSize = UiMetrics.Instance.BronzeNodeSize;
                    linkSize = UiMetrics.Instance.BronzeLinkSize;
                    outerRadius = 10;
                    innerRadius = 5;
                    break;
                }
        }

        scene = new Scene();
        BuildStar(scene, outerRadius, innerRadius, nodeColour, nodeSize, linkColour, linkSize);
    }

    public static void BuildStar(Scene star, float outerRadius, float innerRadius, uint nodeColour, float nodeSize, uint linkColour, float linkSize)
    {
        // 72 degrees between star points.
        float gap = 360.0f / 5.0f;

        // Nodes 0-4 are the outer points at 0, 72, 144, 216 and 288 with the outer radius. Nodes
        // 5-9 are the inner corners halfway between them, at 36, 108 and so on, with the inner
        // radius.
        for (uint i = 0; i < 5; i++)
            star.AddNode(new CircleNode(i * gap, outerRadius, nodeColour, nodeSize));

        for (uint i = 0; i < 5; i++)
            star.AddNode(new CircleNode((i + 0.5f) * gap, innerRadius, nodeColour, nodeSize));

        // Each inner node i+5 is linked to the outer nodes on either side, i and i+1, with 4
        // wrapping to 0 to close the outline. For i = 4 the links are 4-9 and 0-9.
        for (uint i = 0; i < 5; i++)
        {
            uint idx2 = i + 1;
            if (idx2 >= 5)
                idx2 = 0;

            star.AddLink(new ArcLink(i, i + 5, linkColour, linkSize));
            star.AddLink(new ArcLink(idx2, i + 5, linkColour, linkSize));
        }
    }

    public override bool ContainsPoint(Vec2 point, float radius)
    {
        return false;
    }

    public override bool Overlaps(Vec2 min, Vec2 max)
    {
        return false;
    }

    public override void DrawOverlay(Renderer renderer, Renderer2 overlay)
    {
    }

    /// <summary>
    /// This element is only built at run time, so copying or labelling it throws.
    /// </summary>
    public override ScreenElement OffsetBy(Vec2 offset)
    {
        throw new EngineException("Prototype used in game");
    }

    public override string Label
    {
        get { throw new EngineException("Prototype used in game"); }
    }

    public override void Tick(float delta)
    {
        // Nothing moves or sparks until the player's grow-in amount leaves zero.
        if (GameSession.Instance.Player.GrowIn.Amount == 0)
            return;

        // The transform rotates about Y by the current spin and then translates to the screen
        // position. The spin increment made after RotateY takes effect on the next tick.
        AffineMatrix rx = new AffineMatrix();
        rx.SetIdentity();
        rx.RotateY(spin.Degrees);
        spin.Degrees += 4;

        HitTestTarget cam = SessionRunner.Instance.Output.Camera;
        // Position follows the HUD camera depth. Per unit of depth, y decreases by 1.75, x moves 1
        // toward the nearer side edge, and z moves by -10.
        float y = cam.Top + 65 - GameSession.Instance.Hud.CameraDepth * 1.75f;
        float x;
        // When isLeftSide is true the star sits 40 in from the right edge; otherwise it sits 40 in
        // from the left.
        if (isLeftSide)
            x = cam.Right - 40 + GameSession.Instance.Hud.CameraDepth;
        else
            x = cam.Left + 40 - GameSession.Instance.Hud.CameraDepth;

        rx.Translate(x, y, -GameSession.Instance.Hud.CameraDepth * 10);
        scene.Transform = rx;
        scene.ApplyCamera(800f, true);

        // Sparks are added only while the camera depth is at or below zero, two per tick.
        if (GameSession.Instance.Hud.CameraDepth <= 0)
        {
            for (uint i = 0; i < 2; i++)
            {
                // The random index is in 0..NodeCount-1, so any of the ten points or corners can
                // be picked. The spark runs from the star's centre to that node's projected
                // position, both shifted by the HUD offset.
                uint randomIdx = (uint)random.Next((int)scene.NodeCount);
                Point3 nodePoint = scene.GetTransformedNode(randomIdx);

                // Every spark uses the first node's image.
                CircleNode firstNode = (CircleNode)(scene.GetNode(0));
                GameSession.Instance.Particles.AddSpark(GameSession.Instance.Hud.OffsetX + x, GameSession.Instance.Hud.OffsetY + y,
                    GameSession.Instance.Hud.OffsetX + nodePoint.X, GameSession.Instance.Hud.OffsetY + nodePoint.Y, // end x, end y
                    firstNode.Image, GameSession.Instance.Hud.ApplyDepthFade(sparkScale), sparkLength);
            }
        }
    }

    public override bool IsInView(HitTestTarget target, float x, float y)
    {
        return true;
    }

    public override void Draw(Renderer renderer, IRenderTarget target, bool editing)
    {
        // Drawn at 0.8 opacity before the HUD depth fade is applied.
        scene.Draw(target, GameSession.Instance.Hud.ApplyDepthFade(0.8f));
    }

    public override bool Collides
    {
        get { return false; }
    }

    public override bool DeflectsDust
    {
        get { return false; }
    }

    public override void Collide(ShotController craft, ClickInfo sound)
    {
    }
}
