using System;
using System.Xml.Serialization;
using Torlatec.Common;
#if !SILVERLIGHT
using System.ServiceModel;
#endif

namespace Torlatec.DataModel
{
	/// <summary>
	/// DocumentEnvelope is a simplified version of Document - only holding RowId, _Fileextension, _Content and _Text.
	/// </summary>
    public class DocumentEnvelope : TorlatecStreamableEntity
    {
        int _RowId;
        /// <summary>Fileextension</summary>
        public FileextensionsTypes _Fileextension;
        /// <summary>Content-type of the document.</summary>
        public ContentTypes _Content;
        /// <summary>Text of the document</summary>
        public string _Text;

        public DocumentEnvelope() { }
        public DocumentEnvelope(Document doc) {
            _RowId = doc.RowId;
            _Fileextension = doc._Fileextension;            
            _Content = doc._Content;
            _Text = doc._Text;
        }

        public int RowId
        {
            get { return _RowId; }
            set
            {
                _RowId = value;
            }
        }

        #region Equals
        public override bool Equals(object obj)
        {
            var b = obj as DocumentEnvelope;
            if ((b != null) && (b._RowId != 0 || _RowId != 0))
                return (_RowId == b._RowId);
            return ((object)this == (object)b);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }
        #endregion

        public int Version(int ClientAPIVersion) { return 2; }
        public Type BaseEntityType() { return typeof(DocumentEnvelope); }
        public int ClassId() { return 166; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.writeByte((byte)_Fileextension);
            Streaming.writeString(_Text, w);
            w.writeByte((byte)_Content);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion>2)
                VersionException.Exit(this, SavedWithVersion);
            _RowId = (int)r.readNum();
            _Fileextension = (FileextensionsTypes)r.readByte();
            _Text = r.readString();
            if (SavedWithVersion >= 2)
                _Content = (ContentTypes)r.readByte();
        }

    }

}
