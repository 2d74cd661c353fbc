/*
 * Supplies localized labels for project cost categories and a client class that exposes a
 * category's number and name from the PrCategory base. Each label is looked up again on every
 * read.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class ProjectCostCategoryText
    {
        public static string CostGroup { get { return Torlatec.ClientTools.Localization.lookup("CostGroup"); } }
        public static string CostType { get { return Torlatec.ClientTools.Localization.lookup("CostType"); } }
        /// <summary>
        /// The offset label is built by inserting the localized cost-account text into the
        /// localized "OffsetAccountFor" pattern.
        /// </summary>
        public static string OffsetCostAccount { get { return string.Format(Torlatec.ClientTools.Localization.lookup("OffsetAccountFor"), Torlatec.ClientTools.Localization.lookup("CostAccount")); } }
        public static string CostAccount { get { return Torlatec.ClientTools.Localization.lookup("CostAccount"); } }
    }
    
    public class ProjectCostCategoryClient : PrCategory, INotifyPropertyChanged
    {
        [Display(Name = "Number", ResourceType = typeof(InventoryText))]
        [Key, Required]
        [StringLength(10)]
        public string Number { get { return _Number; } set { _Number = value; } }

        [Display(Name = "Name", ResourceType = typeof(InventoryText))]
        [StringLength(40)]
        public string Name { get { return _Name; } set { _Name = value; } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns this same instance.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }

    }
}
