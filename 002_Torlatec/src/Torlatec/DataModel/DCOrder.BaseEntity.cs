using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public abstract partial class DCOrder : TorlatecBaseEntity, IdKey
    {
        /// <summary>
        /// Table type for this order type, following the same __DCType mapping as ClassId (types 8
        /// and 9 stream as debtor and creditor orders). The subclasses return the same type from
        /// their own BaseEntityType.
        /// </summary>
        public Type BaseEntityType()
        {
            switch (__DCType())
            {
                case 2: case 9: return typeof(CreditorOrder);
                case 3: return typeof(DebtorOffer);
                case 4: return typeof(ProductionOrder);
                case 6: return typeof(ProjectInvoiceProposal);
            }
            return typeof(DebtorOrder);
        }
    }
}
