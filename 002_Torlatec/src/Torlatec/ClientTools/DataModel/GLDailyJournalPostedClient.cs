using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side posted journal entry (read only), identified by its row id.
    /// </summary>
    [ClientTable(LabelKey = "GLDailyJournalPosted")]
    public class GLDailyJournalPostedClient : GLDailyJournalPosted, INotifyPropertyChanged
    {
        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText)), Key]
        public int JournalPostedId { get { return RowId; } }
        [Display(Name = "Posted", ResourceType = typeof(GLDailyJournalText))]
        public DateTime Posted { get { return _Posted; } }
        [Display(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText))]
        public string NumberSerie { get { return _NumberSerie; } }
        [Display(Name = "Lines", ResourceType = typeof(GLDailyJournalText))]
        public int Lines { get { return _Lines; } }
        [Display(Name = "FromDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime FromDate { get { return _DateMin; } }
        [Display(Name = "ToDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime ToDate { get { return _DateMax; } }
        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher { get { return _Voucher; } }
        [StringLength(80), Display(Name = "Comment", ResourceType = typeof(GLDailyJournalText))]
        public string Comment { get { return _Comment; } set { _Comment = value; NotifyPropertyChanged("Comment"); } }
        [Display(Name = "PostedBy", ResourceType = typeof(GLDailyJournalText))]
        public string PostedBy { get { return _PostedBy; } }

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
