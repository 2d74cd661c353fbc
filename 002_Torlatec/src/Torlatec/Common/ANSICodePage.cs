namespace Torlatec.Common
{
    /// <summary>
    /// Guesses the text encoding of a sample of a file's bytes, so a file can be read as UTF-16,
    /// UTF-8 or else the ANSI code page.
    /// </summary>
    public static class ANSICodePage
    {
        /// <summary>
        /// True for UTF-16 little-endian text: a FF FE byte order mark, or (without a mark) an
        /// even-length sample where most odd bytes are zero and hardly any even bytes are, as with
        /// Latin text in UTF-16.
        /// </summary>
        public static bool IsUnicode(byte[] buf, int offset, int count)
        {
            if (buf == null || count < 2)
                return false;
            if (buf[offset] == 0xFF && buf[offset + 1] == 0xFE)
                return true;

            int pairs = count / 2;
            int zeroHigh = 0, zeroLow = 0;
            for (int i = 0; i < pairs; i++)
            {
                int p = offset + 2 * i;
                if (buf[p] == 0)
                    zeroLow++;
                if (buf[p + 1] == 0)
                    zeroHigh++;
            }
            return zeroHigh * 10 >= pairs * 7 && zeroLow * 10 <= pairs;
        }

        /// <summary>
        /// True for a EF BB BF byte order mark, or a sample that is valid UTF-8 without zero bytes
        /// (plain ASCII included). A character cut off at the end of the sample is accepted.
        /// </summary>
        public static bool IsUTF8(byte[] buf, int offset, int count)
        {
            if (buf == null || count <= 0)
                return false;
            if (count >= 3 && buf[offset] == 0xEF && buf[offset + 1] == 0xBB && buf[offset + 2] == 0xBF)
                return true;

            int end = offset + count;
            int i = offset;
            while (i < end)
            {
                byte b = buf[i];
                if (b < 0x80)
                {
                    if (b == 0)
                        return false;
                    i++;
                    continue;
                }
                int more;
                if (b >= 0xC2 && b <= 0xDF)
                    more = 1;
                else if (b >= 0xE0 && b <= 0xEF)
                    more = 2;
                else if (b >= 0xF0 && b <= 0xF4)
                    more = 3;
                else
                    return false;
                for (int k = 1; k <= more; k++)
                {
                    if (i + k >= end)
                        return true;
                    if ((buf[i + k] & 0xC0) != 0x80)
                        return false;
                }
                i += more + 1;
            }
            return true;
        }
    }
}
