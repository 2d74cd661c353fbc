/*
 * Wraps a DCPreviousAddress row for client-side binding. Each public property reads and writes an
 * inherited backing field and raises PropertyChanged under its own name, so a bound view
 * refreshes. Attributes supply display labels from the text classes, maximum lengths, and the two
 * key columns. AccountName and Debtor are not stored. They are looked up on each read from
 * CompanyId and the account key, which is why the DCAccount setter also raises AccountName.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
using Torlatec.ClientTools;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.ClientTools.Util;
using AppEnums = Torlatec.ClientTools.AppEnums;

#nullable enable
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The class adds no state of its own beyond the PropertyChanged event; every value lives in
    /// fields inherited from DCPreviousAddress.
    /// </summary>
    [ClientTable(LabelKey="PreviousAddresses")]
    public class DCPreviousAddressClient : DCPreviousAddress, INotifyPropertyChanged
    {
        /// <summary>
        /// DateChange and DCAccount both carry [Key], so together they form the row's identity.
        /// </summary>
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCOrderText.Changed), ResourceType = typeof(DCOrderText))]
        [Key]
        public DateTime DateChange { get { return _DateChange; } set { _DateChange = value; NotifyPropertyChanged("DateChange"); } }
        [StringLength(60)]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCGroupText.Name), ResourceType = typeof(DCGroupText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [StringLength(60)]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCAccountText.Address1), ResourceType = typeof(DCAccountText))]
        public string Address1 { get { return _Address1; } set { _Address1 = value; NotifyPropertyChanged("Address1"); } }
        [StringLength(60)]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCAccountText.Address2), ResourceType = typeof(DCAccountText))]
        public string Address2 { get { return _Address2; } set { _Address2 = value; NotifyPropertyChanged("Address2"); } }
        [StringLength(60)]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCAccountText.Address3), ResourceType = typeof(DCAccountText))]
        public string Address3 { get { return _Address3; } set { _Address3 = value; NotifyPropertyChanged("Address3"); } }
        [StringLength(30)]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCAccountText.City), ResourceType = typeof(DCAccountText))]
        public string City { get { return _City; } set { _City = value; NotifyPropertyChanged("City"); } }
        [StringLength(12)]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCAccountText.ZipCode), ResourceType = typeof(DCAccountText))]
        public string ZipCode
        {
            get { return _ZipCode; }
            set
            {
                // An identical value returns early, so assigning the same zip code raises no
                // PropertyChanged event; string == compares content, not reference.
                if (_ZipCode == value)
                    return;

                _ZipCode = value;
                NotifyPropertyChanged("ZipCode");
            }
        }
        
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.DCOrderText.DAccount), ResourceType = typeof(DCOrderText))]
        [Key]
        public string DCAccount
        {
            get { return _DCAccount; }
            set
            {
                // This setter raises its events even when the value is unchanged. AccountName is
                // raised too, because it is computed from _DCAccount and a bound view would
                // otherwise keep the old name.
                _DCAccount = value;
                NotifyPropertyChanged("DCAccount");
                NotifyPropertyChanged("AccountName");
            }
        }
        
        /// <summary>
        /// [NoSQL] marks a computed column. Each read asks ClientHelper.GetName for the Debtor name
        /// under CompanyId and _DCAccount, and nothing is cached on this object.
        /// </summary>
        [Display(Name = nameof(Torlatec.ClientTools.DataModel.GLTableText.Name), ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string? AccountName { get { return ClientHelper.GetName(CompanyId, typeof(Debtor), _DCAccount); } }
        /// <summary>
        /// Resolves the referenced DebtorClient through GetRefClient with the same company and key
        /// on every read.
        /// </summary>
        [Reporting]
        public DebtorClient? Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Debtor), _DCAccount); } }


#region methods
        #region ipropertyvhanged
        public event PropertyChangedEventHandler? PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional invoke makes raising with no subscribers a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
#endregion
        /// <summary>
        /// Hands back the object itself, so a consumer of CalculatedFields sees the same properties
        /// as the row.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        /// <summary>
        /// Resolves the company for CompanyId through Global.CompanyRef on each read.
        /// </summary>
        [Reporting]
        public CompanyClient? CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
