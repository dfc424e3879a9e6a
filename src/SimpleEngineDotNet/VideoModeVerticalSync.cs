namespace SimpleEngineDotNet
{
    enum VideoModeVerticalSync
    {
        [TextId(2000000011u)]
        Off,
        [TextId(2000000012u)]
        On
    }
}
