/*
 * Presents one row of a standard chart of accounts as a bindable client row. Its ClientTable
 * attribute turns off insert, update, delete and backup. The row is keyed by RowNumber, Country
 * and RefCode, and most other properties pass straight through to inherited fields and raise
 * PropertyChanged. Country is held as a CountryCode and also shown as text through CountryName,
 * which converts in both directions with UtilFunctions. CompanyRef and CalculatedFields give
 * reporting access to the owning company and to the row itself.
 */
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "StandardAccount", Backup = false, CanDelete = false, CanInsert = false, CanUpdate = false)]
    public class GLStandardCharOfAccountClient : GLStandardCharOfAccount, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// RowNumber is backed by the inherited _RowId, so it is the row id under another name.
        /// </summary>
        [Display(Name = "Sortvlg"), Key]
        public int RowNumber
        {
            get { return _RowId; }
            set { _RowId = value; NotifyPropertyChanged("RowNumber"); }
        }

        [Display(Name = "Country", ResourceType = typeof(DCAccountText)), Key]
        public CountryCode Country
        {
            get { return _Country; }
            // CountryName is computed from _Country, so a change here raises both names and both
            // bound columns refresh.
            set { _Country = value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); }
        }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            // The text is derived from the stored code on each read; there is no separate name
            // field.
            get { return UtilFunctions.CountryName(_Country); }
            // The current code is passed to SetCountry along with the text, and only CountryName
            // is raised afterwards.
            set { _Country = UtilFunctions.SetCountry(value, _Country); NotifyPropertyChanged("CountryName"); }
        }

        /// <summary>
        /// Display attributes without a ResourceType show their Name strings as written instead of
        /// looking them up in a resource class.
        /// </summary>
        [Display(Name = "Referentiecode"), Key]
        public string RefCode
        {
            get { return _RefCode; }
            set { _RefCode = value; NotifyPropertyChanged("RefCode"); }
        }

        [Display(Name = "ReferentieOmslagcode")]
        public string RefLookupCode
        {
            get { return _RefLookupCode; }
            set { _RefLookupCode = value; NotifyPropertyChanged("RefLookupCode"); }
        }

        [Display(Name = "Sortering")]
        public string Sorting
        {
            get { return _Sorting; }
            set { _Sorting = value; NotifyPropertyChanged("Sorting"); }
        }

        [Display(Name = "Referentienummer")]
        public string RefNumber
        {
            get { return _RefNumber; }
            set { _RefNumber = value; NotifyPropertyChanged("RefNumber"); }
        }

        [Display(Name = "Omschrijving (verkort)")]
        public string DescriptionShort
        {
            get { return _DescriptionShort; }
            set { _DescriptionShort = value; NotifyPropertyChanged("DescriptionShort"); }
        }

        [Display(Name = "ReferentieOmslagcode")]
        public string Omschrijving
        {
            get { return _Description; }
            set { _Description = value; NotifyPropertyChanged("Description"); }
        }

        /// <summary>
        /// Nivo is an int, unlike the boolean flags that follow it.
        /// </summary>
        [Display(Name = "Nivo")]
        public int Nivo
        {
            get { return _Nivo; }
            set { _Nivo = value; NotifyPropertyChanged("Nivo"); }
        }

        /// <summary>
        /// Each boolean flag from Nwe through Uitbr5 stores into the inherited field with the same
        /// name and a leading underscore. Each one raises its own property name.
        /// </summary>
        [Display(Name = "Nwe")]
        public bool Nwe
        {
            get { return _Nwe; }
            set { _Nwe = value; NotifyPropertyChanged("Nwe"); }
        }

        [Display(Name = "Ongew")]
        public bool Ongew
        {
            get { return _Ongew; }
            set { _Ongew = value; NotifyPropertyChanged("Ongew"); }
        }

        [Display(Name = "Aangep")]
        public bool Aangep
        {
            get { return _Aangep; }
            set { _Aangep = value; NotifyPropertyChanged("Aangep"); }
        }

        [Display(Name = "Ctrl")]
        public bool Ctrl
        {
            get { return _Ctrl; }
            set { _Ctrl = value; NotifyPropertyChanged("Ctrl"); }
        }

        [Display(Name = "BB")]
        public bool BB
        {
            get { return _BB; }
            set { _BB = value; NotifyPropertyChanged("BB"); }
        }

        [Display(Name = "ZZP")]
        public bool ZZP
        {
            get { return _ZZP; }
            set { _ZZP = value; NotifyPropertyChanged("ZZP"); }
        }

        [Display(Name = "Agro")]
        public bool Agro
        {
            get { return _Agro; }
            set { _Agro = value; NotifyPropertyChanged("Agro"); }
        }

        [Display(Name = "WKR")]
        public bool WKR
        {
            get { return _WKR; }
            set { _WKR = value; NotifyPropertyChanged("WKR"); }
        }

        [Display(Name = "EZVOF")]
        public bool EZVOF
        {
            get { return _EZVOF; }
            set { _EZVOF = value; NotifyPropertyChanged("EZVOF"); }
        }

        [Display(Name = "BV")]
        public bool BV
        {
            get { return _BV; }
            set { _BV = value; NotifyPropertyChanged("BV"); }
        }

        [Display(Name = "WoCo")]
        public bool WoCo
        {
            get { return _WoCo; }
            set { _WoCo = value; NotifyPropertyChanged("WoCo"); }
        }

        [Display(Name = "Nivo")]
        public bool Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        [Display(Name = "OZW")]
        public bool OZW
        {
            get { return _OZW; }
            set { _OZW = value; NotifyPropertyChanged("OZW"); }
        }

        [Display(Name = "Nivo5")]
        public bool Nivo5
        {
            get { return _Nivo5; }
            set { _Nivo5 = value; NotifyPropertyChanged("Nivo5"); }
        }

        [Display(Name = "Uitbr5")]
        public bool Uitbr5
        {
            get { return _Uitbr5; }
            set { _Uitbr5 = value; NotifyPropertyChanged("Uitbr5"); }
        }

        /// <summary>
        /// VersionNo is a double, labelled literally as Version.
        /// </summary>
        [Display(Name = "Version")]
        public double VersionNo
        {
            get { return _VersionNo; }
            set { _VersionNo = value; NotifyPropertyChanged("VersionNo"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the row object itself, so anything bound to CalculatedFields sees the row's own
        /// properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
