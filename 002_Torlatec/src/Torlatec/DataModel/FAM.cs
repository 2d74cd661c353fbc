using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Torlatec.Common;
using static Torlatec.Script.parser;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Asset record of the fixed-asset register, owned by a company. Streamed with class id 200 in
    /// formats 2 to 4, and carries user-defined fields either as packed bytes or as an unpacked
    /// row.
    /// </summary>
    public class FAM : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, ITableFieldData, Torlatec.Common.IdKeyName
    {
        /// <summary>
        /// Streamed only when not DateTime.MinValue (bit 12). On load it falls back to MinValue
        /// when the bit is clear.
        /// </summary>
        public DateTime _UpdatedAt;
        
        
        /// <summary>
        /// Bit 0 backs HasNotes and bit 1 backs HasDocs. The whole byte is always streamed, so
        /// other bits survive a round trip.
        /// </summary>
        byte AttachmentFlags = 0;

        public const int CLASSID = 200;

        /// <summary>
        /// Unpacked custom-field row. When set it takes precedence over _CustomFields in every
        /// getter, setter and in saveFields.
        /// </summary>
        TableFieldDataRow userFields;


        /// <summary>
        /// Field _CompanyId (Type BigInt, Index 2, Size 0)<br/>
        /// F50 CompanyId NA B _: Reserved for system
        /// </summary>
        internal Int32 _CompanyId;
        /// <summary>
        /// Field _RowId (Type BigInt, Index 3, Size 0)<br/>
        /// F51 RowId NA B U: Record number
        /// </summary>
        Int32 _RowId;
        /// <summary>
        /// Field _Asset (Type Nvarchar, Index 4, Size 40)<br/>
        /// F1 Account NA A G: Accountkey
        /// </summary>
        public string _Asset;
        /// <summary>
        /// Field _Name (Type Nvarchar, Index 5, Size 100)<br/>
        /// F2 Name A A G: Name
        /// </summary>
        public string _Name;
        /// <summary>
        /// Field _Category (Type Nvarchar, Index 7, Size 10, ForeignKey: FAMCategory)<br/>
        /// F3 AssetCategory NA N G: Asset category
        /// </summary>
        public string _Category;
        /// <summary>
        /// Field _Group (Type Nvarchar, Index 8, Size 10, ForeignKey: FAMGroup)<br/>
        /// F4 FixedAssetGroup F F G: Group of asset
        /// </summary>
        public string _Group;
        /// <summary>
        /// Field _Location (Type Nvarchar, Index 9, Size 10, ForeignKey: FAMLocation)<br/>
        /// F5 Location NA N G: Location of asset
        /// </summary>
        public string _Location;
        /// <summary>
        /// Field _Employee (Type Nvarchar, Index 10, Size 10, ForeignKey: Employee)<br/>
        /// F6 Employee NA N G: Whom the assets belongs to
        /// </summary>
        public string _Employee;
        /// <summary>
        /// Field _Insurer (Type Nvarchar, Index 11, Size 10, ForeignKey: Creditor)<br/>
        /// F7 Insurer NA N G: Insurer
        /// </summary>
        public string _Insurer;
        /// <summary>
        /// Field _SoldTo (Type Nvarchar, Index 12, Size 10, ForeignKey: Debtor)<br/>
        /// F8 SoldTo NA N G: Debtor the asset have been sold to
        /// </summary>
        public string _SoldTo;
        /// <summary>
        /// Field _Parent (Type Nvarchar, Index 13, Size 40, ForeignKey: FAM)<br/>
        /// F9 Parent NA N G: Parent asset
        /// </summary>
        public string _Parent;
        /// <summary>
        /// Field _Description (Type NvarcharMax, Index 15, Size 0)<br/>
        /// F11 Description NA A M: Description
        /// </summary>
        public string _Description;
        /// <summary>
        /// Field _SerialNo (Type Nvarchar, Index 16, Size 50)<br/>
        /// F12 SerialNumber NA A M: Serial number
        /// </summary>
        public string _SerialNo;
        /// <summary>
        /// Field _Manufacturer (Type Nvarchar, Index 17, Size 100)<br/>
        /// F13 Manufacturer NA A M: Manufacturer
        /// </summary>
        public string _Manufacturer;
        /// <summary>
        /// Field _Model (Type Nvarchar, Index 18, Size 100)<br/>
        /// F14 Model NA A M: Model
        /// </summary>
        public string _Model;
        /// <summary>
        /// Field _InsuranceNo (Type Nvarchar, Index 19, Size 20)<br/>
        /// F15 InsuranceNo NA A G: InsuranceNo
        /// </summary>
        public string _InsuranceNo;
        /// <summary>
        /// Field _Dim1 (Type Nvarchar, Index 20, Size 10, ForeignKey: GLDimType1)<br/>
        /// F49 Dim1 NA N G
        /// </summary>
        public string _Dim1;
        /// <summary>
        /// Field _Dim2 (Type Nvarchar, Index 21, Size 10, ForeignKey: GLDimType2)<br/>
        /// F50 Dim2 NA N G
        /// </summary>
        public string _Dim2;
        /// <summary>
        /// Field _Dim3 (Type Nvarchar, Index 22, Size 10, ForeignKey: GLDimType3)<br/>
        /// F51 Dim3 NA N G
        /// </summary>
        public string _Dim3;
        /// <summary>
        /// Field _Dim4 (Type Nvarchar, Index 23, Size 10, ForeignKey: GLDimType4)<br/>
        /// F52 Dim4 NA N G
        /// </summary>
        public string _Dim4;
        /// <summary>
        /// Field _Dim5 (Type Nvarchar, Index 24, Size 10, ForeignKey: GLDimType5)<br/>
        /// F53 Dim5 NA N G
        /// </summary>
        public string _Dim5;
        /// <summary>
        /// Field _InsuranceAmount (Type Double, Index 25, Size 0)<br/>
        /// F16 InsuranceAmount NA A G: Insurance amount
        /// </summary>
        public double  _InsuranceAmount;
        /// <summary>
        /// Field _NonDepreciableAmount (Type Double, Index 26, Size 0)<br/>
        /// F17 NonDepreciableAmount NA A G: NonDepreciableAmount
        /// </summary>
        public double  _NonDepreciableAmount;
        /// <summary>
        /// Field _DepreciationPercent (Type Double, Index 27, Size 0)<br/>
        /// F18 DepreciationPercent NA A G: Depreciation pct. /Years depreciable
        /// </summary>
        public double  _DepreciationPercent;
        /// <summary>
        /// Field _ResidualValue (Type Double, Index 28, Size 0)<br/>
        /// F19 ResidualValue NA A G: Residual value
        /// </summary>
        public double  _ResidualValue;
        /// <summary>
        /// Field _DecommissionCost (Type Double, Index 29, Size 0)<br/>
        /// F20 DecommissionCost NA A G: Decommission costs
        /// </summary>
        public double  _DecommissionCost;
        /// <summary>
        /// Field _PurchaseDate (Type Date, Index 30, Size 0)<br/>
        /// F21 PurchaseDate NA A G: Date of purchase
        /// </summary>
        public DateTime _PurchaseDate;
        /// <summary>
        /// Field _CapitalizationDate (Type Date, Index 31, Size 0)<br/>
        /// F22 CapitalizationDate NA A G: Date of capitalisation
        /// </summary>
        public DateTime _CapitalizationDate;
        /// <summary>
        /// Field _DisposalDate (Type Date, Index 32, Size 0)<br/>
        /// F23 DisposalDate NA A G: Disposal date
        /// </summary>
        public DateTime _DisposalDate;
        /// <summary>
        /// Field _LastDepreciation (Type Date, Index 33, Size 0)<br/>
        /// F24 LastDepreciation NA A G: Last calculation date
        /// </summary>
        public DateTime _LastDepreciation;
        /// <summary>
        /// Field _Flags (Type TinyInt, Index 34, Size 0)<br/>
        /// F54 Blocked BO N R: Is this asset blocked
        /// </summary>
        public byte  _Flags;
        /// <summary>
        /// Field _AssetType (Type TinyInt, Index 35, Size 0, Enum: [Item = 0, Asset = 1, CollectionOfSmallItems = 2])<br/>
        /// F25 AssetType NA N G: Type of asset
        /// </summary>
        public byte _AssetType;
        /// <summary>
        /// Field _DepreciationPeriod (Type TinyInt, Index 36, Size 0)<br/>
        /// F26 DepreciationPeriod NA A G: Depreciation period
        /// </summary>
        public byte  _DepreciationPeriod;
        /// <summary>
        /// Field _DepreciationMethod (Type TinyInt, Index 37, Size 0, Enum: [None = 0, Linear = 1, Declining = 2, Fully = 3, DecliningPrBalance = 4])<br/>
        /// F27 DepreciationMethod NA A G: Method for depreciation
        /// </summary>
        public AssetDepreciationMethod  _DepreciationMethod;
        /// <summary>
        /// Field _Status (Type TinyInt, Index 38, Size 0, Enum: [SystemLocked = 0, Journal = 1, Calculated = 2, Depreciated = 3, Closed = 4, Disposed = 5])<br/>
        /// F28 AssetStatus F N G: The status of the asset
        /// </summary>
        public AssetStatusType  _Status;
        /// <summary>
        /// Field _CustomFields (Type Binary, Index 41, Size 0)<br/>
        /// F35 CustomFields NA B _: Json string with user defined fields
        /// </summary>
        byte[] _CustomFields;
        /// <summary>
        /// Field _CostValue (Type Double, Index 48, Size 0)<br/>
        /// F42 Cost NA B U: Sum in the cost column
        /// </summary>
        public double  _CostValue;
        /// <summary>
        /// Field _Depreciation (Type Double, Index 49, Size 0)<br/>
        /// F43 DepreciationColumn NA B U: Sum in the depreciation column
        /// </summary>
        public double  _Depreciation;
        /// <summary>
        /// Field _ManualDepreciation (Type Double, Index 50, Size 0)<br/>
        /// F45 ManualDepreciationColumn NA B U: Sum in the manual depreciation column
        /// </summary>
        public double  _ManualDepreciation;
        /// <summary>
        /// Field _WriteUp (Type Double, Index 52, Size 0)<br/>
        /// F47 WriteUpColumn NA B U: Sum in the write-up column
        /// </summary>
        public double  _WriteUp;
        /// <summary>
        /// Field _WriteDown (Type Double, Index 53, Size 0)<br/>
        /// F48 WriteDownColumn NA B U: Sum in the write-down column
        /// </summary>
        public double  _WriteDown;
        /// <summary>
        /// Field _WriteOff (Type Double, Index 54, Size 0)<br/>
        /// F100044 WriteOffColumn NA B U
        /// </summary>
        public double  _WriteOff;
        /// <summary>
        /// Field _Sale (Type Double, Index 55, Size 0)<br/>
        /// F29 Sale NA B U: Sales value
        /// </summary>
        public double  _Sale;
        /// <summary>
        /// Field _ReversedDepreciation (Type Double, Index 56, Size 0)<br/>
        /// F30 ReversedDepreciation NA B U: Reversed depreciation
        /// </summary>
        public double  _ReversedDepreciation;
        /// <summary>
        /// Field _Years (Type TinyInt, Index 57, Size 0)<br/>
        /// F25 Years F N G: Years depreciable
        /// </summary>
        public int _Years;
        #region methods

        /// <summary>
        /// Determine if master have been set or not
        /// </summary>
        /// <returns>true if master have been set else false</returns>
        public bool MasterIsSet()
        {

            // Always true, because the company master comes from the stream or from SetMaster, not
            // from a field checked here.
            return true;
        }
        /// <summary>
        /// Get company master type
        /// </summary>
        /// <returns>The type of the master</returns>
        public Type GetMaster()
        {

            return typeof(Company);
        }
        /// <summary>
        /// Set master/parent key
        /// </summary>
        /// <param name="MasterEntity">master/parent record</param>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {

            if (MasterEntity != null)
            {
                // Only the company is taken from the master. _RowId is reset so the record counts
                // as new and Equals falls back to reference equality.
                _CompanyId = ((TorlatecBaseEntity)MasterEntity).CompanyId;
                _RowId = 0;
                {
                    // When the master is itself an asset, the master's own _Parent is copied, not
                    // the master's _Asset key.
                    var parent = MasterEntity as FAM;
                    if (parent != null)
                    {
                        _Parent = parent._Parent;
                    }
                }
            }
        }
        /// <summary>
        /// Write-once. A non-zero company id is never overwritten through this setter, though
        /// saveFields and loadFields assign the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        [IgnoreDataMember]
        public string KeyStr { get { return _Asset; } set { _Asset = value; } }
        [IgnoreDataMember]
        public string KeyName { get { return _Name; } }
        [IgnoreDataMember]
        public string PropertyOfKeyStr { get { return "Asset"; } }

        [IgnoreDataMember]
        public DateTime UpdatedAt { get { return _UpdatedAt; } set { _UpdatedAt = value; } }
        [IgnoreDataMember]
        public bool HasNotes { get { return ((AttachmentFlags & 1) != 0); } set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); } }
        [IgnoreDataMember]
        /// <summary>
        /// Getter or setter for attachment field
        /// </summary>
        public bool HasDocs { get { return ((AttachmentFlags & 2) != 0); } set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); } }
        [IgnoreDataMember]
        /// <summary>
        /// Getter or setter for attachment field
        /// </summary>
        public object Attachment { get; set; }

        public Type BaseEntityType()
        {
            return typeof(FAM);
        }


        /// <summary>
        /// Records with a row id compare by row id alone, so two copies of one stored asset are
        /// equal. When both ids are 0 it uses reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as FAM;
            if (rec != null && (rec._RowId != 0 || this._RowId != 0))
                return _RowId == rec._RowId;
            return base.Equals(obj);
        }

        /// <summary>
        /// Consistent with Equals. All unsaved records hash to 0, which is allowed but puts them
        /// all in one bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Bit 0 of _Flags. The other bits are kept by the mask, so _Flags round-trips unchanged.
        /// </summary>
        public bool _Blocked { get { return (_Flags & (byte)1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        #region methods

        /// <summary>
        /// Maps the client API level to a stream format: 84 and above give 4, 82 to 83 give 3,
        /// below 82 gives 2. loadFields accepts only these three.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 84)
                return 4;
            if (ClientAPIVersion >= 82)
                return 3;
            return 2;
        }

        public int ClassId() { return CLASSID; }

        /// <summary>
        /// Pack object to StreamingManager
        /// </summary>
        /// <param name="w">Destination data</param>
        /// <param name="SaveVersion">Version to save the data with</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Presence mask in a long, so bits above 31 need 1L. Bits 18, 19, 21 and 32 to 35 are
            // never set. Bits 28 to 31 and 36 to 41 are set only for format 4, so older formats
            // never write dims, write-up/down/off, sale or reversed depreciation. For example,
            // only a description and a category give a mask of 1 + 32 = 33.
            var includeBitField = ((_Description != null ? (1L << 0) : 0) | (_SerialNo != null ? (1L << 1) : 0) | (_Manufacturer != null ? (1L << 2) : 0) | (_Model != null ? (1L << 3) : 0) | (_InsuranceNo != null ? (1L << 4) : 0) | (_Category != null ? (1L << 5) : 0) | (_DepreciationPeriod != 0 ? (1L << 6) : 0) | (_Location != null ? (1L << 7) : 0) | (_Employee != null ? (1L << 8) : 0) | (_Insurer != null ? (1L << 9) : 0) | (_SoldTo != null ? (1L << 10) : 0) | (_Parent != null ? (1L << 11) : 0) | (_UpdatedAt != DateTime.MinValue ? (1L << 12) : 0) | (Streaming.HasValue(_InsuranceAmount) ? (1L << 13) : 0) | (Streaming.HasValue(_PurchaseDate) ? (1L << 14) : 0) | (Streaming.HasValue(_CapitalizationDate) ? (1L << 15) : 0) | (Streaming.HasValue(_DisposalDate) ? (1L << 16) : 0) | (Streaming.HasValue(_LastDepreciation) ? (1L << 17) : 0) | (Streaming.HasValue(_DepreciationPercent) ? (1L << 20) : 0) | (Streaming.HasValue(_NonDepreciableAmount) ? (1L << 22) : 0) | (Streaming.HasValue(_ResidualValue) ? (1L << 23) : 0) | (Streaming.HasValue(_DecommissionCost) ? (1L << 24) : 0) | (Streaming.HasValue(_Depreciation) ? (1L << 25) : 0) | (Streaming.HasValue(_ManualDepreciation) ? (1L << 26) : 0) | (_CostValue != 0 ? (1L << 27) : 0) | (SaveVersion >= 4 ? ((_WriteDown != 0 ? (1L << 28) : 0) | (_WriteUp != 0 ? (1L << 29) : 0) | (_WriteOff != 0 ? (1L << 30) : 0) | (_Sale != 0 ? (1L << 31) : 0) | (_Dim1 != null ? (1L << 36) : 0) | (_Dim2 != null ? (1L << 37) : 0) | (_Dim3 != null ? (1L << 38) : 0) | (_Dim4 != null ? (1L << 39) : 0) | (_Dim5 != null ? (1L << 40) : 0) | (Streaming.HasValue(_ReversedDepreciation) ? (1L << 41) : 0)) : 0));
            // The mask goes first because the reader needs it to know which optional values
            // follow.
            w.writeNum(includeBitField);
            // Asset and name are written unconditionally, so they are never gated by the mask.
            w.writeNum(_RowId);
            w.write(_Asset);
            w.write(_Name);
            if ((includeBitField & (1L << 0)) != 0) w.writeNotNullStr(_Description);
            if ((includeBitField & (1L << 1)) != 0) w.writeNotNullStr(_SerialNo);
            if ((includeBitField & (1L << 2)) != 0) w.writeNotNullStr(_Manufacturer);
            if ((includeBitField & (1L << 3)) != 0) w.writeNotNullStr(_Model);
            if ((includeBitField & (1L << 4)) != 0) w.writeNotNullStr(_InsuranceNo);
            // A zero period is not written, and loadFields restores it as 0.
            if ((includeBitField & (1L << 6)) != 0) w.write(_DepreciationPeriod);
            if ((includeBitField & (1L << 13)) != 0) Streaming.writeMoneyNotNull(_InsuranceAmount, w);
            if ((includeBitField & (1L << 14)) != 0) Streaming.writeSmallDate(_PurchaseDate, w);
            if ((includeBitField & (1L << 15)) != 0) Streaming.writeSmallDate(_CapitalizationDate, w);
            if ((includeBitField & (1L << 16)) != 0) Streaming.writeSmallDate(_DisposalDate, w);
            if ((includeBitField & (1L << 17)) != 0) Streaming.writeSmallDate(_LastDepreciation, w);
            if ((includeBitField & (1L << 20)) != 0) Streaming.writeMoneyNotNull(_DepreciationPercent, w);
            if ((includeBitField & (1L << 22)) != 0) Streaming.writeMoneyNotNull(_NonDepreciableAmount, w);
            if ((includeBitField & (1L << 23)) != 0) Streaming.writeMoneyNotNull(_ResidualValue, w);
            if ((includeBitField & (1L << 24)) != 0) Streaming.writeMoneyNotNull(_DecommissionCost, w);
            // Format 3 and later add a years byte plus the running totals. The order here must
            // match loadFields exactly, since nothing in the stream marks where a field starts.
            if (SaveVersion >= 3)
            {
                // The years byte is always written in format 3 and later, so _Years values above
                // 255 are truncated by the cast.
                w.writeByte(((byte)_Years));
                if ((includeBitField & (1L << 25)) != 0) Streaming.writeMoney(_Depreciation, w);
                if ((includeBitField & (1L << 26)) != 0) Streaming.writeMoneyNotNull(_ManualDepreciation, w);
                if ((includeBitField & (1L << 27)) != 0) Streaming.writeMoney(_CostValue, w);
                if ((includeBitField & (1L << 28)) != 0) Streaming.writeMoney(_WriteDown, w);
                if ((includeBitField & (1L << 29)) != 0) Streaming.writeMoney(_WriteUp, w);
                if ((includeBitField & (1L << 30)) != 0) Streaming.writeMoney(_WriteOff, w);
                if ((includeBitField & (1L << 31)) != 0) Streaming.writeMoney(_Sale, w);
                // Bit 41 can be set in the mask while the value is skipped for clients below 87,
                // but loadFields reads a value whenever bit 41 is set. The mask and this condition
                // have to agree for such clients.
                if ((includeBitField & (1L << 41)) != 0 && w.ClientAPIVersion >= 87) Streaming.writeMoney(_ReversedDepreciation, w);
            }
            // The five status bytes are always present, with no mask bit, in every format.
            w.writeByte(_Flags);
            w.writeByte(_AssetType);
            w.writeByte((byte)_DepreciationMethod);
            w.writeByte(((byte)_Status));
            w.writeByte(AttachmentFlags);
            if ((includeBitField & (1L << 12)) != 0) Torlatec.Common.StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            if ((includeBitField & (1L << 5)) != 0) w.writeNotNullStr(_Category);
            // Group has no mask bit and is always written, even when null.
            w.write(_Group);
            if ((includeBitField & (1L << 7)) != 0) w.writeNotNullStr(_Location);
            if ((includeBitField & (1L << 8)) != 0) w.writeNotNullStr(_Employee);
            if ((includeBitField & (1L << 9)) != 0) w.writeNotNullStr(_Insurer);
            if ((includeBitField & (1L << 10)) != 0) w.writeNotNullStr(_SoldTo);
            if ((includeBitField & (1L << 11)) != 0) w.writeNotNullStr(_Parent);
            if ((includeBitField & (1L << 36)) != 0) w.writeNotNullStr(_Dim1);
            if ((includeBitField & (1L << 37)) != 0) w.writeNotNullStr(_Dim2);
            if ((includeBitField & (1L << 38)) != 0) w.writeNotNullStr(_Dim3);
            if ((includeBitField & (1L << 39)) != 0) w.writeNotNullStr(_Dim4);
            if ((includeBitField & (1L << 40)) != 0) w.writeNotNullStr(_Dim5);
            // The stored company id is replaced by the writer's company, so later custom-field
            // definition lookups use the target company.
            _CompanyId = w.CompanyId;
            // An unpacked row is repacked against the current field definitions. Otherwise the raw
            // bytes from load are written back unchanged.
            if (userFields != null)
            {
                // The packed buffer is released right after writing, so it must not be kept or
                // reused after this call.
                var bytes = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (bytes != null)
                {
                    w.writeBytes(bytes);
                    bytes.Release();
                }
                else
                    w.writeByte0();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }
        /// <summary>
        /// Unpack object from StreamingManager
        /// </summary>
        /// <param name="r">Source data</param>
        /// <param name="SavedWithVersion">Version of the saved data</param>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Unknown formats stop in VersionException.Exit before anything is read from the
            // stream.
            switch (SavedWithVersion) { case 2: case 3: case 4: break; default: VersionException.Exit(this, SavedWithVersion); break; }
            _CompanyId = r.CompanyId;
            var includeBitField = r.readNum();
            _RowId = (Int32)r.readNum();
            // A cached copy of the same row, or this record itself, supplies the fallback values
            // that Streaming.readString and readBytes are handed.
            var defaultValues = (FAM)Company.GetRecordFromCache(_CompanyId, typeof(FAM), _RowId)
                ?? this;
            // Mask-gated numbers and dates are reset first, so an absent bit yields 0 or MinValue
            // instead of a value left from an earlier load. _PurchaseDate is not reset and keeps
            // its old value when bit 14 is clear.
            _CapitalizationDate = DateTime.MinValue;
            _DisposalDate = DateTime.MinValue;
            _LastDepreciation = DateTime.MinValue;
            _InsuranceAmount = 0d;
            _DepreciationPercent = 0d;
            _NonDepreciableAmount = 0d;
            _ResidualValue = 0d;
            _DecommissionCost = 0d;
            _Depreciation = 0d;
            _ManualDepreciation = 0d;
            _CostValue = 0d;
            _WriteDown = 0d;
            _WriteUp = 0d;
            _WriteOff = 0d;
            _Sale = 0d;
            _ReversedDepreciation = 0d;
            _Asset = Streaming.readString(r, defaultValues._Asset, 40);
            _Name = Streaming.readString(r, defaultValues._Name, 100);
            // Read with a 1000-character limit, even though the field is described as NvarcharMax.
            if ((includeBitField & (1L << 0)) != 0) _Description = Streaming.readString(r, defaultValues._Description, 1000); else _Description = null;
            if ((includeBitField & (1L << 1)) != 0) _SerialNo = Streaming.readString(r, defaultValues._SerialNo, 50); else _SerialNo = null;
            if ((includeBitField & (1L << 2)) != 0) _Manufacturer = Streaming.readString(r, defaultValues._Manufacturer, 100); else _Manufacturer = null;
            if ((includeBitField & (1L << 3)) != 0) _Model = Streaming.readString(r, defaultValues._Model, 100); else _Model = null;
            if ((includeBitField & (1L << 4)) != 0) _InsuranceNo = Streaming.readString(r, defaultValues._InsuranceNo, 20); else _InsuranceNo = null;
            if ((includeBitField & (1L << 6)) != 0) _DepreciationPeriod = r.readByte(); else _DepreciationPeriod = 0;
            if ((includeBitField & (1L << 13)) != 0) _InsuranceAmount = Streaming.readMoney(r);
            if ((includeBitField & (1L << 14)) != 0) _PurchaseDate = Streaming.readSmallDate(r);
            if ((includeBitField & (1L << 15)) != 0) _CapitalizationDate = Streaming.readSmallDate(r);
            if ((includeBitField & (1L << 16)) != 0) _DisposalDate = Streaming.readSmallDate(r);
            if ((includeBitField & (1L << 17)) != 0) _LastDepreciation = Streaming.readSmallDate(r);
            // Written by writeMoneyNotNull but read with readMoney16Null, so the two encodings
            // must stay compatible.
            if ((includeBitField & (1L << 20)) != 0) _DepreciationPercent = Streaming.readMoney16Null(r);
            if ((includeBitField & (1L << 22)) != 0) _NonDepreciableAmount = Streaming.readMoney(r);
            if ((includeBitField & (1L << 23)) != 0) _ResidualValue = Streaming.readMoney(r);
            if ((includeBitField & (1L << 24)) != 0) _DecommissionCost = Streaming.readMoney(r);
            // In format 2 there are no totals and no years byte. The totals stay 0 from the reset
            // above, and _Years keeps its previous value.
            if (SavedWithVersion >= 3)
            {
                _Years = r.readByte();
                if ((includeBitField & (1L << 25)) != 0) _Depreciation = Streaming.readMoney(r);
                if ((includeBitField & (1L << 26)) != 0) _ManualDepreciation = Streaming.readMoney(r);
                if ((includeBitField & (1L << 27)) != 0) _CostValue = Streaming.readMoney(r);
                if ((includeBitField & (1L << 28)) != 0) _WriteDown = Streaming.readMoney(r);
                if ((includeBitField & (1L << 29)) != 0) _WriteUp = Streaming.readMoney(r);
                if ((includeBitField & (1L << 30)) != 0) _WriteOff = Streaming.readMoney(r);
                if ((includeBitField & (1L << 31)) != 0) _Sale = Streaming.readMoney(r);
                // Read whenever bit 41 is set, regardless of the client API level that gates
                // writing it in saveFields.
                if ((includeBitField & (1L << 41)) != 0) _ReversedDepreciation = Streaming.readMoney(r);
            }
            _Flags = r.readByte();
            _AssetType = r.readByte();
            _DepreciationMethod = (AssetDepreciationMethod)r.readByte();
            _Status = (AssetStatusType)r.readByte();
            AttachmentFlags = r.readByte();
            if ((includeBitField & (1L << 12)) != 0) _UpdatedAt = Torlatec.Common.StreamingManager.readSmallDateTime(r); else _UpdatedAt = DateTime.MinValue;
            if ((includeBitField & (1L << 5)) != 0) _Category = Streaming.ReadKeyStr(r, typeof(FAMCategory)); else _Category = null;
            // Always read, matching the unconditional write of _Group.
            _Group = Streaming.ReadKeyStr(r, typeof(FAMGroup));
            if ((includeBitField & (1L << 7)) != 0) _Location = Streaming.ReadKeyStr(r, typeof(FAMLocation)); else _Location = null;
            if ((includeBitField & (1L << 8)) != 0) _Employee = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Employee)); else _Employee = null;
            if ((includeBitField & (1L << 9)) != 0) _Insurer = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Creditor)); else _Insurer = null;
            if ((includeBitField & (1L << 10)) != 0) _SoldTo = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Debtor)); else _SoldTo = null;
            if ((includeBitField & (1L << 11)) != 0) _Parent = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.FAM)); else _Parent = null;
            if ((includeBitField & (1L << 36)) != 0) _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1)); else _Dim1 = null;
            if ((includeBitField & (1L << 37)) != 0) _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2)); else _Dim2 = null;
            if ((includeBitField & (1L << 38)) != 0) _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3)); else _Dim3 = null;
            if ((includeBitField & (1L << 39)) != 0) _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4)); else _Dim4 = null;
            if ((includeBitField & (1L << 40)) != 0) _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5)); else _Dim5 = null;
            // The raw custom-field bytes are kept. The unpacked row is reused from the cached
            // record only when the reader is not internal and the bytes are unchanged.
            // Otherwise it is dropped so UserField rebuilds it from the bytes.
            _CustomFields = Streaming.readBytes(defaultValues._CustomFields, r, out var same);
            if (!r.InternalUse & same)
                userFields = defaultValues.userFields;
            else
                userFields = null;
        }
        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public object GetUserFieldIdx(int index) { return userFields != null ? userFields[index] : _CustomFields != null ? UserField[index] : null; }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public long GetUserFieldInt64(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getInt64(row, index); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public DateTime GetUserFieldDateTime(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getDateTime(row, index); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public DateTime? GetUserFieldDateTimeNull(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getDateTimeNull(row, index); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public double GetUserFieldDouble(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getDouble(row, index); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public float GetUserFieldSingle(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getSingle(row, index); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public bool GetUserFieldBoolean(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getBoolean(row, index); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public string GetUserFieldString(int index) { var row = (userFields ?? (_CustomFields != null ? UserField : null)); return TableFieldDataRowBase._getString(row, index); }


        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public long GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }


        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldInt64(string Name, long value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }


        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldInt64(int index, long value) { if (userFields != null) userFields.setValue(index, value); else if (value != default(long) || _CustomFields != null) UserField.setValue(index, value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value) { if (userFields != null) userFields.setValue(index, value); else if (value != default(DateTime) || _CustomFields != null) UserField.setValue(index, value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldDateTimeNull(int index, DateTime? value) { if (userFields != null) userFields.setValue(index, value); else if (value.HasValue || _CustomFields != null) UserField.setValue(index, value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldDouble(int index, double value) { if (userFields != null) userFields.setValue(index, value); else if (value != default(double) || _CustomFields != null) UserField.setValue(index, value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldSingle(int index, float value) { if (userFields != null) userFields.setValue(index, value); else if (value != default(float) || _CustomFields != null) UserField.setValue(index, value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldBoolean(int index, bool value) { if (userFields != null) userFields.setValue(index, value); else if (value != default(bool) || _CustomFields != null) UserField.setValue(index, value); }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldString(int index, string value) { if (userFields != null) userFields.setValue(index, value); else if (!string.IsNullOrEmpty(value) || _CustomFields != null) UserField.setValue(index, value); }


        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public int UserFieldTableId() => CLASSID;

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public TableField[] UserFieldDef() => TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public int GetUserFieldIndex(string Name) => TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); 

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public object GetUserField(string Name) => TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); 

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public bool SetUserField(string Name, object value) => TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); 


        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            // Goes through UserField, so this always builds a row from _CustomFields when none
            // exists, unlike the typed setters.
            UserField[index] = value;
        }


        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public IEnumerable<UserDefinedField> UserFields => UserFieldDef();

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public void SetUserFields(object[] Values) {
            // Replaces any unpacked row. saveFields will pack these values instead of the stored
            // bytes.
            userFields = new TableFieldDataRow(Values);
        }

        /// <summary>
        /// To use custom fields connected to table
        /// </summary>
        public TableFieldDataRow UserField { get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID)); } set { userFields = value; } }
        #endregion
        #endregion
    }
}
