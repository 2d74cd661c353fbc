/*
 * Holds one project totals record that is filled from a stream: company id, quantity, cost and
 * sales amounts, project and project category keys, and a category type.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;

namespace ZenmeTor.Project
{
    public class ProjectTotals : TorlatecStreamableEntity
    {
        public int _CompanyId; public double _Qty; public double _Cost; public double _Sales; public string _Project; public string _PrCategory; public CategoryType _CatType;
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 0x1AF;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any saved version other than 1 goes to VersionException.Exit instead of being read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            // Fields must be read in exactly this order: three money values, then the project and
            // category key strings, then one byte cast to CategoryType.
            _Qty = StreamingManager.readMoney(r);
            _Cost = StreamingManager.readMoney(r);
            _Sales = StreamingManager.readMoney(r);
            _Project = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Project));
            _PrCategory = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.PrCategory));
            _CatType = (CategoryType)r.readByte();
        }
    }
}
