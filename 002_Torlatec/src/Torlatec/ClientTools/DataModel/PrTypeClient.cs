/*
 * Holds a bindable project-type row with a required Code key of at most 10 characters and a Name
 * of at most 40. Each setter writes the inherited field and raises PropertyChanged for that
 * property, and the column labels come from PrTypeText through the Display attributes.
 */
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "ProjectType")]
    public class PrTypeClient : Torlatec.DataModel.PrType, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Code is the row's only Key, so two types cannot share a code under these annotations.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(10)]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Code", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrTypeText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Code
        {
            get
            {
                return  _Code;
            }
            set
            {
                _Code = value;
                NotifyPropertyChanged("Code");
            }
        }
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(40)]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrTypeText))]
        public string Name
        {
            get
            {
                return  _Name;
            }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// A parameterless constructor, so a row can be created empty and then filled through its
        /// setters.
        /// </summary>
        public PrTypeClient()
        {
        }
    }
}
