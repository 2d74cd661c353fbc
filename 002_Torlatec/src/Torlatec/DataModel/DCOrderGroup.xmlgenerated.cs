/*
 * Adds data-binding support to DCOrderGroup. The Number and Name setters raise PropertyChanged,
 * CompanyId can be set only while it is still 0, and CompanyRef resolves the company from that id
 * on each read.
 */
using System.ComponentModel;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public abstract partial class DCOrderGroup
 : INotifyPropertyChanged
    {
        /// <summary>
        /// The first non-zero company id sticks, and later assignments are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        [global::System.ComponentModel.DataAnnotations.StringLengthAttribute(20)]
        [global::System.ComponentModel.DataAnnotations.DisplayAttribute(Name="Number", ResourceType=typeof(global::Torlatec.ClientTools.DataModel.DCOrderGroupText))]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute]
        [global::System.ComponentModel.DataAnnotations.RequiredAttribute]
        public string Number { get { return _Number;} set { _Number = value; NotifyPropertyChanged("Number"); } }
        [global::System.ComponentModel.DataAnnotations.StringLengthAttribute(40)]
        [global::System.ComponentModel.DataAnnotations.DisplayAttribute(Name="Name", ResourceType=typeof(global::Torlatec.ClientTools.DataModel.DCOrderGroupText))]
        public string Name { get { return _Name;} set { _Name = value; NotifyPropertyChanged("Name"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null invocation.
            var evnt = PropertyChanged;
            if (evnt != null)
                evnt.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public object CalculatedFields { get { return this; } }
        [global::Torlatec.ClientTools.DataModel.Reporting]
        public global::Torlatec.ClientTools.DataModel.CompanyClient CompanyRef { get { return global::Torlatec.ClientTools.DataModel.Global.CompanyRef(CompanyId); } }
    }
}
