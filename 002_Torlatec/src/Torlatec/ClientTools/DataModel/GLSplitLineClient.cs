/*
 * Wraps one GLSplitLine as a bindable client row that belongs to a split template. Its key pairs
 * SplitRowId, which links to the owning template, with RowId. The Allocation property converts
 * that template link to text and back. Reading resolves SplitRowId to the template's key string
 * through ClientHelper. Writing resolves text to a template and attaches it with SetMaster, or
 * falls back to a numeric id. The other properties mirror the split-account fields: each stores
 * into an inherited field and raises PropertyChanged.
 */
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "SplitLines")]
    public class GLSplitLineClient : GLSplitLine, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// First key part, read-only: the row id of the GLSplitTemplate that Allocation resolves.
        /// </summary>
        [Key,NoSQL]
        public int PrimaryKey1Id { get { return SplitRowId; } }

        /// <summary>
        /// Second key part. Unlike the first, it can be set, and setting it raises its own change
        /// event.
        /// </summary>
        [Display(Name = "RowId", ResourceType = typeof(VouchersClientText)), Key]
        public int PrimaryKey2Id { get { return RowId; } set { RowId = value; NotifyPropertyChanged("PrimaryKey2Id"); } }

        [Display(Name = "Allocation", ResourceType = typeof(GLSplitAccountText))]
        public string Allocation
        {
            get
            {
                // A zero SplitRowId means no template is linked, so the getter returns null.
                if (SplitRowId != 0)
                {
                    // Reading has a side effect here. The lookup needs a company, so an unset
                    // CompanyId of 0 is replaced with the global company id before the lookup
                    // runs.
                    if (CompanyId == 0)
                        CompanyId = Torlatec.DataModel.Company.GetGlobalCompanyId();
                    var k = ClientHelper.GetRefForceLoad(CompanyId, typeof(GLSplitTemplate), SplitRowId);
                    // If the template cannot be resolved, the numeric id is shown instead. For
                    // example, SplitRowId 17 with no template found reads as its number text.
                    return (k == null) ? NumberConvert.ToString(SplitRowId) : k.KeyStr;
                }
                return null;
            }
            set
            {
                if (CompanyId == 0)
                    CompanyId = Torlatec.DataModel.Company.GetGlobalCompanyId();

                // This lookup is by the template's key text, not by row id, and it needs the same
                // company fallback as the getter.
                var k = ClientHelper.GetRefForceLoad(CompanyId, typeof(GLSplitTemplate), value);
                if (k != null)
                {
                    // The old id is kept so that Allocation is raised only when SplitRowId differs
                    // after SetMaster.
                    var tmp = SplitRowId;
                    SetMaster((TorlatecBaseEntity)k);
                    if (tmp != SplitRowId)
                        NotifyPropertyChanged("Allocation");
                }
                else if (value != null)
                {
                    // No template matched the text, so it is read as a number. For example, "17"
                    // sets SplitRowId to 17 directly, with no SetMaster call and no notification.
                    // A result of 0 leaves the link unchanged, and a null value changes nothing.
                    var v = (int)NumberConvert.ToInt(value);
                    if (v != 0)
                        SplitRowId = v;
                }
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "AllocAccount", ResourceType = typeof(GLSplitAccountText))]
        public string AllocAccount
        {
            get { return _AllocAccount; }
            set { _AllocAccount = value; NotifyPropertyChanged("AllocAccount"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "OffsetAccount", ResourceType = typeof(GLSplitAccountText))]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set { _OffsetAccount = value; NotifyPropertyChanged("OffsetAccount"); }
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

        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType
        {
            get { return _TransType; }
            set { _TransType = value; NotifyPropertyChanged("TransType"); }
        }

        [Display(Name = "Accrual", ResourceType = typeof(GLSplitAccountText))]
        public bool Accrual
        {
            get { return _Accrual; }
            set { _Accrual = value; NotifyPropertyChanged("Accrual"); }
        }

        /// <summary>
        /// Model, Periods and EneryNthMonth behave as in the split-account client. Model maps
        /// _Accrual to SplitType index 1 or 0.
        /// </summary>
        [Display(Name = "Model", ResourceType = typeof(GLSplitAccountText)), AppEnum(EnumName = "SplitType")]
        public string Model
        {
            get { return AppEnums.SplitType.ToString(_Accrual ? 1 : 0); }
            set
            {
                if (value == null)
                    return;
                // Any SplitType index other than 1 clears the flag, and the event is raised only
                // when the flag actually changes.
                var tmp = AppEnums.SplitType.IndexOf(value) == 1;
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
            // Only 0 to 255 fit the byte backing field.
            set { _Periods = (byte)value; NotifyPropertyChanged("Periods"); }
        }

        [Display(Name = "EveryNthMonth", ResourceType = typeof(GLSplitAccountText)), AppEnum(EnumName = "AccrualInterval")]
        public string EneryNthMonth
        {
            get { return AppEnums.AccrualInterval.ToString(_EneryNthMonth); }
            set
            {
                if (value == null)
                    return;
                // Raises the event on every non-null assignment, whether or not the index changed.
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

        /// <summary>
        /// Unlike the split-account client, these dimension properties omit ShowPropertyName, and
        /// the line has no FromDimension properties.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string AllocDimension1
        {
            get { return _AllocDim1; }
            set { _AllocDim1 = value; NotifyPropertyChanged("AllocDimension1"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string AllocDimension2
        {
            get { return _AllocDim2; }
            set { _AllocDim2 = value; NotifyPropertyChanged("AllocDimension2"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string AllocDimension3
        {
            get { return _AllocDim3; }
            set { _AllocDim3 = value; NotifyPropertyChanged("AllocDimension3"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string AllocDimension4
        {
            get { return _AllocDim4; }
            set { _AllocDim4 = value; NotifyPropertyChanged("AllocDimension4"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string AllocDimension5
        {
            get { return _AllocDim5; }
            set { _AllocDim5 = value; NotifyPropertyChanged("AllocDimension5"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
