/*
 * Holds one line of a daily general-ledger journal: debit and credit amounts in base and foreign
 * currency, account and offset account, VAT codes, dimensions, project, asset and payment data,
 * plus a packed flag byte and user-defined fields. saveFields writes a bitmask of which optional
 * values are present, followed by the values in a fixed order. loadFields reads the same mask,
 * must consume the values in exactly that order, and resets every absent value to its default.
 * SetMaster ties the line to its parent journal. User fields live either as packed bytes or as an
 * unpacked row that is built lazily on first access.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;

namespace Torlatec.DataModel
{
/// <summary>
/// A child entity whose master is GLDailyJournal. It carries its own serialization and its own
/// user-field storage.
/// </summary>
public class GLDailyJournalLine : ITableFieldData, TorlatecChildEntity
{
 public const int CLASS_ID = 46;
 internal int _CompanyId;
 /// <summary>
 /// Unpacked user-field row. It is null until UserField builds it from _CustomFields or a caller
 /// supplies one, and loadFields can drop it again.
 /// </summary>
 private TableFieldDataRow userFields;
 internal int _JournalId;
 protected internal int _RowId;
 public float _LineNumber;
 public string _Account, _OffsetAccount, _TransType, _Vat, _VatOperation, _OffsetVat, _VatOffsetOperation, _Text, _Note, _ReferenceNumber, _ProjectText;
 public DateTime _Date, _DocumentDate;
 public int _Voucher;
 public string _Invoice;
 /// <summary>
 /// Packed booleans. Bit 0 is on-hold, bits 1-2 hold the two-bit settle value, bit 4 is
 /// force-settlement, bit 5 is allow-zero-amount and bit 6 is approved.
 /// </summary>
 byte _Flags;
 public byte _AccountType, _OffsetAccountType;
 public double _Debit, _Credit, _DebitCur, _CreditCur, _UsedCachDiscount, _EnteredVatAmount, _Qty;
 public byte _Currency;
 public DCPostType _DCPostType;
 public PaymentTypes _PaymentMethod;
 public string _PaymentId, _SWIFT, _PaymentFormat, _Settlements, _Payment;
 public string _Withholding, _Asset;
 public DateTime _DueDate;
 public FAMTransCodes _AssetPostType;
 public string _Dim1, _Dim2, _Dim3, _Dim4, _Dim5;
 public int _DocumentRef;
 public string _Split;
 public DateTime _SplitFromDate, _SplitToDate;
 public string _Project;
 public string _PrCategory, _Task, _WorkSpace;
 /// <summary>
 /// Offset account lines kept in serialized form; null means the line has no offset account list.
 /// </summary>
 byte[] _OffsetAccountList;
 /// <summary>
 /// Packed user-field bytes as last read from the stream; used whenever userFields is null.
 /// </summary>
 private byte[] _CustomFields;
 internal int _BankStatementLine;

 /// <summary>
/// Returns true if line has values.
/// </summary>
/// <returns>return true if line has values.</returns>
 public bool HasValues()
 {
  // A line counts as filled when it has text or an account, or a non-zero debit or credit. Every
  // other field is ignored here.
  return _Text != null ||  _Debit != 0 || _Credit != 0 || _Account != null;
 }
 public bool MasterIsSet()
 {
   // A zero JournalId means SetMaster has not linked the line to a journal yet.
   return _JournalId != 0;
 }

 public System.Type GetMaster()
 {
  return typeof(GLDailyJournal);
 }

 public void SetMaster(TorlatecBaseEntity MasterEntity)
 {
  // The company is taken from any master entity, but JournalId is set only when the master is a
  // GLDailyJournal.
  _CompanyId = MasterEntity.CompanyId;
  GLDailyJournal master = MasterEntity as GLDailyJournal;
        if (master != null)
        {
            _JournalId = master.RowId;
            // Clearing RowId makes Equals and GetHashCode fall back to the line content rather
            // than a row identity carried over from before.
            _RowId = 0;
        }
 }

 public bool _OnHold
 {
  get
  {
   return (_Flags & 1) != 0;
  }
  set
  {
   // & binds tighter than |, so bit 0 is cleared first and then set from value; all other flag
   // bits are kept.
   _Flags = (byte)(_Flags & (~1) | (value ? 1 : 0));
  }
 }

 /// <summary>
/// SettleIsVoucher is used when settling is true. If true then settleValue is equal the voucher else it is equal the invoice.
/// </summary>
 public bool _SettleIsVoucher
 {
  get
  {
   // True only when the two-bit settle field holds 1 (bits 1-2 equal 2). A field value of 3 (bits
   // = 6) reads as false.
   return (_Flags & 6) == 2;
  }
  set
  {
   // Writing false clears both settle bits, so it also resets _SettleValue to 0 rather than only
   // flipping one bit.
   _Flags = (byte)(_Flags & (~6) | (value ? 2 : 0));
  }
 }

 public SettleValueType _SettleValue
 {
  get
  {
   // Extracts bits 1-2 as a number from 0 to 3. For example, _Flags = 0x45 gives (0x45 & 6) >> 1 =
   // 2.
   return (SettleValueType)((_Flags & 6) >> 1);
  }
  set
  {
   // The value is masked to two bits before shifting, so a value of 5 stores as 1 (5 & 3) and
   // cannot spill into bit 3. For value 2: 2 << 1 = 4.
   _Flags = (byte)(_Flags & (~6) | (((int)value) & 3) << 1);
  }
 }

 public bool _ForceSettlement
 {
  get
  {
   // Bit 4 (value 16).
   return (_Flags & 16) != 0;
  }
  set
  {
   _Flags = (byte)(_Flags & (~16) | (value ? 16 : 0));
  }
 }

 public bool _Allow0Amount
 {
  get
  {
   // Bit 5 (value 32).
   return (_Flags & 32) != 0;
  }
  set
  {
   _Flags = (byte)(_Flags & (~32) | (value ? 32 : 0));
  }
 }

 public bool _Approved
 {
  get
  {
   // Bit 6 (value 64).
   return (_Flags & 64) != 0;
  }
  set
  {
   _Flags = (byte)(_Flags & (~64) | (value ? 64 : 0));
  }
 }

 public GLJournalAccountType _OffsetAccountTypeEnum
 {
  get
  {
   // Plain cast with no range check; any stored byte comes back as an enum value, even one with no
   // named member.
   return (GLJournalAccountType)_OffsetAccountType;
  }
  set
  {
   _OffsetAccountType = (byte)value;
  }
 }

 public GLJournalAccountType _AccountTypeEnum
 {
  get
  {
   return (GLJournalAccountType)_AccountType;
  }
  set
  {
   _AccountType = (byte)value;
  }
 }

 public System.Type BaseEntityType()
 {
  return typeof(GLDailyJournalLine);
 }

  public override bool Equals(object obj)
  {
   GLDailyJournalLine other = obj as GLDailyJournalLine;
   if (other != null)
   {
      // When either line has a row id, only the row ids are compared. A saved line never equals an
      // unsaved one, even if their contents match.
      if (other._RowId!=0 || _RowId != 0)
         return other._RowId == _RowId;
      // For two unsaved lines, matching date, amounts, invoice, voucher, document, accounts, text,
      // transaction type and VAT is required. Even then, the result is left to base.Equals.
      if ( _LineNumber == other._LineNumber && _Date == other._Date && _Debit == other._Debit && _Credit == other._Credit &&
        _Invoice == other._Invoice && _Voucher == other._Voucher && _DocumentRef == other._DocumentRef && 
        _Account == other._Account && _OffsetAccount == other._OffsetAccount && _Text == other._Text && _TransType == other._TransType && _Vat == other._Vat)
       return base.Equals(obj);
   }
   return false;
  }

  public override int GetHashCode()
  {
   // Consistent with Equals for saved lines; every line with RowId 0 hashes to 0.
   return _RowId;
  }

  public int Version(int ClientAPIVersion)
 {
  // Maps the client API version to the stream version: below 84 gives 5, 84 through 87 gives 6,
  // and 88 or above gives 7. loadFields accepts exactly this range.
  if (ClientAPIVersion < 88)
      return ClientAPIVersion < 84 ? 5 : 6;
  return 7;
 }

 public int ClassId()
 {
  return CLASS_ID;
 }

 #region OffsetAccount - Array of accounts for offset
 /// <summary>
 /// Reports only whether serialized bytes are stored, without decoding them.
 /// </summary>
 public bool _HasOffsetAccounts { get { return _OffsetAccountList != null; } }
 public GLOffsetAccountLine[] GetOffsetAccount(Type type)
 {
     if (_OffsetAccountList == null)
         return null;
  else
   return StreamingManager.ToArray(type, _OffsetAccountList, 88, _CompanyId) as GLOffsetAccountLine[];
 }

 public void SetOffsetAccount(IEnumerable<GLOffsetAccountLine> OffsetAccounts)
 {
     if (OffsetAccounts == null)
         _OffsetAccountList = null;
     else
     {
         // The whole sequence is serialized at once; passing null removes the list. Set CompanyId
         // first, because the serializer is created for _CompanyId.
         var StoreObj = StreamingManagerReuse.Create(_CompanyId);
         StoreObj.ToStream(OffsetAccounts);
         _OffsetAccountList = StoreObj.ToByteArrayAndExit();
     }
  }
 #endregion
 /// <summary>
 /// Serializes the line. Every field written under a mask bit must be matched by a read in the same
 /// position in loadFields, so adding, moving or reordering a field means changing both methods
 /// together.
 /// </summary>
 public void saveFields(CustomWriter w, int SaveVersion)
 {
  var AccTypeVal = _AccountType;
  // Account types above Creditor are written as Finans, so the reader never meets a type code it
  // cannot map to Debtor, GLAccount or Creditor.
  if (AccTypeVal > (byte)GLJournalAccountType.Creditor)
      AccTypeVal = (byte)GLJournalAccountType.Finans;
  var OffsetAccTypeVal = _OffsetAccountType;
  if (OffsetAccTypeVal > (byte)GLJournalAccountType.Creditor)
   OffsetAccTypeVal = (byte)GLJournalAccountType.Finans;
  // A long is required because bits run up to 67108864L * 65536 = 2^42; the L suffix keeps those
  // products from overflowing int arithmetic.
  long filter = 0;
  if (Streaming.HasValue(_Debit)) filter |= 1;
  if (Streaming.HasValue(_Credit)) filter |= 2;
  if (Streaming.HasValue(_DebitCur)) filter |= 4;
  if (Streaming.HasValue(_CreditCur)) filter |= 8;
  if (Streaming.HasValue(_Currency)) filter |= 16;
  if (_Invoice != null) filter |= 32;
  if (AccTypeVal != 0) filter |= 64;
  if (OffsetAccTypeVal != 0) filter |= 128;
  if (Streaming.HasValue(_DocumentDate)) filter |= 256;
  if (_Split != null) filter |= 512;
  if (Streaming.HasValue(_PaymentId)) filter |= 1024;
  if (_Flags != 0) filter |= 4096;
  if (_Vat != null) filter |= 8192;
  if (_OffsetVat != null) filter |= 16384;

  // Settlement, due date, payment term, post type and payment method are stored only for lines
  // where at least one side is not account type 0. On load they are reset when both types are 0.
  if (AccTypeVal != 0 || OffsetAccTypeVal != 0)
  {
   if (Streaming.HasValue(_Settlements)) filter |= 32768;
   if (Streaming.HasValue(_DueDate)) filter |= 65536;
   if (_Payment != null) filter |= 67108864L * 2;
   if (_DCPostType != DCPostType.Other) filter |= 67108864L * 4;
      // Bit 2048 is set only for a non-default method, and loadFields restores VendorBankAccount
      // when the bit is clear.
      if (_PaymentMethod != PaymentTypes.VendorBankAccount) filter |= 2048;
  }
  if (_TransType != null) filter |= 65536 * 2;
  if (Streaming.HasValue(_DocumentRef)) filter |= 65536 * 4;
  // Task and workspace bits are only ever set together with the project bit, because both methods
  // handle them inside the project block.
  if (_Project != null)
  {
    filter |= 65536 * 8;
    if (_Task != null)
      filter |= 67108864L * 512;
        // Workspace, payment format and SWIFT are kept out of streams older than version 7, and
        // the asset out of streams older than 6. Their bits stay clear, so older readers never see
        // them.
        if (_WorkSpace != null && SaveVersion >= 7)
            filter |= 67108864L * 4096;
  }

  if (_PrCategory != null) filter |= 65536 * 16;
  if (_Dim1 != null) filter |= 65536 * 32;
  if (_Dim2 != null) filter |= 65536 * 64;
  if (_Dim3 != null) filter |= 65536 * 128;
  if (_Dim4 != null) filter |= 65536 * 256;
  if (_Dim5 != null) filter |= 65536 * 512;
  if (_Withholding != null) filter |= 67108864;
  if (Streaming.HasValue(_UsedCachDiscount)) filter |= 67108864L * 8;
  if (Streaming.HasValue(_EnteredVatAmount)) filter |= 67108864L * 16;
  if (_Note != null) filter |= 67108864L * 32;
  if (_OffsetAccountList != null) filter |= 67108864L * 64;
  if (Streaming.HasValue(_ReferenceNumber)) filter |= 67108864L * 128;
  if (Streaming.HasValue(_Qty)) filter |= 67108864L * 256;
        if (_Asset != null && SaveVersion >= 6) filter |= 67108864L * 1024;
        if (_ProjectText != null) filter |= 67108864L * 2048;
        if (userFields != null || _CustomFields != null) filter |= 67108864L * 8192;
        if (_BankStatementLine != 0) filter |= 67108864L * 16384;
        if (_PaymentFormat != null && SaveVersion >= 7) filter |= 67108864L * 32768;
        if (_SWIFT != null && SaveVersion >= 7) filter |= 67108864L * 65536;
        
        // The mask, row id, journal id and line number are always written, in this order, before
        // any optional field.
        w.writeNum(filter);
  w.writeNum(_RowId);
  w.writeNum(_JournalId);
  w.write(_LineNumber);
        if ((filter & 4096) != 0)
            w.writeByte(_Flags);
  if ((filter & 64) != 0)
      w.writeByte(AccTypeVal);
        if ((filter & 128) != 0)
            w.writeByte(OffsetAccTypeVal);
  if ((filter & 65536 * 4) != 0)
      Streaming.writeNum(_DocumentRef, w);
  // Voucher, date and text are written unconditionally. They are the only fields between the
  // document reference and the note without a mask bit.
  Streaming.writeNum(_Voucher, w);
  Streaming.writeSmallDate(_Date, w);
  w.write(_Text);
  if ((filter & 67108864L * 32) != 0)
   w.writeNotNullStr(_Note);
  if ((filter & 32) != 0)
  {
    // From version 6 the invoice is a string. Older streams store only the number built from its
    // digits, so letters in an invoice are lost when saving for those versions.
    if (SaveVersion >= 6)
     w.writeNotNullStr(_Invoice);
    else
     w.writeNum(Common.Utility.NumberConvert.GetOnlyNumbers(_Invoice));
  }
  if ((filter & 256) != 0)
   Streaming.writeSmallDate(_DocumentDate, w);
  // Same condition as when the mask was built, so these bits are never set outside this block.
  if (AccTypeVal != 0 || OffsetAccTypeVal != 0)
  {
   if ((filter & 32768) != 0)
    w.writeNotNullStr(_Settlements);
   if ((filter & 65536) != 0)
    Streaming.writeSmallDate(_DueDate, w);
            if ((filter & 67108864L*4) != 0)
                w.writeByte((byte)_DCPostType);
            if ((filter & 67108864L*2) != 0)
    w.writeNotNullStr(_Payment);
  }
  if ((filter & 16) != 0)
   w.write(_Currency);
  if ((filter & 4) != 0)
   Streaming.writeMoneyNotNull(_DebitCur, w);
  if ((filter & 8) != 0)
   Streaming.writeMoneyNotNull(_CreditCur, w);
  if ((filter & 1) != 0)
   Streaming.writeMoneyNotNull(_Debit, w);
  if ((filter & 2) != 0)
   Streaming.writeMoneyNotNull(_Credit, w);
  if ((filter & 67108864L * 8) != 0)
   Streaming.writeMoneyNotNull(_UsedCachDiscount, w);
  if ((filter & 67108864L * 16) != 0)
   Streaming.writeMoneyNotNull(_EnteredVatAmount, w);
  if ((filter & 1024) != 0)
   w.writeNotNullStr(_PaymentId);
  if ((filter & 67108864L * 128) != 0)
    w.writeNotNullStr(_ReferenceNumber);
  if ((filter & 67108864L* 256) != 0)
   Streaming.writeMoneyNotNull(_Qty, w);
        if ((filter & 67108864L * 2048) != 0)
            w.writeNotNullStr(_ProjectText);
        if ((filter & 67108864L*16384) != 0)
            w.writeNum(_BankStatementLine);
        if ((filter & 67108864L*65536) != 0)
            w.writeNotNullStr(_SWIFT);
        // The payment-method byte is placed after SWIFT in the stream, not next to the other
        // payment fields, and loadFields reads it at this same point.
        if ((filter & 2048) != 0)
            w.writeByte((byte)_PaymentMethod);
        if ((filter & 512) != 0)
   {
    w.writeNotNullStr(_Split);
    Streaming.writeSmallDate(_SplitFromDate, w);
    Streaming.writeSmallDate(_SplitToDate, w);
   }
            if ((filter & 67108864) != 0)
                w.writeNotNullStr(_Withholding);
            if ((filter & 65536*8) != 0)
  {
   w.writeNotNullStr(_Project);
            if ((filter & 67108864L * 512) != 0)
                w.writeNotNullStr(_Task);
            if ((filter & 67108864L * 4096) != 0)
                w.writeNotNullStr(_WorkSpace);
  }
  if ((filter & 65536*16) != 0)
   w.writeNotNullStr(_PrCategory);
  if ((filter & 65536*32) != 0)
   w.writeNotNullStr(_Dim1);
  if ((filter & 65536*64) != 0)
   w.writeNotNullStr(_Dim2);
  if ((filter & 65536*128) != 0)
   w.writeNotNullStr(_Dim3);
  if ((filter & 65536*256) != 0)
   w.writeNotNullStr(_Dim4);
  if ((filter & 65536*512) != 0)
   w.writeNotNullStr(_Dim5);
  if ((filter & 65536*2) != 0)
   w.writeNotNullStr(_TransType);
  if ((filter & 67108864L*1024) != 0)
  {
   w.writeNotNullStr(_Asset);
   w.writeByte((byte)_AssetPostType);
  }
  // Both account keys are always written, null or not. The reader picks the key table from the
  // account type bytes written earlier.
  Streaming.writeString(_Account, w);
  Streaming.writeString(_OffsetAccount, w);
  if ((filter & 8192) != 0)
  {
        w.writeNotNullStr(_Vat);
        Streaming.writeString(_VatOperation, w);
  }
  if ((filter & 16384) != 0)
  {
        w.writeNotNullStr(_OffsetVat);
        Streaming.writeString(_VatOffsetOperation, w);
  }
        if ((filter & 67108864L*32768) != 0)
            w.writeNotNullStr(_PaymentFormat);
        if ((filter & 67108864L*8192) != 0)
  {
      if (userFields != null)
      {
          // The company is taken from the writer before UserFieldDef is called, because the field
          // definitions are looked up per company.
          _CompanyId = w.CompanyId;
          var b = userFields.PackFieldsInStreamingManager(UserFieldDef());
          // The unpacked row takes precedence over _CustomFields, so edits made through UserField
          // reach the stream.
          if (b != null)
          {
              w.writeBytes(b);
              b.Release();
          }
          else
              w.writeByte0();
      }
      else
           Streaming.writeBytes(_CustomFields, w);
  }
        // The offset account list is written last, as raw serialized bytes.
        if ((filter & 67108864L * 64) != 0)
   Streaming.writeBytes(_OffsetAccountList, w);
 }
 /// <summary>
 /// Deserializes a line written by saveFields, reading fields in the same order. Every optional
 /// field whose bit is clear is reset, so a reused instance keeps no values from an earlier load.
 /// </summary>
 public void loadFields(CustomReader r, int SavedWithVersion)
 {
      // Stream versions 5 through 7 are the only ones this reader handles; any other version goes
      // to VersionException.Exit.
      if (SavedWithVersion < 5 || SavedWithVersion > 7)
      VersionException.Exit(this, SavedWithVersion);
  long filter = r.readNum();
  // The company comes from the reader, so later key lookups and user-field definitions use the
  // stream's company.
  _CompanyId = r.CompanyId;
  _RowId = (int)r.readNum();
  _JournalId = (int)r.readNum();
  _LineNumber = r.readSingle();
        if ((filter & 4096) != 0)
            _Flags = r.readByte();
        else
            _Flags = 0;
        // The account type bytes are kept in locals because they decide the key tables for the
        // accounts that are read much later in the stream.
        byte AccTypeVal, OffsetAccTypeVal;
  if ((filter & 64) != 0)
   AccTypeVal = r.readByte();
  else
   AccTypeVal = 0;
  if ((filter & 128) != 0)
   OffsetAccTypeVal = r.readByte();
  else
   OffsetAccTypeVal = 0;
  if ((filter & 65536 * 4) != 0)
      _DocumentRef = Streaming.readNum32Null(r);
  else
      _DocumentRef = 0;
  _Voucher = Streaming.readNum32Null(r);
  _Date = Streaming.readSmallDate(r);
  _Text = Streaming.readStringClientOrg(r, _Text, 50);
  if ((filter & 67108864L * 32) != 0)
   _Note = Streaming.readStringClientOrg(r, _Note, 300);
  else
      _Note = null;
  if ((filter & 32) != 0)
  {
    // Streams before version 6 hold a number, which is turned back into a string.
    if (SavedWithVersion >= 6)
      _Invoice = Streaming.readStringClientOrg(r, _Invoice, 20);
    else
     _Invoice = Common.Utility.NumberConvert.ToStringNull(r.readNum());
  }
  else
      _Invoice = null;
  if ((filter & 256) != 0)
   _DocumentDate = Streaming.readSmallDateNull(r);
  else
      _DocumentDate = DateTime.MinValue;
  // The account types are stored only here. When both are 0, the else branch clears them along
  // with all payment-side fields.
  if (AccTypeVal != 0 || OffsetAccTypeVal != 0)
  {
   _AccountType = AccTypeVal;
   _OffsetAccountType = OffsetAccTypeVal;
   if ((filter & 32768) != 0)
    _Settlements = Streaming.readStringClientOrg(r, _Settlements, 4000);
   else
       _Settlements = null;
   if ((filter & 65536) != 0)
    _DueDate = Streaming.readSmallDateNull(r);
   else
       _DueDate = DateTime.MinValue;
            if ((filter & 67108864L*4) != 0)
                _DCPostType = (DCPostType)r.readByte();
            else
                _DCPostType = DCPostType.Other;
            if ((filter & 67108864L * 2) != 0)
      _Payment = Streaming.ReadKeyStr(r, typeof(PaymentTerm));
   else
    _Payment = null;
  }
  else
  {
      _AccountType = 0;
      _OffsetAccountType = 0;
      _Settlements = null;
      _DueDate = DateTime.MinValue;
      _DCPostType = DCPostType.Other;
      _Payment = null;
  }
  if ((filter & 16) != 0)
   _Currency = r.readByte();
  else
   _Currency = 0;
  if ((filter & 4) != 0)
   _DebitCur = Streaming.readMoney(r);
  else
   _DebitCur = 0d;
  if ((filter & 8) != 0)
   _CreditCur = Streaming.readMoney(r);
  else
   _CreditCur = 0d;
  if ((filter & 1) != 0)
   _Debit = Streaming.readMoney(r);
  else
   _Debit = 0d;
  if ((filter & 2) != 0)
   _Credit = Streaming.readMoney(r);
  else
   _Credit = 0d;
  if ((filter & 67108864L * 8) != 0)
   _UsedCachDiscount = Streaming.readMoney32(r);
  else
   _UsedCachDiscount = 0d;
  if ((filter & 67108864L * 16) != 0)
   _EnteredVatAmount = Streaming.readMoney32(r);
  else
   _EnteredVatAmount = 0d;
  if ((filter & 1024) != 0)
   _PaymentId = Streaming.readStringClientOrg(r, _PaymentId, 50);
  else
      _PaymentId = null;
  if ((filter & 67108864L * 128) != 0)
   _ReferenceNumber = Streaming.readStringClientOrg(r, _ReferenceNumber, 20);
  else
      _ReferenceNumber = null;
  // Like the other optional fields, _Qty is reset to zero when the bit is clear.
  if ((filter & 67108864L * 256) != 0)
   _Qty = Streaming.readMoney32(r);
  else
   _Qty = 0d;
        if ((filter & 67108864L * 2048) != 0)
            _ProjectText = Streaming.readStringClientOrg(r, _ProjectText, 1000);
        else
            _ProjectText = null;
        // _BankStatementLine is also reset to zero when the bit is clear.
        if ((filter & 67108864L*16384) != 0)
            _BankStatementLine = (int)r.readNum();
        else
            _BankStatementLine = 0;
        if ((filter & 67108864L*65536) != 0)
            _SWIFT = Streaming.readStringClientOrg(r, _SWIFT, 11);
        else
   _SWIFT = null;
        // Read regardless of account type; the writer sets this bit only when an account type was
        // non-zero.
        if ((filter & 2048) != 0)
            _PaymentMethod = (PaymentTypes)r.readByte();
        else
            _PaymentMethod = PaymentTypes.VendorBankAccount;
        if ((filter & 512) != 0)
  {
   _Split = Streaming.ReadKeyStr(r, typeof(GLSplitTemplate));
   _SplitFromDate = Streaming.readSmallDateNull(r);
   _SplitToDate = Streaming.readSmallDateNull(r);
  }
  else
  {
      _Split = null;
      _SplitFromDate = DateTime.MinValue;
      _SplitToDate = DateTime.MinValue;
  }
            if ((filter & 67108864) != 0)
                _Withholding = r.readString();
            else
                _Withholding = null;
            // Task and workspace are read only inside the project block, matching the writer's
            // nesting.
            if ((filter & 65536*8) != 0)
  {
   _Project = Streaming.ReadKeyStr(r, typeof(Project));
            if ((filter & 67108864L * 512) != 0)
                _Task = Streaming.readStringClientOrg(r, _Task, 20);
            else
                _Task = null;
            if ((filter & 67108864L * 4096) != 0)
                _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace));
            else
                _WorkSpace = null;
  }
  else
      _Project = _Task = null;
  if ((filter & 65536*16) != 0)
   _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
  else
      _PrCategory = null;
  if ((filter & 65536*32) != 0)
   _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
  else
      _Dim1 = null;
  if ((filter & 65536*64) != 0)
   _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
  else
      _Dim2 = null;
  if ((filter & 65536*128) != 0)
   _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
  else
      _Dim3 = null;
  if ((filter & 65536*256) != 0)
   _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
  else
      _Dim4 = null;
  if ((filter & 65536*512) != 0)
   _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
  else
      _Dim5 = null;
  if ((filter & 65536*2) != 0)
   _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
  else
      _TransType = null;
  if ((filter & 67108864L * 1024) != 0)
  {
   _Asset = Streaming.ReadKeyStr(r, typeof(FAM));
   _AssetPostType = (FAMTransCodes)r.readByte();
  }
  else
  {
      _Asset = null;
      _AssetPostType = FAMTransCodes.None;
  }
  // Type code 1 reads a Debtor key, 0 a GLAccount key, and any other value a Creditor key. The
  // same rule applies to the offset account on the next line.
  _Account = Streaming.ReadKeyStr(r, AccTypeVal == 1 ? typeof(Debtor) : AccTypeVal == 0 ? typeof(GLAccount) : typeof(Creditor));
  _OffsetAccount = Streaming.ReadKeyStr(r, OffsetAccTypeVal == 1 ? typeof(Debtor) : OffsetAccTypeVal == 0 ? typeof(GLAccount) : typeof(Creditor));
  if ((filter & 8192) != 0)
  {
   _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
   _VatOperation = r.readString();
  }
  else
  {
      _Vat = null; _VatOperation = null;
  }
  if ((filter & 16384) != 0)
  {
   _OffsetVat = Streaming.ReadKeyStr(r, typeof(GLVat));
   _VatOffsetOperation = r.readString();
  }
  else
  {
      _OffsetVat = null; _VatOffsetOperation = null;
  }
        if ((filter & 67108864L * 32768) != 0)
            _PaymentFormat = Streaming.ReadKeyStr(r, typeof(CreditorPaymentFormat));
        else
            _PaymentFormat = null;
        if ((filter & 67108864L*8192) != 0)
  {
      bool same;
      // readBytes reports through same whether the incoming bytes match the ones already held.
      _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
      // The unpacked user field row is dropped when the bytes changed or the reader is for
      // internal use, so the next access rebuilds it from _CustomFields.
      if (r.InternalUse || !same)
          userFields = null;
  }
  else
  {
      _CustomFields = null;
      userFields = null;
  }
        // Last field in the stream, mirroring saveFields.
        if ((filter & 67108864L * 64) != 0)
   _OffsetAccountList = Streaming.readBytes(r);
  else
   _OffsetAccountList = null;
 }

 /// <summary>
 /// The company can be set only once; later assignments are ignored while _CompanyId is non-zero.
 /// </summary>
 public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

 public object GetUserFieldIdx(int index)
 {
  // Avoids building a row when no user-field data exists at all, returning null instead. When
  // packed bytes exist, UserField unpacks them.
  if (userFields == null)
  {
    if (_CustomFields == null)
     return null;
    return UserField[index];
  }
  return userFields[index];
 }

 public Int64 GetUserFieldInt64(int index)
 {
  // Passes the unpacked row if present, else the row built from packed bytes, else null when there
  // is neither. The typed getters below follow the same chain.
  return TableFieldDataRowBase._getInt64((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public DateTime GetUserFieldDateTime(int index)
 {
  return TableFieldDataRowBase._getDateTime((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public DateTime? GetUserFieldDateTimeNull(int index)
 {
  return TableFieldDataRowBase._getDateTimeNull((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public double GetUserFieldDouble(int index)
 {
  return TableFieldDataRowBase._getDouble((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public float GetUserFieldSingle(int index)
 {
  return TableFieldDataRowBase._getSingle((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public bool GetUserFieldBoolean(int index)
 {
  return TableFieldDataRowBase._getBoolean((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public string GetUserFieldString(int index)
 {
  return TableFieldDataRowBase._getString((userFields == null) ? (_CustomFields == null) ? null : UserField : userFields, index);
 }

 public Int64 GetUserFieldInt64(string Name)
 {
  // Name lookups resolve through the company's field definitions and then use the index overloads.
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

 public float GetUserFieldSingle(string Name)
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

 public void SetUserFieldInt64(string Name, Int64 value)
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

 public void SetUserFieldSingle(string Name, float value)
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

 public void SetUserFieldInt64(int index, Int64 value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  // Without an unpacked row, a default value (0 here) is not stored when there are no packed bytes
  // either. This avoids creating a row just to record an empty value.
  if (value != 0 || _CustomFields != null)
   UserField.setValue(index, value);
 }

 public void SetUserFieldDateTime(int index, DateTime value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  // DateTime.MinValue counts as the empty value.
  if (value != DateTime.MinValue || _CustomFields != null)
   UserField.setValue(index, value);
 }

 public void SetUserFieldDateTimeNull(int index, DateTime? value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  // null counts as the empty value.
  if (value != null || _CustomFields != null)
   UserField.setValue(index, value);
 }

 public void SetUserFieldDouble(int index, double value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  if (value != 0 || _CustomFields != null)
   UserField.setValue(index, value);
 }

 public void SetUserFieldSingle(int index, float value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  if (value != 0 || _CustomFields != null)
   UserField.setValue(index, value);
 }

 public void SetUserFieldBoolean(int index, bool value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  // false counts as the empty value.
  if (value || _CustomFields != null)
   UserField.setValue(index, value);
 }

 public void SetUserFieldString(int index, string value)
 {
        if (userFields != null)
        {
            userFields.setValue(index, value);
            return;
        }
  // Both null and the empty string count as empty.
  if (!string.IsNullOrEmpty(value) || _CustomFields != null)
            UserField.setValue(index, value);
 }

 public int UserFieldTableId() { return 5; }
 /// <summary>
 /// Definitions are looked up by company and this table id, so they depend on _CompanyId being set.
 /// </summary>
 public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, UserFieldTableId()); }
 public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, UserFieldTableId(), Name); }
 public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, UserFieldTableId(), UserField, Name); }
 public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, UserFieldTableId(), UserField, Name, value); }
 /// <summary>
 /// Always goes through UserField, which builds the row if needed, unlike the typed setters that
 /// skip empty values.
 /// </summary>
 public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
 public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }

        public void SetUserFields(object[] Values)
 {
  // Replaces the row outright; _CustomFields stays as it was until saveFields packs the new row.
  userFields = new TableFieldDataRow(Values);
 }

        /// <summary>
        /// Builds the row once from the packed bytes and caches it, so later reads and writes go to
        /// the cached row.
        /// </summary>
        public TableFieldDataRow UserField { get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, UserFieldTableId())); } set { userFields = value; } }

  public GLDailyJournalLine() {  }

  public int JournalId
  {
   get { return _JournalId; }
  }

  public int RowId { get { return _RowId; } set { _RowId = value; } }

        /// <summary>
        /// Gets or sets Currency.
        /// </summary>
        public Common.Currencies? CurrencyEnum
        {
            // Currency code 0 maps to null, and setting null stores 0. Any non-zero byte is cast
            // without checking.
            get { return _Currency <= 0 ? (Common.Currencies?)null : (Common.Currencies)_Currency; }
            set { _Currency = (byte)(value == null ? 0 : (byte)value); }
        }
 }
}
