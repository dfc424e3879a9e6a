// platform-wide values set once at start
internal class Platform
{
    private static Platform instance;

    private int padding;

    public static Platform Instance { get { if (instance == null) { instance = new Platform(); } return instance; } }

    public void SetPadding(int padding)
    {
        this.padding = padding;
    }
}
