/*
 * Bindable client form of a split template. Name is its key text, limited to 40 characters, and it
 * raises PropertyChanged when set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Allocation")]
    public class GLSplitTemplateClient : GLSplitTemplate, System.ComponentModel.INotifyPropertyChanged
    {
        [Display(Name = "Name", ResourceType = typeof(GLReportTemplateText)), Key]
        [StringLength(40)]
        public string Name
        { 
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        /// <summary>
        /// Holds the template's split lines. It is a plain auto-property, so replacing the
        /// collection raises no change notification.
        /// </summary>
        public IEnumerable<GLSplitLineClient> Lines { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
