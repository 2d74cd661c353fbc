/*
 * Binds one closing-sheet header record to a UI by exposing the inherited stored fields as
 * properties that raise PropertyChanged when assigned. Each setter writes the underlying field and
 * then notifies the changed property's name. Some setters also notify a second property whose
 * displayed state depends on the first. The four dates are stored as plain DateTime values, with
 * DateTime.MinValue marking an empty date, and are surfaced as nullable values. The five
 * IncludeAll flags have no fields of their own; they go through GetDimBit and SetDimBit at
 * positions 1 to 5.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "ClosingSheet")]
    public class GLClosingSheetClient : Torlatec.DataModel.GLClosingSheet, INotifyPropertyChanged
    {
        /// <summary>
        /// Name is marked as the key, required and at most 40 characters, but the setter itself
        /// checks none of this and notifies even when the value is unchanged.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLClosingSheetText))]
        [Key]
        [Required][StringLength(40)]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Display(Name = "OffsetAccount", ResourceType = typeof(GLClosingSheetText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLAccount))]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set
            {
                // Unlike most setters here, this one returns without assigning or notifying when
                // StreamingManager.equal is true for the stored and new values, so re-assigning
                // the same account raises no event.
                if (StreamingManager.equal(_OffsetAccount, value))
                    return;

                _OffsetAccount = value;
                NotifyPropertyChanged("OffsetAccount");
            }
        }
        [Display(Name = "NumberSerie", ResourceType = typeof(GLClosingSheetText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.NumberSerie))]
        public string NumberSerie
        {
            get { return _NumberSerie; }
            set
            {
                _NumberSerie = value;
                NotifyPropertyChanged("NumberSerie");
            }
        }

        [Display(Name = "TransType", ResourceType = typeof(GLClosingSheetText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLTransType))]
        public string TransType
        {
            get { return _TransType; }
            set
            {
                _TransType = value;
                NotifyPropertyChanged("TransType");
            }
        }

        [Display(Name = "FromDate", ResourceType = typeof(GLClosingSheetText))]
        [Required]
        public DateTime? FromDate
        {
            // Reads DateTime.MinValue as no date: a stored MinValue yields null, and any other
            // stored value is returned as is. Example: after FromDate = null the field holds
            // MinValue and the getter gives null; an explicit assignment of DateTime.MinValue also
            // reads back as null.
            get { return _FromDate != DateTime.MinValue ? _FromDate : (DateTime?)null; }
            set
            {
                // A null assignment is stored as DateTime.MinValue, because the underlying field
                // is a non-nullable DateTime and needs some value to stand for empty.
                _FromDate = value.HasValue ? value.Value : DateTime.MinValue;
                NotifyPropertyChanged("FromDate");
            }
        }
        [Display(Name = "ToDate", ResourceType = typeof(GLClosingSheetText))]
        [Required]
        public DateTime? ToDate
        {
            get { return _ToDate != DateTime.MinValue ? _ToDate : (DateTime?)null; }
            set
            {
                _ToDate = value.HasValue ? value.Value : DateTime.MinValue;
                NotifyPropertyChanged("ToDate");
            }
        }
        /// <summary>
        /// FromDate2 and ToDate2 form a second date range with the same MinValue-as-empty mapping
        /// as FromDate and ToDate, and reuse their display labels.
        /// </summary>
        [Display(Name = "FromDate", ResourceType = typeof(GLClosingSheetText))]
        [Required]
        public DateTime? FromDate2
        {
            get { return _FromDate2 != DateTime.MinValue ? _FromDate2 : (DateTime?)null; }
            set
            {
                _FromDate2 = value.HasValue ? value.Value : DateTime.MinValue;
                NotifyPropertyChanged("FromDate2");
            }
        }
        [Display(Name = "ToDate", ResourceType = typeof(GLClosingSheetText))]
        [Required]
        public DateTime? ToDate2
        {
            get { return _ToDate2 != DateTime.MinValue ? _ToDate2 : (DateTime?)null; }
            set
            {
                _ToDate2 = value.HasValue ? value.Value : DateTime.MinValue;
                NotifyPropertyChanged("ToDate2");
            }
        }
        [Display(Name = "FromAccount", ResourceType = typeof(GLClosingSheetText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLAccount))]
        public string FromAccount
        {
            get { return _FromAccount; }
            set
            {
                _FromAccount = value;
                NotifyPropertyChanged("FromAccount");
            }
        }
        [Display(Name = "ToAccount", ResourceType = typeof(GLClosingSheetText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLAccount))]
        public string ToAccount
        {
            get { return _ToAccount; }
            set
            {
                _ToAccount = value;
                NotifyPropertyChanged("ToAccount");
            }
        }
        /// <summary>
        /// Blocked and the voucher and allocation flags below take their labels from
        /// GLDailyJournalText, not GLClosingSheetText.
        /// </summary>
        [Display(Name = "Blocked", ResourceType = typeof(GLDailyJournalText))]
        public bool Blocked
        {
            get { return _Blocked; }
            set
            {
                _Blocked = value;
                NotifyPropertyChanged("Blocked");
            }
        }
        [Display(Name = "GenerateVoucher", ResourceType = typeof(GLDailyJournalText))]
        public bool GenerateVoucher
        {
            get { return _GenerateVoucher; }
            set
            {
                _GenerateVoucher = value;
                NotifyPropertyChanged("GenerateVoucher");
                // OneVoucherForAll is notified as well, so its bindings re-read it whenever
                // GenerateVoucher changes; _OneVoucherForAll itself is left untouched.
                NotifyPropertyChanged("OneVoucherForAll");
            }
        }

        [Display(Name = "OneVoucherForAll", ResourceType = typeof(GLDailyJournalText))]
        public bool OneVoucherForAll
        {
            get { return _OneVoucherForAll; }
            set
            {
                _OneVoucherForAll = value;
                NotifyPropertyChanged("OneVoucherForAll");
            }
        }

        [Display(Name = "ManualAllocation", ResourceType = typeof(GLDailyJournalText))]
        public bool ManualAllocation
        {
            get { return _ManualAllocation; }
            set
            {
                _ManualAllocation = value;
                NotifyPropertyChanged("ManualAllocation");
                // GenerateVoucher bindings are likewise told to refresh after ManualAllocation
                // changes, without any write to _GenerateVoucher.
                NotifyPropertyChanged("GenerateVoucher");
            }
        }
        [Display(Name = "BlockedForAllocation", ResourceType = typeof(GLClosingSheetText))]
        public bool BlockedForAllocation
        {
            get { return _BlockedForAllocation; }
            set
            {
                _BlockedForAllocation = value;
                NotifyPropertyChanged("BlockedForAllocation");
            }
        }
        /// <summary>
        /// Dimension1 to Dimension5 map one to one onto _Dim1 to _Dim5, and each is marked as a
        /// foreign key into its own table, GLDimType1 to GLDimType5.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType1))]
        public string Dimension1
        {
            get { return _Dim1; }
            set
            {
                _Dim1 = value;
                NotifyPropertyChanged("Dimension1");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType2))]
        public string Dimension2
        {
            get { return _Dim2; }
            set
            {
                _Dim2 = value;
                NotifyPropertyChanged("Dimension2");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType3))]
        public string Dimension3
        {
            get { return _Dim3; }
            set
            {
                _Dim3 = value;
                NotifyPropertyChanged("Dimension3");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType4))]
        public string Dimension4
        {
            get { return _Dim4; }
            set
            {
                _Dim4 = value;
                NotifyPropertyChanged("Dimension4");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType5))]
        public string Dimension5
        {
            get { return _Dim5; }
            set
            {
                _Dim5 = value;
                NotifyPropertyChanged("Dimension5");
            }
        }

        /// <summary>
        /// IncludeAll1 to IncludeAll5 read and write the position that matches their suffix through
        /// GetDimBit and SetDimBit, and each notifies only its own name.
        /// </summary>
        [Display(Name = "IncludeAll", ResourceType = typeof(GLClosingSheetText))]
        public bool IncludeAll1
        {
            get { return GetDimBit(1); }
            set
            {
                SetDimBit(1, value);
                NotifyPropertyChanged("IncludeAll1");
            }
        }
        [Display(Name = "IncludeAll", ResourceType = typeof(GLClosingSheetText))]
        public bool IncludeAll2
        {
            get { return GetDimBit(2); }
            set
            {
                SetDimBit(2, value);
                NotifyPropertyChanged("IncludeAll2");
            }
        }

        [Display(Name = "IncludeAll", ResourceType = typeof(GLClosingSheetText))]
        public bool IncludeAll3
        {
            get { return GetDimBit(3); }
            set
            {
                SetDimBit(3, value);
                NotifyPropertyChanged("IncludeAll3");
            }
        }

        [Display(Name = "IncludeAll", ResourceType = typeof(GLClosingSheetText))]
        public bool IncludeAll4
        {
            get { return GetDimBit(4); }
            set
            {
                SetDimBit(4, value);
                NotifyPropertyChanged("IncludeAll4");
            }
        }
        [Display(Name = "IncludeAll", ResourceType = typeof(GLClosingSheetText))]
        public bool IncludeAll5
        {
            get { return GetDimBit(5); }
            set
            {
                SetDimBit(5, value);
                NotifyPropertyChanged("IncludeAll5");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when at least one handler is attached and does
        /// nothing otherwise; every setter above goes through it, so a handler gets one call per
        /// notified name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
