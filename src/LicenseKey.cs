/*
 * Turns a license code into three 32-bit values. Load removes two strings from the text, requires
 * exactly 24 hex digits and parses them as three 8-digit blocks. It then decrypts the blocks with
 * XteaCipher under the fixed keys. MatchesId compares the first decrypted value with a hex id, and
 * GetChecksum returns the third.
 */
using System;

/// <summary>
/// Parses a 24 digit hexadecimal license key and decrypts its blocks
/// </summary>
class LicenseKey
{
    private const uint key_1 = 3255957258u;
    private const uint key_2 = 139448519u;
    private const uint key_3 = 502697883u;
    private const uint key_4 = 1592286092u;
    private uint v1;
    private uint v2;
    private uint v3;

    public void Load(string c)
    {
        c = c.Replace(StringTable.Get(30841), "");
        c = c.Replace(StringTable.Get(20619), "");

        // The length is checked after the removals, so the removed strings do not count toward the
        // 24 digits.
        if (c.Length != 24)
            throw new LicenseKeyException(TextDecoder.Decode(StringTable.Get(24887)));

        try
        {
            this.v1 = uint.Parse(c.Substring(0, 8), System.Globalization.NumberStyles.HexNumber);
            this.v2 = uint.Parse(c.Substring(8, 8), System.Globalization.NumberStyles.HexNumber);
            this.v3 = uint.Parse(c.Substring(16, 8), System.Globalization.NumberStyles.HexNumber);
        }
        catch (FormatException)
        {
            throw new LicenseKeyException(TextDecoder.Decode(StringTable.Get(24838)));
        }

        uint _v1 = this.v1;
        uint _v2 = this.v2;
        uint _v3 = this.v3;

        // The second call uses v3 as already changed by the first, so the two calls must run in
        // this order.
        XteaCipher.DecryptBlock(_v2, _v3, out _v2, out _v3, key_1, key_2, key_3, key_4);
        XteaCipher.DecryptBlock(_v1, _v3, out _v1, out _v3, key_1, key_2, key_3, key_4);

        this.v1 = _v1;
        this.v2 = _v2;
        this.v3 = _v3;
    }

    public bool MatchesId(string s)
    {
        if (this.v1 == uint.Parse(s, System.Globalization.NumberStyles.HexNumber))
            return true;

        return false;
    }

    public uint GetChecksum()
    {
        return this.v3;
    }

    public class LicenseKeyException : Exception
    {
        public LicenseKeyException(string message)
            : base(message)
        {
        }
    }
}
