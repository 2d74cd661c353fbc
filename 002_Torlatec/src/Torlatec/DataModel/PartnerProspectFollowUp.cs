/*
 * Records one follow-up on a prospect: creator, due and end dates, free text, probability, amount,
 * next action and user name. The link to the owning prospect is _PPRowId. SetMaster fills it from
 * the master's RowId, and MasterIsSet reports a master once that id is nonzero. saveFields and
 * loadFields stream a single version in the same fixed order, starting with the prospect id.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Master: <see cref="PartnerProspect"/>
    /// </summary>
    public class PartnerProspectFollowUp : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        const int CLASSID = 314;
        private int _CompanyId;

        /// <summary>
        /// It has no public setter; only SetMaster and loadFields change it.
        /// </summary>
        int _PPRowId;
        public int PPRowId{ get { return _PPRowId; } }

        protected internal int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        public int _Uid;
        public DateTime _Created;
        public DateTime _FollowUp;
        public DateTime _Ended;
        public DateTime _UpdatedAt;
        public FollowUpAction _Action;
        public byte _Probability;

        public string _UserName;
        public string _Text;
        public double _Amount;

        // Relation Master-detail rows

        /// <summary>
        /// Gets a bool indicating if the child's master pk is already set
        /// </summary>
        public bool MasterIsSet()
        {
            return _PPRowId != 0;
        }

        /// <summary>
        /// Defines the child's type of master.<para />
        /// </summary>
        /// <returns>Type represented by <see cref="PartnerProspect"/></returns>
        public Type GetMaster()
        {
            return typeof(PartnerProspect);
        }

        /// <summary>
        /// Sets values defining relation between child and master before insert or when iterating rows inside master.<para />
        /// </summary>
        /// <seealso cref="InsertDocuments.SetDefaultMasterRows"/>
        /// <param name="MasterEntity">The master entity.</param>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            var pp = MasterEntity as PartnerProspect;
            // A master of any other type leaves _PPRowId unchanged.
            if (pp != null)
                _PPRowId = pp.RowId;
        }

        public override bool Equals(object obj)
        {
            var ppfu = obj as PartnerProspectFollowUp;
            if (ppfu != null)
                if (ppfu._RowId != 0 || this._RowId != 0)
                    return (_RowId == ppfu._RowId);
            return this == ppfu;
        }

        public override int GetHashCode()
        {
            return _RowId;
        }

        public System.Type BaseEntityType() { return typeof(PartnerProspectFollowUp); }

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
            // The prospect id is written ahead of the follow-up's own row id, and loadFields reads
            // them in the same order.
            StreamingManager.writeNum(_PPRowId, w);
            StreamingManager.writeNum(_RowId, w);
            StreamingManager.writeNum(_Uid, w);
            StreamingManager.writeSmallDateTime(_Created, w);
            StreamingManager.writeSmallDateTime(_FollowUp, w);
            Streaming.writeSmallDate(_Ended, w);
            Streaming.writeString(_Text, w);
            StreamingManager.writeSmallDateTime(_UpdatedAt, w);

            w.writeByte(_Probability);
            Streaming.writeMoney(_Amount, w);
            // _Action is streamed as a single byte, so its values must fit in 0 to 255.
            w.writeByte((byte)_Action);
            Streaming.writeString(_UserName, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The company id comes from the reader, not from the stream.
            _CompanyId = r.CompanyId;

            _PPRowId = (int)r.readNum();
            _RowId = (int)r.readNum();
            _Uid = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            _FollowUp = Streaming.readSmallDateTimeNull(r);
            _Ended = Streaming.readSmallDateNull(r);
            _Text = r.readString(1000);
            _UpdatedAt = Streaming.readSmallDateTimeNull(r);
            _Probability = r.readByte();
            _Amount = Streaming.readMoneyNull(r);
            _Action = (FollowUpAction)r.readByte();

            // A non-null name in the stream replaces _UserName. A null name clears it only when
            // _Uid is 0; otherwise the name already on the instance stays.
            var newuser = r.readString();
            if (newuser != null)
                _UserName = newuser;
            else if (_Uid == 0)
                _UserName = null;
        }

        /// <summary>
        /// Assignments are ignored once the id is nonzero.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
