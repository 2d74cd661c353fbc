/*
 * Holds one combination of a standard variant code with up to five variant codes, each variant
 * paired with a float line number, and streams it to and from a binary form. SetMaster fills a key
 * slot from a parent entity. Equals and GetHashCode use the six key strings. Version maps a client
 * API version to the save version that saveFields and loadFields both follow. From save version 4,
 * each record is written as a difference from the previous record on the same writer or reader, so
 * records must be loaded in the order they were saved.
 */
using System;
using Torlatec.Common.Utility;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class InvStandardVariantCombi : TorlatecChildEntity, TorlatecStreamableEntity
    {
        public bool MasterIsSet() { return Streaming.HasValue(_StandardVariant); }
        public Type GetMaster() { return typeof(InvStandardVariant); }
        /// <summary>
        /// The company id is always taken from the master. Which key slot is filled depends on the
        /// master's type; an InvVariant whose __VariantType is outside 1 to 5, or any other master
        /// type, changes no key.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity) {
            _CompanyId = MasterEntity.CompanyId;
            var sm = MasterEntity as InvStandardVariant;
            if (sm != null)
                _StandardVariant = sm._Code;
            else {
                var iv = MasterEntity as InvVariant;
                if (iv != null) {
                    switch (iv.__VariantType) {
                        case 1: _Variant1 = iv._Variant; break;
                        case 2: _Variant2 = iv._Variant; break;
                        case 3: _Variant3 = iv._Variant; break;
                        case 4: _Variant4 = iv._Variant; break;
                        case 5: _Variant5 = iv._Variant; break;
                    }
                }
            }
        }

        public Type BaseEntityType()
        {
            return typeof(InvStandardVariantCombi);
        }
        /// <summary>
        /// Line numbers and company id play no part in equality. GetHashCode reads the same six
        /// strings, so the two stay consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            var lhs = obj as InvStandardVariantCombi;
            return lhs != null
                && _StandardVariant == lhs._StandardVariant
                && _Variant1 == lhs._Variant1
                && _Variant2 == lhs._Variant2
                && _Variant3 == lhs._Variant3
                && _Variant4 == lhs._Variant4
                && _Variant5 == lhs._Variant5
                ;
        }
        public override int GetHashCode()
        {
            return Util.GetHashCode(_StandardVariant) * Util.GetHashCode(_Variant1) * Util.GetHashCode(_Variant2)
                * Util.GetHashCode(_Variant3) * Util.GetHashCode(_Variant4) * Util.GetHashCode(_Variant5);
        }
        /// <summary>
        /// Example: client API version 80 gets save version 3, which writes a variant count but no
        /// difference byte.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 77)
                return 2;
            else if (ClientAPIVersion < 86)
                return 3;
            else
                return 4;
        }

        public int ClassId()
        {
            return 139;
        }
        int _CompanyId;
        /// <summary>
        /// Once the company id is non-zero, the setter can no longer change it; SetMaster and
        /// loadFields write the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public string _StandardVariant;
        public string _Variant1, _Variant2, _Variant3, _Variant4, _Variant5;
        public float _LineNumber1, _LineNumber2, _LineNumber3, _LineNumber4, _LineNumber5;

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            byte NoOfVariants;

            // The count is the highest filled slot, not the number of non-null slots: with only
            // _Variant3 set it is 3, and the slots below it are still written.
            if (_Variant5 != null)
                NoOfVariants = 5;
            else if (_Variant4 != null)
                NoOfVariants = 4;
            else if (_Variant3 != null)
                NoOfVariants = 3;
            else if (_Variant2 != null)
                NoOfVariants = 2;
            else if (_Variant1 != null)
                NoOfVariants = 1;
            else
                NoOfVariants = 0;

            byte Diff;
            // The bits are 1 for the standard variant and 2, 4 and 8 for variants one to three.
            // Line numbers are not compared, so a slot whose code matches the previous record
            // takes that record's line number on load.
            if (SaveVersion >= 4)
            {
                var parm = w.clientParm as InvStandardVariantCombi;
                // With no previous record on this writer, Diff is 15 and every diffed field is
                // sent in full.
                if (parm != null)
                {
                    Diff = 0;
                    if (_StandardVariant != parm._StandardVariant)
                        Diff |= 1;
                    if (_Variant1 != parm._Variant1)
                    {
                        Diff |= 2;
                        // A changed slot is counted even when it is now null, so it is written and
                        // read explicitly rather than cleared by a lower count.
                        if (NoOfVariants < 1)
                            NoOfVariants = 1;
                    }
                    if (_Variant2 != parm._Variant2)
                    {
                        Diff |= 4;
                        if (NoOfVariants < 2)
                            NoOfVariants = 2;
                    }
                    if (_Variant3 != parm._Variant3)
                    {
                        Diff |= 8;
                        if (NoOfVariants < 3)
                            NoOfVariants = 3;
                    }
                }
                else
                    Diff = 15;
                // Example: a previous record A, R, S and a current record A, R, T give Diff 4 and
                // a count of 2. Only the byte 4, the count, and _Variant2 with its line number
                // follow.
                w.writeByte(Diff);
            }
            else
                Diff = 15;

            // The writer keeps this record so the next saveFields call diffs against it;
            // loadFields sets r.clientParm the same way to stay in step.
            w.clientParm = this;
            if ((Diff & 1) != 0)
                Streaming.writeString(_StandardVariant, w);
            // Before version 3 the count is implicit: exactly two variant slots are written, and
            // the reader also assumes two.
            if (SaveVersion >= 3)
                w.write(NoOfVariants);
            else
                NoOfVariants = 2;
            if (NoOfVariants >= 1 && (Diff & 2) != 0)
            {
                Streaming.writeString(_Variant1, w);
                w.write(_LineNumber1);
            }
            if (NoOfVariants >= 2 && (Diff & 4) != 0)
            {
                Streaming.writeString(_Variant2, w);
                w.write(_LineNumber2);
            }
            if (NoOfVariants >= 3 && (Diff & 8) != 0)
            {
                Streaming.writeString(_Variant3, w);
                w.write(_LineNumber3);
            }
            if (NoOfVariants >= 4)
            {
                Streaming.writeString(_Variant4, w);
                w.write(_LineNumber4);
            }
            if (NoOfVariants >= 5)
            {
                Streaming.writeString(_Variant5, w);
                w.write(_LineNumber5);
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Save versions 1 to 4 are accepted, and versions 1 and 2 take the same path here.
            if (SavedWithVersion < 1 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            byte Diff;
            InvStandardVariantCombi parm;
            if (SavedWithVersion >= 4) {
                // With no previous record on the reader, parm falls back to this object, so an
                // unset bit leaves that field's current value.
                parm = r.clientParm as InvStandardVariantCombi ?? this;
                Diff = r.readByte();
                r.clientParm = this;
            }
            else {
                parm = this;
                // Older saves carry no difference byte, so all four diffed fields are read in
                // full.
                Diff = 15;
            }
            if ((Diff & 1) != 0)
                _StandardVariant = Streaming.ReadKeyStr(r, typeof(InvStandardVariant));
            else
                _StandardVariant = parm._StandardVariant;
            byte NoOfVariants;
            if (SavedWithVersion >= 3)
                NoOfVariants = r.readByte();
            else
                NoOfVariants = 2;
            // Slots beyond the stored count are cleared to null and zero, so values present before
            // loading are not kept.
            if (NoOfVariants >= 1)
            {
                if ((Diff & 2) != 0) {
                    _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                    _LineNumber1 = r.readSingle();
                }
                else {
                    _Variant1 = parm._Variant1;
                    _LineNumber1 = parm._LineNumber1;
                }
            }
            else {
                _Variant1 = null;
                _LineNumber1 = 0f;
            }
            if (NoOfVariants >= 2)
            {
                if ((Diff & 4) != 0) {
                    _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                    _LineNumber2 = r.readSingle();
                }
                else {
                    _Variant2 = parm._Variant2;
                    _LineNumber2 = parm._LineNumber2;
                }
            }
            else {
                _Variant2 = null;
                _LineNumber2 = 0f;
            }
            if (NoOfVariants >= 3)
            {
                if ((Diff & 8) != 0) {
                    _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                    _LineNumber3 = r.readSingle();
                }
                else {
                    _Variant3 = parm._Variant3;
                    _LineNumber3 = parm._LineNumber3;
                }
            }
            else {
                _Variant3 = null;
                _LineNumber3 = 0f;
            }
            // Slots four and five have no diff bit and are read whenever the count covers them.
            if (NoOfVariants >= 4)
            {
                _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                _LineNumber4 = r.readSingle();
            }
            else {
                _Variant4 = null;
                _LineNumber4 = 0;
            }
            if (NoOfVariants >= 5)
            {
                _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                _LineNumber5 = r.readSingle();
            }
            else {
                _Variant5 = null;
                _LineNumber5 = 0;
            }
        }
    }
}
