/*
 * Describes a printed document layout for one company: a name, up to five free texts, a font, flag
 * bits, a use type, a watermark image and two 70-byte tables holding the page positions and sizes
 * of its items. Almost every byte property reads or writes one fixed slot of _Rows or _Cols, so
 * the slot numbers are the storage format and must stay where they are. SetDefault fills the flags
 * and both tables with a starting layout. saveFields and loadFields stream the fields in one fixed
 * order, with the font present only from version 4, and loading can draw on a cached copy of the
 * same layout.
 */
using Torlatec.Common;
using System;

#nullable disable
namespace Torlatec.DataModel
{
    public class CompanyDocumentLayout : TorlatecBaseEntity, TorlatecStreamableEntity, IdKeyName, IdKey, IRowId
    {
        /// <summary>
        /// MessageLanguage, MessageType and LastMessage are not part of saveFields or loadFields,
        /// so they live only in memory.
        /// </summary>
        public Language MessageLanguage;
        public DebtorEmailType MessageType;
        /// <summary>
        /// _Rows and _Cols are parallel tables. For most page items, slot k of _Rows holds the row
        /// and slot k of _Cols holds the column, while slots 0 to 9 and several later ones hold
        /// single settings. The constructor sizes both to 70 bytes; after loadFields they are
        /// whatever arrays the stream held.
        /// </summary>
        private byte[] _Rows;
        private byte[] _Cols;
        private int _CompanyId;
        /// <summary>
        /// Row number of the layout within the company, narrowed to a byte. It serves as RowId, as
        /// the equality and hash key, and as part of the cache key during loading.
        /// </summary>
        private byte _RowNo;
        public string _Name;
        public string _Font;
        /// <summary>
        /// Bit field behind _Default (1), _Landscape (2), _HasWatermark (4), _ShowTotals (8,
        /// inverted) and _FitToPage (16).
        /// </summary>
        private byte _Flags;
        /// <summary>
        /// Stored as a byte and exposed as CompanyLayoutType through UseFor; KeyName returns the
        /// enum name of this value.
        /// </summary>
        private byte _UseFor;
        public string _FreeText1;
        public string _FreeText2;
        public string _FreeText3;
        public string _FreeText4;
        public string _FreeText5;
        public byte[] _Watermark;
        public string LastMessage;

        /// <summary>
        /// A value above 255 is cut to its low byte, so 300 becomes 44.
        /// </summary>
        public int RowId
        {
            get => (int) this._RowNo;
            set => this._RowNo = (byte) value;
        }

        public string KeyStr
        {
            get => this._Name;
            set => this._Name = value;
        }

        /// <summary>
        /// Casts the stored use byte to CompanyLayoutType and returns its name; a byte with no
        /// matching enum member yields its number as text.
        /// </summary>
        public string KeyName => ((CompanyLayoutType) this._UseFor).ToString();

        public string PropertyOfKeyStr => "Name";

        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// HasNotes, HasDocs and Attachment always report false or null, and values assigned to
        /// them are dropped.
        /// </summary>
        public bool HasNotes
        {
            get => false;
            set
            {
            }
        }

        public bool HasDocs
        {
            get => false;
            set
            {
            }
        }

        public object Attachment
        {
            get => (object) null;
            set
            {
            }
        }

        public bool _Default
        {
            get => ((int) this._Flags & 1) != 0;
            // The mask -2 clears bit 1 before the new bit is ORed in, so only this flag changes:
            // flags 6 set to true become 7.
            set => this._Flags = (byte) ((int) this._Flags & -2 | (value ? 1 : 0));
        }

        public bool _Landscape
        {
            get => ((int) this._Flags & 2) != 0;
            set => this._Flags = (byte) ((int) this._Flags & -3 | (value ? 2 : 0));
        }

        public bool _HasWatermark
        {
            get => ((int) this._Flags & 4) != 0;
            set => this._Flags = (byte) ((int) this._Flags & -5 | (value ? 4 : 0));
        }

