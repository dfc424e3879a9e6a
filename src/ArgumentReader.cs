/*
 * Wraps the raw command-line array and answers two kinds of question about it. The first is
 * whether a flag appears anywhere, matched case-insensitively with a leading '-' or '/'. The
 * second is whether the argument at one position is a command key, matched case-insensitively with
 * '-' only. A caller that finds a key at position i reads its values from i+1, i+2 and so on
 * through the GetRequired methods. Those methods throw ArgumentException when a position is past
 * the end or a number does not parse.
 */
using System;
using System.Linq;

using System.IO;
using System.Drawing;
using System.Drawing.Text;

class ArgumentReader
{
    /// <summary>
    /// Keys are written after a '-' on the command line, and case is ignored, so '-assetpath' also
    /// matches.
    /// </summary>
    public const string AssetPathKey = "AssetPath";
    public const string ProfileClassKey = "ProfileClass";
    public const string ProfileBlockKey = "ProfileBlock";

    // SpriteConvert [Sprite File] [Output File]
    public const string SpriteConvertKey = "SpriteConvert";

    // FontConvert [Font File] [Output File] [Height]
    public const string FontConvertKey = "FontConvert";

    // WavConvert [Wav File] [Output File]
    public const string WavConvertKey = "WavConvert";

    /// <summary>
    /// The array is kept as passed in, and no member of this class writes to it.
    /// </summary>
    private string[] mArgs;

    public ArgumentReader(string[] args)
    {
        mArgs = args;
    }

    public uint ArgumentCount { get { return (uint)mArgs.Length; } }

    /// <summary>
    /// Flag properties search every argument, so a flag's position does not matter; the flag text
    /// itself comes from StringTable.
    /// </summary>
    public bool HelpOption { get { return IsName(StringTable.Get(17024)); } }

    public bool ConsoleOption { get { return IsName(StringTable.Get(5822)); } }

    public bool NoSoundOption { get { return IsName(StringTable.Get(5798)); } }

    public bool ToolOption { get { return IsName(StringTable.Get(5806)); } }

    public bool PauseOption { get { return IsName(StringTable.Get(5782)); } }

    public bool ProfileOption { get { return IsName(StringTable.Get(5788)); } }

    public bool FullscreenOption { get { return IsName(StringTable.Get(5764)); } }

    public bool NoVSyncOption { get { return IsName(StringTable.Get(5763)); } }

    public bool MarkersOption { get { return IsName(StringTable.Get(5775)); } }

    public bool IsAssetPathArgument(uint index) { return IsName(index, AssetPathKey); }

    public bool IsProfileClassArgument(uint index) { return IsName(index, ProfileClassKey); }

    public bool IsProfileBlockArgument(uint index) { return IsName(index, ProfileBlockKey); }

    public bool IsSpriteConvertArgument(uint index) { return IsName(index, SpriteConvertKey); }

    public bool CropOption { get { return IsName(StringTable.Get(5827)); } }

    public bool IsFontConvertArgument(uint index) { return IsName(index, FontConvertKey); }

    public bool IsWavConvertArgument(uint index) { return IsName(index, WavConvertKey); }

    /// <summary>
    /// Returns the raw string at index without checking whether it is itself another key; option
    /// and valueName are used only in the error message. Example: with args '-SpriteConvert a.png',
    /// index 2 is out of range and throws.
    /// </summary>
    public string GetRequiredArgument(string option, string valueName, uint index)
    {
        if (IsValid(index))
        {
            return mArgs[index];
        }
        throw new System.ArgumentException(@"Failed to get value with following name: '" + valueName
            + @"' from " + option + @", because there is no such element.");
    }

    /// <summary>
    /// Parses with UInt32.TryParse, so '16' gives 16, while '-1', '1.5' or an empty argument throw
    /// ArgumentException quoting the bad text.
    /// </summary>
    public uint GetRequiredUIntArgument(string option, string valueName, uint index)
    {
        string str = GetRequiredArgument(option, valueName, index);
        uint result;
        if (!UInt32.TryParse(str, out result))
        {
            throw new System.ArgumentException(@"Failed to convert value with following name: '" + valueName
                + @"' from " + option + @", because the value"
                + @" for this name is: '" + str + @"'.");
        }
        return result;
    }

    public void PrintArgumentList()
    {

        LogWriter.Instance.WriteError(@"Found the following command line arguments:");
        foreach (string arg in mArgs)
        {
            LogWriter.Instance.WriteError(@"  " + arg);
        }
        LogWriter.Instance.WriteError(@"");

    }

    /// <summary>
    /// Writes only the heading and a blank line; it lists no arguments, which PrintArgumentList
    /// does separately.
    /// </summary>
    public void ReportInvalidArguments()
    {
        string msg = @"Invalid command line arguments:";
        LogWriter.Instance.WriteError(msg);
        LogWriter.Instance.NewLine();

    }

    private bool IsName(string name)
    {
        // Matches whole arguments only: '-Console' counts, but '-ConsoleX' or a bare 'Console' do
        // not.
        bool found = mArgs.Contains(@"-" + name, StringComparer.OrdinalIgnoreCase);
        if (found)
        {
            return true;
        }
        found = mArgs.Contains(@"/" + name, StringComparer.OrdinalIgnoreCase);
        if (found)
        {
            return true;
        }
        return false;
    }

    private bool IsName(uint index, string name)
    {
        // Unlike the flag check, this accepts only '-' and tests a single position. index must be
        // below ArgumentCount, or the array access throws IndexOutOfRangeException.
        return (mArgs[index].ToUpper() == (@"-" + name.ToUpper()));
    }

    private bool IsValid(uint index)
    {
        return (index < mArgs.Length);
    }
}
