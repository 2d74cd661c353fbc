using System;
using System.Collections;
using System.Collections.Generic;

namespace Torlatec.Common
{
    /// <summary>
    /// Main class to store a generic list from a stream
    /// </summary>
    public class StreamingManagerEnumerator<T> : IEnumerator<T> where T : class, TorlatecStreamableEntity
    {
        private StreamingManagerReuse cs;
        System.Type SelectType;
        T _current, _next;
        readonly int nRec;
        readonly int StartPos;
        int i;
        bool readVersionEveryTime;
        int SavedWithVersion;
        int ClassId;

        /// <summary>
        /// StartPos is captured here so Reset can rewind to the first record header.
        /// </summary>
        internal StreamingManagerEnumerator(StreamingManagerReuse cs, Type SelectType, int nRec)
        {
            this.cs = cs;
            StartPos = cs.position;
            this.SelectType = SelectType;
            this.nRec = nRec;
        }

        T IEnumerator<T>.Current { get { return _current; } }

        public object Current { get { return _current; } }

        /// <summary>
        /// Reads one record ahead; _next being non-null is what tells MoveNext that another record
        /// exists.
        /// </summary>
        public bool MoveNext()
        {
            if (_next != null)
            {
                _current = _next;
                _next = GetRec();
                return true;
            }

            // Only the very first call gets here with _current null; after the last record both
            // are non-null or null and this returns false.
            if (_current == null)
            {
                _current = GetRec();
                if (_current != null)
                {
                    _next = GetRec();
                    return true;
                }
            }
            return false;
        }

        private T GetRec()
        {
            bool readVersion;
            // The version flag byte precedes the first record, so it is read only when i is zero,
            // also after Reset.
            if (i == 0)
            {
                if (cs == null)
                    return null;
                // A zero, negative or absurdly large count yields an empty sequence without
                // reading the flag.
                if (nRec <= 0 || nRec > 100000000)
                    return null;
                readVersionEveryTime = cs.readBoolean();
                readVersion = true;
            }
            else
                readVersion = readVersionEveryTime;

            if (i == nRec)
                return null;
            i++;
            if (readVersion)
            {
                ClassId = (int)cs.readNum();
                SavedWithVersion = (int)cs.readNum();
            }
            var obj = (T)Activator.CreateInstance(SelectType);
            if (CustomReader.ClassIdOk(obj, ClassId))
            {
                obj.loadFields(cs, SavedWithVersion);
                return obj;
            }
            var position = cs.position;
            throw IdException.Raise(ClassId, obj, SavedWithVersion, i, position);
        }

        public void Reset()
        {
            _current = _next = null;
            i = 0;
            if (cs != null)
                cs.Position = StartPos;
        }

        /// <summary>
        /// Returns the pooled stream; the enumerator cannot be used or reset afterwards.
        /// </summary>
        public void Dispose()
        {
            _current = _next = null;
            if (cs != null)
            {
                cs.Release();
                cs = null;
            }
        }
    } // readerclass

    /// <summary>
    /// Main class to store a generic list from a stream
    /// </summary>
    public class StreamingQueryReader<T> : ICollection<T>, ICollection where T : class, TorlatecStreamableEntity
    {
        private StreamingManagerReuse cs;
        readonly Type SelectType;
        readonly int nRec;

        public StreamingQueryReader(StreamingManagerReuse cs, Type SelectType)
        {
            this.SelectType = SelectType;
            this.cs = cs;
            // The record count comes first in the stream, so constructing this consumes it.
            nRec = (int)cs.readUInt32();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The foreach statement hides the fact that enumerators are using. calls GetEnumerator to
            // obtain an enumerator to the underlying container and uses the MoveNext
            // Only valid to enumerate one time, because a enumerator must restore position
            var cs = this.cs;
            // Handing the stream to the enumerator transfers ownership; a second enumeration
            // throws.
            this.cs = null;
            if (cs != null)
                return new StreamingManagerEnumerator<T>(cs, SelectType, nRec);
            else
                throw new Exception("StreamingQueryReader cannot be enumerate again");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The foreach statement hides the fact that enumerators are using.calls GetEnumerator to
            // obtain an enumerator to the underlying container and uses the MoveNext
            // Only valid to enumerate one time, because a enumerator must restore position
            var cs = this.cs;
            this.cs = null;
            if (cs != null)
                return new StreamingManagerEnumerator<T>(cs, SelectType, nRec);
            else
                throw new Exception("StreamingQueryReader cannot be enumerate again");
        }
        public Type GetRowType()
        {
            return SelectType;
        }
        /// <summary>
        /// Gets the number of elements contained in the query result.
        /// </summary>
        public int Count { get { return nRec; } }

        public bool IsReadOnly { get { return true; } }

        public bool IsFixedSize { get { return true; } }

        public bool IsSynchronized { get { return true; } }

        /// <summary>
        /// Null once enumeration has started.
        /// </summary>
        public object SyncRoot { get { return cs; } }

        public void Add(T item)
        {
        }

        public bool Remove(T item)
        {
            return false;
        }
        public void Clear()
        {
        }

        /// <summary>
        /// Enumerates, so it consumes the result and releases the stream; no bounds check beyond
        /// the array's own.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in this)
            {
                array[arrayIndex] = item;
                arrayIndex++;
            }
        }

        public void CopyTo(Array array, int arrayIndex)
        {
            foreach (var item in this)
            {
                array.SetValue(item, arrayIndex);
                arrayIndex++;
            }
        }

        public bool Contains(T item)
        {
            return false;
        }
    } // readerclass

}
