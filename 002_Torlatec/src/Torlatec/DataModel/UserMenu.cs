/*
 * Holds one menu entry as a streamable record keyed by RowId. saveFields and loadFields share one
 * field order, ending with the _Flags byte. The three booleans _Disable, _OpenNewWindow and
 * _Expanded are bits of that byte, so the byte is streamed whole rather than field by field.
 * CompanyId comes from the reader on load; otherwise it can be set through the property only while
 * it is 0. Equality and hashing use RowId.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// One entry of a user-defined menu: where it hangs (module node, ribbon menu, child node),
    /// its line number and prompt, and the control it opens with its arguments.
    /// </summary>
    public class UserMenu : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = 5003;

        int _CompanyId;
        /// <summary>
        /// Only the first assignment while the field is 0 takes effect; later ones are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public byte _MenuId;
        public byte _ModuleNode;
        public string _RibbonMenu;
        public string _ChildNode;
        public int _LineNumber;
        public string _Prompt;
        public byte _ControlType;
        public string _Control;
        public string _Args;
        public int _OpenInCompanyId;
        byte _Flags;

        /// <summary>
        /// Bit 0. The setter clears the bit and then sets it, keeping the other bits: with _Flags
        /// 6, setting true gives 7.
        /// </summary>
        public bool _Disable { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        /// <summary>
        /// Bit 1, set and cleared the same way.
        /// </summary>
        public bool _OpenNewWindow { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        /// <summary>
        /// Bit 2, set and cleared the same way.
        /// </summary>
        public bool _Expanded { get { return (_Flags & 4) != 0; } set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }

        public Type BaseEntityType() { return typeof(UserMenu); }

        public override bool Equals(object obj)
        {
            var m = obj as UserMenu;
            // A non-zero RowId on either side decides equality; two entries with RowId 0 are equal
            // only when they are the same instance.
            if (m != null && (m._RowId != 0 || _RowId != 0))
                return _RowId == m._RowId;
            return (object)this == m;
        }
        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.writeByte(_MenuId);
            w.writeByte(_ModuleNode);
            Streaming.writeString(_RibbonMenu, w);
            Streaming.writeString(_ChildNode, w);
            w.writeNum(_LineNumber);
            Streaming.writeString(_Prompt, w);
            w.writeByte(_ControlType);
            Streaming.writeString(_Control, w);
            Streaming.writeString(_Args, w);
            w.writeNum(_OpenInCompanyId);
            // The whole byte is written, so any bit set in _Flags survives a save and load.
            w.writeByte(_Flags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is read; any other version goes to VersionException.Exit first.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _MenuId = r.readByte();
            _ModuleNode = r.readByte();
            _RibbonMenu = Streaming.readString(r, 50);
            _ChildNode = Streaming.readString(r, 50);
            _LineNumber = (int)r.readNum();
            _Prompt = Streaming.readString(r, 50);
            _ControlType = r.readByte();
            _Control = Streaming.readString(r, 50);
            _Args = Streaming.readString(r, 1000);
            _OpenInCompanyId = (int)r.readNum();
            _Flags = r.readByte();
        }
    }
}
