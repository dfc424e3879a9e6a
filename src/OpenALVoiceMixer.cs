using System;
using OpenTK.Audio;

// the voice mixer over OpenAL (OpenTK.Audio): one context on the default device;
// no OpenAL library or no device (OpenTK then throws DllNotFoundException): sound stays off
internal class OpenALVoiceMixer : AudioChannelPool<OpenALVoice, OpenALSound, ResourceController, ResourceHandle>
{
    private AudioContext context;

    public OpenALVoiceMixer(bool enabled)
        : base(enabled)
    {
    }

    protected override bool OpenDevice(uint capability)
    {
        try
        {
            context = new AudioContext();
        }
        catch (Exception e) when (e is AudioException || e is DllNotFoundException)
        {
            return false;
        }

        return true;
    }

    protected override void CloseDevice()
    {
        if (context != null)
            context.Dispose();
    }
}
