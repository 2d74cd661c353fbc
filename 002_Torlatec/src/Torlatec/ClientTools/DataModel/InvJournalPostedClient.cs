/*
 * Presents posted inventory journal records as read-only rows. The ClientTable attribute disallows
 * insert, update and delete, and every property except Transactions has only a getter over fields
 * of InvJournalPosted. Timestamps are converted to local time on read, and the journal key and
 * master journal are resolved from _JournalId through ClientHelper. InvJournalPostedClientSort
 * orders these records by RowId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel
{
    public class InvJournalPostedClientSort : IComparer
    {
        public int Compare(object x, object y)
        {
            // Both casts throw if either argument is not an InvJournalPosted.
            var a = (InvJournalPosted)x;
            var b = (InvJournalPosted)y;
            // Subtracting a from b sorts in descending RowId order. For a=5 and b=9 the result is
            // 4, so a comes after b and the newest posting is listed first.
            return b.RowId - a.RowId;
        }
    }
    [ClientTable(LabelKey = "PostedJournals", CanDelete = false, CanUpdate = false, CanInsert = false)]
    public class InvJournalPostedClient : InvJournalPosted
    {
        #region Properties
        [Display(Name = "PostedOn", ResourceType = typeof(GLDailyJournalText))]
        public DateTime Posted { get { return _Posted.ToLocalTime(); } }

        [Display(Name = "PostedBy", ResourceType = typeof(GLDailyJournalText))]
        public string PostedBy { get { return _PostedBy; } }

        [Display(Name = "Deleted", ResourceType = typeof(GLDailyJournalText))]
        public DateTime? Deleted => _Deleted == DateTime.MinValue ? (DateTime?)null : _Deleted.ToLocalTime();

        [Display(Name = "DeletedBy", ResourceType = typeof(GLDailyJournalText))]
        public string DeletedBy { get { return _DeletedBy; } }

        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText))]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [Display(Name = "SeqNumber", ResourceType = typeof(GLDailyJournalText)), Key]
        public int InvJournalPostedId { get { return RowId; } }

        [Display(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText))]
        public string NumberSerie { get { return _NumberSerie; } }

        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher { get { return _Voucher; } }

        [Display(Name = "NumberOfLines", ResourceType = typeof(GLDailyJournalText))]
        public int Lines { get { return _Lines; } }

        [Display(Name = "Comment", ResourceType = typeof(GLDailyJournalText))]
        public string Comment { get { return _Comment; } }

        [Display(Name = "FromDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DateMin { get { return _DateMin; } }

        [Display(Name = "ToDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DateMax { get { return _DateMax; } }

        [Display(Name = "Journal", ResourceType = typeof(GLDailyJournalText))]
        public string Journal { get { return ClientHelper.GetKey(CompanyId, typeof(InvJournal), _JournalId); } }

        /// <summary>
        /// Transactions is a plain settable collection; nothing in this class fills it.
        /// </summary>
        public IEnumerable<InvTransClient> Transactions { get; set; }
        #endregion

        [Reporting]
        public InvJournalClient Master { get { return ClientHelper.GetRefClient<InvJournalClient>(CompanyId, typeof(InvJournal), _JournalId); } }
    }
}
