using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side sales offer (quotation) header. The bindable order fields come from DCOrder.
    /// </summary>
    [ClientTable(LabelKey = "Offers")]
    public class DebtorOfferClient : DebtorOffer, IdKey, TorlatecBaseEntity
    {
    }
}