        public bool _ShowTotals
        {
            // Inverted bit: 8 set means totals are hidden, so a zero flag byte shows totals.
            // Setting true clears bit 8, so flags 9 become 1.
            get => ((int) this._Flags & 8) == 0;
            set => this._Flags = (byte) ((int) this._Flags & -9 | (value ? 0 : 8));
        }

        public bool _FitToPage
        {
            get => ((int) this._Flags & 16) != 0;
            set => this._Flags = (byte) ((int) this._Flags & -17 | (value ? 16 : 0));
        }

        public override bool Equals(object obj)
        {
            // Once either side has a non-zero row number, equality is by row number alone. Two
            // layouts both at row 0 are equal only when they are the same instance.
            return obj is CompanyDocumentLayout documentLayout && ((int) documentLayout._RowNo != 0 || (int) this._RowNo != 0) ? (int) this._RowNo == (int) documentLayout._RowNo : this == obj;
        }

        /// <summary>
        /// Consistent with Equals: equal layouts share a row number, and every layout still at row
        /// 0 hashes to 0.
        /// </summary>
        public override int GetHashCode() => (int) this._RowNo;

        public Type BaseEntityType()
        {
            return typeof (CompanyDocumentLayout);
        }

        /// <summary>
        /// Clients at API version 70 or above get version 4, which carries the font; older clients
        /// get version 3 without it.
        /// </summary>
        public int Version(int ClientAPIVersion) => ClientAPIVersion >= 70 ? 4 : 3;

        public int ClassId() => 10;

        public CompanyDocumentLayout()
        {
            // Both arrays are larger than the highest slot any accessor touches (_Cols 62, _Rows
            // 59), so every property has room before the first load.
            this._Rows = new byte[70];
            this._Cols = new byte[70];
        }

        /// <summary>
        /// Fills the starting values of the row table. Slots not assigned here keep their current
        /// content, which is zero for a freshly built layout.
        /// </summary>
        private static void SetDefaultRow(byte[] rb)
        {
            rb[0] = (byte) 72;
            rb[1] = (byte) 120;
            rb[2] = (byte) 30;
            rb[3] = (byte) 4;
            rb[4] = (byte) 5;
            rb[10] = (byte) 22;
            rb[11] = (byte) 0;
            rb[12] = (byte) 2;
            rb[13] = (byte) 58;
            rb[14] = (byte) 46;
            rb[15] = (byte) 50;
            rb[16] = (byte) 54;
            rb[17] = (byte) 62;
            rb[18] = (byte) 70;
            rb[19] = (byte) 0;
            rb[20] = (byte) 0;
            rb[21] = (byte) 66;
            rb[25] = (byte) 0;
            rb[26] = (byte) 4;
            rb[27] = (byte) 8;
            rb[28] = (byte) 12;
            rb[29] = (byte) 16;
            rb[30] = (byte) 0;
            rb[31] = (byte) 0;
            rb[32] = (byte) 121;
            rb[33] = (byte) 126;
            rb[34] = (byte) 38;
            rb[35] = (byte) 0;
            rb[36] = (byte) 18;
            rb[48] = (byte) 10;
        }

        /// <summary>
        /// Fills the starting values of the column table the same way. Through the accessors below,
        /// slots 0 to 5 are the item, text, quantity, price, discount percent and total columns.
        /// </summary>
        private static void SetDefaultCol(byte[] cb)
        {
            cb[0] = (byte) 1;
            cb[1] = (byte) 10;
            cb[2] = (byte) 65;
            cb[3] = (byte) 80;
            cb[4] = (byte) 100;
            cb[5] = (byte) 110;
            cb[10] = (byte) 3;
            cb[11] = (byte) 0;
            cb[12] = (byte) 90;
            cb[13] = (byte) 85;
            cb[14] = (byte) 85;
            cb[15] = (byte) 85;
            cb[16] = (byte) 85;
            cb[17] = (byte) 85;
            cb[18] = (byte) 85;
            cb[19] = (byte) 0;
            cb[20] = (byte) 0;
            cb[21] = (byte) 85;
            cb[25] = (byte) 4;
            cb[26] = (byte) 4;
            cb[27] = (byte) 4;
            cb[28] = (byte) 4;
            cb[29] = (byte) 4;
            cb[30] = (byte) 0;
            cb[31] = (byte) 0;
            cb[32] = (byte) 3;
            cb[33] = (byte) 3;
            cb[34] = (byte) 80;
            cb[35] = (byte) 0;
            cb[36] = (byte) 80;
            cb[48] = (byte) 20;
            cb[51] = (byte) 3;
        }

