/*
 * Represents one project line on an order as a streamable record that carries quantity, prices,
 * discount, item, project, category, employee and five dimension keys. The property setters raise
 * PropertyChanged for the property itself and for any value derived from it, so bound views
 * refresh SalesAmount, CostAmount, Text and the looked-up names. The name and reference properties
 * resolve keys through ClientHelper using CompanyId, so CompanyId must be set before they return
 * anything useful. saveFields writes a bit mask followed by the fields in a fixed order, and
 * loadFields must read them back in that same order. SetMaster links the line to a DCOrder by
 * copying its RowId, company and project.
 */
using Torlatec.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    /// <summary>
    /// Class serves as 'Table' for DCOrderLine<br/>
    /// Note: Accessing properties on this class can be slow - so for performance use it only for 'MASTER FILES'
    /// </summary>
    public class DCOrderProjectLine
    {
        /// <summary>
        /// The order type for this class; the virtual __DCType returns it, and ClassId and
        /// Ordertype are derived from whatever __DCType returns.
        /// </summary>
        const byte _DCType = 0; // file type: type = DCOrderType
        /// <summary>
        /// The CompanyId setter writes only while this is zero, so the first nonzero company
        /// sticks; loadFields and SetMaster assign the field directly and can still change it.
        /// </summary>
        int _CompanyId;
        /// <summary>
        /// Gets or Sets CompanyId  Needed in APIApp so that it can find the company that the document belongs to
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        /// <summary>
        /// Has no setter; only SetMaster and loadFields assign it, and MasterIsSet treats any
        /// nonzero value as linked to an order.
        /// </summary>
        int _OrderRowId;
        /// <summary>
        /// Gets OrderLinePrimaryKey1  Required for SQL database only. should only be populated when the current object is part of a master record Use SetMaster to set the RowId.
        /// </summary>
        public int OrderRowId { get { return _OrderRowId; } }
        /// <summary>
        /// When either side's RowId is nonzero, Equals compares only RowIds, and GetHashCode
        /// returns it as the hash.
        /// </summary>
        int _RowId;
        /// <summary>
        /// Table- specific ID: DCOrderLine.RowId, Use RowIdKey to reference this field as a separate key
        /// </summary>
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        /// <summary> PrimaryKey(1) of table DCOrderLine, type int</summary>
        [Key]
        [NoSQL]
        public int PrimaryKey1Id { get { return OrderRowId; } }
        /// <summary> PrimaryKey(2) of table DCOrderLine, type int</summary>
        [Key]
        [NoSQL]
        public int PrimaryKey2Id { get { return RowId; } }

        /// <summary>
        /// Public backing fields like this one can be written directly; doing so raises no
        /// PropertyChanged event.
        /// </summary>
        public DateTime _Date;
        /// <summary>
        /// Stored as a float and written with w.write and read back with readSingle, so any change
        /// to its type must change both methods.
        /// </summary>
        public float _LineNumber;
        /// <summary>
        /// Built-in-index (LineNumber=1), sorted ascending, unique (sql-clustered!), Use IndexLineNumberKey to reference this field as a separate key <br/>
        /// The line number may be assigned manually, or automatically by the API
        /// </summary>
        [Display(Name = "LineNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        [Key]
        public float LineNumber { get { return _LineNumber; } set { _LineNumber = value; NotifyPropertyChanged("LineNumber"); } }
        /// <summary>
        /// Built-in-index (Date=2), sorted ascending <br/>
        /// The date for the transaction. Does not have to be the date the transaction was posted
        /// </summary>
        [Display(Name = "Date", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }

        /// <summary>
        /// The Qty setter also notifies SalesAmount and CostAmount, because both amounts are
        /// recomputed from Qty on every read.
        /// </summary>
        public double _Qty;
        /// <summary>
        /// Quantity of item. May be used or created from Warehouse and/or InvItem
        /// </summary>
        [Display(Name = "Qty", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); NotifyPropertyChanged("SalesAmount"); NotifyPropertyChanged("CostAmount"); } }
        /// <summary>
        /// A percentage, so 10 means ten percent off; _SalesAmount multiplies by (100 -
        /// DiscountPct) / 100.
        /// </summary>
        public double _DiscountPct;
        [Display(Name = "DiscountPct", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public double DiscountPct { get { return _DiscountPct; } set { _DiscountPct = value; NotifyPropertyChanged("DiscountPct"); NotifyPropertyChanged("SalesAmount"); NotifyPropertyChanged("CostAmount"); } }

        /// <summary>
        /// The setter returns early when the value is unchanged, so assigning the same price raises
        /// no events.
        /// </summary>
        public double _CostPrice;
        [Display(Name = "CostPrice", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public double CostPrice { get { return _CostPrice; } set { if (_CostPrice == value) return; _CostPrice = value; NotifyPropertyChanged("CostPrice"); NotifyPropertyChanged("CostAmount"); } }

        public double _SalesPrice;
        [Display(Name = "SalesPrice", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public double SalesPrice { get { return _SalesPrice; } set { if (_SalesPrice == value) return; _SalesPrice = value; NotifyPropertyChanged("SalesPrice"); NotifyPropertyChanged("SalesAmount"); } }
        /// <summary>
        /// Read-only and not stored; each read recomputes the amount from the current price,
        /// quantity and discount.
        /// </summary>
        [Display(Name = "SalesAmount", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public double SalesAmount { get { return _SalesAmount; } }
        [Display(Name = "CostAmount", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public double CostAmount { get { return _CostAmount; } }

        /// <summary>
        /// Bit 0 holds OnHold, bit 1 Approved and bit 2 IsInvoice. Each setter clears its bit and
        /// then ORs it back in, leaving the other bits alone; for example, setting _Approved to
        /// true on 0b101 gives 0b111.
        /// </summary>
        public byte _Flags; // byte supported
        /// <summary>
        /// On Hold.<br/>
        /// When true, the data is in one of the 'DC'-Splits
        /// </summary>
        public bool _OnHold { get { return (_Flags & (1 << 0)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 0)) | (value ? (1 << 0) : 0)); } }
        /// <summary>
        /// Approved.<br/>
        /// When true, the the order is finished or the Credit-limit is overridden
        /// </summary>
        public bool _Approved { get { return (_Flags & (1 << 1)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 1)) | (value ? (1 << 1) : 0)); } }
        /// <summary>
        /// Invoice.
        /// </summary>
        public bool _IsInvoice { get { return (_Flags & (1 << 2)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 2)) | (value ? (1 << 2) : 0)); } }

        /// <summary>
        /// Besides its own change, the Item setter announces ItemName, and it announces Text when
        /// _Text is null, because Text then shows the item's name.
        /// </summary>
        public string _Item;
        [Display(Name = "ItemNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(InvItem))]
        public string Item { get { return _Item; } set { if (_Item == value) return; _Item = value; NotifyPropertyChanged("Item"); NotifyPropertyChanged("ItemName"); if (_Text == null) NotifyPropertyChanged("Text"); } }
        /// <summary>
        /// The name of the referenced account
        /// </summary>
        [Display(Name = "ItemName", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [NoSQL]
        public string ItemName { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); } }

        /// <summary>
        /// Null means "use the item name": the Text getter returns ItemName while _Text is null and
        /// an item is set. saveFields tests _Text rather than Text, so the fallback name is never
        /// stored.
        /// </summary>
        public string _Text;
        [StringLength(1000)] // sql-type = nvarchar
        [Display(Name = "Text", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        public string Text { get { return (_Text == null && _Item != null) ? ItemName : _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        public string _TransType;
        [Display(Name = "TransType", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        public string TransType { get { return _TransType; } set { _TransType = value; NotifyPropertyChanged("TransType"); } }

        public string _Project;
        [Display(Name = "Project", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardCategoryText))]
        [ForeignKey(ForeignKeyTable = typeof(Project))]
        public string Project { get { return _Project; } set { if (_Project == value) return; _Project = value; NotifyPropertyChanged("Project"); NotifyPropertyChanged("ProjectName"); } }
        /// <summary>
        /// The name of the referenced account
        /// </summary>
        [Display(Name = "ProjectName", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [NoSQL]
        public string ProjectName { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }

        /// <summary>
        /// Its setter compares with ClientHelper.KeyEqual instead of ==. saveFields writes this key
        /// without a mask bit, and loadFields reads it without one.
        /// </summary>
        public string _PrCategory;
        [Display(Name = "PrCategory", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [ForeignKey(ForeignKeyTable = typeof(PrCategory))]
        [Required]
        public string PrCategory { get { return _PrCategory; } set { if (Torlatec.ClientTools.DataModel.ClientHelper.KeyEqual(_PrCategory, value)) return; _PrCategory = value; NotifyPropertyChanged("PrCategory"); NotifyPropertyChanged("CategoryName"); } }
        /// <summary>
        /// The name of the referenced account
        /// </summary>
        [Display(Name = "CategoryName", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrCategoryText))]
        [NoSQL]
        public string CategoryName { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }

        /// <summary>
        /// Like PrCategory, its setter uses KeyEqual to decide whether the value changed before it
        /// notifies Employee and EmployeeName.
        /// </summary>
        public string _Employee;
        [Display(Name = "Employee", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        public string Employee { get { return _Employee; } set { if (Torlatec.ClientTools.DataModel.ClientHelper.KeyEqual(_Employee, value)) return; _Employee = value; NotifyPropertyChanged("Employee"); NotifyPropertyChanged("EmployeeName"); } }
        /// <summary>
        /// The name of the referenced account
        /// </summary>
        [Display(Name = "EmployeeName", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [NoSQL]
        public string EmployeeName { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); } }

        /// <summary>
        /// Limited to 20 characters, a limit that loadFields passes to readStringClientOrg.
        /// </summary>
        public string _ReferenceNumber;
        /// <summary>
        /// ReferenceNumber supports 'Find INvoice paid'
        /// </summary>
        [StringLength(20)]
        [Display(Name = "ReferenceNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string ReferenceNumber { get { return _ReferenceNumber; } set { _ReferenceNumber = value; NotifyPropertyChanged("ReferenceNumber"); } }

        /// <summary>
        /// A second project key. It has its own mask bit, 0x800, and is the last field written and
        /// read.
        /// </summary>
        public string _ProjectForward;
        [Display(Name = "ProjectForward", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Project))]
        public string ProjectForward { get { return _ProjectForward; } set { if (_ProjectForward == value) return; _ProjectForward = value; NotifyPropertyChanged("ProjectForward"); NotifyPropertyChanged("ProjectForwardName"); } }
        /// <summary>
        /// The name of the referenced account
        /// </summary>
        [Display(Name = "ProjectForwardName", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [NoSQL]
        public string ProjectForwardName { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Project), _ProjectForward); } }

        /// <summary>
        /// Number of decimals to be used when entering Qty for an order.
        /// </summary>
        public int Decimals { get {
                // Decimals looks up the item for _Item in this company. A typed InvItem gives its
                // _Decimals directly; any other object is read through its "Decimals" property and
                // converted to a byte. When no item is found, the getter falls back to 2.
                var item = Torlatec.ClientTools.DataModel.ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item);
                if (item != null)
                {
                    var ans = item as Torlatec.DataModel.InvItem;
                    if (ans != null)
                        return ans._Decimals;
                    return System.Convert.ToByte(Torlatec.ClientTools.DataModel.ClientHelper.GetProperty(item, "Decimals"));
                }
                return 2; } }

        /// <summary>
        /// _Dim1 to _Dim5 back Dimension1 to Dimension5 and use mask bits 0x1000000 through
        /// 0x10000000, one bit per dimension.
        /// </summary>
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType1))]
        public string Dimension1 { get { return _Dim1; } set { if (_Dim1 == value) return; _Dim1 = value; NotifyPropertyChanged("Dimension1"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType2))]
        public string Dimension2 { get { return _Dim2; } set { if (_Dim2 == value) return; _Dim2 = value; NotifyPropertyChanged("Dimension2"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType3))]
        public string Dimension3 { get { return _Dim3; } set { if (_Dim3 == value) return; _Dim3 = value; NotifyPropertyChanged("Dimension3"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType4))]
        public string Dimension4 { get { return _Dim4; } set { if (_Dim4 == value) return; _Dim4 = value; NotifyPropertyChanged("Dimension4"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType5))]
        public string Dimension5 { get { return _Dim5; } set { if (_Dim5 == value) return; _Dim5 = value; NotifyPropertyChanged("Dimension5"); } }

        /// <summary>
        /// Pointer to Project {Project}.
        /// In Reporting section only
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.ProjectClient ProjectRef { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefClient<Torlatec.ClientTools.DataModel.ProjectClient>(CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }
        /// <summary>
        /// Pointer to PrCategory {PrCategory}.
        /// In Reporting section only
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.PrCategoryClient PrCategoryRef { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefClient<Torlatec.ClientTools.DataModel.PrCategoryClient>(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }
        /// <summary>
        /// Pointer to Employee {Employee}.
        /// In Reporting section only
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.EmployeeClient EmployeeRef { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefClient<Torlatec.ClientTools.DataModel.EmployeeClient>(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); } }
        /// <summary>
        /// Pointer to InvItem {InvItem}.
        /// In Reporting section only
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.InvItemClient InvItem { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefClient<Torlatec.ClientTools.DataModel.InvItemClient>(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); } }
        /// <summary>
        /// Pointer to Project {Project}.
        /// In Reporting section only
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.ProjectClient ProjectForwardRef { get { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefClient<Torlatec.ClientTools.DataModel.ProjectClient>(CompanyId, typeof(Torlatec.DataModel.Project), _ProjectForward); } }

        /// <summary>
        /// Raised by NotifyPropertyChanged, which every notifying setter calls, often several times
        /// for derived properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary> Call NotifyPropertyChanged if a property is changed </summary> 
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary> Property 'Ordertype'</summary>
        public virtual byte __DCType() { return _DCType; } 
        /// <summary> Property 'Ordertype' </summary>
        public OrderType Ordertype { get { return (OrderType)(__DCType()); } }
        /// <summary>
        /// A nonzero RowId on either side decides equality by RowId alone. Two unsaved lines are
        /// first compared on line number, date, prices, project, category, item and raw text, and
        /// only when all of these match is the result left to base.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oTrans = obj as DCOrderProjectLine;
            if (oTrans != null)
            {
                if (oTrans._RowId != 0 || _RowId != 0)
                    return oTrans._RowId == _RowId;

                if (_LineNumber == oTrans._LineNumber
                    && _Date == oTrans._Date && _CostPrice == oTrans._CostPrice && _SalesPrice == oTrans._SalesPrice
                && _Project == oTrans._Project && _PrCategory == oTrans._PrCategory && _Item == oTrans._Item && _Text == oTrans._Text)
                    return base.Equals(obj);
            }
            return false;
        }

        /// <summary>
        /// Unsaved lines all hash to 0; this agrees with Equals, which only reports equal RowIds as
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Returns Version Number for SaveFields function
        /// </summary>
        public int Version(int ClientAPIVersion) { return VersionNumber; }

        /// <summary>
        /// loadFields rejects any data saved with a version other than this one, and Version
        /// returns it regardless of the client API version passed in.
        /// </summary>
        const int VersionNumber = 1;
        /// <summary> Returns Class-ID </summary>
        public int ClassId()
        {
            // Types 0 and 1 map to 245 and type 2 to 246. Any other value also falls to 245
            // through the shared default label.
            switch (__DCType())
            {
                default:
                case 0:  return 245;
                case 1:  return 245;
                case 2:  return 246;
            }
        }
        /// <summary> Save fields </summary> 
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Each optional field gets one mask bit, set only when the string is non-null or
            // Streaming.HasValue reports a value. Absent fields then cost nothing in the stream.
            long Mask = 0L;
            if (Item != null)
                Mask |= 0x1L;
            if (Project != null)
                Mask |= 0x20L;
            if (Employee != null)
                Mask |= 0x40L;
            if (_Text != null)
                Mask |= 0x80L;
            if (Streaming.HasValue(_DiscountPct))
                Mask |= 0x200L;
            if (Streaming.HasValue(_Qty))
                Mask |= 0x400L;
            if (ProjectForward != null)
                Mask |= 0x800L;
            if (TransType != null)
                Mask |= 0x2000L;
            if (Dimension1 != null)
                Mask |= 0x1000000L;
            if (Dimension2 != null)
                Mask |= 0x2000000L;
            if (Dimension3 != null)
                Mask |= 0x4000000L;
            if (Dimension4 != null)
                Mask |= 0x8000000L;
            if (Dimension5 != null)
                Mask |= 0x10000000L;
            if (Streaming.HasValue(_CostPrice))
                Mask |= 0x40000L;
            if (Streaming.HasValue(_SalesPrice))
                Mask |= 0x80000L;
            if (ReferenceNumber != null)
                Mask |= 0x80000000L;
            // The fixed header is Mask, RowId, OrderRowId, LineNumber, Date and Flags. After it,
            // the optional fields follow in an order that loadFields repeats exactly, so
            // reordering any write requires the same change in loadFields.
            w.writeNum(Mask);
            w.writeNum(_RowId);
            w.writeNum(_OrderRowId);
            w.write(_LineNumber);
            Streaming.writeSmallDate(_Date, w);
            w.write(_Flags);
            // The decimal masks equal the hex bits set above: 262144 is 0x40000 (CostPrice),
            // 524288 is 0x80000 (SalesPrice), 128 is 0x80, 1024 is 0x400 and 512 is 0x200.
            if ((Mask & 262144L) != 0) Streaming.writeMoneyNotNull(_CostPrice, w);
            if ((Mask & 524288L) != 0) Streaming.writeMoneyNotNull(_SalesPrice, w);
            if ((Mask & 128L) != 0) w.writeNotNullStr(_Text);
            if ((Mask & 0x80000000L) != 0) w.writeNotNullStr(_ReferenceNumber);
            if ((Mask & 1024L) != 0) StreamingManager.writeDouble(_Qty, w);
            if ((Mask & 512L) != 0) Streaming.writeMoney(_DiscountPct, w);
            if ((Mask & 0x1L) != 0) Streaming.writeString(_Item, w);
            if ((Mask & 0x20L) != 0) Streaming.writeString(_Project, w);
            // Written with no mask test because the field is required; loadFields reads it at this
            // same position with no test either.
            Streaming.writeString(_PrCategory, w);
            if ((Mask & 0x40L) != 0) Streaming.writeString(_Employee, w);
            if ((Mask & 0x2000L) != 0) Streaming.writeString(_TransType, w);
            if ((Mask & 0x1000000L) != 0) Streaming.writeString(_Dim1, w);
            if ((Mask & 0x2000000L) != 0) Streaming.writeString(_Dim2, w);
            if ((Mask & 0x4000000L) != 0) Streaming.writeString(_Dim3, w);
            if ((Mask & 0x8000000L) != 0) Streaming.writeString(_Dim4, w);
            if ((Mask & 0x10000000L) != 0) Streaming.writeString(_Dim5, w);
            if ((Mask & 0x800L) != 0) Streaming.writeString(_ProjectForward, w);
        }
        /// <summary> Load fields </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Data saved with any other version goes to VersionException.Exit before anything is
            // read.
            if (SavedWithVersion != VersionNumber)
                VersionException.Exit(this, SavedWithVersion);
            // Takes the company from the reader and bypasses the set-once CompanyId setter, so a
            // reused object picks up the reader's company.
            _CompanyId = r.CompanyId;
            var Mask = r.readNum();
            _RowId = (int)r.readNum();
            _OrderRowId = (int)r.readNum();
            _LineNumber = r.readSingle();
            _Date = Streaming.readSmallDate(r);
            _Flags = r.readByte();
            // Resets the numeric fields first, so a field whose mask bit is clear reads as 0
            // instead of keeping a value from earlier use of the object. The other fields are
            // reset in the else branch of their own line.
            _CostPrice = 0; _SalesPrice = 0; _Qty = 0;
            if ((Mask & 262144L) != 0) _CostPrice = Streaming.readMoney(r);
            if ((Mask & 524288L) != 0) _SalesPrice = Streaming.readMoney(r);
            // readStringClientOrg receives the current _Text together with the 1000-character
            // limit that matches the StringLength attribute on Text.
            if ((Mask & 128L) != 0) _Text = Streaming.readStringClientOrg(r, _Text, 1000); else _Text = null;
            if ((Mask & 0x80000000L) != 0) _ReferenceNumber = Streaming.readStringClientOrg(r, _ReferenceNumber, 20); else _ReferenceNumber = null;
            if ((Mask & 1024L) != 0) _Qty = StreamingManager.readDouble(r); 
            if ((Mask & 512L) != 0) _DiscountPct = Streaming.readMoney(r); else _DiscountPct = 0;
            if ((Mask & 0x1L) != 0) _Item = Streaming.ReadKeyStr(r, typeof(InvItem)); else _Item = null;
            if ((Mask & 0x20L) != 0) _Project = Streaming.ReadKeyStr(r, typeof(Project)); else _Project = null;
            // Always read, matching the unconditional write of _PrCategory in saveFields.
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            if ((Mask & 0x40L) != 0) _Employee = Streaming.ReadKeyStr(r, typeof(Employee)); else _Employee = null;
            if ((Mask & 0x2000L) != 0) _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType)); else _TransType = null;
            if ((Mask & 0x1000000L) != 0) _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1)); else _Dim1 = null;
            if ((Mask & 0x2000000L) != 0) _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2)); else _Dim2 = null;
            if ((Mask & 0x4000000L) != 0) _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3)); else _Dim3 = null;
            if ((Mask & 0x8000000L) != 0) _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4)); else _Dim4 = null;
            if ((Mask & 0x10000000L) != 0) _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5)); else _Dim5 = null;
            if ((Mask & 0x800L) != 0) _ProjectForward = Streaming.ReadKeyStr(r, typeof(Project)); else _ProjectForward = null;
        }
        
        //dynamic calculated fields
        /// <summary>
        /// SalesAmount; type = double;
        /// </summary>
        public double _SalesAmount
        {
            // A zero Qty means the price is the whole line amount: SalesPrice 100 with a 10
            // percent discount gives 90, and with no discount it gives 100 unrounded. Otherwise
            // the amount is price times quantity times the discount factor, rounded by
            // GLVat.Round; for example, 100 × 3 × 90 / 100 = 270.
            get
            {
                if (_Qty == 0)
                {
                    if (_DiscountPct == 0)
                        return _SalesPrice;
                    else
                        return GLVat.Round(_SalesPrice * (100d - _DiscountPct) / 100d);
                }
                else
                    return GLVat.Round(_SalesPrice * _Qty * (100d - _DiscountPct) / 100d);
            }
        }
        /// <summary>
        /// CostAmount; type = double;
        /// </summary>
        public double _CostAmount
        {
            // A zero Qty returns CostPrice unchanged. Otherwise the result is Qty × CostPrice
            // rounded by GLVat.Round; for example, 2.5 × 40 = 100. The discount plays no part
            // here.
            get
            {
                if (_Qty == 0)
                    return _CostPrice;
                else
                    return GLVat.Round(_Qty * _CostPrice);
            }
        }
        /// <summary>
        /// Returns the line itself, so the calculated values are read straight from _SalesAmount
        /// and _CostAmount.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// True once SetMaster or loadFields has stored a nonzero order RowId.
        /// </summary>
        public bool MasterIsSet() { return _OrderRowId != 0; }
        /// <summary>
        /// The company is always copied from the master. Only a DCOrder master also sets the order
        /// link and the project, and resets RowId to 0, after which Equals compares field values
        /// for this line.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as DCOrder;
            if (master != null)
            {
                _OrderRowId = master.RowId;
                _Project = master._Project;
                RowId = 0;
            }
        }

        /// <summary>
        /// Resolves the company record through Global.CompanyRef using this line's CompanyId.
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting] public Torlatec.ClientTools.DataModel.CompanyClient CompanyRef { get { return Torlatec.ClientTools.DataModel.Global.CompanyRef(CompanyId); } }
    }
}
