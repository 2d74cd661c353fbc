/*
 * Price list subtype whose type code 1 gives InvPriceList's debtor class id and cache type.
 */
using Torlatec.Common;

namespace Torlatec.DataModel
{
public class DebtorPriceList:InvPriceList, IdKey, IRowId
    {
        public override byte __DCType() { return 1; }
        public override System.Type BaseEntityType() { return typeof(DebtorPriceList); }}
}