        /// <summary>
        /// Flags become 1: the layout is marked default, not landscape, with no watermark or fit to
        /// page, and with totals shown because bit 8 is clear. Both tables are then filled; the
        /// name, texts, font, use and watermark are left as they were.
        /// </summary>
        public void SetDefault()
        {
            this._Flags = (byte) 1;
            CompanyDocumentLayout.SetDefaultCol(this._Cols);
            CompanyDocumentLayout.SetDefaultRow(this._Rows);
        }

        /// <summary>
        /// Only the first non-zero assignment sticks, so later writes through this setter have no
        /// effect; loadFields sets the field directly.
        /// </summary>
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

        public CompanyLayoutType UseFor
        {
            get => (CompanyLayoutType) this._UseFor;
            set => this._UseFor = (byte) value;
        }

        /// <summary>
        /// _Cols slots 0 to 9 are grid line settings: nine column positions plus the line font size
        /// at slot 8.
        /// </summary>
        public byte _ItemCol
        {
            get => this._Cols[0];
            set => this._Cols[0] = value;
        }

        public byte _TextCol
        {
            get => this._Cols[1];
            set => this._Cols[1] = value;
        }

        public byte _QtyCol
        {
            get => this._Cols[2];
            set => this._Cols[2] = value;
        }

        public byte _PriceCol
        {
            get => this._Cols[3];
            set => this._Cols[3] = value;
        }

        public byte _DiscountPctCol
        {
            get => this._Cols[4];
            set => this._Cols[4] = value;
        }

        public byte _TotalCol
        {
            get => this._Cols[5];
            set => this._Cols[5] = value;
        }

        public byte _UnitCol
        {
            get => this._Cols[6];
            set => this._Cols[6] = value;
        }

        public byte _CartonsLineCol
        {
            get => this._Cols[7];
            set => this._Cols[7] = value;
        }

        public byte _LineFontSize
        {
            get => this._Cols[8];
            set => this._Cols[8] = value;
        }

        public byte _WeightCol
        {
            get => this._Cols[9];
            set => this._Cols[9] = value;
        }

        /// <summary>
        /// Further grid columns sit in _Rows slots 5 to 9, so these slots hold column values even
        /// though _Rows holds rows elsewhere.
        /// </summary>
        public byte _Variant1Col
        {
            get => this._Rows[5];
            set => this._Rows[5] = value;
        }

        public byte _Variant2Col
        {
            get => this._Rows[6];
            set => this._Rows[6] = value;
        }

        public byte _WarehouseCol
        {
            get => this._Rows[7];
            set => this._Rows[7] = value;
        }

        public byte _LocationCol
        {
            get => this._Rows[8];
            set => this._Rows[8] = value;
        }

        public byte _VolumeCol
        {
            get => this._Rows[9];
            set => this._Rows[9] = value;
        }

        /// <summary>
        /// _DiscountCol uses _Rows slot 55 and likewise holds a column value.
        /// </summary>
        public byte _DiscountCol
        {
            get => this._Rows[55];
            set => this._Rows[55] = value;
        }

        /// <summary>
        /// _Rows slots 0 and 1 bound the grid of lines. They and slots 2 to 4 are single settings
        /// whose _Cols slots belong to the grid columns instead.
        /// </summary>
        public byte _GridStartRow
        {
            get => this._Rows[0];
            set => this._Rows[0] = value;
        }

        public byte _GridEndRow
        {
            get => this._Rows[1];
            set => this._Rows[1] = value;
        }

        /// <summary>
        /// From slot 10 on, most items use a matching pair, _Rows[k] for the row and _Cols[k] for
        /// the column: the address at slot 10, the delivery address at 11.
        /// </summary>
        public byte _AddressRow
        {
            get => this._Rows[10];
            set => this._Rows[10] = value;
        }

