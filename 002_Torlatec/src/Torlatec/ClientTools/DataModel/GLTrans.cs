/*
 * Presents posted ledger transactions for display. GLTransClient exposes the stored underscore
 * fields of GLTrans as get-only properties. It converts cent amounts to doubles, splits them into
 * debit and credit, and resolves account, debtor, creditor, asset, project, dimension and
 * number-series references through ClientHelper lookups keyed by the row's company id. Text,
 * DCName, LegalIdent and VoucherX combine stored fields with those lookups, so their results
 * depend on what the lookups return when read. JournalPostedRef builds and loads the company's
 * posted-journal cache on first use. GLTransSumSort orders GLTransSum rows newest first, then by
 * their five dimension codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using UNI = Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The ClientTable flags disallow delete, update and insert, and every property below has only
    /// a getter, so rows of this type are shown but not edited through it.
    /// </summary>
    [ClientTable(LabelKey = "LedgerTransactions", CanDelete = false, CanUpdate = false, CanInsert = false)]
    public class GLTransClient : GLTrans
    {
        /// <summary>
        /// Running totals held in cents and assigned from outside this class; Total, VoucherTotal
        /// and TotalCur divide them by 100 for display.
        /// </summary>
        public long _Total, _VoucherTotal, _TotalCur;

        #region Properties
#pragma warning disable 1591
        /// <summary>
        /// Date, Account, Voucher, VoucherLine and JournalPostedId are each marked Key.
        /// </summary>
        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText)), Key]
        public DateTime Date { get { return _Date; } }

        [Display(Name = "DocumentDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DocumentDate { get { return _DocumentDate; } }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount)), Display(Name = "Account", ResourceType = typeof(GLDailyJournalText)), Key]
        public string Account { get { return _Account; } }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return ClientHelper.GetName(_CompanyId, typeof(GLAccount), _Account); } }

        [AppEnum(EnumName = "GLAccountTypes"), Display(Name = "AccountType", ResourceType = typeof(GLTableText))]
        public string AccountType
        {
            get
            {
                // GetRef may hand back a GLAccount or some other object. A GLAccount's typed field
                // is read directly; otherwise the AccountType property is read by name and
                // converted to a byte before being mapped to its enum text. The result is null
                // when no account is found.
                var obj = ClientHelper.GetRef(_CompanyId, typeof(GLAccount), _Account);
                if (obj != null)
                    return AppEnums.GLAccountTypes.ToString(obj is GLAccount master ? master._AccountType : Convert.ToByte(ClientHelper.GetProperty(obj, "AccountType")));
                return null;
            }
        }

        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText)), Key]
        public int Voucher { get { return _Voucher; } }

        [Display(Name = "VoucherPrefix", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public string VoucherX
        {
            get
            {
                // When the number series has a prefix, it is put in front of the formatted voucher
                // number; for example, prefix "A" and voucher 15 give "A" followed by
                // NumberConvert.ToString(15). Without a series or prefix, only the number is
                // shown.
                var Master = ClientHelper.GetRef(_CompanyId, typeof(NumberSerie), _NumberSerie) as UNI.NumberSerie;
                if (Master != null && Master._Prefix != null)
                    return Master._Prefix + NumberConvert.ToString(Voucher);
                else
                    return NumberConvert.ToString(_Voucher);
            }
        }

        [Display(Name = "VoucherLine", ResourceType = typeof(GLDailyJournalText)), Key]
        public int VoucherLine { get { return _VoucherLine; } }

        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public int Invoice { get { return _Invoice; } }

        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText)), Key]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount { get { return _AmountCent / 100d; } }

        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double Debit { get { return (_AmountCent > 0 && !_Correction) || (_AmountCent < 0 && _Correction) ? _AmountCent / 100d : 0d; } }

        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double Credit { get { return (_AmountCent < 0 && !_Correction) || (_AmountCent > 0 && _Correction) ? -_AmountCent / 100d : 0d; } }

        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        public string Text
        {
            get
            {
                // The base text is chosen in priority order: the stored _Text, then a description
                // of the offset account in _DCAccount by _DCType, then the Primo or YearTransfer
                // label. It is then combined with _TransType at the end.
                string text;
                if (_Text != null)
                    text = _Text;
                else if (_DCAccount != null)
                {
                    IdKey obj;
                    switch (_DCType)
                    {
                        // For a debtor, the found name is used, followed by ", Invoice: n" when
                        // _Invoice is non-zero. If the name lookup fails, the localized "Debtor"
                        // label and the raw account number are used instead, so this branch never
                        // leaves text null.
                        case GLTransRefType.Debtor:
                            var debtorName = ClientHelper.GetName(_CompanyId, typeof(Debtor), _DCAccount);
                            if (debtorName != null)
                                text = _Invoice == 0 ? debtorName : (StringBuilderReuse.Create(debtorName).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').Append(_Invoice)).ToStringAndRelease();
                            else
                                text = _Invoice == 0 ? Localization.lookup("Debtor") + ": " + _DCAccount : (StringBuilderReuse.Create(Localization.lookup("Debtor")).Append(':').Append(' ').Append(_DCAccount).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').Append(_Invoice)).ToStringAndRelease();
                            break;
                        // The creditor branch follows the same rules as the debtor branch, using
                        // Creditor lookups and the "Creditor" label.
                        case GLTransRefType.Creditor:
                            var creditorName = ClientHelper.GetName(_CompanyId, typeof(Creditor), _DCAccount);
                            if (creditorName != null)
                                text = _Invoice == 0 ? creditorName : (StringBuilderReuse.Create(creditorName).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').Append(_Invoice)).ToStringAndRelease();
                            else
                                text = _Invoice == 0 ? Localization.lookup("Creditor") + ": " + _DCAccount : (StringBuilderReuse.Create(Localization.lookup("Creditor")).Append(':').Append(' ').Append(_DCAccount).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').Append(_Invoice)).ToStringAndRelease();
                            break;
                        // An asset is described by the key string and key name of its FAM record,
                        // without any invoice number. Text stays null when the record is not
                        // found.
                        case GLTransRefType.Asset:
                            obj = ClientHelper.GetRef(_CompanyId, typeof(FAM), _DCAccount);
                            text = obj != null ? obj.KeyStr + ", " + obj.KeyName : null;
                            break;
                        // Every other _DCType is looked up as a GLAccount. Unlike the debtor and
                        // creditor branches, there is no fallback label, so a failed lookup leaves
                        // text null.
                        default:
                            var glName = ClientHelper.GetName(_CompanyId, typeof(GLAccount), _DCAccount);
                            text = glName != null ? (_Invoice == 0 ? glName : (StringBuilderReuse.Create(glName).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').Append(_Invoice)).ToStringAndRelease()) : null;
                            break;
                    }
                }
                else if (_PrimoTrans)
                    text = Localization.lookup("Primo");
                else if (_YearTransfer)
                    text = Localization.lookup("YearTransfer");
                else
                    text = null;

                // With no transaction type, a null text falls back to the account Name. With a
                // type but no text, the type alone is returned.
                if (_TransType == null)
                    return text ?? Name;
                if (text == null)
                    return _TransType;
                // Stored text is followed by the type, while generated text follows it. For
                // example, stored "Rent" with type T gives "Rent T", and a looked-up name N with
                // type T gives "T, N".
                if (_Text != null)
                    return text + " " + _TransType;
                return _TransType + ", " + text;
            }
        }

        [Display(Name = "Correction", ResourceType = typeof(GLDailyJournalText))]
        public bool Correction { get { return _Correction; } }

        [Display(Name = "PrimoTrans", ResourceType = typeof(GLDailyJournalText))]
        public bool PrimoTrans { get { return _PrimoTrans; } }

        [Display(Name = "YearTransfer", ResourceType = typeof(GLDailyJournalText))]
        public bool YearTransfer { get { return _YearTransfer; } }

        [Display(Name = "Allocated", ResourceType = typeof(GLDailyJournalText))]
        public bool Allocated { get { return _Allocated; } }

        [Display(Name = "Allocation", ResourceType = typeof(GLDailyJournalText))]
        public bool Allocation { get { return _Allocation; } }

        [Display(Name = "Canceled", ResourceType = typeof(GLDailyJournalText))]
        public bool Canceled { get { return _Canceled; } }

        [Display(Name = "Accrual", ResourceType = typeof(GLSplitAccountText))]
        public bool Accrual { get { return _Accrual; } }

        [Display(Name = "Accrued", ResourceType = typeof(GLDailyJournalText))]
        public bool Accrued { get { return _Accrued; } }

        [Display(Name = "Void", ResourceType = typeof(GLDailyJournalText))]
        public bool Void { get { return _Void; } }

        [Display(Name = "PostCalculated", ResourceType = typeof(GLDailyJournalText))]
        public bool PostCalculated { get { return _PostCalculated; } }

        [Display(Name = "Reconciled", ResourceType = typeof(GLDailyJournalText))]
        public bool Reconciled { get { return _Reconciled; } }

        [ForeignKey(ForeignKeyTable = typeof(NumberSerie)), Display(Name = "Serie", ResourceType = typeof(NumberSerieText))]
        public string NumberSerie { get { return _NumberSerie; } }

        [ForeignKey(ForeignKeyTable = typeof(GLVat)), Display(Name = "Vat", ResourceType = typeof(GLDailyJournalText))]
        public string Vat { get { return _Vat; } }

        [ForeignKey(ForeignKeyTable = typeof(GLVatType)), Display(Name = "VatOperation", ResourceType = typeof(GLDailyJournalText))]
        public string VatOperation { get { return _VatOperation; } }

        [ForeignKey(ForeignKeyTable = typeof(GLTransType)), Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType { get { return _TransType; } }

        [AppEnum(EnumName = "Currencies"), Display(Name = "Currency", ResourceType = typeof(GLDailyJournalText))]
        public string Currency { get { return _Currency == 0 ? null : AppEnums.Currencies.ToString(_Currency); } }

        [Display(Name = "AmountCur", ResourceType = typeof(GLDailyJournalText))]
        public double AmountCur { get { return _AmountCurCent / 100d; } }

        [Display(Name = "DebitCur", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double DebitCur { get { return (_AmountCurCent > 0 && !_Correction) || (_AmountCurCent < 0 && _Correction) ? _AmountCurCent / 100d : 0d; } }

        [Display(Name = "CreditCur", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double CreditCur { get { return (_AmountCurCent < 0 && !_Correction) || (_AmountCurCent > 0 && _Correction) ? -_AmountCurCent / 100d : 0d; } }

        [Display(Name = "VatAmount", ResourceType = typeof(GLDailyJournalText))]
        public double AmountVat { get { return _AmountVatCent / 100d; } }

        [Display(Name = "AmountBase", ResourceType = typeof(GLDailyJournalText))]
        public double AmountBase { get { return _AmountBaseCent / 100d; } }

        [Display(Name = "HasVoucher", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public bool HasVoucher { get { return _DocumentRef != 0; } }

        [Display(Name = "DocumentRef", ResourceType = typeof(GLDailyJournalLineText))]
        public int DocumentRef { get { return _DocumentRef; } }

        [AppEnum(EnumName = "GLTransRefType"), Display(Name = "AccountType", ResourceType = typeof(GLDailyJournalText))]
        public string DCType { get { return _DCAccount == null ? null : AppEnums.GLTransRefType.ToString((byte)_DCType); } }

        [Display(Name = "DCAccount", ResourceType = typeof(GLDailyJournalText))]
        public string DCAccount { get { return _DCAccount; } }

        [Display(Name = "ReferenceName", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public string DCName { get { return _DCAccount == null ? null : ClientHelper.GetName(_CompanyId, (_DCType == 0 ? typeof(GLAccount) : _DCType == GLTransRefType.Debtor ? typeof(Debtor) : _DCType == GLTransRefType.Creditor ? typeof(Creditor) : typeof(FAM)), _DCAccount); } }

        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText)), NoSQL]
        public string LegalIdent
        {
            get
            {
                if (_DCAccount != null)
                {
                    // Finans is looked up as GLAccount and Debtor as Debtor. Every other type,
                    // Asset included, is looked up as Creditor. The identifier is then read
                    // through a cast, so a record of an unexpected type yields null instead of
                    // throwing.
                    var obj = ClientHelper.GetRef(_CompanyId, _DCType == GLTransRefType.Finans ? typeof(GLAccount) : _DCType == GLTransRefType.Debtor ? typeof(Debtor) : typeof(Creditor), _DCAccount);
                    if (obj != null)
                        return _DCType == GLTransRefType.Finans ? (obj as GLAccount)?._LegalIdent : (obj as DCAccount)?._LegalIdent;
                }
                return null;
            }
        }

        [Display(Name = "VatEntered", ResourceType = typeof(GLSplitAccountText))]
        public bool VatEntered { get { return _VatEntered; } }

        [Display(Name = "Simulated", ResourceType = typeof(GLDailyJournalText))]
        public bool Simulated { get { return _JournalPostedId < 0; } }

        [Display(Name = "ReferenceNumber", ResourceType = typeof(DCOrderText))]
        public string ReferenceNumber { get { return _ReferenceNumber; } }

        [Display(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty { get { return _Qty; } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public string Project { get { return _Project; } }

        [Display(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }

        public bool HasNote { get { return _HasNote; } }

        [Display(Name = "Total", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double Total { get { return _Total / 100d; } }

        [Display(Name = "VoucherTotal", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double VoucherTotal { get { return _VoucherTotal / 100d; } }

        [Display(Name = "TotalCur", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double TotalCur { get { return _TotalCur / 100d; } }

        /// <summary>
        /// Primo or reconciled rows give 3 and take precedence over Void, which gives 4. All other
        /// rows give 1.
        /// </summary>
        public byte State { get { return _PrimoTrans || _Reconciled ? (byte)3 : _Void ? (byte)4 : (byte)1; } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrCategory)), Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        public string PrCategory { get { return _PrCategory; } }

        [Display(Name = "CategoryName", ResourceType = typeof(PrCategoryText)), NoSQL]
        public string CategoryName { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }
        #endregion

        #region References

        [Reporting]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(_CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }

        [Reporting]
        public GLAccountClient Master { get { return ClientHelper.GetRefClient<GLAccountClient>(_CompanyId, typeof(Torlatec.DataModel.GLAccount), _Account); } }

        [Reporting]
        public GLAccountClient RefOffsetAccount { get { return (_DCType == GLTransRefType.Finans && _DCAccount != null) ? ClientHelper.GetRefClient<GLAccountClient>(_CompanyId, typeof(Torlatec.DataModel.GLAccount), _DCAccount) : null; } }

        [Reporting]
        public CreditorClient RefCreditor { get { return (_DCType == GLTransRefType.Creditor && _DCAccount != null) ? ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Torlatec.DataModel.Creditor), _DCAccount) : null; } }

        [Reporting]
        public DebtorClient RefDebtor { get { return (_DCType == GLTransRefType.Debtor && _DCAccount != null) ? ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount) : null; } }

        [Reporting]
        public GLVatClient VatCode { get { return ClientHelper.GetRefClient<GLVatClient>(_CompanyId, typeof(Torlatec.DataModel.GLVat), _Vat); } }

        [Reporting]
        public NumberSerieClient RefNumberSerie { get { return ClientHelper.GetRefClient<NumberSerieClient>(_CompanyId, typeof(Torlatec.DataModel.NumberSerie), _NumberSerie); } }

        [Reporting]
        public ProjectClient ProjectRef { get { return ClientHelper.GetRefClient<ProjectClient>(_CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }

        [Reporting]
        public FamClient AssetRef { get { return _DCType == GLTransRefType.Asset ? ClientHelper.GetRefClient<FamClient>(_CompanyId, typeof(Torlatec.DataModel.FAM), _DCAccount) : null; } }

        [Reporting]
        public GLDailyJournalPostedClient JournalPostedRef
        {
            get
            {
                // The posted-journal cache lives on the company object, so all transactions of one
                // company share it.
                var comp = UNI.Company.Get(_CompanyId);
                if (comp != null)
                {
                    if (comp.GLPosted == null)
                    {
                        var api = ZenmeTor.Service.Session.GlobalSession;
                        if (api == null)
                            return null;
                        // The cache is stored on the company before it is loaded. Later reads from
                        // any row of this company reuse it instead of querying again.
                        comp.GLPosted = new IRowIdCache<GLDailyJournalPostedClient>();
                        comp.GLPosted.Load(new ZenmeTor.System.QueryAPI(api, comp));
                    }
                    // Simulated rows carry negative ids, which are looked up here like any other
                    // id.
                    return comp.GLPosted.Get(_JournalPostedId);
                }
                else
                    return null;
            }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(_CompanyId); } }

        /// <summary>
        /// Returns the row itself, so anything reading CalculatedFields sees these same properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return _Dimension1; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return _Dimension2; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return _Dimension3; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return _Dimension4; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return _Dimension5; } }

        [Reporting]
        public GLDimType1Client RefDimension1 { get { return ClientHelper.GetRefClient<GLDimType1Client>(_CompanyId, typeof(GLDimType1), _Dimension1); } }
        [Reporting]
        public GLDimType2Client RefDimension2 { get { return ClientHelper.GetRefClient<GLDimType2Client>(_CompanyId, typeof(GLDimType2), _Dimension2); } }
        [Reporting]
        public GLDimType3Client RefDimension3 { get { return ClientHelper.GetRefClient<GLDimType3Client>(_CompanyId, typeof(GLDimType3), _Dimension3); } }
        [Reporting]
        public GLDimType4Client RefDimension4 { get { return ClientHelper.GetRefClient<GLDimType4Client>(_CompanyId, typeof(GLDimType4), _Dimension4); } }
        [Reporting]
        public GLDimType5Client RefDimension5 { get { return ClientHelper.GetRefClient<GLDimType5Client>(_CompanyId, typeof(GLDimType5), _Dimension5); } }
        #endregion
    }

    /// <summary>
    /// Adds no members, so it behaves exactly like GLTransClient and differs only as a type.
    /// </summary>
    public class GLTransClientTotal : GLTransClient
    {
    }

    /// <summary>
    /// Non-generic comparer: both arguments are cast to GLTransSum, so passing any other type
    /// throws InvalidCastException.
    /// </summary>
    public class GLTransSumSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (GLTransSum)_x;
            var y = (GLTransSum)_y;

            // The arguments are swapped to sort dates descending. When x is later than y,
            // Compare(y, x) is negative, so x comes first.
            var cmp = DateTime.Compare(y._Date, x._Date);
            if (cmp != 0)
                return cmp;

            // Dimension ties are broken in ascending order with culture-sensitive string.Compare,
            // under which a null code sorts before any non-null code.
            cmp = string.Compare(x._Dimension1, y._Dimension1);
            if (cmp != 0) return cmp;

            cmp = string.Compare(x._Dimension2, y._Dimension2);
            if (cmp != 0) return cmp;

            cmp = string.Compare(x._Dimension3, y._Dimension3);
            if (cmp != 0) return cmp;

            cmp = string.Compare(x._Dimension4, y._Dimension4);
            if (cmp != 0) return cmp;

            // The last dimension's result is returned directly, so rows equal in date and in all
            // five codes compare as 0.
            return string.Compare(x._Dimension5, y._Dimension5);
        }
    }
}
