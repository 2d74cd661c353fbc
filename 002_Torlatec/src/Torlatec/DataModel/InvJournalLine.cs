/*
 * Defines two journal records that serialize themselves to a compact versioned binary stream: an
 * inventory journal line and a posted-journal header. For a line, Version maps a client API level
 * to a save version, saveFields packs a 31-bit presence mask into one int, and loadFields reads
 * that mask back to decide which optional fields follow. Save and load must walk the fields in
 * exactly the same order, because a field whose bit is clear takes no bytes at all. Both classes
 * compare by RowId once either side has one, and both accept a CompanyId only once.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A child row of an InvJournal: SetMaster links it to its journal, and its fields are streamed
    /// by saveFields and loadFields.
    /// </summary>
    public class InvJournalLine : TorlatecChildEntity
    {
        /// <summary>
        /// Class id returned by ClassId for this line type.
        /// </summary>
        public const int CLASS_ID = 25;
        internal int _CompanyId, _JournalId;
        protected internal int _RowId;
        public InvMovementType _MovementType;
        /// <summary>
        /// Free-form bit byte, streamed only when non-zero; bit 0x01 and bit 0x02 back the two
        /// report flags below.
        /// </summary>
        public byte _Flags;
        public DateTime _Date;
        public System.DateTime _Expire;
        public string _Item;
        public double _LineNumber, _Qty, _Price;
        public double? _CostPrice, _CostValue;
        public string _Dim1, _Dim2, _Dim3, _Dim4, _Dim5, _Dim1To, _Dim2To, _Dim3To, _Dim4To, _Dim5To;
        public string _EAN, _SerieBatch, _Text, _ReferenceNumber;
        public string _Variant1, _Variant2, _Variant3, _Variant4, _Variant5;
        public string _Warehouse, _Location, _OffsetAccount, _Account, _DCAccount, _Employee, _WarehouseTo, _LocationTo;

        /// <summary>
        /// Presence bits for the mask built by saveFields; each constant is a distinct power of
        /// two, from 1 up to 1 &lt;&lt; 30, so all of them fit in a non-negative int.
        /// </summary>
        const int priceExist = 1, costPrice = 2, costValue = 4, offsetAccount = 8, account = 16, warehouse = 32, location = 64, variant = 128;
        const int ean = 256, serieBatch = 512, dim1 = 1024, dim2 = 2048, dim3 = 4096, dim4 = 8192, dim5 = 16384, dcAccount = 32768;
        /// <summary>
        /// HaveNoLineNumberDecimals and qtyHaveNoDecimals mean "stored as an integer", while
        /// priceHaveDecimals and costPriceHaveDecimals mean "stored scaled by 1000".
        /// </summary>
        const int employee = 65536, text = 131072, warehouseTo = 262144, locationTo = 524288, HaveNoLineNumberDecimals = 1048576;
        const int qtyHaveNoDecimals = 2097152, priceHaveDecimals = 4194304, costPriceHaveDecimals = 8388608, flag = 16777216, referenceNumber = 33554432;
        const int dim1To = 67108864, dim2To = 134217728, dim3To = 268435456, dim4To = 536870912, dim5To = 1073741824;

        /// <summary>
        /// True once SetMaster has linked the line to a journal, that is, once the journal id is
        /// non-zero.
        /// </summary>
        public bool MasterIsSet()
        {
            return _JournalId != 0;
        }

        public Type GetMaster() { return typeof(InvJournal); }
        /// <summary>
        /// The company always comes from the master, written straight to the field so the
        /// write-once guard in CompanyId is bypassed. Only an InvJournal master sets the journal id
        /// and clears RowId, so the line reads as new under that journal.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var Jour = MasterEntity as InvJournal;
            if (Jour != null)
            {
                _JournalId = Jour.RowId;
                _RowId = 0;
            }
        }

        public Type BaseEntityType()
        {
            return typeof(InvJournalLine);
        }

        /// <summary>
        /// Once either side has a RowId, equality is by RowId alone; two unsaved lines, both 0,
        /// fall back to the == operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            var p2 = obj as InvJournalLine;
            if (p2 != null && (p2._RowId != 0 || _RowId != 0))
                return (_RowId == p2._RowId);
            return this == p2;
        }

        /// <summary>
        /// Unsaved lines all hash to 0, so they share one hash bucket until they get a RowId.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Client API levels map to save versions 5 to 8: below 59 gives 5, 59 to 76 gives 6, 77 to
        /// 82 gives 7, 83 and up gives 8. For example, a client at level 80 gets version 7.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 83)
            {
                if (ClientAPIVersion < 77)
                {
                    if (ClientAPIVersion < 59)
                        return 5;
                    return 6;
                }
                return 7;
            }
            return 8;
        }

        public int ClassId()
        {
            return CLASS_ID;
        }

        /// <summary>
        /// Writes the mask first, then the fields in a fixed order, each optional one only if its
        /// bit is set. loadFields relies on this order, so adding a field means adding it at the
        /// same spot in both methods.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The mask is computed in full before anything is written, because it leads the record
            // and tells the reader what follows.
            int flags = 0;
            // From version 6 on, whole numbers use integer encoding and prices choose plain or
            // scaled money. A price of 40 sets priceExist, while 12.5 sets priceHaveDecimals and
            // is later written as 12500.
            if (SaveVersion >= 6)
            {
                if (!StreamingManager.HasDecimals(_Qty))
                    flags |= (int)qtyHaveNoDecimals;
                // A zero price sets neither price bit, so no price bytes are written and
                // loadFields restores 0.
                if (_Price != 0)
                {
                    if (StreamingManager.HasDecimals(_Price))
                        flags |= (int)priceHaveDecimals;
                    else
                        flags |= (int)priceExist;
                }
                // A null cost price sets no cost bit, which loadFields reads back as null rather
                // than 0.
                if (_CostPrice != null)
                {
                    if (StreamingManager.HasDecimals(_CostPrice.Value))
                        flags |= (int)costPriceHaveDecimals;
                    else
                        flags |= (int)costPrice;
                }
                if (!StreamingManager.HasDecimals(_LineNumber))
                    flags |= (int)HaveNoLineNumberDecimals;
            }
            else
            {
                if (_Price != 0)
                    flags |= (int)priceExist;
                if (_CostPrice != null)
                    flags |= (int)costPrice;
            }
            if (_CostValue != null)
                flags |= (int)costValue;
            if (_OffsetAccount != null)
                flags |= (int)offsetAccount;
            if (_Account != null)
                flags |= (int)account;
            // A location is flagged only inside a non-empty warehouse, so a location without a
            // warehouse is not written.
            if (!String.IsNullOrEmpty(_Warehouse))
            {
                flags |= (int)warehouse;
                if (!String.IsNullOrEmpty(_Location))
                    flags |= (int)location;
            }
            if (!String.IsNullOrEmpty(_WarehouseTo))
            {
                flags |= (int)warehouseTo;
                if (!String.IsNullOrEmpty(_LocationTo))
                    flags |= (int)locationTo;
            }
            // Variants are flagged only when the line has a non-empty item; otherwise they are not
            // streamed even when set.
            if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                if (!String.IsNullOrEmpty(_Item))
                    flags |= (int)variant;
            if (_Text != null)
                flags |= (int)text;
            if (_Flags != 0)
                flags |= (int)flag;
            if (_ReferenceNumber != null)
                flags |= (int)referenceNumber;
            if (_EAN != null)
                flags |= (int)ean;
            if (_SerieBatch != null)
                flags |= (int)serieBatch;
            if (_Dim1 != null)
                flags |= (int)dim1;
            if (_Dim2 != null)
                flags |= (int)dim2;
            if (_Dim3 != null)
                flags |= (int)dim3;
            if (_Dim4 != null)
                flags |= (int)dim4;
            if (_Dim5 != null)
                flags |= (int)dim5;
            // The debtor/creditor account is flagged only for Debtor or Creditor movements, since
            // loadFields uses the movement type to choose which key type to read.
            if (_DCAccount != null)
            {
                if (_MovementType == InvMovementType.Debtor || _MovementType == InvMovementType.Creditor)
                    flags |= (int)dcAccount;
            }
            if (_Employee != null)
                flags |= (int)employee;

            // The "to" dimensions are flagged only for InputProdcution or for movement type values
            // of 10 and above; for other types they are not written.
            if (_MovementType == InvMovementType.InputProdcution || (byte)_MovementType >= 10)
            {
                if (_Dim1To != null)
                    flags |= (int)dim1To;
                if (_Dim2To != null)
                    flags |= (int)dim2To;
                if (_Dim3To != null)
                    flags |= (int)dim3To;
                if (_Dim4To != null)
                    flags |= (int)dim4To;
                if (_Dim5To != null)
                    flags |= (int)dim5To;
            }

            // Fixed header: mask, journal id and row id, always in this order.
            w.writeNum(flags);
            w.writeNum(_JournalId);
            w.writeNum(_RowId);
            // Line number encoding, chosen by flag and then by version: integer, double via
            // StreamingManager (7+), raw double (6), or single (5 and below).
            if ((flags & (int)HaveNoLineNumberDecimals) != 0)
                w.writeNum((long)_LineNumber);
            else if (SaveVersion >= 7)
                StreamingManager.writeDouble(_LineNumber, w);
            else if (SaveVersion >= 6)
                w.write(_LineNumber);
            else
                w.write((float)_LineNumber);
            // Version 5 and later, and any InputProdcution line, write the movement byte as is;
            // older versions write it shifted down by 2.
            if (SaveVersion >= 5 || _MovementType == InvMovementType.InputProdcution)
                w.writeByte((byte)_MovementType);
            else
                w.writeByte((byte)(_MovementType - 2)); // for backwards compatability
            Streaming.writeSmallDate(_Date, w);
            // Quantity follows the same scheme as the line number, except that version 6 and below
            // share the raw double path.
            if ((flags & (int)qtyHaveNoDecimals) != 0)
                w.writeNum((long)_Qty);
            else if (SaveVersion >= 7)
                StreamingManager.writeDouble(_Qty, w);
            else
                w.write(_Qty);
            // At most one price bit is set, so at most one money value is written here; a decimal
            // price goes out multiplied by 1000 to match readMoney(r, 1000) on load.
            if ((flags & (int)priceExist) != 0)
                Streaming.writeMoney(_Price, w);
            else if ((flags & (int)priceHaveDecimals) != 0)
                Streaming.writeMoney(_Price * 1000, w);

            // Below version 5, cost price and cost value each get a presence byte instead of mask
            // bits.
            if (SaveVersion < 5)
            {
                if (_CostPrice != null)
                {
                    w.writeByte(1);
                    Streaming.writeMoney((float)(long)_CostPrice, w);
                }
                else
                    w.writeByte(0);

                if (_CostValue != null)
                {
                    w.writeByte(1);
                    Streaming.writeMoney((double)_CostValue, w);
                }
                else
                    w.writeByte(0);
            }
            else
            {
                // For version 5 and up, the mask alone says whether each cost value is present and
                // which money scaling it uses.
                if ((flags & (int)costPrice) != 0)
                    Streaming.writeMoney((double)_CostPrice, w);
                else if ((flags & (int)costPriceHaveDecimals) != 0)
                    Streaming.writeMoney((double)_CostPrice * 1000, w);
                if ((flags & (int)costValue) != 0)
                    Streaming.writeMoney((double)_CostValue, w);
            }
            if ((flags & (int)ean) != 0)
                Streaming.writeString(_EAN, w);
            // The expiry date travels only with a serial/batch value, and only from version 8.
            if ((flags & (int)serieBatch) != 0)
            {
                Streaming.writeString(_SerieBatch, w);
                if (SaveVersion >= 8)
                    Streaming.writeSmallDate(_Expire, w);
            }
            if ((flags & (int)text) != 0)
                w.writeNotNullStr(_Text);
            if ((flags & (int)flag) != 0)
                Streaming.writeNum(_Flags, w);
            if ((flags & (int)referenceNumber) != 0)
                w.writeNotNullStr(_ReferenceNumber);
            // The item key is written unconditionally, with no mask bit.
            Streaming.writeString(_Item, w);
            if ((flags & (int)offsetAccount) != 0)
                Streaming.writeString(_OffsetAccount, w);
            if ((flags & (int)account) != 0)
                Streaming.writeString(_Account, w);
            if ((flags & (int)dcAccount) != 0)
                Streaming.writeString(_DCAccount, w);
            if ((flags & (int)employee) != 0)
                Streaming.writeString(_Employee, w);
            if ((flags & (int)dim1) != 0)
                Streaming.writeString(_Dim1, w);
            if ((flags & (int)dim2) != 0)
                Streaming.writeString(_Dim2, w);
            if ((flags & (int)dim3) != 0)
                Streaming.writeString(_Dim3, w);
            if ((flags & (int)dim4) != 0)
                Streaming.writeString(_Dim4, w);
            if ((flags & (int)dim5) != 0)
                Streaming.writeString(_Dim5, w);
            // The "to" dimensions use writeNotNullStr, which matches the bits being set only for
            // non-null values.
            if ((flags & (int)dim1To) != 0)
                w.writeNotNullStr(_Dim1To);
            if ((flags & (int)dim2To) != 0)
                w.writeNotNullStr(_Dim2To);
            if ((flags & (int)dim3To) != 0)
                w.writeNotNullStr(_Dim3To);
            if ((flags & (int)dim4To) != 0)
                w.writeNotNullStr(_Dim4To);
            if ((flags & (int)dim5To) != 0)
                w.writeNotNullStr(_Dim5To);
            if ((flags & (int)warehouse) != 0)
            {
                Streaming.writeString(_Warehouse, w);
                if ((flags & (int)location) != 0)
                    Streaming.writeString(_Location, w);
            }
            if ((flags & (int)warehouseTo) != 0)
            {
                w.writeNotNullStr(_WarehouseTo);
                if ((flags & (int)locationTo) != 0)
                    w.writeNotNullStr(_LocationTo);
            }
            // Writes a count byte, then that many variants, from Variant1 up to the highest
            // non-null one. With only Variant1 and Variant3 set, the count is 3 and Variant1,
            // Variant2 and Variant3 are all written, including the null Variant2.
            if ((flags & (int)variant) != 0)
            {
                int nos;
                if (_Variant5 != null)
                    nos = 5;
                else if (_Variant4 != null)
                    nos = 4;
                else if (_Variant3 != null)
                    nos = 3;
                else if (_Variant2 != null)
                    nos = 2;
                else if (_Variant1 != null)
                    nos = 1;
                else
                    nos = 0;
                w.writeByte((byte)nos);
                if (nos >= 1)
                {
                    Streaming.writeString(_Variant1, w);
                    if (nos >= 2)
                    {
                        Streaming.writeString(_Variant2, w);
                        if (nos >= 3)
                        {
                            Streaming.writeString(_Variant3, w);
                            if (nos >= 4)
                            {
                                Streaming.writeString(_Variant4, w);
                                if (nos >= 5)
                                    Streaming.writeString(_Variant5, w);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses saveFields step by step. Every optional field is either read or explicitly
        /// reset, so reloading into a reused instance leaves no stale values from before.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 5 to 8 are accepted; anything else goes to VersionException.Exit
            // before any bytes are consumed.
            if (SavedWithVersion < 5 || SavedWithVersion > 8)
                VersionException.Exit(this, SavedWithVersion);

            // The company comes from the reader's context, not from the stream.
            _CompanyId = r.CompanyId;
            int flags = (int)r.readNum();
            _JournalId = (int)r.readNum();
            _RowId = (int)r.readNum();
            if ((flags & (int)HaveNoLineNumberDecimals) != 0)
                _LineNumber = r.readNum();
            else if (SavedWithVersion >= 7)
                _LineNumber = StreamingManager.readDouble(r);
            else if (SavedWithVersion >= 6)
                _LineNumber = r.readDouble();
            else
                _LineNumber = r.readSingle();

            // The movement type has to be read before the account keys, because it decides whether
            // a debtor or creditor key is read.
            _MovementType = (InvMovementType)r.readByte();
            _Date = Streaming.readSmallDate(r);
            if ((flags & (int)qtyHaveNoDecimals) != 0)
                _Qty = r.readNum();
            else if (SavedWithVersion >= 7)
                _Qty = StreamingManager.readDouble(r);
            else
                _Qty = r.readDouble();
            // Restores a price of 0 when neither price bit is set, matching the save side, which
            // writes nothing for zero.
            if ((flags & (int)priceExist) != 0)
                _Price = Streaming.readMoney(r);
            else if ((flags & (int)priceHaveDecimals) != 0)
                _Price = Streaming.readMoney(r, 1000);
            else
                _Price = 0;

            // The presence-byte branch for versions below 5 is unreachable after the version check
            // above.
            if (SavedWithVersion < 5)
            {
                if (r.readByte() != 0)
                    _CostPrice = Streaming.readMoney(r);
                else
                    _CostPrice = null;
                if (r.readByte() != 0)
                    _CostValue = Streaming.readMoney(r);
                else
                    _CostValue = null;
            }
            else
            {
                if ((flags & (int)costPrice) != 0)
                    _CostPrice = Streaming.readMoney(r);
                else if ((flags & (int)costPriceHaveDecimals) != 0)
                    _CostPrice = Streaming.readMoney(r, 1000);
                else
                    _CostPrice = null;
                if ((flags & (int)costValue) != 0)
                    _CostValue = Streaming.readMoney(r);
                else
                    _CostValue = null;
            }

            // The EAN, serial/batch, text and reference reads pass the current value and a length
            // to readStringClientOrg.
            if ((flags & (int)ean) != 0)
                _EAN = Streaming.readStringClientOrg(r, _EAN, 20);
            else
                _EAN = null;
            // Without a serial/batch value the expiry resets to DateTime.MinValue; with one, a
            // stream older than version 8 carries no date, so _Expire is left unchanged.
            if ((flags & (int)serieBatch) != 0)
            {
                _SerieBatch = Streaming.readStringClientOrg(r, _SerieBatch, 40);
                if (SavedWithVersion >= 8)
                    _Expire = Streaming.readSmallDateNull(r);
            }
            else
            {
                _SerieBatch = null;
                _Expire = System.DateTime.MinValue ;
            }
            if ((flags & (int)text) != 0)
                _Text = Streaming.readStringClientOrg(r, _Text, 60);
            else
                _Text = null;
            if ((flags & (int)flag) != 0)
                _Flags = r.readByte();
            else
                _Flags = 0;
            if ((flags & (int)referenceNumber) != 0)
                _ReferenceNumber = Streaming.readStringClientOrg(r, _ReferenceNumber, 20);
            else
                _ReferenceNumber = null;

            // The item is always present, mirroring the unconditional write in saveFields.
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            if ((flags & (int)offsetAccount) != 0)
                _OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            else
                _OffsetAccount = null;
            if ((flags & (int)account) != 0)
                _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            else
                _Account = null;
            // The key type follows the movement: Debtor reads a Debtor key, and any other flagged
            // movement reads a Creditor key.
            if ((flags & (int)dcAccount) != 0)
                _DCAccount = Streaming.ReadKeyStr(r, _MovementType == InvMovementType.Debtor ? typeof(Debtor) : typeof(Creditor));
            else
                _DCAccount = null;
            if ((flags & (int)employee) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = null;
            if ((flags & (int)dim1) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = null;
            if ((flags & (int)dim2) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = null;
            if ((flags & (int)dim3) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = null;
            if ((flags & (int)dim4) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = null;
            if ((flags & (int)dim5) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = null;
            if ((flags & (int)dim1To) != 0)
                _Dim1To = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1To = null;
            if ((flags & (int)dim2To) != 0)
                _Dim2To = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2To = null;
            if ((flags & (int)dim3To) != 0)
                _Dim3To = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3To = null;
            if ((flags & (int)dim4To) != 0)
                _Dim4To = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4To = null;
            if ((flags & (int)dim5To) != 0)
                _Dim5To = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5To = null;
            // Warehouse and location are read as a nested pair; a missing warehouse clears both.
            if ((flags & (int)warehouse) != 0)
            {
                _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
                if ((flags & (int)location) != 0)
                    _Location = r.readString(_Location);
                else
                    _Location = null;
            }
            else
                _Warehouse = _Location = null;
            if ((flags & (int)warehouseTo) != 0)
            {
                _WarehouseTo = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
                if ((flags & (int)locationTo) != 0)
                    _LocationTo = r.readString(_LocationTo);
                else
                    _LocationTo = null;
            }
            else
                _WarehouseTo = _LocationTo = null;
            // Streams from version 7 on carry a variant count byte; older streams have no count,
            // and exactly two variants are assumed.
            if ((flags & (int)variant) != 0)
            {
                int nos;
                if (SavedWithVersion >= 7)
                    nos = r.readByte();
                else
                    nos = 2;
                if (nos >= 1)
                    _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                else
                    _Variant1 = null;
                if (nos >= 2)
                    _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                else
                    _Variant2 = null;
                if (nos >= 3)
                    _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                else
                    _Variant3 = null;
                if (nos >= 4)
                    _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                else
                    _Variant4 = null;
                if (nos >= 5)
                    _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                else
                    _Variant5 = null;
            }
            else
                _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;
        }
        
        /// <summary>
        /// Price times quantity, rounded to 2 decimals; price 250 with quantity 4
        /// gives 1000.
        /// </summary>
        public double _Amount => Math.Round(_Price * _Qty, 2);

        public InvJournalLine() { }

        /// <summary>
        /// Read and write bit 0x01 of _Flags without touching the other bits. With _Flags = 3,
        /// setting this to false leaves 2.
        /// </summary>
        public bool _ReportAsFinished
        {
            get { return ((_Flags & 0x01) != 0); }
            set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); }
        }

        /// <summary>
        /// Same pattern as above for bit 0x02. With _Flags = 1, setting this to true gives 3.
        /// </summary>
        public bool _ReportAsFinishedDeep
        {
            get { return ((_Flags & 0x02) != 0); }
            set { _Flags = (byte)((_Flags & ~0x02) | (value ? 0x02 : 0)); }
        }

        /// <summary>
        /// Write-once: a non-zero company id ignores later sets, so the first assignment wins.
        /// </summary>
        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        /// <summary>
        /// Read-only; the journal id is assigned only by SetMaster or loadFields.
        /// </summary>
        public int JournalId
        {
            get { return _JournalId; }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }


    /// <summary>
    /// Header of a posted journal: counts, date range, user who posted it and optional deletion
    /// details, streamed in a fixed order.
    /// </summary>
    public class InvJournalPosted : TorlatecBaseEntity
    {
        /// <summary>
        /// RowId drives Equals and GetHashCode; _ItemMin and _ItemMax are visible only to the save
        /// and load methods.
        /// </summary>
        int _CompanyId, _RowId;
        public int _JournalId;
        public string _NumberSerie;
        public int _Lines;
        public DateTime _Posted;
        public int _PostedByUser;
        public DateTime _DateMin;
        public DateTime _DateMax;
        public int _JournalPostedId, _Voucher;
        public string _Comment, _ReferenceName;
        public string _PostedBy;
        public int _DeletedByUser;
        public string _DeletedBy;
        public DateTime _Deleted;
        int _ItemMin, _ItemMax;

        public Type BaseEntityType()
        {
            return typeof(InvJournalPosted);
        }

        /// <summary>
        /// Same identity rule as InvJournalLine: compare by RowId once either side has one, else
        /// fall back to ==.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            var p2 = obj as InvJournalPosted;
            if (p2 != null && (p2._RowId != 0 || _RowId != 0))
                return (_RowId == p2._RowId);
            return this == p2;
        }

        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Clients below API level 77 get version 1, which leaves out the voucher number;
        /// everything else gets version 2.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 77)
                return 1;
            return 2;
        }

        public int ClassId()
        {
            return 27;
        }

        /// <summary>
        /// The field order here is what loadFields expects; the voucher is written only for version
        /// 2.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeNum(_RowId, w);
            Streaming.writeNum(_JournalId, w);
            // _Lines is written as a plain number here; loadFields also accepts negative values in
            // this slot and decodes them, as shown there.
            Streaming.writeNum(_Lines, w);
            Streaming.writeSmallDateTime(_Posted, w);
            Streaming.writeNum(_PostedByUser, w);
            Streaming.writeSmallDate(_DateMin, w);
            Streaming.writeSmallDate(_DateMax, w);
            Streaming.writeNum(_ItemMin, w);
            Streaming.writeNum(_ItemMax, w);
            Streaming.writeNum(_JournalPostedId, w);
            if (SaveVersion >= 2)
                Streaming.writeNum(_Voucher, w);
            Streaming.writeString(_Comment, w);
            Streaming.writeNum(_DeletedByUser, w);
            Streaming.writeString(_PostedBy, w);
            // Deletion time and user name follow only when a deleting user id is set, and
            // loadFields checks the same condition.
            if (_DeletedByUser != 0)
            {
                Streaming.writeSmallDateTime(_Deleted, w);
                Streaming.writeString(_DeletedBy, w);
            }
            Streaming.writeString(_NumberSerie, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Accepts only versions 1 and 2; the line count goes into a local first and is decoded
            // at the end.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _JournalId = (int)r.readNum();
            var mode = (int)r.readNum();
            _Posted = Streaming.readSmallDateTime(r);
            _PostedByUser = (int)r.readNum();
            _DateMin = Streaming.readSmallDate(r);
            _DateMax = Streaming.readSmallDate(r);
            _ItemMin = (int)r.readNum();
            _ItemMax = (int)r.readNum();
            _JournalPostedId = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 2)
                _Voucher = Streaming.readNum32Null(r);
            _Comment = r.readString();
            _DeletedByUser = Streaming.readNum32Null(r);
            // A null posted-by name clears the field only when no posting user id is set;
            // otherwise the existing value is kept.
            var str = r.readString();
            if (str != null)
                _PostedBy = str;
            else if (_PostedByUser == 0)
                _PostedBy = null;
            // With no deleting user, the deletion fields reset to MinValue and null and nothing
            // more is read for them.
            if (_DeletedByUser == 0)
            {
                _Deleted = DateTime.MinValue;
                _DeletedBy = null;
            }
            else
            {
                _Deleted = Streaming.readSmallDateTime(r);
                _DeletedBy = r.readString();
            }
            _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));

            // A negative stored count is decoded from its low 16 bits: above 65000, each extra
            // unit counts as 1000 lines. For example, -1 becomes 65535, giving 65000 + 535 * 1000
            // = 600000, while -600 becomes 64936 and stays as is.
            if (mode >= 0)
                _Lines = mode;
            else
            {
                int u = (ushort)mode;
                if (u > 65000)
                    _Lines = 65000 + (u - 65000) * 1000;
                else
                    _Lines = u;
            }
        }

        public InvJournalPosted() { }

        /// <summary>
        /// Write-once like the line's CompanyId: the first non-zero value sticks.
        /// </summary>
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
