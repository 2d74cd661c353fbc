using System;

namespace Torlatec.Common.Utility
{
    /// <summary>
    /// Small pool of large byte arrays (large object heap size and up). Pooled arrays are held
    /// weakly, so the garbage collector may still take them.
    /// </summary>
    public static class ReuseBuffer
    {
        const int MinSize = 85000;
        static readonly WeakReference<byte[]>[] pool = new WeakReference<byte[]>[8];

        /// <summary>
        /// A pooled array of at least size bytes and at most size + (size >> shiftMatch), or null
        /// when none fits. The content is not cleared.
        /// </summary>
        public static byte[] Get(int size, int shiftMatch)
        {
            if (size < MinSize)
                return null;
            long max = (long)size + (size >> shiftMatch);
            lock (pool)
            {
                for (int i = 0; i < pool.Length; i++)
                {
                    byte[] b;
                    var w = pool[i];
                    if (w == null || !w.TryGetTarget(out b))
                        continue;
                    if (b.Length >= size && b.Length <= max)
                    {
                        pool[i] = null;
                        return b;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Takes buf into the pool when it is large enough; the caller must not use it afterwards.
        /// </summary>
        public static void ReleaseConditionel(byte[] buf)
        {
            if (buf == null || buf.Length < MinSize)
                return;
            lock (pool)
            {
                int free = -1;
                for (int i = 0; i < pool.Length; i++)
                {
                    byte[] b;
                    var w = pool[i];
                    if (w == null || !w.TryGetTarget(out b))
                    {
                        if (free < 0)
                            free = i;
                    }
                    else if (b == buf)
                        return;
                }
                if (free >= 0)
                    pool[free] = new WeakReference<byte[]>(buf);
            }
        }
    }
}
