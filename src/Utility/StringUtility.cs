namespace RetroRatRace.Utility
{
    /// <summary>
    /// Turns a message key such as "[05048]" into the text of that id in the string table.
    /// </summary>
    internal static class StringUtility
    {
        public static string Translate(string key)
        {
            // "[05048]" becomes 5048. Trim strips every leading and trailing bracket, and
            // int.Parse throws on anything else that is not a number.
            return StringTable.Get(int.Parse(key.Trim('[', ']')));
        }
    }
}
