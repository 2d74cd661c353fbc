/*
 * Scrambles a byte array in place, four bytes at a time, by XOR with a key that is multiplied by
 * 37 after each block; Decrypt undoes Encrypt when both start from the same key.
 */
namespace Torlatec.Common
{
    public static class Encryption
    {
        public static byte[] Decrypt(byte[] buf, int x)
        {
            if (buf != null && x != 0)
            {
                var len = buf.Length >> 2;
                // Both methods walk the whole four-byte blocks from last to first, so each block
                // meets the same key value in either direction; bytes past the last multiple of
                // four are left as they are.
                while (--len >= 0)
                {
                    var n = len << 2;
                    // Reads the bytes in the order Encrypt wrote them (n+3 lowest, n+1 highest),
                    // so the XOR cancels and the bytes can be stored back in plain little-endian
                    // order.
                    var val = buf[n + 3] | (buf[n + 2] << 8) | (buf[n] << 16) | (buf[n + 1] << 24);
                    val = val ^ x;
                    buf[n] = (byte)val;
                    buf[n + 1] = (byte)(val >> 8);
                    buf[n + 2] = (byte)(val >> 16);
                    buf[n + 3] = (byte)(val >> 24);
                    x *= 37;
                }
            }
            return buf;
        }

        public static byte[] Encrypt(byte[] buf, int x)
        {
            if (buf != null && x != 0)
            {
                var len = buf.Length >> 2;
                while (--len >= 0)
                {
                    var n = len << 2;
                    var val = buf[n] | (buf[n + 1] << 8) | (buf[n + 2] << 16) | (buf[n + 3] << 24);
                    val = val ^ x;
                    buf[n + 3] = (byte)val;
                    buf[n + 2] = (byte)(val >> 8);
                    buf[n] = (byte)(val >> 16);
                    buf[n + 1] = (byte)(val >> 24);
                    x *= 37;
                }
            }
            return buf;
        }

    }
}
