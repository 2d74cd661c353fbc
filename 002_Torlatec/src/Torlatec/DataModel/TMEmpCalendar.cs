/*
 * Defines a calendar record, keyed by a 16-bit row number and its _Calendar code, and its dated
 * line records holding hours and a description. TMEmpCalendar packs _Default and _Blocked into one
 * flags byte and fetches its TMEmpCalendarLineClient rows on demand. LoadLines shares one task
 * among callers while a query runs, caches the result, and completes at once when lines are
 * already held. TMEmpCalendarLine is bound to its master by the calendar code and identified by
 * that code plus its date. Each class writes its fields in saveFields, and loadFields reads them
 * back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using ZenmeTor.System;



namespace Torlatec.DataModel
{
    public class TMEmpCalendar : TorlatecBaseEntity, TorlatecStreamableEntity, IdKeyName, IdKey, IRowId
    {
        #region readonly variables
        private int _CompanyId;
        private short _RowNo; // used for KeyField
        public string _Calendar;
        public string _Name;
        private Byte _Flags;
        #endregion

        #region variables for sub-table members
        private IEnumerable<TMEmpCalendarLineClient> _CalendarLines;
        /// <summary>
        /// Set only while a query started by LoadLines is running; IsLoading tests it.
        /// </summary>
        TaskCompletionSource<IEnumerable<TMEmpCalendarLineClient>> tcs;
        #endregion

        #region Cached Properties

        /// <summary>
        /// Truncated to 16 bits, so 40000 would be stored as -25536.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }

        public string KeyStr { get { return _Calendar; } set { _Calendar = value; } }

        public string KeyName { get { return _Name; } }

        public string PropertyOfKeyStr { get { return "Calendar"; } }

        #endregion

        #region Methods overridden

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }

        public object Attachment { get; set; }

        /// <summary>
        /// Bit 0 of _Flags; setting it clears the bit and ORs in the new value, leaving bit 1
        /// alone. Example: _Flags at 2 with _Default set to true becomes 3.
        /// </summary>
        public bool _Default { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }

        /// <summary>
        /// Bit 1 of _Flags; starting from 1, setting _Blocked to true gives 3 and setting it to
        /// false gives 1 again.
        /// </summary>
        public bool _Blocked { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }

        public System.Type BaseEntityType() { return typeof(TMEmpCalendar); }

        public override bool Equals(object obj)
        {
            var other = obj as TMEmpCalendar;
            // Once either side has a row number, it decides equality; otherwise only the same
            // object is equal, in step with the row-number hash below.
            if (other != null && (_RowNo != 0 || other._RowNo != 0))
                return (_RowNo == other._RowNo);
            return object.ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return _RowNo; }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 224; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_Calendar);
            w.write(_Name);
            w.writeByte(_Flags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The cached record with the same row number, or this instance, supplies the default
            // value for each readString call.
            var defaultRec = (TMEmpCalendar)Company.GetRecordFromCache(_CompanyId, typeof(TMEmpCalendar), _RowNo) ?? this;
            _Calendar = Streaming.readString(r, defaultRec._Calendar, 10);
            _Name = Streaming.readString(r, defaultRec._Name, 40);
            _Flags = r.readByte();
        }

        #endregion

        #region Properties-methods

        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        /// <summary>
        /// Gets available calendarLines. 
        /// </summary>
        public IEnumerable<TMEmpCalendarLineClient> CalendarLines 
        { 
            get { return _CalendarLines; } 
            // Assigning null makes the next LoadLines call query again; a non-null list is
            // returned by that call without a query.
            set { _CalendarLines = value; }
        }

        public bool IsLoading()
        {
            return tcs != null;
        }

        /// <summary>
        /// Returns the running task if a query is in flight, or an already completed task if lines
        /// are held. Otherwise it starts a query and keeps its completion source in tcs until the
        /// query ends.
        /// </summary>
        public Task<IEnumerable<TMEmpCalendarLineClient>> LoadLines(QueryAPI qapi)
        {
            var t = tcs;
            if (t != null)
                return t.Task;

            t = new TaskCompletionSource<IEnumerable<TMEmpCalendarLineClient>>();

            if (_CalendarLines != null)
                t.TrySetResult(_CalendarLines);
            else
            {
                // Assigned before Query is called, so callers overlapping the query receive the
                // same task.
                this.tcs = t;
                var rq = qapi.Query<TMEmpCalendarLineClient>(this);
                // A faulted or cancelled query clears tcs and passes its outcome on to the task.
                rq.ContinueWith((result) => 
                {
                    if (result.IsFaulted || result.IsCanceled)
                    {
                        this.tcs = null;
                        if (result.IsFaulted)
                            t.TrySetException(result.Exception.InnerExceptions);
                        else
                            t.TrySetCanceled();
                        return;
                    }
                    var lines = result.Result;
                    // Cached so that later LoadLines calls complete immediately.
                    _CalendarLines = lines;
                    // Cleared before t completes, so continuations on the task already see
                    // IsLoading false.
                    this.tcs = null;
                    t.TrySetResult(lines);
                });
            }

            return t.Task;
        }
        #endregion
    }

    public class TMEmpCalendarLine : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region variables
        private int _CompanyId;
        public string _Calendar;
        public string _Description;
        public DateTime _Date;
        public double _Hours;
        #endregion

        #region Methods overridden

        public bool MasterIsSet() { return Streaming.HasValue(_Calendar); }
        public Type GetMaster() { return typeof(TMEmpCalendar); }

        /// <summary>
        /// Only a TMEmpCalendar master sets the calendar key; any master supplies the company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as TMEmpCalendar;
            if (master != null)
                _Calendar = master._Calendar;
        }

        public System.Type BaseEntityType() { return typeof(TMEmpCalendarLine); }

        public override bool Equals(object obj)
        {
            var other = obj as TMEmpCalendarLine;
            // This side's calendar code must have a value; then two lines with the same code and
            // date are equal, for example two entries for one calendar on the same day.
            if (other != null && Streaming.HasValue(_Calendar))
                return (_Calendar == other._Calendar) && (_Date == other._Date);
            return object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Multiplies the hashes of the code and the date, the same two fields Equals compares.
        /// </summary>
        public override int GetHashCode() { return Util.GetHashCode(_Calendar) * Util.GetHashCode(_Date); }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 225; }

        /// <summary>
        /// Written as calendar, hours, date, description; loadFields must read the same order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Calendar, w);
            Streaming.writeMoney(_Hours, w);
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeString(_Description, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Stream versions other than 1 throw.
            if (SavedWithVersion != 1) throw new VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Calendar = Streaming.ReadKeyStr(r, typeof(TMEmpCalendar));
            _Hours = Streaming.readMoney(r);
            _Date = Streaming.readSmallDate(r);
            _Description = Streaming.readStringClientOrg(r, _Description, 50);
        }
        #endregion

        #region Properties-methods

        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        #endregion
    }
}
