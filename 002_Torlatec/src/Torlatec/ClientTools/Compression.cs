/*
 * Wraps raw Deflate from System.IO.Compression in helpers that move bytes between the project's
 * reusable stream types. Compression writes through a DeflateStream into a new pooled stream and
 * rewinds it for reading. Decompression inflates the input into an output stream created with
 * SizeUnlimited set. Every DeflateStream here is opened with leaveOpen set, so the wrapped streams
 * outlive it and releasing them stays with the helper that created them or with the caller. The
 * Decompress subclass routes ZenmeTor's decompression through the same routine.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using System.IO.Compression;
using System.IO;
using ZenmeTor.Service;

namespace Torlatec.ClientTools
{
    public class Decompress : ZenmeTor.Decompress
    {
        public override void DeCompressStream(Stream outStream, Stream inStream)
        {
            Compression.DeCompressStream(outStream, inStream);
        }
    }

    public static class Compression
    {
        internal static void DeCompressStream(Stream outStream, Stream inStream)
        {
            // leaveOpen is true, so disposing the DeflateStream leaves inStream open; all
            // remaining compressed input is inflated into outStream at its current position.
            using (DeflateStream deflateStream = new DeflateStream(inStream, CompressionMode.Decompress, true))
            {
                deflateStream.CopyTo(outStream);
            }
        }

        static void CompressStream(byte[] buffer, int offset, int length, Stream zipStream)
        {
            // Disposing the DeflateStream at the end of the using block writes the final Deflate
            // block into zipStream, which stays open so the caller can rewind it.
            using (var deflateStream = new DeflateStream(zipStream, CompressionMode.Compress, true))
            {
                deflateStream.Write(buffer, offset, length);
                deflateStream.Flush();
            }
        }

        static void CompressStream(Stream From, int length, System.IO.Stream zipStream)
        {
            using (var deflateStream = new DeflateStream(zipStream, CompressionMode.Compress, true))
            {
                From.CopyTo(deflateStream, length);
                deflateStream.Flush();
            }
        }

        public static Common.StreamingManagerReuse Compress(Common.StreamingManagerReuse cs, int Offset)
        {
            // Only the bytes from Offset to length are compressed, and the target is sized from
            // half the input length, e.g. 4000 bytes gives 2000. CallVoid passes 120 to keep its
            // key header out.
            var csc = Common.StreamingManagerReuse.Create(cs.length >> 1);
            CompressStream(cs.GetBuffer(), Offset, cs.length - Offset, csc);
            csc.seek(0, System.IO.SeekOrigin.Begin);
            return csc;
        }

        public static Common.UnistreamReuse Compress(Common.Unistream cs)
        {
            var csc = Common.UnistreamReuse.Create(cs.length >> 1);
            CompressStream(cs.GetBuffer(), 0, cs.length, csc);
            csc.seek(0, System.IO.SeekOrigin.Begin);
            return csc;
        }

        /// <summary>
        /// Takes ownership of cs: it is released once compressed from offset 0, and the compressed
        /// stream is also released after it is copied to an array.
        /// </summary>
        public static byte[] CompressAndRelease(Common.StreamingManagerReuse cs)
        {
            var csc = Compress(cs);
            cs.Release();
            return csc.ToArrayAndRelease();
        }

        public static Common.StreamingManagerReuse Uncompress(byte[] buf)
        {
            var bufr = Torlatec.Common.StreamingManagerReuse.Create(buf);
            // The output is created at four times the compressed size, e.g. 1000 bytes gives 4000,
            // and bufr only wraps buf, so it is released once inflation is done.
            var cs = Torlatec.Common.StreamingManagerReuse.Create(buf.Length << 2);
            cs.SizeUnlimited = true;

            DeCompressStream(cs, bufr);
            bufr.Release();
            cs.SwapFromWriteToRead();
            cs.ClientAPIVersion = 88;
            return cs;
        }

        public static Common.StreamingManagerReuse Uncompress(Common.Unistream st)
        {
            var cs = Common.StreamingManagerReuse.Create(st.length << 2);
            cs.SizeUnlimited = true;
            DeCompressStream(cs, st);
            cs.SwapFromWriteToRead();
            cs.ClientAPIVersion = 88;
            return cs;
        }

        public static UnistreamReuse UncompressStream(System.IO.Stream st)
        {
            var cs = Common.UnistreamReuse.Create();
            cs.SizeUnlimited = true;
            DeCompressStream(cs, st);
            cs.Seek(0,SeekOrigin.Begin);
            return cs;
        }

        public static byte[] UncompressBuf(byte[] buf)
        {
            var bufr = Torlatec.Common.StreamingManagerReuse.Create(buf);
            var cs = Torlatec.Common.StreamingManagerReuse.Create(buf.Length << 2);
            cs.SizeUnlimited = true;
            cs.SwapFromWriteToRead();
            DeCompressStream(cs, bufr);
            bufr.Release();
            return cs.ToByteArrayAndExit(0);
        }
    }
}
