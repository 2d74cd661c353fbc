/*
 * Streams company groups. CompanyGroup writes a header of row number, setup type, flags and name,
 * followed by an opaque _Data byte block. DCLayoutGroup fills that block with bank details and
 * then, depending on the setup type, either sales layout, report and email names or purchase
 * report and email names. Saving builds the block first and then calls the base save; loading
 * calls the base load first so the block exists, then parses it in the order it was written.
 * Optional sections start with a flag byte that tells the reader how many of the trailing strings
 * follow.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    /// <summary>
    /// The block always holds the bank fields; __SetupType() then picks a sales or purchase
    /// section, and fields outside the chosen section are neither written nor read.
    /// </summary>
    public class DCLayoutGroup : CompanyGroup
    {
        /// <summary>
        /// _NationalBank, _SWIFT, _IBAN and _FIK open every block whatever the setup type;
        /// _BankName sits in a trailing section that exists only from save version 8.
        /// </summary>
        public string _NationalBank;
        public string _BankName;
        public string _SWIFT;
        public string _IBAN;
        public string _FIK;
        public string _Invoice;
        public string _Creditnote;
        public string _Packnote;
        public string _OrderConfirmation;
        public string _Offer;
        public string _InvoiceRep;
        public string _CreditnoteRep;
        public string _PacknoteRep;
        public string _OrderConfirmationRep;
        public string _OfferRep;
        public string _StatementRep;
        public string _StatementCurRep;
        public string _CollectionRep;
        public string _InterestNoteRep;
        public string _InterestNoteCurRep;
        public string _CollectionCurRep;
        public string _PickingListRep;
        public string _InvoiceEmail;
        public string _CreditnoteEmail;
        public string _PacknoteEmail;
        public string _OrderConfirmationEmail;
        public string _OfferEmail;
        public string _StatementEmail;
        public string _StatementCurEmail;
        public string _CollectionEmail;
        public string _InterestNoteEmail;
        public string _PurchaseOrderRep;
        public string _PurchaseRequisitionRep;
        public string _PurchasePacknoteRep;
        public string _PurchaseRequestRep;
        public string _PurchaseInvoiceRep;
        public string _PurchaseCreditnoteRep;
        public string _PurchaseOrderEmail;
        public string _PurchaseRequisitionEmail;
        public string _PurchasePacknoteEmail;
        public string _PurchaseRequestEmail;
        public string _PurchaseInvoiceEmail;
        public string _PurchaseCreditnoteEmail;
        public string _PhotoAttachmentGroup;

        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            // Group-specific fields go into a separate buffer tied to the writer's company; it
            // becomes _Data, which the base class writes as one byte block.
            StreamingManagerReuse w = StreamingManagerReuse.Create(wOrg.CompanyId);

            Streaming.writeString(this._NationalBank, w);
            Streaming.writeString(this._SWIFT, w);
            Streaming.writeString(this._IBAN, w);
            Streaming.writeString(this._FIK, w);
            // loadFields branches on the same value, and the base load rejects a stored type that
            // differs, so a record must be loaded into an object of the setup type it was saved
            // from.
            var SetupType = this.__SetupType();
            if (SetupType == (byte)GroupType.DCLayout)
            {
                Streaming.writeString(_Invoice, w);
                Streaming.writeString(_Creditnote, w);
                Streaming.writeString(_Packnote, w);
                Streaming.writeString(_OrderConfirmation, w);
                Streaming.writeString(_Offer, w);
                Streaming.writeString(_InvoiceRep, w);
                Streaming.writeString(_CreditnoteRep, w);
                Streaming.writeString(_PacknoteRep, w);
                Streaming.writeString(_OrderConfirmationRep, w);
                Streaming.writeString(_OfferRep, w);
                if (SaveVersion >= 2)
                {
                    Streaming.writeString(_StatementRep, w);
                    Streaming.writeString(_CollectionRep, w);
                    Streaming.writeString(_InterestNoteRep, w);
                    Streaming.writeString(_StatementCurRep, w);
                }

                if (SaveVersion >= 3)
                {
                    // The flag sets how far the optional tail goes: 2 means nine emails plus the
                    // photo group, 3 adds the two currency report names, and 4 also adds the
                    // picking list report. For example, SaveVersion 7 with _PickingListRep null
                    // gives 3, and SaveVersion 5 gives 2.
                    byte bitSave;
                    if (SaveVersion >= 7 && _PickingListRep != null)
                        bitSave = 4;
                    else if (SaveVersion >= 6)
                        bitSave = 3;
                    else
                        bitSave = 2;

                    w.write(bitSave); // version rules for compare

                    Streaming.writeString(_InvoiceEmail, w);
                    Streaming.writeString(_CreditnoteEmail, w);
                    Streaming.writeString(_PacknoteEmail, w);
                    Streaming.writeString(_OrderConfirmationEmail, w);
                    Streaming.writeString(_OfferEmail, w);
                    Streaming.writeString(_StatementEmail, w);
                    Streaming.writeString(_CollectionEmail, w);
                    Streaming.writeString(_InterestNoteEmail, w);
                    Streaming.writeString(_StatementCurEmail, w);
                    Streaming.writeString(_PhotoAttachmentGroup, w);
                    if (bitSave >= 3)
                    {
                        Streaming.writeString(_InterestNoteCurRep, w);
                        Streaming.writeString(_CollectionCurRep, w);
                    }
                    if (bitSave >= 4)
                    {
                        Streaming.writeString(_PickingListRep, w);
                    }
                }
            }
            else if (SetupType == (byte)GroupType.Purchase)
            {
                if (SaveVersion >= 5)
                {
                    // The purchase flag works as follows: 1 means only the eight order,
                    // requisition, packnote and request strings, 3 adds the invoice report, and 4
                    // adds the invoice report, the credit note report and two emails. For example,
                    // SaveVersion 9 with only _PurchaseInvoiceEmail set gives 4 and twelve
                    // strings, while SaveVersion 6 with _PurchaseInvoiceRep null gives 1 and eight
                    // strings. Below version 5 the whole section, flag included, is left out.
                    byte bitSave;
                    if (SaveVersion >= 9 && (_PurchaseCreditnoteRep != null || _PurchaseCreditnoteEmail != null || _PurchaseInvoiceEmail != null))
                        bitSave = 4;
                    else if (SaveVersion >= 6)
                    {
                        if (_PurchaseInvoiceRep != null)
                            bitSave = 3;
                        else
                            bitSave = 1;
                    }
                    else
                        bitSave = 1;
                    w.write(bitSave);
                    Streaming.writeString(_PurchaseOrderRep, w);
                    Streaming.writeString(_PurchaseRequisitionRep, w);
                    Streaming.writeString(_PurchasePacknoteRep, w);
                    Streaming.writeString(_PurchaseRequestRep, w);

                    Streaming.writeString(_PurchaseOrderEmail, w);
                    Streaming.writeString(_PurchaseRequisitionEmail, w);
                    Streaming.writeString(_PurchasePacknoteEmail, w);
                    Streaming.writeString(_PurchaseRequestEmail, w);
                    if (bitSave >= 3)
                        Streaming.writeString(_PurchaseInvoiceRep, w);
                    if (bitSave >= 4)
                    {
                        Streaming.writeString(_PurchaseCreditnoteRep, w);
                        Streaming.writeString(_PurchaseInvoiceEmail, w);
                        Streaming.writeString(_PurchaseCreditnoteEmail, w);
                    }
                }
            }
            // From version 8, a trailing section with its own flag byte, here 1, carries the bank
            // name; the reader takes the name only when that flag is at least 1.
            if (SaveVersion >= 8)
            {
                w.write((byte)1); // version rules for compare
                Streaming.writeString(_BankName, w);
            }
            w.writeByte0();

            // _Data must be set before base.saveFields runs, because the base writes _Data as its
            // last field; calling the base first would stream the previous block.
            this._Data = w.ToByteArrayAndExit((byte)0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            // This must run first: it reads the header and fills _Data, which the reader below
            // then parses.
            base.loadFields(rOrg, SavedWithVersion);
            StreamingManagerReuse r = StreamingManagerReuse.Create(this._Data, rOrg.CompanyId);
            _NationalBank = r.readString();
            _SWIFT = r.readString();
            _IBAN = r.readString();
            _FIK = r.readString();

            var SetupType = __SetupType();
            if (SetupType == (byte)GroupType.DCLayout)
            {
                _Invoice = r.readString();
                _Creditnote = r.readString();
                _Packnote = r.readString();
                _OrderConfirmation = r.readString();
                _Offer = r.readString();
                _InvoiceRep = r.readString();
                _CreditnoteRep = r.readString();
                _PacknoteRep = r.readString();
                _OrderConfirmationRep = r.readString();
                _OfferRep = r.readString();
                if (SavedWithVersion >= 2)
                {
                    _StatementRep = r.readString();
                    _CollectionRep = r.readString();
                    _InterestNoteRep = r.readString();
                    _StatementCurRep = r.readString();
                }

                // This byte is read for every sales-layout record, even one saved below version 3
                // where the save wrote no flag; in that case the SavedWithVersion >= 3 test keeps
                // the email strings from being read.
                var whatToRead = r.readByte();
                if (whatToRead >= 1 && SavedWithVersion >= 3)
                {
                    _InvoiceEmail = r.readString();
                    _CreditnoteEmail = r.readString();
                    _PacknoteEmail = r.readString();
                    _OrderConfirmationEmail = r.readString();
                    _OfferEmail = r.readString();
                    _StatementEmail = r.readString();
                    _CollectionEmail = r.readString();
                    _InterestNoteEmail = r.readString();
                    _StatementCurEmail = r.readString();
                    // A flag of 1 ends after the nine email strings; a flag of 2 or more also
                    // carries the photo attachment group.
                    if (whatToRead >= 2)
                        _PhotoAttachmentGroup = r.readString();
                    if (whatToRead >= 3)
                    {
                        _InterestNoteCurRep = r.readString();
                        _CollectionCurRep = r.readString();
                    }
                    if (whatToRead >= 4)
                    {
                        _PickingListRep = r.readString();
                    }
                }
            }
            else if (SetupType == (byte)GroupType.Purchase)
            {
                if (SavedWithVersion >= 5)
                {
                    var whatToRead = r.readByte();
                    _PurchaseOrderRep = r.readString();
                    _PurchaseRequisitionRep = r.readString();
                    _PurchasePacknoteRep = r.readString();
                    _PurchaseRequestRep = r.readString();

                    _PurchaseOrderEmail = r.readString();
                    _PurchaseRequisitionEmail = r.readString();
                    _PurchasePacknoteEmail = r.readString();
                    _PurchaseRequestEmail = r.readString();
                    if (whatToRead >= 3)
                        _PurchaseInvoiceRep = r.readString();
                    if (whatToRead >= 4)
                    {
                        _PurchaseCreditnoteRep = r.readString();
                        _PurchaseInvoiceEmail = r.readString();
                        _PurchaseCreditnoteEmail = r.readString();
                    }
                }
            }
            if (SavedWithVersion >= 8)
            {
                var whatToRead = r.readByte();
                if (whatToRead >= 1)
                    _BankName = r.readString();
            }
            // Fields beyond the last section present in the data are not assigned, so they keep
            // whatever values this object already held.
            r.Release();
        }
        /// <summary>
        /// Each non-null bank field is copied onto the company; where the group's value is null the
        /// company keeps its own, and an empty string, being non-null, does overwrite.
        /// </summary>
        public void SetCompanyBank(Company Comp)
        {
            if (_FIK != null)
                Comp._FIK = _FIK;
            if (_SWIFT != null)
                Comp._SWIFT = _SWIFT;
            if (_IBAN != null)
                Comp._IBAN = _IBAN;
            if (_NationalBank != null)
                Comp._NationalBank = _NationalBank;
            if (_BankName != null)
                Comp._BankName = _BankName;
        }

    }
    public abstract class CompanyGroup : TorlatecStreamableEntity
    {
        private int _CompanyId;
        private short _RowNo;
        /// <summary>
        /// The row number is stored as a short, so the setter keeps only the low 16 bits; for
        /// example, 40000 becomes -25536.
        /// </summary>
        public int RowId {
            get { return (int)_RowNo; }
            set { _RowNo = (short)value; }
        }

        public string _Name;
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Name";} }

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get => false; set { } }
        public bool HasDocs { get => false; set { } }
        public object Attachment { get; set; }

        protected internal byte[] _Data;
        protected internal byte _Flags;

        /// <summary>
        /// This is bit 0 of _Flags; the setter clears that bit and sets it from the value, leaving
        /// the other flag bits unchanged.
        /// </summary>
        public bool _Default
        {
            get { return (_Flags & 0x01) != 0; }
            set { _Flags = (byte)((_Flags & (~0x01)) | (value ? 0x01 : 0)); }
        }

        /// <summary>
        /// Once either side has a non-zero row number, groups match on row number and setup type
        /// together; two groups that both have row 0 fall back to base.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            CompanyGroup g = obj as CompanyGroup;
            if (g != null && (g._RowNo != 0 || _RowNo != 0))
                return _RowNo == g._RowNo && this.__SetupType() == g.__SetupType();
            return base.Equals(obj);
        }

        /// <summary>
        /// Equal groups share row and setup type, so they hash alike. For example, row 3 with setup
        /// type 0 gives 3 * 160 = 480, and any group with row 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowNo * this.ClassId();
        }

        /// <summary>
        /// Maps the client API version to a save version: 81 and up gives 9, 77 gives 8, 68 gives
        /// 7, 66 gives 6, 54 gives 5, 47 gives 3, and anything lower gives 2. Version 4 is never
        /// produced; for example, API 70 yields 7.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion >= 81 ? 9 : ClientAPIVersion >= 77 ? 8 : ClientAPIVersion >= 68 ? 7 : ClientAPIVersion >= 66 ? 6 : ClientAPIVersion >= 54 ? 5 : ClientAPIVersion >= 47 ? 3 : 2;
        }
        public int ClassId()
        {
            return __SetupType() + 160;
        }
        public virtual void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(this.__SetupType());
            w.write(_Flags);
            w.write(_Name);
            Streaming.writeBytes(_Data, w);
        }

        public virtual void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 2 through 9 are accepted, which is the range Version can return.
            if (SavedWithVersion < 2 || SavedWithVersion > 9)
            {
                VersionException.Exit(this, SavedWithVersion);
            }
            this._CompanyId = r.CompanyId;
            this._RowNo = StreamingManager.readShortId(r);
            if (r.readByte() != this.__SetupType())
                VersionException.Exit(this, SavedWithVersion);
            this._Flags = r.readByte();
            this._Name = Streaming.readString(r, _Name, 30);
            this._Data = Streaming.readBytes(r);
        }

        public virtual byte __SetupType() { return (byte)0; }
        /// <summary>
        /// The setter takes effect only while the id is still 0, so the first assigned company
        /// wins; loadFields sets the field directly from the reader instead.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) this._CompanyId = value; } }
    }
}
