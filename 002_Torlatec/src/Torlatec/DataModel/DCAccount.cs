/*
 * Defines an abstract account record shared by two account kinds, and its compact binary
 * streaming. saveFields writes row id, account and name, then a 64-bit presence mask and an
 * optional second mask, then only the fields whose bits are set. loadFields reads them back in the
 * same order and fills absent fields either with null or zero or with the value of the previous
 * record. Writer and reader each keep the last record in clientParm2, so from format 11 on, shared
 * fields equal to the previous row's are omitted on save and copied on load. User-defined fields
 * stay as packed bytes in _CustomFields and are unpacked into a TableFieldDataRow only when
 * accessed.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using ZenmeTor.System;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Identity is _RowId within _CompanyId. The eight boolean options share the _Flags byte, and
    /// the notes and docs markers share AttachmentFlags, so each group is streamed as a single
    /// byte.
    /// </summary>
    public abstract class DCAccount : TorlatecStreamableEntity, ITableFieldData, ObjectWithUserDefinedFields, IdKey
    {
        /// <summary>
        /// Streamed as mask bit 54 only when writing format 10 or newer and the value is not
        /// DateTime.MinValue; loadFields leaves it unchanged when that bit is clear.
        /// </summary>
        public System.DateTime _UpdatedAt;
        /// <summary>
        /// Bit value 1 is HasNotes and bit value 2 is HasDocs. The byte is written only when
        /// nonzero and the format is 10 or newer (mask bit 50); loadFields clears it before
        /// reading.
        /// </summary>
        byte AttachmentFlags;
        /// <summary>
        /// Unpacked user-defined field values. This stays null until UserField is first read or
        /// SetUserFields is called, and until then _CustomFields holds the packed bytes.
        /// </summary>
        TableFieldDataRow userFields;
        /// <summary>
        /// Returned by the virtual __DCType in this class. loadFields treats the value 1 as the
        /// debtor kind and any other value as the creditor kind, and ClassId treats 2 specially.
        /// </summary>
        const byte _DCType = 0;
        /// <summary>
        /// Balance and overdue in base currency and in account currency. The currency pair is
        /// streamed only together with the currency byte, under mask bit 7.
        /// </summary>
        public double _CurBalance, _CurBalanceCur, _Overdue, _OverdueCur;
        private int _CompanyId;
        private int _RowId;
        public string _Account, _Name, _Address1, _Address2, _Address3, _City;
        public CountryCode _Country;
        public string _ZipCode;
        public Currencies _Currency;
        public string _Phone, _Group, _Payment;
        public byte _PriceGroup;
        public double _EndDiscountPct, _PaymentFee, _LineDiscountPct;
        public string _InvoiceAccount, _D2CAccount;
        public VatZones _VatZone;
        /// <summary>
        /// Holds the eight bool options defined below, one bit each, from value 1 for _Blocked up
        /// to 128 for _UseBalance. saveFields writes it as one byte on every save.
        /// </summary>
        byte _Flags;
        public string _LegalIdent, _EAN, _EORI;
        public double _CreditMax;
        public string _InvoiceEmail, _Dim1, _Dim2, _Dim3, _Dim4, _Dim5;
        public System.DateTime _LastInvoice, _lastPayment, _Created;
        public string _Vat, _VatOperation, _Withholding, _PriceList, _Employee, _ItemNameGroup, _LayoutGroup, _PostingAccount, _Shipment, _PaymentFormat, _DeliveryTerm, _PrCategory;
        public Language _Language;
        public PaymentTypes _PaymentMethod;
        public string _PaymentId, _SWIFT, _OurAccount, _VatNumber, _Www, _RefInPayment, _DeliveryId, _ContactPerson, _ContactEmail, _MobilPhone;
        public string _DeliveryName, _DeliveryAddress1, _DeliveryAddress2, _DeliveryAddress3, _DeliveryZipCode, _DeliveryCity;
        public CountryCode _DeliveryCountry;
        public long _Interests, _Products;
        public string _CrmGroup;
        /// <summary>
        /// Packed user-field bytes as read from the stream. saveFields writes them back unchanged
        /// when userFields has not been unpacked.
        /// </summary>
        byte[] _CustomFields;

        public bool MasterIsSet()
        {
            return true;
        }

        public Type GetMaster()
        {
            return typeof(Company);
        }

        /// <summary>
        /// Takes the company from the master and resets _RowId to 0, so afterwards the record
        /// equals only itself and no longer matches the row it came from. A null master leaves both
        /// values unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowId = 0;
            }
        }

        /// <summary>
        /// The account number serves as the record's string key, and setting KeyStr overwrites
        /// _Account directly.
        /// </summary>
        public string KeyStr { get { return _Account; } set { _Account = value; } }

        public string KeyName { get { return _Name; } }

        /// <summary>
        /// Names the member that KeyStr maps to, which is the account number and not the row id.
        /// </summary>
        public string PropertyOfKeyStr { get { return "Account"; } }

        /// <summary>
        /// When either side has a nonzero _RowId, two records are equal exactly when their row ids
        /// match. When both ids are 0, as for unsaved records, only the same instance counts as
        /// equal. For example, two separate objects with id 5 are equal, while two new objects with
        /// id 0 are not.
        /// </summary>
        public override bool Equals(object obj)
        {
            var tabel = obj as DCAccount;
            if (tabel != null && (tabel._RowId != 0 || _RowId != 0))
                return _RowId == tabel._RowId;

            return ReferenceEquals(this, tabel);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: equal row ids give equal hashes, and all records with id 0
            // share hash 0.
            return _RowId;
        }

        // attachments and comments

        public System.DateTime UpdatedAt
        {
            get { return _UpdatedAt; }
            set { _UpdatedAt = value; }
        }

        public object Attachment
        {
            get;
            set;
        }

        /// <summary>
        /// Reads bit value 1 of AttachmentFlags. The setter clears that bit and sets it again only
        /// when value is true, so bit value 2 (HasDocs) is left untouched.
        /// </summary>
        public bool HasNotes
        {
            get { return (AttachmentFlags & 1) != 0; }
            set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); }
        }

        public bool HasDocs
        {
            get { return (AttachmentFlags & 2) != 0; }
            set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); }
        }

        /// <summary>
        /// Table id used to look up user-field definitions: 51 when __DCType() returns 2, otherwise
        /// 50. UserFieldDef, GetUserFieldIndex and the lazily built UserField row all depend on
        /// this id.
        /// </summary>
        public int ClassId()
        {
            return __DCType() == 2 ? 51 : 50;
        }

        public virtual byte __DCType()
        {
            return _DCType;
        }

        /// <summary>
        /// Each flag property reads and writes one bit of _Flags with the same clear-then-set
        /// pattern, so setting one option never disturbs the other seven.
        /// </summary>
        public bool _Blocked
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }

        public bool _OneTimeClient
        {
            get { return (_Flags & 2) != 0; }
            set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); }
        }

        public bool _PricesInclVat
        {
            get { return (_Flags & 4) != 0; }
            set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); }
        }

        public bool _InvoiceInXML
        {
            get { return (_Flags & 8) != 0; }
            set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); }
        }

        public bool _EEIsNotVatDeclOrg
        {
            get { return (_Flags & 16) != 0; }
            set { _Flags = (byte)((_Flags & ~16) | (value ? 16 : 0)); }
        }

        public bool _DirectDebitActive
        {
            get { return (_Flags & 32) != 0; }
            set { _Flags = (byte)((_Flags & ~32) | (value ? 32 : 0)); }
        }

        public bool _EmailDocuments
        {
            get { return (_Flags & 64) != 0; }
            set { _Flags = (byte)((_Flags & ~64) | (value ? 64 : 0)); }
        }

        public bool _UseBalance
        {
            get { return (_Flags & 128) != 0; }
            set { _Flags = (byte)((_Flags & ~128) | (value ? 128 : 0)); }
        }

        /// <summary>
        /// Copies only the name and the postal address lines. Country, delivery and contact fields
        /// keep their current values.
        /// </summary>
        public void CopyFrom(DCPreviousAddress addr)
        {
            this._Name = addr._Name;
            this._Address1 = addr._Address1;
            this._Address2 = addr._Address2;
            this._Address3 = addr._Address3;
            this._City = addr._City;
            this._ZipCode = addr._ZipCode;
        }

        /// <summary>
        /// Maps the client API version to the streaming format version. 87 and up gives 12, 81 to
        /// 86 gives 11, 47 to 80 gives 10, and anything lower gives 9. For example, API 85 yields
        /// format 11. loadFields accepts only formats 9 to 12.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 87)
                return 12;
            if (ClientAPIVersion >= 81)
                return 11;
            if (ClientAPIVersion >= 47)
                return 10;
            return 9;
        }

        /// <summary>
        /// Writes row id, account and name, then the masks and the fields they select. The write
        /// order below must match loadFields exactly, because the stream has no field tags and the
        /// reader relies on order and mask bits alone.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.write(_Account);
            w.write(_Name);

            // mask holds presence bits 0 to 58, and bit 59 says that mask2 follows. mask2 uses
            // bits 0 to 5. For example, a first row at format 12 with only a city and a phone set
            // gets mask bits 28, 4 and 5 and mask2 bit 1 for the country, so bit 59 is added as
            // well.
            long mask = 0;
            int mask2 = 0;

            // The previous record written on this writer. saveFields stores itself here at the end
            // when the format is 11 or newer.
            var orgRec = w.clientParm2 as DCAccount;
            if (orgRec != null)
            {
                // When a previous record exists, these shared fields are flagged only if they
                // differ from it, so a run of rows with the same group, country, VAT code and so
                // on skips them. loadFields then copies each skipped value from its own previous
                // record.
                if (_Group != orgRec._Group) mask |= 1 << 28;
                if (_Country != orgRec._Country) mask2 |= 2;
                if (_City != orgRec._City) mask |= 1 << 4;
                if (_ZipCode != orgRec._ZipCode) mask |= 1 << 6;
                if (_PriceGroup != orgRec._PriceGroup) mask |= 1 << 8;
                if (_EndDiscountPct != orgRec._EndDiscountPct) mask |= 1 << 10;
                // Currency is also sent when it is nonzero and there is a currency balance,
                // because bit 7 also gates the currency balance pair written further down.
                if (_Currency != orgRec._Currency || (byte)_Currency != 0 && _CurBalanceCur != 0) mask |= 1 << 7;
                if (_VatZone != orgRec._VatZone) mask |= 1 << 9;
                if (_PaymentMethod != orgRec._PaymentMethod) mask |= 1 << 11;
                if (_DeliveryCountry != orgRec._DeliveryCountry) mask |= 1L << 34;
                if (_Language != orgRec._Language) mask |= 1L << 32;
                if (_PriceList != orgRec._PriceList) mask |= 1 << 12;
                if (_Vat != orgRec._Vat) mask |= 1 << 14;
                if (_VatOperation != orgRec._VatOperation) mask |= 1 << 15;
                if (_Payment != orgRec._Payment) mask |= 1 << 16;
                if (_Employee != orgRec._Employee) mask |= 1 << 17;
                if (_ItemNameGroup != orgRec._ItemNameGroup) mask |= 1 << 18;
                if (_LayoutGroup != orgRec._LayoutGroup) mask |= 1L << 33;
                if (_Dim1 != orgRec._Dim1) mask |= 1L << 36;
                if (_Dim2 != orgRec._Dim2) mask |= 1L << 37;
                if (_Dim3 != orgRec._Dim3) mask |= 1L << 38;
                if (_Dim4 != orgRec._Dim4) mask |= 1L << 39;
                if (_Dim5 != orgRec._Dim5) mask |= 1L << 40;
                if (_Withholding != orgRec._Withholding) mask |= 1L << 41;
                if (_Shipment != orgRec._Shipment) mask |= 1L << 45;
                if (_DeliveryTerm != orgRec._DeliveryTerm) mask |= 1L << 51;
            }
            else
            {
                // Without a previous record the group is flagged unconditionally. This matches
                // readers of formats below 11, which read a group whatever the mask says.
                mask |= 1 << 28;
                // From format 11 on, the country travels as a byte under mask2 bit 1. Below 11 it
                // is written as a number further down, with no mask bit.
                if (SaveVersion >= 11)
                    mask2 |= 2;
                // Here the shared fields are flagged whenever they hold a non-default value: a
                // non-null string, a nonzero number or a nonzero enum byte.
                if (_City != null) mask |= 1 << 4;
                if (_ZipCode != null) mask |= 1 << 6;
                if (_PriceGroup != 0) mask |= 1 << 8;
                if (_EndDiscountPct != 0) mask |= 1 << 10;
                if ((byte)_Currency != 0) mask |= 1 << 7;
                if ((byte)_VatZone != 0) mask |= 1 << 9;
                if ((byte)_PaymentMethod != 0) mask |= 1 << 11;
                if ((byte)_DeliveryCountry != 0) mask |= 1L << 34;
                if ((int)_Language != 0) mask |= 1L << 32;
                if (_PriceList != null) mask |= 1 << 12;
                if (_Vat != null) mask |= 1 << 14;
                if (_VatOperation != null) mask |= 1 << 15;
                if (_Payment != null) mask |= 1 << 16;
                if (_Employee != null) mask |= 1 << 17;
                if (_ItemNameGroup != null) mask |= 1 << 18;
                if (_LayoutGroup != null) mask |= 1L << 33;
                if (_Dim1 != null) mask |= 1L << 36;
                if (_Dim2 != null) mask |= 1L << 37;
                if (_Dim3 != null) mask |= 1L << 38;
                if (_Dim4 != null) mask |= 1L << 39;
                if (_Dim5 != null) mask |= 1L << 40;
                if (_Withholding != null) mask |= 1L << 41;
                if (_Shipment != null) mask |= 1L << 45;
                if (_DeliveryTerm != null) mask |= 1L << 51;
            }

            // These fields are not compared with the previous record. They are sent whenever set,
            // and on load they are cleared to null or zero when their bit is absent.
            if (_InvoiceEmail != null) mask |= 1 << 0;
            if (_Address1 != null) mask |= 1 << 1;
            if (_Address2 != null) mask |= 1 << 2;
            if (_Address3 != null) mask |= 1 << 3;
            if (_Phone != null) mask |= 1 << 5;
            if (_InvoiceAccount != null) mask |= 1 << 13;
            // Numbers and dates are flagged through Streaming.HasValue rather than through a null
            // test.
            if (Streaming.HasValue(_CreditMax)) mask |= 1 << 19;
            if (_LegalIdent != null) mask |= 1 << 20;
            if (Streaming.HasValue(_LastInvoice)) mask |= 1 << 21;
            if (Streaming.HasValue(_lastPayment)) mask |= 1 << 22;
            if (_PaymentId != null) mask |= 1 << 23;
            if (_ContactPerson != null) mask |= 1 << 24;
            if (_ContactEmail != null) mask |= 1 << 25;
            if (_MobilPhone != null) mask |= 1 << 26;
            if (_EAN != null) mask |= 1 << 27;
            if (_DeliveryAddress1 != null) mask |= 1 << 29;
            if (_DeliveryAddress2 != null) mask |= 1 << 30;
            if (_DeliveryAddress3 != null) mask |= 1L << 31;
            if (_PostingAccount != null) mask |= 1L << 35;
            if (Streaming.HasValue(_Interests)) mask |= 1L << 42;
            if (Streaming.HasValue(_Products)) mask |= 1L << 43;
            if (_CrmGroup != null) mask |= 1L << 44;
            // Bits 46 to 59 and all of mask2's per-row bits are set only when writing format 10 or
            // newer.
            if (SaveVersion >= 10)
            {
                if (_DeliveryName != null) mask |= 1L << 46;
                if (_DeliveryZipCode != null) mask |= 1L << 47;
                if (_DeliveryCity != null) mask |= 1L << 48;

                if (_PaymentFormat != null) mask |= 1L << 49;

                // Format 12 adds mask2 bits 3 to 5 for the D2C account, the line discount and the
                // EORI number. Formats 10 and 11 set the same bits as 12 except those three.
                if (SaveVersion >= 12)
                {
                    if (AttachmentFlags != 0)
                        mask |= 1L << 50;
                    if (_SWIFT != null)
                        mask |= 1L << 52;
                    if (_PrCategory != null)
                        mask |= 1L << 53;
                    if (_UpdatedAt != DateTime.MinValue)
                        mask |= 1L << 54;
                    if (_OurAccount != null)
                        mask |= 1L << 55;
                    if (_VatNumber != null)
                        mask |= 1L << 56;
                    if (_Www != null)
                        mask |= 1L << 57;
                    if (Streaming.HasValue(_PaymentFee))
                        mask |= 1L << 58;
                    if (_RefInPayment != null)
                        mask2 |= 1;
                    if (_DeliveryId != null)
                        mask2 |= 1 << 2;
                    if (_D2CAccount != null)
                        mask2 |= 1 << 3;
                    if (Streaming.HasValue(_LineDiscountPct))
                        mask2 |= 1 << 4;
                    if (_EORI != null)
                        mask2 |= 1 << 5;
                }
                else
                {
                    if (AttachmentFlags != 0)
                        mask |= 1L << 50;
                    if (_SWIFT != null)
                        mask |= 1L << 52;
                    if (_PrCategory != null)
                        mask |= 1L << 53;
                    if (_UpdatedAt != DateTime.MinValue)
                        mask |= 1L << 54;
                    if (_OurAccount != null)
                        mask |= 1L << 55;
                    if (_VatNumber != null)
                        mask |= 1L << 56;
                    if (_Www != null)
                        mask |= 1L << 57;
                    if (Streaming.HasValue(_PaymentFee))
                        mask |= 1L << 58;
                    if (_RefInPayment != null)
                        mask2 |= 1;
                    if (_DeliveryId != null)
                        mask2 |= 1 << 2;
                }

                // Bit 59 tells loadFields to read mask2 immediately after mask.
                if (mask2 != 0)
                    mask |= 1L << 59;
            }

            // mask2 is written only when it is nonzero, mirroring the bit 59 test that loadFields
            // uses to decide whether to read it.
            w.writeNum(mask);
            if (mask2 != 0)
                w.writeNum(mask2);

            // From here on, fields are written in the fixed order that loadFields reads them, each
            // guarded by its mask bit. This order does not follow the bit numbers.
            if ((mask & (1 << 1)) != 0)
                w.writeNotNullStr(_Address1);
            if ((mask & (1 << 2)) != 0)
                w.writeNotNullStr(_Address2);
            if ((mask & (1 << 3)) != 0)
                w.writeNotNullStr(_Address3);
            if ((mask & (1 << 4)) != 0)
                Streaming.writeString(_City, w);
            if ((mask & (1 << 5)) != 0)
                w.writeNotNullStr(_Phone);
            if ((mask & (1 << 6)) != 0)
                Streaming.writeString(_ZipCode, w);
            if ((mask2 & (1 << 5)) != 0)
                w.writeNotNullStr(_EORI);
            // With mask2 bit 1 set, the country is written as a byte. Below format 11 a number is
            // written instead, with no bit required. From format 11 on, an unflagged country is
            // omitted entirely.
            if ((mask2 & 2) != 0)
                w.writeByte((byte)_Country);
            else if (SaveVersion < 11)
                w.writeNum((byte)_Country);
            if ((mask & (1 << 7)) != 0)
                w.writeByte((byte)_Currency);
            if ((mask & (1 << 8)) != 0)
                Streaming.writeNum(_PriceGroup, w);
            // The flags byte is written unconditionally, so loadFields reads it at exactly this
            // point.
            w.writeByte(_Flags);

            if ((mask & (1L << 34)) != 0)
                w.writeByte((byte)_DeliveryCountry);
            if ((mask & (1 << 9)) != 0)
                w.writeByte((byte)_VatZone);
            if ((mask & (1 << 10)) != 0)
                Streaming.writeMoney(_EndDiscountPct, w);
            if ((mask & (1 << 11)) != 0)
                w.writeByte((byte)_PaymentMethod);

            // Price list, invoice account and group are written in this order because loadFields
            // reads them in this order inside its debtor and creditor branches.
            if ((mask & (1 << 12)) != 0)
                Streaming.writeString(_PriceList, w);

            if ((mask & (1 << 13)) != 0)
                Streaming.writeString(_InvoiceAccount, w);

            if ((mask & (1L << 28)) != 0)
                Streaming.writeString(_Group, w);

            if ((mask & (1L << 33)) != 0)
                Streaming.writeString(_LayoutGroup, w);

            // Written before the withholding code, matching the position where loadFields reads
            // the D2C account at the end of its debtor and creditor branch.
            if ((mask2 & (1 << 3)) != 0)
                w.writeNotNullStr(_D2CAccount);
            if ((mask & (1L << 41)) != 0)
                Streaming.writeString(_Withholding, w);
            if ((mask & (1 << 14)) != 0)
                Streaming.writeString(_Vat, w);
            if ((mask & (1 << 15)) != 0)
                Streaming.writeString(_VatOperation, w);

            if ((mask & (1 << 16)) != 0)
                Streaming.writeString(_Payment, w);
            if ((mask & (1L << 36)) != 0)
                Streaming.writeString(_Dim1, w);
            if ((mask & (1L << 37)) != 0)
                Streaming.writeString(_Dim2, w);
            if ((mask & (1L << 38)) != 0)
                Streaming.writeString(_Dim3, w);
            if ((mask & (1L << 39)) != 0)
                Streaming.writeString(_Dim4, w);
            if ((mask & (1L << 40)) != 0)
                Streaming.writeString(_Dim5, w);

            if ((mask & (1 << 17)) != 0)
                Streaming.writeString(_Employee, w);
            if ((mask & (1 << 18)) != 0)
                Streaming.writeString(_ItemNameGroup, w);
            if ((mask & (1L << 35)) != 0)
                Streaming.writeString(_PostingAccount, w);
            if ((mask & (1L << 44)) != 0)
                Streaming.writeString(_CrmGroup, w);
            if ((mask & (1L << 45)) != 0)
                Streaming.writeString(_Shipment, w);

            if ((mask & (1L << 49)) != 0)
                Streaming.writeString(_PaymentFormat, w);

            if ((mask & (1L << 51)) != 0)
                Streaming.writeString(_DeliveryTerm, w);
            if ((mask & (1L << 53)) != 0)
                Streaming.writeString(_PrCategory, w);
            if ((mask2 & (1 << 4)) != 0)
                Streaming.writeMoney(_LineDiscountPct, w);

            // For a zero balance, a single 0 byte is written and the overdue amount is dropped.
            // Otherwise both amounts follow. loadFields reads one money value and reads the
            // overdue amount only when that value is nonzero.
            if (_CurBalance != 0d)
            {
                StreamingManager.writeMoney(_CurBalance, w);
                StreamingManager.writeMoney(_Overdue, w);
            }
            else w.writeByte(0);

            // The currency balance pair exists only when bit 7 is set, the same bit that carries
            // the currency byte. Inside it the same rule applies: a zero currency balance becomes
            // one 0 byte.
            if ((mask & (1 << 7)) != 0)
            {
                if (_CurBalanceCur != 0d)
                {
                    StreamingManager.writeMoney(_CurBalanceCur, w);
                    StreamingManager.writeMoney(_OverdueCur, w);
                }
                else
                    w.writeByte(0);
            }

            if ((mask & (1 << 20)) != 0)
                w.writeNotNullStr(_LegalIdent);
            if ((mask & (1 << 27)) != 0)
                w.writeNotNullStr(_EAN);
            if ((mask & (1 << 19)) != 0)
                Streaming.writeMoney(_CreditMax, w);

            if ((mask & (1 << 0)) != 0)
                w.writeNotNullStr(_InvoiceEmail);
            if ((mask & (1 << 21)) != 0)
                Streaming.writeSmallDate(_LastInvoice, w);
            if ((mask & (1 << 22)) != 0)
                Streaming.writeSmallDate(_lastPayment, w);
            if ((mask & (1L << 32)) != 0)
                w.writeByte((byte)_Language);
            if ((mask & (1 << 23)) != 0)
                w.writeNotNullStr(_PaymentId);
            if ((mask & (1 << 24)) != 0)
                w.writeNotNullStr(_ContactPerson);
            if ((mask & (1 << 25)) != 0)
                w.writeNotNullStr(_ContactEmail);
            if ((mask & (1 << 26)) != 0)
                w.writeNotNullStr(_MobilPhone);

            if ((mask & (1 << 29)) != 0)
                w.writeNotNullStr(_DeliveryAddress1);
            if ((mask & (1 << 30)) != 0)
                w.writeNotNullStr(_DeliveryAddress2);
            if ((mask & (1L << 31)) != 0)
                w.writeNotNullStr(_DeliveryAddress3);

            if ((mask & (1L << 46)) != 0)
                w.writeNotNullStr(_DeliveryName);
            if ((mask & (1L << 47)) != 0)
                w.writeNotNullStr(_DeliveryZipCode);
            if ((mask & (1L << 48)) != 0)
                w.writeNotNullStr(_DeliveryCity);
            if ((mask & (1L << 42)) != 0)
                w.writeNum(_Interests);
            if ((mask & (1L << 43)) != 0)
                w.writeNum(_Products);
            if ((mask & (1L << 50)) != 0)
                w.writeByte(AttachmentFlags);
            if ((mask & (1L << 52)) != 0)
                w.writeNotNullStr(_SWIFT);
            if ((mask & (1L << 54)) != 0)
                StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            if ((mask & (1L << 55)) != 0)
                w.writeNotNullStr(_OurAccount);
            if ((mask & (1L << 56)) != 0)
                w.writeNotNullStr(_VatNumber);
            if ((mask & (1L << 57)) != 0)
                w.writeNotNullStr(_Www);
            if ((mask & (1L << 58)) != 0)
                Streaming.writeMoney(_PaymentFee, w);
            if ((mask2 & (1)) != 0)
                w.writeNotNullStr(_RefInPayment);
            if ((mask2 & (1 << 2)) != 0)
                w.writeNotNullStr(_DeliveryId);
            // The creation date has no mask bit; every format 12 stream carries it at this
            // position.
            if (SaveVersion >= 12)
                Streaming.writeSmallDate(_Created, w);

            // Remembering this row lets the next saveFields on this writer omit shared fields that
            // are unchanged from it.
            if (SaveVersion >= 11)
                w.clientParm2 = this;

            // Set before packing, so that UserFieldDef below looks up the definitions for the
            // writer's company.
            _CompanyId = w.CompanyId;

            // Unpacked user fields are repacked against the current definitions and then released
            // after writing, and a null pack result is written as a single 0 byte. When no row was
            // unpacked, the original packed bytes go out unchanged.
            if (userFields != null)
            {
                var packed = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (packed != null)
                {
                    w.writeBytes(packed);
                    packed.Release();
                }
                else
                    w.writeByte(0);
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Reads a record written by saveFields in format 9 to 12, field by field in the writer's
        /// order. Each string is read with the matching value of the cached copy of this row and a
        /// maximum length. A field missing from the mask either takes the previous record's value,
        /// for shared fields, or is reset to null or zero, for per-row fields.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any other format version goes to VersionException.Exit before any field is read.
            if (SavedWithVersion < 9 || SavedWithVersion > 12)
                VersionException.Exit(this, SavedWithVersion);

            // The company comes from the reader, so Company.GetRecordFromCache below searches the
            // right company.
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();

            // The previous record on this reader, or else a fresh instance of the same concrete
            // type whose default values are used for skipped shared fields on the first row.
            var orgRec = r.clientParm2 as DCAccount ?? (DCAccount)Activator.CreateInstance(GetType());
            // The cached copy of the same row, looked up as Debtor when __DCType() is 1 and as
            // Creditor otherwise. When nothing is cached, the record itself is used.
            var cachedRec = (DCAccount)Company.GetRecordFromCache(_CompanyId, (__DCType() == 1 ? typeof(Debtor) : typeof(Creditor)), _RowId) ?? this;

            _Account = Streaming.readString(r, cachedRec._Account, 20);
            _Name = Streaming.readString(r, cachedRec._Name, 60);

            long mask = r.readNum();
            int mask2;
            // mask2 is present only when bit 59 is set; otherwise all of its bits read as 0.
            if ((mask & (1L << 59)) != 0)
                mask2 = (int)r.readNum();
            else
                mask2 = 0;

            // Per-row strings such as the address lines become null when their bit is clear.
            // Shared fields such as city and zip code instead keep the previous record's value.
            if ((mask & (1 << 1)) != 0)
                _Address1 = Streaming.readString(r, cachedRec._Address1, 60);
            else
                _Address1 = null;
            if ((mask & (1 << 2)) != 0)
                _Address2 = Streaming.readString(r, cachedRec._Address2, 60);
            else
                _Address2 = null;
            if ((mask & (1 << 3)) != 0)
                _Address3 = Streaming.readString(r, cachedRec._Address3, 60);
            else
                _Address3 = null;
            if ((mask & (1 << 4)) != 0)
                _City = Streaming.readString(r, cachedRec._City, 30);
            else
                _City = orgRec._City;
            if ((mask & (1 << 5)) != 0)
                _Phone = Streaming.readString(r, cachedRec._Phone, 20);
            else
                _Phone = null;
            if ((mask & (1 << 6)) != 0)
                _ZipCode = Streaming.readString(r, cachedRec._ZipCode, 12);
            else
                _ZipCode = orgRec._ZipCode;

            if ((mask2 & (1 << 5)) != 0)
                _EORI = Streaming.readString(r, cachedRec._EORI, 20);
            else
                _EORI = null;

            // From format 11 on, the country follows mask2 bit 1 and falls back to the previous
            // record. Older streams always hold a number here, which is narrowed to a byte.
            if (SavedWithVersion >= 11)
            {
                if ((mask2 & 2) != 0)
                    _Country = (CountryCode)r.readByte();
                else
                    _Country = orgRec._Country;
            }
            else
                _Country = (CountryCode)(byte)r.readNum();

            if ((mask & (1 << 7)) != 0)
                _Currency = (Currencies)r.readByte();
            else
                _Currency = orgRec._Currency;
            if ((mask & (1 << 8)) != 0)
                _PriceGroup = Streaming.readByteNull(r);
            else
                _PriceGroup = orgRec._PriceGroup;

            // _Flags is always present in the stream, so all eight bool options are replaced on
            // every load.
            _Flags = r.readByte();

            if ((mask & (1L << 34)) != 0)
                _DeliveryCountry = (CountryCode)r.readByte();
            else
                _DeliveryCountry = orgRec._DeliveryCountry;

            if ((mask & (1 << 9)) != 0)
                _VatZone = (VatZones)r.readByte();
            else
                _VatZone = orgRec._VatZone;

            if ((mask & (1 << 10)) != 0)
                _EndDiscountPct = Streaming.readMoney(r);
            else
                _EndDiscountPct = orgRec._EndDiscountPct;

            if ((mask & (1 << 11)) != 0)
                _PaymentMethod = (PaymentTypes)r.readByte();
            else
                _PaymentMethod = orgRec._PaymentMethod;

            // Key references resolve against debtor tables when __DCType() is 1 and against
            // creditor tables otherwise. The D2C account points at the opposite kind.
            if (__DCType() == 1)
            {
                if ((mask & (1 << 12)) != 0)
                    _PriceList = Streaming.ReadKeyStr(r, typeof(DebtorPriceList));
                else
                    _PriceList = orgRec._PriceList;
                if ((mask & (1 << 13)) != 0)
                    _InvoiceAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
                else
                    _InvoiceAccount = null;

                // Before format 11 the group is always present in the stream, so it is read
                // regardless of bit 28.
                if ((mask & (1L << 28)) != 0 || SavedWithVersion < 11)
                    _Group = Streaming.ReadKeyStr(r, typeof(DebtorGroup));
                else
                    _Group = orgRec._Group;

                if ((mask & (1L << 33)) != 0)
                    _LayoutGroup = Streaming.ReadKeyStr(r, typeof(DebtorLayoutGroup));
                else
                    _LayoutGroup = orgRec._LayoutGroup;

                // Without mask2 bit 3, _D2CAccount keeps whatever value this instance already had.
                if ((mask2 & (1 << 3)) != 0)
                    _D2CAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            }
            else
            {
                if ((mask & (1 << 12)) != 0)
                    _PriceList = Streaming.ReadKeyStr(r, typeof(CreditorPriceList));
                else
                    _PriceList = orgRec._PriceList;
                if ((mask & (1 << 13)) != 0)
                    _InvoiceAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
                else
                    _InvoiceAccount = null;

                if ((mask & (1L << 28)) != 0 || SavedWithVersion < 11)
                    _Group = Streaming.ReadKeyStr(r, typeof(CreditorGroup));
                else
                    _Group = orgRec._Group;

                if ((mask & (1L << 33)) != 0)
                    _LayoutGroup = Streaming.ReadKeyStr(r, typeof(CreditorLayoutGroup));
                else
                    _LayoutGroup = orgRec._LayoutGroup;

                if ((mask2 & (1 << 3)) != 0)
                    _D2CAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
            }


            // The remaining shared key fields follow the same pattern: read when their bit is set,
            // otherwise copied from the previous record.
            if ((mask & (1L << 41)) != 0)
                _Withholding = Streaming.ReadKeyStr(r, typeof(Withholding));
            else
                _Withholding = orgRec._Withholding;

            if ((mask & (1 << 14)) != 0)
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            else
                _Vat = orgRec._Vat;
            if ((mask & (1 << 15)) != 0)
                _VatOperation = Streaming.ReadKeyStr(r, typeof(GLVatType));
            else
                _VatOperation = orgRec._VatOperation;

            if ((mask & (1 << 16)) != 0)
                _Payment = Streaming.ReadKeyStr(r, typeof(PaymentTerm));
            else
                _Payment = orgRec._Payment;
            if ((mask & (1L << 36)) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = orgRec._Dim1;
            if ((mask & (1L << 37)) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = orgRec._Dim2;
            if ((mask & (1L << 38)) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = orgRec._Dim3;
            if ((mask & (1L << 39)) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = orgRec._Dim4;
            if ((mask & (1L << 40)) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = orgRec._Dim5;
            if ((mask & (1 << 17)) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = orgRec._Employee;
            if ((mask & (1 << 18)) != 0)
                _ItemNameGroup = Streaming.ReadKeyStr(r, typeof(InvItemNameGroup));
            else
                _ItemNameGroup = orgRec._ItemNameGroup;
            // Posting account, CRM group, payment format and product category are per-row fields,
            // so they become null when absent rather than inherited.
            if ((mask & (1L << 35)) != 0)
                _PostingAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            else
                _PostingAccount = null;
            if ((mask & (1L << 44)) != 0)
                _CrmGroup = Streaming.ReadKeyStr(r, typeof(CrmGroup));
            else
                _CrmGroup = null;
            if ((mask & (1L << 45)) != 0)
                _Shipment = Streaming.ReadKeyStr(r, typeof(ShipmentType));
            else
                _Shipment = orgRec._Shipment;

            if ((mask & (1L << 49)) != 0)
                _PaymentFormat = Streaming.ReadKeyStr(r, typeof(CreditorPaymentFormat));
            else
                _PaymentFormat = null;
            if ((mask & (1L << 51)) != 0)
                _DeliveryTerm = Streaming.ReadKeyStr(r, typeof(DeliveryTerm));
            else
                _DeliveryTerm = orgRec._DeliveryTerm;
            if ((mask & (1L << 53)) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            else
                _PrCategory = null;
            if ((mask2 & (1 << 4)) != 0)
                _LineDiscountPct = Streaming.readMoney(r);
            else
                _LineDiscountPct = 0;

            // The balance is always read, and the overdue amount only when the balance is nonzero,
            // mirroring the single 0 byte the writer emits for a zero balance.
            _CurBalance = StreamingManager.readMoney(r);
            if (_CurBalance != 0d)
                _Overdue = StreamingManager.readMoney(r);
            else
                _Overdue = 0d;
            // Without bit 7 no currency pair was written, and the currency balance fields keep
            // their current values.
            if ((mask & (1 << 7)) != 0)
            {
                _CurBalanceCur = StreamingManager.readMoney(r);
                if (_CurBalanceCur != 0d)
                    _OverdueCur = StreamingManager.readMoney(r);
                else
                    _OverdueCur = 0d;
            }

            // These fields are cleared first because the reads below assign them only when their
            // bit is set.
            AttachmentFlags = 0; _CreditMax = 0; _LastInvoice = _lastPayment = DateTime.MinValue;
            _Products = 0; _Interests = 0;

            if ((mask & (1 << 20)) != 0)
                _LegalIdent = Streaming.readString(r, cachedRec._LegalIdent, 20);
            else
                _LegalIdent = null;
            if ((mask & (1 << 27)) != 0)
                _EAN = Streaming.readString(r, cachedRec._EAN, 13);
            else
                _EAN = null;

            if ((mask & (1 << 19)) != 0)
                _CreditMax = Streaming.readMoneyNull(r);
            if ((mask & (1 << 0)) != 0)
                _InvoiceEmail = Streaming.readString(r, cachedRec._InvoiceEmail, 60);
            else
                _InvoiceEmail = null;
            if ((mask & (1 << 21)) != 0)
                _LastInvoice = Streaming.readSmallDateNull(r);
            if ((mask & (1 << 22)) != 0)
                _lastPayment = Streaming.readSmallDateNull(r);
            if ((mask & (1L << 32)) != 0)
                _Language = (Language)r.readByte();
            else
                _Language = orgRec._Language;
            if ((mask & (1 << 23)) != 0)
                _PaymentId = Streaming.readString(r, cachedRec._PaymentId, 50);
            else
                _PaymentId = null;
            if ((mask & (1 << 24)) != 0)
                _ContactPerson = Streaming.readString(r, cachedRec._ContactPerson, 30);
            else
                _ContactPerson = null;
            if ((mask & (1 << 25)) != 0)
                _ContactEmail = Streaming.readString(r, cachedRec._ContactEmail, 60);
            else
                _ContactEmail = null;
            if ((mask & (1 << 26)) != 0)
                _MobilPhone = Streaming.readString(r, cachedRec._MobilPhone, 20);
            else
                _MobilPhone = null;
            if ((mask & (1 << 29)) != 0)
                _DeliveryAddress1 = Streaming.readString(r, cachedRec._DeliveryAddress1, 60);
            else
                _DeliveryAddress1 = null;
            if ((mask & (1 << 30)) != 0)
                _DeliveryAddress2 = Streaming.readString(r, cachedRec._DeliveryAddress2, 60);
            else
                _DeliveryAddress2 = null;
            if ((mask & (1L << 31)) != 0)
                _DeliveryAddress3 = Streaming.readString(r, cachedRec._DeliveryAddress3, 60);
            else
                _DeliveryAddress3 = null;

            if ((mask & (1L << 46)) != 0)
                _DeliveryName = Streaming.readString(r, cachedRec._DeliveryName, 60);
            else
                _DeliveryName = null;
            if ((mask & (1L << 47)) != 0)
                _DeliveryZipCode = Streaming.readString(r, cachedRec._DeliveryZipCode, 12);
            else
                _DeliveryZipCode = null;
            if ((mask & (1L << 48)) != 0)
                _DeliveryCity = Streaming.readString(r, cachedRec._DeliveryCity, 30);
            else
                _DeliveryCity = null;

            // Interest and product sets are raw numbers, left at the 0 set above when their bit is
            // absent.
            if ((mask & (1L << 42)) != 0)
                _Interests = r.readNum();
            if ((mask & (1L << 43)) != 0)
                _Products = r.readNum();
            if ((mask & (1L << 50)) != 0)
                AttachmentFlags = r.readByte();
            if ((mask & (1L << 52)) != 0)
                _SWIFT = Streaming.readString(r, cachedRec._SWIFT, 11);
            else
                _SWIFT = null;
            if ((mask & (1L << 54)) != 0)
                _UpdatedAt = StreamingManager.readSmallDateTime(r);
            if ((mask & (1L << 55)) != 0)
                _OurAccount = Streaming.readString(r, cachedRec._OurAccount, 20);
            else
                _OurAccount = null;
            if ((mask & (1L << 56)) != 0)
                _VatNumber = Streaming.readString(r, cachedRec._VatNumber, 20);
            else
                _VatNumber = null;
            if ((mask & (1L << 57)) != 0)
                _Www = Streaming.readString(r, cachedRec._Www, 60);
            else
                _Www = null;
            if ((mask & (1L << 58)) != 0)
                _PaymentFee = Streaming.readMoney16(r);
            if ((mask2 & 1) != 0)
                _RefInPayment = Streaming.readString(r, cachedRec._RefInPayment, 30);
            else
                _RefInPayment = null;
            if ((mask2 & (1 << 2)) != 0)
                _DeliveryId = Streaming.readString(r, cachedRec._DeliveryId, 20);
            else
                _DeliveryId = null;
            // The creation date exists only in format 12 streams and is otherwise left unchanged.
            if (SavedWithVersion >= 12)
                _Created = Streaming.readSmallDate(r);

            bool same;
            // The cached record's user fields are reused only when the bytes are unchanged
            // and the reader is not for internal use. Otherwise they are unpacked again from
            // _CustomFields when first needed.
            _CustomFields = Streaming.readBytes(cachedRec._CustomFields, r, out same);
            if (!r.InternalUse & same)
                userFields = cachedRec.userFields;
            else
                userFields = null;

            // From format 11 on, the next row is compared with this one. For older streams the
            // reader keeps the same previous record, which on the first row is the fresh default
            // instance created above.
            r.clientParm2 = SavedWithVersion >= 11 ? (object)this : orgRec;
        }

        /// <summary>
        /// Uses the unpacked row when it exists. Otherwise it unpacks through UserField only if
        /// packed bytes exist, and returns null for a record with no user fields.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            return _CustomFields != null ? UserField[index] : null;
        }

        public long GetUserFieldInt64(int index)
        {
            // When there is neither an unpacked row nor packed bytes, the typed getters pass null
            // to the TableFieldDataRowBase helper, so no row is created just to read a value.
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public Boolean GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public String GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        /// <summary>
        /// Name-based overloads resolve the index through GetUserFieldIndex for this company and
        /// ClassId, then call the index overload.
        /// </summary>
        public long GetUserFieldInt64(string Name)
        {
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }

        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }

        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }

        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }

        public Single GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }

        public Boolean GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }

        public String GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }

        public void SetUserFieldInt64(string Name, long value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldSingle(string Name, Single value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldBoolean(string Name, Boolean value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldString(string Name, String value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// If nothing is unpacked, the value is the default (0 here) and there are no packed bytes,
        /// the call does nothing, so a record without user fields allocates no row. For example,
        /// SetUserFieldInt64(3, 0) on such a record is skipped, while SetUserFieldInt64(3, 7)
        /// creates the row through UserField.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// DateTime.MinValue counts as the default date here.
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// A null value counts as the default here.
        /// </summary>
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, Boolean value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != false || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// Null and empty strings both count as the default here.
        /// </summary>
        public void SetUserFieldString(int index, String value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            return ClassId();
        }

        public TableField[] UserFieldDef()
        {
            // Definitions depend on _CompanyId and ClassId, so a record must have its company set
            // before its user fields are used.
            return TableFieldDataRow.GetFieldDef(_CompanyId, ClassId());
        }

        public Int32 GetUserFieldIndex(String Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, ClassId(), Name);
        }

        /// <summary>
        /// Unlike the typed getters, this method and SetUserField always go through UserField and
        /// so create the row on first use.
        /// </summary>
        public object GetUserField(String Name)
        {
            return TableField.GetUserField(_CompanyId, ClassId(), UserField, Name);
        }

        public Boolean SetUserField(String Name, object value)
        {
            return TableField.SetUserField(_CompanyId, ClassId(), UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<UserDefinedField> UserFields
        {
            get { return UserFieldDef(); }
        }

        /// <summary>
        /// Replaces the unpacked row, so saveFields packs these values instead of writing
        /// _CustomFields.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }

        public TableFieldDataRow UserField
        {
            // Unpacks _CustomFields with this record's company and ClassId on first access and
            // keeps the row in userFields.
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, ClassId())); }
            set { userFields = value; }
        }

        public double Balance { get { return _CurBalance; } }
        public string Address { get { return _Address1; } }

        /// <summary>
        /// The setter fills only an unset company. Once nonzero, _CompanyId changes within this
        /// class only through SetMaster, saveFields, loadFields or CopyFrom(CrmProspect).
        /// </summary>
        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get
            {
                return _RowId;
            }
            set
            {
                _RowId = value;
            }
        }

        /// <summary>
        /// Overwrites all eight option bits at once.
        /// </summary>
        public void SetFlags(byte Flags)
        {
            this._Flags = Flags;
        }

        /// <summary>
        /// Carries a prospect's address, contact, VAT, dimension and grouping fields into the
        /// account. The prospect's group becomes the CRM group, and the prospect's company id is
        /// taken over as well.
        /// </summary>
        public void CopyFrom(CrmProspect prospect)
        {
            this._Name = prospect._Name;
            this._Address1 = prospect._Address1;
            this._Address2 = prospect._Address2;
            this._Address3 = prospect._Address3;
            this._City = prospect._City;
            this._ZipCode = prospect._ZipCode;
            this._LegalIdent = prospect._LegalIdent;
            this._EAN = prospect._EAN;
            this._Country = prospect._Country;
            this._VatZone = prospect._VatZone;
            this._Currency = prospect._Currency;
            this._ContactEmail = prospect._ContactEmail;
            this._ContactPerson = prospect._ContactPerson;
            this._Phone = prospect._Phone;
            this._MobilPhone = prospect._MobilPhone;
            this._InvoiceEmail = prospect._InvoiceEmail;
            this._Dim1 = prospect._Dim1;
            this._Dim2 = prospect._Dim2;
            this._Dim3 = prospect._Dim3;
            this._Dim4 = prospect._Dim4;
            this._Dim5 = prospect._Dim5;
            this._EAN = prospect._EAN;
            this._Employee = prospect._Employee;
            this._ItemNameGroup = prospect._ItemNameGroup;
            this._Language = prospect._Language;
            this._LayoutGroup = prospect._LayoutGroup;
            this._Products = prospect._Products;
            this._Interests = prospect._Interests;
            this._PriceGroup = prospect._PriceGroup;
            this._PriceList = prospect._PriceList;
            this._CrmGroup = prospect._Group;
            this._CompanyId = prospect.CompanyId;
        }
    }
}
