/*
 * Holds one commission rule for an employee: a rate or fixed price, a date range, four option
 * flags, and optional item, item-group, debtor-group and debtor filters. SetMaster fills the key
 * fields from whichever kind of master it is given. Identity rests on the row id. saveFields and
 * loadFields share a single stream format, and their field order must match.
 */
using System;
using System.Runtime.Serialization;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class EmployeeCommission : TorlatecChildEntity
    {
        public int _CompanyId;
        protected internal int _RowId;
        public string _Item, _ItemGroup, _DebGroup, _Account, _Employee;
        public DateTime _FromDate, _ToDate;
        public double _Rate, _FixedPrice;
        /// <summary>
        /// Bit 1 is _Disabled, 2 is _PerLine, 4 is _IsRevenue and 8 is _KeepLooking; the upper four
        /// bits are kept as stored.
        /// </summary>
        byte _Flags;
        public bool MasterIsSet()
        {
            // The master counts as set as soon as _Employee is non-null, even when it is an empty
            // string.
            return this._Employee != null;
        }
        public Type GetMaster()
        {
            return typeof(Employee);
        }
        /// <summary>
        /// InvTrans is checked first, and it copies employee, item and debtor account together.
        /// Employee, InvItem and Debtor are tried after it in turn, each setting only its own key.
        /// Any other type sets only the company id, and keys that are not set keep their previous
        /// values.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var Trans = MasterEntity as InvTrans;
            if (Trans != null)
            {
                _Employee = Trans._Employee;
                _Item = Trans._Item;
                _Account = Trans._DCAccount;
            }
            else
            {
                var Master = MasterEntity as Employee;
                if (Master != null)
                    _Employee = Master._Number;
                else
                {
                    var Item = MasterEntity as InvItem;
                    if (Item != null)
                        _Item = Item._Item;
                    else
                    {
                        var Debtor = MasterEntity as Debtor;
                        if (Debtor != null)
                            _Account = Debtor._Account;
                    }
                }
            }
        }


        /// <summary>
        /// Each flag property clears its bit and ORs it back in when true. For example, _Flags 0101
        /// with _PerLine = true becomes 0111, and the other bits are untouched.
        /// </summary>
        public bool _Disabled { get { return (_Flags & 1) != 0; } set  { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _PerLine { get { return (_Flags & 2) != 0; } set  { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _IsRevenue { get { return (_Flags & 4) != 0; } set  { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _KeepLooking { get { return (_Flags & 8) != 0; } set  { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); } }

        public Type BaseEntityType() { return typeof(EmployeeCommission); }
        /// <summary>
        /// Rows are compared by row id when either id is non-zero. Two unsaved rows, both with id
        /// 0, are equal only if they are the same instance. GetHashCode returns the row id to
        /// match.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var y = obj as EmployeeCommission;
            if (y != null && (y._RowId != 0 || _RowId != 0))
                return _RowId == y._RowId;
            return ReferenceEquals(this, y);
        }
        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// There is one format, 1; loadFields rejects any other.
        /// </summary>
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 169; }
        public void saveFields(CustomWriter w, int SaveVersion)
          {
            w.writeNum(_RowId);
            Streaming.writeMoney(_Rate, w);
            Streaming.writeMoney(_FixedPrice, w);
            Streaming.writeSmallDate(_FromDate, w);
            Streaming.writeSmallDate(_ToDate, w);
            // The flags byte sits between the dates and the key strings; loadFields reads it back
            // at the same position.
            w.writeByte(_Flags);
            Streaming.writeString(_Item, w);
            Streaming.writeString(_ItemGroup, w);
            Streaming.writeString(_DebGroup, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Employee, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any version other than 1 goes to VersionException.Exit before anything is read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Rate = Streaming.readMoney16Null(r);
            _FixedPrice= Streaming.readMoney32Null(r);
            _FromDate = Streaming.readSmallDateNull(r);
            _ToDate = Streaming.readSmallDateNull(r);
            _Flags = r.readByte();
            // Each key is read through ReadKeyStr with the entity type it refers to: InvItem,
            // InvGroup, DebtorGroup, Debtor, then Employee, in the order saveFields wrote them.
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _ItemGroup = Streaming.ReadKeyStr(r, typeof(InvGroup));
            _DebGroup = Streaming.ReadKeyStr(r, typeof(DebtorGroup));
            _Account = Streaming.ReadKeyStr(r, typeof(Debtor));
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
        }

        public EmployeeCommission() : base() { }

        [IgnoreDataMember, DataIgnore]
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        [IgnoreDataMember, DataIgnore]
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
