using System;
using System.Collections.Generic;

// the queue of resources the loading screen registers: sprite sheets (files and generated ones) into the
// window, sounds and music into the voice mixer; the window's loop loads one of them a frame
internal class SettingsStore : ISettings
{
    /// <summary>
    /// Loads run in the order they were added, one per LoadNext.
    /// </summary>
    private Queue<Action> pending = new Queue<Action>();
    /// <summary>
    /// total counts every Add and loaded counts every run, so progress is loaded out of total.
    /// </summary>
    private uint total;
    private uint loaded;

    // a sheet made by a generator
    public void AddSheet(uint sheetId, PlaybackCallback callback, bool repeat = false)
    {
        // The generator is called with the sheet store when the entry runs, not when it is queued.
        Add(() => callback(sheetId, SessionRunner.Instance.SheetStore));
    }

    // a sheet file of the sprite folder
    public void AddSheet(uint sheetId, string name, bool repeat = false)
    {
        AddSheet(sheetId, name, repeat, false, false);
    }

    public void AddSheet(uint sheetId, string name, bool repeat, bool nearest, bool restart = false)
    {
        Add(() =>
        {
            // An existing sheet is kept unless restart is set. Otherwise it is unloaded first, so
            // the new load replaces it.
            if (restart || !SessionRunner.Instance.SheetStore.HasSheet(sheetId))
            {
                SessionRunner.Instance.SheetStore.Unload(sheetId);
                new SpriteLoader(name, repeat, nearest).LoadInto(sheetId, SessionRunner.Instance.SheetStore);
            }
        });
    }

    // a sound effect
    public void AddSound(uint slot, string name, bool restart = false)
    {
        Add(() =>
        {
            // Sounds follow the same rule: each is loaded once unless restart is set.
            if (restart || !SessionRunner.Instance.VoiceMixer.IsSoundLoaded(slot))
            {
                SessionRunner.Instance.VoiceMixer.LoadSound(slot, name);
            }
        });
    }

    // a music track
    public void AddMusic(uint slot, string name)
    {
        // Music has no presence check, so it is loaded every time the entry runs.
        Add(() => SessionRunner.Instance.VoiceMixer.LoadMusic(slot, name));
    }

    // resources registered
    public uint QueuedCount { get { return total; } }

    // resources loaded
    public uint LoadedCount { get { return loaded; } }

    // still loading
    public bool IsLoading()
    {
        return pending.Count != 0;
    }

    // drops what is not loaded yet
    public void DropPending()
    {
        // This keeps the counts consistent. With 10 queued and 4 loaded, dropping the 6 pending
        // leaves total at 4, equal to loaded.
        total -= (uint)pending.Count;
        pending.Clear();
    }

    // loads the next resource
    public void LoadNext()
    {
        // Entries resolve SessionRunner.Instance when they run, so the window and voice mixer must
        // exist when this is called.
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
