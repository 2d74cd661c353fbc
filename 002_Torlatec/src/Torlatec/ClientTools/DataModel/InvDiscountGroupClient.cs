using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side item discount group. Number, Name and PropertyChanged come from DCOrderGroup.
    /// </summary>
    [ClientTable(LabelKey = "InvDiscountGroup")]
    public class InvDiscountGroupClient : InvDiscountGroup
    {
    }
}
