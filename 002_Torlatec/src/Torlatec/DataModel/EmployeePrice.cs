/*
 * Holds an employee's cost price, sales price and invoice text for one project category. SetMaster
 * fills the project category key or the employee key from the master passed, and MasterIsSet
 * requires both. Equality and hashing use those two keys. Only stream version 1 exists, and
 * saveFields and loadFields process the fields in the same order.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class EmployeePrice : TorlatecChildEntity
    {
        int _CompanyId; public string _PrCategory, _Employee; public string _InvoiceText;
        private byte _Flags;
        public double _CostPrice, _SalesPrice;

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public bool MasterIsSet()
        {
            return (Streaming.HasValue(_PrCategory) && Streaming.HasValue(_Employee));
        }

        public Type GetMaster()
        {
            return typeof(Employee);
        }

        /// <summary>
        /// A PrCategory master fills _PrCategory and an Employee master fills _Employee, while
        /// GetMaster reports Employee; any other type only copies the company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as PrCategory;
            if (m != null)
                _PrCategory = m._Number;
            else
            {
                var e = MasterEntity as Employee;
                if (e != null)
                {
                    _CompanyId = e.CompanyId;
                    _Employee = e._Number;
                }
            }
        }
        public Type BaseEntityType() { return typeof(EmployeePrice); }
        /// <summary>
        /// If either side has a project category, equality compares the project category and
        /// employee keys; when neither has one, only the same object is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            EmployeePrice rec = obj as EmployeePrice;
            if (rec != null)
            {
                if (Streaming.HasValue(rec._PrCategory) || Streaming.HasValue(_PrCategory))
                {
                    return _PrCategory == rec._PrCategory && _Employee == rec._Employee;
                }
            }
            return ReferenceEquals(this, rec);
        }
        public override int GetHashCode()
        {
            return Util.GetHashCode(_PrCategory) * Util.GetHashCode(_Employee);
        }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 195; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_PrCategory, w);
            w.write(_Flags);
            Streaming.writeString(_InvoiceText, w);
            Streaming.writeMoney(_CostPrice, w);
            Streaming.writeMoney(_SalesPrice, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // A version other than 1 goes to VersionException.Exit before any field is read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Flags = r.readByte();
            // The invoice text is read with this object's current invoice text passed as the
            // second argument.
            _InvoiceText = Streaming.readStringClientOrg(r, _InvoiceText,50);
            _CostPrice = Streaming.readMoney32Null(r);
            _SalesPrice = Streaming.readMoney32Null(r);
        }
    }
}
