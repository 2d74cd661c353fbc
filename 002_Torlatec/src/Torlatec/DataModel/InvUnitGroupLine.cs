/*
 * Holds one conversion line of a unit group: a factor between a from-unit and a to-unit. The line
 * belongs to its group by key string, which SetMaster copies from the master InvUnitGroup.
 * Equality and hashing use that key together with the two units. saveFields and loadFields stream
 * the four values in the same fixed order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torlatec.Common;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvUnitGroupLine : TorlatecChildEntity
    {
        int _CompanyId;

        public string? _UnitGroup;
        public double _Factor;
        public byte _FromUnit;
        public byte _ToUnit;
        public bool MasterIsSet() { return Streaming.HasValue(_UnitGroup); }
        public Type GetMaster() { return typeof(InvUnitGroup); }
        /// <summary>
        /// The company is copied from any master, but the key only from an InvUnitGroup. For other
        /// master types, MasterIsSet stays false unless a key was already set.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvUnitGroup m) {
                _UnitGroup = m._UnitGroup;
            }
        }

        public System.Type BaseEntityType() { return typeof(InvUnitGroupLine); }

        /// <summary>
        /// Only this instance's key decides the path. With a key, lines match on group, from-unit
        /// and to-unit, and _Factor is ignored; without one, only the same instance matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oTyped = obj as InvUnitGroupLine;
            if (oTyped != null && Streaming.HasValue(_UnitGroup))
                return (_UnitGroup == oTyped._UnitGroup && _FromUnit == oTyped._FromUnit && _ToUnit == oTyped._ToUnit);
            return object.ReferenceEquals(this, oTyped);
        }

        public override int GetHashCode()
        {
            return (Util.GetHashCode(_UnitGroup) * Util.GetHashCode(_FromUnit) * Util.GetHashCode(_ToUnit));
        }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 227; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_UnitGroup, w);
            w.write(_FromUnit);
            w.write(_ToUnit);
            w.write(_Factor);
        }
        /// <summary>
        /// Reads group, from-unit, to-unit and factor in the order saveFields writes them; a
        /// version other than 1 throws VersionException.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                throw new Common.VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _UnitGroup = Streaming.ReadKeyStr(r, typeof(InvUnitGroup));
            _FromUnit = r.readByte();
            _ToUnit = r.readByte();
            _Factor = r.readDouble();
        }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
