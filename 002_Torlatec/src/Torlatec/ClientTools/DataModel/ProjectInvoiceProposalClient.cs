using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side invoice proposal on a project. The bindable order fields come from DCOrder.
    /// </summary>
    [ClientTable(LabelKey = "ProjectInvoiceProposal")]
    public class ProjectInvoiceProposalClient : ProjectInvoiceProposal, IdKey, TorlatecBaseEntity
    {
    }
}
