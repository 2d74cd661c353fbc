using System.Xml.Serialization;
using System;
using Torlatec.Common;
#if SILVERLIGHT
using System.Windows;
using Torlatec.Common.Utility;
#elif !SILVERLIGHT
using System.ServiceModel;
#endif

namespace Torlatec.DataModel
{
    public class PartnerDLLShare : CompanyShare, TorlatecChildEntity
    {
        internal override byte __TableType() { return 1; }
        public Type BaseEntityType() { return typeof(PartnerDLLShare); }
        public Type GetMaster()
        {
            return typeof(PartnerDLL);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _SharedFromCompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as PartnerDLL;
            if (m != null)
                _RowId = m.RowId;
        }
    }
}
