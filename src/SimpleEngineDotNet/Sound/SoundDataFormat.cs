/*
 * The explicit values set bit 0 for 16-bit samples and bit 1 for stereo.
 */
namespace SimpleEngineDotNet.Sound
{
    enum SoundDataFormat
    {
        Mono8 = 0,
        Mono16 = 1,
        Stereo8 = 2,
        Stereo16 = 3,
    }
}
