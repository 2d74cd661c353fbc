// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common;
using ZenmeTor.GeneralLedger;

namespace TorlatecServer
{
    /// <summary>
    /// One decoded request: its header fields, the reader positioned at the method's parameters, and helpers
    /// that read the library's request shapes and write its reply shapes.
    /// </summary>
    public class Call
    {
        public readonly Server Server;
        public readonly string Op;
        public Guid Method;
        public SessionState Session;
        public int CompanyId;
        public byte Version;
        public StreamingManagerReuse R;

        public Call(Server Server, string Op)
        {
            this.Server = Server;
            this.Op = Op;
        }

        public Store Store { get { return Server.Store; } }

        /// <summary>The stored records of a table in the call's company.</summary>
        public List<TorlatecBaseEntity> Table(string TableName)
        {
            return Store.Table(CompanyId, TableName);
        }

        #region reading
        public TorlatecBaseEntity ReadRecord(string TableName)
        {
            return (TorlatecBaseEntity)R.ToObject(Entities.RecordType(TableName));
        }

        /// <summary>"s TableName, obj record".</summary>
        public TorlatecBaseEntity ReadTypeAndRecord()
        {
            return ReadRecord(R.readString());
        }

        /// <summary>
        /// The CRUD list: num count, then per record the table name (or 0 = same table as before) and the
        /// record, or with pairs the loaded and the modified record. Each entry is { loaded?, record }.
        /// </summary>
        public List<TorlatecBaseEntity[]> ReadCrudList(bool pairs)
        {
            var lst = new List<TorlatecBaseEntity[]>();
            var n = (int)R.readNum();
            string table = null;
            for (int i = 0; i < n; i++)
            {
                table = R.readString() ?? table;
                var rec = ReadRecord(table);
                lst.Add(pairs ? new[] { rec, ReadRecord(table) } : new[] { null, rec });
            }
            return lst;
        }

        /// <summary>Query masters: num n { s TableName, obj master } (0 = none).</summary>
        public List<TorlatecBaseEntity> ReadMasters()
        {
            var n = (int)R.readNum();
            var lst = new List<TorlatecBaseEntity>();
            for (int i = 0; i < n; i++)
                lst.Add(ReadTypeAndRecord());
            return lst;
        }

        /// <summary>Query filter: byte 0, or byte 1 and a list of PropValuePair.</summary>
        public PropValuePair[] ReadWhere()
        {
            if (R.readByte() == 0)
                return new PropValuePair[0];
            return (PropValuePair[])R.ToArray(typeof(PropValuePair));
        }

        /// <summary>A list of records of one table as the library streams it (ToStream(list)).</summary>
        public T[] ReadList<T>(string TableName)
        {
            return R.ToArray(Entities.RecordType(TableName)).Cast<T>().ToArray();
        }
        #endregion

        #region writing
        public StreamingManagerReuse W()
        {
            return StreamingManagerReuse.Create(CompanyId);
        }

        public static byte[] Bytes(StreamingManagerReuse w)
        {
            return w.ToByteArrayAndExit((byte)0);
        }

        /// <summary>One object (ClassId, version, fields).</summary>
        public byte[] Object(TorlatecStreamableEntity obj)
        {
            var w = W();
            w.ToStream(obj);
            return Bytes(w);
        }

        /// <summary>A plain list (count, records, complete byte).</summary>
        public byte[] List(IEnumerable<TorlatecStreamableEntity> recs)
        {
            var w = W();
            w.ToStream(recs.ToList(), true);
            return Bytes(w);
        }

        /// <summary>
        /// A list read by UnpackCompression: 4 zero bytes (= not compressed) when the session asked for
        /// compression, the list, and with Trailer the takecare byte (0) Query reads on a live target.
        /// </summary>
        public byte[] UList(IEnumerable<TorlatecStreamableEntity> recs, bool Trailer = false)
        {
            var w = W();
            if (Session != null && Session.Compression)
                w.write((uint)0);
            w.ToStream(recs.ToList(), true);
            if (Trailer)
                w.writeByte0();
            return Bytes(w);
        }

        public byte[] Posted(int JournalPostedId)
        {
            return Object(new PostingResult { Err = ErrorCodes.Succes, JournalPostedlId = JournalPostedId });
        }

        /// <summary>A simulated PostingResult: the transactions that posting would make.</summary>
        public byte[] Simulated(IEnumerable<TorlatecStreamableEntity> Trans)
        {
            var w = W();
            var pr = new PostingResult();
            w.writeNum(pr.ClassId());
            w.writeNum(pr.Version(88));
            w.writeNum((int)ErrorCodes.Succes);
            w.write(true);
            w.ToStream(Trans.ToList(), true);
            w.write(false);
            w.write(false);
            return Bytes(w);
        }
        #endregion
    }
}
