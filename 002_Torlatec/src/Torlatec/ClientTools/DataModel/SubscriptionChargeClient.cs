/*
 * Gives a subscription charge line bindable properties. Each setter writes the inherited backing
 * field first and then raises PropertyChanged with the property's name, so a bound view reads the
 * new value when it handles the event. The class is a client table keyed by Line and marked not to
 * be backed up.
 */
using Torlatec.DataModel;
using Torlatec.ClientTools;
using Torlatec.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Charges", Backup = false)]
    public class SubscriptionChargeClient : SubscriptionCharge, INotifyPropertyChanged
    {
        /// <summary>
        /// Line is the table key and is a byte, so only values 0 to 255 can be stored.
        /// </summary>
        [Display(Name = "Line", ResourceType = typeof(SubscriptionClientText))]
        [Key]
        public byte Line
        {
            get { return _Line; }
            // The event fires on every assignment, even when the value does not change.
            set { _Line = value; NotifyPropertyChanged("Line"); }
        }

        /// <summary>
        /// The label for Amount comes from GLDailyJournalText, not from the subscription label
        /// class.
        /// </summary>
        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount
        {
            get { return _Amount; }
            set { _Amount = value; NotifyPropertyChanged("Amount");  }
        }

        /// <summary>
        /// Text is limited to 100 characters and is required. The setter does not check this, so
        /// the rule applies only where the DataAnnotations attributes are validated.
        /// </summary>
        [StringLength(100)]
        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        [Required]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; NotifyPropertyChanged("Text"); }
        }

        [Display(Name = "ChargeType", ResourceType = typeof(SubscriptionClientText))]
        public ChargeTypeNames ChargeType
        {
            get { return _ChargeType; }
            set { _ChargeType = value; NotifyPropertyChanged("ChargeType"); }
        }

        [Display(Name = "Disabled", ResourceType = typeof(SubscriptionClientText))]
        public bool Disabled
        {
            get { return _Disabled; }
            set { _Disabled = value; NotifyPropertyChanged("Disabled"); }
        }

        [Display(Name = "DeleteOnInvoice", ResourceType = typeof(SubscriptionClientText))]
        public bool DeleteOnInvoice
        {
            get { return _DeleteOnInvoice; }
            set { _DeleteOnInvoice = value; NotifyPropertyChanged("DeleteOnInvoice"); }
        }

        [Display(Name = "Product", ResourceType = typeof(SubscriptionClientText))]
        public SubscriptionProduct Product 
        { 
            get { return _Product; }
            set { _Product = value; NotifyPropertyChanged("Product"); } 
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null-conditional invoke means nothing happens when no handler is attached. The name
        /// passed in must match the property name exactly, or bindings will not refresh.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
