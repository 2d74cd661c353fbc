/*
 * Represents one line of a report template. Eight boolean formatting options are packed into a
 * single flag byte. Every field is streamed on each save, in a fixed order that loadFields mirrors
 * exactly, and there is no presence mask. A line belongs to its template through _ReportRowId,
 * which SetMaster copies from the template. Equality needs both the template id and the RowId to
 * match.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// DataEntity class which represents the table GLReportLine
    /// </summary>
    public class GLReportLine : TorlatecChildEntity
    {
        private int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        /// <summary>
        /// Set only by SetMaster or loadFields; there is no public setter.
        /// </summary>
        private int _ReportRowId;
        public int ReportRowId { get { return _ReportRowId; } }
        protected internal int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        public int _SaveTotal;
        public byte _FontSize;
        public short _Indent;
        public short _LineSpace;
        /// <summary>
        /// Each mask selects one bit of _Flags, with 0x1 through 0x80 used by the eight boolean
        /// properties below.
        /// </summary>
        const byte ExpressionSumMask = 0x1;
        const byte BoldMask = 0x2;
        const byte ItalicMask = 0x4;
        const byte UnderlineMask = 0x8;
        const byte NewLineMask = 0x10;
        const byte NewPageMask = 0x20;
        const byte InvertSignMask = 0x40;
        const byte HideMask = 0x80;
        private byte _Flags;
        public float _LineNumber;
        public string _Text;
        public string _Accounts;

        /// <summary>
        /// Flags, font size, line space and line number do not count toward having values.
        /// </summary>
        public bool HasValues() { return _Text != null || this._Accounts != null || Streaming.HasValue(_SaveTotal) || Streaming.HasValue(_Indent); }
        public bool MasterIsSet() { return _ReportRowId != 0; }
        public Type GetMaster() { return typeof(GLReportTemplate); }
        /// <summary>
        /// The company is copied from any master; only a GLReportTemplate also sets the template id
        /// and resets RowId to 0.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var template = MasterEntity as GLReportTemplate;
            if (template != null)
            {
                this._ReportRowId = template.RowId;
                this._RowId = 0;
            }
        }

        /// <summary>
        /// Each setter clears its own bit and then ORs in a literal equal to the mask, so with
        /// _Flags at 0x06 (bold and italic), setting _Bold to false leaves 0x04.
        /// </summary>
        public bool _ExpressionSum { get { return (_Flags & ExpressionSumMask) != 0; } set { _Flags = (byte)((_Flags & ~ExpressionSumMask) | (value ? 1 : 0)); } }
        public bool _Bold { get { return (_Flags & BoldMask) != 0; } set { _Flags = (byte)((_Flags & ~BoldMask) | (value ? 2 : 0)); } }
        public bool _Italic { get { return (_Flags & ItalicMask) != 0; } set { _Flags = (byte)((_Flags & ~ItalicMask) | (value ? 4 : 0)); } }
        public bool _Underline { get { return (_Flags & UnderlineMask) != 0; } set { _Flags = (byte)((_Flags & ~UnderlineMask) | (value ? 8 : 0)); } }
        public bool _NewLine { get { return (_Flags & NewLineMask) != 0; } set { _Flags = (byte)((_Flags & ~NewLineMask) | (value ? 16 : 0)); } }
        public bool _NewPage { get { return (_Flags & NewPageMask) != 0; } set { _Flags = (byte)((_Flags & ~NewPageMask) | (value ? 32 : 0)); } }
        public bool _InvertSign { get { return (_Flags & InvertSignMask) != 0; } set { _Flags = (byte)((_Flags & ~InvertSignMask) | (value ? 64 : 0)); } }
        public bool _Hide { get { return (_Flags & HideMask) != 0; } set { _Flags = (byte)((_Flags & ~HideMask) | (value ? 128 : 0)); } }

        /// <summary>
        /// Matches on both RowId and template id, with reference identity when both RowIds are 0.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var res = obj as GLReportLine;
            if (res != null && (res._RowId != 0 || this._RowId != 0))
                return this._RowId == res._RowId && _ReportRowId == res._ReportRowId;
            return object.ReferenceEquals(this, res);
        }
        public override int GetHashCode() { return _RowId; }
        public Type BaseEntityType() { return typeof(GLReportLine); }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 88; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // loadFields reads in exactly this order, so any added field must go in at the same
            // position on both sides.
            w.writeNum(_ReportRowId);
            w.writeNum(_RowId);
            w.write(_LineNumber);
            w.writeByte(_Flags);
            Streaming.writeNum(_Indent, w);
            w.write(_Text);
            w.write(_Accounts);
            w.writeByte(_FontSize);
            Streaming.writeNum(_SaveTotal, w);
            Streaming.writeNum(_LineSpace, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only format 1 is accepted.
            if (SavedWithVersion != 1)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            _CompanyId = r.CompanyId;
            _ReportRowId = (int)r.readNum();
            _RowId = (int)r.readNum();
            // Read as a single, matching the float written by saveFields.
            _LineNumber = r.readSingle();
            _Flags = r.readByte();
            _Indent = Streaming.readNum16Null(r);
            // The current _Text and _Accounts values are passed along with the length arguments
            // 100 and 200.
            _Text = Streaming.readStringClientOrg(r, this._Text, 100);
            _Accounts = Streaming.readStringClientOrg(r, _Accounts, 200);
            _FontSize = r.readByte();
            _SaveTotal = Streaming.readNum32Null(r);
            _LineSpace = Streaming.readNum16Null(r);
        }
    }
}
