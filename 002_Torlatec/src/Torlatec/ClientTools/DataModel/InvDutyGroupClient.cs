using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side duty group, keyed by DutyGroup.
    /// </summary>
    [ClientTable(LabelKey = "InvDutyGroup")]
    public class InvDutyGroupClient : InvDutyGroup, INotifyPropertyChanged, IdKey
    {
        [StringLength(20), Display(Name = "DutyGroup", ResourceType = typeof(InventoryText)), Key, Required]
        public string DutyGroup { get { return _DutyGroup; } set { _DutyGroup = value; NotifyPropertyChanged("DutyGroup"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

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
