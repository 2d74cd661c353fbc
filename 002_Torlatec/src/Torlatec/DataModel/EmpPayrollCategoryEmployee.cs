/*
 * Stores a per-employee setting for a payroll category: rates, sales and cost prices, an optional
 * item, a project, a project category, a debtor account, dimensions and a validity date range.
 * SetMaster ties a record to its payroll category and employee, and MasterIsSet reports whether
 * both keys are present. Once RowId is nonzero, equality combines it with both keys. Version maps
 * the client API version to one of four stream versions, and saveFields and loadFields write and
 * read the same fields in matching order, adding fields as the version rises.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class EmpPayrollCategoryEmployee : TorlatecChildEntity
    {
        int _CompanyId; int _RowId;
        public string _PayrollCategory, _Project, _PrCategory, _DCAccount, _Employee, _Item;
        private byte _Flags;
        public double _Rate, _SalesPrice, _CostPrice;
        public DateTime _ValidFrom, _ValidTo;
        public string _Dim1, _Dim2, _Dim3, _Dim4, _Dim5;

        /// <summary>
        /// The setter is write-once and accepts a value only while the id is still 0, whereas
        /// SetMaster and loadFields set the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        /// <summary>
        /// A record needs both the payroll category key and the employee key; GetMaster names
        /// EmpPayrollCategory as the master type.
        /// </summary>
        public bool MasterIsSet()
        {
            return (Streaming.HasValue(_PayrollCategory) && Streaming.HasValue(_Employee));
        }

        public Type GetMaster()
        {
            return typeof(EmpPayrollCategory);
        }

        /// <summary>
        /// Fills the key for whichever master type is passed. A payroll category sets
        /// _PayrollCategory and an employee sets _Employee, and either one resets _RowId to 0. An
        /// inventory item sets _Item and keeps _RowId, and any other type only copies the company
        /// id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as EmpPayrollCategory;
            if (m != null)
            {
                _PayrollCategory = m._Number;
                _RowId = 0;
            }
            else
            {
                var e = MasterEntity as Employee;
                if (e != null)
                {
                    _CompanyId = e.CompanyId;
                    _Employee = e._Number;
                    _RowId = 0;
                }
                else
                {
                    var i = MasterEntity as InvItem;
                    if (i != null)
                    {
                        _CompanyId = i.CompanyId;
                        _Item = i._Item;
                    }
                }
            }
        }

        public Type BaseEntityType() { return typeof(EmpPayrollCategoryEmployee); }
        /// <summary>
        /// With a nonzero RowId, equality needs RowId, payroll category and employee to match; with
        /// RowId 0 only the same object is equal. Because the hash multiplies by RowId, every
        /// record with RowId 0 hashes to 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as EmpPayrollCategoryEmployee;
            if (rec != null && _RowId != 0)
            {
                return _RowId == rec._RowId && _PayrollCategory == rec._PayrollCategory && _Employee == rec._Employee;
            }
            return ReferenceEquals(this, rec);
        }
        public override int GetHashCode()
        {
            return Util.GetHashCode(_PayrollCategory) * Util.GetHashCode(_Employee) * _RowId;
        }
        /// <summary>
        /// Stream version by client API version: below 55 gives 1, 55 to 75 gives 2, 76 to 80 gives
        /// 3, and 81 or above gives 4.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 81)
                return (ClientAPIVersion < 76) ? ((ClientAPIVersion < 55) ? 1 : 2) : 3;
            return 4;
        }
        public int ClassId() { return 162; }
        /// <summary>
        /// RowId, project and category are written from version 3 and the debtor from version 4,
        /// matching what loadFields reads.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_PayrollCategory, w);
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_Item, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            if (SaveVersion >= 3)
            {
                StreamingManager.writeNum(_RowId, w);
                Streaming.writeString(_Project, w);
                Streaming.writeString(_PrCategory, w);
                if (SaveVersion >= 4)
                    Streaming.writeString(_DCAccount, w);
            }
            w.write(_Flags);
            Streaming.writeMoney(_Rate, w);
            Streaming.writeMoney(_SalesPrice, w);
            // Cost price exists from version 2 and the validity dates from version 3, and both
            // come after the flags and prices.
            if (SaveVersion >= 2)
            { Streaming.writeMoney(_CostPrice, w); }
            if (SaveVersion >= 3)
            {
                Streaming.writeSmallDate(_ValidFrom, w);
                Streaming.writeSmallDate(_ValidTo, w);
            }
        }

        /// <summary>
        /// Mirrors saveFields field for field, and any field a version lacks keeps its current
        /// value. Versions outside 1 to 4 go to VersionException.Exit.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory));
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            if (SavedWithVersion >= 3)
            {
                _RowId = (int)r.readNum();
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
                if (SavedWithVersion >= 4)
                    _DCAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
            }
            _Flags = r.readByte();
            _Rate = Streaming.readMoney32Null(r);
            _SalesPrice = Streaming.readMoney32Null(r);
            if (SavedWithVersion >= 2)
            { _CostPrice = Streaming.readMoney32Null(r); }
            if (SavedWithVersion >= 3)
            {
                _ValidFrom = Streaming.readSmallDateNull(r);
                _ValidTo = Streaming.readSmallDateNull(r);
            }
        }
    }
}
