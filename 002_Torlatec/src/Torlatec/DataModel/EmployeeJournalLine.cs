/*
 * A journal line that belongs to one employee, identified by the employee's number in _Employee,
 * and streams itself in a single fixed layout. SetMaster links a line to its master employee.
 * saveFields and loadFields write and read the same fields in the same order, with stream version
 * 1 as the only accepted version.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using Torlatec.ClientTools.DataModel;

namespace Torlatec.DataModel
{
    public class EmployeeJournalLine : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region Database fields
        int _CompanyId;
        /// <summary>
        /// 0 marks a line not yet saved; Equals and GetHashCode depend on it.
        /// </summary>
        protected internal int _RowId;
        public string _Text;
        public string _Employee;
        public string _CostCategory;
        public string _Project;
        public DateTime _FromTime;
        public DateTime _ToTime;
        /// <summary>
        /// Flag byte streamed as-is; no accessors for its bits are defined in this class.
        /// </summary>
        byte _Flags;
        public double _Qty;
        public double _CostPrice;
        public double _SalesPrice;
        public double _DiscountPct;
        #endregion

        /// <summary>
        /// The line counts as attached once _Employee holds a value per Streaming.HasValue.
        /// </summary>
        public bool MasterIsSet() { return Streaming.HasValue(_Employee); }

        public Type GetMaster() { return typeof(Torlatec.DataModel.Employee); }
        /// <summary>
        /// The company is always copied. The employee number is taken, and _RowId reset to 0, only
        /// when the master is an Employee; any other master leaves both unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var employee = MasterEntity as Torlatec.DataModel.Employee;
            if (employee != null) {
                _Employee = employee._Number;
                _RowId = 0;
            }
        }
        #region Tablegenerator Code
        public Type BaseEntityType() { return typeof(EmployeeJournalLine); }
        /// <summary>
        /// Same rule as Employee.Equals: row ids decide once either side is non-zero, otherwise
        /// equality is by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var n = obj as EmployeeJournalLine;
            if (n != null)
            {
                if (n._RowId != 0 || _RowId != 0)
                    return (_RowId == n._RowId);
            }
            return object.ReferenceEquals(this, n);
        }
        public override int GetHashCode()
        {
            return _RowId;
        }
        /// <summary>
        /// The stream layout has a single version, so every client API level gets version 1.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 97;
        }
        /// <summary>
        /// Every field is written on each save; there is no presence mask. The order here must
        /// match loadFields exactly.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            w.write(_Flags);
            Streaming.writeString(_Text, w);
            StreamingManager.writeSmallDateTime(_FromTime, w);
            StreamingManager.writeSmallDateTime(_ToTime, w);
            Streaming.writeMoney(_CostPrice, w);
            Streaming.writeMoney(_SalesPrice, w);
            Streaming.writeMoney(_DiscountPct, w);

            Streaming.writeString(_Employee, w);
            Streaming.writeString(_CostCategory, w);
            Streaming.writeString(_Project, w);

            // Quantity goes last as a raw double, while the prices above use the money encoding.
            w.write(_Qty);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any stream not written with version 1 throws instead of being read.
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Flags = r.readByte();
            // The text is read with a limit of 40 and the current _Text passed as its previous
            // value.
            _Text = Streaming.readStringClientOrg(r, _Text, 40);
            _FromTime = StreamingManager.readSmallDateTime(r);
            _ToTime = StreamingManager.readSmallDateTime(r);
            _CostPrice = Streaming.readMoney(r);
            _SalesPrice = Streaming.readMoney(r);
            _DiscountPct = Streaming.readMoney(r);

            // Key fields are read with the type of the table they refer to: Employee, PrCategory
            // and Project.
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _CostCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Project = Streaming.ReadKeyStr(r, typeof(Project));

            _Qty = r.readDouble();
        }
        /// <summary>
        /// Write-once, like Employee.CompanyId: the value is accepted only while the id is still 0.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        #endregion
    }
}
