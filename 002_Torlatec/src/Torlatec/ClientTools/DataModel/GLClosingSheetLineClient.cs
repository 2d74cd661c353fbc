/*
 * Provides the editable closing-sheet line for a grid, along with label, account-comparison and
 * line-sort helpers. Each line stores an account side and an offset side, and the public Swap flag
 * flips which side the properties show. Under Swap, Account, Vat and the dimensions read and write
 * the offset fields, OffsetAccount and the offset dimensions read and write the main fields, and
 * Amount is negated. TransType and Text keep one main value plus an optional offset override,
 * where null means the offset side equals the main side. Debit and Credit are views over Amount,
 * so all sign handling passes through the Amount accessors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Builds labels for the offset columns by localizing two keys and placing the localized
    /// OffsetAccount label in parentheses after the field label, for example the Vat label followed
    /// by the OffsetAccount label in parentheses.
    /// </summary>
    public class GLClosingSheetLineText
    {
        public static string OffsetVat { get { return string.Format("{1} ({0})", Localization.lookup("OffsetAccount"), Localization.lookup("Vat")); } }
        public static string OffsetTransType { get { return string.Format("{1} ({0})", Localization.lookup("OffsetAccount"), Localization.lookup("TransType")); } }
        public static string OffsetText { get { return string.Format("{1} ({0})", Localization.lookup("OffsetAccount"), Localization.lookup("Text")); } }
        public static string Code { get { return Localization.lookup("Code"); } }
    }

    /// <summary>
    /// Orders accounts by account number using a case-insensitive comparison under the current
    /// culture.
    /// </summary>
    public class ClosingSheetAccountSearch : IComparer<GLAccountClosingSheetClient>, System.Collections.IComparer
    {
        public int Compare(GLAccountClosingSheetClient x, GLAccountClosingSheetClient y)
        {
            return string.Compare(x._Account, y._Account, StringComparison.CurrentCultureIgnoreCase);
        }

        public int Compare(object x, object y)
        {
            // The non-generic overload casts both arguments to GLAccount and compares the same
            // _Account field by the same rule as the generic overload.
            var g1 = (GLAccount)x;
            var g2 = (GLAccount)y;
            return string.Compare(g1._Account, g2._Account, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Sorts lines by account with an ordinal comparison, then by voucher, then by RowId, so lines
    /// that share an account and voucher stay in row order. Example: account 1000 comes before 2000
    /// whatever the vouchers are; two lines on 1000 with vouchers 5 and 3 put voucher 3 first.
    /// </summary>
    public class GLClosingSheetLineSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var y = (GLClosingSheetLine)_y;
            var x = (GLClosingSheetLine)_x;
            int c = string.CompareOrdinal(x._Account, y._Account);
            if (c != 0)
                return c;
            // Voucher and RowId are compared by subtraction, so the sign of the difference gives
            // the order.
            c = x._Voucher - y._Voucher;
            if (c != 0)
                return c;
            return x.RowId - y.RowId;
        }
    }

    [ClientTable(LabelKey = "ClosingSheetLines")]
    public class GLClosingSheetLineClient : Torlatec.DataModel.GLClosingSheetLine, INotifyPropertyChanged
    {
        /// <summary>
        /// Swap is a plain field, not a notifying property: flipping it changes what most getters
        /// return but raises no PropertyChanged. It changes no stored value, only the mapping
        /// between the properties and the fields.
        /// </summary>
        public bool Swap;

        /// <summary>
        /// Read-only pair that exposes ClosingSheetId and RowId as the line's two-part key.
        /// </summary>
        [Key]
        [NoSQL]
        public int PrimaryKey1Id { get { return ClosingSheetId; } }
        [Key]
        [NoSQL]
        public int PrimaryKey2Id { get { return RowId; } }

        [Display(Name = "Account", ResourceType = typeof(GLDailyJournalText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLAccount))]
        public string Account
        {
            // Under Swap the line is shown from the offset side, so Account reads _OffsetAccount
            // and OffsetAccount reads _Account.
            get { return Swap ? _OffsetAccount : _Account; }
            set
            {
                // The setter writes whichever stored field the getter currently shows. It returns
                // early, without notifying, when StreamingManager.equal is true for that field and
                // the new value.
                if (!Swap)
                {
                    if (StreamingManager.equal(_Account, value))
                        return;
                    _Account = value;
                }
                else
                {
                    if (StreamingManager.equal(_OffsetAccount, value))
                        return;
                    _OffsetAccount = value;
                }
                NotifyPropertyChanged("Account");
                // AccountName is derived from Account, so it is notified here and bindings fetch
                // the new name.
                NotifyPropertyChanged("AccountName");
            }
        }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string AccountName
        {
            // Looks up, through ClientHelper.GetName, the name of the account currently shown by
            // Account, so the name follows Swap.
            get { return ClientHelper.GetName(CompanyId, typeof(GLAccount), Account); }
        }

        [Display(Name = "OffsetAccount", ResourceType = typeof(GLDailyJournalText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLAccount))]
        public string OffsetAccount
        {
            get { return Swap ? _Account : _OffsetAccount; }
            set
            {
                if (!Swap)
                {
                    if (StreamingManager.equal(_OffsetAccount, value))
                        return;
                    _OffsetAccount = value;
                }
                else
                {
                    if (StreamingManager.equal(_Account, value))
                        return;
                    _Account = value;
                }
                NotifyPropertyChanged("OffsetAccount");
                NotifyPropertyChanged("OffsetAccountName");
            }
        }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string OffsetAccountName
        {
            // Resolves the name of whatever OffsetAccount currently shows, so under Swap this is
            // the name of the stored _Account.
            get { return ClientHelper.GetName(CompanyId, typeof(GLAccount), OffsetAccount); }
        }
        [Display(Name = "Code", ResourceType = typeof(GLClosingSheetLineText))]
        public byte Code
        {
            get { return _Code; }
            set
            {
                _Code = value;
                NotifyPropertyChanged("Code");
            }
        }
        [Display(Name = "Correction", ResourceType = typeof(GLDailyJournalText))]
        public bool Correction
        {
            get { return _Correction; }
            set
            {
                _Correction = value;
                NotifyPropertyChanged("Correction");
            }
        }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount
        {
            // _Amount always holds the sign of the unswapped line; the swapped view negates on
            // read, and the setter negates on write. Example: a stored 100 reads as 100 normally
            // and as -100 under Swap, and assigning -100 under Swap stores 100.
            get { return Swap ? -_Amount : _Amount; }
            set
            {
                _Amount = Swap ? -value : value;
                NotifyPropertyChanged("Amount");
                // Debit and Credit are computed from Amount, so both are notified on every amount
                // change.
                NotifyPropertyChanged("Debit");
                NotifyPropertyChanged("Credit");
            }
        }

        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double? Debit
        {
            get
            {
                // A positive Amount is shown as a debit, and anything else gives null. Example:
                // Amount 250 gives Debit 250 and Credit null; Amount 0 gives null for both.
                var a = Amount;
                return a > 0 ? (double?)a : null;
            }
            set
            {
                // Writes through the Amount setter, so Swap negation is applied in one place only.
                Amount = Torlatec.Common.Utility.Util.Value(value);
            }
        }

        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double? Credit
        {
            get
            {
                var a = Amount;
                // A negative Amount is shown as a positive credit. Example: Amount -80 gives
                // Credit 80 and Debit null; under Swap a stored 80 reads as Amount -80, so Credit
                // again shows 80.
                return  a < 0 ? (double?)-a : null;
            }
            set
            {
                // The credit is negated before it goes through Amount. If Util.Value gives 50,
                // Amount becomes -50, and under Swap _Amount is stored as 50.
                Amount = -Torlatec.Common.Utility.Util.Value(value);
            }
        }

        [Display(Name = "Vat", ResourceType = typeof(GLDailyJournalText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLVat))]
        public string Vat
        {
            // Vat and OffsetVat swap their stored fields the same way the accounts do, but their
            // setters notify even when the value is unchanged.
            get { return Swap ? _OffsetVat : _Vat; }
            set
            {
                if (!Swap)
                    _Vat = value;
                else
                    _OffsetVat = value;
                NotifyPropertyChanged("Vat");
            }
        }

        [Display(Name = "OffsetVat", ResourceType = typeof(GLClosingSheetLineText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLVat))]
        public string OffsetVat
        {
            get { return Swap ? _Vat : _OffsetVat; }
            set
            {
                if (!Swap)
                    _OffsetVat = value;
                else
                    _Vat = value;
                NotifyPropertyChanged("OffsetVat");
            }
        }

        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLTransType))]
        public string TransType
        {
            // Returns the offset override only under Swap and only when one is set; otherwise it
            // returns the shared _TransType, so a null _OffsetTransType means both sides use the
            // same type.
            get { return Swap && _OffsetTransType != null ? _OffsetTransType : _TransType; }
            set
            {
                // Without Swap this writes the main type. Under Swap it edits the offset side: a
                // value equal to _TransType clears the override, a value assigned while _TransType
                // is null becomes the main type, and anything else becomes the override. Example:
                // with _TransType A under Swap, assigning B stores B as the override, so TransType
                // reads B and OffsetTransType reads A.
                if (!Swap)
                    _TransType = value;
                else if (value == _TransType)
                    _OffsetTransType = null;
                else if (_TransType == null)
                {
                    _TransType = value;
                    _OffsetTransType = null;
                }
                else
                    _OffsetTransType = value;

                NotifyPropertyChanged("TransType");
                // Both names are notified because the offset side falls back to the main type, so
                // changing one side can change what the other shows.
                NotifyPropertyChanged("OffsetTransType");
            }
        }

        [Display(Name = "OffsetTransType", ResourceType = typeof(GLClosingSheetLineText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLTransType))]
        public string OffsetTransType
        {
            // Mirrors TransType: without Swap it returns the override when one is set and the main
            // type otherwise, and under Swap it always returns _TransType.
            get { return !Swap && _OffsetTransType != null ? _OffsetTransType : _TransType; }
            set
            {
                if (!Swap)
                {
                    // An offset value equal to the main type is stored as null, so the override
                    // stays empty whenever both sides agree.
                    if (_TransType == value)
                        _OffsetTransType = null;
                    else
                        _OffsetTransType = value;
                }
                else
                {
                    // Under Swap the offset column shows the main side, so the write goes to
                    // _TransType, and an override that now matches it is cleared.
                    _TransType = value;
                    if (_OffsetTransType == _TransType)
                        _OffsetTransType = null;
                }
                NotifyPropertyChanged("OffsetTransType");
            }
        }

        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        [StringLength(50)]
        public string Text
        {
            // Text and OffsetText use the same main-plus-override scheme as TransType and
            // OffsetTransType, with a null _OffsetText meaning the offset text equals _Text.
            get { return Swap && _OffsetText != null ? _OffsetText : _Text; }
            set
            {
                if (!Swap)
                    _Text = value;
                else if (value == _Text)
                    _OffsetText = null;
                else if (_Text == null)
                {
                    _Text = value;
                    _OffsetText = null;
                }
                else
                    _OffsetText = value;

                NotifyPropertyChanged("Text");
                NotifyPropertyChanged("OffsetText");
            }
        }

        [Display(Name = "OffsetText", ResourceType = typeof(GLClosingSheetLineText))]
        [StringLength(50)]
        public string OffsetText
        {
            get { return !Swap && _OffsetText != null ? _OffsetText : _Text; }
            set
            {
                // Same rules as the OffsetTransType setter: texts that match collapse to a null
                // override, and under Swap the write goes to _Text.
                if (!Swap)
                {
                    if (_Text == value)
                        _OffsetText = null;
                    else
                        _OffsetText = value;
                }
                else
                {
                    _Text = value;
                    if (_OffsetText == _Text)
                        _OffsetText = null;
                }
                NotifyPropertyChanged("OffsetText");
            }
        }

        [Display(Name = "Split", ResourceType = typeof(GLDailyJournalLineText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLSplitTemplate))]
        public string Split
        {
            get { return _Split; }
            set
            {
                _Split = value;
                NotifyPropertyChanged("Split");
            }
        }

        [Display(Name = "SplitFromDate", ResourceType = typeof(GLDailyJournalLineText))]
        public System.DateTime SplitFromDate
        {
            get { return _SplitFromDate; }
            set
            {
                _SplitFromDate = value;
                NotifyPropertyChanged("SplitFromDate");
            }
        }

        [Display(Name = "SplitToDate", ResourceType = typeof(GLDailyJournalLineText))]
        public System.DateTime SplitToDate
        {
            get { return _SplitToDate; }
            set
            {
                _SplitToDate = value;
                NotifyPropertyChanged("SplitToDate");
            }
        }

        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher
        {
            get { return _Voucher; }
            set
            {
                // Returns without notifying when the voucher number is unchanged.
                if (_Voucher == value)
                    return;
                _Voucher = value;
                NotifyPropertyChanged("Voucher");
            }
        }

        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText))]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType1))]
        public string Dimension1
        {
            // Each DimensionN reads and writes _DimN normally and _OffsetDimN under Swap;
            // OffsetDimension1 to 5 below do the reverse.
            get { return Swap ? _OffsetDim1 : _Dim1; }
            set
            {
                if (!Swap)
                    _Dim1 = value;
                else
                    _OffsetDim1 = value;
                NotifyPropertyChanged("Dimension1");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType2))]
        public string Dimension2
        {
            get { return Swap ? _OffsetDim2 : _Dim2; }
            set
            {
                if (!Swap)
                    _Dim2 = value;
                else
                    _OffsetDim2 = value;
                NotifyPropertyChanged("Dimension2");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType3))]
        public string Dimension3
        {
            get { return Swap ? _OffsetDim3 : _Dim3; }
            set
            {
                if (!Swap)
                    _Dim3 = value;
                else
                    _OffsetDim3 = value;
                NotifyPropertyChanged("Dimension3");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType4))]
        public string Dimension4
        {
            get { return Swap ? _OffsetDim4 : _Dim4; }
            set
            {
                if (!Swap)
                    _Dim4 = value;
                else
                    _OffsetDim4 = value;
                NotifyPropertyChanged("Dimension4");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType5))]
        public string Dimension5
        {
            get { return Swap ? _OffsetDim5 : _Dim5; }
            set
            {
                if (!Swap)
                    _Dim5 = value;
                else
                    _OffsetDim5 = value;
                NotifyPropertyChanged("Dimension5");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string OffsetDimension1
        {
            // Under Swap the offset dimension column shows and edits the main _DimN field,
            // mirroring the swap of the accounts.
            get { return Swap ? _Dim1 : _OffsetDim1; }
            set
            {
                if (!Swap)
                    _OffsetDim1 = value;
                else
                    _Dim1 = value;
                NotifyPropertyChanged("OffsetDim1");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string OffsetDimension2
        {
            get { return Swap ? _Dim2 : _OffsetDim2; }
            set
            {
                if (!Swap)
                    _OffsetDim2 = value;
                else
                    _Dim2 = value;
                NotifyPropertyChanged("OffsetDim2");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string OffsetDimension3
        {
            get { return Swap ? _Dim3 : _OffsetDim3; }
            set
            {
                if (!Swap)
                    _OffsetDim3 = value;
                else
                    _Dim3 = value;
                NotifyPropertyChanged("OffsetDim3");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string OffsetDimension4
        {
            get { return Swap ? _Dim4 : _OffsetDim4; }
            set
            {
                if (!Swap)
                    _OffsetDim4 = value;
                else
                    _Dim4 = value;
                NotifyPropertyChanged("OffsetDim4");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string OffsetDimension5
        {
            get { return Swap ? _Dim5 : _OffsetDim5; }
            set
            {
                if (!Swap)
                    _OffsetDim5 = value;
                else
                    _Dim5 = value;
                NotifyPropertyChanged("OffsetDim5");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when any handler is attached; every setter in
        /// the class goes through it.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Exposes the line object itself under this name.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef
        {
            // Resolves the owning company through Global.CompanyRef from the line's CompanyId each
            // time it is read.
            get { return Global.CompanyRef(this.CompanyId); }
        }

        [Display(Name = "Note", ResourceType = typeof(DCOrderText))]
        [StringLength(1000)]
        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                NotifyPropertyChanged("Note");
                // HasNote is derived from _Note, so it is notified together with Note.
                NotifyPropertyChanged("HasNote");
            }
        }

        /// <summary>
        /// True for any non-empty note; null and the empty string both count as no note.
        /// </summary>
        public bool HasNote {  get { return !string.IsNullOrEmpty(_Note); } }
    }
}
