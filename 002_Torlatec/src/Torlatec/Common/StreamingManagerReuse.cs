/*
 * Pools StreamingManager instances in a static ReuseList: Init must run before any Create, and
 * Release hands an instance back to the pool. Create resets a pooled instance and then either
 * allocates a fresh buffer or adopts the caller's array. The byte-array and Unistream overloads
 * instead copy data in through Fill, which writes it, pads 16 bytes, switches to reading from
 * position 0 and sets the length to the data length. Clear resets the per-use state that a pooled
 * instance would otherwise carry over. ToByteArrayAndExit serializes and releases in one call.
 */
using Torlatec.Common.Utility;
using System;

namespace Torlatec.Common
{
    public class StreamingManagerReuse : StreamingManager, IReuseClass<StreamingManagerReuse>
    {
        /// <summary>
        /// Null until Init runs, and Create dereferences it.
        /// </summary>
        private static ReuseList<StreamingManagerReuse> ObjectList;

        internal static void Init()
        {
            if (ObjectList == null)
            {
                ObjectList = new ReuseList<StreamingManagerReuse>();
            }
        }

        public UniLinkedListNode<StreamingManagerReuse> node { get; set; }
        /// <summary>
        /// After Release the instance belongs to the pool again and must not be used further.
        /// </summary>
        public void Release(){ObjectList.Release(this);}
        public StreamingManagerReuse(){}

        public static StreamingManagerReuse Create()
        {
            return Create(0);
        }
        
        public static StreamingManagerReuse Create(int CompanyId)
        {
            return Create(CompanyId, 0);
        }

        public static StreamingManagerReuse Create(int CompanyId, int Capacity)
        {
            return Create(CompanyId, Capacity, null);
        }

        public static StreamingManagerReuse Create(int CompanyId, int Capacity, byte[] useBuffer)
        {
            var obj = ObjectList.Create();
            obj.Reset();
            if (useBuffer == null)
                obj.AllocateBuffer(Capacity);
            else
            {
                // The caller's array is adopted, not copied, and its whole length counts as data.
                obj.buf = useBuffer;
                obj.setLength(useBuffer.Length);
            }
            obj._CompanyId = CompanyId;
            // Set explicitly because a pooled instance may hold another value, e.g. 0 after Clear.
            obj.ClientAPIVersion = 88;
            return obj;
        }

        internal void Fill(byte[] buf, int offset, int length)
        {
            // LengthOfBuffer keeps the data length, because SwapFromWriteToRead takes the length
            // from the position after the padding; the final setLength puts it back to the data
            // length.
            LengthOfBuffer = length;
            this.write(buf, offset, length);
            FillEmpty(16);
            SwapFromWriteToRead();
            setLength(LengthOfBuffer);
        }

        public void Append(byte[] buf, int bufLenght, int offset)
        {
            // E.g. offset 100 with 50 bytes gives a length of 150, and the read position is
            // restored afterwards.
            LengthOfBuffer = offset + bufLenght;
            var save = this.position;
            seek(offset, System.IO.SeekOrigin.Begin);
            this.write(buf, 0, bufLenght);
            FillEmpty(16);
            seek(save, System.IO.SeekOrigin.Begin);
            setLength(LengthOfBuffer);
        }

        /// <summary>
        /// All written data need to be present in the buffer, e.g.. Write all 
        /// </summary>
        public int SwapFromWriteToRead()
        {
            // Switching to read mode also drops the client parameters.
            clientParm = clientParm2 = null;
            var length = position;
            setLength(length);
            seek(0, System.IO.SeekOrigin.Begin);
            return length;
        }

        public void Clear()
        {
            WorkingCs = null;
            ReleaseBuffer();
            ownerObject = null;
            LengthOfBuffer = 0;
            NoCompression = false;
            Err = ErrorCodes.Succes;
            LogCount = 0;
            ConnectionId = 0;
            InternalUse = false;
            AssumeMaxCapazity = 0;
            AcceptKeyErrors = false;
            ClientAPIVersion = 0;
            _CompanyId = 0;
            UpdateInto = null;
            BeforeRec = null;
            clientParm = null;
            clientParm2 = null;
            TableCache = null;
            UserValues = null;
            i1 = 0;
            r1 = 0;
            type = null;
            d1 = DateTime.MinValue;
        }

        public new byte[] ToByteArrayAndExit(byte offset = 0)
        {
            var arr = this.ToByteArray(offset);
            Release();
            return arr;
        }

        public byte[] ToByteArrayAndExit(int count, bool ok)
        {
            this.write(ok); // Write success
            var arr = this.ToByteArray(0);
            Release();
            // The first four bytes of the output are overwritten with count, low byte first; e.g.
            // 300 becomes 44, 1, 0, 0.
            arr[0] = (byte)count;
            arr[1] = (byte)(count >> 8);
            arr[2] = (byte)(count >> 16);
            arr[3] = (byte)(count >> 24);
            return arr;
        }
        public static StreamingManagerReuse Create(byte[] buf) { return Create(buf, 0, buf.Length); }
        public static StreamingManagerReuse Create(byte[] buf, int CompanyId) 
        {
            // The extra 16 bytes of capacity hold the padding that Fill writes.
            var mgr = Create(CompanyId, buf.Length + 16, null);
            mgr.Fill(buf, 0, buf.Length);
            return mgr;
        }
        public static StreamingManagerReuse Create(byte[] buf, int offset, int length) 
        {
            var mgr = Create(0, length + 16, null);
            mgr.Fill(buf, offset, length);
            return mgr;
        }
        public static StreamingManagerReuse Create(Unistream st, int CompanyId)
        {
            var mgr = Create(CompanyId, (int)st.Length + 16, null);
            mgr.Fill(st.GetBuffer(), st.GetBufferOffset(), (int)st.Length);
            return mgr;
        }
    }
}
