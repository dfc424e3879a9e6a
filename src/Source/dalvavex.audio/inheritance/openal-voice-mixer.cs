using OpenTK.Audio;

// the voice mixer over OpenAL (OpenTK.Audio): one context on the default device
internal class OpenALVoiceMixer : AudioChannelPool<pt, pr, ResourceController, ResourceHandle>
{
    private AudioContext context;

    public OpenALVoiceMixer(bool enabled)
        : base(enabled)
    {
    }

    protected override bool HasCapability(uint capability)
    {
        try
        {
            context = new AudioContext();
        }
        catch (AudioException)
        {
            return false;
        }

        return true;
    }

    protected override void OnReleaseResources()
    {
        if (context != null)
            context.Dispose();
    }
}
