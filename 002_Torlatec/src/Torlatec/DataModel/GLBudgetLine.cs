/*
 * Holds one budget line: amount, regulation, quantity, date range, account and dimensions. A
 * sequence of lines is streamed with delta encoding. saveFields and loadFields keep the previous
 * line in the writer's or reader's clientParm. Each line writes a mask of fields that differ from
 * that line, and on load the unmarked fields are copied from it. Lines must therefore be loaded in
 * the order they were saved, through one reader. The master may be a budget or a GLAccount.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using System;
namespace Torlatec.DataModel
{
    public partial class GLBudgetLine : TorlatecChildEntity
    {
        private int _CompanyId;
        /// <summary>
        /// Row id, compared together with the budget id in Equals and used alone as the hash code.
        /// </summary>
        protected internal int _RowId;
        public byte _Flags;
        public string _Comment;
        public string _BudgetId;
        public string _Account;
        public double _Amount;
        public double _Regulate;
        public double _Qty;
        public DateTime _Date;
        public DateTime _ToDate;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        /// <summary>
        /// A line has values when its comment is not null or Streaming.HasValue reports an amount.
        /// </summary>
        public Boolean HasValues() { return _Comment != null || Streaming.HasValue(_Amount); }
        
        public Boolean MasterIsSet() { return Streaming.HasValue(_BudgetId); }
        public Type GetMaster() { return typeof(GLBudget); }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // A null master is ignored and leaves the line unchanged.
            if (MasterEntity == null) return;
            _CompanyId = MasterEntity.CompanyId;
            var masterObj = MasterEntity as GLBudget;
            if (masterObj != null)
            {
                _BudgetId = masterObj._Name;
                // The row id goes back to 0 under a budget master, so Equals falls back to
                // instance identity until a new row id is set.
                _RowId = 0;
            }
            else
            {
                // Under an account master only the account is set; the budget id stays as it was.
                var m = MasterEntity as GLAccount;
                if (m != null)
                    _Account = m._Account;
            }
        }
        
        /// <summary>
        /// The low four bits hold the recurring method, 0 to 15; bit 16 holds the disable flag.
        /// </summary>
        public RecurringMethod _Recurring { get { return (RecurringMethod)(_Flags & (byte)15); } set { _Flags = (byte)((_Flags & ~(byte)15) | ((int)value & 15)); } }
        public Boolean _Disable { get { return (_Flags & (byte)16) != 0; } set { _Flags = (byte)((_Flags & ~(byte)16) | ((value ? 16 : 0))); } }
        public Type BaseEntityType() {return typeof(GLBudgetLine); }
        /// <summary>
        /// Once either side has a row id, lines match on row id and budget id; otherwise only the
        /// same instance is equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = obj as GLBudgetLine;
            if (other != null && (other._RowId != 0 || _RowId != 0))
                return _RowId == other._RowId && _BudgetId == other._BudgetId;
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return _RowId;
        }
        /// <summary>
        /// Client API versions below 82 use format 1; later ones use format 2, which can carry the
        /// quantity.
        /// </summary>
        public int Version(int ClientAPIVersion) { return ClientAPIVersion < 82 ? 1 : 2; }
        public int ClassId() {return 124; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // clParm is the line written just before this one through the same writer, or null for
            // the first line.
            var clParm = w.clientParm as GLBudgetLine;
            int fieldsSaved;
            if (clParm != null)
            {
                // For example, if only the amount and date differ from the previous line, the mask
                // is 4 | 16 = 20. Only row id, amount, date, comment and flags are then written.
                fieldsSaved = 0;
                if (this._BudgetId != clParm._BudgetId) fieldsSaved |= 1;
                if (this._Account != clParm._Account) fieldsSaved |= 2;
                if (this._Amount != clParm._Amount) fieldsSaved |= 4;
                if (this._Regulate != clParm._Regulate) fieldsSaved |= 8;
                if (this._Date != clParm._Date) fieldsSaved |= 16;
                if (this._ToDate != clParm._ToDate) fieldsSaved |= 32;
                if (this._Dim1 != clParm._Dim1) fieldsSaved |= 256;
                if (this._Dim2 != clParm._Dim2) fieldsSaved |= 512;
                if (this._Dim3 != clParm._Dim3) fieldsSaved |= 1024;
                if (this._Dim4 != clParm._Dim4) fieldsSaved |= 2048;
                if (this._Dim5 != clParm._Dim5) fieldsSaved |= 4096;
                if (this._Qty != clParm._Qty) fieldsSaved |= 8192;
            }
            else
            {
                // With no previous line, all base fields are marked: 63 covers bits 1 to 32 and
                // the dimension bits add 7936, giving 7999. Quantity, 8192, is added only when it
                // has a value and the format is 2 or later.
                fieldsSaved = 63 + 256 + 512 + 1024 + 2048 + 4096;
                if (Streaming.HasValue(_Qty) && SaveVersion >= 2)
                    fieldsSaved |= 8192;
            }
            w.writeNum(fieldsSaved);
            // Row id, comment and flags are written whatever the mask holds.
            w.writeNum(_RowId);
            if ((fieldsSaved & 1) != 0) Streaming.writeString(_BudgetId, w);
            if ((fieldsSaved & 2) != 0) Streaming.writeString(_Account, w);
            if ((fieldsSaved & 256) != 0) Streaming.writeString(_Dim1, w);
            if ((fieldsSaved & 512) != 0) Streaming.writeString(_Dim2, w);
            if ((fieldsSaved & 1024) != 0) Streaming.writeString(_Dim3, w);
            if ((fieldsSaved & 2048) != 0) Streaming.writeString(_Dim4, w);
            if ((fieldsSaved & 4096) != 0) Streaming.writeString(_Dim5, w);
            if ((fieldsSaved & 4) != 0) Streaming.writeMoney(_Amount, w);
            if ((fieldsSaved & 8) != 0) Streaming.writeMoney(_Regulate, w);
            if ((fieldsSaved & 16) != 0) Streaming.writeSmallDate(_Date, w);
            if ((fieldsSaved & 32) != 0) Streaming.writeSmallDate(_ToDate, w);
            if ((fieldsSaved & 8192) != 0) Streaming.writeMoney(_Qty, w);
            Streaming.writeString(_Comment, w);
            w.writeByte(_Flags);
            // Kept so the next line saved through this writer is compared with this one.
            w.clientParm = this;
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only formats 1 and 2 are accepted; others go to VersionException.Exit.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            // Unmarked fields are copied from the line loaded before this one; that is null for
            // the first line, whose mask marks every base field.
            var clParm = r.clientParm as GLBudgetLine;
            var fieldsLoaded = (int)r.readNum();
            _RowId = (int)r.readNum();
            if ((fieldsLoaded & 1) != 0)
                _BudgetId = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLBudget));
            else
                _BudgetId = clParm._BudgetId;
            if ((fieldsLoaded & 2) != 0)
                _Account = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLAccount));
            else
                _Account = clParm._Account;
            if ((fieldsLoaded & 256) != 0)
                _Dim1 = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = clParm._Dim1;
            if ((fieldsLoaded & 512) != 0)
                _Dim2 = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = clParm._Dim2;
            if ((fieldsLoaded & 1024) != 0)
                _Dim3 = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = clParm._Dim3;
            if ((fieldsLoaded & 2048) != 0)
                _Dim4 = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = clParm._Dim4;
            if ((fieldsLoaded & 4096) != 0)
                _Dim5 = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = clParm._Dim5;
            if ((fieldsLoaded & 4) != 0)
                _Amount = Streaming.readMoney(r);
            else
                _Amount = clParm._Amount;
            if ((fieldsLoaded & 8) != 0)
                _Regulate = Streaming.readMoney16Null(r);
            else
                _Regulate = clParm._Regulate;
            if ((fieldsLoaded & 16) != 0)
                _Date = Streaming.readSmallDate(r);
            else
                _Date = clParm._Date;
            if ((fieldsLoaded & 32) != 0)
                _ToDate = Streaming.readSmallDateNull(r);
            else
                _ToDate = clParm._ToDate;
            // Quantity alone checks for a missing previous line, because a first line in format 1,
            // or without a quantity, has no 8192 bit; it then defaults to zero.
            if ((fieldsLoaded & 8192) != 0)
                _Qty = Streaming.readMoney32Null(r);
            else if (clParm != null)
                _Qty = clParm._Qty;
            else
                _Qty = 0d;
            // The comment is always present in the stream and is never taken from the previous
            // line.
            _Comment = Streaming.readStringClientOrg(r, _Comment, 40);
            _Flags = r.readByte();
            // Stored so the next line's unmarked fields are taken from this one.
            r.clientParm = this;
        }
        public GLBudgetLine() { }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
