/*
 * Holds a set of per-company counters for one date, such as journal, ledger, invoice, inventory
 * and storage counts, and streams them under a single version 2. Identity rests on company and
 * date: Equals compares those two when the other object carries a date, and GetHashCode multiplies
 * the company id by the date hash. saveFields and loadFields must keep the same field order, which
 * puts _Invoices last even though it is declared earlier.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public abstract class CompanyDataCount : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public int _CompanyId;
        public DateTime _Date;
        public DateTime _LastPosting;
        public int _MaxJournal;
        public int _GLTrans;
        public int _DCAccount;
        public int _DCTrans;
        public int _Invoices;
        public int _Inventory;
        public int _InvTrans;
        public int _Storage;

        public override bool Equals(object obj)
        {
            CompanyDataCount counter = obj as CompanyDataCount;
            // An argument whose _Date is DateTime.MinValue has no date yet, so company-and-date
            // identity does not apply and only the same instance counts as equal.
            if (counter != null && counter._Date != DateTime.MinValue)
                return (_Date == counter._Date && _CompanyId == counter._CompanyId);
            return this == counter;
        }

        public override int GetHashCode()
        {
            return (_CompanyId * _Date.GetHashCode());
        }

        public System.Type BaseEntityType() { return typeof(CompanyDataCount); }

        public int Version(int ClientAPIVersion)
        {
            return 2;
        }

        public int ClassId()
        {
            return 312;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_CompanyId, w);
            StreamingManager.writeSmallDateTime(_Date, w);
            StreamingManager.writeSmallDateNull(_LastPosting, w);
            Streaming.writeNum(_MaxJournal, w);
            Streaming.writeNum(_GLTrans, w);
            Streaming.writeNum(_DCAccount, w);
            Streaming.writeNum(_DCTrans, w);
            Streaming.writeNum(_Inventory, w);
            Streaming.writeNum(_InvTrans, w);
            Streaming.writeNum(_Storage, w);
            Streaming.writeNum(_Invoices, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version-2 streams are accepted; any other version goes to VersionException.Exit
            // before any field is read.
            if (SavedWithVersion != 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = (int)r.readNum();
            _Date = StreamingManager.readSmallDateTime(r);
            _LastPosting = StreamingManager.readSmallDate(r);
            _MaxJournal = Streaming.readNum32Null(r);
            _GLTrans = Streaming.readNum32Null(r);
            _DCAccount = Streaming.readNum32Null(r);
            _DCTrans = Streaming.readNum32Null(r);
            _Inventory = Streaming.readNum32Null(r);
            _InvTrans = Streaming.readNum32Null(r);
            _Storage = Streaming.readNum32Null(r);
            _Invoices = Streaming.readNum32Null(r);
        }

        /// <summary>
        /// The setter writes only while the id is still 0. Once it is nonzero, later assignments
        /// through this property are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
