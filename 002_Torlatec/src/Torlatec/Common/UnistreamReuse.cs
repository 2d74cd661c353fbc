using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Pooled Unistream; instances come from Create and go back through Release (or one of the
    /// ...AndRelease methods) and must not be touched afterwards.
    /// </summary>
    public class UnistreamReuse : Unistream, IReuseClass<UnistreamReuse>
    {
        private static ReuseList<UnistreamReuse> ObjectList;

        /// <summary>
        /// Must run before any Create or Release.
        /// </summary>
        public static void Init()
        {
            if (ObjectList == null)
                ObjectList = new ReuseList<UnistreamReuse>();
        }

        public UniLinkedListNode<UnistreamReuse> node { get; set; }
        public UnistreamReuse() : base(-1) { }

        public static UnistreamReuse Create()
        {
            return Create(0);
        }

        public static UnistreamReuse Create(int Capacity)
        {
            var obj = ObjectList.Create();
            obj.Reset();
            obj.AllocateBuffer(Capacity);
            return obj;
        }

        /// <summary>
        /// Reads the caller's array in place (not copied); its full length is the data.
        /// </summary>
        public static UnistreamReuse Create(byte[] useBuffer)
        {
            var obj = ObjectList.Create();
            obj.Reset();
            obj.buf = useBuffer;
            obj.setLength(useBuffer.Length);
            return obj;
        }

        public void Release() { ObjectList.Release(this); }

        public void Clear()
        {
            ReleaseBuffer();
            _CompanyId = 0;
            AssumeMaxCapazity = 0;
            SizeUnlimited = false;
        }

        /// <summary>
        /// Copy of the data (length bytes, whatever the position), then Release.
        /// </summary>
        public byte[] ToArrayAndRelease()
        {
            var arr = ToArray();
            Release();
            return arr;
        }

        /// <summary>
        /// The internal array itself (may be longer than length), then Release.
        /// </summary>
        public byte[] GetInternalArrayAndRelease()
        {
            var arr = buf;
            Release();
            return arr;
        }
    }
}
