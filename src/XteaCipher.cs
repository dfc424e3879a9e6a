/// <summary>
/// Block decryption for license keys
/// </summary>
class XteaCipher
{
    public static void DecryptBlock(uint v0, uint v1, out uint out0, out uint out1, uint k0, uint k1, uint k2, uint k3)
    {
        uint y0 = v0;
        uint y1 = v1;
        uint sum = 3337565984u;
        uint delta = 2654435769u;
        uint rounds = 32;

        // Runs 32 rounds, each subtracting a mix of y0, sum, k2 and k3 from y1, then a mix of the
        // new y1, sum, k0 and k1 from y0, then lowering sum by delta; uint arithmetic wraps.
        while (rounds-- > 0)
        {
            y1 -= ((y0 << 4) + k2) ^ (y0 + sum) ^ ((y0 >> 5) + k3);
            y0 -= ((y1 << 4) + k0) ^ (y1 + sum) ^ ((y1 >> 5) + k1);
            sum -= delta;
        }

        out0 = y0;
        out1 = y1;
    }
}
