using System;
using Torlatec.Common;
using System.Xml.Serialization;

#if !SILVERLIGHT
using System.ServiceModel;
#endif

namespace Torlatec.DataModel
{
    /// <summary>
    /// CompanySetup is the base for the setup records held per company
    /// </summary>
    public abstract class CompanySetup : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASS_ID = 147;

        int _CompanyId;
        int _RowId;
        /// <summary>Language of the setup</summary>
        public Language _Language;
        /// <summary>Name of the setup</summary>
        public string _Name;
        protected internal byte[] _Data;
        protected internal byte _SubType;
        protected internal short _Flags;

        public abstract byte __SetupType();
        public Type BaseEntityType() { return typeof(CompanySetup); }

        #region Equals
        public override bool Equals(object obj)
        {
            var b = obj as CompanySetup;
            if ((b != null) && (b._RowId != 0 || _RowId != 0))
                return (_RowId == b._RowId);

            return ((object)this == (object)b);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }
        #endregion

        /// <summary>if true: the setup is the default</summary>
        public bool _Default { get { return (_Flags & 0x01) != 0; } set { _Flags = (short)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }

        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 78)
                return 3;
            if (ClientAPIVersion >= 45)
                return 2;
            return 1;
        }

        public int ClassId() { return CLASS_ID; }

        public virtual void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            w.write(__SetupType());
            w.write(_SubType);
            if (SaveVersion >= 3)
                StreamingManager.writeShortId(_Flags, w);
            else
                w.write((byte)_Flags);
            Streaming.writeString(_Name, w);
            w.write((byte)_Language);
            Streaming.writeBytes(_Data, w);
        }

        public virtual void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            if (r.readByte() != __SetupType())
                VersionException.Exit(this, SavedWithVersion);
            _SubType = r.readByte();
            if (SavedWithVersion >= 3)
                _Flags = StreamingManager.readShortId(r);
            else
                _Flags = r.readByte();
            _Name = r.readString(30);
            _Language = (Language)r.readByte();
            _Data = Streaming.readBytes(r);
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
