/*
 * Abstract base for company parameters. Subclasses supply a table id, a payload version and their
 * own save and load logic, while this class wraps the payload in a separate block after the table
 * id and row id. The payload version travels inside that block, so a subclass can change its
 * layout while the outer version stays 1.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    public abstract class CompanyParameter : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASS_ID = 256;

        private int _CompanyId;
        private int _RowId;

        public abstract int TableId { get; }
        public abstract int DataVersion { get; }
        public abstract void SaveData(CustomWriter w);
        public abstract void LoadData(CustomReader r, int SavedWithVersion);

        public Type BaseEntityType()
        {
            return typeof(CompanyParameter);
        }
        /// <summary>
        /// Parameters match on row id once either side has a non-zero one; otherwise base.Equals
        /// decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            CompanyParameter p = obj as CompanyParameter;
            if (p != null)
            {
                if (p._RowId != 0 || this._RowId != 0)
                    return this._RowId == p._RowId;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return CLASS_ID;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(this.TableId);
            w.writeNum(this._RowId);
            // The payload is built in its own buffer, data version first, and then written into w
            // as one byte block; w2 is released only after writeBytes has taken it.
            StreamingManagerReuse w2 = StreamingManagerReuse.Create(w.CompanyId);
            w2.writeNum(this.DataVersion);
            this.SaveData(w2);
            w.writeBytes(w2);
            w2.Release();
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            int tableId = (int)r.readNum(); // we just read this but do not use for anything
            this._RowId = (int)r.readNum();
            var data = StreamingManager.readCustomReader(r);
            // LoadData receives the version read from the block, not SavedWithVersion.
            var version = (int)data.readNum();
            this.LoadData(data, version);
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) this._CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
