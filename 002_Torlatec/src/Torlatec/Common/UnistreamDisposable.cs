using System;
using Torlatec.Common.Utility;

namespace Torlatec.Common
{
    /// <summary>
    /// Unistream over a buffer taken from ReuseBuffer; Dispose hands the buffer back to the pool.
    /// </summary>
    public class UnistreamDisposable : Unistream
    {
        public UnistreamDisposable(byte[] buffer) : base(buffer) { }

        protected override void Dispose(bool disposing)
        {
            var b = buf;
            ReleaseBuffer();
            if (b != null)
                ReuseBuffer.ReleaseConditionel(b);
            base.Dispose(disposing);
        }
    }
}
