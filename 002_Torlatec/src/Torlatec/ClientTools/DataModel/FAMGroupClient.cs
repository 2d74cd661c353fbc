using Torlatec.Common.Utility;
using Torlatec.Common;
using Torlatec.ClientTools;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

#if !SILVERLIGHT
using Torlatec.DataModel;
#endif
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "FAMGroup")]
    public class FAMGroupClient : FAMGroup, INotifyPropertyChanged
    {
        [Display(Name = "Group", ResourceType = typeof(FAMGroupText)), Key, Required]
        public string Group
        {
            get { return _Group; }
            set
            {
                _Group = value;
                NotifyPropertyChanged("Group");
            }
        }

        [Display(Name = "IsDefault", ResourceType = typeof(DCGroupText))]
        public bool IsDefault
        {
            get { return _Default; }
            set
            {
                _Default = value;
                NotifyPropertyChanged("IsDefault");
            }
        }

        [Display(Name = "Name", ResourceType = typeof(EmployeeText))]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        [Display(Name = "AutoNumber", ResourceType = typeof(DCGroupText))]
        public string AutoNumber
        {
            get { return _AutoNumber; }
            set
            {
                _AutoNumber = value;
                NotifyPropertyChanged("AutoNumber");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "AcquisitionAccount", ResourceType = typeof(FAMGroupText))]
        public string AcquisitionAccount
        {
            get { return _AcquisitionAccount; }
            set
            {
                _AcquisitionAccount = value;
                NotifyPropertyChanged("AcquisitionAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "WriteUpAccount", ResourceType = typeof(FAMGroupText))]
        public string WriteUpAccount
        {
            get { return _WriteUpAccount; }
            set
            {
                _WriteUpAccount = value;
                NotifyPropertyChanged("WriteUpAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "WriteDownAccount", ResourceType = typeof(FAMGroupText))]
        public string WriteDownAccount
        {
            get { return _WriteDownAccount; }
            set
            {
                _WriteDownAccount = value;
                NotifyPropertyChanged("WriteDownAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "DepreciationAccount", ResourceType = typeof(FAMGroupText))]
        public string DepreciationAccount
        {
            get { return _DepreciationAccount; }
            set
            {
                _DepreciationAccount = value;
                NotifyPropertyChanged("DepreciationAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "SalesAccount", ResourceType = typeof(FAMGroupText))]
        public string SalesAccount
        {
            get { return _SalesAccount; }
            set
            {

                _SalesAccount = value;
                NotifyPropertyChanged("SalesAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "WriteOffAccount", ResourceType = typeof(FAMGroupText))]
        public string WriteOffAccount
        {
            get { return _WriteOffAccount; }
            set
            {
                _WriteOffAccount = value;
                NotifyPropertyChanged("WriteOffAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "AcquisitionOffset", ResourceType = typeof(FAMGroupText))]
        public string AcquisitionOffset
        {
            get { return _AcquisitionOffset; }
            set
            {
                _AcquisitionOffset = value;
                NotifyPropertyChanged("AcquisitionOffset");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "WriteUpOffset", ResourceType = typeof(FAMGroupText))]
        public string WriteUpOffset
        {
            get { return _WriteUpOffset; }
            set
            {
                _WriteUpOffset = value;
                NotifyPropertyChanged("WriteUpOffset");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "WriteDownOffset", ResourceType = typeof(FAMGroupText))]
        public string WriteDownOffset
        {
            get { return _WriteDownOffset; }
            set
            {
                _WriteDownOffset = value;
                NotifyPropertyChanged("WriteDownOffset");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "DepreciationOffset", ResourceType = typeof(FAMGroupText))]
        public string DepreciationOffset
        {
            get { return _DepreciationOffset; }
            set
            {
                _DepreciationOffset = value;
                NotifyPropertyChanged("DepreciationOffset");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "SalesOffset", ResourceType = typeof(FAMGroupText))]
        public string SalesOffset
        {
            get { return _SalesOffset; }
            set
            {
                _SalesOffset = value;
                NotifyPropertyChanged("SalesOffset");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "WriteOffOffset", ResourceType = typeof(FAMGroupText))]
        public string WriteOffOffset
        {
            get { return _WriteOffOffset; }
            set
            {
                _WriteOffOffset = value;
                NotifyPropertyChanged("WriteOffOffset");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }


    }
}
