/*
 * Holds one company's quantity, cost and sales figures for a date, item and account as a
 * streamable entity with class id 131. The entity can only be read, never written: saveFields does
 * nothing, and loadFields decodes the version 1 layout.
 */
using System;
using Torlatec.ClientTools;
using Torlatec.DataModel;
using Torlatec.Common;

namespace ZenmeTor.Inventory
{
    public class Statistick : TorlatecStreamableEntity
    {
        public int _CompanyId;
        public DateTime _Date;
        public String _Item;
        public String _Account;
        public double _Qty;
        public double _Cost;
        public double _Sales;

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 131;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // not in use
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            switch (SavedWithVersion)
            {
                case 1:
                    // The company id comes from the reader itself, not from the stream.
                    _CompanyId = r.CompanyId;
                    _Qty = r.readDouble();
                    _Cost = Streaming.readMoney(r);
                    _Sales = Streaming.readMoney(r);
                    // The flag byte sets which optional fields follow. The date is read only when
                    // the byte is exactly 1. Item and account are read when bits 2 and 4 are set.
                    byte flags = r.readByte();
                    if (flags == 1)
                        _Date = Streaming.readSmallDate(r);
                    if ((flags & 2) != 0)
                        _Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
                    if ((flags & 4) != 0)
                        _Account = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Debtor));
                    break;
                // Any saved version other than 1 raises a VersionException instead of leaving the
                // fields half-filled.
                default:
                    throw new VersionException(this, SavedWithVersion);
            }
        }
    }
}
