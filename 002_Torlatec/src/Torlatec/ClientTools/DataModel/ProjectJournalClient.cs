using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project journal setup, keyed by Journal.
    /// </summary>
    [ClientTable(LabelKey = "ProjectJournal")]
    public class ProjectJournalClient : PrJournal, INotifyPropertyChanged
    {
        [StringLength(30), Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText)), Key, Required]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged("Journal"); } }
        [ForeignKey(ForeignKeyTable = typeof(NumberSerie)), Display(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText)), Required]
        public string NumberSerie { get { return _NumberSerie; } set { _NumberSerie = value; NotifyPropertyChanged("NumberSerie"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLTransType)), Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType { get { return _TransType; } set { _TransType = value; NotifyPropertyChanged("TransType"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }
        [Display(Name = "Blocked", ResourceType = typeof(NumberSerieText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged("Blocked"); } }
        [Display(Name = "DeletePostedLines", ResourceType = typeof(GLDailyJournalText))]
        public bool DeleteLines { get { return _DeleteLines; } set { _DeleteLines = value; NotifyPropertyChanged("DeleteLines"); } }
        [Display(Name = "Lines", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public int NumberOfLines { get { return _NumberOfLines; } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
