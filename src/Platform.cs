// platform-wide values set once at start
internal class Platform
{
    private static Platform instance;

    /// <summary>
    /// Created on first access and reused by every later call.
    /// </summary>
    public static Platform Instance { get { if (instance == null) { instance = new Platform(); } return instance; } }

    // the desktop window has no padding
    public void SetPadding(int padding)
    {
    }
}
