/// <summary>
/// Holds two characters and a float amount, all public and set by the constructor.
/// </summary>
class KerningPair
{
    public char Left;
    public char Right;
    public float Amount;

    public KerningPair(char aLeft, char aRight, float aAmount)
    {
        Left = aLeft;
        Right = aRight;
        Amount = aAmount;
    }
}
