using System.IO;
using Torlatec.Common;

namespace ZenmeTor
{
    /// <summary>
    /// Decompression of server replies. Compression is requested at login only when an
    /// implementation has been registered in Implementation (e.g. new
    /// Torlatec.ClientTools.Decompress()).
    /// </summary>
    public abstract class Decompress
    {
        public static Decompress Implementation;

        public static bool Implemented { get { return Implementation != null; } }

        public abstract void DeCompressStream(Stream outStream, Stream inStream);

        /// <summary>
        /// Inflates buf into a new readable stream for the company.
        /// </summary>
        public static StreamingManagerReuse run(byte[] buf, int CompanyId)
        {
            var bufr = StreamingManagerReuse.Create(buf);
            var cs = StreamingManagerReuse.Create(CompanyId, buf.Length << 2);
            cs.SizeUnlimited = true;
            Implementation.DeCompressStream(cs, bufr);
            bufr.Release();
            cs.SwapFromWriteToRead();
            return cs;
        }
    }
}
