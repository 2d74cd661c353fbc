/*
 * Describes a debtor payment format as a client table row: it extends DebtorPaymentFormat and
 * exposes its fields as properties with display, length, key and foreign-key attributes. Setters
 * raise PropertyChanged through NotifyPropertyChanged. Several properties convert between the
 * stored form and the shown one, such as the format type kept as a byte and the non-bank-day
 * action kept as an enum but shown as a string.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common.User;
using TorlatecClient.Models;
using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "DebtorPaymentFormats")]
    public class DebtorPaymentFormatClient : DebtorPaymentFormat, INotifyPropertyChanged
    {
        public enum Banks
        {
            Arion,
            Landsbanki,
            Íslandbanki,
            Sparisjóðir
        }


        /// <summary>
        /// Format is the row's required key, at most 10 characters long.
        /// </summary>
        [StringLength(10)]
        [Display(Name = "Format", ResourceType = typeof(PaymentFormatText))]
        [Key]
        [Required]
        public string Format { get { return _Format; } set { _Format = value; NotifyPropertyChanged("Format"); } }

        [StringLength(30)]
        [Display(Name = "Name", ResourceType = typeof(PaymentFormatText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        [Display(Name = "IsDefault", ResourceType = typeof(DCGroupText))]
        public bool IsDefault { get { return _Default; } set { _Default = value; NotifyPropertyChanged("IsDefault"); } }

        /// <summary>
        /// The stored _ExportFormat is a byte, so the setter casts the enum down; a
        /// DebtorPaymFormatType value above 255 would not survive the round trip.
        /// </summary>
        [Display(Name = "PaymentFormat", ResourceType = typeof(PaymentFormatText))]
        public DebtorPaymFormatType PaymentMethod { get { return (DebtorPaymFormatType)_ExportFormat; } set { _ExportFormat = (byte)value; NotifyPropertyChanged("PaymentMethod"); } }

        [Display(Name = "BankAccount", ResourceType = typeof(PaymentFormatText))]
        [ForeignKey(ForeignKeyTable=typeof(BankStatement))]
        public string BankAccount { get { return _BankAccount; } set { _BankAccount = value; NotifyPropertyChanged("BankAccount"); } }

        [Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText))]
        [ForeignKey(ForeignKeyTable = typeof(GLDailyJournal))]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged("Journal"); } }

        [Display(Name = "Message", ResourceType = typeof(PaymentFormatText))]
        [StringLength(40)]
        public string Message { get { return _Message; } set { _Message = value; NotifyPropertyChanged("Message"); } }

        [Display(Name = "DirectDebitId", ResourceType = typeof(PaymentFormatText))]
        [StringLength(25)]
        public string DirectDebitId { get { return _CredDirectDebitId; } set { _CredDirectDebitId = value; NotifyPropertyChanged("DirectDebitId"); } }

        [Display(Name = "AutoPosting", ResourceType = typeof(PaymentFormatText))]
        public bool AutoPosting { get { return _AutoPosting; } set { _AutoPosting = value; NotifyPropertyChanged("AutoPosting"); } }

        [Display(Name = "UseDebtorAccAsMandate", ResourceType = typeof(PaymentFormatText))]
        public bool UseDebtorAccAsMandate { get { return _UseDebtorAccAsMandate; } set { _UseDebtorAccAsMandate = value; NotifyPropertyChanged("UseDebtorAccAsMandate"); } }

        /// <summary>
        /// Shown as the name of an AppEnums.NoneBankDayAction entry: the getter turns the stored
        /// enum's number into its name, and the setter looks the name up by its position.
        /// </summary>
        [AppEnum(EnumName = "NoneBankDayAction")]
        [Display(Name = "NoneBankDayAction", ResourceType = typeof(PaymentFormatText))]
        public string NoneBankDayAction
        {
            get { return AppEnums.NoneBankDayAction.ToString((int)_PaymentAction); }
            set
            {
                // A null value is ignored and leaves _PaymentAction unchanged.
                if (value != null)
                {
                    var newV = (Torlatec.DataModel.NoneBankDayAction)AppEnums.NoneBankDayAction.IndexOf(value);
                    // A notification is raised only when the looked-up value differs from the
                    // current one, so setting the same name twice raises nothing.
                    if (newV != _PaymentAction)
                    {
                        _PaymentAction = newV;
                        NotifyPropertyChanged("PaymentAction");
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; with no subscribers the call
        /// does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the object itself, so anything bound through CalculatedFields reaches the same
        /// properties.
        /// </summary>
        public object CalculatedFields
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Looks the company up on every read, using this row's CompanyId.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
