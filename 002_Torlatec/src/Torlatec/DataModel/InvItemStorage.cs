/*
 * Holds one stock row for an item, keyed by item, warehouse, location and up to five variants,
 * with on-hand, reserved and ordered quantities and minimum and maximum stock levels. It is a
 * child of InvItem: SetMaster copies the company and item from the master. Streaming is compact. A
 * flag word marks which optional fields follow, and the writer's and reader's clientParm carry the
 * previous row. From version 5, a row that repeats the previous row's item omits it. Rows must
 * therefore be loaded on one reader, in the order they were saved.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    public class InvItemStorage : TorlatecChildEntity
    {
        public const int CLASSID = 134;
         
        
        int _CompanyId;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Item;
        public string _Warehouse;
        public string _Location;
        public double _Qty;
        public double _QtyReserved;
        public double _QtyOrdered;
        
        public double _MinStockLevel;
        public double _MaxStockLevel;
        
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Item);
        }
        
        public Type GetMaster()
        {
            return typeof(InvItem);
        }

        /// <summary>
        /// The company id is assigned directly, bypassing the set-once CompanyId setter. The item
        /// is copied only when the master is an InvItem.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvItem x) this._Item = x._Item;
        }
        
        public Type BaseEntityType()
        {
            return typeof(InvItemStorage);
        }
        
        public override bool Equals(object obj)
        {
            var other = obj as InvItemStorage;
            // Rows compare on all eight key fields only when the other row has an item. Otherwise
            // base.Equals decides.
            if (other != null && Streaming.HasValue(other._Item)) {
                return _Item == other._Item && _Warehouse==other._Warehouse && _Location==other._Location && 
                        _Variant1 == other._Variant1 && _Variant2 == other._Variant2 && _Variant3 == other._Variant3 && _Variant4 == other._Variant4 && _Variant5 == other._Variant5;
            }
            return base.Equals(obj);
        }
        
        public override int GetHashCode()
        {
            // Multiplies the hashes of the eight fields that Equals compares, so rows that match
            // on those fields hash alike.
            return Util.GetHashCode(_Item) * Util.GetHashCode(_Warehouse) * Util.GetHashCode(_Location) *
                   Util.GetHashCode(_Variant1) * Util.GetHashCode(_Variant2) * Util.GetHashCode(_Variant3) * Util.GetHashCode(_Variant4) * Util.GetHashCode(_Variant5);
        }
        
        public int Version(int ClientAPIVersion)
        {
            // Client API 88 or later gets version 5, 77 to 87 gets version 4, and anything older
            // gets version 3. For example, 80 gives 4.
            return ClientAPIVersion >= 88 ? 5 : ClientAPIVersion >= 77 ? 4 : 3;
        }
        
        public int ClassId()
        {
            return CLASSID;
        }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int flags;
            var prevStorage = w.clientParm as InvItemStorage;
            // This row becomes the previous row for the next saveFields call on the same writer.
            w.clientParm = this;
            if (prevStorage != null) {
                // Bit 0x100 means the item key is written. It is always set for the first row, and
                // after that only when the item differs from the previous row's item.
                flags = prevStorage._Item != _Item ? 0x100 : 0;
            }
            else
                flags = 0x100;
            if (_Warehouse!=null) {
                flags |= 0x1;
                // A location is flagged only together with a warehouse, so a location without a
                // warehouse is not streamed.
                if (_Location != null)
                    flags |= 0x2;
            }
            if (_Item != null) {
                // Bit 0x20 (variants present) is set only when the item is non-null and at least
                // one variant is non-null.
                if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                    flags |= 0x20;
            }
            if (_Qty != 0d)
                flags |= 0x4;
            if (_QtyReserved != 0d)
                flags |= 0x8;
            if (_QtyOrdered != 0d)
                flags |= 0x10;
            if (Streaming.HasValue(_MinStockLevel))
                flags |= 0x40;
            if (Streaming.HasValue(_MaxStockLevel))
                flags |= 0x80;
            // Before version 5 the flags fit in one byte, so 0x100 is dropped and the item is
            // always written instead.
            if (SaveVersion >= 5) w.writeNum(flags); else w.writeByte((byte)flags);
            if ((flags & 0x100) != 0 || SaveVersion < 5)
                w.write(_Item);
            if ((flags & 0x1) != 0)
                w.writeNotNullStr(_Warehouse);
            if ((flags & 0x2) != 0)
                w.writeNotNullStr(_Location);
            if ((flags & 0x20) != 0) {
                int variants;
                // The count is the position of the highest non-null variant, and the variants
                // below it are written too. For example, if only _Variant3 is set, the count is 3
                // and variants one to three are written.
                if (_Variant5 != null)
                    variants = 5;
                else if (_Variant4 != null)
                    variants = 4;
                else if (_Variant3 != null)
                    variants = 3;
                else if (_Variant2 != null)
                    variants = 2;
                else if (_Variant1 != null)
                    variants = 1;                
                else
                    variants = 0;   
                // Versions below 4 store no count and always carry exactly two variants, so the
                // third to fifth variants are not streamed.
                if (SaveVersion >= 4)
                    w.writeByte((byte)variants);
                else
                    variants = 2;
                if (variants >= 1) {
                    Streaming.writeString(_Variant1, w);
                    if (variants >= 2) {
                        Streaming.writeString(_Variant2, w);
                        if (variants >= 3) {
                            Streaming.writeString(_Variant3, w);
                            if (variants >= 4) {
                                Streaming.writeString(_Variant4, w);
                                if (variants >= 5) {
                                    Streaming.writeString(_Variant5, w);
                                }
                            }
                        }
                    }
                }
            }
            if ((flags & 0x4) != 0)
                Streaming.writeMoney(_Qty*100, w);
            if ((flags & 0x8) != 0)
                Streaming.writeMoney(_QtyReserved*100, w);
            if ((flags & 0x10) != 0)
                Streaming.writeMoney(_QtyOrdered*100, w);
            // Stock levels are written unscaled with writeMoneyNotNull and read back with
            // readMoney32.
            if ((flags & 0x40) != 0)
                Streaming.writeMoneyNotNull(_MinStockLevel, w);
            if ((flags & 0x80) != 0)
                Streaming.writeMoneyNotNull(_MaxStockLevel, w);
        }
        
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Versions 3 to 5 are accepted, which covers every value Version can return.
            if (SavedWithVersion < 3 || SavedWithVersion > 5) 
                VersionException.Exit(this, SavedWithVersion);
            var prevStorage = r.clientParm as InvItemStorage;
            r.clientParm = this;
            this._CompanyId = r.CompanyId;
            int flags;
            if (SavedWithVersion >= 5)
                flags = (int)r.readNum();
            else
                flags = (int)r.readByte() | 0x100;
            if ((flags & 0x100) != 0)
                this._Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            else
            {
                // Without the item bit, the key comes from the previous row on this reader, so
                // that row must exist.
                this._Item = prevStorage._Item;
            }
            if ((flags & 0x1) != 0)
            {
                this._Warehouse = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvWarehouse));
                if ((flags & 0x2) != 0)
                {
                    this._Location = r.readString(_Location);
                }
                else
                {
                    this._Location = null;
                }
            }
            else
            {
                // With no warehouse in the stream, both warehouse and location are cleared.
                this._Warehouse = this._Location = null;
            }
            // Variants and quantities are reset first, so a field absent from the stream ends as
            // null or zero rather than keeping an earlier value.
            this._Variant1 = this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
            if ((flags & 0x20) != 0)
            {
                int variants;
                if (SavedWithVersion >= 4)
                    variants = r.readByte();
                else
                    variants = 2;
                if( variants >= 1) {
                    this._Variant1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant1));
                    if (variants >= 2) {
                        this._Variant2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant2));
                        if (variants >= 3) {
                            this._Variant3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant3));
                            if (variants >= 4) {
                                this._Variant4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant4));
                                if (variants >= 5) {
                                    this._Variant5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant5));
                                }
                            }
                        }
                    }
                }
            }
            this._Qty = this._QtyReserved = this._QtyOrdered = 0d;
            if ((flags & 0x4) != 0)
                this._Qty = Streaming.readMoney(r)/100;
            if ((flags & 0x8) != 0)
                this._QtyReserved = Streaming.readMoney(r)/100;
            if ((flags & 0x10) != 0)
                this._QtyOrdered = Streaming.readMoney(r)/100;
            if ((flags & 0x40) != 0)
                this._MinStockLevel = Streaming.readMoney32(r);
            else
                this._MinStockLevel = 0d;
            if ((flags & 0x80) != 0)
                this._MaxStockLevel = Streaming.readMoney32(r);
            else
                this._MaxStockLevel = 0d;
        }
        
        public InvItemStorage()
        {

        }
        
        public int CompanyId {
            get { return this._CompanyId; }
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
    }
}
