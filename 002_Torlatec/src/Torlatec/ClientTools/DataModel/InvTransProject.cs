/*
 * Shows inventory transactions as project item consumption under the Transaction document type;
 * rows can be updated but not inserted or deleted.
 */
using Torlatec.DataModel;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "ItemConsumptionProject", CanDelete = false, CanUpdate = true, CanInsert = false, Backup = false)]
    public class InvTransProject : InvTransClient
    {
        public override byte __DCType() { return (byte)DCType.Transaction; }
    }
}
