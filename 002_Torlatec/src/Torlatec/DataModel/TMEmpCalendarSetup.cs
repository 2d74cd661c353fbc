/*
 * Assigns an employee to a calendar for a validity period, and a row can be attached to either
 * master, a calendar or an employee. Equality and hashing use the calendar and employee keys, not
 * the row id. saveFields and loadFields stream both keys, the row id and the two dates in one
 * shared order.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class TMEmpCalendarSetup : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region variables
        int _RowId;
        int _CompanyId;
        public string _Calendar;
        public string _Employee;
        public DateTime _ValidFrom;
        public DateTime _ValidTo;
        #endregion

        #region Methods overridden
       
        /// <summary>
        /// Only the calendar key counts as a set master, even though SetMaster also accepts an
        /// Employee.
        /// </summary>
        public bool MasterIsSet() { return Streaming.HasValue(_Calendar); }
        public Type GetMaster() { return typeof(TMEmpCalendar); }

        /// <summary>
        /// Each call fills only the key of the master it receives: a calendar sets _Calendar and an
        /// employee sets _Employee, so a row attached to one master gets the other key from
        /// elsewhere.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is TMEmpCalendar)
                _Calendar = ((TMEmpCalendar)MasterEntity)._Calendar;
            else if (MasterEntity is Employee)
                _Employee = ((Employee)MasterEntity)._Number;
        }

        public Type BaseEntityType() { return typeof(TMEmpCalendarSetup); }

        public override bool Equals(object obj)
        {
            var o = obj as TMEmpCalendarSetup;
            // This side must have a calendar code; then rows match on calendar and employee alone,
            // so two rows for the same pair with different dates or row ids are equal.
            if (o != null && Streaming.HasValue(_Calendar))
                return (_Calendar == o._Calendar) && (_Employee == o._Employee);
            return object.ReferenceEquals(this, o);
        }

        public override int GetHashCode() { return Util.GetHashCode(_Calendar) * Util.GetHashCode(_Employee); }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 228; }

        /// <summary>
        /// The row id sits between the keys and the dates in the stream; loadFields reads this same
        /// sequence.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Calendar, w);
            Streaming.writeString(_Employee, w);
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeSmallDate(_ValidFrom, w);
            Streaming.writeSmallDate(_ValidTo, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Calendar = Streaming.ReadKeyStr(r, typeof(TMEmpCalendar));
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _RowId = (int)r.readNum();
            _ValidFrom = Streaming.readSmallDate(r);
            _ValidTo = Streaming.readSmallDate(r);
        }
        #endregion
        #region Properties-methods
        /// <summary>
        /// Get/Sets the value of RowId. 
        /// </summary>
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        #endregion
    }
}
