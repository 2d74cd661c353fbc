/*
 * DCOrder variant with class id 203 and type value 6, whose master type is Project; all other
 * behaviour is inherited from DCOrder.
 */
using System;

namespace Torlatec.DataModel
{
    public class ProjectInvoiceProposal : DCOrder
    {
        /// <summary>
        /// Class ID: 203
        /// </summary>
        public const int CLASSID = 203;

        public override byte __DCType() { return 6; }
        public Type BaseEntityType() { return typeof(ProjectInvoiceProposal); }
        public Type GetMaster() { return typeof(Project); }
    }
}
