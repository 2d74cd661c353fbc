/*
 * Supplies localized column labels and five bindable client records for the dimension tables
 * GLDimType1 through GLDimType5. GLDimTypeText is used as the Display resource type, and its
 * static properties fetch label text through Localization.lookup each time they are read. The five
 * client classes differ only in their base type. Each exposes a key code, a name and a blocked
 * flag over the base record's fields, and every setter raises PropertyChanged so a bound grid
 * refreshes.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Display attributes find labels by property name on this class, so Dimension and Name here
    /// must keep matching the Name values in the attributes below.
    /// </summary>
    public class GLDimTypeText
    {
        public static string Dimension
        {
            get
            {
                // The Dimension column is labelled with the "Key" resource, not with a resource
                // named after the property.
                return Localization.lookup("Key");
            }
        }
        public static string Name
        {
            get
            {
                return Localization.lookup("Name");
            }
        }
    }

    /// <summary>
    /// A dimension code table row. Dimension is the key, and Name and Blocked describe it.
    /// </summary>
    [ClientTable(LabelKey = "Dimensions")]
    public class GLDimType1Client : GLDimType1, INotifyPropertyChanged
    {
        /// <summary>
        /// The required key, limited to 10 characters. The setter stores and notifies without
        /// comparing, so assigning the same code still raises the event.
        /// </summary>
        [StringLength(10), Display(Name = nameof(Dimension), ResourceType = typeof(GLDimTypeText)), Key, Required]
        public string Dimension { get { return _Dim; } set { _Dim = value; NotifyPropertyChanged(nameof(Dimension)); } }
        [StringLength(30), Display(Name = nameof(Name), ResourceType = typeof(GLDimTypeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged(nameof(Name)); } }
        /// <summary>
        /// The label comes from GLTableText rather than GLDimTypeText, since only Dimension and
        /// Name are defined on the local label class.
        /// </summary>
        [Display(Name = nameof(Blocked), ResourceType = typeof(GLTableText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged(nameof(Blocked)); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged only when a handler is attached, after the setter has stored
            // the new value.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Matches GLDimType1Client member for member over the second dimension table. Dimension2 on
    /// the bank classes points at its base type.
    /// </summary>
    [ClientTable(LabelKey = "Dimensions")]
    public class GLDimType2Client : GLDimType2, INotifyPropertyChanged
    {
        [StringLength(10), Display(Name = nameof(Dimension), ResourceType = typeof(GLDimTypeText)), Key, Required]
        public string Dimension { get { return _Dim; } set { _Dim = value; NotifyPropertyChanged(nameof(Dimension)); } }
        [StringLength(30), Display(Name = nameof(Name), ResourceType = typeof(GLDimTypeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged(nameof(Name)); } }
        [Display(Name = nameof(Blocked), ResourceType = typeof(GLTableText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged(nameof(Blocked)); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// The same shape for the third dimension table, keyed by a code of at most 10 characters.
    /// </summary>
    [ClientTable(LabelKey = "Dimensions")]
    public class GLDimType3Client : GLDimType3, INotifyPropertyChanged
    {
        [StringLength(10), Display(Name = nameof(Dimension), ResourceType = typeof(GLDimTypeText)), Key, Required]
        public string Dimension { get { return _Dim; } set { _Dim = value; NotifyPropertyChanged(nameof(Dimension)); } }
        [StringLength(30), Display(Name = nameof(Name), ResourceType = typeof(GLDimTypeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged(nameof(Name)); } }
        [Display(Name = nameof(Blocked), ResourceType = typeof(GLTableText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged(nameof(Blocked)); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// The same shape for the fourth dimension table, with Name limited to 30 characters.
    /// </summary>
    [ClientTable(LabelKey = "Dimensions")]
    public class GLDimType4Client : GLDimType4, INotifyPropertyChanged
    {
        [StringLength(10), Display(Name = nameof(Dimension), ResourceType = typeof(GLDimTypeText)), Key, Required]
        public string Dimension { get { return _Dim; } set { _Dim = value; NotifyPropertyChanged(nameof(Dimension)); } }
        [StringLength(30), Display(Name = nameof(Name), ResourceType = typeof(GLDimTypeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged(nameof(Name)); } }
        [Display(Name = nameof(Blocked), ResourceType = typeof(GLTableText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged(nameof(Blocked)); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// The same shape for the fifth dimension table, the last of the five that the bank classes
    /// reference through Dimension1 to Dimension5.
    /// </summary>
    [ClientTable(LabelKey = "Dimensions")]
    public class GLDimType5Client : GLDimType5, INotifyPropertyChanged
    {
        [StringLength(10), Display(Name = nameof(Dimension), ResourceType = typeof(GLDimTypeText)), Key, Required]
        public string Dimension { get { return _Dim; } set { _Dim = value; NotifyPropertyChanged(nameof(Dimension)); } }
        [StringLength(30), Display(Name = nameof(Name), ResourceType = typeof(GLDimTypeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged(nameof(Name)); } }
        [Display(Name = nameof(Blocked), ResourceType = typeof(GLTableText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged(nameof(Blocked)); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Like the other four classes, this raises the event only when a handler is attached.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
