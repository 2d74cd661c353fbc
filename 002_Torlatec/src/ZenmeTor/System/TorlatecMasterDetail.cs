using Torlatec.Common;

namespace ZenmeTor.System
{
    /// <summary>
    /// One master record with its detail records, as a master-detail query returns them. On the
    /// wire: the master as a single object, then the details as a list. The reader takes the
    /// classes to build from the MasterDetailParm passed as clientParm.
    /// </summary>
    public class TorlatecMasterDetail : TorlatecStreamableEntity
    {
        public TorlatecBaseEntity Master;
        public TorlatecBaseEntity[] Details;

        public int ClassId() { return 500; }

        public int Version(int ClientAPIVersion) { return 1; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.ToStream(Master);
            w.ToStream(Details);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            var parm = (MasterDetailParm)r.clientParm;
            Master = (TorlatecBaseEntity)r.ToObject(parm.MasterType);
            Details = (TorlatecBaseEntity[])r.ToArray(parm.ChildType);
        }
    }
}
