/*
 * Represents a unit group record and converts between fixed units. The record streams its row
 * number, key and name, and packs two flag sets into one byte. loadFields reads these back in the
 * same order. For the strings, it hands readString the company's cached copy of the same row when
 * one exists. ConvertStaticUnits is static and needs no instance: it maps a from/to unit pair to a
 * multiplication factor, or to 0 when the pair is not listed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torlatec.Common;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    /// <summary>
    /// Implements IdKeyName over private storage: RowId, KeyStr and KeyName read and write _RowNo,
    /// _UnitGroup and _Name.
    /// </summary>
    public class InvUnitGroup : TorlatecBaseEntity, IdKeyName
    {
        /// <summary>
        /// Bit 0 backs HasNotes and bit 1 backs HasDocs; saveFields stores these two bits in the
        /// top of the shared flag byte.
        /// </summary>
        byte AttachmentFlags;
        /// <summary>
        /// Set by loadFields from the reader, or through CompanyId, whose setter accepts a value
        /// only while this is 0.
        /// </summary>
        int _CompanyId;
        /// <summary>
        /// The setter narrows to short, so only values from -32768 to 32767 survive; 40000, for
        /// example, wraps to -25536.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        public string KeyStr { get { return _UnitGroup; } set { _UnitGroup = value; } }
        public string KeyName { get { return _Name; } }
        /// <summary>
        /// Returns the name of the property whose value KeyStr exposes.
        /// </summary>
        public string PropertyOfKeyStr { get { return "UnitGroup"; } }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Clears bit 0, then ORs in the new value and leaves bit 1 untouched; flags 0x02 set to
        /// true become 0x03.
        /// </summary>
        public bool HasNotes { get { return ((AttachmentFlags & 0x01) != 0); } set { AttachmentFlags = (byte)(AttachmentFlags & ~0x01 | (value ? 0x01 : 0x00)); } }
        public bool HasDocs { get { return ((AttachmentFlags & 0x02) != 0); } set { AttachmentFlags = (byte)(AttachmentFlags & ~0x02 | (value ? 0x02 : 0x00)); } }
        public object? Attachment { get; set; }
        public System.Type BaseEntityType() { return typeof(InvUnitGroup); }

        short _RowNo;
        public string? _UnitGroup;
        public string? _Name;
        byte _Flags;
        /// <summary>
        /// Bit 0 of _Flags; _Blocked uses bit 1. Only the low six bits of _Flags survive a save and
        /// load, because the top two carry AttachmentFlags.
        /// </summary>
        public bool _Default { get { return ((_Flags & 0x01) != 0); } set { _Flags = (byte)(_Flags & ~0x01 | (value ? 0x01 : 0x00)); } }
        public bool _Blocked { get { return ((_Flags & 0x02) != 0); } set { _Flags = (byte)(_Flags & ~0x02 | (value ? 0x02 : 0x00)); } }

        /// <summary>
        /// Saved rows compare by row number. When both row numbers are 0, the objects are equal
        /// only if they are the same instance. An argument that is not an InvUnitGroup makes oTyped
        /// null, so the result is false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oTyped = obj as InvUnitGroup;
            if (oTyped != null && ((oTyped._RowNo != 0) | (_RowNo != 0)))
                return (_RowNo == oTyped._RowNo);
            return object.ReferenceEquals(this, oTyped);
        }

        /// <summary>
        /// Agrees with Equals: equal row numbers give equal hashes, and every record with row
        /// number 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowNo;
        }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 226; }

        /// <summary>
        /// The field order here must match loadFields: row id, key, name, then one flag byte.
        /// Example: _Flags 0x02 with AttachmentFlags 0x03 writes 0x02 | 0xC0 = 0xC2.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_UnitGroup, w);
            Streaming.writeString(_Name, w);
            w.writeByte((byte)(_Flags | (AttachmentFlags << 6)));
        }
        public void loadFields(CustomReader r, int SavedWithVersion) {
            // Only format 1 is read; any other saved version goes to VersionException.Exit.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The company must be known before the cache lookup below, which is keyed by company,
            // type and row number.
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The row number is read first so this lookup can use it. When no cached record exists
            // for the row, this instance's own current strings are passed to readString instead.
            var saved = (InvUnitGroup)Company.GetRecordFromCache(_CompanyId, typeof(InvUnitGroup), (int)_RowNo) ?? this;
            _UnitGroup = Streaming.readString(r, saved._UnitGroup, 10);
            _Name = Streaming.readString(r, saved._Name, 40);
            // Splits the packed byte: 0xC2 gives _Flags 0x02 (Blocked) and AttachmentFlags 0x03
            // (notes and docs).
            var _b = r.readByte();
            _Flags = (byte)(_b & 0x3F);
            AttachmentFlags = (byte)(_b >> 6);
        }

        /// <summary>
        /// Write-once: after a nonzero company is stored, the setter ignores every value.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        /// <summary>
        /// Casts both enum values to byte and defers to the byte overload.
        /// </summary>
        public static double ConvertStaticUnits(ItemUnit FromUnit, ItemUnit ToUnit) { return ConvertStaticUnits((byte)FromUnit, (byte)ToUnit); }
        /// <summary>
        /// Returns the factor that turns a quantity in FromUnit into ToUnit; Meter to cm gives 100,
        /// so 2.5 m is 250 cm. Only the listed pairs have factors. A reverse pair such as cm to
        /// Meter, or FromUnit equal to ToUnit, falls through to 0.
        /// </summary>
        public static double ConvertStaticUnits(byte FromUnit, byte ToUnit)
        {
            switch (FromUnit)
            {
                // Length
                case (byte)ItemUnit.Mega: // Mega
                    if (ToUnit == (byte)ItemUnit.km)
                        return 1000;
                    if (ToUnit == (byte)ItemUnit.Hecto)
                        return 10000;
                    if (ToUnit == (byte)ItemUnit.Deca)
                        return 100000;
                    break;
                case (byte)ItemUnit.km:
                    if (ToUnit == (byte)ItemUnit.Hecto)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.Deca)
                        return 100;
                    break;
                case (byte)ItemUnit.Hecto: // Hektometer
                    if (ToUnit == (byte)ItemUnit.Deca)
                        return 10;
                    break;

                case (byte)ItemUnit.Meter: // Metre
                    if (ToUnit == (byte)ItemUnit.Deci)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.cm)
                        return 100;
                    if (ToUnit == (byte)ItemUnit.mm)
                        return 1000;
                    if (ToUnit == (byte)ItemUnit.Micro)
                        return 1000000;
                    if (ToUnit == (byte)ItemUnit.Nano)
                        return 1000000000;
                    break;

                case (byte)ItemUnit.cm:// Centimeters
                    if (ToUnit == (byte)ItemUnit.mm)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.Micro)
                        return 10000;
                    if (ToUnit == (byte)ItemUnit.Nano)
                        return 10000000;
                    break;

                case (byte)ItemUnit.mm: // Millimeters
                    if (ToUnit == (byte)ItemUnit.Micro)
                        return 1000;
                    if (ToUnit == (byte)ItemUnit.Nano)
                        return 1000000;
                    break;

                case (byte)ItemUnit.Micro:
                    if (ToUnit == (byte)ItemUnit.Nano)
                        return 1000;
                    break;

                case (byte)ItemUnit.Deci: // Decimeter
                    if (ToUnit == (byte)ItemUnit.cm)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.mm)
                        return 100;
                    break;

                // Volume
                case (byte)ItemUnit.Hectolitre:
                    if (ToUnit == (byte)ItemUnit.Litre)
                        return 100;
                    break;
                case (byte)ItemUnit.Litre:
                    if (ToUnit == (byte)ItemUnit.Deciliter)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.Centiliter)
                        return 100;
                    if (ToUnit == (byte)ItemUnit.Milliliter)
                        return 1000;
                    break;
                case (byte)ItemUnit.Deciliter:
                    if (ToUnit == (byte)ItemUnit.Centiliter)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.Milliliter)
                        return 100;
                    break;
                case (byte)ItemUnit.Centiliter:
                    if (ToUnit == (byte)ItemUnit.Milliliter)
                        return 10;
                    break;

                // Square Length
                case (byte)ItemUnit.m2:
                    if (ToUnit == (byte)ItemUnit.cm2)
                        return 10000;
                    if (ToUnit == (byte)ItemUnit.mm2)
                        return 1000000;
                    break;
                case (byte)ItemUnit.cm2:
                    if (ToUnit == (byte)ItemUnit.mm2)
                        return 100;
                    break;

                // Cubic Length

                case (byte)ItemUnit.m3:
                    if (ToUnit == (byte)ItemUnit.cm3)
                        return 1000000;
                    if (ToUnit == (byte)ItemUnit.mm3)
                        return 1000000000;
                    break;

                case (byte)ItemUnit.cm3:
                    if (ToUnit == (byte)ItemUnit.mm3)
                        return 1000;
                    break;

                // Mass
                case (byte)ItemUnit.Kg:
                    if (ToUnit == (byte)ItemUnit.Gram)
                        return 1000;
                    if (ToUnit == (byte)ItemUnit.Milligram)
                        return 1000000;
                    break;

                case (byte)ItemUnit.Gram:
                    if (ToUnit == (byte)ItemUnit.Milligram)
                        return 1000;
                    break;

                // Count
                case (byte)ItemUnit.Pcs1000:
                    if (ToUnit == (byte)ItemUnit.Pcs100)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.Pcs10)
                        return 100;
                    if (ToUnit == (byte)ItemUnit.Pcs)
                        return 1000;
                    break;
                case (byte)ItemUnit.Pcs100:
                    if (ToUnit == (byte)ItemUnit.Pcs10)
                        return 10;
                    if (ToUnit == (byte)ItemUnit.Pcs)
                        return 100;
                    break;
                case (byte)ItemUnit.Pcs10:
                    if (ToUnit == (byte)ItemUnit.Pcs)
                        return 10;
                    break;
                // Dozen converts only to single pieces, at 12 each.
                case (byte)ItemUnit.Dozen:
                    if (ToUnit == (byte)ItemUnit.Pcs)
                        return 12;
                    break;

                // Time
                case (byte)ItemUnit.Years:
                    if (ToUnit == (byte)ItemUnit.Days)
                        return 365;
                    break;
                case (byte)ItemUnit.Weeks:
                    if (ToUnit == (byte)ItemUnit.Days)
                        return 7;
                    break;
                case (byte)ItemUnit.Days:
                    if (ToUnit == (byte)ItemUnit.Hours)
                        return 24;
                    if (ToUnit == (byte)ItemUnit.Minutes)
                        return 1440;
                    // 1440 minutes times 60 gives 86400 seconds per day.
                    if (ToUnit == (byte)ItemUnit.Seconds)
                        return 1440 * 60;
                    break;
                case (byte)ItemUnit.Hours:
                    if (ToUnit == (byte)ItemUnit.Minutes)
                        return 60;
                    // 60 * 60 gives 3600 seconds per hour.
                    if (ToUnit == (byte)ItemUnit.Seconds)
                        return 60 * 60;
                    break;

                case (byte)ItemUnit.Minutes:
                    if (ToUnit == (byte)ItemUnit.Seconds)
                        return 60;
                    break;
                // Energy pair: 1 Kwh gives 1000 Wh.
                case (byte)ItemUnit.Kwh:
                    if (ToUnit == (byte)ItemUnit.Wh)
                        return 1000;
                    break;
            }
            // Any pair not matched above, including unknown unit codes, returns 0 rather than
            // throwing.
            return 0;
        }
    }
}
