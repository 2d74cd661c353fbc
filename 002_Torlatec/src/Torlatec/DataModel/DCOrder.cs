/*
 * Holds the stored state of an order record and streams it in a compact binary form; the order
 * kind comes from the virtual __DCType, which is 0 in this base class. saveFields writes RowId and
 * OrderNumber, then a long presence mask sf and, when sf bit 64 says so, an int mask sfx, then
 * only the flagged values in a fixed sequence. loadFields reads that same sequence back, so the
 * two methods must change in step, and newer fields are gated by SaveVersion. SetMaster and
 * CopyFrom seed an order from a related entity or an invoice. User-defined fields stay as raw
 * bytes in _CustomFields until a TableFieldDataRow is built from them on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.DataModel.Streaming;

namespace Torlatec.DataModel
{
    public abstract partial class DCOrder : TorlatecStreamableEntity, ITableFieldData, IRowId, Script.parser.ObjectWithUserDefinedFields
    {
        /// <summary>
        /// Always 0 here. Subclasses report their kind by overriding __DCType, and that kind
        /// selects the class ids, the branches of SetMaster and the debtor or creditor key tables
        /// in loadFields.
        /// </summary>
        const byte _DCType = 0;
        /// <summary>
        /// Written directly by SetMaster, loadFields, saveFields and CopyFrom. The CompanyId
        /// property can set it only while it is still 0.
        /// </summary>
        int _CompanyId;
        int _RowId;
        public string _DCAccount;
        public string _Group;
        /// <summary>
        /// The API key KeyStr is this number as decimal text.
        /// </summary>
        public int _OrderNumber;
        public int _LastPackNote;
        public int _RelatedOrder;
        /// <summary>
        /// Kept as a string. Save versions below 15 stream it as a number made only of its digits.
        /// </summary>
        public string _VoidInvoice;
        public double _EndDiscountPct;
        public double _OrderTotal;
        public double _TotalQty;
        public double _CostValue;
        public double _SalesValue;
        public double _ProjectTotal;
        public double _ProjectCost;
        public double _ProjectRevenueWork;
        public double _ProjectRevenueItem;
        public double _ProjectRevenueOutlay;
        /// <summary>
        /// A value of 0 sets no currency bit in the stream, and then no exchange rate is written
        /// either.
        /// </summary>
        public Currencies _Currency;
        public int _Lines;
        public string _DeliveryName;
        public string _DeliveryAddress1;
        public string _DeliveryAddress2;
        public string _DeliveryAddress3;
        public string _DeliveryZipCode;
        public string _DeliveryCity;
        public CountryCode _DeliveryCountry;
        public string _YourRef;
        public string _Requisition;
        public string _ContactName;
        public string _CustomsNo;
        public string _PostingText;
        public string _OurRef;
        public string _Remark;
        public string _Payment;
        public string _TransType;
        public string _Shipment;
        public string _DeliveryTerm;
        /// <summary>
        /// Holds the order's boolean flags as single bits. See the _DeleteLines to
        /// _DeliveryDateConfirmed properties for the bit values. It is streamed as one byte right
        /// after the delivery strings.
        /// </summary>
        public byte _Flags;
        /// <summary>
        /// Stored in UTC when it carries a time of day. A midnight value is read as a plain date by
        /// the Created properties.
        /// </summary>
        public DateTime _Created;
        public DateTime _UpdatedAt;
        public DateTime _DeliveryDate;
        public DateTime _DueDate;
        public DateTime _LastInvoice;
        public DateTime _NextInvoice;
        public DateTime _InvoiceDate;
        public DateTime _CashDiscountDate;
        public DateTime _PackNotePrinted;
        public DateTime _ConfirmPrinted;
        public DateTime _SubscriptionEnded;
        public DateTime _PicklistPrinted;
        public DateTime _ApprovedDate;
        public DateTime _Expire;
        public RecurringMethod _InvoiceInterval;
        public int _DocumentRef;
        public int _Offer;
        public string _InvoiceNumber;
        public double _InvoiceAmount;
        public double _CachDiscount;
        public double _EnteredVatAmount;
        public PaymentTypes _PaymentMethod;
        public string _PaymentId;
        public string _ReferenceNumber;
        public string _BatchNumber;
        public string _InvoiceAccount;
        public string _PriceList;
        public int _Prospect;
        public int _ContactRef;
        public string _Employee;
        public string _PrCategory;
        public string _Project;
        public string _PostingAccount;
        public string _LayoutGroup;
        public string _Approver;
        public string _Installation;
        public string _Split;
        public string _Vat;
        public string _Task;
        public string _WorkSpace;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        public string _ProdItem;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public double _ProdQty;
        public double _ProducedQty;
        public double _Weight;
        public double _Volume;
        public double _Cartons;
        /// <summary>
        /// 64-bit reference copied from an order line's marking id in SetMaster. From version 12 it
        /// is streamed under sf bit 2^34.
        /// </summary>
        internal long _OrderRefLine;
        public double _ExchangeRate;
        public string _Warehouse;
        public string _Location;
        /// <summary>
        /// Flagged for streaming only when a production item is flagged.
        /// </summary>
        public StorageRegister _Storage;
        /// <summary>
        /// Packed user-field bytes exactly as read from the stream. The unpacked row, if any, lives
        /// in userFields.
        /// </summary>
        byte[] _CustomFields;

        public object taskSource;

        /// <summary>
        /// True when any master key is set: account, prospect, production item or project. HasValue
        /// decides what counts as set for each field type.
        /// </summary>
        public bool MasterIsSet()
        {
            return HasValue(_DCAccount) ||
                   HasValue(_Prospect) ||
                   HasValue(_ProdItem) ||
                   HasValue(_Project);
        }

        /// <summary>
        /// Null is ignored. The company is always copied and _Created cleared, then the first
        /// matching master type wins. Account, project and contact apply to every order kind;
        /// prospect and follow-up apply only to kind 3; item, order line and other order apply only
        /// to kind 4. Fields outside the matched branch keep their current values.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity == null)
                return;
            _CompanyId = MasterEntity.CompanyId;
            _Created = DateTime.MinValue; // We don't want to keep what is on the master.
            var deb = MasterEntity as DCAccount;
            // An account master supplies the key, currency, discount, layout, price list, staff,
            // posting, payment, shipping and dimension defaults. All of them are copied as they
            // are, nulls included.
            if (deb != null) // Control Order - Account Deb/Cred has been selected - should the information be copied
            {
                _DCAccount = deb._Account;
                _Currency = deb._Currency;
                _EndDiscountPct = deb._EndDiscountPct;
                _LayoutGroup = deb._LayoutGroup;
                _PriceList = deb._PriceList;
                _Employee = deb._Employee;
                _PostingAccount = deb._PostingAccount;
                _Payment = deb._Payment;
                _Shipment = deb._Shipment;
                _DeliveryTerm = deb._DeliveryTerm;
                _DeliveryName = deb._DeliveryName;
                _PaymentMethod = deb._PaymentMethod;
                _InvoiceAccount = deb._InvoiceAccount;
                _Dim1 = deb._Dim1;
                _Dim2 = deb._Dim2;
                _Dim3 = deb._Dim3;
                _Dim4 = deb._Dim4;
                _Dim5 = deb._Dim5;
            }
            else {
                var orderMaster = MasterEntity as Project;
                if (orderMaster != null) { // Project Reference.
                    _DCAccount = orderMaster._DCAccount;
                    _Project = orderMaster._Number;
                    _Installation = orderMaster._Installation;
                    _Currency = orderMaster._Currency;
                    _YourRef = orderMaster._YourRef;
                    _OurRef = orderMaster._OurRef;
                    _Remark = orderMaster._Description;
                    _Requisition = orderMaster._Requisition;
                    _EndDiscountPct = orderMaster._EndDiscountPct;
                    _Employee = orderMaster._PersonInCharge;
                    // A project's dimensions and payment term only overwrite when set, so values
                    // already on the order survive a project that has blanks there.
                    if (orderMaster._Dim1 != null)
                        _Dim1 = orderMaster._Dim1;
                    if (orderMaster._Dim2 != null)
                        _Dim2 = orderMaster._Dim2;
                    if (orderMaster._Dim3 != null)
                        _Dim3 = orderMaster._Dim3;
                    if (orderMaster._Dim4 != null)
                        _Dim4 = orderMaster._Dim4;
                    if (orderMaster._Dim5 != null)
                        _Dim5 = orderMaster._Dim5;
                    if (orderMaster._Payment != null)
                        _Payment = orderMaster._Payment;
                }
                else {
                    var contact = MasterEntity as Contact;
                    // From a contact, only its account and its RowId are taken.
                    if (contact != null) {
                        _DCAccount = contact._DCAccount;
                        _ContactRef = contact.RowId;
                    }
                    else if (__DCType() == 3)
                    {
                        var pros = MasterEntity as CrmProspect;
                        if (pros != null)
                        {
                            _Prospect = pros.RowId;
                            _Currency = pros._Currency;
                            _EndDiscountPct = pros._EndDiscountPct;
                            _LayoutGroup = pros._LayoutGroup;
                            _PriceList = pros._PriceList;
                            _Employee = pros._Employee;
                            _Dim1 = pros._Dim1;
                            _Dim2 = pros._Dim2;
                            _Dim3 = pros._Dim3;
                            _Dim4 = pros._Dim4;
                            _Dim5 = pros._Dim5;
                        }
                        else
                        {
                            var foll = MasterEntity as CrmFollowUp;
                            // A follow-up sets the account only when its member type is Debtor.
                            if (foll != null && foll._DCType == CrmCampaignMemberType.Debtor)
                                _DCAccount = foll._Account;
                        }
                    }
                    else if (__DCType() == 4)
                    {
                        var ret = MasterEntity as InvItem;
                        if (ret != null)
                        {
                            _Warehouse = ret._Warehouse;
                            _Location = ret._Location;
                            _ProdItem = ret._Item;
                            _Dim1 = ret._Dim1;
                            _Dim2 = ret._Dim2;
                            _Dim3 = ret._Dim3;
                            _Dim4 = ret._Dim4;
                            _Dim5 = ret._Dim5;
                            // The production quantity becomes the larger of purchase quantity and
                            // purchase minimum, but only when a purchase quantity exists. For
                            // example, quantity 5 with minimum 12 gives 12, while quantity 0
                            // leaves _ProdQty unchanged.
                            if (ret._PurchaseQty != 0)
                                _ProdQty = Math.Max(ret._PurchaseQty, ret._PurchaseMin);
                        }
                        else
                        {
                            var retLine = MasterEntity as DCOrderLine;
                            if (retLine != null)
                            {
                                _Warehouse = retLine._Warehouse;
                                _Location = retLine._Location;
                                _ProdItem = retLine._Item;
                                _Variant1 = retLine._Variant1;
                                _Variant2 = retLine._Variant2;
                                _Variant3 = retLine._Variant3;
                                _Variant4 = retLine._Variant4;
                                _Variant5 = retLine._Variant5;
                                _ProdQty = retLine._Qty;
                                // The line's own date is preferred. A line with no date
                                // (DateTime.MinValue) falls back to its expected date.
                                _DeliveryDate = retLine._Date != DateTime.MinValue ? retLine._Date : retLine._ExpectedDate;
                                _Dim1 = retLine._Dim1;
                                _Dim2 = retLine._Dim2;
                                _Dim3 = retLine._Dim3;
                                _Dim4 = retLine._Dim4;
                                _Dim5 = retLine._Dim5;
                                // Links the new order back to its source line through the line's
                                // marking id.
                                _OrderRefLine = retLine._MarkingId;
                            }
                            else
                            {
                                var ord = MasterEntity as DCOrder;
                                if (ord != null)
                                {
                                    _DCAccount = ord._DCAccount;
                                    _YourRef = ord._YourRef;
                                    _OurRef = ord._OurRef;
                                    _Remark = ord._Remark;
                                    _DeliveryDate = ord._DeliveryDate;
                                    _Requisition = ord._Requisition;
                                    // When another order is the master, it is recorded as the
                                    // related order by its number.
                                    _RelatedOrder = ord._OrderNumber;
                                    _Dim1 = ord._Dim1;
                                    _Dim2 = ord._Dim2;
                                    _Dim3 = ord._Dim3;
                                    _Dim4 = ord._Dim4;
                                    _Dim5 = ord._Dim5;
                                    _WorkSpace = ord._WorkSpace;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Presence bits for notes (1) and documents (2), kept apart from _Flags. They reach the
        /// stream only through sfx bits 16384 and 32768, from version 15.
        /// </summary>
        byte AttachmentFlags;

        public bool HasNotes
        {
            get
            {
                return (AttachmentFlags & 1) != 0;
            }
            set
            {
                // Clears bit 1 and then sets it from value, leaving bit 2 untouched.
                AttachmentFlags = (byte)((AttachmentFlags & (~1)) | (value ? 1 : 0));
            }
        }

        public bool HasDocs
        {
            get
            {
                return (AttachmentFlags & 2) != 0;
            }
            set
            {
                AttachmentFlags = (byte)((AttachmentFlags & (~2)) | (value ? 2 : 0));
            }
        }

        /// <summary>
        /// Each flag property reads one bit of _Flags. It writes by clearing that bit and OR-ing it
        /// back when true. For example, setting _Approved on a _Flags of 3 gives 3 | 8 = 11, and
        /// clearing it again gives 3.
        /// </summary>
        public bool _DeleteLines
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)((_Flags & ~(1)) | (value ? 1 : 0)); }
        }

        public bool _DeleteOrder
        {
            get { return (_Flags & 2) != 0; }
            set { _Flags = (byte)((_Flags & ~(2)) | (value ? 2 : 0)); }
        }

        public bool _PricesInclVat
        {
            get { return (_Flags & 4) != 0; }
            set { _Flags = (byte)((_Flags & ~(4)) | (value ? 4 : 0)); }
        }
        public bool _Approved
        {
            get { return (_Flags & 8) != 0; }
            set { _Flags = (byte)((_Flags & ~(8)) | (value ? 8 : 0)); }
        }
        
        public bool _NoItemUpdate
        {
            get { return (_Flags & 16) != 0; }
            set { _Flags = (byte)((_Flags & ~(16)) | (value ? 16 : 0)); }
        }
        
        public bool _DeliveryIsInvoiceAddress
        {
            get { return (_Flags & 32) != 0; }
            set { _Flags = (byte)((_Flags & ~(32)) | (value ? 32 : 0)); }
        }

        public bool _DeliveryDateConfirmed
        {
            get { return (_Flags & 64) != 0; }
            set { _Flags = (byte)((_Flags & ~(64)) | (value ? 64 : 0)); }
        }

        public OrderType Ordertype {
            // Casts the type code straight to OrderType, so the enum values must match the
            // __DCType codes.
            get { return (OrderType)__DCType(); }
        }

        /// <summary>
        /// Orders compare by RowId as soon as either side has one, so a stored order never equals
        /// an unsaved one. Two unsaved orders (both RowId 0) fall back to ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            var p = obj as DCOrder;
            if (p != null)
            {
                if (p._RowId != 0 || _RowId != 0)
                    return _RowId == p._RowId;
            }
            return this == p;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: every unsaved order hashes to 0.
            return _RowId;
        }

        public virtual byte __DCType()
        {
            return _DCType;
        }

        /// <summary>
        /// Maps the client API level to the stream version to write. 84 and up gives 15, 82–83
        /// gives 14, 80–81 gives 13, 64–79 gives 12, and anything lower gives 11. loadFields
        /// accepts exactly 11 to 15.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 84)
                return 15;
            if (ClientAPIVersion >= 82)
                return 14;
            if (ClientAPIVersion >= 80)
                return 13;
            if (ClientAPIVersion >= 64)
                return 12;
            return 11;
        }

        /// <summary>
        /// Class id for this order kind. Kinds not listed, including 0, fall back to 71.
        /// </summary>
        public int ClassId()
        {
            switch (__DCType())
            {
                case 1: return 71;
                case 2: return 72;
                case 3: return 73;
                case 4: return 205;
                case 6: return 203;
                case 8: return 71;
                case 9: return 72;
            }
            return 71;
        }

        /// <summary>
        /// Static lookup used by the user-field methods below. Kinds not listed return 0 instead of
        /// a default, so their custom-field lookups are made with class id 0.
        /// </summary>
        public static int OrderClassId(byte DCType)
        {
            switch (DCType)
            {
                case 1:
                case 3: return 71;
                case 2: return 72;
                case 4: return 205;
                case 6: return 71;
                case 8: return 71;
                case 9: return 72;
                case 12: return 71;
            }
            return 0;
        }

        /// <summary>
        /// Writes the record for the given SaveVersion in two passes. The first pass builds the
        /// masks: sf is a long, and sfx is an int for the later fields. The second pass writes only
        /// the flagged values, in the order loadFields reads them. A bit must be set exactly when
        /// its value is written, and the sequence has to match loadFields.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.writeNum(_OrderNumber);

            // sf bit 64 is kept to signal that an sfx mask follows. It is set below only when sfx
            // ends up non-zero.
            long sf = 0;
            int sfx = 0;
            if (_YourRef != null)
                sf |= 1;
            if (_OurRef != null)
                sf |= 2;
            if (_Remark != null)
                sf |= 4;
            if (_DeliveryAddress1 != null)
                sf |= 8;
            if (_DeliveryAddress2 != null)
                sf |= 16;
            if (_DeliveryAddress3 != null)
                sf |= 32;
            if (_TransType != null)
                sf |= 256;
            if (_VoidInvoice != null)
                sf |= 512;
            if (HasValue(_EndDiscountPct))
                sf |= 1024;
            if (_Currency != 0)
                sf |= 128;
            if (_PaymentMethod != 0)
                sf |= 2048;
            // Bits above 31 need the long mask; this one is 2^32.
            if (_DeliveryCountry != CountryCode.Unknown)
                sf |= 4294967296;
            if (_InvoiceInterval != RecurringMethod.Never)
                sf |= 524288;
            if (_Project != null)
            {
                // The task bit lives in sfx and is set only together with the project bit, because
                // the task is written right after the project.
                sf |= 4096;
                if (_Task != null)
                    sfx |= 4194304;
            }
            if (_PrCategory != null)
                sf |= 8192;
            if (_Group != null)
                sf |= 16384;
            if (HasValue(_LastInvoice))
                sf |= 32768;
            if (_Payment != null)
                sf |= 65536;
            if (_Employee != null)
                sf |= 131072;
            if (HasValue(_NextInvoice))
                sf |= 262144;
            if (HasValue(_InvoiceDate))
                sf |= 1048576;
            if (_InvoiceNumber != null)
                sf |= 2097152;
            if (HasValue(_InvoiceAmount))
                sf |= 4194304;
            if (HasValue(_PaymentId))
                sf |= 8388608;
            if (HasValue(_CachDiscount))
                sf |= 16777216;
            if (HasValue(_CashDiscountDate))
                sf |= 33554432;
            if (HasValue(_DeliveryDate))
                sf |= 67108864;
            if (_PostingAccount != null)
                sf |= 134217728;
            if (HasValue(_DocumentRef))
                sf |= 268435456;
            if (_DeliveryAddress1 != null)
                sf |= 536870912;
            if (_DeliveryAddress2 != null)
                sf |= 1073741824;
            if (_DeliveryAddress3 != null)
                sf |= 2147483648;
            if (_Dim1 != null)
                sf |= 68719476736;
            if (_Dim2 != null)
                sf |= 137438953472;
            if (_Dim3 != null)
                sf |= 274877906944;
            if (_Dim4 != null)
                sf |= 549755813888;
            if (_Dim5 != null)
                sf |= 1099511627776;
            if (HasValue(_PackNotePrinted))
                sf |= 2199023255552;
            if (HasValue(_ConfirmPrinted))
                sf |= 4398046511104;
            if (_Shipment != null)
                sf |= 8796093022208;
            if (HasValue(_Prospect))
                sf |= 17592186044416;
            if (HasValue(_SalesValue))
                sf |= 35184372088832;
            if (_Requisition != null)
                sf |= 70368744177664;
            if (HasValue(_SubscriptionEnded))
                sf |= 140737488355328;
            if (_LayoutGroup != null)
                sf |= 281474976710656;
            if (_DeliveryName != null)
                sf |= 562949953421312;
            if (_DeliveryZipCode != null)
                sf |= 1125899906842624;
            if (_DeliveryCity != null)
                sf |= 2251799813685248;
            if (_Approver != null)
                sf |= 4503599627370496;
            if (HasValue(_ContactRef))
                sf |= 9007199254740992;
            if (_DeliveryTerm != null)
                sf |= 18014398509481984;
            if (HasValue(_UpdatedAt))
                sf |= 36028797018963968;
            if (_PriceList != null)
                sf |= 72057594037927936;
            if (_InvoiceAccount != null)
                sf |= 144115188075855872;

            // Fields from version 12 on are flagged only when saving at that version or higher, so
            // a version 11 stream carries none of them.
            if (SaveVersion >= 12)
            {
                if (HasValue(_RelatedOrder))
                    sf |= 288230376151711744;
                if (_ProdItem != null)
                    sf |= 576460752303423488;
                if (_Installation != null)
                    sf |= 8589934592;
                if (HasValue(_OrderRefLine))
                    sf |= 17179869184;
                if (_ReferenceNumber != null)
                    sf |= 34359738368;
                if (_BatchNumber != null)
                    sfx |= 1;
                if (_Warehouse != null)
                    sfx |= 2;
                if (HasValue(_ProducedQty))
                    sfx |= 32;
                // Storage is flagged only when a production item is flagged.
                if ((sf & 576460752303423488) != 0 && _Storage != StorageRegister.None)
                    sfx |= 4;
                if (_CustomsNo != null)
                    sfx |= 8;
                // The exchange rate is flagged only together with a currency, because it is
                // written directly after the currency byte.
                if ((sf & 128) != 0 && HasValue(_ExchangeRate))
                    sfx |= 16;
                if (HasValue(_LastPackNote))
                    sfx |= 64;
                if (HasValue(_PicklistPrinted))
                    sfx |= 128;
                if (HasValue(_DueDate))
                    sfx |= 256;
                // The revenue split is flagged only with a non-zero project total. Without a
                // total, neither block is written.
                if (HasValue(_ProjectTotal))
                {
                    sfx |= 512;
                    if (HasValue(_ProjectRevenueWork) || HasValue(_ProjectRevenueItem) || HasValue(_ProjectRevenueOutlay))
                        sfx |= 1024;
                }
                // Variants are flagged only with a non-empty production item and at least one
                // variant set.
                if ((sf & 576460752303423488) != 0 && (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null))
                    if (!String.IsNullOrEmpty(_ProdItem))
                        sfx |= 2048;
                // These two bits also require version 13 and 14 respectively.
                if (HasValue(_EnteredVatAmount) && SaveVersion >= 13)
                    sfx |= 4096;
                if (_Split != null && SaveVersion >= 14)
                    sfx |= 8192;
            }
            if (SaveVersion >= 15)
            {
                if (HasNotes)
                    sfx |= 16384;
                if (HasDocs)
                    sfx |= 32768;
                if (HasValue(_ApprovedDate))
                    sfx |= 65536;
                if (HasValue(_Volume))
                    sfx |= 131072;
                if (HasValue(_Cartons))
                    sfx |= 262144;
                if (HasValue(_Weight))
                    sfx |= 524288;
                if (HasValue(_Offer))
                    sfx |= 1048576;
                if (_Vat != null)
                    sfx |= 2097152;
                if (_WorkSpace != null)
                    sfx |= 8388608;
                if (_PostingText != null)
                    sfx |= 0x1000000;
            }
            // Setting bit 64 tells the reader that an sfx value follows sf.
            if (sfx != 0)
                sf |= 64;
            w.writeNum(sf);
            if (sfx != 0)
                w.writeNum(sfx);

            if ((sf & 512) != 0)
            {
                // From version 15 the value is written as text. Earlier versions get a number
                // built from its digits only, so any other characters are dropped.
                if (SaveVersion >= 15)
                    w.writeNotNullStr(_VoidInvoice);
                else
                    w.writeNum(NumberConvert.GetOnlyNumbers(_VoidInvoice));
            }
            if ((sf & 1) != 0)
                w.writeNotNullStr(_YourRef);
            if ((sf & 2) != 0)
                w.writeNotNullStr(_OurRef);
            if ((sf & 4) != 0)
                w.writeNotNullStr(_Remark);
            if ((sf & 536870912) != 0)
                w.writeNotNullStr(_DeliveryAddress1);
            if ((sf & 1073741824) != 0)
                w.writeNotNullStr(_DeliveryAddress2);
            if ((sf & 2147483648) != 0)
                w.writeNotNullStr(_DeliveryAddress3);
            if ((sf & 562949953421312) != 0)
                w.writeNotNullStr(_DeliveryName);
            if ((sf & 1125899906842624) != 0)
                w.writeNotNullStr(_DeliveryZipCode);
            if ((sf & 2251799813685248) != 0)
                w.writeNotNullStr(_DeliveryCity);
            if ((sf & 70368744177664) != 0)
                w.writeNotNullStr(_Requisition);
            // _Flags and _Created are always written, with no mask bit.
            w.writeByte(_Flags);
            StreamingManager.writeSmallDateTime(_Created, w);

            if ((sf & 36028797018963968) != 0)
                StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            if ((sf & 288230376151711744) != 0)
                w.writeNum(_RelatedOrder);
            if ((sf & 17179869184) != 0)
                w.writeNum(_OrderRefLine);
            if ((sf & 34359738368) != 0)
                w.writeNotNullStr(_ReferenceNumber);
            if ((sfx & 1) != 0)
                w.writeNotNullStr(_BatchNumber);
            if ((sfx & 8) != 0)
                w.writeNotNullStr(_CustomsNo);
            // From here on the checks alternate between sf and sfx. Each value's position is fixed
            // by this sequence, not by its bit number.
            if ((sfx & 64) != 0)
                writeNum(_LastPackNote, w);
            if ((sfx & 128) != 0)
                writeSmallDate(_PicklistPrinted, w);
            if ((sfx & 256) != 0)
                writeSmallDate(_DueDate, w);
            if ((sf & 128) != 0)
            {
                w.writeByte((byte)_Currency);
                // Written as a 4-byte float, so the rate keeps only about seven significant digits
                // on the round trip.
                if ((sfx & 16) != 0)
                    w.write((float)_ExchangeRate);
            }

            // Total and cost are always written, with no mask bit.
            writeMoney(_OrderTotal, w);
            writeMoney(_CostValue, w);

            if ((sf & 35184372088832) != 0)
                writeMoney(_SalesValue, w);
            if ((sf & 67108864) != 0)
                writeSmallDate(_DeliveryDate, w);
            if ((sf & 32768) != 0)
                writeSmallDate(_LastInvoice, w);
            if ((sf & 262144) != 0)
                writeSmallDate(_NextInvoice, w);
            if ((sf & 1048576) != 0)
                writeSmallDate(_InvoiceDate, w);
            // Same text-versus-digits rule as the void invoice.
            if ((sf & 2097152) != 0)
            {
                if (SaveVersion >= 15)
                    w.writeNotNullStr(_InvoiceNumber);
                else
                    w.writeNum(NumberConvert.GetOnlyNumbers(_InvoiceNumber));
            }
            if ((sf & 4194304) != 0)
                writeMoneyNotNull(_InvoiceAmount, w);
            if ((sf & 8388608) != 0)
                w.writeNotNullStr(_PaymentId);
            if ((sf & 16777216) != 0)
                writeMoneyNotNull(_CachDiscount, w);
            if ((sf & 33554432) != 0)
                writeSmallDate(_CashDiscountDate, w);
            if ((sf & 140737488355328) != 0)
                writeSmallDate(_SubscriptionEnded, w);
            if ((sf & 1024) != 0)
                writeMoneyNotNull(_EndDiscountPct, w);
            if ((sf & 268435456) != 0)
                w.writeNum(_DocumentRef);
            if ((sfx & 1048576) != 0)
                w.writeNum(_Offer);

            if ((sf & 2199023255552) != 0)
                StreamingManager.writeSmallDateTime(_PackNotePrinted, w);
            if ((sf & 4398046511104) != 0)
                StreamingManager.writeSmallDateTime(_ConfirmPrinted, w);
            if ((sfx & 65536) != 0)
                StreamingManager.writeSmallDateTime(_ApprovedDate, w);
            if ((sf & 17592186044416) != 0)
                w.writeNum(_Prospect);
            // Project total and cost go as a pair behind one sfx bit, and the three revenue
            // figures as a triple behind another.
            if ((sfx & 512) != 0)
            {
                writeMoney(_ProjectTotal, w);
                writeMoney(_ProjectCost, w);
            }
            if ((sfx & 1024) != 0)
            {
                writeMoney(_ProjectRevenueWork, w);
                writeMoney(_ProjectRevenueItem, w);
                writeMoney(_ProjectRevenueOutlay, w);
            }
            if ((sfx & 4096) != 0)
                writeMoneyNotNull(_EnteredVatAmount, w);

            if ((sfx & 16777216) != 0)
                w.writeNotNullStr(_PostingText);

            if ((sfx & 131072) != 0)
                writeMoneyNotNull(_Volume, w);
            // Cartons and Weight travel as whole thousandths: 2.5 is written as 2500, and
            // loadFields divides by 1000 on read.
            if ((sfx & 262144) != 0)
                w.writeNum(NumberConvert.ToLong(_Cartons * 1000d));
            if ((sfx & 524288) != 0)
                w.writeNum(NumberConvert.ToLong(_Weight * 1000d));

            // Contact reference and name share one bit set from _ContactRef, so a contact name
            // without a reference is not saved.
            if ((sf & 9007199254740992) != 0)
            {
                writeNum(_ContactRef, w);
                writeString(_ContactName, w);
            }
            if ((sf & 4294967296) != 0)
                w.writeByte((byte)_DeliveryCountry);
            // The account key is always written, with no mask bit.
            Streaming.writeString(_DCAccount, w);
            if ((sf & 16384) != 0)
                w.writeNotNullStr(_Group);
            if ((sf & 72057594037927936) != 0)
                w.writeNotNullStr(_PriceList);
            if ((sf & 144115188075855872) != 0)
                w.writeNotNullStr(_InvoiceAccount);
            // Bit 524288 in sf means the invoice interval, while the same number in sfx means the
            // weight, so note which mask each check tests.
            if ((sf & 524288) != 0)
                w.write((byte)_InvoiceInterval);

            if ((sf & 2048) != 0)
                w.write((byte)_PaymentMethod);
            if ((sf & 65536) != 0)
                w.writeNotNullStr(_Payment);
            if ((sf & 256) != 0)
                w.writeNotNullStr(_TransType);
            if ((sf & 68719476736) != 0)
                w.writeNotNullStr(_Dim1);
            if ((sf & 137438953472) != 0)
                w.writeNotNullStr(_Dim2);
            if ((sf & 274877906944) != 0)
                w.writeNotNullStr(_Dim3);
            if ((sf & 549755813888) != 0)
                w.writeNotNullStr(_Dim4);
            if ((sf & 1099511627776) != 0)
                w.writeNotNullStr(_Dim5);
            if ((sf & 131072) != 0)
                w.writeNotNullStr(_Employee);
            if ((sf & 4096) != 0)
            {
                w.writeNotNullStr(_Project);
                if ((sfx & 4194304) != 0)
                    w.writeNotNullStr(_Task);
            }
            if ((sf & 8192) != 0)
                w.writeNotNullStr(_PrCategory);
            if ((sf & 134217728) != 0)
                w.writeNotNullStr(_PostingAccount);
            if ((sf & 8796093022208) != 0)
                w.writeNotNullStr(_Shipment);
            if ((sf & 281474976710656) != 0)
                w.writeNotNullStr(_LayoutGroup);
            if ((sf & 4503599627370496) != 0)
                w.writeNotNullStr(_Approver);
            if ((sf & 18014398509481984) != 0)
                w.writeNotNullStr(_DeliveryTerm);
            // The production item block: the key, the quantity as a double, then optionally the
            // variant list.
            if ((sf & 576460752303423488) != 0)
            {
                w.writeNotNullStr(_ProdItem);
                w.write(_ProdQty);
                if ((sfx & 2048) != 0)
                {
                    // Finds the highest variant that is set and writes that count. It then writes
                    // variants 1 up to the count in order, including unset ones below it. For
                    // example, with only Variant3 set, the count is 3 and three strings follow.
                    int _variantnumb;
                    if (_Variant5 != null)
                        _variantnumb = 5;
                    else if (_Variant4 != null)
                        _variantnumb = 4;
                    else if (_Variant3 != null)
                        _variantnumb = 3;
                    else if (_Variant2 != null)
                        _variantnumb = 2;
                    else if (_Variant1 != null)
                        _variantnumb = 1;
                    else
                        _variantnumb = 0;
                    w.writeByte((byte)_variantnumb);
                    if (_variantnumb >= 1)
                    {
                        writeString(_Variant1, w);
                        if (_variantnumb >= 2)
                        {
                            writeString(_Variant2, w);
                            if (_variantnumb >= 3)
                            {
                                writeString(_Variant3, w);
                                if (_variantnumb >= 4)
                                {
                                    writeString(_Variant4, w);
                                    if (_variantnumb >= 5)
                                        writeString(_Variant5, w);
                                }
                            }
                        }
                    }
                }
            }
            // Produced quantity is written as a full double outside the item block, so it can be
            // present without an item.
            if ((sfx & 32) != 0)
                StreamingManager.writeDouble(_ProducedQty, w);
            if ((sf & 8589934592) != 0)
                w.writeNotNullStr(_Installation);
            if ((sfx & 2) != 0)
            {
                // An empty warehouse is sent as a single zero byte with no location. Otherwise the
                // location follows the warehouse key.
                if (!string.IsNullOrEmpty(_Warehouse))
                {
                    w.writeNotNullStr(_Warehouse);
                    writeString(_Location, w);
                }
                else
                    w.writeByte0();
            }
            if ((sfx & 8192) != 0)
                w.writeNotNullStr(_Split);
            if ((sfx & 2097152) != 0)
                w.writeNotNullStr(_Vat);
            if ((sfx & 8388608) != 0)
                w.writeNotNullStr(_WorkSpace);

            if ((sfx & 4) != 0)
                w.writeByte((byte)_Storage);

            // From version 12, the total quantity and line count close the fixed fields.
            if (SaveVersion >= 12)
            {
                StreamingManager.writeMoney(_TotalQty, w);
                StreamingManager.writeNum(_Lines, w);
            }

            // The writer's company id is adopted here, so an order saved without a company picks
            // one up.
            _CompanyId = w.CompanyId;
            // An unpacked row is repacked so that edits are saved, and its buffer is released
            // after writing. If packing returns null, a zero byte stands in. Without a row, the
            // raw bytes are written back unchanged.
            if (userFields != null)
            {
                var ms = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (ms != null)
                {
                    w.writeBytes(ms);
                    ms.Release();
                }
                else
                    w.writeByte0();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Reads a stream written by saveFields at versions 11 to 15; any other version goes to
            // VersionException.Exit. Strings are read through readStringClientOrg, given the
            // cached record's current value and a length limit. Keys are read through ReadKeyStr
            // with their table type.
            if (SavedWithVersion < 11 || SavedWithVersion > 15)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();

            // A cached copy of the same row supplies the previous string and custom-field values.
            // Without one, the order compares against itself.
            var cached = (DCOrder)Company.GetRecordFromCache(_CompanyId, BaseEntityType(), _RowId);
            if (cached == null)
                cached = this;
            /* some default values */
            AttachmentFlags = 0;
            // Fields that are set below only when their bit is present are reset first, so a
            // reused instance does not keep a value from an earlier load.
            _RelatedOrder = 0;
            _OrderRefLine = 0L;
            _LastPackNote = 0;
            _ProjectTotal = 0;
            _ProjectCost = 0;
            _ProjectRevenueWork = 0;
            _ProjectRevenueItem = 0;
            _ProjectRevenueOutlay = 0;
            _SalesValue = 0;
            _CachDiscount = 0;
            _ProducedQty = 0;
            _EndDiscountPct = 0;
            _DocumentRef = 0;
            _Offer = 0;
            _InvoiceAmount = 0;
            _EnteredVatAmount = 0;
            _UpdatedAt = DateTime.MinValue;
            _DeliveryDate = DateTime.MinValue;
            _LastInvoice = DateTime.MinValue;
            _NextInvoice = DateTime.MinValue;
            _InvoiceDate = DateTime.MinValue;
            _PicklistPrinted = DateTime.MinValue;
            _SubscriptionEnded = DateTime.MinValue;
            _CashDiscountDate = DateTime.MinValue;
            _DueDate = DateTime.MinValue;

            // The order number follows RowId, then come the masks, exactly as saveFields wrote
            // them.
            _OrderNumber = (int)r.readNum();
            int sfx = 0;
            long sf = r.readNum();
            // sfx is present only when sf bit 64 is set. Its notes and documents bits rebuild
            // AttachmentFlags, which was reset to 0 above.
            if ((sf & 64) != 0)
            {
                sfx = (int)r.readNum();
                if ((sfx & 16384) != 0)
                    this.AttachmentFlags = 1;
                if ((sfx & 32768) != 0)
                    this.AttachmentFlags |= 2;
            }
            if ((sf & 512) != 0)
            {
                if (SavedWithVersion >= 15)
                    _VoidInvoice = readStringClientOrg(r, cached._VoidInvoice, StringLength.size20);
                else
                    _VoidInvoice = NumberConvert.ToStringNull(r.readNum());
            }
            else
                _VoidInvoice = null;
            if ((sf & 1) != 0)
                _YourRef = readStringClientOrg(r, cached._YourRef, StringLength.size60);
            else
                _YourRef = null;
            if ((sf & 2) != 0)
                _OurRef = readStringClientOrg(r, cached._OurRef, StringLength.size30);
            else
                _OurRef = null;
            if ((sf & 4) != 0)
                _Remark = readStringClientOrg(r, cached._Remark, StringLength.size1500);
            else
                _Remark = null;
            if ((sf & 536870912) != 0)
                _DeliveryAddress1 = readStringClientOrg(r, cached._DeliveryAddress1, StringLength.size60);
            else
                _DeliveryAddress1 = null;
            if ((sf & 1073741824) != 0)
                _DeliveryAddress2 = readStringClientOrg(r, cached._DeliveryAddress2, StringLength.size60);
            else
                _DeliveryAddress2 = null;
            if ((sf & 2147483648) != 0)
                _DeliveryAddress3 = readStringClientOrg(r, cached._DeliveryAddress3, StringLength.size60);
            else
                _DeliveryAddress3 = null;
            if ((sf & 562949953421312) != 0)
                _DeliveryName = readStringClientOrg(r, cached._DeliveryName, StringLength.size60);
            else
                _DeliveryName = null;
            if ((sf & 1125899906842624) != 0)
                _DeliveryZipCode = readStringClientOrg(r, cached._DeliveryZipCode, StringLength.size12);
            else
                _DeliveryZipCode = null;
            if ((sf & 2251799813685248) != 0)
                _DeliveryCity = readStringClientOrg(r, cached._DeliveryCity, StringLength.size30);
            else
                _DeliveryCity = null;
            if ((sf & 70368744177664) != 0)
                _Requisition = readStringClientOrg(r, cached._Requisition, StringLength.size30);
            else
                _Requisition = null;

            // Flags and created stamp are read unconditionally, at the same point where saveFields
            // wrote them.
            _Flags = r.readByte();

            _Created = StreamingManager.readSmallDateTime(r);

            if ((sf & 36028797018963968) != 0)
                _UpdatedAt = StreamingManager.readSmallDateTime(r);
            if ((sf & 288230376151711744) != 0)
                _RelatedOrder = (int)r.readNum();
            if ((sf & 17179869184) != 0)
                _OrderRefLine = r.readNum();
            if ((sf & 34359738368) != 0)
                _ReferenceNumber = readStringClientOrg(r, cached._ReferenceNumber, StringLength.size20);
            else
                _ReferenceNumber = null;
            if ((sfx & 1) != 0)
                _BatchNumber = readStringClientOrg(r, cached._BatchNumber, StringLength.size40);
            else
                _BatchNumber = null;
            if ((sfx & 8) != 0)
                _CustomsNo = readStringClientOrg(r, cached._CustomsNo, StringLength.size20);
            else
                _CustomsNo = null;
            if ((sfx & 64) != 0)
                _LastPackNote = (int)r.readNum();
            if ((sfx & 128) != 0)
                _PicklistPrinted = readSmallDate(r);
            if ((sfx & 256) != 0)
                _DueDate = readSmallDate(r);
            if ((sf & 128) != 0)
            {
                _Currency = (Currencies)r.readByte();
                if ((sfx & 16) != 0)
                    _ExchangeRate = NumberConvert.ToDouble(r.readSingle());
            }

            // Total and cost are always read: the total with readMoney, the cost with
            // readMoneyNull.
            _OrderTotal = readMoney(r);
            _CostValue = readMoneyNull(r);

            if ((sf & 35184372088832) != 0)
                _SalesValue = readMoney(r);
            if ((sf & 67108864) != 0)
                _DeliveryDate = readSmallDateNull(r);
            if ((sf & 32768) != 0)
                _LastInvoice = readSmallDateNull(r);
            if ((sf & 262144) != 0)
                _NextInvoice = readSmallDateNull(r);
            if ((sf & 1048576) != 0)
                _InvoiceDate = readSmallDateNull(r);
            if ((sf & 2097152) != 0)
            {
                if (SavedWithVersion >= 15)
                    _InvoiceNumber = readStringClientOrg(r, cached._InvoiceNumber, StringLength.size20);
                else
                    _InvoiceNumber = NumberConvert.ToStringNull(r.readNum());
            }
            else
                _InvoiceNumber = null;
            if ((sf & 4194304) != 0)
                _InvoiceAmount = readMoney(r);
            if ((sf & 8388608) != 0)
                _PaymentId = readStringClientOrg(r, cached._PaymentId, StringLength.size50);
            else
                _PaymentId = null;
            if ((sf & 16777216) != 0)
                _CachDiscount = readMoney32(r);
            if ((sf & 33554432) != 0)
                _CashDiscountDate = readSmallDate(r);
            if ((sf & 140737488355328) != 0)
                _SubscriptionEnded = readSmallDate(r);

            if ((sf & 1024) != 0)
                _EndDiscountPct = readMoney16(r);
            if ((sf & 268435456) != 0)
                _DocumentRef = (int)r.readNum();
            if ((sfx & 1048576) != 0)
                _Offer = (int)r.readNum();

            if ((sf & 2199023255552) != 0)
                _PackNotePrinted = StreamingManager.readSmallDateTime(r);
            if ((sf & 4398046511104) != 0)
                _ConfirmPrinted = StreamingManager.readSmallDateTime(r);
            if ((sfx & 65536) != 0)
                _ApprovedDate = StreamingManager.readSmallDateTime(r);
            if ((sf & 17592186044416) != 0)
                _Prospect = (int)r.readNum();
            if ((sfx & 512) != 0)
            {
                _ProjectTotal = readMoneyNull(r);
                _ProjectCost = readMoneyNull(r);
            }
            if ((sfx & 1024) != 0)
            {
                _ProjectRevenueWork = readMoneyNull(r);
                _ProjectRevenueItem = readMoneyNull(r);
                _ProjectRevenueOutlay = readMoneyNull(r);
            }
            if ((sfx & 4096) != 0)
                _EnteredVatAmount = readMoney32(r);

            if ((sfx & 16777216) != 0)
                _PostingText = readStringClientOrg(r, cached._PostingText, StringLength.size50);
            else
                _PostingText = null;

            if ((sfx & 131072) != 0)
                _Volume = readMoney(r);
            else
                _Volume = 0;
            // Divides by 1000 to undo the scaling done in saveFields.
            if ((sfx & 262144) != 0)
                _Cartons = r.readNum() / 1000d;
            else
                _Cartons = 0;
            if ((sfx & 524288) != 0)
                _Weight = r.readNum() / 1000d;
            else
                _Weight = 0;
            if ((sf & 9007199254740992) != 0)
            {
                _ContactRef = readNum32Null(r);
                _ContactName = readStringClientOrg(r, cached._ContactName, StringLength.size100);
            }
            else
            {
                _ContactRef = 0;
                _ContactName = null;
            }
            if ((sf & 4294967296) != 0)
                _DeliveryCountry = (CountryCode)r.readByte();
            else
                _DeliveryCountry = CountryCode.Unknown;
            // Kind 2 reads the account, group, price list and invoice account keys against
            // creditor tables. Every other kind uses the debtor tables.
            if (__DCType() == 2)
            {
                _DCAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
                if ((sf & 16384) != 0)
                    _Group = Streaming.ReadKeyStr(r, typeof(CreditorOrderGroup));
                else
                    _Group = null;
                if ((sf & 72057594037927936) != 0)
                    _PriceList = Streaming.ReadKeyStr(r, typeof(CreditorPriceList));
                else
                    _PriceList = null;
                if ((sf & 144115188075855872) != 0)
                    _InvoiceAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
                else
                    _InvoiceAccount = null;
            }
            else
            {
                _DCAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
                if ((sf & 16384) != 0)
                    _Group = Streaming.ReadKeyStr(r, typeof(DebtorOrderGroup));
                else
                    _Group = null;
                if ((sf & 72057594037927936) != 0)
                    _PriceList = Streaming.ReadKeyStr(r, typeof(DebtorPriceList));
                else
                    _PriceList = null;
                if ((sf & 144115188075855872) != 0)
                    _InvoiceAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
                else
                    _InvoiceAccount = null;
            }
            // No interval bit means RecurringMethod.Never, the value saveFields treats as absent.
            if ((sf & 524288) != 0)
                _InvoiceInterval = (RecurringMethod)r.readByte();
            else
                _InvoiceInterval = RecurringMethod.Never;

            if ((sf & 2048) != 0)
                _PaymentMethod = (PaymentTypes)r.readByte();
            else
                _PaymentMethod = 0;
            if ((sf & 65536) != 0)
                _Payment = Streaming.ReadKeyStr(r, typeof(PaymentTerm));
            else
                _Payment = null;
            if ((sf & 256) != 0)
                _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            else
                _TransType = null;
            if ((sf & 68719476736) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = null;
            if ((sf & 137438953472) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = null;
            if ((sf & 274877906944) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = null;
            if ((sf & 549755813888) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = null;
            if ((sf & 1099511627776) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = null;
            if ((sf & 131072) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = null;
            if ((sf & 4096) != 0)
            {
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
                // The task is read only inside the project block, matching saveFields. No project
                // clears both.
                if ((sfx & 4194304) != 0)
                    _Task = r.readString(_Task);
                else
                    _Task = null;
            }
            else
                _Project = _Task = null;
            if ((sf & 8192) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            else
                _PrCategory = null;
            if ((sf & 134217728) != 0)
                _PostingAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            else
                _PostingAccount = null;
            if ((sf & 8796093022208) != 0)
                _Shipment = Streaming.ReadKeyStr(r, typeof(ShipmentType));
            else
                _Shipment = null;
            if ((sf & 281474976710656) != 0)
                _LayoutGroup = Streaming.ReadKeyStr(r, typeof(DebtorLayoutGroup));
            else
                _LayoutGroup = null;
            if ((sf & 4503599627370496) != 0)
                _Approver = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Approver = null;
            if ((sf & 18014398509481984) != 0)
                _DeliveryTerm = Streaming.ReadKeyStr(r, typeof(DeliveryTerm));
            else
                _DeliveryTerm = null;
            // Without the item bit, the item and quantity are cleared. Variants are cleared when
            // the item is present but has no variant bit.
            if ((sf & 576460752303423488) != 0)
            {
                _ProdItem = Streaming.ReadKeyStr(r, typeof(InvItem));
                _ProdQty = r.readDouble();
                if ((sfx & 2048) != 0)
                {
                    // The count byte says how many variants follow; variants above the count are
                    // set to null.
                    int _variantnumb = r.readByte();
                    if (_variantnumb >= 1)
                        _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                    else
                        _Variant1 = null;
                    if (_variantnumb >= 2)
                        _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                    else
                        _Variant2 = null;
                    if (_variantnumb >= 3)
                        _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                    else
                        _Variant3 = null;
                    if (_variantnumb >= 4)
                        _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                    else
                        _Variant4 = null;
                    if (_variantnumb >= 5)
                        _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                    else
                        _Variant5 = null;
                }
                else
                    _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;
            }
            else
            {
                _ProdItem = null;
                _ProdQty = 0;
            }
            // Produced quantity has no else branch because it was zeroed among the defaults above.
            if ((sfx & 32) != 0)
                _ProducedQty = StreamingManager.readDouble(r);
            if ((sf & 8589934592) != 0)
                _Installation = Streaming.ReadKeyStr(r, typeof(WorkInstallation));
            else
                _Installation = null;
            if ((sfx & 2) != 0)
            {
                _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
                // The location is read only when a non-null warehouse key came back.
                if (_Warehouse != null)
                    _Location = readStringClientOrg(r, cached._Location, StringLength.size20);
                else
                    _Location = null;
            }
            else
                _Warehouse = _Location = null;

            if ((sfx & 8192) != 0)
                _Split = Streaming.ReadKeyStr(r, typeof(GLSplitTemplate));
            else
                _Split = null;

            if ((sfx & 2097152) != 0)
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            else
                _Vat = null;

            if ((sfx & 8388608) != 0)
                _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace));
            else
                _WorkSpace = null;

            if ((sfx & 4) != 0)
                _Storage = (StorageRegister)r.readByte();
            else
                _Storage = StorageRegister.None;

            if (SavedWithVersion >= 12)
            {
                _TotalQty = StreamingManager.readMoney(r);
                // The line count is narrowed through short before being stored as int.
                _Lines = (short)r.readNum();
            }

            bool same;
            // A record with unchanged custom field bytes keeps the cached user-field row, unless the
            // reader is for internal use. Otherwise the row is dropped, and UserField rebuilds it
            // from _CustomFields on next access.
            _CustomFields = Streaming.readBytes(cached._CustomFields, r, out same);

            if (same && !r.InternalUse)
                userFields = cached.userFields;
            else
                userFields = null;
        }

        #region UserFields
        /// <summary>
        /// Prefers the unpacked row. With only raw bytes, it builds a row through UserField. With
        /// neither, it returns null.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];

            if (_CustomFields != null)
                return UserField[index];

            return null;
        }

        public Int64 GetUserFieldInt64(int index)
        {
            // Each typed getter passes the unpacked row, a row built from the bytes, or null when
            // the order has no custom data at all. The static TableFieldDataRow helper decides the
            // result in the null case.
            return TableFieldDataRow._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRow._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRow._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRow._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRow._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRow._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public String GetUserFieldString(int index)
        {
            return TableFieldDataRow._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public Int64 GetUserFieldInt64(String Name)
        {
            // The name overloads look up the index for this order kind and delegate to the index
            // versions.
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }

        public DateTime GetUserFieldDateTime(String Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }

        public DateTime? GetUserFieldDateTimeNull(String Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }

        public double GetUserFieldDouble(String Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }

        public Single GetUserFieldSingle(String Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }

        public bool GetUserFieldBoolean(String Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }

        public String GetUserFieldString(String Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }

        // Setters
        public void SetUserFieldInt64(String Name, Int64 value)
        {
            // Name-based setters resolve the index the same way and delegate to the index setters
            // below.
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTime(String Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTimeNull(String Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDouble(String Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldSingle(String Name, Single value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldBoolean(String Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldString(String Name, String value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Writes into an existing row. Without one, it creates a row only if the value is
        /// non-default or bytes exist. So assigning 0 to an order with no custom data changes
        /// nothing and leaves it without a row.
        /// </summary>
        public void SetUserFieldInt64(Int32 index, Int64 value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDateTime(Int32 index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDateTimeNull(Int32 index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDouble(Int32 index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(Int32 index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(Int32 index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldString(Int32 index, String value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!String.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            // The user-field table id is OrderClassId of the kind, not ClassId.
            return OrderClassId(__DCType());
        }

        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, OrderClassId(__DCType()));
        }

        public int GetUserFieldIndex(String Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, OrderClassId(__DCType()), Name);
        }

        public object GetUserField(String Name)
        {
            return TableField.GetUserField(_CompanyId, OrderClassId(__DCType()), this.UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, OrderClassId(__DCType()), this.UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            // Goes through UserField, so a row is built first if needed.
            this.UserField[index] = value;
        }

        public IEnumerable<Script.parser.UserDefinedField> UserFields
        {
            get
            {
                return UserFieldDef();
            }
        }

        public void SetUserFields(object[] Values)
        {
            // Replaces the row with one made from the given values. _CustomFields is left as it
            // was; saveFields packs from the row.
            userFields = new TableFieldDataRow(Values);
        }

        /// <summary>
        /// Null until needed. loadFields either reuses the cached record's row or clears it.
        /// </summary>
        TableFieldDataRow userFields;
        public TableFieldDataRow UserField
        {
            get
            {
                // Built lazily from _CustomFields, the company and the class id on first read. The
                // setter replaces it outright.
                if (userFields == null)
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, OrderClassId(__DCType()));
                return userFields;
            }
            set
            {
                userFields = value;
            }
        }
        #endregion

        #region API
        /// <summary>
        /// The key name is the account key, while KeyStr is the order number.
        /// </summary>
        public virtual String KeyName { get { return _DCAccount; } }
        /// <summary>
        /// A null string gives 0. Non-numeric text makes Int32.Parse throw.
        /// </summary>
        public String KeyStr { get { return NumberConvert.ToStringNull(_OrderNumber); } set { _OrderNumber = value != null ? Int32.Parse(value) : 0; } }
        public virtual String PropertyOfKeyStr { get { return "OrderNumber"; } }
        /// <summary>
        /// DateTime.MinValue means never updated and is returned as is; other stamps are shown in
        /// local time. Assignments are ignored.
        /// </summary>
        public DateTime UpdatedAt { get { return _UpdatedAt != DateTime.MinValue ? _UpdatedAt.ToLocalTime() : DateTime.MinValue; } set {; } }

        public object Attachment { get; set; }
        #endregion
        protected DCOrder()
        {
            // _Flags starts at 3, so DeleteLines and DeleteOrder are both true on a new order.
            _Flags = (byte)3;
        }
        #region api

        public int CompanyId 
        {
            get { return _CompanyId; }
            set
            {
                // The setter takes effect only while the id is 0; later assignments are ignored.
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId { get { return _RowId; } set { _RowId = value; } }

        /// <summary>
        /// Fills this order from an invoice and its account. If the invoice has a delivery account,
        /// that becomes the order account and the billed account moves to _InvoiceAccount.
        /// </summary>
        public void CopyFrom(DCInvoice order, DCAccount deb)
        {
            _CompanyId = deb.CompanyId;

            if (order._DeliveryAccount != null)
            {
                _DCAccount = order._DeliveryAccount;
                _InvoiceAccount = deb._Account;
            }
            else
                _DCAccount = deb._Account;

            _Created = order._OrderCreated;
            _OrderNumber = order._OrderNumber;
            var voidInv = order._VoidInvoice;
            // Only a void invoice number strictly between 0 and Int32.MaxValue is copied, as
            // decimal text: 1042 becomes "1042", while 0 leaves the field as it was.
            if (voidInv > 0 && voidInv < Int32.MaxValue)
                _VoidInvoice = NumberConvert.ToString(voidInv);
            _PricesInclVat = order._PricesInclVat;
            _YourRef = order._YourRef;
            _OurRef = order._OurRef;
            _Remark = order._Remark;
            _CustomsNo = order._CustomsNo;
            _ReferenceNumber = order._ReferenceNumber;
            _Requisition = order._Requisition;
            _EndDiscountPct = order._EndDiscountPct;
            _DeliveryDate = order._DeliveryDate;
            _LayoutGroup = order._LayoutGroup;
            _ContactRef = order._ContactRef;
            _CustomFields = order.CustomFields;
            // Delivery details are copied only when the invoice has some and at least one field
            // differs from the account's. An invoice that repeats the account address leaves the
            // order without its own address, and the country is copied only in the differing case.
            if (order._DeliveryName != null || order._DeliveryAddress1 != null || order._DeliveryAddress2 != null || order._DeliveryAddress3 != null || 
                order._DeliveryZipCode != null || order._DeliveryCity != null)
            {
                if (order._DeliveryName != deb._DeliveryName || order._DeliveryAddress1 != deb._DeliveryAddress1 || order._DeliveryAddress2 != deb._DeliveryAddress2 || 
                    order._DeliveryAddress3 != deb._DeliveryAddress3 || order._DeliveryZipCode != deb._DeliveryZipCode || order._DeliveryCity != deb._DeliveryCity)
                {
                    _DeliveryName = order._DeliveryName;
                    _DeliveryAddress1 = order._DeliveryAddress1;
                    _DeliveryAddress2 = order._DeliveryAddress2;
                    _DeliveryAddress3 = order._DeliveryAddress3;
                    _DeliveryZipCode = order._DeliveryZipCode;
                    _DeliveryCity = order._DeliveryCity;
                    _DeliveryCountry = order._DeliveryCountry;
                }
            }
            // The remaining keys are copied as they are, nulls included.
            _Dim1 = order._Dim1;
            _Dim2 = order._Dim2;
            _Dim3 = order._Dim3;
            _Dim4 = order._Dim4;
            _Dim5 = order._Dim5;
            _Employee = order._Employee;
            _Payment = order._Payment;
            _DeliveryTerm = order._DeliveryTerm;
            _Shipment = order._Shipment;
            _Installation = order._Installation;
            _Project = order._Project;
            _PrCategory = order._PrCategory;
        }
        #endregion
    }
}
