using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Tells TorlatecMasterDetail.loadFields (through CustomReader.clientParm) which classes to
    /// build for the master record and its detail records.
    /// </summary>
    public class MasterDetailParm
    {
        public Type MasterType;
        public Type ChildType;
    }
}
