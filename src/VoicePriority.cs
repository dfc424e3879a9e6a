/// <summary>
/// Chooses which sound each voice channel plays on every update. Request gathers any number of
/// requests between updates, keeping the lowest sound index and merging repeats of the same index;
/// Apply then starts, adjusts or stops the channel's player and clears the pending request. Because
/// Apply stops a playing voice when nothing was requested, a looping voice keeps going only if it
/// is requested again before every update.
/// </summary>
internal class VoicePriority<TPlayer, TSound>
    where TPlayer : IVoicePlayer<TSound>
    where TSound : ISoundData
{
    /// <summary>
    /// Marks currentSound and pendingSound as empty; a sound index equal to this value would be
    /// treated as no sound.
    /// </summary>
    private const uint NoSound = 2000000000;

    private uint currentSound;
    private uint pendingSound;
    private float pendingVolume;
    private float pendingPitch;

    public VoicePriority()
    {
        Reset();
    }

    public void Reset()
    {
        currentSound = NoSound;
        pendingSound = NoSound;
        pendingVolume = 0.0f;
        pendingPitch = 0.0f;
    }

    public void Request(uint sound, float volume, float pitch)
    {
        if (pendingSound != NoSound)
        {
            if (pendingSound != sound)
            {
                // A lower sound index replaces the pending request, while a higher one is ignored.
                if (sound < pendingSound)
                {
                    pendingSound = sound;
                    pendingVolume = volume;
                    pendingPitch = pitch;
                }
            }

            else
            {
                // A repeat of the pending sound adds a tenth of the quieter volume to the louder
                // one: pending 50 with a request of 30 gives 53, and pending 50 with a request of
                // 60 gives 65. The result is capped at 100, and the higher pitch is kept.
                if (pendingVolume > volume)
                    pendingVolume += volume / 10.0f;

                else
                    pendingVolume = volume + pendingVolume / 10.0f;

                if (pendingVolume > 100.0f)
                    pendingVolume = 100.0f;

                if (pitch > pendingPitch)
                    pendingPitch = pitch;
            }
        }

        else
        {
            pendingSound = sound;
            pendingVolume = volume;
            pendingPitch = pitch;
        }
    }

    /// <summary>
    /// currentSound records what the player was last started with. If the same sound is pending,
    /// only its volume and pitch are updated so it keeps playing; a different sound is restarted
    /// through mixer.StartVoice.
    /// </summary>
    public void Apply(TPlayer player, float volumeScale, IVoiceMixer mixer, uint channel)
    {
        if (currentSound != NoSound)
        {
            if (pendingSound == NoSound)
            {
                player.Stop();
                currentSound = NoSound;
            }

            else
            {
                if (currentSound == pendingSound)
                {
                    player.Volume = pendingVolume * volumeScale;
                    player.Pitch = pendingPitch;
                }

                else
                {
                    mixer.StartVoice(channel, pendingSound, pendingVolume * volumeScale, pendingPitch);
                    currentSound = pendingSound;
                }
            }
        }

        else if (pendingSound != NoSound)
        {
            mixer.StartVoice(channel, pendingSound, pendingVolume * volumeScale, pendingPitch);
            currentSound = pendingSound;
        }

        // Clearing here means the next Apply sees no request unless Request is called again in
        // between.
        pendingSound = NoSound;
        pendingVolume = 0.0f;
        pendingPitch = 0.0f;
    }
}
