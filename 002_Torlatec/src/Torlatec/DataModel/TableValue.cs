/*
 * Holds one property's per-table default value and five flags, with the flags packed into a single
 * byte. SetMaster derives the table id from the master's class id, swapping in a user-field or
 * table-data id for the user table types. TableId and Property then identify the record for
 * equality and hashing. saveFields and loadFields stream the id, property, value and flag byte in
 * one version-1 layout.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Per-table settings of one property: a default value and the flags Mandatory, Hide,
    /// ShowInDropdown, BlockedOnEdit and RemoveCheckmarkInHeader. TableId and Property form the
    /// key; TableId is the table's ClassId (for user tables the user-field table id), as in
    /// TableProperty.
    /// </summary>
    public class TableValue : TorlatecChildEntity
    {
        public const int CLASSID = 5016;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public int _TableId;
        public int TableId { get { return _TableId; } set { _TableId = value; } }
        public string _Property;
        public string _Value;
        /// <summary>
        /// Bit 1 is Mandatory, 2 Hide, 4 ShowInDropdown, 8 BlockedOnEdit and 16
        /// RemoveCheckmarkInHeader. Bits 32 to 128 have no property here, but they survive a load
        /// and save because the whole byte is streamed.
        /// </summary>
        byte _Flags;

        /// <summary>
        /// Each setter clears its bit and then ORs it back in: with _Flags 5 (Mandatory and
        /// ShowInDropdown), setting _Mandatory to false gives 4.
        /// </summary>
        public bool _Mandatory { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _Hide { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _ShowInDropdown { get { return (_Flags & 4) != 0; } set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _BlockedOnEdit { get { return (_Flags & 8) != 0; } set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); } }
        public bool _RemoveCheckmarkInHeader { get { return (_Flags & 16) != 0; } set { _Flags = (byte)((_Flags & ~16) | (value ? 16 : 0)); } }

        /// <summary>
        /// A value counts as attached once its table id is nonzero, which SetMaster sets.
        /// </summary>
        public bool MasterIsSet() { return _TableId != 0; }
        public Type GetMaster() { return typeof(TableData); }
        /// <summary>
        /// Takes the table id from the master the same way TableProperty does.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            // The master's ClassId is the default table id. For the three user-table types below
            // it is replaced, and only when the master casts to the matching class.
            _TableId = MasterEntity.ClassId();
            if (_TableId == TableData.CLASS_ID)
            {
                var td = MasterEntity as TableData;
                if (td != null)
                    _TableId = td.UserFieldTableId();
            }
            else if (_TableId == TableTrans.CLASS_ID)
            {
                var td = MasterEntity as TableTrans;
                if (td != null)
                    _TableId = td.UserFieldTableId();
            }
            else if (_TableId == TableHeader.CLASS_ID)
            {
                var td = MasterEntity as TableHeader;
                if (td != null)
                    _TableId = td.ClassIdForTableData();
            }
        }
        public Type BaseEntityType() { return typeof(TableValue); }

        public override bool Equals(object obj)
        {
            var v = obj as TableValue;
            // Only the argument's table id is checked. When it is nonzero, records match on table
            // id and property; otherwise they match only by reference.
            if (v != null && v._TableId != 0)
                return _TableId == v._TableId && _Property == v._Property;
            return (object)this == v;
        }
        /// <summary>
        /// Records that are equal share table id and property, so they get the same hash.
        /// </summary>
        public override int GetHashCode() { return _TableId * Torlatec.Common.Utility.Util.GetHashCode(_Property); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // loadFields reads the id, property, value and flag byte in exactly this order.
            w.writeNum(_TableId);
            Streaming.writeString(_Property, w);
            Streaming.writeString(_Value, w);
            w.writeByte(_Flags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _TableId = (int)r.readNum();
            // Property and value are each read with a limit of 50 characters.
            _Property = Streaming.readString(r, 50);
            _Value = Streaming.readString(r, 50);
            // The flag byte is read whole, so every bit property reflects the stored value at
            // once.
            _Flags = r.readByte();
        }
    }
}
