/*
 * Extends InvSum's streamed record with an employee key written after the inherited fields.
 * loadFields reads in the same order: base fields first, then the employee read against the
 * Employee type.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Item sales per employee (sales person). InvSum's layout followed by the employee.
    /// </summary>
    public class EmployeeInvSales : InvSum
    {
        public new const int CLASSID = 5019;
        public string _Employee;
        public override Type BaseEntityType() { return typeof(EmployeeInvSales); }
        public override int ClassId() { return CLASSID; }

        public override void saveFields(CustomWriter w, int SaveVersion)
        {
            base.saveFields(w, SaveVersion);
            Streaming.writeString(_Employee, w);
        }

        public override void loadFields(CustomReader r, int SavedWithVersion)
        {
            base.loadFields(r, SavedWithVersion);
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
        }
    }
}
