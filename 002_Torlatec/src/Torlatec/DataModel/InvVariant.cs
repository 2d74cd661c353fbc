/*
 * Base record for the variant dimensions: a row id, key, name and line number, streamed in two
 * formats. Subclasses report __VariantType 1 to 5, which feeds ClassId, Equals and GetHashCode so
 * rows of different dimensions stay apart. Version picks format 2 for clients below API 87 and
 * format 3 otherwise; saveFields and loadFields branch on it only for the row id. Static helpers
 * join up to five variant keys or names with ';' and split such a string back into the five slots.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariant : TorlatecStreamableEntity
    {
        public const int MaxVariantensions = 5;
        const byte _VariantType = 0;
        /// <summary>
        /// Returns 0 in this base; each InvVariantN overrides it with its dimension number.
        /// </summary>
        public virtual byte __VariantType { get { return _VariantType; } }

        int _CompanyId;
        int _RowId;
        public string? _Variant;
        public string? _Name;
        public float _LineNumber;

        /// <summary>
        /// Rows compare by dimension and row id; rows whose ids are both 0 equal only themselves.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oTyped = obj as InvVariant;
            if (oTyped != null && ((oTyped._RowId != 0) | (_RowId != 0)))
                return ((__VariantType == oTyped.__VariantType) && (_RowId == oTyped._RowId));
            return object.ReferenceEquals(this, oTyped);
        }

        public override int GetHashCode()
        {
            // The dimension factor separates equal ids across types: row 7 hashes to 14 in
            // InvVariant1 and to 21 in InvVariant2.
            return _RowId * (__VariantType+1);
        }

        public string KeyStr { get { return _Variant; } set { _Variant = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Variant"; } }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Variants carry no attachments: both flags read false, and assignments are ignored.
        /// </summary>
        public bool HasNotes { get { return false; } set { ; } }
        public bool HasDocs { get { return false; } set { ; } }
        public object? Attachment { get; set; }
        public int Version(int ClientAPIVersion)
        {
            return ((ClientAPIVersion < 87) ? 2 : 3);
        }
        /// <summary>
        /// InvVariant3, for example, reports 263.
        /// </summary>
        public int ClassId() { return 260 + __VariantType; } // NOTICE BaseClass Id
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Format 3 writes the full int. Format 2 has only a short id, so a row id above 0x7FFF
            // cannot be written in it and goes to VersionException.Exit.
            if (SaveVersion >= 3)
                w.writeNum(_RowId);
            else
            {
                if (_RowId > 0x7FFF)
                    VersionException.Exit(this, SaveVersion);
                StreamingManager.writeShortId((short)_RowId, w);
            }

            w.write(_Variant);
            w.write(_Name);
            w.write(_LineNumber);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Formats 2 and 3 are read. The row id comes first because the cache lookup below
            // needs it.
            if (SavedWithVersion < 2 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            if (SavedWithVersion >= 3)
                _RowId = (int)r.readNum();
            else
                _RowId = StreamingManager.readShortId(r);
            // Looks up the cached row under the type reported by BaseEntityType; with no cached
            // row, this instance's own strings are passed to readString.
            var saved = (InvVariant)Company.GetRecordFromCache(_CompanyId, ((TorlatecBaseEntity)this).BaseEntityType(), _RowId) ?? this;
            _Variant = Streaming.readString(r, saved._Variant, 20);
            _Name = Streaming.readString(r, saved._Name, 40);
            _LineNumber = r.readSingle();
        }

        /// <summary>
        /// Protected, so only subclasses can be created.
        /// </summary>
        protected InvVariant() { }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        /// <summary>
        /// The highest non-null slot sets how many parts are joined. A null part in between leaves
        /// an empty segment, so Red, null, XL gives "Red;;XL". When all five slots are null, the
        /// result is null.
        /// </summary>
        static internal string VariantStr(IVariant v) {
            if (v.Variant5 != null)
                return StringBuilderReuse.Create(v.Variant1).Append(';').Append(v.Variant2).Append(';').Append(v.Variant3).Append(';').Append(v.Variant4).Append(';').Append(v.Variant5).ToStringAndRelease();
            if (v.Variant4 != null)
                return StringBuilderReuse.Create(v.Variant1).Append(';').Append(v.Variant2).Append(';').Append(v.Variant3).Append(';').Append(v.Variant4).ToStringAndRelease();
            if (v.Variant3 != null)
                return StringBuilderReuse.Create(v.Variant1).Append(';').Append(v.Variant2).Append(';').Append(v.Variant3).ToStringAndRelease();
            if (v.Variant2 != null)
                return v.Variant1 + ';' + v.Variant2;
            return v.Variant1;
        }

        /// <summary>
        /// Same joining rule as VariantStr, applied to the five name properties.
        /// </summary>
        static internal string VariantNameStr(IVariant v)
        {
            if (v.Variant5Name != null)
                return StringBuilderReuse.Create(v.Variant1Name).Append(';').Append(v.Variant2Name).Append(';').Append(v.Variant3Name).Append(';').Append(v.Variant4Name).Append(';').Append(v.Variant5Name).ToStringAndRelease();
            if (v.Variant4Name != null)
                return StringBuilderReuse.Create(v.Variant1Name).Append(';').Append(v.Variant2Name).Append(';').Append(v.Variant3Name).Append(';').Append(v.Variant4Name).ToStringAndRelease();
            if (v.Variant3Name != null)
                return StringBuilderReuse.Create(v.Variant1Name).Append(';').Append(v.Variant2Name).Append(';').Append(v.Variant3Name).ToStringAndRelease();
            if (v.Variant2Name != null)
                return v.Variant1Name + ';' + v.Variant2Name;
            return v.Variant1Name;
        }

        /// <summary>
        /// Splits on ';' into Variant1 to Variant5 in order. Blank or whitespace segments become
        /// null, and slots with no segment are cleared, so "Red;;XL" sets Red, null, XL, null,
        /// null. A null value clears all five slots, and text after the fifth separator is dropped.
        /// </summary>
        static internal void SetMultiVariant(IVariant v, string value)
        {
            string val;
            // A pos of -1 means the input is used up; every later slot is then set to null.
            int pos = value!=null ? 0 : -1;
            for (int vno = 0; vno < MaxVariantensions; vno++)
            {
                if (pos >= 0)
                {
                    int next = value.IndexOf(';', pos);
                    if (next >= 0)
                    {
                        val = value.Substring(pos, next - pos);
                        pos = next + 1;
                    }
                    else
                    {
                        // This is the last segment. For "A;" it is an empty string, which becomes
                        // null.
                        val = value.Substring(pos);
                        pos = -1;
                    }
                    if (string.IsNullOrWhiteSpace(val))
                        val = null;
                }
                else
                    val = null;

                switch (vno)
                {
                    case 0: v.Variant1 = val; break;
                    case 1: v.Variant2 = val; break;
                    case 2: v.Variant3 = val; break;
                    case 3: v.Variant4 = val; break;
                    case 4: v.Variant5 = val; break;
                }
            }
        }
    }
}
