/*
 * Defines a withholding code for a country, made of a country byte, a row number, a short code and
 * a name. Key access goes through the code via KeyStr and the row number via RowId, while Equals
 * and GetHashCode combine the row number with the country. Notes and documents always read as
 * absent, and the four fields are streamed in one version.
 */
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <seealso cref="Torlatec.Common.TorlatecBaseEntity" />
    /// <seealso cref="Torlatec.Common.IRowId" />
    public class Withholding : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        /// <summary>
        /// Gets or sets the <see cref="IRowId.RowId"/> identifying the record
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (byte)value; } }

        /// <summary>
        /// Gets or sets the <see cref="IdKey.KeyStr"/> identifying the record
        /// </summary>
        public string KeyStr { get { return _Code; } set { _Code = value; } }

        public string KeyName { get { return _Name; } }

        public string PropertyOfKeyStr { get { return "Code"; } }

        private int _CompanyId;
        public byte _CountryId;
        /// <summary>
        /// _RowNo is a byte, so the RowId setter truncates: 300 becomes 44.
        /// </summary>
        public byte _RowNo;
        public string _Code;
        public string _Name;

        public System.DateTime UpdatedAt{ get; set; }

        /// <summary>
        /// Both attachment flags always read false, and their setters discard the value.
        /// </summary>
        public bool HasNotes { get { return false; } set { } }

        public bool HasDocs { get { return false; } set { } }

        public object Attachment { get; set; }

        public System.Type BaseEntityType() { return typeof(Withholding); }

        public override bool Equals(object obj)
        {
            var o = obj as Withholding;
            if (o != null)
                if (o._RowNo != 0 || _RowNo != 0)
                    return (_RowNo == o._RowNo && _CountryId == o._CountryId);

            return this == o;
        }

        public override int GetHashCode()
        {
            // The country is shifted 8 bits and then multiplied by the row: country 2 and row 3
            // give 3 × 512 = 1536. A country or row of 0 hashes to 0.
            return _RowNo * (_CountryId << 8);
        }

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
            // Country and row are written as single bytes and read back in the same order with
            // readByte.
            w.write(_CountryId);
            w.write(_RowNo);
            Streaming.writeString(_Code, w);
            Streaming.writeString(_Name, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CountryId = r.readByte();
            _RowNo = r.readByte();
            // The code is read with size 5 and the name with size 70.
            _Code = r.readString(5);
            _Name = r.readString(70);
        }

        /// <summary>
        /// Assignments are ignored once the id is nonzero, and loadFields does not set it.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
