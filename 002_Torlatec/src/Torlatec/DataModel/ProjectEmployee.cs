/*
 * Joins one employee to one project and streams the pair with its row id. SetMaster fills the
 * project key when given a Project and the employee key when given an Employee, so the link can be
 * attached from either side, even though GetMaster names only Project. Equality and hashing go by
 * the row id.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Links an employee to a project. The master may be either the project or the employee; the
    /// other key is set by the caller.
    /// </summary>
    public class ProjectEmployee : TorlatecChildEntity, IRowId
    {
        public const int CLASSID = 5102;

        int _CompanyId;
        protected internal int _RowId;
        public string _Project;
        public string _Employee;

        public bool MasterIsSet()
        {
            // Only null counts as unset: an empty project string still counts as attached, unlike
            // a check through Streaming.HasValue.
            return _Project != null;
        }

        public Type GetMaster() { return typeof(Project); }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // The company is taken from any master. A master that is neither a Project nor an
            // Employee sets no key.
            _CompanyId = MasterEntity.CompanyId;
            var proj = MasterEntity as Project;
            if (proj != null)
                _Project = proj._Number;
            else
            {
                var emp = MasterEntity as Employee;
                if (emp != null)
                    _Employee = emp._Number;
            }
        }

        public virtual Type BaseEntityType()
        {
            return typeof(ProjectEmployee);
        }

        public override bool Equals(object obj)
        {
            var o = obj as ProjectEmployee;
            // Two links with row id 0 are equal only when they are the same instance; otherwise
            // the row ids decide.
            if (o != null && (o._RowId != 0 || _RowId != 0))
                return _RowId == o._RowId;
            return this == o;
        }

        public override int GetHashCode()
        {
            // Unsaved links all hash to 0, and Equals still tells them apart by reference.
            return _RowId;
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // loadFields reads the row id, project and employee in this same order.
            w.writeNum(_RowId);
            Streaming.writeString(_Project, w);
            Streaming.writeString(_Employee, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is accepted; any other version goes to VersionException.Exit before
            // reading.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
