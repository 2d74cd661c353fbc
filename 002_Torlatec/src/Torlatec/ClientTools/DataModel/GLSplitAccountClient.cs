/*
 * Exposes a split-account row as a bindable client object. Each property reads or writes a backing
 * field inherited from GLSplitAccount and then raises PropertyChanged under a name, so bound grids
 * and forms refresh. Two properties show stored numbers as enum text through AppEnums lookups:
 * Model covers the accrual flag, and EneryNthMonth covers a byte interval index. The attributes
 * supply display labels, key columns and foreign-key tables to the client table machinery.
 */
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "AllocAccount")]
    public class GLSplitAccountClient : GLSplitAccount, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Read-only key that returns the inherited RowId. It has no setter, so it changes only
        /// through RowId, and no change notification is raised for it.
        /// </summary>
        [Key,NoSQL]
        public int PrimaryKeyId { get { return RowId; } }

        /// <summary>
        /// Account and AllocAccount are also marked Key, so three properties carry the Key
        /// attribute. Account is the only one marked Required.
        /// </summary>
        [Display(Name = "Account", ResourceType = typeof(GLTableText)), Key, Required]
        public string Account
        {
            get { return _Account; }
            set { _Account = value; NotifyPropertyChanged("Account"); }
        }

        /// <summary>
        /// AllocAccount is checked against GLAccount, as is OffsetAccount further down.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "AllocAccount", ResourceType = typeof(GLSplitAccountText)), Key]
        public string AllocAccount
        {
            get { return _AllocAccount; }
            set { _AllocAccount = value; NotifyPropertyChanged("AllocAccount"); }
        }

        [Display(Name = "Pct", ResourceType = typeof(GLSplitAccountText))]
        public double Pct
        {
            get { return _Pct; }
            set { _Pct = value; NotifyPropertyChanged("Pct"); }
        }

        [Display(Name = "Amount", ResourceType = typeof(GLSplitAccountText))]
        public double Amount
        {
            get { return _Amount; }
            set { _Amount = value; NotifyPropertyChanged("Amount"); }
        }

        /// <summary>
        /// TransType takes its label from the daily-journal text resources, not the split-account
        /// ones.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType
        {
            get { return _TransType; }
            set { _TransType = value; NotifyPropertyChanged("TransType"); }
        }

        /// <summary>
        /// Accrual and Model share the _Accrual field, and each setter raises only its own property
        /// name.
        /// </summary>
        [Display(Name = "Accrual", ResourceType = typeof(GLSplitAccountText))]
        public bool Accrual
        {
            get { return _Accrual; }
            set { _Accrual = value; NotifyPropertyChanged("Accrual"); }
        }

        [Display(Name = "Model", ResourceType = typeof(GLSplitAccountText)), AppEnum(EnumName = "SplitType")]
        public string Model
        {
            // Maps the flag to a SplitType entry by index: true reads SplitType.ToString(1) and
            // false reads SplitType.ToString(0).
            get { return AppEnums.SplitType.ToString(_Accrual ? 1 : 0); }
            set
            {
                // A null value is ignored and leaves the flag as it was.
                if (value == null)
                    return;
                // Only text whose SplitType index is 1 turns accrual on. Any other result from
                // IndexOf turns it off.
                var tmp = AppEnums.SplitType.IndexOf(value) == 1;
                // The event fires only on a real change, so assigning the current model again
                // raises nothing.
                if (tmp != _Accrual)
                {
                    _Accrual = tmp;
                    NotifyPropertyChanged("Model");
                }
            }
        }

        [Display(Name = "NumberOfAccruals", ResourceType = typeof(GLSplitAccountText))]
        public int Periods
        {
            get { return _Periods; }
            // The value is stored in a byte field, so only counts from 0 to 255 fit.
            set { _Periods = (byte)value; NotifyPropertyChanged("Periods"); }
        }

        [Display(Name = "EveryNthMonth", ResourceType = typeof(GLSplitAccountText)), AppEnum(EnumName = "AccrualInterval")]
        public string EneryNthMonth
        {
            // _EneryNthMonth holds an index into AccrualInterval and is shown as that entry's
            // text.
            get { return AppEnums.AccrualInterval.ToString(_EneryNthMonth); }
            set
            {
                if (value == null)
                    return;
                // Stores whatever index IndexOf returns, narrowed to a byte. The notification is
                // raised on every non-null assignment, even when the index is unchanged.
                _EneryNthMonth = (byte)AppEnums.AccrualInterval.IndexOf(value);
                NotifyPropertyChanged("EneryNthMonth");
            }
        }

        [Display(Name = "FirstDayInMonth", ResourceType = typeof(GLSplitAccountText))]
        public bool FirstDayInMonth
        {
            get { return _FirstDayInMonth; }
            set { _FirstDayInMonth = value; NotifyPropertyChanged("FirstDayInMonth"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "OffsetAccount", ResourceType = typeof(GLSplitAccountText))]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set { _OffsetAccount = value; NotifyPropertyChanged("OffsetAccount"); }
        }

        /// <summary>
        /// FromDimension1 to FromDimension5 wrap _Dim1 to _Dim5, while AllocDimension1 to
        /// AllocDimension5 wrap the separate _AllocDim fields. Properties with the same number use
        /// the same GLDimType table.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1),ShowPropertyName = true)]
        public string FromDimension1
        {
            get { return _Dim1; }
            set { _Dim1 = value; NotifyPropertyChanged("FromDimension1"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2), ShowPropertyName = true)]
        public string FromDimension2
        {
            get { return _Dim2; }
            set { _Dim2 = value; NotifyPropertyChanged("FromDimension2"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3), ShowPropertyName = true)]
        public string FromDimension3
        {
            get { return _Dim3; }
            set { _Dim3 = value; NotifyPropertyChanged("FromDimension3"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4), ShowPropertyName = true)]
        public string FromDimension4
        {
            get { return _Dim4; }
            set { _Dim4 = value; NotifyPropertyChanged("FromDimension4"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5), ShowPropertyName = true)]
        public string FromDimension5
        {
            get { return _Dim5; }
            set { _Dim5 = value; NotifyPropertyChanged("FromDimension5"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1),ShowPropertyName = true)]
        public string AllocDimension1
        {
            get { return _AllocDim1; }
            set { _AllocDim1 = value; NotifyPropertyChanged("AllocDimension1"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2), ShowPropertyName = true)]
        public string AllocDimension2
        {
            get { return _AllocDim2; }
            set { _AllocDim2 = value; NotifyPropertyChanged("AllocDimension2"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3), ShowPropertyName = true)]
        public string AllocDimension3
        {
            get { return _AllocDim3; }
            set { _AllocDim3 = value; NotifyPropertyChanged("AllocDimension3"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4), ShowPropertyName = true)]
        public string AllocDimension4
        {
            get { return _AllocDim4; }
            set { _AllocDim4 = value; NotifyPropertyChanged("AllocDimension4"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5), ShowPropertyName = true)]
        public string AllocDimension5
        {
            get { return _AllocDim5; }
            set { _AllocDim5 = value; NotifyPropertyChanged("AllocDimension5"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call raises nothing and does not fail when no handler is
            // attached.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
