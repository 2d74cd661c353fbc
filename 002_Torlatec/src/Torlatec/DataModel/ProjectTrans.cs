using System;
using System.Linq;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// This table contains all Project Transactions
    /// </summary>
    public class ProjectTrans : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Class id used both as the streaming class id and as the table id for user-defined
        /// fields, so the two always agree.
        /// </summary>
        public const int CLASSID = 107;
        private TableFieldDataRow userFields;
        private const int bufferLen = 0;
        internal Int32 _CompanyId;
 
        /// <summary>
        /// Purpose: <br/> To store the date of transaction. <br/>
        /// Type: <br/> LocalDate. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public DateTime _Date;
 
        /// <summary>
        /// Purpose:<br/> Counter for line number, all transactions in same document should have same LineNumber.<br/>
        /// Type:<br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _LineNumber;
 
        /// <summary>
        /// Purpose: <br/> To store flags about transactions, what can be done on the transaction. <br/>
        /// Type: <br/> Byte. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public byte _Flags;
 
        /// <summary>
        /// Purpose: <br/> What measured unit this transaction belongs to. <br/>
        /// Type: <br/> Byte. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public byte _Unit;
 
        /// <summary>
        /// Purpose: <br/> Quantity of products calculated. <br/>
        /// Type: <br/> Number. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public double _Qty;
 
        /// <summary>
        /// Purpose: <br/> Cost price of product.<br/>
        /// Type: <br/> Decimal. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public double _CostPrice;
 
        /// <summary>
        /// Purpose: <br/> Purchase price for the item if hired out. <br/>
        /// Type: <br/> Decimal. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public double _PurchasePrice;
 
        /// <summary>
        /// Purpose: <br/> Price of product per unit sold.<br/>
        /// Type: <br/> Decimal. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public double _SalesPrice;
 
        /// <summary>
        /// Purpose: <br/> Procentage discount for line. <br/>
        /// Type: <br/> Decimal. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public double _DiscountPct;
 
        /// <summary>
        /// Purpose: <br/> Updated when GL generated. <br/>
        /// Type: <br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public int _Voucher;
 
        /// <summary>
        /// Purpose: <br/> ID of journal posting. <br/>
        /// Type: <br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _JournalPostedId;
 
        /// <summary>
        /// Purpose: <br/> ID of posting. <br/>
        /// Type: <br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _PrJournalPostedId;
 
        /// <summary>
        /// Purpose: <br/> Id of an invoice when printing to invoice. <br/>
        /// Type: <br/> ID64. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int64 _Invoice;
 
        /// <summary>
        /// Purpose: <br/> Description/Text of the item. <br/>
        /// Type: <br/> Text. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 1000
        /// </summary>
        /// 
        public string _Text;
 
        /// <summary>
        /// Purpose: <br/> Reference is used to add an additional text to the invoice. <br/>
        /// Type: <br/> Reference. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 20
        /// </summary>
        /// 
        public string _ReferenceNumber;
 
        /// <summary>
        /// Purpose: <br/> To select and overwrite financial template. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public string _NumberSerie;
 
        /// <summary>
        /// Purpose: <br/> To select and overwrite financial template. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public string _TransType;
 
        /// <summary>
        /// Purpose: <br/> Reference used to reconcile, for example in Inventory. <br/>
        /// Type: <br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _DocumentRef;
 
        /// <summary>
        /// Purpose: <br/> Refernce to InvTransaction.LineNumber. <br/>
        /// Type: <br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _InvLineNumber;
 
        /// <summary>
        /// Purpose: <br/> Refers to cLineNumber in the table Order, (id refer to _DocumentRef). <br/>
        /// Type: <br/> Number. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _SendToOrder;
 
        /// <summary>
        /// Purpose: <br/> Invoice Number. <br/>
        /// Type: <br/> Integer. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int32 _InvoicedOn;
 
        /// <summary>
        /// Purpose: <br/> From time used when hiring out items. <br/>
        /// Type: <br/> Number. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int16 _TimeFrom;
 
        /// <summary>
        /// Purpose: <br/> To time when hiring out items. <br/>
        /// Type: <br/> Number. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 
        /// </summary>
        /// 
        public Int16 _TimeTo;
 
        /// <summary>
        /// Purpose: <br/> A unique identification of the project.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>20<br/>
        /// Max length: <br/>20 <br/>
        /// </summary>
        /// 
        public string _Project;
 
        /// <summary>
        /// Purpose: <br/> A unique identification of the item.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>20<br/>
        /// Max length: <br/>20 <br/>
        /// </summary>
        /// 
        public string _Item;
 
        /// <summary>
        /// Purpose: <br/> Creditor Account Number. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 10
        /// </summary>
        /// 
        public string _CreditorAccount;
 
        /// <summary>
        /// Purpose: <br/> First Variant for inventory item. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 20
        /// </summary>
        /// 
        public string _Variant1;
 
        /// <summary>
        /// Purpose: <br/> Second Variant for inventory item. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 20
        /// </summary>
        /// 
        public string _Variant2;
 
        /// <summary>
        /// Purpose: <br/> Third Variant for inventory item. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 20
        /// </summary>
        /// 
        public string _Variant3;
 
        /// <summary>
        /// Purpose: <br/> Fourth Variant for inventory item. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 20
        /// </summary>
        /// 
        public string _Variant4;
 
        /// <summary>
        /// Purpose: <br/> Fifth Variant for inventory item. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 20
        /// </summary>
        /// 
        public string _Variant5;
 
        /// <summary>
        /// Purpose: <br/> Unique identifier of the project category. Can be used to split invested time on several categories.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>20<br/>
        /// Max length: <br/>20 <br/>
        /// </summary>
        /// 
        public string _PrCategory;
 
        /// <summary>
        /// Purpose: <br/> A unique identification of a payroll category which is used for time entry registration.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _PayrollCategory;
 
        /// <summary>
        /// Purpose: <br/> Unique identifier of the employee. Used by Project Labour Costing and link towards the Job.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _Employee;
 
        /// <summary>
        /// Purpose: <br/> Used to store the workspace used for this time transaction. <br/>
        /// Type: <br/> Alpha. <br/>
        /// Min length: <br/> 
        /// Max length: <br/> 30
        /// </summary>
        /// 
        public string _WorkSpace;
 
        /// <summary>
        /// Purpose: <br/> Represents a dimension such as a department, unit or an employee. Dimensions can be other units that the GL structure. Dimensions are relevant for special analysis and operations such as managerial reporting and budgeting.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _Dim1;
 
        /// <summary>
        /// Purpose: <br/> Represents a dimension such as a department, unit or an employee. Dimensions can be other units that the GL structure. Dimensions are relevant for special analysis and operations such as managerial reporting and budgeting.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _Dim2;
 
        /// <summary>
        /// Purpose: <br/> Represents a dimension such as a department, unit or an employee. Dimensions can be other units that the GL structure. Dimensions are relevant for special analysis and operations such as managerial reporting and budgeting.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _Dim3;
 
        /// <summary>
        /// Purpose: <br/> Represents a dimension such as a department, unit or an employee. Dimensions can be other units that the GL structure. Dimensions are relevant for special analysis and operations such as managerial reporting and budgeting.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _Dim4;
 
        /// <summary>
        /// Purpose: <br/> Represents a dimension such as a department, unit or an employee. Dimensions can be other units that the GL structure. Dimensions are relevant for special analysis and operations such as managerial reporting and budgeting.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>10<br/>
        /// Max length: <br/>10 <br/>
        /// </summary>
        /// 
        public string _Dim5;
 
        /// <summary>
        /// Purpose: <br/> A unique identification of the task.<br/>
        /// Type: <br/>Alpha.<br/>
        /// Min length: <br/>20<br/>
        /// Max length: <br/>20 <br/>
        /// </summary>
        /// 
        public string _Task;

        private byte[] _CustomFields;
        #region Properties

        /// <summary>
        /// Only the company id is taken from the master, and a null master leaves it unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
            }
        }
        /// <summary>
        /// Bit 0x01 of Flags marks the line as invoiced.
        /// </summary>
        public bool _Invoiced
        {
            get { return ((_Flags & 0x01) != 0);}
            set { _Flags = (byte)(_Flags & ~0x01 | (value ? 0x01 : 0)); }
        }
        /// <summary>
        /// Bit 0x02 is stored inverted: when it is set, the line cannot be invoiced. So a zero
        /// Flags byte means the line is invoiceable.
        /// </summary>
        public bool _Invoiceable
        {
            get { return ((_Flags & 0x02) == 0); }
            set { _Flags = (byte)(_Flags & ~0x02 | (value ? 0 : 0x02)); }
        }
        /// <summary>
        /// A line can be invoiced only when it is neither invoiced (0x01) nor blocked (0x02).
        /// </summary>
        public bool _canInvoice
        {
            get { return ((_Flags & 0x03) == 0); }
        }
        /// <summary>
        /// Bit 0x04 of Flags records that WIP has been posted.
        /// </summary>
        public bool _WIPPosted
        {
            get { return ((_Flags & 0x04) != 0); }
            set { _Flags = (byte)(_Flags & ~0x04 | (value ? 0x04 : 0)); }
        }
        #endregion

        #region methods
        public System.Type BaseEntityType()
        {
            return typeof(ProjectTrans);
        }
        /// <summary>
        /// Maps the client API version to the stream format version. Example: API 82 gives format
        /// 6, and anything below 65 gives format 2.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 87) return 7;
            if (ClientAPIVersion >= 80) return 6;
            if (ClientAPIVersion >= 77) return 5;
            if (ClientAPIVersion >= 70) return 4;
            if (ClientAPIVersion >= 65) return 3;
            return 2;
        }
        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Compares Indexed properties to see if they areequal
        /// </summary>
        /// <param name="obj">object to compare with</param>
        /// <returns></returns>
        public override bool Equals(Object obj)
        {
            var row = obj as ProjectTrans;
            if (row != null)
            {
                if ((row._LineNumber != 0 || this._LineNumber != 0))
                    return _LineNumber == row._LineNumber;
            }
            return this == row;
        }
        public override int GetHashCode()
        {
            // The hash uses the line number only, so it stays consistent with Equals. All rows
            // with line number zero share one bucket.
            return _LineNumber; 
        }

        /// <summary>
        /// Pack all DB fields + selected UserFields into row
        /// </summary>
        /// <param name="w">write to this stream</param>
        /// <param name="SaveVersion">target version to unpack</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Records are delta-encoded against the record written just before on the same writer,
            // which clientParm holds; loadFields keeps the same chain on the reader, so records
            // must be read in the order they were written.
            ProjectTrans prev = w.clientParm as ProjectTrans;
            w.clientParm = this;
            ulong p;
            if (prev != null)
            {
                p = 0;
                if (_Item != prev._Item) p |= 1;
                if (_Variant1 != prev._Variant1 || _Variant2 != prev._Variant2 ||_Variant3 != prev._Variant3 || _Variant4 != prev._Variant4 || _Variant5 != prev._Variant5) p |= 2;
                if (_Project != prev._Project) p |= 4;
                if (_Date != prev._Date) p |= 8;
                if (_PrCategory != prev._PrCategory) p |= 16;
                if (_PayrollCategory != prev._PayrollCategory) p |= 32;
                if (_Employee != prev._Employee) p |= 64;
                if (_Text != prev._Text) p |= 128;
                if (_CreditorAccount != prev._CreditorAccount) p |= 256;
                if (_DiscountPct != prev._DiscountPct) p |= 512;
                if (_Qty != prev._Qty) p |= 1024;
                if (_Unit != prev._Unit) p |= 4096;
                if (_TransType != prev._TransType) p |= 8192;
                if (_NumberSerie != prev._NumberSerie) p |= 16384;
                if (_Flags != prev._Flags) p |= 32768;
                if (_Dim1 != prev._Dim1) p |= (1 << 24);
                if (_Dim2 != prev._Dim2) p |= (1 << 25);
                if (_Dim3 != prev._Dim3) p |= (1 << 26);
                if (_Dim4 != prev._Dim4) p |= (1 << 27);
                if (_Dim5 != prev._Dim5) p |= (1 << 28);
                if (_SendToOrder != prev._SendToOrder) p |= (1ul << 39);
                if (_InvoicedOn != prev._InvoicedOn) p |= (1ul << 40);
                // From version 7 the reader copies Voucher, JournalPostedId, PrJournalPostedId and
                // Invoice from the previous record when their bit is clear, so only changes are
                // sent. Older readers reset them to zero, so they must be sent whenever they hold
                // a value.
                if (SaveVersion >= 7)
                {
                    if (_Task != prev._Task) p |= (1 << 17);
                    if (_Voucher != prev._Voucher) p |= (1 << 20);
                    if (_JournalPostedId != prev._JournalPostedId) p |= (1 << 21);
                    if (_PrJournalPostedId != prev._PrJournalPostedId) p |= (1 << 29);
                    if (_Invoice != prev._Invoice) p |= (1 << 30);
                    // WorkSpace is delta-encoded only for version 7. For older targets its bit is
                    // never set once there is a previous record.
                    if (_WorkSpace != prev._WorkSpace) p |= (1ul << 41);
                }
                else
                {
                    // Task is written only from version 4 on, whenever it differs from the previous
                    // record's, since the reader copies it from there when the bit is clear.
                    if (_Task != prev._Task && SaveVersion >= 4) p |= (1 << 17);
                    if (Streaming.HasValue(_Voucher)) p |= (1 << 20);
                    if (Streaming.HasValue(_JournalPostedId)) p |= (1 << 21);
                    if (Streaming.HasValue(_PrJournalPostedId)) p |= (1 << 29);
                    if (Streaming.HasValue(_Invoice)) p |= (1 << 30);
                }
            }
            else
            {
                // For the first record in a stream every field that can be delta-encoded gets its
                // bit: bits 0-10, 12-15 and 24-28 (0x7FF | 0xF000 | 0x1F000000). Bit 11 is left
                // clear because the reader treats it as one byte to skip.
                p = 0x1F00F7FF;
                if (Streaming.HasValue(_SendToOrder)) p |= (1ul << 39);
                if (Streaming.HasValue(_InvoicedOn)) p |= (1ul << 40);
                if (_Task != null && SaveVersion >= 4) p |= (1 << 17);
                if (Streaming.HasValue(_Voucher))  p |= (1 << 20);
                if (Streaming.HasValue(_JournalPostedId))  p |= (1 << 21);
                if (Streaming.HasValue(_PrJournalPostedId)) p |= (1 << 29);
                if (Streaming.HasValue(_Invoice)) p |= (1 << 30);
                if (_WorkSpace != null) p |= (1ul << 41);
            }

            // The reader resets these fields to zero when their bit is clear and never copies them
            // from the previous record, so they are sent whenever they hold a value, delta or not.
            if (Streaming.HasValue(_DocumentRef)) p |= (1 << 16);
            if (Streaming.HasValue(_CostPrice)) p |= (1 << 18);
            if (Streaming.HasValue(_SalesPrice)) p |= (1 << 19);
            if (Streaming.HasValue(_PurchasePrice)) p |= (1 << 22);
            if (Streaming.HasValue(_InvLineNumber)) p |= (1 << 23);

            // Bits 37 and up exist only in the 64-bit mask used from version 3. The 32-bit mask
            // for version 2 would drop them.
            if (SaveVersion >= 3)
            {
                if (Streaming.HasValue(_TimeFrom) || Streaming.HasValue(_TimeTo)) p |= (1ul << 37);
                if (_ReferenceNumber != null) p |= (1ul << 38);
                if (_CustomFields != null || userFields != null)
                {
                    // The custom-field bit is only set for version 6 and up.
                    if(SaveVersion >= 6)
                        p |= 0x10000000000;
                }
            }

            // Version 3 and up writes the mask as a variable-length number, which keeps small
            // masks short. Version 2 writes a fixed 32-bit value and drops bits 32 and higher.
            if (SaveVersion >= 3)
                w.writeNum((long)p);
            else
                w.write((uint) p);

            // The write order below must match the read order in loadFields exactly, because
            // fields are identified only by position and mask bit.
            w.writeNum(_LineNumber);
            if ((p & (1 << 16)) != 0) w.writeNum((int) _DocumentRef);
            if ((p & (1 << 18)) != 0) Streaming.writeMoneyNotNull(_CostPrice, w);
            if ((p & (1 << 19)) != 0) Streaming.writeMoneyNotNull(_SalesPrice, w);
            if ((p & (1 << 20)) != 0) Streaming.writeNum(_Voucher, w);
            if ((p & (1 << 21)) != 0) Streaming.writeNum(_JournalPostedId, w);
            if ((p & (1 << 22)) != 0) Streaming.writeMoneyNotNull(_PurchasePrice, w);
            if ((p & (1 << 23)) != 0) w.writeNum(_InvLineNumber);
            if ((p & (1 << 29)) != 0) Streaming.writeNum(_PrJournalPostedId, w);
            if ((p & (1 << 30)) != 0) Streaming.writeNum(_Invoice, w);
            if ((p & (1 << 3)) != 0) Streaming.writeSmallDate(_Date, w);
            if ((p & (1 << 7)) != 0) w.write(_Text);
            if ((p & (1ul << 38)) != 0) w.writeNotNullStr(_ReferenceNumber);
            if ((p & (1ul << 39)) != 0) Streaming.writeNum(_SendToOrder, w);
            if ((p & (1ul << 40)) != 0) Streaming.writeNum(_InvoicedOn, w);

            // Before version 5, Qty is written in the money format, as loadFields reads it.
            if ((p & (1 << 10)) != 0) { if (SaveVersion >= 5) StreamingManager.writeDouble(_Qty, w); else Streaming.writeMoney(_Qty, w); }

            if ((p & (1 << 15)) != 0) w.writeByte(_Flags);

            if ((p & (1 << 12)) != 0) Streaming.writeNum(_Unit, w);

            if ((p & (1 << 17)) != 0) Streaming.writeString(_Task, w);

            if ((p & (1 << 9)) != 0) Streaming.writeMoney(_DiscountPct, w);

            // TimeFrom and TimeTo share one bit and are always written as a pair, even when only
            // one has a value.
            if ((p & (1ul << 37)) != 0)
            {
                Streaming.writeNum(_TimeFrom, w);
                Streaming.writeNum(_TimeTo, w);
            }

            if ((p & (1<<0)) != 0) Streaming.writeString(_Item, w);

            // A count byte gives the highest variant that is not null. Variants below it are
            // written even when null, so the reader can consume them by position. Example: only
            // Variant3 set gives count 3, followed by Variant1, Variant2 and Variant3.
            if ((p & (1 << 1)) != 0)
            {
                int varId;
                if (_Variant5 != null) varId = 5;
                else if (_Variant4 != null) varId = 4;
                else if (_Variant3 != null) varId = 3;
                else if (_Variant2 != null) varId = 2;
                else if (_Variant1 != null) varId = 1;
                else varId = 0;
                // Before version 5 no count byte is written and exactly two variants follow.
                if (SaveVersion >= 5)
                    w.writeByte((byte)varId);
                else
                    varId = 2;
                if (varId >= 1)
                {
                    Streaming.writeString(_Variant1, w);
                    if (varId >= 2)
                    {
                        Streaming.writeString(_Variant2, w);
                        if (varId >= 3)
                        {
                            Streaming.writeString(_Variant3, w);
                            if (varId >= 4)
                            {
                                Streaming.writeString(_Variant4, w);
                                if (varId >= 5)
                                {
                                    Streaming.writeString(_Variant5, w);
                                }
                            }
                        }
                    }
                }
            }
            if ((p & (1 << 2)) != 0) Streaming.writeString(_Project, w);
            if ((p & (1 << 4)) != 0) Streaming.writeString(_PrCategory, w);
            if ((p & (1 << 5)) != 0) Streaming.writeString(_PayrollCategory, w);
            if ((p & (1 << 6)) != 0) Streaming.writeString(_Employee, w);
            if ((p & (1 << 8)) != 0) Streaming.writeString(_CreditorAccount, w);
            if ((p & (1 << 13)) != 0) Streaming.writeString(_TransType, w);
            if ((p & (1 << 14)) != 0) Streaming.writeString(_NumberSerie, w);
            if ((p & (1 << 24)) != 0) Streaming.writeString(_Dim1, w);
            if ((p & (1 << 25)) != 0) Streaming.writeString(_Dim2, w);
            if ((p & (1 << 26)) != 0) Streaming.writeString(_Dim3, w);
            if ((p & (1 << 27)) != 0) Streaming.writeString(_Dim4, w);
            if ((p & (1 << 28)) != 0) Streaming.writeString(_Dim5, w);
            if ((p & (1ul<<41)) != 0) w.write(_WorkSpace);
            
            // The company id must be set before UserFieldDef is called, because the field
            // definitions are looked up by company.
            _CompanyId = w.CompanyId;
            // Packed user fields take priority over the raw custom-field bytes. The raw bytes are
            // written only when no row has been materialized.
            var streamingManager = (p & 0x10000000000) != 0 ? userFields?.PackFieldsInStreamingManager(UserFieldDef()) : null;
            if (streamingManager != null)
            {
                w.writeBytes(streamingManager);
                // The packed buffer is released only after its bytes have been copied into the
                // stream.
                streamingManager.Release();
            }
            else if ((p & 0x10000000000) != 0)
                Streaming.writeBytes(_CustomFields, w);
        }
        /// <summary>
        /// Unpack stream into fields of the record
        /// </summary>
        /// <param name="r">serialized stream</param>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 2 to 7 can be read. Any other version is rejected before anything is
            // consumed.
            if (SavedWithVersion < 2 || SavedWithVersion > 7)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            // For the first record in a stream there is no previous record, so the record is
            // compared against itself. Fields whose bit is clear then keep their current values.
            ProjectTrans prev = (r.clientParm as ProjectTrans) ?? this;
            r.clientParm = this;
            ulong p;
            if (SavedWithVersion >= 3)
                p = (ulong)r.readNum();
            else
                p = r.readUInt32();
            _LineNumber = (int)r.readNum();
            // These fields are never inherited from the previous record. They are cleared here so
            // a clear bit means zero.
            _DocumentRef = 0;
            _CostPrice = 0;
            _SalesPrice = 0;
            _PurchasePrice = 0;
            _InvLineNumber = 0;
            _SendToOrder = 0;
            _InvoicedOn = 0;
            _TimeFrom = 0;
            _TimeTo = 0;
            if ((p & (1 << 16)) != 0) _DocumentRef = Streaming.readNum32Null(r);
            if ((p & (1 << 18)) != 0) _CostPrice = Streaming.readMoneyNull(r);
            if ((p & (1 << 19)) != 0) _SalesPrice = Streaming.readMoneyNull(r);
            // This matches the writer: version 7 streams inherit the value from the previous
            // record, older ones mean zero.
            if ((p & (1 << 20)) != 0) _Voucher = Streaming.readNum32Null(r); else if (SavedWithVersion >= 7) _Voucher = prev._Voucher; else _Voucher = 0;
            if ((p & (1 << 21)) != 0) _JournalPostedId = Streaming.readNum32Null(r); else  if (SavedWithVersion >= 7) _JournalPostedId = prev._JournalPostedId; else _JournalPostedId = 0;
            if ((p & (1 << 22)) != 0) _PurchasePrice = Streaming.readMoneyNull(r);
            if ((p & (1 << 23)) != 0) _InvLineNumber = Streaming.readNum32Null(r);
            if ((p & (1 << 29)) != 0) _PrJournalPostedId = Streaming.readNum32Null(r); else if (SavedWithVersion >= 7) _PrJournalPostedId = prev._PrJournalPostedId; else _PrJournalPostedId = 0;
            if ((p & (1 << 30)) != 0) _Invoice = Streaming.readNum64Null(r); else if (SavedWithVersion >= 7) _Invoice = prev._Invoice; else _Invoice = 0;
            if ((p & (1 << 3)) != 0) _Date = Streaming.readSmallDate(r); else _Date = prev._Date;
            if ((p & (1 << 7)) != 0) _Text = Streaming.readStringClientOrg(r, _Text, 1000); else _Text = prev._Text;
            // ReferenceNumber is not inherited. A clear bit always yields null.
            if ((p & (1ul << 38)) != 0) _ReferenceNumber = Streaming.readStringClientOrg(r, prev._ReferenceNumber, 20); else _ReferenceNumber = null;            
            if ((p & (1ul<<39)) != 0) _SendToOrder = Streaming.readNum32Null(r); else _SendToOrder = prev._SendToOrder;
            if ((p & (1ul<<40)) != 0) _InvoicedOn = Streaming.readNum32Null(r); else _InvoicedOn = prev._InvoicedOn;
            // Before version 5, Qty was stored in the money format. From version 5 it is a double.
            if ((p & (1 << 10)) != 0) { if (SavedWithVersion >= 5) _Qty = Streaming.readDoubleNull(r); else _Qty = Streaming.readMoneyNull(r); } else _Qty = prev._Qty;
            if ((p & (1 << 15)) != 0) _Flags = r.readByte(); else _Flags = prev._Flags;
            // Bit 11 is a one-byte field that is no longer used. It is skipped so the following
            // fields stay aligned.
            if ((p & (1 << 11)) != 0) r.Skip(1);
            if ((p & (1 << 12)) != 0) _Unit = Streaming.readByteNull(r); else _Unit = prev._Unit;
            if ((p & (1 << 17)) != 0) _Task = r.readString(); else _Task = prev._Task;
            if ((p & (1 << 9)) != 0) _DiscountPct = Streaming.readMoney16Null(r); else _DiscountPct = prev._DiscountPct;
            // Bits 31 to 36 carry numbers that are no longer used. They are read and discarded to
            // keep the stream position right.
            if ((p & (1ul << 31)) != 0) r.readNum();
            if ((p & (1ul << 32)) != 0) r.readNum();
            if ((p & (1ul << 33)) != 0) r.readNum();
            if ((p & (1ul << 34)) != 0) r.readNum();
            if ((p & (1ul << 35)) != 0) r.readNum();
            if ((p & (1ul << 36)) != 0) r.readNum();

            if ((p & (1ul << 37)) != 0)
            {
                _TimeFrom = Streaming.readNum16Null(r);
                _TimeTo = Streaming.readNum16Null(r);
            }
            if ((p & (1 << 0)) != 0) _Item = Streaming.ReadKeyStr(r, typeof(InvItem)); else  _Item = prev._Item;
            if ((p & (1 << 1)) != 0)
            {
                int varId; 
                // Streams before version 5 carry no count byte and always hold exactly two
                // variants.
                if (SavedWithVersion >= 5)
                    varId = r.readByte();
                else
                    varId = 2;
                if (varId >= 1)
                {
                    this._Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                    if (varId >= 2)
                    {
                        _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                        if (varId >= 3)
                        {
                            _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                            if (varId >= 4)
                            {
                                _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                                if (varId >= 5)
                                {
                                    _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                                }
                            }
                        }
                    }
                }
            }
            else if (prev != null)
            {
                _Variant1 = prev._Variant1;
                _Variant2 = prev._Variant2;
                _Variant3 = prev._Variant3;
                _Variant4 = prev._Variant4;
                _Variant5 = prev._Variant5;
            }
            else
                _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;

            if ((p & (1 << 2)) != 0) this._Project = Streaming.ReadKeyStr(r, typeof(Project)); else _Project = prev._Project;
            if ((p & (1 << 4)) != 0) this._PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory)); else _PrCategory = prev._PrCategory;
            if ((p & (1 << 5)) != 0) this._PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory)); else _PayrollCategory = prev._PayrollCategory;
            if ((p & (1 << 6)) != 0) this._Employee = Streaming.ReadKeyStr(r, typeof(Employee)); else _Employee = prev._Employee;
            if ((p & (1 << 8)) != 0) this._CreditorAccount = Streaming.ReadKeyStr(r, typeof(Creditor)); else _CreditorAccount = prev._CreditorAccount;
            if ((p & (1 << 13)) != 0) this._TransType = Streaming.ReadKeyStr(r, typeof(GLTransType)); else _TransType = prev._TransType;
            if ((p & (1 << 14)) != 0) this._NumberSerie = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.NumberSerie)); else _NumberSerie = prev._NumberSerie;
            if ((p & (1 << 24)) != 0) this._Dim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1)); else _Dim1 = prev._Dim1;
            if ((p & (1 << 25)) != 0) this._Dim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2)); else _Dim2 = prev._Dim2;
            if ((p & (1 << 26)) != 0) this._Dim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3)); else _Dim3 = prev._Dim3;
            if ((p & (1 << 27)) != 0) this._Dim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4)); else _Dim4 = prev._Dim4;
            if ((p & (1 << 28)) != 0) this._Dim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5)); else _Dim5 = prev._Dim5;
            if ((p & (1ul << 41)) != 0) this._WorkSpace = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.PrWorkSpace)); else _WorkSpace = prev._WorkSpace;

            // The custom-field bytes are kept raw. A materialized user-field row is dropped so it
            // gets rebuilt from the new bytes on next access.
            if ((p & (1ul<<40)) != 0)
            {
                bool same;
                _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
                if (r.InternalUse || !same)
                    this.userFields = null;
            }
            else
            {
                _CustomFields = null;
                this.userFields = null;
            }
        }
        /// <summary>
        /// Reading raw custom-field bytes through UserField materializes the row as a side effect.
        /// With neither bytes nor a row, null is returned.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields == null)
            {
                if (_CustomFields == null)
                    return null;
                else
                    return UserField[index];
            }
            else
                return userFields[index];
        }
        public long GetUserFieldInt64(int index)
        {
            // The row is materialized only when raw bytes exist. Otherwise the possibly null row
            // is passed on for the helper to handle.
            return TableFieldDataRow._getInt64((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRow._getDateTime((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRow._getDateTimeNull((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRow._getDouble((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRow._getSingle((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRow._getBoolean((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRow._getString((userFields == null && _CustomFields != null) ? this.UserField : userFields, index);
        }
 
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
        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }
        public string GetUserFieldString(string Name)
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
        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }
 
        /// <summary>
        /// With no row and no bytes, a default value is not stored. This avoids creating a
        /// user-field row just to hold zero.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// DateTime.MinValue counts as the empty date, so it alone does not create a row.
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Both null and empty strings count as empty here.
        /// </summary>
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }
 
        public int UserFieldTableId()
        {
            return CLASSID;
        }
        public TableField[] UserFieldDef()
        {
          return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }
        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(this._CompanyId, CLASSID, Name);
        }
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(this._CompanyId, CLASSID, this.UserField, Name);
        }
        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(this._CompanyId, CLASSID, this.UserField, Name, value);
        }
        public void SetUserFieldIdx(int index, object value)
        {
            this.UserField[index] = value;
        }
        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return this.UserFieldDef(); } }

        /// <summary>
        /// The new values replace any raw bytes, so the bytes can no longer override them when
        /// saving.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }
        
        /// <summary>
        /// Gets dynamically UserFields, if they are not loaded 
        /// </summary>
        /// <returns>userfield object</returns>
        public TableFieldDataRow UserField 
        { // dynamically created because more rarely used
            get
            {
                if (this.userFields == null)
                {
                    userFields = new TableFieldDataRow(this._CustomFields, this._CompanyId, CLASSID);
                    _CustomFields = null;
                }
                return this.userFields;
            }
            set { this.userFields = value; }
        }
        #endregion
           
        /// <summary>
        /// A zero quantity means the price is used as the line amount. The result is rounded
        /// through GLVat.Round only when a discount applies. Example: price 100, quantity 3,
        /// discount 10 gives 100*3*90/100 = 270.
        /// </summary>
        public double _SalesAmount
        {
            get
            {
                if (this._Qty == 0)
                {
                    if (_DiscountPct == 0)
                        return this._SalesPrice;
                    else
                        return GLVat.Round(this._SalesPrice * (100 - _DiscountPct) / 100);
                }
                return GLVat.Round(this._SalesPrice * _Qty * (100 - _DiscountPct) / 100);
            }
        }

        /// <summary>
        /// A zero quantity means the cost price is the amount. Example: quantity 2.5 at cost 40
        /// gives 100.
        /// </summary>
        public double _CostAmount
        {
            get
            {
                if (this._Qty == 0)
                    return this._CostPrice;
                else
                    return GLVat.Round(_Qty * _CostPrice);
            }
        }
        /// <summary>
        /// When there is no purchase price, the cost amount stands in for it. Example: purchase
        /// price 0, quantity 2, cost 10 gives 20.
        /// </summary>
        public double _PurchaseAmount
        {
            get
            {
                if (this._PurchasePrice == 0d)
                    return this._CostAmount;
                else if(this._Qty == 0)
                    return this._PurchasePrice;
                else
                    return GLVat.Round(_Qty * _PurchasePrice);
            }
        }


     
        public ProjectTrans()
        {
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            // The company id can be set only once, while it is still zero. Later assignments are
            // ignored.
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }
    }
}
