/*
 * Names vertical sync off or on, each tagged with a Code attribute value.
 */
namespace SimpleEngineDotNet
{
    enum VideoModeVerticalSync
    {
        [Code(2000000011u)]
        Off,
        [Code(2000000012u)]
        On
    }
}
