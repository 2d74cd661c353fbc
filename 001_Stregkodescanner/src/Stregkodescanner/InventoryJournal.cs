using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;

namespace Stregkodescanner
{
    /// <summary>
    /// Collects the counted lines of one inventory journal in memory; nothing reaches the server
    /// until Complete. The scans are also kept in BackupItemList, which is saved in the setting
    /// "BackupItemList" as JSON on every change, so unfinished scans survive a restart.
    /// </summary>
    public class InventoryJournal
    {
        /// <summary>
        /// The item catalog; a scanned EAN is stored on the line as its item number.
        /// </summary>
        public InvItemClient[] items;

        InvJournalClient journalHeader;
        List<InvJournalLineClient> lines = new List<InvJournalLineClient>();
        List<LineItem> backupItemList;

        /// <summary>
        /// The saved backup is read here, so the list is there before Load. An empty setting ("")
        /// is an empty list.
        /// </summary>
        public InventoryJournal()
        {
            var json = Common.GetSetting("BackupItemList");
            backupItemList = string.IsNullOrEmpty(json) ? new List<LineItem>() : JsonConvert.DeserializeObject<List<LineItem>>(json);
        }

        /// <summary>
        /// The list shown by the scan screen; the screen's adapter adds and removes the rows itself
        /// (AddLine and RemoveAt do not), and the journal saves the list after each change.
        /// </summary>
        public List<LineItem> BackupItemList
        {
            get { return backupItemList; }
            set
            {
                backupItemList = value ?? new List<LineItem>();
                SaveBackup();
            }
        }

        /// <summary>
        /// The journal name; IJS pairs a journal with the warehouse of the same code, so this is
        /// also the warehouse the lines are counted in.
        /// </summary>
        public string JournalHeaderName { get { return journalHeader?.Journal; } }

        public int LineCount { get { return lines.Count; } }

        public void Load(string journal)
        {
            var where = new List<PropValuePair>
            {
                PropValuePair.GenereteWhereElements(nameof(InvJournalClient.Journal), journal, CompareOperator.Equal)
            };
            journalHeader = Common.CApi.Query<InvJournalClient>(where).Result.FirstOrDefault();
        }

        public void ClearLines()
        {
            lines.Clear();
        }

        /// <summary>
        /// Adds a counted line for the logged-in user's employee. The line with the same position
        /// in BackupItemList is already there (the adapter adds it first), so the list is only
        /// saved, not appended to.
        /// </summary>
        public ErrorCodes AddLine(string item, double qty, string warehouse, string location = null)
        {
            var invItem = items?.FirstOrDefault(i => i.Item == item || i.EAN == item);

            var line = new InvJournalLineClient
            {
                Date = DateTime.Now,
                Item = invItem != null ? invItem.Item : item,
                Qty = qty,
                Warehouse = warehouse,
                Employee = Common.Employee?.Number
            };
            // Warehouse clears Location when set, so the location goes in after it.
            line.Location = location;

            lines.Add(line);
            SaveBackup();

            return ErrorCodes.Succeeded;
        }

        /// <summary>
        /// Position is the adapter position, which has already removed its row from BackupItemList.
        /// </summary>
        public void RemoveAt(int position)
        {
            lines.RemoveAt(position);
            SaveBackup();
        }

        /// <summary>
        /// Inserts the lines into the loaded journal. With clearLines the lines are dropped after
        /// a successful insert, so a second Complete sends nothing twice.
        /// </summary>
        public ErrorCodes Complete(bool clearLines)
        {
            if (journalHeader == null)
                return ErrorCodes.CouldNotFind;

            if (lines.Count == 0)
                return ErrorCodes.EmptyTransactionNotAllowed;

            foreach (var line in lines)
                line.SetMaster(journalHeader);

            var result = Common.CApi.Insert(lines).Result;

            if (result == ErrorCodes.Succeeded && clearLines)
                lines.Clear();

            return result;
        }

        void SaveBackup()
        {
            Common.SaveSetting("BackupItemList", JsonConvert.SerializeObject(backupItemList));
        }
    }
}
