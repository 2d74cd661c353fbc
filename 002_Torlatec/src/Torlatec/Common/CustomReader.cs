/*
 * Reads entities back from a Unistream buffer: a company header, 16-byte identifiers, Guids, and
 * single objects or arrays of objects. Each object is preceded by a class id and a saved-with
 * version. The id must pass ClassIdOk against the target before loadFields reads the object's
 * fields from this reader. ToArray reads a count, a flag saying whether the id and version repeat
 * before every element, then the elements and a trailing success byte. On a short or unsuccessful
 * read it sets QueryTruncated and calls StreamingManager.RaiseError. The public fields hold
 * per-request values for callers.
 */
using Torlatec.Common.Utility;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Torlatec.Common
{
    public class CustomReader : Unistream
    {
        public int ClientAPIVersion = 88;
        public object clientParm, clientParm2; // server use to overriding default logic specified in TorlatecRespository
        public byte ApiMethodVersion;  // for legacy, api-version to client versions, ApiMethodVersion<ApiVersion, only when connecting to server
        public bool AcceptKeyErrors, QueryTruncated;
        public TorlatecStreamableEntity UpdateInto;
        public object BeforeRec; // used when sending Update({entity}, {BeforeEntity})
        public int i1; // Client might use
        public DateTime d1; // Client might use
        public double r1; // Client might use
        public Type type; // Client might use; for api-services are these generic objects (Hashtable, List<objects>)
        public object TableCache; // Client might use
        public bool InternalUse; // Server use
        byte[] Ident;

        /// <summary>
        /// The company id is a variable-length number followed by one ApiMethodVersion byte, and
        /// the writer must use the same order.
        /// </summary>
        public int ReadCompany()
        {
            _CompanyId = (int)readNum();
            ApiMethodVersion = readByte();
            return _CompanyId;
        }

        /// <summary>
        /// One 16-byte array is reused, so each call overwrites the array returned by the previous
        /// call, and callers that keep it must copy it.
        /// </summary>
        public byte[] GetIdent()
        {
            if (Ident == null)
                Ident = new byte[16];
            this.read(Ident, 0, 16);
            return Ident;
        }
        public Guid GetGuid()
        {
            // C# evaluates arguments left to right, so the fields come from the stream in order: 4
            // bytes, 2, 2, then eight single bytes, 16 bytes in all.
            return new Guid(readUInt32(), readUInt16(), readUInt16(), readByte(), readByte(), readByte(), readByte(), readByte(), readByte(), readByte(), readByte());
        }

        public CustomReader Stream
        {
            get { return this; }
        }
        public System.IO.Stream BaseStream
        {
            get { return this; }
        }

        internal CustomReader() : base(-1) { }
        internal CustomReader(byte[] buf) : base(buf) { }

        /// <summary>
        /// Accepts an exact match or one of the listed substitutes; e.g. a requested id of 3 with
        /// an object reporting 142 returns true, while 71 with an object reporting 72 returns
        /// false.
        /// </summary>
        public static bool ClassIdOk(TorlatecStreamableEntity obj, int ClassId)
        {
            var ObjId = obj.ClassId();
            if (ClassId == ObjId)
                return true;
            switch (ClassId)
            {
                case 136: return ObjId >= 260 && ObjId <= 265;
                case 71: return ObjId == 73;
                case 74: return ObjId == 76;
                case 53: return ObjId == 57;
                case 52: return ObjId == 56;
                case 54: return ObjId == 55;
                case 3: return ObjId >= 141 && ObjId <= 145;
            }
            return false;
        }

        [System.Security.SecuritySafeCritical]
        public unsafe void ToObject(TorlatecStreamableEntity obj)
        {
            int ClassId;
            fixed (byte* xbuf = buf)
            {
                ClassId = (int)readNum();
                if (ClassIdOk(obj, ClassId))
                {
                    var SavedWithVersion = (int)readNum();
                    obj.loadFields(this, SavedWithVersion);
                    return;
                }
            }
            // A rejected id is reported with version -1 and index 0, because no version was read.
            throw IdException.Raise(ClassId, obj, -1, 0, position);
        }

        public TorlatecStreamableEntity ToObject(Type objectType)
        {
            var obj = (TorlatecStreamableEntity)Activator.CreateInstance(objectType);
            ToObject(obj);
            return obj;
        }

        const int ToArrayMaxCount = 10000000;

        [System.Security.SecuritySafeCritical]
        public unsafe TorlatecStreamableEntity[] ToArray(Type objectType)
        {
            QueryTruncated = false;
            var count = readUInt32();
            // A count above ToArrayMaxCount returns null with only the count consumed.
            if (count > ToArrayMaxCount)
                return null;

            int ClassId = -2, SavedWithVersion = -2;
            // A nonzero flag means every element carries its own id and version; zero means they
            // are read once, before the first element.
            var readVersionEveryTime = readByte() != 0;
            // Array is typed with objectType, so the cast fails unless objectType derives from
            // TorlatecStreamableEntity.
            var array = (TorlatecStreamableEntity[])Array.CreateInstance(objectType, (int)count);

            bool success;
            if (count != 0)
            {
                fixed (byte* xbuf = buf)
                {
                    bool FirstTime = true;
                    for (uint i = 0; i < count; i++)
                    {
                        if (FirstTime)
                        {
                            ClassId = (int)readNum();
                            SavedWithVersion = (int)readNum();
                            // FirstTime stays true only when ids repeat per element, so the shared
                            // pair is otherwise reused for every object.
                            FirstTime = readVersionEveryTime;
                        }

                        var obj = (TorlatecStreamableEntity)Activator.CreateInstance(objectType);
                        if (ClassIdOk(obj, ClassId))
                        {
                            obj.loadFields(this, SavedWithVersion);
                            array[i] = obj;
                            // Reaching the end after an element means the stream ended early; the
                            // partly filled array is returned, and later slots stay null.
                            if (eof)
                            {
                                QueryTruncated = true;
                                StreamingManager.RaiseError();
                                return array;
                            }
                        }
                        else
                            throw IdException.Raise(ClassId, obj, SavedWithVersion, (int)(i + 1), position);
                    }
                }
            }
            // The trailing byte is read only after all elements; zero marks the query as truncated
            // even though the array is complete.
            success = readByte() != 0;
            if (!success) // if complete query did not return true
            {
                QueryTruncated = true;
                StreamingManager.RaiseError();
            }
            return array;
        }

    } // readerclass
}
