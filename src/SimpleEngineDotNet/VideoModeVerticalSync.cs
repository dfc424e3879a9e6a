namespace SimpleEngineDotNet
{
    enum VideoModeVerticalSync
    {
        [TextId((uint)EngineTextCode.VSyncOff)]
        Off,
        [TextId((uint)EngineTextCode.VSyncOn)]
        On
    }
}