        public byte _AddressCol
        {
            get => this._Cols[10];
            set => this._Cols[10] = value;
        }

        public byte _DeliveryRow
        {
            get => this._Rows[11];
            set => this._Rows[11] = value;
        }

        public byte _DeliveryCol
        {
            get => this._Cols[11];
            set => this._Cols[11] = value;
        }

        public byte _LogoRow
        {
            get => this._Rows[12];
            set => this._Rows[12] = value;
        }

        public byte _LogoCol
        {
            get => this._Cols[12];
            set => this._Cols[12] = value;
        }

        public byte _AccountRow
        {
            get => this._Rows[13];
            set => this._Rows[13] = value;
        }

        public byte _AccountCol
        {
            get => this._Cols[13];
            set => this._Cols[13] = value;
        }

        public byte _DocNameRow
        {
            get => this._Rows[14];
            set => this._Rows[14] = value;
        }

        public byte _DocNameCol
        {
            get => this._Cols[14];
            set => this._Cols[14] = value;
        }

        public byte _DocNumRow
        {
            get => this._Rows[15];
            set => this._Rows[15] = value;
        }

        public byte _DocNumCol
        {
            get => this._Cols[15];
            set => this._Cols[15] = value;
        }

        public byte _OrderNumberRow
        {
            get => this._Rows[16];
            set => this._Rows[16] = value;
        }

        public byte _OrderNumberCol
        {
            get => this._Cols[16];
            set => this._Cols[16] = value;
        }

        public byte _DateRow
        {
            get => this._Rows[17];
            set => this._Rows[17] = value;
        }

        public byte _DateCol
        {
            get => this._Cols[17];
            set => this._Cols[17] = value;
        }

        public byte _YourRefRow
        {
            get => this._Rows[18];
            set => this._Rows[18] = value;
        }

        public byte _YourRefCol
        {
            get => this._Cols[18];
            set => this._Cols[18] = value;
        }

        public byte _OurRefRow
        {
            get => this._Rows[19];
            set => this._Rows[19] = value;
        }

        public byte _OurRefCol
        {
            get => this._Cols[19];
            set => this._Cols[19] = value;
        }

        public byte _PaymentRow
        {
            get => this._Rows[20];
            set => this._Rows[20] = value;
        }

        public byte _PaymentCol
        {
            get => this._Cols[20];
            set => this._Cols[20] = value;
        }

        public byte _PaymentDateRow
        {
            get => this._Rows[21];
            set => this._Rows[21] = value;
        }

        public byte _PaymentDateCol
        {
            get => this._Cols[21];
            set => this._Cols[21] = value;
        }

        /// <summary>
        /// Slot 22 pairs the delivery date. No accessor reads _Rows slots 23 and 24, while _Cols
        /// slot 23 holds _Variant3Col.
        /// </summary>
        public byte _DeliveryDateRow
        {
            get => this._Rows[22];
            set => this._Rows[22] = value;
        }

        public byte _DeliveryDateCol
        {
            get => this._Cols[22];
            set => this._Cols[22] = value;
        }

        /// <summary>
        /// Slots 25 to 29 place the five free texts, whose contents are the _FreeText1 to
        /// _FreeText5 strings.
        /// </summary>
        public byte _FreeText1Row
        {
            get => this._Rows[25];
            set => this._Rows[25] = value;
        }

        public byte _FreeText1Col
        {
            get => this._Cols[25];
            set => this._Cols[25] = value;
        }

        public byte _FreeText2Row
        {
            get => this._Rows[26];
            set => this._Rows[26] = value;
        }

        public byte _FreeText2Col
        {
            get => this._Cols[26];
            set => this._Cols[26] = value;
        }

        public byte _FreeText3Row
        {
            get => this._Rows[27];
            set => this._Rows[27] = value;
        }

        public byte _FreeText3Col
        {
            get => this._Cols[27];
            set => this._Cols[27] = value;
        }

