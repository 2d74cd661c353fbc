/*
 * Records one combination of an item with up to five variant keys, each with its line number, plus
 * a quantity and flags. SetMaster fills either the item or one variant slot from the master
 * entity. Streaming is delta-encoded across consecutive records. saveFields writes only keys that
 * differ from the previous combination written, held in the writer's clientParm. loadFields fills
 * the skipped fields from the previously read record, so records must be read in the order they
 * were written.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariantCombi : TorlatecChildEntity
    {
        int _RowId;
        int _CompanyId;

        public byte _Flags;
        public string? _Item;
        public string? _Variant1;
        public string? _Variant2;
        public string? _Variant3;
        public string? _Variant4;
        public string? _Variant5;
        public float _LineNumber1;
        public float _LineNumber2;
        public float _LineNumber3;
        public float _LineNumber4;
        public float _LineNumber5;
        public double _Qty;

        public bool MasterIsSet() { return Streaming.HasValue(_Item); }
        public Type GetMaster() { return typeof(InvItem); }
        /// <summary>
        /// The company always comes from the master. An item sets _Item and a variant fills the
        /// slot of its dimension; either one resets _RowId to 0. A base InvVariant of type 0 only
        /// resets the id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvItem item)
            {
                _Item = item._Item;
                _RowId = 0;
            }
            else if (MasterEntity is InvVariant v)
            {
                switch (v.__VariantType)
                {
                    case 1: _Variant1 = v._Variant; break;
                    case 2: _Variant2 = v._Variant; break;
                    case 3: _Variant3 = v._Variant; break;
                    case 4: _Variant4 = v._Variant; break;
                    case 5: _Variant5 = v._Variant; break;
                }
                _RowId = 0;
            }
        }

        public System.Type BaseEntityType() { return typeof(InvVariantCombi); }
        /// <summary>
        /// Rows compare by id once either side has one; two rows with id 0 equal only themselves.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oTyped = obj as InvVariantCombi;
            if (oTyped != null && ((oTyped._RowId != 0) | (_RowId != 0)))
                return (_RowId == oTyped._RowId);
            return object.ReferenceEquals(this, oTyped);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Clients below API 77 get format 2, which streams only the item and the first two
        /// variants.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion < 77) ? 2 : 3; }
        public int ClassId() { return 137; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The previous record written to this writer, or null for the first one.
            var baseval = w.clientParm as InvVariantCombi;
            // Bit mask of fields to write: 0x01 is the item, 0x02 to 0x20 are variants 1 to 5.
            // Without a previous record, format 2 writes 0x07 and format 3 writes 0x3F.
            int m = 7;
            if (baseval != null) {
                m = 0;
                // Only key strings are compared. A line number changed without its key is not
                // written, and the reader takes the previous record's value. Example: in format 3,
                // with the same item and Variant1 but a new Variant2, m is 0x04.
                if (_Item != baseval._Item)     m |= 0x01;
                if (_Variant1 != baseval._Variant1) m |= 0x02;
                if (_Variant2 != baseval._Variant2) m |= 0x04;
                if (SaveVersion >= 3) {
                    if (_Variant3 != baseval._Variant3) m |= 0x08;
                    if (_Variant4 != baseval._Variant4) m |= 0x10;
                    if (_Variant5 != baseval._Variant5) m |= 0x20;
                }
            }
            else if (SaveVersion >= 3)
                m |= 0x38;

            w.write((byte)m);
            w.writeNum(_RowId);

            if ((m & 0x01) != 0)
                Streaming.writeString(_Item, w);
            if ((m & 0x02) != 0) {
                Streaming.writeString(_Variant1, w);
                w.write(_LineNumber1);
            }
            if ((m & 0x04) != 0) {
                Streaming.writeString(_Variant2, w);
                w.write(_LineNumber2);
            }
            if ((m & 0x08) != 0) {
                Streaming.writeString(_Variant3, w);
                w.write(_LineNumber3);
            }
            if ((m & 0x10) != 0) {
                Streaming.writeString(_Variant4, w);
                w.write(_LineNumber4);
            }
            if ((m & 0x20) != 0) {
                Streaming.writeString(_Variant5, w);
                w.write(_LineNumber5);
            }

            // The quantity is scaled by 100 before writeMoney; loadFields divides the number it
            // reads by 10000.
            Streaming.writeMoney(_Qty*100, w);
            w.write(_Flags);

            // Makes this record the base for the next record's mask; loadFields sets r.clientParm
            // the same way.
            w.clientParm = this;
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            // The first record has no previous one, so its skipped fields keep this instance's own
            // values.
            var baseval = r.clientParm as InvVariantCombi ?? this;

            // The mask is read before the row id, mirroring the write order.
            int fields = r.readByte();
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();

            if ((fields & 0x01) != 0)
                _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            else
                _Item = baseval._Item;

            if ((fields & 0x02) != 0) {
                _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                _LineNumber1 = r.readSingle();
            }
            else {
                _Variant1 = baseval._Variant1;
                _LineNumber1 = baseval._LineNumber1;
            }
            if ((fields & 0x04) != 0) {
                _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                _LineNumber2 = r.readSingle();
            }
            else {
                _Variant2 = baseval._Variant2;
                _LineNumber2= baseval._LineNumber2;
            }
            // saveFields never sets bits 0x08 to 0x20 in format 2, so in such a stream variants 3
            // to 5 come from the base record.
            if ((fields & 0x08) != 0) {
                _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                _LineNumber3 = r.readSingle();
            }
            else {
                _Variant3 = baseval._Variant3;
                _LineNumber3= baseval._LineNumber3;
            }
            if ((fields & 0x10) != 0) {
                _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                _LineNumber4 = r.readSingle();
            }
            else {
                _Variant4 = baseval._Variant4;
                _LineNumber4= baseval._LineNumber4;
            }
            if ((fields & 0x20) != 0) {
                _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                _LineNumber5 = r.readSingle();
            }
            else {
                _Variant5 = baseval._Variant5;
                _LineNumber5 = baseval._LineNumber5;
            }

            _Qty = r.readNum() / 10000d;
            _Flags = r.readByte();

            r.clientParm = this;
        }

        public int RowId { get { return _RowId; } set { _RowId = value; } }
        /// <summary>
        /// Write-once: after a nonzero company is set, the setter ignores every value.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
