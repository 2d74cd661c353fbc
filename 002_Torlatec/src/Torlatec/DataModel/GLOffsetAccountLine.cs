/*
 * Defines offset-account templates and their child lines. A line streams only the fields that are
 * present. saveFields builds a bit mask from which fields are non-null or have a value, writes the
 * mask first, and then writes only the matching fields. loadFields reads the mask, then resets
 * every absent field to null, 0 or Finans, so nothing left over from an earlier load survives. A
 * line joins its template through SetMaster, which copies the template's row number. The template
 * itself streams a short row number and its name, using the cached copy as the default.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// DataEntity class which represents the table GLOffsetAccountLine
    /// </summary>
    public class GLOffsetAccountLine : TorlatecChildEntity
    {
        private int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        protected internal int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        /// <summary>
        /// Short id of the owning template, set by SetMaster or loadFields; the public property is
        /// read-only.
        /// </summary>
        internal short _GLOffsetAccountId;
        public int GLOffsetAccountId { get { return _GLOffsetAccountId; } }
        public GLJournalAccountType _AccountType;
        public string _Text;
        public string _Account;
        public string _Vat;
        public double _Amount;
        public double _Pct;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        /// <summary>
        /// Only text, account, amount and percentage count; a line carrying just VAT or dimensions
        /// reports no values.
        /// </summary>
        public bool HasValues() { return _Text != null || _Account != null || Streaming.HasValue(_Amount) || Streaming.HasValue(_Pct); }
        public bool MasterIsSet() { return Streaming.HasValue(_GLOffsetAccountId); }
        public Type GetMaster() { return typeof(GLOffsetAccountTemplate); }
        /// <summary>
        /// A null master is ignored. A template adopts this line and resets RowId to 0. A GLAccount
        /// fills in the account with type Finans. Any other master type only sets the company.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity == null)
                return;
            _CompanyId = MasterEntity.CompanyId;
            var accTemplate = MasterEntity as GLOffsetAccountTemplate;
            if (accTemplate != null)
            {
                _GLOffsetAccountId = (short)accTemplate.RowId;
                this._RowId = 0;
            }
            else
            {
                var account = MasterEntity as GLAccount;
                if (account != null)
                {
                    this._Account = account._Account;
                    this._AccountType = GLJournalAccountType.Finans;
                }
            }
        }
        public Type BaseEntityType() { return typeof(GLOffsetAccountLine); }

        /// <summary>
        /// Lines match by RowId together with template id; GetHashCode uses RowId alone, which
        /// stays consistent because equal lines share a RowId.
        /// </summary>
        public override bool Equals(object obj)
        {
            var res = obj as GLOffsetAccountLine;
            if (res != null && (res._RowId != 0 || this._RowId != 0))
                return this._RowId == res._RowId && _GLOffsetAccountId == res._GLOffsetAccountId;
            return object.ReferenceEquals(this, res);
        }
        public override int GetHashCode() { return _RowId; }
        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 164; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Bits 1 to 32 cover the scalar fields and 256 to 4096 cover Dim1 to Dim5, with 64 and
            // 128 unassigned. For example, a line with only an account and an amount gets Mask 2 |
            // 4 = 6.
            int Mask = 0;
            if (_GLOffsetAccountId != 0)
                Mask |= 1;
            if (_Account != null)
                Mask |= 2;
            if (Streaming.HasValue(_Amount))
                Mask |= 4;
            if (_Text != null)
                Mask |= 8;
            if (Streaming.HasValue(_Pct))
                Mask |= 16;
            if (this._Vat != null)
                Mask |= 32;
            if (this._Dim1 != null)
                Mask |= 256;
            if (this._Dim2 != null)
                Mask |= 512;
            if (this._Dim3 != null)
                Mask |= 1024;
            if (this._Dim4 != null)
                Mask |= 2048;
            if (this._Dim5 != null)
                Mask |= 4096;
            w.writeNum(Mask);
            w.writeNum(_RowId);
            // The write order (template id, amount, percentage, text, account, VAT, dimensions)
            // differs from the bit order, and loadFields follows this same write order.
            if ((Mask & 1) != 0)
                StreamingManager.writeShortId(_GLOffsetAccountId, w);
            if ((Mask & 4) != 0)
                Streaming.writeMoneyNotNull(_Amount, w);
            if ((Mask & 16) != 0)
                Streaming.writeMoneyNotNull(_Pct, w);
            if ((Mask & 8) != 0)
                w.writeNotNullStr(_Text);
            if ((Mask & 2) != 0)
            {
                // The account type byte travels only alongside an account; with no account,
                // loadFields sets Finans.
                w.write((byte)_AccountType);
                Streaming.writeString(_Account, w);
            }
            if ((Mask & 32) != 0)
                Streaming.writeString(_Vat, w);
            if ((Mask & 256) != 0)
                Streaming.writeString(_Dim1, w);
            if ((Mask & 512) != 0)
                Streaming.writeString(_Dim2, w);
            if ((Mask & 1024) != 0)
                Streaming.writeString(_Dim3, w);
            if ((Mask & 2048) != 0)
                Streaming.writeString(_Dim4, w);
            if ((Mask & 4096) != 0)
                Streaming.writeString(_Dim5, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only format 1 is accepted.
            if (SavedWithVersion != 1)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            _CompanyId = r.CompanyId;
            var Mask = (int)r.readNum();
            _RowId = (int)r.readNum();
            // Numeric fields are zeroed before the mask checks so absent values do not keep
            // earlier contents.
            _GLOffsetAccountId = 0;
            _Amount = 0;
            _Pct = 0;
            if ((Mask & 1) != 0)
                _GLOffsetAccountId = StreamingManager.readShortId(r);
            if ((Mask & 4) != 0)
                _Amount = Streaming.readMoneyNull(r);
            if ((Mask & 16) != 0)
                _Pct = Streaming.readMoney16Null(r);
            if ((Mask & 8) != 0)
                _Text = Streaming.readStringClientOrg(r, this._Text, 50);
            else
                _Text = null;

            if ((Mask & 2) != 0)
            {
                _AccountType = (GLJournalAccountType)r.readByte();
                // Each key string is read as a key of its entity type: the account as GLAccount,
                // VAT as GLVat, and DimN as GLDimTypeN.
                _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            }
            else
            {
                _AccountType = GLJournalAccountType.Finans;
                _Account = null;
            }

            if ((Mask & 32) != 0)
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            else
                _Vat = null;

            if ((Mask & 256) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = null;

            if ((Mask & 512) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = null;

            if ((Mask & 1024) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = null;

            if ((Mask & 2048) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = null;

            if ((Mask & 4096) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = null;

        }
    }

    /// <summary>
    /// Template header that offset-account lines attach to; its Name is the key string, and KeyName
    /// is always empty.
    /// </summary>
    public class GLOffsetAccountTemplate : TorlatecBaseEntity, IdKey
    {
        private int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        private short _RowNo;
        /// <summary>
        /// Stored as a short, so larger ids are truncated.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        public string _Name;
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string KeyName { get { return string.Empty; } }
        public string PropertyOfKeyStr { get { return "Name"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { set { } get { return false; } }
        public bool HasDocs { set { } get { return false; } }
        public object Attachment { get; set; }
        public Type BaseEntityType() { return typeof(GLOffsetAccountTemplate); }
        public override bool Equals(object obj)
        {
            var res = obj as GLOffsetAccountTemplate;
            if (res != null && (res._RowNo != 0 || this._RowNo != 0))
                return this._RowNo == res._RowNo;
            return object.ReferenceEquals(this, res);
        }
        public override int GetHashCode() { return _RowNo; }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 163; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
                // Row number then name, the same order loadFields reads.
                StreamingManager.writeShortId(_RowNo, w);
                Streaming.writeString(_Name, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            _CompanyId = r.CompanyId;
            this._RowNo = StreamingManager.readShortId(r);
            // The company's cached template with this row number supplies the default name; with
            // none cached, the current name is used.
            var defaultRecord = (Company.GetRecordFromCache(this._CompanyId, typeof(GLOffsetAccountTemplate), (int)_RowNo) as GLOffsetAccountTemplate) ?? this;
            _Name = Streaming.readString(r, defaultRecord._Name, 40);
        }
    }
}
