/*
 * Holds a named variant template (code, name, a flag byte, a variant count and up to five variant
 * names), streamed in one of three versions chosen from the client API version. Equality and
 * hashing use only the row id. Its combinations are fetched on demand through LoadCombinations,
 * which shares one pending task among callers while a query runs, sorts the result and caches it
 * in Combinations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class InvStandardVariant : TorlatecBaseEntity, IRowId, IdKeyName
    {
        int _RowId, _CompanyId;
        public string _Code, _Name;
        public byte _Flags;
        public byte _Nvariants;
        public string _Variant1Name, _Variant2Name, _Variant3Name, _Variant4Name, _Variant5Name;

        /// <summary>
        /// Cached combinations; null until loaded or assigned, and null again if the query returned
        /// null.
        /// </summary>
        IEnumerable<InvStandardVariantCombiClient> _Combinations;
        /// <summary>
        /// Pending load; non-null only while a query is running, which is what IsLoading reports.
        /// </summary>
        TaskCompletionSource<IEnumerable<InvStandardVariantCombiClient>> tcs;

        public string KeyStr { get { return _Code; } set { _Code = value; } }
        public string KeyName { get { return _Name; } }

        public string PropertyOfKeyStr { get { return "Code"; } }

        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Always false, and assignments are ignored; HasDocs below behaves the same way.
        /// </summary>
        public bool HasNotes
        {
            get { return false; }
            set { }
        }

        public bool HasDocs
        {
            get { return false; }
            set { }
        }

        public object Attachment { get; set; }

        /// <summary>
        /// Bit 0 of _Flags; the setter keeps the other bits, so with _Flags = 6 setting true gives
        /// 7, and clearing it on 7 gives 6.
        /// </summary>
        public bool _AllowAllCombinations
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }

        public Type BaseEntityType()
        {
            return typeof(InvStandardVariant);
        }

        public override bool Equals(object obj)
        {
            var other = obj as InvStandardVariant;
            // Once either side has a row id, equality is by row id alone; when both are 0, a
            // record equals only itself.
            if (other != null && (other._RowId != 0 || _RowId != 0))
                return _RowId == other._RowId;
            return (object)this == other;
        }

        public override int GetHashCode() { return _RowId; }

        /// <summary>
        /// Below 77 gives 1, 77 to 85 gives 2, and 86 and up gives 3; for example, 80 gives 2.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 86 ? (ClientAPIVersion < 77 ? 1 : 2) : 3;
        }

        public int ClassId()
        {
            return 138;
        }

        public void saveFields(Torlatec.Common.CustomWriter w, int SaveVersion)
        {
            // Version 3 writes the row id as a plain number; older versions write it cast to short
            // in the short-id form, which loadFields reads back with readShortId.
            if (SaveVersion >= 3)
                w.writeNum(_RowId);
            else
                StreamingManager.writeShortId((short)_RowId, w);
            Streaming.writeString(_Code, w);
            Streaming.writeString(_Name, w);
            Streaming.writeNum(_Flags, w);

            // The variant count and names exist only from version 2 on; loading a version 1 stream
            // leaves them as they were.
            if (SaveVersion >= 2)
            {
                Streaming.writeNum(_Nvariants, w);
                Streaming.writeString(_Variant1Name, w);
                Streaming.writeString(_Variant2Name, w);
                Streaming.writeString(_Variant3Name, w);
                Streaming.writeString(_Variant4Name, w);
                Streaming.writeString(_Variant5Name, w);
            }
        }

        public void loadFields(Torlatec.Common.CustomReader r, int SavedWithVersion)
        {
            // Accepts versions 1 to 3 and throws VersionException for any other.
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                throw new VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            if (SavedWithVersion >= 3)
                _RowId = (int)r.readNum();
            else
                _RowId = StreamingManager.readShortId(r);
            // The record cached for this company and row id, or this instance when none is cached,
            // supplies the current value passed to each readString call.
            var master = (InvStandardVariant)Company.GetRecordFromCache(_CompanyId, typeof(InvStandardVariant), _RowId) ?? this;
            _Code = Streaming.readString(r, master._Code, 20);
            _Name = Streaming.readString(r, master._Name, 40);
            _Flags = Streaming.readByteNull(r);

            if (SavedWithVersion >= 2)
            {
                _Nvariants = Streaming.readByteNull(r);
                _Variant1Name = Streaming.readString(r, master._Variant1Name, 20);
                _Variant2Name = Streaming.readString(r, master._Variant2Name, 20);
                _Variant3Name = Streaming.readString(r, master._Variant3Name, 20);
                _Variant4Name = Streaming.readString(r, master._Variant4Name, 20);
                _Variant5Name = Streaming.readString(r, master._Variant5Name, 20);
            }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }

        public IEnumerable<InvStandardVariantCombiClient> Combinations
        {
            get { return _Combinations; }
            set { _Combinations = value; }
        }

        public bool IsLoading() { return tcs != null; }

        /// <summary>
        /// Concurrent callers share the pending task. An already loaded list completes a fresh task
        /// at once without marking the record as loading.
        /// </summary>
        public Task<IEnumerable<InvStandardVariantCombiClient>> LoadCombinations(QueryAPI qapi)
        {
            // Reads the field into a local once; the continuation completes this captured local,
            // not whatever the field holds later.
            var tcs = this.tcs;
            if (tcs != null)
                return tcs.Task;
            tcs = new TaskCompletionSource<IEnumerable<InvStandardVariantCombiClient>>();
            if (_Combinations != null)
                tcs.TrySetResult(_Combinations);
            else
            {
                // Stored before the query starts, so calls made while it runs return the same
                // task.
                this.tcs = tcs;
                qapi.Query<InvStandardVariantCombiClient>(this).ContinueWith(
                    delegate (Task<InvStandardVariantCombiClient[]> OutstandingLoad)
                    {
                        // A failed or cancelled query clears the pending source and passes the
                        // outcome on to the pending task.
                        if (OutstandingLoad.IsFaulted || OutstandingLoad.IsCanceled)
                        {
                            this.tcs = null;
                            if (OutstandingLoad.IsFaulted)
                                tcs.TrySetException(OutstandingLoad.Exception.InnerExceptions);
                            else
                                tcs.TrySetCanceled();
                            return;
                        }
                        // Stores the result before sorting; because the cache holds the same
                        // array, the in-place sort also orders the cached list.
                        var orders = OutstandingLoad.Result;
                        _Combinations = orders;
                        if (orders != null)
                            Array.Sort<InvStandardVariantCombi>(orders, (IComparer<InvStandardVariantCombi>)new InvStandardVariantCombiSort());
                        // Cleared before the task completes, so code resuming on the result sees
                        // IsLoading false and, if the result was null, can start a new query.
                        this.tcs = null;
                        tcs.TrySetResult(orders);
                    });
            }
            return tcs.Task;
        }
    }
}
