/*
 * Holds one journal line tied to an employee or project, with seven per-day amounts, and streams
 * it in a compact binary form. saveFields and loadFields must mirror each other: both walk the
 * same field order and share a bit mask in which each bit says whether a field is present in the
 * stream. Once a previous line sits in clientParm on the writer and the reader, each line is
 * delta-encoded against it. A key field is then written only when it changed, and the reader
 * copies omitted fields from the previous line it read. Version picks the stream format from the
 * client API level, and the low flag bits are packed into one byte behind bool and enum
 * properties.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using System;


#nullable enable

namespace Torlatec.DataModel
{
    #region Entity TMJournalLine
    public class TMJournalLine : TorlatecChildEntity, TorlatecStreamableEntity
    {
        #region Members
        /// <summary>
        /// Set once through the CompanyId property, by SetMaster, or from the reader's company on
        /// load.
        /// </summary>
        int _CompanyId;
        protected internal int _RowId;
        public DateTime _Date;
        /// <summary>
        /// Written raw as a single-precision value; Equals compares it with exact equality when no
        /// row ids are set.
        /// </summary>
        public float _LineNumber;
        public int _JournalPostedId;
        public string _Text;
        public string? _AddressFrom;
        public string? _AddressTo;
        public String? _VechicleRegNo;

        public string? _Employee;
        public string? _TransType;
        public string? _PayrollCategory;
        public string? _Project;
        public string? _Task;
        public string? _WorkSpace;

        public double _Day1;
        public double _Day2;
        public double _Day3;
        public double _Day4;

        public double _Day5;
        public double _Day6;
        public double _Day7;

        /// <summary>
        /// Holds the low two bits as RegistrationType plus the 0x10 and 0x20 masks; it is streamed
        /// as a whole byte, so any other bits survive a save/load round trip.
        /// </summary>
        byte _Flags; // bit 1+2 RegistrationType, bit 5 Invoiceable, bit 6 CopyLine

        /// <summary>
        /// A line counts as attached to its master once an employee key is present; a project alone
        /// is not enough.
        /// </summary>
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Employee);
        }

        public Type GetMaster()
        {
            return typeof(Employee);
        }

        /// <summary>
        /// The company id is always copied from the master. An Employee master sets the employee
        /// key and clears the row id. A Project master sets only the project key, and any other
        /// master type leaves the keys untouched.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is Employee employee)
            {
                _Employee = employee._Number;
                _RowId = 0;
            }
            else if (MasterEntity is Project project)
                _Project = project._Number;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Example: with _Flags 0x23, setting the value 1 gives (0x23 &amp; ~0x3) | 1 = 0x21, so
        /// the other bits stay as they were.
        /// </summary>
        public RegistrationType _RegistrationType
        {
            get { return (RegistrationType)(_Flags & 0x3); }
            set { _Flags = (byte)((_Flags & ~0x3) | ((byte)value & 0x3)); }
        }
        /// <summary>
        /// Stored inverted: a cleared 0x10 bit means invoiceable, so a zero flag byte reads as
        /// invoiceable.
        /// </summary>
        public bool _Invoiceable
        {
            get { return (_Flags & 0x10) == 0; } // for backware
            set { _Flags = (byte)((_Flags & ~0x10) | (value ? 0 : 0x10)); }
        }
        public bool _CopyLine
        {
            get { return (_Flags & 0x20) != 0; }
            set { _Flags = (byte)((_Flags & ~0x20) | (value ? 0x20 : 0)); }
        }
        public Type BaseEntityType() { return typeof(TMJournalLine); }

        /// <summary>
        /// Once either side has a nonzero row id, identity is the row id alone. When both ids are
        /// zero, the key fields are compared first and the decision is then handed to the base
        /// class.
        /// </summary>
        public override bool Equals(object obj)
        {
            var instance = obj as TMJournalLine;
            if (instance != null)
            {
                if (instance._RowId != 0 || _RowId != 0)
                    return instance._RowId == _RowId;
                else if ((_LineNumber == instance._LineNumber) && (_Date == instance._Date) && (_Employee == instance._Employee) && (_Project == instance._Project) && (_PayrollCategory == instance._PayrollCategory) && (_TransType == instance._TransType) && (_Text == instance._Text))
                    return base.Equals(obj);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Every line with row id 0 hashes to 0, so unsaved lines all land in one hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Maps the client API level to a stream version, e.g. level 85 gives 2 and level 88 or
        /// higher gives 3; only version 3 carries the presence mask.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 88)
                return 3;
            else if (ClientAPIVersion >= 81)
                return 2;
            return 1;
        }

        public int ClassId() { return 229; }

        #region Serialize/DeSerialize

        /// <summary>
        /// The mask uses bits 0–6 and 8–10 for key and text fields and bits 12–18 for Day1–Day7.
        /// Day bits are set only when the amount has a value, so empty days cost no bytes.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // A previous line in clientParm switches on delta mode, in which unchanged keys are
            // left out.
            var prev = w.clientParm as TMJournalLine;
            int bits = 0;

            if (Util.HasValue(_Day1)) bits |= 1 << 12;
            if (Util.HasValue(_Day2)) bits |= 1 << 13;
            if (Util.HasValue(_Day3)) bits |= 1 << 14;
            if (Util.HasValue(_Day4)) bits |= 1 << 15;
            if (Util.HasValue(_Day5)) bits |= 1 << 16;
            if (Util.HasValue(_Day6)) bits |= 1 << 17;
            if (Util.HasValue(_Day7)) bits |= 1 << 18;

            // Example: only the date changed and only Day1 has a value, so bits = 1 | 1<<12 =
            // 4097. The date and Day1 are written, and the reader takes the rest from its previous
            // line.
            if (prev != null)
            {
                w.clientParm = this;

                if (_Date != prev._Date) bits |= 1 << 0;
                // A project change also forces the task bit, so the reader never pairs a new
                // project with the old line's task.
                if (_Project != prev._Project) bits |= 1 << 1 | 1 << 6;
                if (_PayrollCategory != prev._PayrollCategory) bits |= 1 << 2;
                if (_WorkSpace != prev._WorkSpace) bits |= 1 << 3;
                if (_Employee != prev._Employee) bits |= 1 << 4;
                if (_TransType != prev._TransType) bits |= 1 << 5;
                if (_Task != prev._Task) bits |= 1 << 6;
                if (_Task != prev._Task) bits |= 1 << 6;
                if (_AddressFrom != prev._AddressFrom) bits |= 1 << 8;
                if (_AddressTo != prev._AddressTo) bits |= 1 << 9;
                if (_VechicleRegNo != prev._VechicleRegNo) bits |= 1 << 10;
                w.writeNum(bits);
            }
            else if (SaveVersion >= 3)
            {
                w.clientParm = this;
                // For the first line of a version 3 stream, only non-null fields are flagged, and
                // the mask is written so the reader knows what follows.
                bits |= (1 << 0) | (1 << 4); // date + employee are always written

                if (_Project != null)
                {
                    if (_Task == null)
                        bits |= 1 << 1;
                    else
                        bits |= (1 << 1) | (1 << 6);
                }
                if (_PayrollCategory != null) bits |= 1 << 2;
                if (_WorkSpace != null) bits |= 1 << 3;
                if (_TransType != null) bits |= 1 << 5;
                if (_AddressFrom != null) bits |= 1 << 8;
                if (_AddressTo != null) bits |= 1 << 9;
                if (_VechicleRegNo != null) bits |= 1 << 10;

                w.writeNum(bits);
            }
            else
                bits = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 4) | (1 << 5) | (1 << 6) | (1 << 8) | (1 << 9) | (1 << 10) | (1 << 12) | (1 << 13) | (1 << 14) | (1 << 15) | (1 << 16) | (1 << 17) | (1 << 18);

            // In the pre-version 3 path the mask is fixed to all fields and is not written,
            // matching the fixed mask that loadFields assumes.
            w.writeNum(_RowId);
            if ((bits & (1 << 0)) != 0) Streaming.writeSmallDate(_Date, w);
            w.write(_Flags);
            w.write(_LineNumber);
            w.write(_Text);

            if ((bits & (1 << 12)) != 0) Streaming.writeMoney(_Day1, w);
            if ((bits & (1 << 13)) != 0) Streaming.writeMoney(_Day2, w);
            if ((bits & (1 << 14)) != 0) Streaming.writeMoney(_Day3, w);
            if ((bits & (1 << 15)) != 0) Streaming.writeMoney(_Day4, w);
            if ((bits & (1 << 16)) != 0) Streaming.writeMoney(_Day5, w);
            if ((bits & (1 << 17)) != 0) Streaming.writeMoney(_Day6, w);
            if ((bits & (1 << 18)) != 0) Streaming.writeMoney(_Day7, w);

            if ((bits & (1 << 4)) != 0) w.write(_Employee);
            if ((bits & (1 << 2)) != 0) w.write(_PayrollCategory);
            if ((bits & (1 << 3)) != 0) w.write(_WorkSpace);
            if ((bits & (1 << 1)) != 0) w.write(_Project);
            if ((bits & (1 << 5)) != 0) w.write(_TransType);

            // The posted journal id sits unconditionally between the key fields and the task, so
            // the reader must consume it at this same point.
            w.writeNum(_JournalPostedId);
            if ((bits & (1 << 6)) != 0) w.write(_Task);
            if ((bits & (1 << 8)) != 0) w.write(_AddressFrom);
            if ((bits & (1 << 9)) != 0) w.write(_AddressTo);
            if ((bits & (1 << 10)) != 0) w.write(_VechicleRegNo);
        }

        /// <summary>
        /// Reads fields in exactly the order saveFields wrote them; any change to one method's
        /// order must be mirrored in the other.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            TMJournalLine? prev;
            int availableBits;
            if (SavedWithVersion >= 3)
            {
                // Streams newer than version 3 are rejected, as are versions below 1 in the other
                // branch.
                if (SavedWithVersion > 3)
                    VersionException.Exit(this, SavedWithVersion);

                // With no previous line, prev is this object, so fields that were left out keep
                // whatever the object already holds.
                prev = r.clientParm as TMJournalLine ?? this;
                // Storing this line lets the next line in the stream resolve its omitted fields
                // against it.
                r.clientParm = this;

                availableBits = (int)r.readNum();
            }
            else
            {
                if (SavedWithVersion < 1)
                    VersionException.Exit(this, SavedWithVersion);

                prev = this;
                // Must equal the mask saveFields uses for old versions; bits 3 (workspace) and 7
                // are absent, so the workspace is never read from older streams.
                availableBits = (1 << 0) | (1 << 1) | (1 << 2) | (1 << 4) | (1 << 5) | (1 << 6) | (1 << 8) | (1 << 9) | (1 << 10) | (1 << 12) | (1 << 13) | (1 << 14) | (1 << 15) | (1 << 16) | (1 << 17) | (1 << 18);
            }
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            if ((availableBits & (1 << 0)) != 0)
                _Date = Streaming.readSmallDate(r);
            else
                _Date = prev._Date;

            _Flags = r.readByte();
            _LineNumber = r.readSingle();
            // Text and the address fields are read with a length cap (1000, 200 and 20), with the
            // current value passed in.
            _Text = Streaming.readStringClientOrg(r, _Text, 1000);

            // An absent day amount becomes 0 and is not inherited from the previous line, unlike
            // the key fields.
            if ((availableBits & (1 << 12)) != 0)
                _Day1 = Streaming.readMoney32Null(r);
            else
                _Day1 = 0;
            if ((availableBits & (1 << 13)) != 0)
                _Day2 = Streaming.readMoney32Null(r);
            else
                _Day2 = 0;
            if ((availableBits & (1 << 14)) != 0)
                _Day3 = Streaming.readMoney32Null(r);
            else
                _Day3 = 0;
            if ((availableBits & (1 << 15)) != 0)
                _Day4 = Streaming.readMoney32Null(r);
            else
                _Day4 = 0;
            if ((availableBits & (1 << 16)) != 0)
                _Day5 = Streaming.readMoney32Null(r);
            else
                _Day5 = 0;
            if ((availableBits & (1 << 17)) != 0)
                _Day6 = Streaming.readMoney32Null(r);
            else
                _Day6 = 0;
            if ((availableBits & (1 << 18)) != 0)
                _Day7 = Streaming.readMoney32Null(r);
            else
                _Day7 = 0;

            // Key fields are read as keys of their entity types; the workspace is read as a
            // Project key.
            if ((availableBits & (1 << 4)) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = prev._Employee;
            if ((availableBits & (1 << 2)) != 0)
                _PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory));
            else
                _PayrollCategory = prev._PayrollCategory;
            if ((availableBits & (1 << 3)) != 0)
                _WorkSpace = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _WorkSpace = prev._WorkSpace;
            if ((availableBits & (1 << 1)) != 0)
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _Project = prev._Project;
            if ((availableBits & (1 << 5)) != 0)
                _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            else
                _TransType = prev._TransType;

            _JournalPostedId = (int)r.readNum();
            if ((availableBits & (1 << 6)) != 0)
                _Task = r.readString(_Task);
            else
                _Task = prev._Task;
            if ((availableBits & (1 << 8)) != 0)
                _AddressFrom = Streaming.readStringClientOrg(r, _AddressFrom, 200);
            else
                _AddressFrom = prev._AddressFrom;
            if ((availableBits & (1 << 9)) != 0)
                _AddressTo = Streaming.readStringClientOrg(r, _AddressTo, 200);
            else
                _AddressTo = prev._AddressTo;
            if ((availableBits & (1 << 10)) != 0)
                _VechicleRegNo = Streaming.readStringClientOrg(r, _VechicleRegNo, 20);
            else
                _VechicleRegNo = prev._VechicleRegNo;
        }

        #endregion

        #region AutoGenerate Columns

        /// <summary>
        /// The setter only fills a zero company id, so once set it cannot be changed through this
        /// property.
        /// </summary>
        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get
            {
                return _RowId;
            }
            set
            {
                _RowId = value;
            }
        }
        #endregion
    }
    #endregion
}
