/*
 * Holds one line of an on-account invoice for a project: an amount, old and new completion
 * percentages, and keys to the project, item, employee and account. It attaches to a Project
 * master, writes its fields in a fixed order that loadFields reads back in the same order, and
 * derives the invoiced line amounts from the amount and a completion percentage.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.User;

namespace Torlatec.DataModel
{
    public class ProjectOnAccountInvoiceLine : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        int _CompanyId, _RowId;
        public string _Project, _Item, _Employee, _Account;
        public double _Amount, _Completed, _CompletedNew;
        public string _Text, _Note;
        public float _LineNumber;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Project);
        }
        public Type GetMaster()
        {
            return typeof(Project);
        }

        /// <summary>
        /// The company is taken from any master, but the project key only when the master is a
        /// Project.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var obj = MasterEntity as Project;
            if (obj != null)
            {
                _Project = obj._Number;
            }
        }

        public Type BaseEntityType()
        {
            return typeof(ProjectOnAccountInvoiceLine);
        }

        /// <summary>
        /// Lines where either carries a row id compare by that id alone. Otherwise they compare by line
        /// number, amount, project, item, employee and text.
        /// </summary>
        public override bool Equals(object obj)
        {
            var inv = obj as ProjectOnAccountInvoiceLine;
            if (inv != null)
            {
                if (inv._RowId != 0 || _RowId != 0)
                    return _RowId == inv._RowId;
                return ((_LineNumber == inv._LineNumber) && (_Amount == inv._Amount) && (_Project == inv._Project) && (_Item == inv._Item) && (_Employee == inv._Employee) && (_Text == inv._Text));
            }
            return false;
        }

        /// <summary>
        /// Lines that are equal by their fields both have row id 0, so they share hash 0 and stay
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode() { return _RowId; }

        /// <summary>
        /// Clients below API 52 get layout 1 and all others get layout 2; saveFields writes the
        /// same fields for both.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 52)
                return 1;
            return 2;
        }

        public int ClassId()
        {
            return 119;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The field order here must match loadFields exactly, since nothing in the stream
            // names the fields.
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_Project, w);
            Streaming.writeString(_Item, w);
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Note, w);
            Streaming.writeMoney(_Completed, w);
            Streaming.writeMoney(_CompletedNew, w);
            w.write(_LineNumber);
            Streaming.writeString(_Text, w);
            Streaming.writeMoney(_Amount, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only layouts 1 and 2 are accepted, and both are read with the same field order.
            if (SavedWithVersion < 1 || SavedWithVersion > 2) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
          _RowId = (int)r.readNum();
          _Project = Streaming.ReadKeyStr(r, typeof(Project));
          _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
          _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
          _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
          _Note = r.readString(1000);
          _Completed = Streaming.readMoney(r);
          _CompletedNew = Streaming.readMoney(r);
          _LineNumber = r.readSingle();
          _Text = r.readString(1000);
          _Amount = Streaming.readMoney(r);
        }

        /// <summary>
        /// The completion is a percentage of the amount: an amount of 2000 with 25 completed gives
        /// 2000 * 25 / 100 = 500, which is then rounded by GLVat.Round.
        /// </summary>
        public double _LineAmount { get => GLVat.Round(_Amount * _Completed / 100); }
        public double _LineAmountNew { get => GLVat.Round(_Amount * _CompletedNew / 100); }

        /// <summary>
        /// The company can be set only once; after it is non-zero, further assignments are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