        public byte _FreeText4Row
        {
            get => this._Rows[28];
            set => this._Rows[28] = value;
        }

        public byte _FreeText4Col
        {
            get => this._Cols[28];
            set => this._Cols[28] = value;
        }

        public byte _FreeText5Row
        {
            get => this._Rows[29];
            set => this._Rows[29] = value;
        }

        public byte _FreeText5Col
        {
            get => this._Cols[29];
            set => this._Cols[29] = value;
        }

        public byte _RemarkRow
        {
            get => this._Rows[30];
            set => this._Rows[30] = value;
        }

        public byte _RemarkCol
        {
            get => this._Cols[30];
            set => this._Cols[30] = value;
        }

        public byte _WatermarkRow
        {
            get => this._Rows[31];
            set => this._Rows[31] = value;
        }

        public byte _WatermarkCol
        {
            get => this._Cols[31];
            set => this._Cols[31] = value;
        }

        public byte _CompanyBankRow
        {
            get => this._Rows[32];
            set => this._Rows[32] = value;
        }

        public byte _CompanyBankCol
        {
            get => this._Cols[32];
            set => this._Cols[32] = value;
        }

        public byte _CompanySWITFRow
        {
            get => this._Rows[33];
            set => this._Rows[33] = value;
        }

        public byte _CompanySWIFTCol
        {
            get => this._Cols[33];
            set => this._Cols[33] = value;
        }

        public byte _CompanyIBANRow
        {
            get => this._Rows[34];
            set => this._Rows[34] = value;
        }

        public byte _CompanyIBANCol
        {
            get => this._Cols[34];
            set => this._Cols[34] = value;
        }

        public byte _CompanyFIKRow
        {
            get => this._Rows[35];
            set => this._Rows[35] = value;
        }

        public byte _CompanyFIKCol
        {
            get => this._Cols[35];
            set => this._Cols[35] = value;
        }

        public byte _CompanyRegNoRow
        {
            get => this._Rows[36];
            set => this._Rows[36] = value;
        }

        public byte _CompanyRegNoCol
        {
            get => this._Cols[36];
            set => this._Cols[36] = value;
        }

        public byte _DebtorRegNoRow
        {
            get => this._Rows[37];
            set => this._Rows[37] = value;
        }

        public byte _DebtorRegNoCol
        {
            get => this._Cols[37];
            set => this._Cols[37] = value;
        }

        public byte _PaymentFIKCodeRow
        {
            get => this._Rows[38];
            set => this._Rows[38] = value;
        }

        public byte _PaymentFIKCodeCol
        {
            get => this._Cols[38];
            set => this._Cols[38] = value;
        }

        public byte _CompanyAddressRow
        {
            get => this._Rows[39];
            set => this._Rows[39] = value;
        }

        public byte _CompanyAddressCol
        {
            get => this._Cols[39];
            set => this._Cols[39] = value;
        }

        public byte _DocTextLength
        {
            get => this._Rows[2];
            set => this._Rows[2] = value;
        }

        public byte _LeftMargin
        {
            get => this._Rows[3];
            set => this._Rows[3] = value;
        }

        public byte _RowHeight
        {
            get => this._Rows[4];
            set => this._Rows[4] = value;
        }

        /// <summary>
        /// _Cols slot 40 is private here, while the public _EmployeeCol uses _Rows slot 40.
        /// </summary>
        private byte _version
        {
            get => this._Cols[40];
            set => this._Cols[40] = value;
        }

        public byte _EmployeeCol
        {
            get => this._Rows[40];
            set => this._Rows[40] = value;
        }

        /// <summary>
        /// Stored in _Cols slot 41 as a byte, so it travels inside the column table rather than as
        /// its own stream field.
        /// </summary>
        public FileextensionsTypes _Fileextension
        {
            get => (FileextensionsTypes) this._Cols[41];
            set => this._Cols[41] = (byte) value;
        }

        /// <summary>
        /// _VatPctCol uses _Rows slot 42 and _WeekCol uses _Cols slot 42, so they share a slot
        /// number without forming a row and column pair. _DateOrderCol at _Cols slot 43 has no
        /// _Rows partner.
        /// </summary>
        public byte _VatPctCol
        {
            get => this._Rows[42];
            set => this._Rows[42] = value;
        }

