using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Ageing of one debtor's or creditor's open amount: not yet due, and overdue in four
    /// intervals. __DCType (1 debtor, 2 creditor) comes from the subclass and also picks the
    /// ClassId and table type.
    /// </summary>
    public class DCAgeTotal : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5030;

        internal int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string _Account;
        public double _NotDue;
        public double _Due1, _Due2, _Due3, _Due4;

        public virtual byte __DCType() { return 0; }

        /// <summary>
        /// Same answer as the subclasses' own BaseEntityType, so calls through the interface give
        /// the subclass's table.
        /// </summary>
        public Type BaseEntityType()
        {
            switch (__DCType())
            {
                case 1: return typeof(DebtorAgeTotal);
                case 2: return typeof(CreditorAgeTotal);
            }
            return typeof(DCAgeTotal);
        }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID + __DCType(); }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Account, w);
            Streaming.writeMoney(_NotDue, w);
            Streaming.writeMoney(_Due1, w);
            Streaming.writeMoney(_Due2, w);
            Streaming.writeMoney(_Due3, w);
            Streaming.writeMoney(_Due4, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Account = Streaming.ReadKeyStr(r, __DCType() == 2 ? typeof(Creditor) : typeof(Debtor));
            _NotDue = Streaming.readMoney(r);
            _Due1 = Streaming.readMoney(r);
            _Due2 = Streaming.readMoney(r);
            _Due3 = Streaming.readMoney(r);
            _Due4 = Streaming.readMoney(r);
        }
    }
}
