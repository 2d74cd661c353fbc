/*
 * Wraps a CRM campaign record for client-side grids and forms, and supplies a sort order for
 * campaign lists. CrmCampaignClient inherits the stored fields from CrmCampaign and exposes them
 * as bindable properties. Most setters write the base field and then raise PropertyChanged.
 * Enum-backed properties convert between stored enum values and display text through AppEnums, and
 * Created is stored in UTC but shown in local time. CrmCampaignSort orders raw CrmCampaign objects
 * by end date, then start date, then creation time, and CrmCampaignClientText supplies the
 * localized captions that the Display attributes point to.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Torlatec.ClientTools;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.ClientTools.Util;
using TorlatecClient.Utilities;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class CrmCampaignSort : IComparer
    {
        /// <summary>
        /// Both arguments are cast to CrmCampaign, so any other type throws. Each later key only
        /// breaks ties: two campaigns with the same end date are ordered by start date, earlier
        /// start first, and creation time decides only when both dates match.
        /// </summary>
        public int Compare(object _x, object _y)
        {
            CrmCampaign x = (CrmCampaign)_x, y = (CrmCampaign)_y;
            int dif = DateTime.Compare(x._Ended, y._Ended);
            if (dif != 0)
                return dif;

            dif = DateTime.Compare(x._StartDate, y._StartDate);
            if (dif != 0)
                return dif;

            return DateTime.Compare(x._Created, y._Created);
        }
    }
    
    /// <summary>
    /// Each property looks up its localization key again on every read, so captions follow the
    /// current language. The Display attributes reach these properties through ResourceType. Status
    /// reads the key CampaignStatus rather than Status.
    /// </summary>
    public class CrmCampaignClientText
    {
        public static string StartDate            { get { return Torlatec.ClientTools.Localization.lookup("StartDate"); } }
        public static string Name                 { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Status               { get { return Torlatec.ClientTools.Localization.lookup("CampaignStatus"); } }
        public static string CampaignType         { get { return Torlatec.ClientTools.Localization.lookup("CampaignType"); } }        
    }

    [ClientTable(LabelKey = "CrmCampaigns")]
    public class CrmCampaignClient : CrmCampaign, INotifyPropertyChanged
    {
        /// <summary>
        /// Exposes the inherited row id so it can carry the Key and Display attributes; the getter
        /// reads RowId while the setter writes the backing _RowId directly.
        /// </summary>
        [Display(Name = "RowId", ResourceType = typeof(VouchersClientText))]
        [Key]
        public int PrimaryKeyId
        {
            get { return base.RowId; }
            set
            {
                base._RowId = value;
                NotifyPropertyChanged("PrimaryKeyId");
            }
        }

        [Display(Name = "CreateDate", ResourceType = typeof(UserNotesClientText))]
        [Key]
        public DateTime Created
        {
            // Stored in UTC and returned in local time. DateTime.MinValue marks an unset value and
            // passes through both ways unconverted, so it is never shifted by the time-zone
            // offset.
            get
            {
                if (base._Created != DateTime.MinValue)
                    return base._Created.ToLocalTime();
                else
                    return DateTime.MinValue;
            }
            set
            {
                if (value != DateTime.MinValue)
                    base._Created = value.ToUniversalTime();
                else
                    base._Created = DateTime.MinValue;
                NotifyPropertyChanged("Created");
            }
        }

        [Display(Name = "StartDate", ResourceType = typeof(CrmCampaignClientText))]
        public DateTime StartDate
        {
            get { return base._StartDate; }
            set
            {
                base._StartDate = value;
                NotifyPropertyChanged("StartDate");
            }
        }

        [Display(Name = "EndDate", ResourceType = typeof(CrmFollowUpClientText))]
        public DateTime Ended
        {
            get { return base._Ended; }
            set
            {
                base._Ended = value;
                NotifyPropertyChanged("Ended");
            }
        }

        [AppEnum(EnumName = "CampaignStatus")]
        [Display(Name = "Status", ResourceType = typeof(CrmCampaignClientText))]        
        public string Status
        {
            // Converts the stored enum to display text by its integer position in the
            // CampaignStatus list. The setter reverses this with IndexOf, and a null value is
            // ignored without raising a change.
            get { return AppEnums.CampaignStatus.ToString((int)base._Status); }
            set
            {
                if (value == null)
                    return;
                base._Status = (CampaignStatus)AppEnums.CampaignStatus.IndexOf(value);
                NotifyPropertyChanged("Status");
            }
        }
        
        [AppEnum(EnumName = "CampaignType")]
        [Display(Name = "CampaignType", ResourceType = typeof(CrmCampaignClientText))]
        public string CampaignType
        {
            get { return AppEnums.CampaignType.ToString((int)base._CampaignType); }
            set
            {
                if (value == null)
                    return;
                base._CampaignType = (CampaignType)AppEnums.CampaignType.IndexOf(value);
                NotifyPropertyChanged("CampaignType");
            }
        }

        [Display(Name = "Name", ResourceType = typeof(CrmCampaignClientText))]
        [Required]
        public new string Name
        {
            get { return base._Name; }
            set { base._Name = value; }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.CrmCampaignGroup))]
        [Display(Name = "Group", ResourceType = typeof(CrmFollowUpClientText))]
        public string Group
        {
            get { return base._Group; }
            set 
            { 
                base._Group = value; 
                NotifyPropertyChanged("Group");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [Display(Name = "Employee", ResourceType = typeof(EmployeeText))]
        public string Employee
        {
            get { return base._Employee; }
            set 
            { 
                base._Employee = value; 
                NotifyPropertyChanged("Employee");
            }
        }

        [StringLength(1000)]
        [Display(Name = "UserNote", ResourceType = typeof(UserNotesClientText))]
        public string Text
        {
            get { return base._Text; }
            set
            {
                base._Text = value;
                NotifyPropertyChanged("Text");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Returns the object itself, so calculated-field bindings resolve against this instance's
        /// own properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Resolves the owning company from CompanyId through Global.CompanyRef on each read.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(base.CompanyId); } }        
    }

}
