/*
 * Client-side types for item variants: a comparer that orders variant rows, a set of localized
 * label texts, and five editable row types for variant tables 1 to 5. The row types store edits in
 * their base fields and raise PropertyChanged so bound views refresh. Their Display attributes
 * take labels from InvVariantClientsText, which looks each text up again on every read. The rows
 * for tables 2 to 5 also return themselves as CalculatedFields and link to their company.
 */
using System;
using System.ComponentModel;
using Torlatec.DataModel;
using Torlatec.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Orders variant rows by line number, then by variant code; both arguments must be InvVariant
    /// instances, because any other object makes the cast throw InvalidCastException.
    /// </summary>
    public class InvVariantSort : IComparer
    {
        public int Compare(Object _x, Object _y)
        {
            InvVariant x = (InvVariant)_x;
            InvVariant y = (InvVariant)_y;

            if (x._LineNumber > y._LineNumber) return 1;
            if (x._LineNumber < y._LineNumber) return -1;
            return string.Compare(x._Variant, y._Variant);
        }
    }

    /// <summary>
    /// Label texts for the variant screens; each property calls the localization lookup on every
    /// read, so it follows the language current at that moment.
    /// </summary>
    public class InvVariantClientsText
    {
        public static string Variant { get { return Torlatec.ClientTools.Localization.lookup("Variant"); } }
        /// <summary>
        /// Numbered labels append the digit to the localized Variant word, e.g. the looked-up word
        /// followed by "1".
        /// </summary>
        public static string Variant1 { get { return Torlatec.ClientTools.Localization.lookup("Variant") + "1"; } }
        public static string Variant2 { get { return Torlatec.ClientTools.Localization.lookup("Variant") + "2"; } }
        public static string Variant3 { get { return Torlatec.ClientTools.Localization.lookup("Variant") + "3"; } }
        public static string Variant4 { get { return Torlatec.ClientTools.Localization.lookup("Variant") + "4"; } }
        public static string Variant5 { get { return Torlatec.ClientTools.Localization.lookup("Variant") + "5"; } }
        public static string VariantNames { get { return Torlatec.ClientTools.Localization.lookup("VariantNames"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Code { get { return Torlatec.ClientTools.Localization.lookup("Code"); } }
        /// <summary>
        /// The count label uses the Count key, not a key named after the property.
        /// </summary>
        public static string Nvariants { get { return Torlatec.ClientTools.Localization.lookup("Count"); } }
        public static string StandardVariant { get { return Torlatec.ClientTools.Localization.lookup("StandardVariant"); } }
        /// <summary>
        /// Name labels join the localized Name, a period and a space, then the localized Variant
        /// word with its digit; with lookups giving Name and Variant, this yields "Name. Variant1".
        /// </summary>
        public static string Variant1Name { get { return string.Format("{0}. {1}1", Torlatec.ClientTools.Localization.lookup("Name"), Torlatec.ClientTools.Localization.lookup("Variant")); } }
        public static string Variant2Name { get { return string.Format("{0}. {1}2", Torlatec.ClientTools.Localization.lookup("Name"), Torlatec.ClientTools.Localization.lookup("Variant")); } }
        public static string Variant3Name { get { return string.Format("{0}. {1}3", Torlatec.ClientTools.Localization.lookup("Name"), Torlatec.ClientTools.Localization.lookup("Variant")); } }
        public static string Variant4Name { get { return string.Format("{0}. {1}4", Torlatec.ClientTools.Localization.lookup("Name"), Torlatec.ClientTools.Localization.lookup("Variant")); } }
        public static string Variant5Name { get { return string.Format("{0}. {1}5", Torlatec.ClientTools.Localization.lookup("Name"), Torlatec.ClientTools.Localization.lookup("Variant")); } }
        public static string AllowAllCombinations { get { return Torlatec.ClientTools.Localization.lookup("AllowAllCombinations"); } }
    }

   /// <summary>
   /// Rows of variant table 1 can be edited; the variant code is the required key of at most 20
   /// characters, and the name is limited to 40.
   /// </summary>
   [ClientTable(LabelKey="ItemVariants")]
    public class InvVariant1Client : InvVariant1, System.ComponentModel.INotifyPropertyChanged
    {
        [StringLength(20)]
        [Display(Name = nameof(InvVariantClientsText.Variant), ResourceType = typeof(InvVariantClientsText))]
        [Key]
        [Required]
        public string Variant
        {
            get { return _Variant; }
            // Setters store the value first and then notify, so handlers read the new value.
            set { _Variant = value; NotifyPropertyChanged("Variant"); }
        }

        [StringLength(40)]
        [Display(Name = nameof(InvVariantClientsText.Name), ResourceType = typeof(InvVariantClientsText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected, so only this class and its subclasses raise its notices; nothing is sent when
        /// no handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Row of variant table 2, with the same code and name rules as table 1, plus CalculatedFields
    /// and CompanyRef.
    /// </summary>
    [ClientTable(LabelKey="ItemVariants")]
    public class InvVariant2Client : InvVariant2, System.ComponentModel.INotifyPropertyChanged
    {
        [StringLength(20)]
        [Display(Name = nameof(InvVariantClientsText.Variant), ResourceType = typeof(InvVariantClientsText))]
        [Key]
        [Required]
        public string Variant
        {
            get { return _Variant; }
            set { _Variant = value; NotifyPropertyChanged("Variant"); }
        }
        
        [StringLength(40)]
        [Display(Name = nameof(InvVariantClientsText.Name), ResourceType = typeof(InvVariantClientsText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the row itself, so calculated values come from this same object.
        /// </summary>
        public object CalculatedFields{ get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

    /// <summary>
    /// Row of variant table 3, built the same way as the table 2 row.
    /// </summary>
    [ClientTable(LabelKey="ItemVariants")]
    public class InvVariant3Client : InvVariant3, System.ComponentModel.INotifyPropertyChanged
    {
        [StringLength(20)]
        [Display(Name = nameof(InvVariantClientsText.Variant), ResourceType = typeof(InvVariantClientsText))]
        [Key]
        [Required]
        public string Variant
        {
            get { return _Variant; }
            set { _Variant = value; NotifyPropertyChanged("Variant"); }
        }
        
        [StringLength(40)]
        [Display(Name = nameof(InvVariantClientsText.Name), ResourceType = typeof(InvVariantClientsText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

    /// <summary>
    /// Row of variant table 4, built the same way as the table 2 row.
    /// </summary>
    [ClientTable(LabelKey="ItemVariants")]
    public class InvVariant4Client : InvVariant4, System.ComponentModel.INotifyPropertyChanged
    {
        [StringLength(20)]
        [Display(Name = nameof(InvVariantClientsText.Variant), ResourceType = typeof(InvVariantClientsText))]
        [Key]
        [Required]
        public string Variant
        {
            get { return _Variant; }
            set { _Variant = value; NotifyPropertyChanged("Variant"); }
        }

        [StringLength(40)]
        [Display(Name = nameof(InvVariantClientsText.Name), ResourceType = typeof(InvVariantClientsText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

    /// <summary>
    /// Row of variant table 5, built the same way as the table 2 row.
    /// </summary>
    [ClientTable(LabelKey="ItemVariants")]
    public class InvVariant5Client : InvVariant5, System.ComponentModel.INotifyPropertyChanged
    {
        [StringLength(20)]
        [Display(Name = nameof(InvVariantClientsText.Variant), ResourceType = typeof(InvVariantClientsText))]
        [Key]
        [Required]
        public string Variant
        {
            get { return _Variant; }
            set { _Variant = value; NotifyPropertyChanged("Variant"); }
        }

        [StringLength(40)]
        [Display(Name = nameof(InvVariantClientsText.Name), ResourceType = typeof(InvVariantClientsText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
