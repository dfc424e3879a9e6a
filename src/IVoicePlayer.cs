/*
 * Contracts for a disposable player that plays sound data with volume, pitch and looping, and for
 * sound data loaded from a path.
 */
using System;

internal interface IVoicePlayer<TSound> : IDisposable
    where TSound : ISoundData
{
    void Play(TSound sound, float volume, float pitch, bool loop);
    void Stop();

    float Volume
    {
        set;
    }

    float Pitch
    {
        set;
    }
}

internal interface ISoundData : IDisposable
{
    bool IsLoaded
    {
        get;
    }

    void Unload();
    void Load(string path);
}
