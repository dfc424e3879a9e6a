// tracks a single pointer stroke: where it began, where it is now,
// and how long it has lasted
internal struct StrokeTracker
{
    // True while a stroke is in progress.
    private bool isActive;

    // Latest cursor position.
    private float currentX;

    private float currentY;

    // Timestamp of most recent input event.
    private long lastTime;

    // Timestamp of the event that started the stroke.
    private long startTime;

    // Position where the stroke started.
    private float firstX;

    private float firstY;

    public void Start(float x, float y, long time)
    {
        isActive = true;
        currentX = x;
        currentY = y;
        lastTime = time;
        // Both timestamps start equal, so ElapsedTime is 0 at the start; calling Start mid-stroke
        // restarts it from the new point.
        startTime = time;
        firstX = x;
        firstY = y;
    }

    public void Update(float x, float y, long time)
    {
        // Moves outside a stroke are ignored, so events before Start or after Reset leave the
        // fields unchanged.
        if (!isActive)
        {
            return;
        }

        currentX = x;
        currentY = y;
        lastTime = time;
    }

    public void SetTime(long time)
    {
        if (!isActive)
        {
            return;
        }

        // Only the time changes, so ElapsedTime can grow while the position stays put.
        lastTime = time;
    }

    public void Reset()
    {
        isActive = false;
        // erase all the data, to prepare for the next stroke
        currentX = 0.0f;
        currentY = 0.0f;
        lastTime = 0L;
        startTime = 0L;
        firstX = 0.0f;
        firstY = 0.0f;
    }

    // whether a stroke is in progress
    public bool IsActive { get { return isActive; } }

    // cursor x
    public float CurrentX { get { return currentX; } }

    // cursor y
    public float CurrentY { get { return currentY; } }

    // time elapsed since the stroke started
    public long ElapsedTime
    {
        get
        {
            // Never negative: start 100 and last 90 gives 0, while last 130 gives 30.
            if (lastTime <= startTime)
            {
                return 0L;
            }

            return lastTime - startTime;
        }
    }

    // position where the stroke started
    public float FirstX { get { return firstX; } }
    public float FirstY { get { return firstY; } }
}
