/*
 * Links an employee to a payroll category with a rate, an optional item and a primary flag.
 * SetMaster fills either the employee key or the payroll category key, depending on the master
 * passed, and MasterIsSet needs only the employee key. A single stream version 1 is used, and
 * saveFields and loadFields handle the same five fields in the same order.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class EmpPayrollLine : TorlatecChildEntity
    {
        int _CompanyId;
        public string _Employee, _EmpPayrollCat;
        private byte _Flags;
        public double _Rate;
        public string _Item;

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public bool MasterIsSet()
        {
            return (Streaming.HasValue(_Employee));
        }

        public Type GetMaster()
        {
            return typeof(Employee);
        }


        /// <summary>
        /// An Employee master fills _Employee and an EmpPayrollCategory master fills
        /// _EmpPayrollCat; any other type only copies the company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as Employee;
            if (m != null)
                _Employee = m._Number;
            else
            {
                var omoder = MasterEntity as EmpPayrollCategory;
                if (omoder != null)
                {
                    _EmpPayrollCat = omoder._Number;
                    _CompanyId = omoder.CompanyId;
                }
            }

        }

        /// <summary>
        /// Uses bit 0x01 of _Flags, and setting it leaves the other bits unchanged.
        /// </summary>
        public bool _Primary { get { return (_Flags & 0x01) != 0; } set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }

        public Type BaseEntityType() { return typeof(EmpPayrollLine); }
        /// <summary>
        /// When the other record has an employee key, equality compares the employee and payroll
        /// category keys and ignores rate, item and flags; otherwise only the same object is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as EmpPayrollLine;
            if (rec != null && (rec._Employee != null))
            {
                return _Employee == rec._Employee && _EmpPayrollCat == rec._EmpPayrollCat;
            }
            return ReferenceEquals(this, rec);
        }

        public override int GetHashCode()
        {
            return Util.GetHashCode(_Employee) * Util.GetHashCode(_EmpPayrollCat);
        }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 99; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_EmpPayrollCat, w);
            Streaming.writeString(_Item, w);
            Streaming.writeMoney(_Rate, w);
            w.write(_Flags);
        }

        /// <summary>
        /// Any version other than 1 throws VersionException before anything is read.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _EmpPayrollCat = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory));
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _Rate = Streaming.readMoney(r);
            _Flags = r.readByte();
        }
    }
}
