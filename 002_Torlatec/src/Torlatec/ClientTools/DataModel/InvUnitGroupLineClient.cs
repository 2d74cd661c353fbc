/*
 * Two client row types for unit conversion: a unit group with its code and name, and the group's
 * conversion lines. Each setter stores the value in the base field and raises PropertyChanged so
 * bound views refresh. On a line, changing the factor or either unit also raises notices for the
 * two derived conversion texts. Units are held as byte indexes into the ItemUnit app enum and
 * shown as their names.
 */
using System;
using System.ComponentModel;
using Torlatec.DataModel;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "UnitConversion")]
    public class InvUnitGroupClient : InvUnitGroup, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The group code is the key; it is required and at most 10 characters long.
        /// </summary>
        [Display(Name = nameof(InvGroupText.Group), ResourceType = typeof(InvGroupText))]
    	[Key]
        [StringLength(10)]
        [Required]
        public string Group
        {
            get { return _UnitGroup; }
            set { _UnitGroup = value; NotifyPropertyChanged("Group"); }
        }

        [Display(Name = nameof(InvGroupText.Name), ResourceType = typeof(InvGroupText))]
        [StringLength(40)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; with no subscribers nothing
        /// happens.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the row itself, so calculated values are read from this same object.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

    [ClientTable(LabelKey = "UnitConversionList")]
    public class InvUnitGroupLineClient : InvUnitGroupLine, System.ComponentModel.INotifyPropertyChanged
    {
        [Display(Name = nameof(InvGroupText.Group), ResourceType = typeof(InvGroupText))]
        [Key]
        [Required]
        public string UnitGroup
        {
            get
            {
                return this._UnitGroup;
            }
            set
            {
                this._UnitGroup = value;
                this.NotifyPropertyChanged("UnitGroup");
            }
        }

        [Price]
        [Display(Name = nameof(InvGroupText.Factor), ResourceType = typeof(InvGroupText))]
        [Required]
        public double Factor
        {
            get { return _Factor; }
            // FromTo and ToFrom depend on the factor, so updateCalc raises their notices after the
            // factor's own notice.
            set { _Factor = value; NotifyPropertyChanged("Factor"); updateCalc(); }
        }

        [AppEnum(EnumName = "ItemUnit")]
        [Display(Name = nameof(InvGroupText.FromUnit), ResourceType = typeof(InvGroupText))]
        [Key]
        public string FromUnit
        {
            get { return AppEnums.ItemUnit.ToString((int)_FromUnit); }
            set
            {
                // A null unit name is ignored, leaving the stored unit unchanged and skipping all
                // notices.
                if (value == null)
                    return;
                // The name is stored as its position in the ItemUnit enum list, and the getter
                // turns that index back into the name.
                _FromUnit = (byte)AppEnums.ItemUnit.IndexOf(value);

                NotifyPropertyChanged("FromUnit");
                updateCalc();
            }
        }

        [AppEnum(EnumName = "ItemUnit")]
        [Display(Name = nameof(InvGroupText.ToUnit), ResourceType = typeof(InvGroupText))]
        [Key]
        public string ToUnit
        {
            get { return AppEnums.ItemUnit.ToString((int)_ToUnit); }
            set
            {
                if (value == null)
                    return;
                _ToUnit = (byte)AppEnums.ItemUnit.IndexOf(value);

                NotifyPropertyChanged("ToUnit");
                updateCalc();
            }
        }

        private void updateCalc()
        {
            NotifyPropertyChanged("FromTo");
            NotifyPropertyChanged("ToFrom");
        }

        [NoSQL]
        [Display(Name = nameof(InvGroupText.FromTo), ResourceType = typeof(InvGroupText))]
        public string FromTo
        {
            // A zero factor gives null; otherwise factor 12 gives "1 ", the from-unit name, " = 12
            // ", then the to-unit name.
            get { return (Factor != 0) ? ("1 " + FromUnit + " = " + Convert.ToString(Factor) + " " + ToUnit) : null; }
        }

        [NoSQL]
        [Display(Name = nameof(InvGroupText.ToFrom), ResourceType = typeof(InvGroupText))]
        public string ToFrom
        {
            // The reverse text uses 1 / Factor, so factor 12 shows about 0.0833; the division is
            // only reached for a nonzero factor.
            get { return (Factor != 0) ? ("1 " + ToUnit + " = " + Convert.ToString(1 / Factor) + " " + FromUnit) : null; }
        }

        [Reporting]
        public InvUnitGroupClient UnitGroupRef { get { return ClientHelper.GetRefClient<InvUnitGroupClient>(CompanyId, typeof(Torlatec.DataModel.InvUnitGroup), _UnitGroup); } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
