/*
 * Writes entities into a binary stream and reads StandardError back from one. Each object is
 * written as a class id and a version, followed by fields that the object writes itself. For older
 * client API versions, newer class ids are mapped to older ones. Lists start with a count
 * placeholder and a header-mode flag, then the items, then a status byte, and the count is patched
 * in at the end. The two exception types report a class id or a version that the reader cannot
 * accept.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common.Utility;

namespace Torlatec.Common
{
    public class StandardError : TorlatecStreamableEntity
    {
        /// <summary>
        /// Only error, LineNo, message, inFunction, inProperty and time are streamed; ErrorId and
        /// Next are neither written nor read here.
        /// </summary>
        public string         message;
        public ErrorCodes     error;
        public string         inFunction;
        public string         inProperty;
        public int            LineNo;
        public int            ErrorId;
        public DateTime       time;           
        public StandardError  Next;

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 125; }

        /// <summary>
        /// The order must match loadFields exactly, because the reader takes values back by
        /// position with no tags.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum((int)error, w);
            StreamingManager.writeNum(LineNo, w);
            StreamingManager.writeString(message, w);
            w.write(inFunction);
            w.write(inProperty);
            StreamingManager.writeSmallDateTime(time, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any version other than 1 throws before a single field is read.
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);
            error = (ErrorCodes)(int)r.readNum();
            LineNo = (int)r.readNum();
            message = r.readString();
            inFunction = r.readString();
            inProperty = r.readString(); 
            time = StreamingManager.readSmallDateTime(r);
        }
    }
    public class IdException : System.Exception
    {
        public IdException(string message) : base(message) { }

        /// <summary>
        /// Builds the exception without throwing it; the caller throws it. The message carries both
        /// ids, the version, the count, the type and the stream position.
        /// </summary>
        public static IdException Raise(int ClassId, TorlatecStreamableEntity obj, int version, int Count, long pos = 0)
        {
            return new IdException(string.Format("Unpack Exception. ClassId mismatch. ClassId packed={0}, ClassId of object={1}, Version={2}, Count={3}, Type={4} Pos={5}", ClassId, obj.ClassId(), version, Count, obj.GetType(), pos));
        }
    }

    public class VersionException : System.Exception
    {
        public VersionException(object obj, int version) : base(string.Format("Unpack Exception. Version not supported={0}, Type={1}", version, obj.GetType())) { }
        public static void Exit(object obj, int SavedWithVersion)
        {
            throw new VersionException(obj, SavedWithVersion);
        }
    }

    public class CustomWriter : CustomReader
    {
        public object[] UserValues;

        /// <summary>
        /// Returns the writer itself, so writeBytes copies data straight into this writer.
        /// </summary>
        public Unistream Stream { get { return this; } }

        internal CustomWriter() { }

        /// <summary>
        /// Reserves len bytes, writes a length prefix, then rewinds the source to offset 0, so
        /// bytes before its current position are written too.
        /// </summary>
        public void writeBytes(System.IO.Stream fromStream)
        {
            int len = (int)fromStream.Length;
            SecureSize(len);
            writeNum(len);
            fromStream.Seek(0, System.IO.SeekOrigin.Begin);
            fromStream.CopyTo(Stream);
        }

        public void writeBytes(Unistream fromStream)
        {
            int len = fromStream.length;
            writeNum(len);
            write(fromStream.GetBuffer(), fromStream.GetBufferOffset(), len);
        }

        /// <summary>
        /// Writes the id and version header. Below API version 78, ids 260–265 become 136.
        /// Otherwise, below 65, 76 becomes 74 and 73 becomes 71, and at 19 or below 57→53, 56→52,
        /// 55→54 and 141–145→3 are also applied. For example, client version 50 with id 76 writes
        /// 74. The returned version is what saveFields receives.
        /// </summary>
        internal int SaveId(TorlatecStreamableEntity obj)
        {
            int cId = obj.ClassId();
            if (ClientAPIVersion < 78)
            {
                if (cId >= 260 && cId <= 265)
                    cId = 136;
                else if (ClientAPIVersion < 65)
                {
                    if (cId == 76)
                        cId = 74;
                    else if (cId == 73)
                        cId = 71;
                    if (ClientAPIVersion <= 19)
                    {
                        if (cId == 57)
                            cId = 53;
                        else if (cId == 56)
                            cId = 52;
                        else if (cId == 55)
                            cId = 54;
                        else if (cId >= 141 && cId <= 145)
                            cId = 3;
                    }
                }
            }
            writeNum(cId);
            int version = obj.Version(ClientAPIVersion);
            writeNum(version);
            return version;
        }

        public int BufferLength {
            get { return position; }
        }

        public bool BufferOk
        {
            get { return (position < 120586240); }
        }

        public void ToStream(TorlatecStreamableEntity obj)
        {
            SecureSize();
            int version = SaveId(obj);
            obj.saveFields(this, version);
        }

        /// <summary>
        /// Reserves a four-byte count slot and returns its offset for EndListStreaming.
        /// </summary>
        public long PrepareListStreaming()
        {
            var startpos = position;
            write((uint)0);
            return startpos;
        }

        /// <summary>
        /// Appends the status byte, seeks back to patch the real count into the slot, then returns
        /// to the end so later writes follow the list.
        /// </summary>
        public void EndListStreaming(long startpos, int cnt, bool ok)
        {
            writeByte(ok ? (byte)1 : (byte)0);
            var tempPos = position;
            seek(startpos, System.IO.SeekOrigin.Begin);
            write((uint)cnt);
            seek(tempPos, System.IO.SeekOrigin.Begin);
        }

        /// <summary>
        /// Writes a list of entities, skipping nulls, and returns how many it wrote. By default
        /// only the first object writes an id and version header, and every item is saved with that
        /// version. If TestForDifferentTypes is set and a later item has another class id, the
        /// writer rewinds to startpos and writes the whole list again with a header per item. After
        /// a restart, the return value counts only the second pass.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public unsafe int ToStream(IEnumerable<TorlatecStreamableEntity> lst, bool TestForDifferentTypes = false)
        {
            var startpos = position;
            bool packTypeSeparately = false;
            bool restart;
            bool Ok = true;
            int cnt;
            int cid = 0;
            int objCId = 0;
            int objCnt = 0;

            int time = Environment.TickCount;
            var list = lst as System.Collections.IList;
            if (list != null)
            {
                objCnt = list.Count;
                AssumeMaxCapazity = objCnt << 5; // We assume 32 bytes per object
            }

            do
            {
                restart = false;
                cnt = 0;
                write((uint)0);
                write(packTypeSeparately);
                if (lst != null)
                {
                    var compareClassId = true;
                    var checkForDiffereneType = true;

                    foreach (var obj in lst)
                    {
                        if (obj == null)
                            continue;
                        if (compareClassId)
                        {
                            if (checkForDiffereneType)
                            {
                                // Once packTypeSeparately is set, compareClassId and
                                // checkForDiffereneType both stay true, so every object gets its
                                // own header.
                                cid = SaveId(obj);
                                if (TestForDifferentTypes)
                                {
                                    checkForDiffereneType = false;
                                    objCId = obj.ClassId();
                                }
                                else if (!packTypeSeparately)
                                    compareClassId = false;
                            }
                            else
                            {
                                if (TestForDifferentTypes)
                                {
                                    if (obj.ClassId() != objCId)
                                    {
                                        packTypeSeparately = true;
                                        TestForDifferentTypes = false;
                                        restart = true;
                                        seek(startpos, System.IO.SeekOrigin.Begin);
                                        break;
                                    }
                                }
                            }

                        }
                        SecureSize();
                        {
                            fixed (byte* p = buf)
                            {
                                // cid holds the version returned by SaveId, not a class id; the
                                // fixed block pins buf while saveFields runs.
                                obj.saveFields(this, cid);
                            }
                        }

                        cnt++;
                        // Every 512 items, writing stops if BufferOk fails or the tick difference
                        // exceeds 40000. Ok then becomes status byte 0, and the count covers only
                        // the items already written.
                        if ((cnt & 0x1FF) == 0)
                        {
                            if (!BufferOk)
                            {
                                Ok = false;
                                break;
                            }
                            var diff = SmallDateTime.MSDif(Environment.TickCount, time);
                            if (diff > 40000)
                            {
                                Ok = false;
                                break;
                            }
                            if (objCnt != 0)
                            {
                                if (AssumeMaxCapazity == 0)
                                    objCnt = 0; // no more update need
                                else
                                {
                                    // Scales the bytes written so far up to the whole list and
                                    // adds one eighth, capped at 126877696. For example, objCnt
                                    // 2048, cnt 512 and position 20000 give (4 + 100) * 20000 =
                                    // 2080000, plus 260000, which is 2340000.
                                    var leftToPrepare = ((long)objCnt / cnt + 100) * position;
                                    AssumeMaxCapazity = (int)Math.Min(126877696L, leftToPrepare + (leftToPrepare >> 3));
                                }
                            }
                        }
                    }
                }
            } while (restart);

            EndListStreaming(startpos, cnt, Ok);
            return cnt;
        }
    }
}
