using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project work space. Number, Name and PropertyChanged come from DCOrderGroup.
    /// </summary>
    [ClientTable(LabelKey = "PrWorkSpace")]
    public class PrWorkSpaceClient : PrWorkSpace
    {
    }
}
