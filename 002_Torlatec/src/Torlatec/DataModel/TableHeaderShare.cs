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
    public class TableHeaderShare : CompanyShare, TorlatecChildEntity
    {
        internal override byte __TableType() { return 2; }
        public Type BaseEntityType() { return typeof(TableHeaderShare); }

        public Type GetMaster()
        {
            return typeof(TableHeader);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _SharedFromCompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as TableHeader;
            if (m != null)
                _RowId = m.RowId;
        }
    }
}
