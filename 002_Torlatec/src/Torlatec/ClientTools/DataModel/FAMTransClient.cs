/*
 * Presents general-ledger transactions as fixed-asset postings, and gives a read-only per-asset
 * balance summary. FAMTransClient stores the asset number in the inherited _DCAccount field and
 * marks _DCType as Asset. It does this both when the Asset property is set and when SetMaster is
 * given a FAM master. Amounts are kept as whole cents in long fields and shown as doubles divided
 * by 100. FAMTransSumClient exposes only getters and turns its cent totals into an opening
 * balance, a movement and a new balance.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.DataModel;
using Torlatec.ClientTools;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "FAMTrans")]
    public class FAMTransClient : GLTransClient, TorlatecChildEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// The master counts as set once an asset number is held in _DCAccount.
        /// </summary>
        public bool MasterIsSet() { return _DCAccount != null; }
        public Type GetMaster() { return typeof(FAM); }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // CompanyId is always copied. Account and type are set only when the master is a FAM.
            _CompanyId = MasterEntity.CompanyId; FAM d = MasterEntity as FAM; if (d != null) { _DCAccount = d._Asset; _DCType = GLTransRefType.Asset; }
        }
        public override Type BaseEntityType() { return typeof(FAMTrans); }

        [ForeignKey(ForeignKeyTable = typeof(FAM)), Key]
        [Display(Name = "Asset", ResourceType = typeof(FamText))]
        public string Asset
        {
            get { return _DCAccount; }
            // Setting the asset also sets the reference type, so any value written here is tagged
            // as an asset account.
            set
            {
                _DCAccount = value;
                _DCType = GLTransRefType.Asset;

                NotifyPropertyChanged("Asset");
                // AssetName is worked out from _DCAccount, so it is announced as changed too.
                NotifyPropertyChanged("AssetName");
            }
        }

        [Display(Name = "AssetName", ResourceType = typeof(FamText)), NoSQL]
        public string AssetName { get { return ClientHelper.GetName(_CompanyId, typeof(FAM), _DCAccount); } }

        [AppEnum(EnumName = "FAMTransCodes")]
        [Display(Name = "AssetPostType", ResourceType = typeof(GLDailyJournalLineText))]
        public string AssetPostType
        {
            // The stored enum value is an index into the FAMTransCodes list, which gives the
            // display text.
            get { return AppEnums.FAMTransCodes.ToString((int)_AssetPostType); }
            set
            {
                // A null value is ignored, so the post type keeps its previous value.
                if (value == null) return;
                _AssetPostType = (FAMTransCodes)AppEnums.FAMTransCodes.IndexOf(value);
                NotifyPropertyChanged("AssetPostType");
            }
        }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double AmountPrimo
        {
            // Cents to units: 12345 gives 123.45.
            get { return ((double)_AmountCent) / 100d; }
            set
            {
                var conv = value * 100d;
                // 123.45 becomes 12345.0 before NumberConvert.ToLong turns it into the stored
                // cents.
                _AmountCent = NumberConvert.ToLong(conv);
                NotifyPropertyChanged("AmountPrimo");
            }
        }

        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DatePrimo { get { return _Date; } set { _Date = value; NotifyPropertyChanged("DatePrimo"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private class FAMTrans
        {
        }
    }

    /// <summary>
    /// The summary cannot be inserted, updated or backed up.
    /// </summary>
    [ClientTable(LabelKey = "FAMTransSum", Backup = false, CanInsert = false, CanUpdate = false)]
    public class FAMTransSumClient : FAMTransSum
    {
        [ForeignKey(ForeignKeyTable = typeof(FAM))]
        [Display(Name = "Asset", ResourceType = typeof(FamText))]
        public string Asset { get { return _Asset; } }

        [Display(Name = "AssetName", ResourceType = typeof(FamText)), NoSQL]
        public string AssetName { get { return ClientHelper.GetName(_CompanyId, typeof(FAM), _Asset); } }

        [AppEnum(EnumName = "FAMTransCodes")]
        [Display(Name = "AssetPostType", ResourceType = typeof(GLDailyJournalLineText))]
        public string AssetPostType
        {
            get { return AppEnums.FAMTransCodes.ToString((int)_AssetPostType); }
        }

        [Display(Name = "Primo", ResourceType = typeof(GLDailyJournalText))]
        public double Primo { get { return ((double)_Primo) / 100d; } }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount { get { return ((double)_Amount) / 100d; } }

        /// <summary>
        /// New balance is the opening plus the movement, worked in double: 10000 and 2550 cents
        /// give 125.5.
        /// </summary>
        [Display(Name = "NewBalance", ResourceType = typeof(GLTableText))]
        public double Sum { get { return ((double)_Primo + _Amount) / 100d; } }

        [Reporting]
        public FamClient AssetRef { get { return ClientHelper.GetRefClient<FamClient>(_CompanyId, typeof(FAM), _Asset); } }

        /// <summary>
        /// Returns the row itself, so calculated properties can be read off the same object.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
