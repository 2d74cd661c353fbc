/*
 * Holds one rule that links an approver to an employee, an employee group and up to five dimension
 * values over a validity period, identified by an integer row id. saveFields writes the row id,
 * then the employee, approver and group keys, the five dimensions, and last the two dates.
 * loadFields reads them back in that exact sequence, which differs from the order in which the
 * fields are declared.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class TMApprovalSetup : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region variables
        private int _CompanyId;
        private int _RowId; // used for KeyField
        public DateTime _ValidFrom;
        public DateTime _ValidTo;
        public string _Approver;
        public string _EmployeeGroup;
        public string _Employee;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        #endregion

        #region Methods overridden
        /// <summary>
        /// Copies only the company id; no key field is taken from the master.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; }

        public Type BaseEntityType() { return typeof(TMApprovalSetup); }

        public override bool Equals(object obj)
        {
            var other = obj as TMApprovalSetup;
            // Once either side has a row id, it is the only test; two unsaved instances compare by
            // reference, matching the row-id hash below.
            if (other != null && (_RowId != 0 || other._RowId != 0))
                return (_RowId == other._RowId);
            return object.ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 249; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_Approver, w);
            Streaming.writeString(_EmployeeGroup, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeSmallDate(_ValidFrom, w);
            Streaming.writeSmallDate(_ValidTo, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            // Each key below is read with its own entity type, so this order must stay aligned
            // with saveFields field by field.
            _RowId = (int)r.readNum();
            // Both the employee and the approver are read as Employee keys.
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _Approver = Streaming.ReadKeyStr(r, typeof(Employee));
            _EmployeeGroup = Streaming.ReadKeyStr(r, typeof(EmployeeGroup));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            _ValidFrom = Streaming.readSmallDateNull(r);
            _ValidTo = Streaming.readSmallDateNull(r);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        #endregion
    }
}
