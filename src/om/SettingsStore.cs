using System;
using System.Collections.Generic;

// the queue of resources the loading screen registers: sprite sheets (files and generated ones) into the
// window, sounds and music into the voice mixer; the window's loop loads one of them a frame
internal class SettingsStore : ISettings
{
    private Queue<Action> pending = new Queue<Action>();
    private uint total;
    private uint loaded;

    // a sheet made by a generator
    public void Play(uint channel, PlaybackCallback callback, bool loop = false)
    {
        Add(() => callback(channel, SessionRunner.Instance.Exporter));
    }

    // a sheet file of the sprite folder
    public void Play(uint channel, string name, bool loop = false)
    {
        Play(channel, name, loop, false, false);
    }

    public void Play(uint channel, string name, bool loop, bool fadeIn, bool restart = false)
    {
        Add(() =>
        {
            if (restart || !SessionRunner.Instance.Exporter.IsActive(channel))
            {
                SessionRunner.Instance.Exporter.Start(channel);
                new SpriteLoader(name, loop, fadeIn).LoadInto(channel, SessionRunner.Instance.Exporter);
            }
        });
    }

    // a sound effect
    public void PlayLooped(uint channel, string name, bool restart = false)
    {
        Add(() =>
        {
            if (restart || !SessionRunner.Instance.VoiceMixer.IsSoundLoaded(channel))
            {
                SessionRunner.Instance.VoiceMixer.LoadSound(channel, name);
            }
        });
    }

    // a music track
    public void Queue(uint channel, string name)
    {
        Add(() => SessionRunner.Instance.VoiceMixer.LoadMusic(channel, name));
    }

    // resources registered
    public uint ChannelCount { get { return total; } }

    // resources loaded
    public uint MaxChannels { get { return loaded; } }

    // still loading
    public bool IsMuted()
    {
        return pending.Count != 0;
    }

    // drops what is not loaded yet
    public void StopAll()
    {
        total -= (uint)pending.Count;
        pending.Clear();
    }

    // loads the next resource
    public void LoadNext()
    {
        if (pending.Count != 0)
        {
            pending.Dequeue()();
            loaded++;
        }
    }

    private void Add(Action load)
    {
        pending.Enqueue(load);
        total++;
    }
}
