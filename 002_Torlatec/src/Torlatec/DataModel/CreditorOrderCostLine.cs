/*
 * CreditorOrderCostLine is a cost line tied to either a CreditorOrderCost (through _CostGroup) or
 * a creditor order (through _OrderRowId). An option bit, a two-bit distribution choice and a
 * disable bit share _Flags. saveFields and loadFields stream the values in one order, and Version
 * picks layout 1 to 3.
 */
namespace Torlatec.DataModel
{
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

public class CreditorOrderCostLine : TorlatecChildEntity
{
    int _CompanyId;
    protected internal int _RowId;
    /// <summary>
    /// The creditor order's RowId, set by SetMaster. Equals uses it together with _RowId.
    /// </summary>
    int _OrderRowId;
    public string _CostGroup;
    public string _Item;
    public double _Amount;
    byte _Flags;
    public Currencies _Currency;
    public bool HasValues()
    {
        // A line has values once it points at an order or a cost group.
        return _OrderRowId != 0 || Streaming.HasValue(_CostGroup);
    }
    public bool MasterIsSet()
    {
        // Only the cost group counts here; a line tied to an order but with no group reports that
        // its master is not set.
        return Streaming.HasValue(_CostGroup);
    }
    public Type GetMaster() { return typeof(CreditorOrderCost); }
    /// <summary>
    /// A CreditorOrderCost gives the group code; a DCOrder counts only when its type is 2
    /// (creditor). Both branches reset _RowId to 0. For any other master only the company changes.
    /// </summary>
    public void SetMaster(TorlatecBaseEntity MasterEntity)
    {
        _CompanyId = MasterEntity.CompanyId;
        var offsetAccount = MasterEntity as CreditorOrderCost;
        if (offsetAccount != null)
        {
            _CostGroup = offsetAccount._Code;
            _RowId = 0;
        }
        else
        {
            var dcOrder = MasterEntity as DCOrder;
            if (dcOrder != null && dcOrder.__DCType() == 2) // this line is only for Creditor
            {
                _OrderRowId = dcOrder.RowId;
                _RowId = 0;
            }
        }
    }

    public Type BaseEntityType() { return typeof(CreditorOrderCostLine); }

    public override bool Equals(object obj)
    {
        var c = obj as CreditorOrderCostLine;
        if (c != null)
        {
            // Once either id is non-zero, both _RowId and _OrderRowId must match. GetHashCode uses
            // only _RowId, which equal lines share.
            if ((c._RowId!=0) || (_RowId != 0))
                return (_RowId == c._RowId) && (_OrderRowId == c._OrderRowId);
        }
        return (object)this == c;
    }
    public override int GetHashCode()
    {
        return _RowId;
    }
    public int Version(int ClientAPIVersion)
    {
        // E.g. client API 80 is not at least 85 but is at least 77, so it gets layout 2.
        if (ClientAPIVersion >= 85) return 3;
        if (ClientAPIVersion >= 77) return 2;
        return 1;
    }
    public int ClassId()
    {
        return 197;
    }

    public bool _IsPct { get { return (_Flags.Value() & 0x01) != 0; } set { _Flags = (byte)((_Flags.Value() & ~0x01) | (value ? 0x01 : 0x00)); } }
    /// <summary>
    /// Bits 1 and 2 of _Flags. The setter masks the value to 0 to 3 and shifts it left by one, so
    /// value 2 stores 0x04; the getter reverses this with (flags &amp; 0x06) &gt;&gt; 1.
    /// </summary>
    public DistributeType _Distribute
    {
        get { return (DistributeType)((_Flags.Value() & 0x06) >> 1); }
        set { _Flags = (byte)((_Flags.Value() & ~0x06) | ((int)value & 0x03) << 1); }
    }
    public bool _Disable { get { return (_Flags.Value() & 0x10) != 0; } set { _Flags = (byte)((_Flags.Value() & ~0x10) | (value ? 0x10 : 0x00)); } }

    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    public int RowId { get { return _RowId; } set { _RowId = value; } }
    public int OrderRowId { get { return _OrderRowId; } }
    public void saveFields(CustomWriter w, int SaveVersion)
    {
        w.writeNum(_RowId);
        w.writeNum(_OrderRowId);
        Streaming.writeMoney(_Amount, w);
        // Written with writeNum and read back with readByteNull at the same position.
        Streaming.writeNum(_Flags, w);
        w.write(_CostGroup);
        w.write((byte)_Currency);
        w.write(_Item);
    }
    public void loadFields(CustomReader r, int SavedWithVersion)
    {
        if (SavedWithVersion < 1 || SavedWithVersion > 3)
            VersionException.Exit(this, SavedWithVersion);

        _CompanyId = r.CompanyId;
        _RowId = (int)r.readNum();
        _OrderRowId = (int)r.readNum();
        _Amount = Streaming.readMoney(r);
        _Flags = Streaming.readByteNull(r);
        _CostGroup = Streaming.ReadKeyStr(r, typeof(CreditorOrderCost));
        // Currency is read only from layout 2 and the item only from layout 3; older layouts leave
        // them unchanged.
        if (SavedWithVersion >= 2)
            _Currency = (Currencies)r.readByte();
        if (SavedWithVersion >= 3)
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
    }
}
}
