/*
 * Wraps a project transaction record for client screens and reports, exposing its stored fields as
 * bindable properties. Setters write the base record's fields and raise PropertyChanged for the
 * property itself and for any derived column whose displayed value depends on it. Name, unit,
 * voucher, margin and text columns are computed on each read, mostly by looking up related records
 * through ClientHelper with the company id and the stored key. Only the item record is kept in a
 * field between reads. The reference properties at the end return related client objects for
 * reporting, and PrTypeText supplies two localized labels.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ZenmeTor.System;
using Torlatec.ClientTools.Controls;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The table attribute lets rows be updated through the client but not inserted or deleted.
    /// Property change events come from NotifyPropertyChanged further down, which every notifying
    /// setter here calls.
    /// </summary>
    [ClientTable(LabelKey = "Transactions", CanDelete = false, CanUpdate = true, CanInsert = false)]
    public class ProjectTransClient : ProjectTrans, IVariant, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Client-side flag with no counterpart among the stored fields used here; its property is
        /// marked NoSQL and raises no change event.
        /// </summary>
        bool _isTimeJournal;

        /// <summary>
        /// Part of the key together with Date, LineNumber and the five variant properties.
        /// </summary>
        [Display(Name = "Project", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Project)), Key]
        public string Project
        {
            get
            {
                return _Project;
            }
            set
            {
                // Returns early on an unchanged value, so listeners only hear real changes.
                // ProjectName is raised too because it is derived from _Project.
                if (_Project == value)
                    return;
                _Project = value;
                NotifyPropertyChanged("Project");
                NotifyPropertyChanged("ProjectName");
            }
        }

        [Display(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string ProjectName
        {
            get
            {
                // Looked up again on every read, so it follows _Project without any stored name.
                return ClientHelper.GetName(_CompanyId, typeof(Project), _Project);
            }
        }


        [Display(Name = "Date", ResourceType = typeof(ProjectTransClientText)), Key]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                // No equality check here, unlike Project, so assigning the same date still raises
                // an event.
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        [Display(Name = "LineNumber", ResourceType = typeof(ProjectTransClientText)), Key]
        public int LineNumber
        {
            get
            {
                return _LineNumber;
            }
            set
            {
                _LineNumber = value;
                NotifyPropertyChanged("LineNumber");
            }
        }

        [Display(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty
        {
            get
            {
                return _Qty;
            }
            set
            {
                // SalesAmount and CostAmount are raised so bound views re-read them, but their
                // getters only return the stored _SalesAmount and _CostAmount fields; nothing in
                // this setter recalculates those values.
                _Qty = value;
                NotifyPropertyChanged("Qty");
                NotifyPropertyChanged("SalesAmount");
                NotifyPropertyChanged("CostAmount");
            }
        }

        [Display(Name = "PurchasePrice", ResourceType = typeof(ProjectTransClientText))]
        public double PurchasePrice
        {
            get { return _PurchasePrice; }
            set
            {
                // Exact double comparison: any differing value, however small the difference,
                // counts as a change. PurchasePrice raises only itself, since no derived column
                // here reads it.
                if (_PurchasePrice == value)
                    return;
                _PurchasePrice = value;
                NotifyPropertyChanged("PurchasePrice");
            }
        }

        [Display(Name = "CostPrice", ResourceType = typeof(ProjectTransClientText))]
        public double CostPrice
        {
            get { return _CostPrice; }
            set
            {
                if (_CostPrice == value)
                    return;
                _CostPrice = value;
                NotifyPropertyChanged("CostPrice");
                // CostAmount is raised because it depends on the cost price; SalesAmount is not.
                NotifyPropertyChanged("CostAmount");
            }
        }

        [Display(Name = "SalesPrice", ResourceType = typeof(ProjectTransClientText))]
        public double SalesPrice
        {
            get { return _SalesPrice; }
            set
            {
                if (_SalesPrice == value)
                    return;
                _SalesPrice = value;
                NotifyPropertyChanged("SalesPrice");
                // Mirrors CostPrice, but for the sales side.
                NotifyPropertyChanged("SalesAmount");
            }
        }

        [Display(Name = "DiscountPct", ResourceType = typeof(ProjectTransClientText))]
        public double DiscountPct
        {
            get
            {
                return _DiscountPct;
            }
            set
            {
                // Discount affects both amounts, so both are raised, as in the Qty setter.
                _DiscountPct = value;
                NotifyPropertyChanged("DiscountPct");
                NotifyPropertyChanged("SalesAmount");
                NotifyPropertyChanged("CostAmount");
            }
        }

        /// <summary>
        /// Read-only; the value comes from the stored record, not from Qty, price and discount on
        /// this object.
        /// </summary>
        [Display(Name = "SalesAmount", ResourceType = typeof(ProjectTransClientText))]
        public double SalesAmount { get { return _SalesAmount; } }

        [Display(Name = "CostAmount", ResourceType = typeof(ProjectTransClientText))]
        public double CostAmount { get { return _CostAmount; } }

        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText))]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher { get { return _Voucher; } }

        [Display(Name = "VoucherPrefix", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public string VoucherX
        {
            get
            {
                // The number series record is fetched on every read. A prefix is placed directly
                // before the voucher text with no separator; if there is no series record or it
                // has no prefix, only the voucher text is returned.
                var numberSerie = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.NumberSerie), _NumberSerie) as Torlatec.DataModel.NumberSerie;
                if (numberSerie != null && numberSerie._Prefix != null)
                    return numberSerie._Prefix + NumberConvert.ToString(_Voucher);
                return NumberConvert.ToString(_Voucher);
            }
        }

        [StringLength(1000), Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        public string Text
        {
            get
            {
                string s;
                // Stored text wins unless it is null or starts with '+'. Such text is not shown at
                // all; instead the first available fallback is used: item name, payroll category
                // name, a creditor description, then category name.
                if (_Text != null && !(_Text.Length > 0 && _Text[0] == '+'))
                    s = _Text;
                else if (_Item != null)
                    s = ItemName;
                else if (_PayrollCategory != null)
                    s = PayrollCategoryName;
                else if (_CreditorAccount != null)
                {
                    // For the creditor case, s starts out null, so the output is built only from
                    // the creditor name or account and the invoice number.
                    s = null;
                    var elm = ClientHelper.GetName(_CompanyId, typeof(Creditor), _CreditorAccount);
                    // When the creditor name resolves and an invoice is set, the result is
                    // "<name>, <Invoice label>: <invoice>"; when it does not resolve, the account
                    // key is shown after the localized Creditor label instead.
                    if (elm != null)
                    {
                        if (_Invoice != 0)
                            s = StringBuilderReuse.Create(s).Append(elm).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').AppendNum(_Invoice).ToStringAndRelease();
                        else if (s != null)
                            s = s + elm;
                        else
                            s = elm;
                    }
                    else
                    {
                        if (_Invoice != 0)
                            s = StringBuilderReuse.Create(s).Append(Localization.lookup("Creditor")).Append(':').Append(' ').Append(_CreditorAccount).Append(',').Append(' ').Append(Localization.lookup("Invoice")).Append(':').Append(' ').AppendNum(_Invoice).ToStringAndRelease();
                        else
                            s = s + Localization.lookup("Creditor") + ": " + _CreditorAccount;
                    }
                }
                else if (_PrCategory != null)
                    s = CategoryName;
                else
                    s = null;
                // A transaction type is always put first. For example, type "Hours" and fallback
                // "Steel" give "Hours Steel", and type "Hours" with no text gives just "Hours".
                if (_TransType != null)
                    return s == null ? _TransType : _TransType + " " + s;

                // With no text and no type, the project name is the last fallback, which itself is
                // null when the project cannot be resolved.
                return s ?? ProjectName;
            }
            // Stores the raw value. Reading it back can return something else, for example the
            // item name when the stored text starts with '+'.
            set { _Text = value; NotifyPropertyChanged("Text"); }
        }

        [Display(Name = "EmployeeHoursJournal", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public bool IsTimeJournal
        {
            get { return _isTimeJournal; }
            set
            {
                // Raises no change event, so bound views will not refresh when this is set in
                // code.
                _isTimeJournal = value;
            }
        }

        [Display(Name = "ItemNumber", ResourceType = typeof(DCOrderText)), ForeignKey(ForeignKeyTable = typeof(InvItem))]
        public string Item
        {
            get { return _Item; }
            set
            {
                if (_Item == value)
                    return;
                _Item = value;
                // Clears the cached item record so the next itemRec read fetches the new item;
                // without this, ItemName and Unit would keep showing the previous item. Text is
                // raised because it may fall back to ItemName.
                _itemRec = null;
                NotifyPropertyChanged("Item");
                NotifyPropertyChanged("ItemName");
                NotifyPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Holds the item record fetched for _Item. The Item setter resets it whenever the key
        /// changes.
        /// </summary>
        protected InvItem _itemRec;
        /// <summary>
        /// Fetches lazily on first read. A failed lookup yields null, which ?? does not keep, so
        /// each later read tries the lookup again.
        /// </summary>
        InvItem itemRec { get { return _itemRec = _itemRec ?? ClientHelper.GetRef(_CompanyId, typeof(InvItem), _Item) as InvItem; } }
        [Display(Name = "ItemName", ResourceType = typeof(InvTransText)), NoSQL]
        public string ItemName { get { return itemRec?._Name; } }

        [Display(Name = "NumberSerie", ResourceType = typeof(ProjectTransClientText))]
        public string NumberSerie { get { return _NumberSerie; } }

        [Display(Name = "TransType", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLTransType))]
        public string TransType
        {
            get { return _TransType; }
            set
            {
                if (_TransType == value)
                    return;
                _TransType = value;
                NotifyPropertyChanged("TransType");
            }
        }

        [Display(Name = "HasVoucher", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public bool HasVoucher { get { return _DocumentRef != 0; } }

        [Display(Name = "DocumentRef", ResourceType = typeof(GLDailyJournalLineText))]
        public int DocumentRef { get { return _DocumentRef; } }

        [AppEnum(EnumName = nameof(AppEnums.ItemUnit))]
        [Display(Name = "Unit", ResourceType = typeof(InventoryText))]
        public string Unit
        {
            get
            {
                // The line's own unit wins when it is nonzero. Otherwise the unit comes from the
                // item record, and the result is null when there is no item.
                if (_Unit != 0)
                    return AppEnums.ItemUnit.ToString((int)_Unit);
                var item = itemRec;
                return item == null ? null : AppEnums.ItemUnit.ToString((int)item._Unit);
            }
        }

        [Display(Name = "CreditorAccount", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Creditor))]
        public string CreditorAccount
        {
            get
            {
                return _CreditorAccount;
            }
            set
            {
                if (_CreditorAccount == value)
                    return;
                _CreditorAccount = value;
                NotifyPropertyChanged("CreditorAccount");
                NotifyPropertyChanged("CreditorName");
            }
        }

        [Display(Name = "CreditorName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string CreditorName
        {
            get
            {
                // Resolved on each read from _CreditorAccount; the CreditorAccount setter raises
                // this name's event for that reason.
                return ClientHelper.GetName(_CompanyId, typeof(Creditor), _CreditorAccount);
            }
        }

        [Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrCategory))]
        public string PrCategory
        {
            get
            {
                return _PrCategory;
            }
            set
            {
                // Compares with ClientHelper.KeyEqual rather than ==, so what counts as an
                // unchanged key is decided there.
                if (ClientHelper.KeyEqual(_PrCategory, value))
                    return;
                _PrCategory = value;

                NotifyPropertyChanged("PrCategory");
                NotifyPropertyChanged("CategoryName");
            }
        }

        [Display(Name = "CategoryName", ResourceType = typeof(PrCategoryText)), NoSQL]
        public string CategoryName
        {
            get
            {
                return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory);
            }
        }

        [Display(Name = "PayrollCategory", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.EmpPayrollCategory))]
        public string PayrollCategory
        {
            get
            {
                return _PayrollCategory;
            }
            set
            {
                if (ClientHelper.KeyEqual(_PayrollCategory, value))
                    return;
                _PayrollCategory = value;
                NotifyPropertyChanged("PayrollCategory");
                NotifyPropertyChanged("PayrollCategoryName");
            }
        }

        [Display(Name = "PayrollCategoryName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string PayrollCategoryName
        {
            get
            {
                // Also used by Text as a fallback when there is no stored text and no item.
                return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.EmpPayrollCategory), _PayrollCategory);
            }
        }

        [Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Employee))]
        public string Employee
        {
            get
            {
                return _Employee;
            }
            set
            {
                // Same early-return pattern as the other key setters, followed by raising the
                // dependent name.
                if (ClientHelper.KeyEqual(_Employee, value))
                    return;
                _Employee = value;
                NotifyPropertyChanged("Employee");
                NotifyPropertyChanged("EmployeeName");
            }
        }

        [Display(Name = "EmployeeName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string EmployeeName
        {
            get
            {
                return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Employee), _Employee);
            }
        }

        [Display(Name = "Invoiced", ResourceType = typeof(ProjectTransClientText))]
        public bool Invoiced
        {
            get { return _Invoiced; }
            set
            {
                _Invoiced = value;
                NotifyPropertyChanged("Invoiced");
            }
        }

        [Display(Name = "InvoicedOnInvoice", ResourceType = typeof(ProjectTransClientText))]
        public int InvoicedOn
        {
            // Read-only; InvoicedOn, Invoice and WIPPosted are only shown here, never set.
            get { return _InvoicedOn; }
        }

        [Display(Name = "Invoiceable", ResourceType = typeof(ProjectTransClientText))]
        public bool Invoiceable
        {
            get { return _Invoiceable; }
            set
            {
                _Invoiceable = value;
                NotifyPropertyChanged("Invoiceable");
            }
        }

        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public long Invoice
        {
            get { return _Invoice; }
        }

        [Display(Name = "WIP", ResourceType = typeof(ProjectTransClientText))]
        public bool WIPPosted
        {
            get
            {
                return _WIPPosted;
            }
        }

        [Display(Name = "TimeFrom", ResourceType = typeof(ProjectTransClientText))]
        public int TimeFrom
        {
            get
            {
                return _TimeFrom;
            }
            set
            {
                // The value is narrowed to short. In the default unchecked context, values outside
                // the short range wrap, so 40000 would be stored and read back as -25536.
                _TimeFrom = (short)value;
                NotifyPropertyChanged("TimeFrom");
            }
        }

        [Display(Name = "TimeTo", ResourceType = typeof(ProjectTransClientText))]
        public int TimeTo
        {
            get
            {
                return _TimeTo;
            }
            set
            {
                // Same narrowing to short as TimeFrom.
                _TimeTo = (short)value;
                NotifyPropertyChanged("TimeTo");
            }
        }

        [Display(Name = "Task", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(ProjectTask))]
        public string Task
        {
            get
            {
                return _Task;
            }
            set
            {
                // No equality check and no dependent events; ProjectTaskRef reads _Task on each
                // access, so it needs no notification here.
                _Task = value;
                NotifyPropertyChanged("Task");
            }
        }

        [Display(Name = "SendToOrder", ResourceType = typeof(ProjectTransClientText))]
        public int SendToOrder
        {
            get
            {
                return _SendToOrder;
            }
            set
            {
                _SendToOrder = value;
                NotifyPropertyChanged("SendToOrder");
            }
        }

        [StringLength(20), Display(Name = "ReferenceNumber", ResourceType = typeof(DCOrderText))]
        public string ReferenceNumber
        {
            get
            {
                return _ReferenceNumber;
            }
            set
            {
                _ReferenceNumber = value;
                NotifyPropertyChanged("ReferenceNumber");
            }
        }

        [Display(Name = "Group", ResourceType = typeof(InventoryText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvGroup))]
        public String Group
        {
            get
            {
                // Looks the item up directly on every read instead of using the cached itemRec;
                // returns null when there is no item key or the item is not found.
                if (_Item != null)
                    return (ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item) as Torlatec.DataModel.InvItem)?._Group;
                else
                    return null;
            }
        }

        [Display(Name = "ProjectGroup", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.ProjectGroup))]
        public string ProjectGroup { get { return ProjectRef?.Group; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1
        {
            get { return _Dim1; }
            set
            {
                if (_Dim1 == value)
                    return;
                _Dim1 = value;
                NotifyPropertyChanged("Dimension1");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2
        {
            get { return _Dim2; }
            set
            {
                if (_Dim2 == value)
                    return;
                _Dim2 = value;
                NotifyPropertyChanged("Dimension2");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3
        {
            get { return _Dim3; }
            set
            {
                if (_Dim3 == value)
                    return;
                _Dim3 = value;
                NotifyPropertyChanged("Dimension3");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4
        {
            get { return _Dim4; }
            set
            {
                if (_Dim4 == value)
                    return;
                _Dim4 = value;
                NotifyPropertyChanged("Dimension4");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5
        {
            get { return _Dim5; }
            set
            {
                if (_Dim5 == value)
                    return;
                _Dim5 = value;
                NotifyPropertyChanged("Dimension5");
            }
        }

        [Display(Name = "Margin", ResourceType = typeof(DCInvoiceText)), NoSQL]
        public double Margin { get { return _SalesAmount - _CostAmount; } }

        [Display(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText)), NoSQL]
        public double MarginRatio
        {
            get
            {
                var sales = _SalesAmount;
                // Zero sales returns 0 instead of dividing by zero. For example, sales 200 and
                // cost 150 give (50 × 100) / 200 = 25, rounded to two decimals.
                return sales == 0d ? sales : Math.Round(((sales - _CostAmount)) * 100d / sales, 2);
            }
        }

        [AppEnum(EnumName = nameof(AppEnums.CategoryType))]
        [Display(Name = "CatType", ResourceType = typeof(PrCategoryText))]
        public string CatType
        {
            get
            {
                var rec = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory) as Torlatec.DataModel.PrCategory;
                // Null when there is no category key or the category is not found; otherwise the
                // category's type is converted to its enum text.
                return rec == null ? null : AppEnums.CategoryType.ToString((int)rec._CatType);
            }
        }

        public int Decimals
        {
            get
            {
                // Reports the item's own decimal count when the item resolves; otherwise the
                // default of 2 is returned.
                if (_Item != null)
                {
                    var itemRec = ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item) as Torlatec.DataModel.InvItem;
                    if (itemRec != null)
                        return itemRec._Decimals;
                }
                return 2;
            }
        }

        [Display(Name = "Variant1", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant1)), Key]
        public string Variant1
        {
            get { return _Variant1; }
            // Variant1 and Variant2 assign without an equality check, while Variant3 to Variant5
            // use KeyEqual. Every variant setter also raises Variant, because the combined string
            // is built from all five parts.
            set { _Variant1 = value; NotifyPropertyChanged("Variant1"); NotifyPropertyChanged("Variant"); }
        }

        [Display(Name = "Variant2", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant2)), Key]
        public string Variant2
        {
            get { return _Variant2; }
            set { _Variant2 = value; NotifyPropertyChanged("Variant2"); NotifyPropertyChanged("Variant"); }
        }

        [Display(Name = "Variant3", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant3)), Key]
        public string Variant3
        {
            get { return _Variant3; }
            set { if (ClientHelper.KeyEqual(_Variant3, value)) return; _Variant3 = value; NotifyPropertyChanged("Variant3"); NotifyPropertyChanged("Variant"); }
        }

        [Display(Name = "Variant4", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant4)), Key]
        public string Variant4
        {
            get { return _Variant4; }
            set { if (ClientHelper.KeyEqual(_Variant4, value)) return; _Variant4 = value; NotifyPropertyChanged("Variant4"); NotifyPropertyChanged("Variant"); }
        }

        [Display(Name = "Variant5", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant5)), Key]
        public string Variant5
        {
            get { return _Variant5; }
            set { if (ClientHelper.KeyEqual(_Variant5, value)) return; _Variant5 = value; NotifyPropertyChanged("Variant5"); NotifyPropertyChanged("Variant"); }
        }

        [Display(Name = "Variant", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string Variant { get { return InvVariant.VariantStr(this); } set { InvVariant.SetMultiVariant(this, value); } }

        [Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string VariantName { get { return InvVariant.VariantNameStr(this); } }

        [Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string Variant1Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant1), _Variant1); } }

        [Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string Variant2Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant2), _Variant2); } }

        [Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string Variant3Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant3), _Variant3); } }

        [Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string Variant4Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant4), _Variant4); } }

        [Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText)), NoSQL]
        public string Variant5Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant5), _Variant5); } }

        [Display(Name = "WorkSpace", ResourceType = typeof(ProjectTransClientText)), ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrWorkSpace))]
        public string WorkSpace
        {
            get { return _WorkSpace; }
            set
            {
                // Compared with KeyEqual like the other category-style keys; no derived column
                // depends on it here.
                if (ClientHelper.KeyEqual(_WorkSpace, value))
                    return;
                _WorkSpace = value;
                NotifyPropertyChanged("WorkSpace");
            }
        }

        #region nottable references ==================================================

        [Reporting]
        public InvItemClient InvItem
        {
            get
            {
                // Each reference below resolves again on every read from the stored key, returning
                // the client type for use in reports.
                return ClientHelper.GetRefClient<InvItemClient>(_CompanyId, typeof(Torlatec.DataModel.InvItem), _Item);
            }
        }

        [Reporting]
        public CreditorClient CreditorRef
        {
            get
            {
                return ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Torlatec.DataModel.Creditor), _CreditorAccount);
            }
        }

        [Reporting]
        public PrCategoryClient PrCategoryRef
        {
            get
            {
                return ClientHelper.GetRefClient<PrCategoryClient>(_CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory);
            }
        }

        [Reporting]
        public EmployeeClient EmployeeRef
        {
            get
            {
                return ClientHelper.GetRefClient<EmployeeClient>(_CompanyId, typeof(Torlatec.DataModel.Employee), _Employee);
            }
        }

        [Reporting]
        public ProjectClient ProjectRef
        {
            get
            {
                return ClientHelper.GetRefClient<ProjectClient>(_CompanyId, typeof(Torlatec.DataModel.Project), _Project);
            }
        }

        [Reporting]
        public EmpPayrollCategoryClient PayrollCategoryRef
        {
            get
            {
                return ClientHelper.GetRefClient<EmpPayrollCategoryClient>(_CompanyId, typeof(Torlatec.DataModel.EmpPayrollCategory), _PayrollCategory);
            }
        }

        [Reporting]
        public ProjectTaskClient ProjectTaskRef
        {
            get
            {
                // Null when the project cannot be resolved. A full Project record finds the task
                // itself; any other result is passed as the parent to a server lookup of the task.
                var project = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.Project), _Project);
                if (project == null)
                    return null;

                if (project is Torlatec.DataModel.Project prj)
                    return prj.FindTask(_Task);

                // Reached when the project reference is not a Torlatec.DataModel.Project instance.
                return ClientHelper.GetServerRef<ProjectTaskClient>(project, typeof(Torlatec.DataModel.ProjectTask), _Task);
            }
        }

        [Reporting]
        public GLDimType1Client RefDimension1
        {
            // The five dimension references use the CompanyId property, while the other references
            // use the _CompanyId field.
            get { return ClientHelper.GetRefClient<GLDimType1Client>(CompanyId, typeof(GLDimType1), _Dim1); }
        }
        [Reporting]
        public GLDimType2Client RefDimension2
        {
            get { return ClientHelper.GetRefClient<GLDimType2Client>(CompanyId, typeof(GLDimType2), _Dim2); }
        }
        [Reporting]
        public GLDimType3Client RefDimension3
        {
            get { return ClientHelper.GetRefClient<GLDimType3Client>(CompanyId, typeof(GLDimType3), _Dim3); }
        }
        [Reporting]
        public GLDimType4Client RefDimension4
        {
            get { return ClientHelper.GetRefClient<GLDimType4Client>(CompanyId, typeof(GLDimType4), _Dim4); }
        }
        [Reporting]
        public GLDimType5Client RefDimension5
        {
            get { return ClientHelper.GetRefClient<GLDimType5Client>(CompanyId, typeof(GLDimType5), _Dim5); }
        }
        #endregion

        #region From CrudAPI ==================================================

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when there are no subscribers. This is the single path every setter uses to
        /// raise change events.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns this object itself, so computed columns are read from the same instance.
        /// </summary>
        public object CalculatedFields
        {
            get { return this; }
        }


        [Reporting]
        public CompanyClient CompanyRef
        {
            get
            {
                // Resolved through Global by the record's company id on each read.
                return Global.CompanyRef(_CompanyId);
            }
        }
       
        #endregion
    }

    /// <summary>
    /// Each label is looked up through Localization on every read, so it follows the current
    /// localization.
    /// </summary>
    public class PrTypeText
    {
        public static string Name
        {
            get
            {
                return Localization.lookup("Name");
            }
        }

        public static string Code
        {
            get
            {
                return Localization.lookup("Code");
            }
        }
    }
}