        public byte _WeekCol
        {
            get => this._Cols[42];
            set => this._Cols[42] = value;
        }

        public byte _DateOrderCol
        {
            get => this._Cols[43];
            set => this._Cols[43] = value;
        }

        public byte _ShipmentRow
        {
            get => this._Rows[44];
            set => this._Rows[44] = value;
        }

        public byte _ShipmentCol
        {
            get => this._Cols[44];
            set => this._Cols[44] = value;
        }

        public byte _ProjectRow
        {
            get => this._Rows[45];
            set => this._Rows[45] = value;
        }

        public byte _ProjectCol
        {
            get => this._Cols[45];
            set => this._Cols[45] = value;
        }

        public byte _EANRow
        {
            get => this._Rows[46];
            set => this._Rows[46] = value;
        }

        public byte _EANCol
        {
            get => this._Cols[46];
            set => this._Cols[46] = value;
        }

        public byte _RequisitionRow
        {
            get => this._Rows[47];
            set => this._Rows[47] = value;
        }

        public byte _RequisitionCol
        {
            get => this._Cols[47];
            set => this._Cols[47] = value;
        }

        /// <summary>
        /// Slot 48 holds a size rather than a position: height in _Rows, width in _Cols.
        /// </summary>
        public byte _LogoHeight
        {
            get => this._Rows[48];
            set => this._Rows[48] = value;
        }

        public byte _LogoWidth
        {
            get => this._Cols[48];
            set => this._Cols[48] = value;
        }

        public byte _ContactRow
        {
            get => this._Rows[49];
            set => this._Rows[49] = value;
        }

        public byte _ContactCol
        {
            get => this._Cols[49];
            set => this._Cols[49] = value;
        }

        public byte _DeliveryTermRow
        {
            get => this._Rows[50];
            set => this._Rows[50] = value;
        }

        public byte _DeliveryTermCol
        {
            get => this._Cols[50];
            set => this._Cols[50] = value;
        }

        public byte _MessageRow
        {
            get => this._Rows[51];
            set => this._Rows[51] = value;
        }

        public byte _MessageCol
        {
            get => this._Cols[51];
            set => this._Cols[51] = value;
        }

        /// <summary>
        /// _PageNumberPos in _Rows slot 52 and _PhotoCol in _Cols slot 52 are separate single
        /// settings.
        /// </summary>
        public byte _PageNumberPos
        {
            get => this._Rows[52];
            set => this._Rows[52] = value;
        }

        public byte _PhotoCol
        {
            get => this._Cols[52];
            set => this._Cols[52] = value;
        }

        public byte _PhoneRow
        {
            get => this._Rows[53];
            set => this._Rows[53] = value;
        }

        public byte _PhoneCol
        {
            get => this._Cols[53];
            set => this._Cols[53] = value;
        }

        public byte _WwwRow
        {
            get => this._Rows[54];
            set => this._Rows[54] = value;
        }

        public byte _WwwCol
        {
            get => this._Cols[54];
            set => this._Cols[54] = value;
        }

        /// <summary>
        /// Most of the remaining accessors do not pair by slot. Variant columns 3 to 5, the bank
        /// name, the margins and the icon columns are spread over _Cols 23, 55, 56 and 58 to 62 and
        /// over _Rows 56 to 58.
        /// </summary>
        public byte _Variant3Col
        {
            get => this._Cols[23];
            set => this._Cols[23] = value;
        }

        public byte _Variant4Col
        {
            get => this._Cols[55];
            set => this._Cols[55] = value;
        }

        public byte _Variant5Col
        {
            get => this._Rows[56];
            set => this._Rows[56] = value;
        }

        /// <summary>
        /// The bank name row is _Rows slot 57 but its column is _Cols slot 58, so the two do not
        /// share a slot number.
        /// </summary>
        public byte _CompanyBankNameRow
        {
            get => this._Rows[57];
            set => this._Rows[57] = value;
        }

