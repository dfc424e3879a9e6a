/*
 * Mixes game audio over a fixed set of channels: short tones, prioritized looping voices, and two
 * crossfading music channels, all drawing on indexed lists of loaded sounds and tracks. The
 * constructor opens the device through the subclass's OpenDevice, and only after that succeeds
 * does it create players, channels and lists. If audio is disabled or the device fails to open,
 * the lists stay null and most public methods check for that and return early. Voice requests
 * collect in a VoicePriority per channel and take effect when UpdateVoices runs, which calls back
 * into StartVoice. Volumes come from profile settings on a 0–100 scale and are divided by 100
 * before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// The type parameters need new() because this class creates its own players, sounds, music
/// channels and tracks.
/// </summary>
internal abstract class AudioChannelPool<TPlayer, TSound, TChannel, TTrack> : IVoiceMixer, ClickInfo, IDisposable
    where TPlayer : IVoicePlayer<TSound>, new()
    where TSound : ISoundData, new()
    where TChannel : Tween2<TTrack>, new()
    where TTrack : ResourceBase, new()
{
    private const int ChannelCount = 16;
    private const int ReservedChannelCount = 16;

    /// <summary>
    /// This is the master volume as a 0–1 factor, and only UpdateVoices refreshes it. Tones played
    /// before the first UpdateVoices use 1.0.
    /// </summary>
    private float soundVolumeScale = 1.0f;
    /// <summary>
    /// Holds the music volume (0–100) seen on the last MusicVolume read, so the getter can rescale
    /// playing music when the setting changes. It starts at 100.
    /// </summary>
    private float lastMusicVolume = 100.0f;
    /// <summary>
    /// Each channel has two tone players used in turn, so a new tone on a channel does not cut off
    /// the one just started there.
    /// </summary>
    private TPlayer[] tonePlayersA = new TPlayer[ChannelCount];
    private TPlayer[] tonePlayersB = new TPlayer[ChannelCount];
    /// <summary>
    /// For each channel, true means the next tone goes to tonePlayersA. It starts false, so the
    /// first tone on every channel uses tonePlayersB.
    /// </summary>
    private bool[] toneUseA = new bool[ChannelCount];
    private TPlayer[] voicePlayers = new TPlayer[ChannelCount];
    /// <summary>
    /// Collects the voice requests for each channel between UpdateVoices calls.
    /// </summary>
    private VoicePriority<TPlayer, TSound>[] voicePriorities = new VoicePriority<TPlayer, TSound>[ChannelCount];
    private TChannel primaryMusic = default(TChannel);
    private TChannel secondaryMusic = default(TChannel);
    /// <summary>
    /// Refers to whichever of primaryMusic or secondaryMusic was last started, and stays null until
    /// the first PlayMusic.
    /// </summary>
    private TChannel currentMusic = default(TChannel);

    private List<TSound> sounds;
    private List<TTrack> tracks;

    private bool disposed;

    /// <summary>
    /// When enabled is false or OpenDevice fails, the arrays exist but hold default entries, and
    /// the lists and music channels stay null.
    /// </summary>
    public AudioChannelPool(bool enabled)
    {
        if (!enabled)
            return;

        if (OpenDevice(32))
        {
            for (uint i = 0; i < ChannelCount; i++) 
            {
                tonePlayersA[i] = new TPlayer();
                tonePlayersB[i] = new TPlayer();
            }

            for (uint i = 0; i < ChannelCount; i++)
            {
                voicePlayers[i] = new TPlayer();
                voicePriorities[i] = new VoicePriority<TPlayer, TSound>();
            }

            primaryMusic = new TChannel();
            secondaryMusic = new TChannel();

            sounds = new List<TSound>();
            tracks = new List<TTrack>();
        }
    }

    ~AudioChannelPool()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only an explicit Dispose releases players, sounds, channels, tracks and the device; the
    /// finalizer path just sets the flag. The flag makes any later call do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            if (tonePlayersA != null)
            {
                foreach (TPlayer v in tonePlayersA)
                    if (v != null)
                        v.Dispose();
            }

            if (tonePlayersB != null)
            {
                foreach (TPlayer v in tonePlayersB)
                    if (v != null)
                        v.Dispose();
            }

            if (voicePlayers != null)
            {
                foreach (TPlayer v in voicePlayers)
                    if (v != null)
                        v.Dispose();
            }

            if (sounds != null)
            {
                foreach (TSound v in sounds)
                    if (v != null)
                        v.Dispose();
            }

            if (primaryMusic != null)
                primaryMusic.Dispose();

            if (secondaryMusic != null)
                secondaryMusic.Dispose();

            if (tracks != null)
            {
                foreach (TTrack v in tracks)
                    if (v != null)
                        v.Close();
            }

            // The device is closed last, after all players, sounds, channels and tracks have been
            // released.
            CloseDevice();
        }

        disposed = true;
    }

    protected abstract bool OpenDevice(uint capability);
    protected abstract void CloseDevice();

    /// <summary>
    /// Voices are stopped and their pending requests cleared, while the music channels are reset
    /// rather than paused. ResumeAll later resumes only currentMusic.
    /// </summary>
    public void PauseAll()
    {
        // sounds is non-null only when the device opened, so this check protects the voice arrays,
        // whose entries are otherwise unset.
        if (sounds != null)
        {
            for (uint i = 0; i < ChannelCount; i++)
            {
                voicePlayers[i].Stop();
                voicePriorities[i].Reset();
            }
        }

        if (primaryMusic != null)
            primaryMusic.Reset();

        if (secondaryMusic != null)
            secondaryMusic.Reset();
    }

    public void ResumeAll()
    {
        if (currentMusic != null)
            currentMusic.Resume();
    }

    /// <summary>
    /// Needs to run regularly, because each call applies and then clears the requests gathered
    /// since the last call; a voice that was not requested again is stopped. For example, a
    /// MasterVolume of 75 gives a scale of 0.75.
    /// </summary>
    public void UpdateVoices()
    {
        if (sounds == null)
            return;

        soundVolumeScale = MasterVolume / 100.0f;

        for (uint i = 0; i < ChannelCount; i++)
            voicePriorities[i].Apply(voicePlayers[i], soundVolumeScale, this, i);
    }

    public void UpdateMusic()
    {
        // Reading MusicVolume also rescales both channels if the setting changed since the last
        // read.
        float volume = MusicVolume / 100.0f;

        if (primaryMusic != null)
            primaryMusic.Advance(volume);

        if (secondaryMusic != null)
            secondaryMusic.Advance(volume);
    }

    private bool IsToneChannelValid(uint channel)
    {
        if (tonePlayersA == null || tonePlayersB == null)
            return false;

        if (channel >= ChannelCount)
            return false;

        return true;
    }

    private bool IsVoiceChannelValid(uint channel)
    {
        if (voicePlayers == null)
            return false;

        if (channel >= ChannelCount)
            return false;

        return true;
    }

    private bool IsSoundIndexValid(uint index)
    {
        if (sounds == null)
            return false;

        if (index >= sounds.Count)
            return false;

        return true;
    }

    private bool IsTrackIndexValid(uint index)
    {
        if (tracks == null)
            return false;

        if (index >= tracks.Count)
            return false;

        return true;
    }

    /// <summary>
    /// With audio off this reports true; otherwise an index past the end of the list reports false.
    /// </summary>
    public bool IsSoundLoaded(uint index)
    {
        if (sounds == null)
            return true;

        if (!IsSoundIndexValid(index))
            return false;

        return sounds[(int)index].IsLoaded;
    }

    public void UnloadSound(uint index)
    {
        if (sounds == null)
            return;

        if (!IsSoundIndexValid(index))
            return;

        sounds[(int)index].Unload();
    }

    /// <summary>
    /// Grows the list with new empty sounds up to index, so indexes can be loaded in any order. For
    /// example, with 2 entries, index 5 adds four. Loading an index that already exists calls Load
    /// again on the same object.
    /// </summary>
    public void LoadSound(uint index, string path)
    {
        if (sounds == null)
            return;

        while (sounds.Count < (index + 1))
            sounds.Add(new TSound());

        TSound sound = sounds[(int)index];
        LogWriter.Instance.WriteError(StringTable.Get(1485) + path + StringTable.Get(1597) + index + StringTable.Get(25158));

        sound.Load(path);
    }

    public bool IsMusicLoaded(uint index)
    {
        if (tracks == null)
            return true;

        if (!IsTrackIndexValid(index))
            return false;

        return tracks[(int)index].IsLoaded;
    }

    public void UnloadMusic(uint index)
    {
        if (tracks == null)
            return;

        if (!IsTrackIndexValid(index))
            return;

        tracks[(int)index].Unload();
    }

    /// <summary>
    /// Follows the same growth rule as LoadSound, applied to tracks.
    /// </summary>
    public void LoadMusic(uint index, string path)
    {
        if (tracks == null)
            return;

        while (tracks.Count < (index + 1))
            tracks.Add(new TTrack());

        TTrack track = tracks[(int)index];
        LogWriter.Instance.WriteError(StringTable.Get(1572) + path + StringTable.Get(1597) + index + StringTable.Get(25158));

        track.Load(path);
    }

    /// <summary>
    /// Writes the default master volume into the profile and returns that same value.
    /// </summary>
    public float ResetMasterVolume()
    {
        SessionRunner.Instance.ProfileSettings.SetValue(StringTable.Get(1556), SessionRunner.Instance.DefaultMasterVolume, true);
        return SessionRunner.Instance.DefaultMasterVolume;
    }

    /// <summary>
    /// Stored as an int in the profile under a StringTable key. The getter falls back to the
    /// default while no profile is loaded, and the setter truncates, so 62.9 is stored as 62.
    /// </summary>
    public float MasterVolume
    {
        get
        {
            if (!SessionRunner.Instance.Session.IsProfileLoaded)
                return SessionRunner.Instance.DefaultMasterVolume;

            return SessionRunner.Instance.ProfileSettings.GetInt(StringTable.Get(1556), SessionRunner.Instance.DefaultMasterVolume);
        }

        set
        {
            SessionRunner.Instance.ProfileSettings.SetValue(StringTable.Get(1556), (int)value, true);
        }
    }

    /// <summary>
    /// Requests are dropped if the channel or sound is invalid, or if volume or pitch is at or
    /// below zero. Tones bypass VoicePriority and play at once, not looping, scaled by
    /// soundVolumeScale.
    /// </summary>
    public void PlayTone(uint channel, uint sound, float volume, float pitch = 1.0f)
    {
        if (!IsToneChannelValid(channel))
            return;

        if (!IsSoundIndexValid(sound))
            return;

        if (volume <= 0.0f)
            return;

        if (pitch <= 0.0f)
            return;

        TPlayer player;

        // On channel 3, the first tone goes to tonePlayersB and flips the flag to true, the next
        // goes to tonePlayersA, and it keeps alternating.
        if (toneUseA[channel])
            player = tonePlayersA[channel];

        else
            player = tonePlayersB[channel];

        toneUseA[channel] = !toneUseA[channel];
        player.Play(sounds[(int)sound], volume * soundVolumeScale, pitch, false);
    }

    /// <summary>
    /// Attenuate lowers the volume linearly with distance before PlayTone's checks; at or beyond
    /// range the volume becomes 0 and the tone is dropped.
    /// </summary>
    public void PlayToneFaded(uint channel, uint sound, float volume, float range, float distance, float pitch = 1.0f)
    {
        PlayTone(channel, sound, Attenuate(volume, range, distance), pitch);
    }

    /// <summary>
    /// Only records the request. The voice starts or changes on the next UpdateVoices, where
    /// VoicePriority picks one request per channel.
    /// </summary>
    public void PlayVoice(uint channel, uint sound, float volume, float pitch = 1.0f)
    {
        if (!IsVoiceChannelValid(channel))
            return;

        if (!IsSoundIndexValid(sound))
            return;

        if (volume <= 0.0f)
            return;

        if (pitch <= 0.0f)
            return;

        voicePriorities[channel].Request(sound, volume, pitch);
    }

    public void PlayVoiceFaded(uint channel, uint sound, float volume, float range, float distance, float pitch = 1.0f)
    {
        PlayVoice(channel, sound, Attenuate(volume, range, distance), pitch);
    }

    /// <summary>
    /// Called back by VoicePriority.Apply with a volume that is already scaled, and plays the sound
    /// looping. It does no index checks, so it relies on the checks PlayVoice made before the
    /// request was stored.
    /// </summary>
    public void StartVoice(uint channel, uint sound, float volume, float pitch)
    {
        voicePlayers[channel].Play(sounds[(int)sound], volume, pitch, true);
    }

    public float ResetMusicVolume()
    {
        SessionRunner.Instance.ProfileSettings.SetValue(StringTable.Get(1538), SessionRunner.Instance.DefaultMusicVolume, true);
        return SessionRunner.Instance.DefaultMusicVolume;
    }

    /// <summary>
    /// Besides returning the setting, the getter rescales both music channels by the new volume
    /// over the previous one when the setting has changed. Going from 100 to 50 scales them by 0.5,
    /// and going from 0 gives a ratio of 0.
    /// </summary>
    public float MusicVolume
    {
        get
        {
            float volume;

            if (!SessionRunner.Instance.Session.IsProfileLoaded)
                volume = SessionRunner.Instance.DefaultMusicVolume;

            else
                volume = SessionRunner.Instance.ProfileSettings.GetInt(StringTable.Get(1538), SessionRunner.Instance.DefaultMusicVolume);

            if (lastMusicVolume != volume)
            {
                float ratio;

                if (lastMusicVolume == 0.0f)
                    ratio = 0.0f;

                else
                    ratio = volume / lastMusicVolume;

                if (primaryMusic != null)
                    primaryMusic.Scale(ratio);

                if (secondaryMusic != null)
                    secondaryMusic.Scale(ratio);

                lastMusicVolume = volume;
            }

            return volume;
        }

        set
        {
            SessionRunner.Instance.ProfileSettings.SetValue(StringTable.Get(1538), (int)value, true);
        }
    }

    /// <summary>
    /// Crossfades: the playing channel fades out over fadeTime and the other channel starts the
    /// track. Unless restart is true, asking for the track that is already current does nothing.
    /// </summary>
    public void PlayMusic(uint index, float volume, float fadeTime, bool restart)
    {
        if (!IsTrackIndexValid(index))
            return;

        // On the first call, secondaryMusic, which this class has not started yet, is told to fade
        // out, and the track then starts on primaryMusic.
        if (currentMusic == null)
            currentMusic = secondaryMusic;

        if (IsMusicPlaying(index) && !restart)
            return;

        currentMusic.FadeOut(fadeTime);

        if (currentMusic == primaryMusic)
            currentMusic = secondaryMusic;

        else
            currentMusic = primaryMusic;

        // Passes the music volume as a 0–1 factor; reading MusicVolume here also rescales the
        // channels if the setting changed.
        currentMusic.Play(tracks[(int)index], index, volume, fadeTime, restart, MusicVolume / 100.0f);
    }

    /// <summary>
    /// Asks only the current channel whether it owns this track index; the channel that is fading
    /// out is not checked.
    /// </summary>
    public bool IsMusicPlaying(uint index)
    {
        if (currentMusic == null)
            return false;

        return currentMusic.IsOwnedBy(index);
    }

    public float MusicPosition
    {
        get
        {
            if (currentMusic == null)
                return 0;

            return currentMusic.Position;
        }
    }

    public float MusicLength
    {
        get
        {
            if (currentMusic == null)
                return 0;

            return currentMusic.Length;
        }
    }

    public float MusicPitch
    {
        set
        {
            if (currentMusic == null)
                return;

            currentMusic.Pitch = value;
        }
    }

    public float PrimaryMusicVolume
    {
        get
        {
            if (primaryMusic == null)
                return 0;

            return primaryMusic.Volume;
        }
    }

    public float SecondaryMusicVolume
    {
        get
        {
            if (secondaryMusic == null)
                return 0;

            return secondaryMusic.Volume;
        }
    }

    /// <summary>
    /// Applies a linear falloff by absolute distance. For example, volume 80, range 10 and distance
    /// -4 give 80 × (1 − 0.4) = 48. A distance at or beyond range gives 0, and distance 0 inside a
    /// positive range gives the full volume.
    /// </summary>
    private float Attenuate(float volume, float range, float distance)
    {
        if (distance < 0.0f)
            distance = -distance;

        if (distance >= range)
            return 0.0f;

        if (distance <= 0.0f)
            return volume;

        if (range <= 0.0f)
            return 0.0f;

        return volume * (1.0f - (distance / range));
    }
}
