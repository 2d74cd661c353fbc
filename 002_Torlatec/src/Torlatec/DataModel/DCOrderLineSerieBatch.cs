/*
 * Defines two streamable data entities that link order lines to serial/batch records and to
 * storage positions, plus two project-line subclasses. DCOrderLineSerieBatch is a child entity:
 * SetMaster fills its keys from either a DCOrderLine or an InvSerieBatch, and it counts as
 * attached only after both have been applied. In both streamable classes, Version picks a save
 * version from the client API version, saveFields writes the fields in a fixed order and
 * loadFields reads them back in the same order. Fields added in later versions are written and
 * read only when the version allows, so the writer and the reader must agree on the version or the
 * stream goes out of step.
 */
using System;
using System.Linq;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    public class DCOrderLineSerieBatch : TorlatecChildEntity, TorlatecStreamableEntity
    {
        int _CompanyId;
        int _OrderLineRowId;
        int _OrderRowId;
        int _InvSerieBatchRowId;
        string _Item;
        public string _Warehouse, _Location;
        public byte _DCType;
        public double _Qty;
        
        /// <summary>
        /// Both row ids come from different masters, so SetMaster must have been called once with a
        /// DCOrderLine and once with an InvSerieBatch before this returns true.
        /// </summary>
        public bool MasterIsSet() { return _InvSerieBatchRowId != 0 && _OrderLineRowId != 0; }
        public Type GetMaster() { return typeof(DCOrderLine); }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // The company is copied from any master, even one of neither expected type; in that
            // case nothing else changes.
            _CompanyId = MasterEntity.CompanyId;
            var linemaster = MasterEntity as DCOrderLine;
            if (linemaster != null)
            {
                _OrderLineRowId = linemaster.RowId;
                _OrderRowId = linemaster.OrderRowId;
                _DCType = linemaster.__DCType();
                // _Item is also written by the InvSerieBatch branch, so whichever master is
                // applied last decides its value.
                _Item = linemaster._Item;
                _Warehouse = linemaster._Warehouse;
                _Location = linemaster._Location;
            }
            else
            {
                var serieMaster = MasterEntity as InvSerieBatch;
                if (serieMaster != null)
                {
                    _InvSerieBatchRowId = serieMaster.RowId;
                    _Item = serieMaster._Item;
                }
            }
        }
                  
        public Type BaseEntityType() { return typeof(DCOrderLineSerieBatch); }

        public override bool Equals(object obj)
        { 
            var b = obj as DCOrderLineSerieBatch;
            // when creating new entity, then OrderLineRowId is 0, so reference base will do instead of just reading RowId
            if (b != null && b._OrderLineRowId != 0)
                return _InvSerieBatchRowId == b._InvSerieBatchRowId && _OrderLineRowId == b._OrderLineRowId; 
            return ReferenceEquals(this, b); 
        }
        public override int GetHashCode() { return ((_InvSerieBatchRowId+1) * _OrderLineRowId); }
        /// <summary>
        /// API below 77 gives version 2, 77 to 87 gives 3, and 88 or above gives 4; for example,
        /// API 80 saves with version 3.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 88)
            {
                if (ClientAPIVersion < 77)
                    return 2;
                return 3;
            }
            else
                return 4;
        }
        public int ClassId() { return 160; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_OrderRowId);
            w.writeNum(_OrderLineRowId);
            w.writeNum(_InvSerieBatchRowId);
            w.write(_DCType);
            // Version 3 and above store the quantity as a double. Version 2 passes Qty * 100 to
            // writeMoney (2.5 becomes 250), and loadFields divides by 100 to undo it.
            if (SaveVersion >= 3)
                StreamingManager.writeDouble(_Qty, w);
            else
                Streaming.writeMoney(_Qty * 100d, w);
            w.write(_Item);
            // Warehouse and location exist only in version 4 streams; loadFields leaves them unset
            // for older ones.
            if (SaveVersion >= 4)
            {
                w.write(_Warehouse);
                w.write(_Location);
            }
            // The trailing zero byte is consumed by r.Skip(1) at the end of loadFields, so both
            // sides must keep it.
            w.writeByte0();
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // The accepted range 2 to 4 is exactly what Version can return for this class.
            if (SavedWithVersion < 2 || SavedWithVersion > 4) VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _OrderRowId = (int)r.readNum();
            _OrderLineRowId = (int)r.readNum();
            _InvSerieBatchRowId = (int)r.readNum();
            _DCType = r.readByte();
            if (SavedWithVersion >= 3)
                _Qty = StreamingManager.readDouble(r);
            else
                _Qty = Streaming.readMoney(r)/100d;
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            if (SavedWithVersion >= 4)
            {
                _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
                _Location = r.readString();
            }
            r.Skip(1);
        }

        public DCOrderLineSerieBatch()
        {
        }

        /// <summary>
        /// The setter only takes effect while the company is 0, so once SetMaster or loadFields has
        /// set it, the property cannot change it.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int OrderLineRowId { get { return _OrderLineRowId; } }
        public int OrderRowId { get { return _OrderRowId; } }
        public int InvSerieBatchRowId { get { return _InvSerieBatchRowId; } }
        public string Item { get { return _Item; } }
    }

    public class DCOrderLineStorageRef : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public int _OrderNumber;
        int _CompanyId;
        int _OrderRowId;
        int _OrderLineRowId;
        public OrderType _DCType;
        public byte _MoveType;
        public DateTime _LineDate;
        public DateTime _OrderDeliveryDate;
        public string _Item;
        public double _Qty;
        public double _QtyDelivered;
        
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Warehouse;
        public string _Location;

        public Type BaseEntityType() { return typeof(DCOrderLineStorageRef); }
        /// <summary>
        /// Equality, and the hash code below, use only _OrderLineRowId; the other fields are
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as DCOrderLineStorageRef;
            if (b != null)
                return _OrderLineRowId == b._OrderLineRowId;
            return ReferenceEquals(this, b);
        }

        public override int GetHashCode()
        {
            return _OrderLineRowId;
        }

        /// <summary>
        /// API below 77 gives version 1, 77 to 86 gives 2, and 87 or above gives 3.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 87)
            {
                if (ClientAPIVersion < 77)
                    return 1;
                return 2;
            }
            else
                return 3;
        }
        public int ClassId() { return 223; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_OrderRowId);
            w.writeNum(_OrderLineRowId);
            w.writeNum(_OrderNumber);
            w.write(_MoveType);
            // Both dates are written only from version 3, in delivery-date-then-line-date order,
            // matching loadFields.
            if (SaveVersion >= 3)
            {
                Streaming.writeSmallDate(_OrderDeliveryDate, w);
                Streaming.writeSmallDate(_LineDate, w);
            }
            w.write((byte)_DCType);
            // loadFields reads these two quantities back with readNum and divides each by 10000.
            Streaming.writeMoney(_Qty * 100, w);
            Streaming.writeMoney(_QtyDelivered * 100, w);
            Streaming.writeString(_Item, w);
            int v;
            // v is the position of the highest non-null variant, not the number of set variants.
            // If only _Variant3 is set, v is 3, and _Variant1 and _Variant2 are still written,
            // though null, so the positions line up on load.
            if (_Variant5 != null)
                v = 5;
            else if (_Variant4 != null)
                v = 4;
            else if (_Variant3 != null)
                v = 3;
            else if (_Variant2 != null)
                v = 2;
            else if (_Variant1 != null)
                v = 1;
            else
                v = 0;
            // The count byte lets loadFields stop after the last variant that was written.
            w.write((byte)v);
            if (v >= 1)
            {
                Streaming.writeString(_Variant1, w);
                if (v >= 2)
                {
                    Streaming.writeString(_Variant2, w);
                    if (v >= 3)
                    {
                        Streaming.writeString(_Variant3, w);
                        if (v >= 4)
                        {
                            Streaming.writeString(_Variant4, w);
                            if (v >= 5)
                                Streaming.writeString(_Variant5, w);
                        }
                    }
                }
            }
            // With no warehouse, a single zero byte takes its place and the location is not
            // written; loadFields reads a location only when the warehouse it reads back is
            // non-null.
            if (!string.IsNullOrEmpty(_Warehouse))
            {
                Streaming.writeString(_Warehouse, w);
                Streaming.writeString(_Location, w);
            }
            else
                w.writeByte0();
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // The accepted range 1 to 3 matches the versions Version can return.
            if (SavedWithVersion < 1 || SavedWithVersion > 3) VersionException.Exit(this, SavedWithVersion);
            
            _CompanyId = r.CompanyId;
            _OrderRowId = (int)r.readNum();
            _OrderLineRowId = (int)r.readNum();
            _OrderNumber = (int)r.readNum();
            _MoveType = r.readByte();
            if (SavedWithVersion >= 3)
            {
                _OrderDeliveryDate = Streaming.readSmallDate(r);
                _LineDate = Streaming.readSmallDate(r);
            }
            _DCType = (OrderType)r.readByte();
            _Qty = (double)r.readNum() / 10000d;
            _QtyDelivered = (double)r.readNum() / 10000d;
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            // All variants are reset first so that those beyond the stored count come out null
            // instead of keeping earlier values.
            _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;

            int v;
            // Version 1 streams carry no count byte and are read as holding exactly two variants.
            if (SavedWithVersion >= 2)
                v = r.readByte();
            else
                v = 2;
            if (v >= 1)
            {
                _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                if (v >= 2)
                {
                    _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                    if (v >= 3)
                    {
                        _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                        if (v >= 4)
                        {
                            _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                            if (v >= 5)
                                _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                        }
                    }
                }
            }
            _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
            if (_Warehouse != null)
                _Location = r.readString(_Location);
            else
                _Location = null;
        }
        /// <summary>
        /// As with DCOrderLineSerieBatch, the company can be set only while it is still 0.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int OrderRowId { get { return _OrderRowId; } }
        public int OrderLineRowId { get { return _OrderLineRowId; } }
    }

    /// <summary>
    /// Listing TorlatecChildEntity again maps the interface onto these hiding members. Calls through
    /// the interface get this class's master and type, while calls through a DCOrderProjectLine
    /// reference get the base versions.
    /// </summary>
    public class ProjectInvoiceProjectLine : DCOrderProjectLine, TorlatecChildEntity
    {
        public const int CLASS_ID = 246;
        public override byte __DCType() { return 6; }
        public new Type BaseEntityType() { return typeof(ProjectInvoiceProjectLine); }
        public new Type GetMaster() { return typeof(ProjectInvoiceProposal); }
    }
    /// <summary>
    /// The same interface remapping as ProjectInvoiceProjectLine applies here: through
    /// TorlatecChildEntity the master is DebtorOrder and the base entity type is this class, and
    /// __DCType reports 1 instead of 6.
    /// </summary>
    public class DebtorOrderProjectLine : DCOrderProjectLine, TorlatecChildEntity
    {
        public const int CLASS_ID = 245;
        public override byte __DCType() { return 1; }
        public new Type BaseEntityType() { return typeof(DebtorOrderProjectLine); }
        public new Type GetMaster() { return typeof(DebtorOrder); }
    }
}
