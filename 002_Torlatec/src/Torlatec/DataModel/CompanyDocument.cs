/*
 * Holds one company's stored document bytes, keyed by company and use, and streams them in a
 * custom binary format. saveFields writes the use byte, the file extension byte and the raw data
 * in that order, and loadFields reads them back in the same order. The company id is not in the
 * stream; it is taken from the reader.
 */
using Torlatec.Common;
using System;

#nullable disable
namespace Torlatec.DataModel
{
    /// <summary>
    /// A stored company document. Equals compares the CompanyId and the UseFor byte, so two documents
    /// count as equal whenever their company and use match, whatever their data.
    /// </summary>
    public class CompanyDocument : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Set once: the CompanyId setter ignores writes after it holds a non-zero value, while
        /// loadFields assigns the field directly.
        /// </summary>
        private int _CompanyId;
        private byte _UseFor;
        public FileextensionsTypes _Fileextension;
        public byte[] _Data;

        public Type BaseEntityType()
        {
            return typeof (CompanyDocument);
        }

        public override bool Equals(object obj)
        {
            return obj is CompanyDocument companyDocument ? this._CompanyId == companyDocument._CompanyId && (int) this._UseFor == (int) companyDocument._UseFor : this == obj;
        }

        public override int GetHashCode()
        {
            // Equal documents share company and use, so they hash alike. The +1 keeps a use of 0
            // from zeroing the hash: with company 100, use 0 gives 100 and use 2 gives 300.
            return ((int) this._UseFor + 1) * this._CompanyId;
        }

        public int CompanyId
        {
            get => this._CompanyId;
            set
            {
                if (this._CompanyId != 0)
                    return;
                this._CompanyId = value;
            }
        }

        public CompanyDocumentUse UseFor
        {
            get => (CompanyDocumentUse) this._UseFor;
            set => this._UseFor = (byte) value;
        }

        public int Version(int ClientAPIVersion) => 1;

        public int ClassId() => 32;

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(this._UseFor);
            w.write((byte) this._Fileextension);
            StreamingManager.writeBytes(this._Data, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is handled; any other saved version goes to VersionException.Exit
            // before a field is read.
            if (SavedWithVersion != 1)
                VersionException.Exit((TorlatecStreamableEntity) this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            this._UseFor = r.readByte();
            this._Fileextension = (FileextensionsTypes) r.readByte();
            this._Data = Streaming.readBytes(r);
        }
    }
}
