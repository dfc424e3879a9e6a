/*
 * Checks and stores a license code for one feature identified by a hex id string. Exists parses a
 * supplied code with LicenseKey and, when its first decrypted block matches the id, writes a
 * transformed copy to a key file. IsLoaded reads that file back, applies the same two transforms
 * in the opposite call order and repeats the id check. When the active console is not an archive,
 * IsLoaded reports true without reading anything, and both members catch every exception, log its
 * message and report false.
 */
using System;
using System.IO;
using System.Linq;

class LicenseFeature : Controller
{
    private string _key_string;
    private string target;

    public LicenseFeature(string key_string, string target)
    {
        this._key_string = key_string;
        this.target = target;
    }

    public void Save()
    {
        SessionRunner.Instance.Renderer.Open(target);
    }

    public bool IsLoaded
    {
        get
        {
            try
            {
                //Without an archive there is nothing to check
                if (!SessionRunner.Instance.ActiveConsole.IsArchive)
                {
                    return true;
                }

                if (!SessionRunner.Instance.FileSystem2.FileExists(StringTable.Get(24909), KeyFileName))
                {
                    // A missing key file means no code has been stored, so the feature counts as
                    // not loaded.
                    return false;
                }

                string file_content;

                using (StreamReader file = SessionRunner.Instance.FileSystem2.OpenReader(StringTable.Get(24909), KeyFileName))
                {
                    file_content = file.ReadToEnd();
                    file.Close();
                }

                file_content = ReverseText(file_content);
                file_content = TextDecoder.Decode(file_content);

                LicenseKey checkSystem = new LicenseKey();

                // A malformed stored code ends in the catch below, which logs the message and
                // returns false.
                checkSystem.Load(file_content);//may throw an exception

                // MatchesId also throws if _key_string is not valid hex, and the catch below turns
                // that into false as well.
                return checkSystem.MatchesId(_key_string);
            }
            catch (Exception error)
            {
                LogWriter.Instance.WriteError(StringTable.Get(24906) + error.Message);

                return false;
            }
        }
    }

    public bool Exists(string code)
    {
        try
        {
            LicenseKey checker = new LicenseKey();

            checker.Load(code);//may throw an exception

            // The code is written to the key file only after it matches, so a rejected code leaves
            // any stored file as it was.
            if (checker.MatchesId(_key_string))
            {
                string encoded_code = TextDecoder.Decode(code);
                encoded_code = ReverseText(encoded_code);

                using (StreamWriter file = SessionRunner.Instance.FileSystem2.OpenWriter(StringTable.Get(24909), KeyFileName))
                {
                    file.Write(encoded_code);
                    file.Close();
                }

                return true;
            }

            return false;
        }
        catch (Exception error)
        {
            LogWriter.Instance.WriteError(StringTable.Get(24906) + error.Message);

            return false;
        }
    }

    public string Name
    {
        get { return StringTable.Get(25003); }
    }

    public uint Version
    {
        get { return 26; }
    }

    private string KeyFileName
    {
        get { return StringTable.Get(24972); }
    }

    private string ReverseText(string text)
    {
        char[] chars = text.ToCharArray();
        Enumerable.Reverse(chars);
        return new string(chars);
    }
}
