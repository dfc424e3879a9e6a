/// <summary>
/// Keeps a ring of recently drawn frames so that they can be played back.
/// </summary>
internal class RingBatchPool
{
    /// <summary>
    /// Capacities of the background and foreground pass batches; each of the 120 ring slots holds
    /// one batch of each kind.
    /// </summary>
    private const uint LongBatchCapacity = 2500u;
    private const uint ShortBatchCapacity = 700u;
    private const int RingLength = 120;

    private SpriteBatch activeLongBatch;
    private SpriteBatch activeShortBatch;
    /// <summary>
    /// oldestIndex and newestIndex bound the recorded frames; newestIndex and playbackIndex stay -1
    /// until the first recording after a Reset.
    /// </summary>
    private int oldestIndex;
    private int newestIndex;
    private int tickCounter;
    private int playbackIndex;
    /// <summary>
    /// Used for frames that are not recorded, so live drawing never overwrites the ring.
    /// </summary>
    private SpriteBatch liveLongBatch = new SpriteBatch(StringTable.Get(29497), LongBatchCapacity, true);
    private SpriteBatch liveShortBatch = new SpriteBatch(StringTable.Get(29458), ShortBatchCapacity, true);
    private SpriteBatch[] longRing = new SpriteBatch[RingLength];
    private SpriteBatch[] shortRing = new SpriteBatch[RingLength];

    public RingBatchPool()
    {
        for (int i = 0; i < RingLength; i++)
        {
            longRing[i] = new SpriteBatch(StringTable.Get(29557) + i.ToString(), LongBatchCapacity, i == 0);
        }
        for (int i = 0; i < RingLength; i++)
        {
            shortRing[i] = new SpriteBatch(StringTable.Get(29534) + i.ToString(), ShortBatchCapacity, i == 0);
        }
        Reset();
    }

    public void Reset()
    {
        activeLongBatch = null;
        activeShortBatch = null;
        oldestIndex = 0;
        newestIndex = -1;
        playbackIndex = -1;
        tickCounter = 0;
    }

    /// <summary>
    /// Recording claims the next ring slot first, so this must be called before BeginShortPass in
    /// each frame, which writes to that same slot.
    /// </summary>
    public IRenderTarget BeginLongPass(bool record)
    {
        if (record)
        {
            AdvanceHead();
            activeLongBatch = longRing[newestIndex];
        }
        else
        {
            activeLongBatch = liveLongBatch;
        }
        activeLongBatch.Begin(6u, TextStyle.Normal);
        return activeLongBatch;
    }

    public void EndLongPass(Renderer2 renderer)
    {
        activeLongBatch.Accept(renderer);
        activeLongBatch = null;
    }

    public IRenderTarget BeginShortPass(bool record)
    {
        if (record)
        {
            activeShortBatch = shortRing[newestIndex];
        }
        else
        {
            activeShortBatch = liveShortBatch;
        }
        activeShortBatch.Begin(5u, TextStyle.Normal);
        return activeShortBatch;
    }

    public void EndShortPass(Renderer2 renderer)
    {
        activeShortBatch.Accept(renderer);
        activeShortBatch = null;
    }

    /// <summary>
    /// Moves the head one slot, wrapping at 120; once the ring is full the oldest slot is dropped.
    /// Example: after 130 recorded frames newestIndex is 9 and oldestIndex is 10. Each recording
    /// also restarts playback from the oldest slot.
    /// </summary>
    private void AdvanceHead()
    {
        if (newestIndex == -1)
        {
            newestIndex = 0;
        }
        else
        {
            newestIndex++;
            if (newestIndex >= RingLength)
            {
                newestIndex = 0;
            }
            if (newestIndex == oldestIndex)
            {
                oldestIndex++;
                if (oldestIndex >= RingLength)
                {
                    oldestIndex = 0;
                }
            }
        }
        playbackIndex = oldestIndex;
    }

    /// <summary>
    /// Moves playback once per interval calls and loops from newest back to oldest; an interval of
    /// 0 or 1 moves it on every call.
    /// </summary>
    public void Tick(int interval)
    {
        tickCounter++;
        if (tickCounter < interval)
        {
            return;
        }
        tickCounter = 0;
        if (playbackIndex == newestIndex)
        {
            playbackIndex = oldestIndex;
        }
        else
        {
            playbackIndex++;
        }
        if (playbackIndex >= RingLength)
        {
            playbackIndex = 0;
        }
    }

    public bool IsPlaybackAtEnd
    {
        get
        {
            return playbackIndex == newestIndex;
        }
    }

    /// <summary>
    /// Draws the slot at playbackIndex, so at least one frame must have been recorded since the
    /// last Reset.
    /// </summary>
    public void DrawBatches(Renderer2 renderer)
    {
        longRing[playbackIndex].Accept(renderer);
        shortRing[playbackIndex].Accept(renderer);
    }
}
