/*
 * Client-side, bindable wrappers over the ledger VAT code and VAT operation records, plus a row
 * type, two sorters and heading texts for a VAT report. Each settable property writes a backing
 * field inherited from the base record and raises PropertyChanged with its own property name, so a
 * bound grid or form refreshes that column. Enum-valued fields are shown as strings, mapped
 * through AppEnums name lists by integer position. Nullable views of dates and countries turn a
 * stored sentinel (DateTime.MinValue or 0) into null and back. The comparers order VatReportLine
 * rows before the report groups or prints them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using Torlatec.ClientTools.Util;
using Localization = Torlatec.ClientTools.Localization;
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// VAT code record for the client: the attributes give each property a localized label, a
    /// length limit and key or foreign-key links, and Vat (at most 20 characters, required) is the
    /// record key.
    /// </summary>
    [ClientTable(LabelKey = "Vat")]
    public class GLVatClient : GLVat, INotifyPropertyChanged
    {
        /// <summary>
        /// Other VAT records point back to this key through the GLVat foreign keys on Rate1Vat and
        /// Rate2Vat.
        /// </summary>
        [Display(Name="Vat",ResourceType=typeof(GLTableText)), StringLength(20), Key, Required]
        public string Vat
        {
            get { return _Vat; }
            set { _Vat = value; NotifyPropertyChanged("Vat"); }
        }

        [Display(Name = "Name", ResourceType = typeof(GLVatText)), StringLength(50)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        /// <summary>
        /// Only Account is required; OffsetAccount, AccountRate2 and OffsetAccountRate2 also
        /// reference GLAccount but may be left empty.
        /// </summary>
        [Display(Name = "Account", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLAccount)), Required]
        public string Account
        {
            get { return _Account; }
            set { _Account = value; NotifyPropertyChanged("Account"); }
        }

        [Display(Name = "OffsetAccount", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set { _OffsetAccount = value; NotifyPropertyChanged("OffsetAccount"); }
        }

        [Display(Name = "AccountRate2", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string AccountRate2
        {
            get { return _AccountRate2; }
            set { _AccountRate2 = value; NotifyPropertyChanged("AccountRate2"); }
        }

        [Display(Name = "OffsetAccountRate2", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string OffsetAccountRate2
        {
            get { return _OffsetAccountRate2; }
            set { _OffsetAccountRate2 = value; NotifyPropertyChanged("OffsetAccountRate2"); }
        }

        [Display(Name = "VATtype", ResourceType = typeof(GLVatText)), AppEnum(EnumName = "GLVatTypes")]
        public string VatType
        {
            // The stored enum is shown as the name at its integer position in the GLVatTypes list,
            // so the list order and the enum order must match for the name to be right.
            get { return AppEnums.GLVatTypes.ToString((int)_VatType); }
            set
            {
                // A null assignment is ignored: the current type stays and no change is raised.
                if (value == null)
                    return;
                // The name is stored as its position in the GLVatTypes list, cast to the enum, the
                // reverse of the getter.
                _VatType = (GLVatSaleBuy)AppEnums.GLVatTypes.IndexOf(value);
                NotifyPropertyChanged("VatType");
            }
        }

        [Display(Name = "VATmethod", ResourceType = typeof(GLVatText)), AppEnum(EnumName = "GLVatCalculationMethod", Enumtype = typeof(GLVatCalculationMethod))]
        public string Method
        {
            // Same position-based mapping as VatType, using the GLVatCalculationMethod list and
            // enum.
            get { return AppEnums.GLVatCalculationMethod.ToString((int)_Method); }
            set
            {
                if (value == null)
                    return;
                // Null is skipped as above; otherwise the list position of the name becomes the
                // stored method.
                _Method = (GLVatCalculationMethod)AppEnums.GLVatCalculationMethod.IndexOf(value);
                NotifyPropertyChanged("Method");
            }
        }

        [Display(Name = "TypeSales", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string TypeSales
        {
            get { return _TypeSales; }
            set { _TypeSales = value; NotifyPropertyChanged("TypeSales"); }
        }

        [Display(Name = "Rate1Vat", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string Rate1Vat
        {
            get { return _Rate1Vat; }
            set { _Rate1Vat = value; NotifyPropertyChanged("Rate1Vat"); }
        }

        [Display(Name = "Rate2Vat", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string Rate2Vat
        {
            get { return _Rate2Vat; }
            set { _Rate2Vat = value; NotifyPropertyChanged("Rate2Vat"); }
        }

        [Display(Name = "TypeBuy", ResourceType = typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string TypeBuy
        {
            get { return _TypeBuy; }
            set { _TypeBuy = value; NotifyPropertyChanged("TypeBuy"); }
        }

        [Display(Name = "VatOperationName", ResourceType = typeof(GLVatText)), NoSQL]
        public string VatOperationName
        {
            // Looks up the name of the buy operation, or of the sales operation when TypeBuy is
            // null; for example TypeBuy null and TypeSales "S1" gives the name of "S1". An empty
            // but non-null TypeBuy is still used, since ?? only tests for null. It is computed on
            // each read and marked NoSQL, so it is not stored.
            get { return ClientHelper.GetName(this.CompanyId, typeof(GLVatType), _TypeBuy ?? _TypeSales); }
        }

        /// <summary>
        /// Shown with three decimals, for example a rate of 25 displays as 25.000, and edited with
        /// the same format.
        /// </summary>
        [Display(Name = "Rate", ResourceType = typeof(GLVatText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true), Price(Mask = "0.0##")]
        public double Rate
        {
            get { return _Rate; }
            set { _Rate = value; NotifyPropertyChanged("Rate"); }
        }

        [Display(Name="Rate2", ResourceType=typeof(GLVatText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true), Price(Mask = "0.0##")]
        public double Rate2
        {
            get { return _Rate2; }
            set { _Rate2 = value; NotifyPropertyChanged("Rate2"); }
        }

        [Display(Name="Rate2PartOfBrutto", ResourceType=typeof(GLVatText))]
        public bool Rate2PartOfBrutto
        {
            get { return _Rate2PartOfBrutto; }
            set { _Rate2PartOfBrutto = value; NotifyPropertyChanged("Rate2PartOfBrutto"); }
        }

        [Display(Name = "Date", ResourceType=typeof(GLVatText))]
        public DateTime? Date
        {
            // The base field is not nullable, so DateTime.MinValue stands for no date: it reads
            // back as null, and assigning null stores MinValue. Assigning MinValue itself
            // therefore also reads back as null.
            get { return _Date != DateTime.MinValue ? _Date : (DateTime?)null; }
            set { _Date = value ?? DateTime.MinValue; NotifyPropertyChanged("Date"); }
        }

        [Display(Name="NewRate", ResourceType=typeof(GLVatText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true), Price(Mask = "0.0##")]
        public double RateAfterDate
        {
            // Labeled NewRate; uses the same three-decimal format as Rate.
            get { return _RateAfterDate; }
            set { _RateAfterDate = value; NotifyPropertyChanged("RateAfterDate"); }
        }

        [Display(Name="NewRate2", ResourceType=typeof(GLVatText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true), Price(Mask = "0.0##")]
        public double Rate2AfterDate
        {
            get { return _Rate2AfterDate; }
            set { _Rate2AfterDate = value; NotifyPropertyChanged("Rate2AfterDate"); }
        }

        [Display(Name="FollowAccount", ResourceType=typeof(GLVatText))]
        public bool FollowAccount
        {
            get { return _FollowAccount; }
            set { _FollowAccount = value; NotifyPropertyChanged("FollowAccount"); }
        }

        [Display(Name = "FollowAccount2", ResourceType=typeof(GLVatText))]
        public bool FollowAccount2
        {
            get { return _FollowAccount2; }
            set { _FollowAccount2 = value; NotifyPropertyChanged("FollowAccount2"); }
        }

        [Display(Name="ModelBoxId", ResourceType=typeof(GLVatText))]
        public byte ModelBoxId // this is the line id on the VAT report
        {
            // Backed by the field _Box, while the change is raised under the property name
            // ModelBoxId.
            get { return _Box; }
            set { _Box = value; NotifyPropertyChanged("ModelBoxId"); }
        }

        [Display(Name = "OffsetVatOperation", ResourceType=typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string OffsetVatOperation
        {
            get { return _OffsetVatOperation; }
            set { _OffsetVatOperation = value; NotifyPropertyChanged("OffsetVatOperation"); }
        }

        [Display(Name = "OffsetVatOperationName", ResourceType=typeof(GLVatText)), NoSQL]
        public string OffsetVatOperationName
        {
            // Like VatOperationName, but looks up only the offset operation code, again on every
            // read and without storage.
            get { return ClientHelper.GetName(this.CompanyId, typeof(GLVatType), _OffsetVatOperation); }
        }

        [Display(Name="UnrealizedAccount", ResourceType=typeof(GLVatText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string UnrealizedAccount
        {
            get { return _UnrealizedAccount; }
            set { _UnrealizedAccount = value; NotifyPropertyChanged("UnrealizedAccount"); }
        }

        [Display(Name="ShowZeroOnInvoice", ResourceType=typeof(GLVatText))]
        public bool ShowZeroOnInvoice
        {
            get { return _ShowZeroOnInvoice; }
            set { _ShowZeroOnInvoice = value; NotifyPropertyChanged("ShowZeroOnInvoice"); }
        }

        [Display(Name="ExternalCode", ResourceType=typeof(GLVatText)), StringLength(20)]
        public string ExternalCode { get { return _ExternalCode; } set { _ExternalCode = value; NotifyPropertyChanged("ExternalCode"); } }

        /// <summary>
        /// A separate text identifier of up to 30 characters; the key of the record stays Vat.
        /// </summary>
        [Display(Name="Id"), StringLength(30)]
        public string Id
        {
            get { return _Id; }
            set { _Id = value; NotifyPropertyChanged("Id"); }
        }

        [Display(ResourceType = typeof(GLVatText), Name="VatCountry")]
        public CountryCode? VatCountry
        {
            // The country enum is stored in a field that is read as a byte, and 0 means no
            // country: it reads as null. Setting null stores the enum default, so a null written
            // is a null read back.
            get { return (byte)_VatCountry == 0 ? (CountryCode?)null : _VatCountry; }
            set { _VatCountry = value.GetValueOrDefault(); NotifyPropertyChanged("VatCountry"); }
        }

        [Display(ResourceType=typeof(GLVatText), Name="BusinessCountry")]
        public CountryCode? BusinessCountry
        {
            get { return (byte)_BusinessCountry == 0 ? (CountryCode?)null : _BusinessCountry; }
            set { _BusinessCountry = value.GetValueOrDefault(); NotifyPropertyChanged("BusinessCountry"); }
        }

        [Display(ResourceType=typeof(GLVatText), Name="ShipmentCountry")]
        public CountryCode? ShipmentCountry
        {
            get { return (byte)_ShipmentCountry == 0 ? (CountryCode?)null : _ShipmentCountry; }
            set { _ShipmentCountry = value.GetValueOrDefault(); NotifyPropertyChanged("ShipmentCountry"); }
        }

        [Display(ResourceType = typeof(GLVatText), Name="RateType"), AppEnum(EnumName = "VATRateType")]
        public string RateType
        {
            // RateType is kept as a byte holding the position of the name in the VATRateType list,
            // and is shown by the reverse lookup.
            get { return AppEnums.VATRateType.ToString((int)_RateType); }
            set
            {
                if (value == null) return;
                // Null is ignored as in the other enum setters; otherwise the list position is
                // narrowed to a byte.
                _RateType = (byte)AppEnums.VATRateType.IndexOf(value);
                NotifyPropertyChanged("RateType");
            }
        }

        [Display(ResourceType=typeof(GLVatText), Name="MOSSType"), AppEnum(EnumName = "VATMOSSType")]
        public string MOSSType
        {
            // Same byte-position mapping, using the VATMOSSType list.
            get { return AppEnums.VATMOSSType.ToString((int)_MOSSType); }
            set
            {
                if (value == null) return;
                _MOSSType = (byte)AppEnums.VATMOSSType.IndexOf(value);
                NotifyPropertyChanged("MOSSType");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises the event only when at least one handler is attached, so setters run without
            // listeners, for example before the object is bound.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the record itself, so calculated fields are read from the same object's
        /// properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef
        {
            // Resolves the owning company from CompanyId through Global on every read; marked for
            // reporting use.
            get { return Global.CompanyRef(CompanyId); }
        }
    }

    /// <summary>
    /// VAT operation records: the table flags forbid insert, update and delete from the client and
    /// exclude it from backup. Country, PrimaryKey and Code all carry Key, so together they
    /// identify a row.
    /// </summary>
    [ClientTable(LabelKey = "VatType", CanInsert = false, CanUpdate = false, CanDelete = false, Backup = false)]
    public class GLVatTypeClient : GLVatType, INotifyPropertyChanged
    {
        [Display(Name = "Country", ResourceType = typeof(DCAccountText)), Key]
        public CountryCode Country { get { return (CountryCode)_CountryId; } set { _CountryId = (byte)value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); } }
        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName { get { return UtilFunctions.CountryName((CountryCode)_CountryId); } set { _CountryId = (byte)UtilFunctions.SetCountry(value, (CountryCode)_CountryId); NotifyPropertyChanged("CountryName"); } }


        [Display(ResourceType = typeof(GLVatText), Name="PrimaryKey"), Key]
        public byte PrimaryKey
        {
            // Backed by the row number field _RowNo.
            get { return _RowNo; }
            set { _RowNo = value; NotifyPropertyChanged("PrimaryKey"); }
        }

        /// <summary>
        /// Code is required and at most five characters; it is the value the GLVatType foreign keys
        /// on GLVatClient hold.
        /// </summary>
        [Display(Name="Code", ResourceType=typeof(GLVatText)), StringLength(5), Key, Required]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(ResourceType = typeof(GLVatText), Name="Name"), StringLength(300)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        [Display(ResourceType=typeof(GLVatText), Name="Date")]
        public DateTime Date
        {
            // Unlike GLVatClient.Date, this date is not nullable, so an unset value shows as
            // DateTime.MinValue.
            get { return _Date; }
            set { _Date = value; NotifyPropertyChanged("Date"); }
        }

        [Display(ResourceType=typeof(GLVatText), Name="Rate")]
        public double Pct1
        {
            // Pct1 and Pct2 carry the labels Rate and Rate2.
            get { return _Pct1; }
            set { _Pct1 = value; NotifyPropertyChanged("Pct1"); }
        }

        [Display(ResourceType=typeof(GLVatText), Name="Rate2")]
        public double Pct2
        {
            get { return _Pct2; }
            set { _Pct2 = value; NotifyPropertyChanged("Pct2"); }
        }

        [Display(ResourceType = typeof(GLVatText), Name="VATtype"), AppEnum(EnumName = "GLVatTypes")]
        public string VatType
        {
            // Same position-based mapping to GLVatTypes as on GLVatClient.VatType, with null
            // ignored.
            get { return AppEnums.GLVatTypes.ToString((int)_VatType); }
            set
            {
                if (value == null) return;
                _VatType = (GLVatSaleBuy)AppEnums.GLVatTypes.IndexOf(value);
                NotifyPropertyChanged("VatType");
            }
        }

        /// <summary>
        /// This label and the ones below are literal texts, not resource lookups, so they are not
        /// localized.
        /// </summary>
        [Display(Name="No Offset Account")]
        public bool NoOffsetAccount
        {
            get { return _NoOffsetAccount; }
            set { _NoOffsetAccount = value; NotifyPropertyChanged("NoOffsetAccount"); }
        }

        [Display(Name="Use Trans Account")]
        public bool UseTransAccount
        {
            get { return _UseTransAccount; }
            set { _UseTransAccount = value; NotifyPropertyChanged("UseTransAccount"); }
        }

        [Display(Name="ModelBoxId", ResourceType = typeof(GLVatText))]
        public byte ModelBoxId // this is the line id on the VAT report
        {
            // As on GLVatClient, the report line id, here backed by _ModelBoxId.
            get { return _ModelBoxId; }
            set { _ModelBoxId = value; NotifyPropertyChanged("ModelBoxId"); }
        }

        [Display(Name= "Position 1")]
        public int Position1
        {
            get { return _Position1; }
            // The fifteen Position properties follow one pattern: they are labeled positions 1 to
            // 5, each with .1 and .2 sub-positions, in order. The int value is narrowed to sbyte,
            // so only -128 to 127 keep their value; in an unchecked context 200 is stored as -56.
            set { _Position1 = (sbyte)value; NotifyPropertyChanged("Position1"); }
        }

        [Display(Name= "Position 1.1")]
        public int Position2
        {
            get { return _Position2; }
            set { _Position2 = (sbyte)value; NotifyPropertyChanged("Position2"); }
        }

        [Display(Name= "Position 1.2")]
        public int Position3
        {
            get { return _Position3; }
            set { _Position3 = (sbyte)value; NotifyPropertyChanged("Position3"); }
        }

        [Display(Name= "Position 2")]
        public int Position4
        {
            get { return _Position4; }
            set { _Position4 = (sbyte)value; NotifyPropertyChanged("Position4"); }
        }

        [Display(Name= "Position 2.1")]
        public int Position5
        {
            get { return _Position5; }
            set { _Position5 = (sbyte)value; NotifyPropertyChanged("Position5"); }
        }

        [Display(Name= "Position 2.2")]
        public int Position6
        {
            get { return _Position6; }
            set { _Position6 = (sbyte)value; NotifyPropertyChanged("Position6"); }
        }

        [Display(Name= "Position 3")]
        public int Position7
        {
            get { return _Position7; }
            set { _Position7 = (sbyte)value; NotifyPropertyChanged("Position7"); }
        }

        [Display(Name= "Position 3.1")]
        public int Position8
        {
            get { return _Position8; }
            set { _Position8 = (sbyte)value; NotifyPropertyChanged("Position8"); }
        }

        [Display(Name= "Position 3.2")]
        public int Position9
        {
            get { return _Position9; }
            set { _Position9 = (sbyte)value; NotifyPropertyChanged("Position9"); }
        }

        [Display(Name= "Position 4")]
        public int Position10
        {
            get { return _Position10; }
            set { _Position10 = (sbyte)value; NotifyPropertyChanged("Position10"); }
        }

        [Display(Name= "Position 4.1")]
        public int Position11
        {
            get { return _Position11; }
            set { _Position11 = (sbyte)value; NotifyPropertyChanged("Position11"); }
        }

        [Display(Name= "Position 4.2")]
        public int Position12
        {
            get { return _Position12; }
            set { _Position12 = (sbyte)value; NotifyPropertyChanged("Position12"); }
        }

        [Display(Name= "Position 5")]
        public int Position13
        {
            get { return _Position13; }
            set { _Position13 = (sbyte)value; NotifyPropertyChanged("Position13"); }
        }

        [Display(Name= "Position 5.1")]
        public int Position14
        {
            get { return _Position14; }
            set { _Position14 = (sbyte)value; NotifyPropertyChanged("Position14"); }
        }

        [Display(Name= "Position 5.2")]
        public int Position15
        {
            get { return _Position15; }
            set { _Position15 = (sbyte)value; NotifyPropertyChanged("Position15"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same null-guarded notification as GLVatClient.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the record itself, as on GLVatClient.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef
        {
            // Resolved from CompanyId on every read, as on GLVatClient.
            get { return Global.CompanyRef(CompanyId); }
        }
    }

    // used bu VAT report
    public class VatSumOperationReport : INotifyPropertyChanged
    {
        /// <summary>
        /// Line, Text and TorlatecOperation only have getters, so bindings see them as read-only
        /// columns.
        /// </summary>
        [Display(Name = "Record", ResourceType = typeof(GLVatText))]
        public int Line { get { return _Line; } }
        [Display(Name = "Text", ResourceType = typeof(GLVatText))]
        public string Text { get { return _Text; } }
        [Display(Name = "AmountBase", ResourceType = typeof(GLVatText))]
        public double AmountBase { get { return _AmountBase + _ExtraBase; } set { _AmountBase = value; NotifyPropertyChanged("AmountBase"); } }
        [Display(Name = "VATamount", ResourceType = typeof(GLVatText))]
        public double Amount { get { return _Amount; } set { _Amount = value; NotifyPropertyChanged("Amount"); } }
        [Display(Name = "Operation", ResourceType = typeof(GLVatText))]
        public string TorlatecOperation { get { return _TorlatecOperation; } }
        /// <summary>
        /// Writes straight to these public fields raise no PropertyChanged; only the Amount and
        /// AmountBase setters notify. Line, Text and TorlatecOperation have no setter and are filled
        /// only through these fields.
        /// </summary>
        public int _Line;
        public string _Text;
        public double _Pct;
        public double _Amount;
        public double _AmountBase;
        public double _ExtraBase;
        public string _TorlatecOperation;
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    // comparer use by VAT report
    public class VatTotalsSort : System.Collections.Generic.IComparer<VatReportLine>
    {
        /// <summary>
        /// Sorts report lines ascending by AccountIsVat, then IsOffsetAccount, VatType, Order and
        /// AccountNumber. Among lines still tied, lines with no Vat record go last, and two such
        /// lines compare equal. Lines that both have one are then ordered by _VatOperation and last
        /// by the VAT code. Each numeric key is compared by subtraction, so only the sign of the
        /// result matters.
        /// </summary>
        public int Compare(VatReportLine x, VatReportLine y)
        {
            int res = x.AccountIsVat - y.AccountIsVat;
            if (res != 0)
                return res;
            res = x.IsOffsetAccount - y.IsOffsetAccount;
            if (res != 0)
                return res;
            res = x.VatType - y.VatType;
            if (res != 0)
                return res;
            res = x.Order - y.Order;
            if (res != 0)
                return res;

            // String.Compare with two arguments is culture-sensitive, and a null account number
            // sorts before any non-null one.
            res = String.Compare(x.AccountNumber, y.AccountNumber);
            if (res != 0)
                return res;
            // Lines without a VAT record sort after lines that have one, for example a line with
            // Vat null comes after a line with a code at the same account.
            if (x.Vat == null && y.Vat != null)
                return 1;
            if (x.Vat != null && y.Vat == null)
                return -1;
            // Returning here keeps the code below from reading Vat when both are null; past this
            // point both are non-null.
            if (x.Vat == null && y.Vat == null)
                return 0;
            res = x._VatOperation - y._VatOperation;
            if (res != 0)
                return res;
            // The final tie-break compares the VAT code strings culture-sensitively.
            return String.Compare(x.Vat._Vat, y.Vat._Vat);
        }
    }

    /// <summary>
    /// Orders report lines only by account number, culture-sensitively; lines with the same account
    /// number compare as equal, so their relative order depends on the sort that uses this
    /// comparer.
    /// </summary>
    public class VatAccountSort : System.Collections.Generic.IComparer<VatReportLine>
    {
        public int Compare(VatReportLine x, VatReportLine y)
        {
            return String.Compare(x.AccountNumber, y.AccountNumber);
        }
    }

    /// <summary>
    /// Localized headings for the VAT report: each property calls Localization.lookup on every
    /// read, so the texts follow the language active at that moment.
    /// </summary>
    public class VatReportText
    {
        /// <summary>
        /// Joins two looked-up labels with " - ", for example an account label and an account name
        /// label.
        /// </summary>
        public static string AccName { get { return String.Format("{0} - {1}", Localization.lookup("Account"), Localization.lookup("AccountName")); } }
        public static string Accumulated { get { return Localization.lookup("Accumulated"); } }
        /// <summary>
        /// The heading for lines without VAT uses the lookup key NoVATcode, not the property name.
        /// </summary>
        public static string WithoutVAT { get { return Localization.lookup("NoVATcode"); } }
        public static string CalculatedVAT { get { return Localization.lookup("CalculatedVAT"); } }
        public static string PostedVAT { get { return Localization.lookup("PostedVAT"); } }
        public static string VatOperation { get { return Localization.lookup("VatOperation"); } }
    }
}
