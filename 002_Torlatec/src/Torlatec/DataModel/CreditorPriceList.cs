/*
 * Price list subtype whose type code 2 selects InvPriceList's creditor class id and cache type.
 */
using Torlatec.Common;

namespace Torlatec.DataModel
{
public class CreditorPriceList:InvPriceList, IdKey, IRowId
    {
        public override byte __DCType() { return 2; }
        public override System.Type BaseEntityType() { return typeof(CreditorPriceList); }}
}