        public byte _CompanyBankNameCol
        {
            get => this._Cols[58];
            set => this._Cols[58] = value;
        }

        public byte _TopMargin
        {
            get => this._Cols[56];
            set => this._Cols[56] = value;
        }

        public byte _ButtomMargin
        {
            get => this._Rows[58];
            set => this._Rows[58] = value;
        }

        /// <summary>
        /// The VAT number uses a matching pair at slot 59.
        /// </summary>
        public byte _VatNumberRow
        {
            get => this._Rows[59];
            set => this._Rows[59] = value;
        }

        public byte _VatNumberCol
        {
            get => this._Cols[59];
            set => this._Cols[59] = value;
        }

        public byte _PhotoIconCol
        {
            get => this._Cols[60];
            set => this._Cols[60] = value;
        }

        public byte _WWWIconCol
        {
            get => this._Cols[61];
            set => this._Cols[61] = value;
        }

        public byte _AttachmentIconCol
        {
            get => this._Cols[62];
            set => this._Cols[62] = value;
        }

        /// <summary>
        /// Writes in the fixed order that loadFields reads back: row number, name, five free texts,
        /// the font only when SaveVersion is 4 or more, flags, use, both tables and the watermark.
        /// The company id is not written; the reader supplies it on load.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(this._RowNo);
            Streaming.writeString(this._Name, w);
            Streaming.writeString(this._FreeText1, w);
            Streaming.writeString(this._FreeText2, w);
            Streaming.writeString(this._FreeText3, w);
            Streaming.writeString(this._FreeText4, w);
            Streaming.writeString(this._FreeText5, w);
            if (SaveVersion >= 4)
                Streaming.writeString(this._Font, w);
            w.write(this._Flags);
            w.write(this._UseFor);
            byte[] rows = this._Rows;
            byte[] cols = this._Cols;
            StreamingManager.writeBytes(rows, w);
            StreamingManager.writeBytes(cols, w);
            Streaming.writeBytes(this._Watermark, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 3 and 4 are accepted, the two values Version can return; anything else
            // throws before a field is read.
            if (SavedWithVersion < 3 || SavedWithVersion > 4)
                throw new VersionException((TorlatecStreamableEntity) this, SavedWithVersion);
            // Company id and row number are set first because together they form the cache lookup
            // key used next.
            this._CompanyId = r.CompanyId;
            this._RowNo = r.readByte();
            // The same layout already in the company cache, or this instance when none is cached,
            // is handed to every read below as the existing value for that field.
            if (!(Company.GetRecordFromCache(this._CompanyId, typeof (CompanyDocumentLayout), (int) this._RowNo) is CompanyDocumentLayout layout))
                layout = this;
            // The trailing numbers 30, 100 and 50 go unchanged to readString for the name, the
            // free texts and the font.
            this._Name = Streaming.readString(r, layout._Name, 30);
            this._FreeText1 = Streaming.readString(r, layout._FreeText1, 100);
            this._FreeText2 = Streaming.readString(r, layout._FreeText2, 100);
            this._FreeText3 = Streaming.readString(r, layout._FreeText3, 100);
            this._FreeText4 = Streaming.readString(r, layout._FreeText4, 100);
            this._FreeText5 = Streaming.readString(r, layout._FreeText5, 100);
            // The font is read only for version 4, matching saveFields; for version 3, _Font keeps
            // its current value.
            if (SavedWithVersion >= 4)
                this._Font = Streaming.readString(r, layout._Font, 50);
            this._Flags = r.readByte();
            this._UseFor = r.readByte();
            // With InternalUse, the three byte arrays are read without an existing value;
            // otherwise the cached or current arrays are passed in.
            if (r.InternalUse)
            {
                this._Rows = Streaming.readBytes(r);
                this._Cols = Streaming.readBytes(r);
                this._Watermark = Streaming.readBytes(r);
            }
            else
            {
                this._Rows = Streaming.readBytes(layout._Rows, r);
                this._Cols = Streaming.readBytes(layout._Cols, r);
                this._Watermark = Streaming.readBytes(layout._Watermark, r);
            }
        }
    }
}
