using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using Torlatec.ClientTools.DataModel;
using ZenmeTor.Service;
using System.Runtime.CompilerServices;


#if !SILVERLIGHT
using ZenmeTor.System;
using static Torlatec.Script.parser;
#endif
namespace Torlatec.DataModel
{
    public class Company : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity, IRowId, IdKey
    {
        public const int CLASS_ID = 1;

        #region Fields
        TableFieldDataRow userFields;
        byte AttachmentFlags;
        byte _ident;
        int _RowId;
        public int _OwnerUid;
        public string _Name;
        public string _Address1;
        public string _Address2;
        public string _Address3;
        public string _Id;
        public string _Duns;
        public string _GLN;
        public string _ClientId;
        public string _EORI;
        public long _MobilePay;
        public int _BackupFrom;
        long _Rights;
        public CompanyTypeType _CompanyType;
        public byte _Country;
        public byte _Currency;
        public byte _VatPeriod;
        byte _FlagsAdmin;
        long _Flags;
        long _Flags2;
        public DateTime _Created;
        public DateTime _Deleted;
        public DateTime _Deactivated;
        public DateTime _LastInvoice;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        public string _Director;
        public string _Chairman;
        public string _VatNumber;
        public string _CreditorIdNumber;
        public string _Court;
        public string _Www;
        public string _StartupUrl;
        public string _ForwardEmail;
        public string _Email;
        public string _Fax;
        public string _Phone;
        public string _NationalBank;
        public string _BankName;
        public string _SWIFT;
        public string _IBAN;
        public string _FIK;
        public string _Withholding;
        public byte _FIKDebtorIdPart;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public int _Accountant;
        public int _TransInYear;
        byte[] _CustomFields;
        public List<UserMenu> userMenuDefs;
        public string XmlMenu;
        public int menuFlags;
        SQLCacheTemplateRow<SortedFields> _sortedFields;
        static sortTableField sorter;
        public List<TableHeader> UserTables;
        Dictionary<int, TableField[]> Fields;
        public ZenmeTor.DynamicsProperty UserProps;
        public byte[] Logo;
        public object ODataModel;
        internal bool LoadedInGetCompany;
        Dictionary<string, object> _FreePluginData;
        internal bool _HasADControl;
        internal Guid _ADClientId;
        internal Guid _ADTenantId;
        #endregion
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
                _RowId = MasterEntity.CompanyId;
        }

        public void SetCompanyId(Company Comp)
        {
            _RowId = Comp._RowId;
        }
        public string ScanEmail
        {
            get
            {
                var id = (_RowId + 113L) * 11017L + 7L;
                return "scan" + NumberConvert.ToString(id) + "@voucher-mail.example";
            }
        }

        public bool RereadOnEdit { get { return true; } }

        public bool RoundTo100 { get { return !CurrencyUtil.HasDecimals(_Currency); } }

        public bool HasDecimals { get { return CurrencyUtil.HasDecimals(_Currency); } }

        public bool SameCurrency(byte cur, byte cur2)
        {
            return cur == cur2 || SameCurrency(cur) && SameCurrency(cur2);
        }
        public bool SameCurrency(Currencies cur, Currencies cur2)
        {
            return cur == cur2 || SameCurrency((byte)cur) && SameCurrency((byte)cur2);
        }
        public bool SameCurrency(Currencies cur)
        {
            return cur == 0 || (byte)cur == _Currency;
        }
        public bool SameCurrency(byte cur)
        {
            return cur == 0 || cur == _Currency;
        }
        
        public bool _HasWithholding { get { return _Country == 202 || _Country == 213; } }

        public CountryCode _CountryId { get { return (CountryCode)_Country; } set { _Country = (byte)value; } }
        public Currencies _CurrencyId { get { return (Currencies)_Currency; } set { _Currency = (byte)value; } }
        public int NumberOfDimensions { get { return (int)(_Flags & 7); } set { _Flags &= ~7L; _Flags |= ((uint)value & 7); } }
        public bool _ResellerAccess { get { return ((_Flags & 8) == 0); } set { this._Flags &= ~8L; if (!value) _Flags |= 8; } }
        public bool _LogTableChanges { get { return ((_Flags & 16) != 0); } set { this._Flags &= ~16L; if (value) _Flags |= 16; } }
        public int _PaymentCodeOption { get { return (int)(_Flags >> 6) & 3; } set { this._Flags &= ~192L; _Flags |= ((uint)value & 3) << 6; } }
        public bool Ledger { get { return ((_Flags & 0x00100) == 0); } set { this._Flags &= ~0x00100L; if (!value) _Flags |= 0x00100; } }
        public bool BankStatement { get { return ((_Flags & 0x00200) == 0); } set { this._Flags &= ~0x00200L; if (!value) _Flags |= 0x00200; } }
        public bool PhycicalVoucher { get { return ((_Flags & 0x00400) == 0); } set { this._Flags &= ~0x00400L; if (!value) _Flags |= 0x00400; } }
        public bool Contacts { get { return ((_Flags & 0x00800) == 0); } set { this._Flags &= ~0x00800L; if (!value) _Flags |= 0x00800; } }
        public bool Attachments { get { return ((_Flags & 0x01000) == 0); } set { this._Flags &= ~0x01000L; if (!value) _Flags |= 0x01000; } }
        public bool Debtor{ get { return ((_Flags & 0x02000) == 0); } set { this._Flags &= ~0x02000L; if (!value) _Flags |= 0x02000; } }
        public bool Order { get { return ((_Flags & 0x04000) == 0); } set { this._Flags &= ~0x04000L; if (!value) _Flags |= 0x04000; } }
        public bool Creditor { get { return ((_Flags & 0x08000) == 0); } set { this._Flags &= ~0x08000L; if (!value) _Flags |= 0x08000; } }
        public bool Purchase { get { return ((_Flags & 0x10000) == 0); } set { this._Flags &= ~0x10000L; if (!value) _Flags |= 0x10000; } }
        public bool Inventory { get { return ((_Flags & 0x20000) == 0); } set { this._Flags &= ~0x20000L; if (!value) _Flags |= 0x20000; } }
        public bool InvBOM { get { return ((_Flags & 0x40000) == 0); } set { this._Flags &= ~0x40000L; if (!value) _Flags |= 0x40000; } }
        public bool InvPrice { get { return ((_Flags & 0x80000) == 0); } set { this._Flags &= ~0x80000L; if (!value) _Flags |= 0x80000; } }
        public bool InvClientName { get { return ((_Flags & 0x100000) == 0); } set { this._Flags &= ~0x100000L; if (!value) _Flags |= 0x100000; } }
        public bool Project { get { return ((_Flags & 0x200000) != 0); } set { this._Flags &= ~0x200000L; if (value) _Flags |= 0x200000; } }
        public bool Storage { get { return ((_Flags & 0x400000) != 0); } set { this._Flags &= ~0x400000L; if (value) _Flags |= 0x400000; } }
        public bool Warehouse { get { return ((_Flags & 0xC00000) == 0xC00000); } set { this._Flags &= ~0x800000L; if (value) _Flags |= 0x800000; } }
        public bool Location { get { return ((_Flags & 0x1C00000) == 0x1C00000); } set { this._Flags &= ~0x1000000L; if (value) _Flags |= 0x1000000; } }
        public bool ItemVariants { get { return ((_Flags & 0x2000000) != 0); } set { this._Flags &= ~0x2000000L; if (value) _Flags |= 0x2000000; } }
        public bool CRM { get { return ((_Flags & 0x4000000) != 0); } set { this._Flags &= ~0x4000000L; if (value) _Flags |= 0x4000000; } }
        public bool SerialBatchNumbers { get { return ((_Flags & 0x8000000) != 0); } set { this._Flags &= ~0x8000000L; if (value) _Flags |= 0x8000000; } }
        public bool CreditorPrice { get { return ((_Flags & 0x10000000) != 0); } set { this._Flags &= ~0x10000000L; if (value) _Flags |= 0x10000000; } }
        public bool Shipments { get { return ((_Flags & 0x20000000) != 0); } set { this._Flags &= ~0x20000000L; if (value) _Flags |= 0x20000000; } }
        public bool StorageOnAll { get { return ((_Flags & 0x40400000) == 0x40400000); } set { this._Flags &= ~0x40000000L; if (value) _Flags |= 0x40000000; } }
        public bool DeliveryAddress { get { return ((_Flags & 0x80000000) == 0); } set { this._Flags &= ~0x80000000L; if (!value) _Flags |= 0x80000000; } }
        public bool CheckEAN { get { return ((_Flags & 0x100000000) == 0); } set { this._Flags &= ~0x100000000L; if (!value) _Flags |= 0x100000000; } }
        public bool PurchaseCharges { get { return ((_Flags & 0x200000000) != 0); } set { this._Flags &= ~0x200000000L; if (value) _Flags |= 0x200000000; } }
        public bool AllowMinusDebCre { get { return ((_Flags & 0x400000000) == 0); } set { this._Flags &= ~0x400000000L; if (!value) _Flags |= 0x400000000; } }
        public bool _RestateCostPerLocation { get { return ((_Flags & 0x800000000) != 0); } set { this._Flags &= ~0x800000000L; if (value) _Flags |= 0x800000000; } }
        public bool _UpdateCostOnPurchase { get { return ((_Flags & 0x1000000000) == 0); } set { this._Flags &= ~0x1000000000L; if (!value) _Flags |= 0x1000000000; } }
        public bool _AllowNegativStock { get { return ((_Flags & 0x2000000000) == 0); } set { this._Flags &= ~0x2000000000L; if (!value) _Flags |= 0x2000000000; } }
        public bool Packnote { get { return ((_Flags & 0x4000000000) != 0); } set { this._Flags &= ~0x4000000000L; if (value) _Flags |= 0x4000000000; } }
        public bool Production { get { return ((_Flags & 0x8000000000) != 0); } set { this._Flags &= ~0x8000000000L; if (value) _Flags |= 0x8000000000; } }
        public StorageRegister _OrderLineStorage { get { return (StorageRegister)((_Flags >> 40) & 3); } set { this._Flags &= ~0x30000000000L; _Flags |= (((long)value & 3) << 40); } }
        public StorageRegister _PurchaseLineStorage { get { return (StorageRegister)((_Flags >> 42) & 3); } set { this._Flags &= ~0xC0000000000L; _Flags |= (((long)value & 3) << 42); } }
        public bool _OrderLineOne { get { return ((_Flags & 0x100000000000) == 0); } set { this._Flags &= ~0x100000000000L; if (!value) _Flags |= 0x100000000000; } }
        public bool _PurchaseLineOne { get { return ((_Flags & 0x200000000000) != 0); } set { this._Flags &= ~0x200000000000L; if (value) _Flags |= 0x200000000000; } }
        public bool _OnHandScreenInOrder { get { return ((_Flags & 0x2000000000000) != 0); } set { this._Flags &= ~0x2000000000000L; if (value) _Flags |= 0x2000000000000; } }
        public bool _OrderLineEditDelivered { get { return ((_Flags & 0x400000000000) == 0); } set { this._Flags &= ~0x400000000000L; if (!value) _Flags |= 0x400000000000; } }
        public bool _PurchaseLineEditDelivered { get { return ((_Flags & 0x800000000000) == 0); } set { this._Flags &= ~0x800000000000L; if (!value) _Flags |= 0x800000000000; } }
        public bool _OnHandScreenInPurchase { get { return ((_Flags & 0x4000000000000) != 0); } set { this._Flags &= ~0x4000000000000L; if (value) _Flags |= 0x4000000000000; } }
        public int _AutoSettlement { get { return (int)((_Flags >> 51) & 3); } set { this._Flags &= ~0x18000000000000L; _Flags |= (((long)value & 3) << 51); } }
        public bool _InvoiceAccountOnInvTrans { get { return ((_Flags & 0x1000000000000) == 0); } set { this._Flags &= ~0x1000000000000L; if (!value) _Flags |= 0x1000000000000; } }
        public int _ConvertedFrom { get { return (int)((_Flags >> 53) & 7); } set { this._Flags &= ~0xE0000000000000L; _Flags |= (((long)value & 7) << 53); } }
        public bool _BlockSendEmail { get { return ((_Flags & 0x100000000000000) != 0); } set { this._Flags &= ~0x100000000000000L; if (value) _Flags |= 0x100000000000000; } }
        public bool Claims { get { return ((_Flags & 0x200000000000000) != 0); } set { this._Flags &= ~0x200000000000000L; if (value) _Flags |= 0x200000000000000; } }
        public bool _InvoiceUseQtyNow { get { return ((_Flags & 0x400000000000000) != 0); } set { this._Flags &= ~0x400000000000000L; if (value) _Flags |= 0x400000000000000; } }
        public bool _InvoiceShowEmptyLines { get { return ((_Flags & 0x800000000000000) != 0); } set { this._Flags &= ~0x800000000000000L; if (value) _Flags |= 0x800000000000000; } }

        public bool FirstInvoice { get { return ((_Flags2 & 0x000000001) != 0); } set { this._Flags2 &= ~0x000000001L; if (value) _Flags2 |= 0x000000001; } }
        public bool ProjectTask { get { return ((_Flags2 & 0x000000002) != 0); } set { this._Flags2 &= ~0x000000002L; if (value) _Flags2 |= 0x000000002; } }
        public bool ProjectBudget { get { return ((_Flags2 & 0x000000004) != 0); } set { this._Flags2 &= ~0x000000004L; if (value) _Flags2 |= 0x000000004; } }
        public bool Payroll { get { return ((_Flags2 & 0x000000008) != 0); } set { this._Flags2 &= ~0x000000008L; if (value) _Flags2 |= 0x000000008; } }
        public bool _UseActualCostPrice { get { return ((_Flags2 & 0x000000010) != 0); } set { this._Flags2 &= ~0x000000010L; if (value) _Flags2 |= 0x000000010; } }
        public bool _UseQtyInLedger { get { return ((_Flags2 & 0x000000020) != 0); } set { this._Flags2 &= ~0x000000020L; if (value) _Flags2 |= 0x000000020; } }
        public bool _UseVatOperation { get { return ((_Flags2 & 0x000000040) != 0); } set { this._Flags2 &= ~0x000000040L; if (value) _Flags2 |= 0x000000040; } }
        public bool _DirectDebit { get { return ((_Flags2 & 0x000000080) != 0); } set { this._Flags2 &= ~0x000000080L; if (value) _Flags2 |= 0x000000080; } }
        public bool _UseUnrealizedVat { get { return ((_Flags2 & 0x000000100) != 0); } set { this._Flags2 &= ~0x000000100L; if (value) _Flags2 |= 0x000000100; } }
        public bool UnitConversion { get { return ((_Flags2 & 0x000000200) != 0); } set { this._Flags2 &= ~0x000000200L; if (value) _Flags2 |= 0x000000200; } }
        public int NumberOfVariants { get { if (!ItemVariants) return 0; var V = (int)((_Flags2 >> 10) & 7); return Math.Max(V, 1); }
        set { this._Flags2 &= ~0x00000001C00L; _Flags2 |= ((uint)value & 7) << 10; } }
        public bool TimeManagement { get { return ((_Flags2 & 0x000002000) != 0); } set { this._Flags2 &= ~0x000002000L; if (value) _Flags2 |= 0x000002000; }}
        public bool PurchaseAccounts { get { return ((_Flags2 & 0x000004000) != 0); } set { this._Flags2 &= ~0x000004000L; if (value) _Flags2 |= 0x000004000; }}
        public bool _AllowDeleteOrderWithLines { get { return ((_Flags2 & 0x000008000) == 0); } set { this._Flags2 &= ~0x000008000L; if (!value) _Flags2 |= 0x000008000; } }
        public bool _AllowDeletePurchaseWithLines { get { return ((_Flags2 & 0x000010000) == 0); } set { this._Flags2 &= ~0x000010000L; if (!value) _Flags2 |= 0x000010000; } }
        public bool TraceFieldChanges { get { return ((_Flags2 & 0x000020000) != 0); } set { this._Flags2 &= ~0x000020000L; if (value) _Flags2 |= 0x000020000; } }
        public bool InvDuty { get { return ((_Flags2 & 0x000040000) != 0); } set { this._Flags2 &= ~0x000040000L; if (value) _Flags2 |= 0x000040000; }}
        public bool Profiles { get { return ((_Flags2 & 0x000080000) != 0); } set { this._Flags2 &= ~0x000080000L; if (value) _Flags2 |= 0x000080000; }}
        public bool FixedAsset { get { return ((_Flags2 & 0x000100000) != 0); } set { this._Flags2 &= ~0x000100000L; if (value) _Flags2 |= 0x000100000; }}
        public bool ProjectMaterial { get { return ((_Flags2 & 0x000200000) != 0); } set { this._Flags2 &= ~0x000200000L; if (value) _Flags2 |= 0x000200000; } }
        public bool _InvoiceUseQtyNowCre { get { return ((_Flags2 & 0x00000400000) != 0); } set { this._Flags2 &= ~0x400000L; if (value) _Flags2 |= 0x400000; } }
        public bool Bilagscan { get { return ((_Flags2 & 0x000800000) != 0); } set { this._Flags2 &= ~0x000800000L; if (value) _Flags2 |= 0x000800000; } }
        public bool CreditorPacknote { get { return ((_Flags2 & 0x01000000) != 0); } set { this._Flags2 &= ~0x01000000L; if (value) _Flags2 |= 0x01000000; } }
        public bool SetupSizes { get { return ((_Flags2 & 0x02000000) != 0); } set { this._Flags2 &= ~0x02000000L; if (value) _Flags2 |= 0x002000000; } }
        public bool ApproveSalesOrders { get { return ((_Flags2 & 0x04000000) != 0); } set { this._Flags2 &= ~0x04000000L; if (value) _Flags2 |= 0x004000000; } }
        public bool ApprovePurchaseOrders { get { return ((_Flags2 & 0x08000000) != 0); } set { this._Flags2 &= ~0x08000000L; if (value) _Flags2 |= 0x008000000; } }
        public bool _LoadVariantsInCounting { get { return ((_Flags2 & 0x010000000) == 0); } set { this._Flags2 &= ~0x10000000L; if (!value) _Flags2 |= 0x010000000; } }
        public bool _DimFromProject { get { return ((_Flags2 & 0x020000000) != 0); } set { this._Flags2 &= ~0x020000000L; if (value) _Flags2 |= 0x020000000; } }
        public bool _OIOUBLSendOnServer { get { return ((_Flags2 & 0x040000000) != 0); } set { this._Flags2 &= ~0x040000000L; if (value) _Flags2 |= 0x040000000; } }
        public int SendApproveReminder { get { return (int)(_Flags2 >> 31) & 127; } set { this._Flags2 &= ~(127L << 31); _Flags2 |= (value & 127L) << 31; } }
        public bool ProductCatalog { get { return ((_Flags2 & 0x4000000000) != 0); } set { this._Flags2 &= ~0x4000000000L; if (value) _Flags2 |= 0x4000000000; } }
        public bool InvBOMVariant { get { return ((_Flags2 & 0x8000000000) != 0) && InvBOM && ItemVariants; } set { this._Flags2 &= ~0x8000000000L; if (value) _Flags2 |= 0x8000000000; } }

        public bool MyProjects { get { return ((_Flags2 & 0x10000000000) != 0); } set { this._Flags2 &= ~0x10000000000L; if (value) _Flags2 |= 0x10000000000; } }
        public bool _PacknoteShowEmptyLines { get { return ((_Flags2 & 0x20000000000) != 0); } set { this._Flags2 &= ~0x20000000000L; if (value) _Flags2 |= 0x20000000000; } }

        public bool _UpdateDeliveryDate { get { return ((_Flags2 & 0x40000000000) == 0); } set { this._Flags2 &= ~0x40000000000L; if (!value) _Flags2 |= 0x40000000000; } }
        public bool _ProjShowPctAcontoInvoice { get { return ((_Flags2 & 0x80000000000) == 0); } set { this._Flags2 &= ~0x80000000000L; if (!value) _Flags2 |= 0x80000000000; } }
        public bool _ProjZeroInvoice { get { return ((_Flags2 & 0x100000000000) == 0); } set { this._Flags2 &= ~0x100000000000L; if (!value) _Flags2 |= 0x100000000000; } }
        public bool _ProjOrderInvoice { get { return ((_Flags2 & 0x200000000000) == 0); } set { this._Flags2 &= ~0x200000000000L; if (!value) _Flags2 |= 0x200000000000; } }
        public bool _AllowDocumentGuid { get { return ((_Flags2 & 0x400000000000) != 0); } set { this._Flags2 &= ~0x400000000000L; if (value) _Flags2 |= 0x400000000000; } }

        #region Entity
        public int CompanyId { get { return _RowId; } set { if (_RowId == 0) _RowId = value; } }

        public Type BaseEntityType() { return typeof(Company); }

        public override bool Equals(object obj)
        {
            var other = obj as Company;
            if (other != null && (other._RowId != 0 || _RowId != 0))
                return _RowId == other._RowId;
            return (object)this == (object)other;
        }

        public override int GetHashCode() { return _RowId; }

        public static int _version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 77)
                return 13;
            if (ClientAPIVersion >= 76)
                return 12;
            if (ClientAPIVersion >= 70)
                return 11;
            if (ClientAPIVersion >= 68)
                return 10;
            if (ClientAPIVersion >= 67)
                return 9;
            if (ClientAPIVersion >= 47)
                return 8;
            return 7;
        }
        public int Version(int ClientAPIVersion) { return _version(ClientAPIVersion); }
        public int ClassId() { return CLASS_ID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            saveFields(w, SaveVersion, true, _Rights);
        }

        public void saveFields(CustomWriter w, int SaveVersion, bool AllFields, long UserRights)
        {
            long b;
            if (SaveVersion >= 8)
            {
                b = 0;
                if (_Id != null) b |= 0x8;
                if (Streaming.HasValue(_Deactivated)) b |= 0x40000;
                if (Streaming.HasValue(_Accountant)) b |= 0x80000;
                if (Streaming.HasValue(_Deleted)) b |= 0x100000;
                if (Streaming.HasValue(_BackupFrom)) b |= 0x200000;
                if (AttachmentFlags != 0) b |= 0x400000;
                if (_ClientId != null) b |= 0x100000000;
                if (_EORI != null) b |= 0x200000000;
                if (AllFields)
                {
                    if (_Address1 != null) b |= 0x1;
                    if (_Address2 != null) b |= 0x2;
                    if (_Address3 != null) b |= 0x4;
                    if (_Dim1 != null) b |= 0x10;
                    if (_Dim2 != null) b |= 0x20;
                    if (_Dim3 != null) b |= 0x40;
                    if (_Dim4 != null) b |= 0x80;
                    if (_Dim5 != null) b |= 0x100;
                    if (_Phone != null) b |= 0x200;
                    if (_NationalBank != null) b |= 0x400;
                    if (_SWIFT != null) b |= 0x800;
                    if (_IBAN != null) b |= 0x1000;
                    if (_FIK != null) b |= 0x2000;
                    if (_Duns != null) b |= 0x4000;
                    if (_Variant1 != null) b |= 0x8000;
                    if (_Variant2 != null) b |= 0x10000;
                    if (_Withholding != null) b |= 0x20000;
                    if (SaveVersion >= 9)
                    {
                        if (_Director != null) b |= 0x800000;
                        if (_Chairman != null) b |= 0x1000000;
                        if (_VatNumber != null) b |= 0x2000000;
                        if (_CreditorIdNumber != null) b |= 0x4000000;
                        if (_Www != null) b |= 0x8000000;
                        if (_Email != null) b |= 0x10000000;
                        if (_Fax != null) b |= 0x20000000;
                    }
                    if (_Court != null && SaveVersion >= 10) b |= 0x40000000;
                    if (_GLN != null && SaveVersion >= 11) b |= 0x80000000;
                    if (SaveVersion >= 13)
                    {
                        if (_BankName != null) b |= 0x400000000;
                        if (_CustomFields != null || userFields != null) b |= 0x800000000;
                        if (_Variant3 != null) b |= 0x1000000000;
                        if (_Variant4 != null) b |= 0x2000000000;
                        if (_Variant5 != null) b |= 0x4000000000;
                        if (_StartupUrl != null) b |= 0x8000000000;
                        if (Streaming.HasValue(_MobilePay)) b |= 0x10000000000;
                        if (_ForwardEmail != null) b |= 0x20000000000;
                    }
                }
                w.writeNum(b);
            }
            else
                b = 0x1FBFFF;

            w.writeNum(_RowId);
            w.writeNum(_OwnerUid);
            w.writeByte(_Country);
            w.writeByte(_Currency);
            w.writeByte(_FlagsAdmin);
            w.writeNum(_Flags);
            Streaming.writeString(_Name, w);
            w.writeByte(123);
            w.writeNum(UserRights);
            w.writeByte((byte)_CompanyType);
            Streaming.writeSmallDate(_Created, w);
            if ((b & 0x100000) != 0) Streaming.writeSmallDate(_Deleted, w);
            if ((b & 0x40000) != 0) Streaming.writeSmallDate(_Deactivated, w);
            if ((b & 0x80000) != 0) Streaming.writeNum(_Accountant, w);
            Streaming.writeSmallDate(_LastInvoice, w);
            if ((b & 0x200000) != 0) Streaming.writeNum(_BackupFrom, w);
            if ((b & 0x400000) != 0) w.writeByte(AttachmentFlags);
            if (SaveVersion >= 12)
            {
                w.writeByte(_VatPeriod);
                if ((b & 0x8) != 0) Streaming.writeString(_Id, w);
                if ((b & 0x100000000) != 0) Streaming.writeString(_ClientId, w);
                if ((b & 0x200000000) != 0) Streaming.writeString(_EORI, w);
            }
            w.writeByte(AllFields ? (byte)1 : (byte)0);
            if (!AllFields)
                return;

            if (SaveVersion >= 11) w.writeNum(_Flags2);
            if (SaveVersion >= 10) w.writeNum(_TransInYear / 100);
            if ((b & 0x1) != 0) Streaming.writeString(_Address1, w);
            if ((b & 0x2) != 0) Streaming.writeString(_Address2, w);
            if ((b & 0x4) != 0) Streaming.writeString(_Address3, w);
            if (SaveVersion < 12 && (b & 0x8) != 0) Streaming.writeString(_Id, w);
            if ((b & 0x10) != 0) Streaming.writeString(_Dim1, w);
            if ((b & 0x20) != 0) Streaming.writeString(_Dim2, w);
            if ((b & 0x40) != 0) Streaming.writeString(_Dim3, w);
            if ((b & 0x80) != 0) Streaming.writeString(_Dim4, w);
            if ((b & 0x100) != 0) Streaming.writeString(_Dim5, w);
            if ((b & 0x200) != 0) Streaming.writeString(_Phone, w);
            if ((b & 0x400) != 0) Streaming.writeString(_NationalBank, w);
            if ((b & 0x800) != 0) Streaming.writeString(_SWIFT, w);
            if ((b & 0x1000) != 0) Streaming.writeString(_IBAN, w);
            if ((b & 0x2000) != 0) Streaming.writeString(_FIK, w);
            if ((b & 0x4000) != 0) Streaming.writeString(_Duns, w);
            w.writeByte(_FIKDebtorIdPart);
            if ((b & 0x20000) != 0) Streaming.writeString(_Withholding, w);
            Streaming.writeSmallDate(_Created, w);
            if ((b & 0x8000) != 0) Streaming.writeString(_Variant1, w);
            if ((b & 0x10000) != 0) Streaming.writeString(_Variant2, w);
            if ((b & 0x800000) != 0) w.writeNotNullStr(_Director);
            if ((b & 0x1000000) != 0) w.writeNotNullStr(_Chairman);
            if ((b & 0x2000000) != 0) w.writeNotNullStr(_VatNumber);
            if ((b & 0x4000000) != 0) w.writeNotNullStr(_CreditorIdNumber);
            if ((b & 0x8000000) != 0) w.writeNotNullStr(_Www);
            if ((b & 0x10000000) != 0) w.writeNotNullStr(_Email);
            if ((b & 0x20000000) != 0) w.writeNotNullStr(_Fax);
            if ((b & 0x40000000) != 0) w.writeNotNullStr(_Court);
            if ((b & 0x80000000) != 0) w.writeNotNullStr(_GLN);
            if ((b & 0x400000000) != 0) w.writeNotNullStr(_BankName);
            if ((b & 0x1000000000) != 0) w.writeNotNullStr(_Variant3);
            if ((b & 0x2000000000) != 0) w.writeNotNullStr(_Variant4);
            if ((b & 0x4000000000) != 0) w.writeNotNullStr(_Variant5);
            if ((b & 0x8000000000) != 0) w.writeNotNullStr(_StartupUrl);
            if ((b & 0x10000000000) != 0) w.writeNum(_MobilePay);
            if ((b & 0x20000000000) != 0) w.writeNotNullStr(_ForwardEmail);
            if ((b & 0x800000000) != 0)
            {
                if (userFields != null)
                {
                    var mgr = userFields.PackFieldsInStreamingManager(UserFieldDef());
                    if (mgr != null)
                    {
                        w.writeBytes(mgr);
                        mgr.Release();
                    }
                    else
                        w.writeByte0();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 7 || SavedWithVersion > 13)
                VersionException.Exit(this, SavedWithVersion);

            long b;
            if (SavedWithVersion >= 8)
                b = r.readNum();
            else
                b = 0x1FBFFF;

            _RowId = (int)r.readNum();
            var c = Get(_RowId) ?? this;
            _OwnerUid = (int)r.readNum();
            _Country = r.readByte();
            _Currency = r.readByte();
            _FlagsAdmin = r.readByte();
            _Flags = r.readNum();
            _Name = Streaming.readString(r, c._Name, 60);
            _ident = r.readByte();
            var rights = r.readNum();
            if (rights != 0)
                _Rights = rights;
            _CompanyType = (CompanyTypeType)r.readByte();
            _Deleted = DateTime.MinValue;
            _Deactivated = DateTime.MinValue;
            _Accountant = 0;
            _BackupFrom = 0;
            AttachmentFlags = 0;
            _Created = Streaming.readSmallDate(r);
            if ((b & 0x100000) != 0) _Deleted = Streaming.readSmallDateNull(r);
            if ((b & 0x40000) != 0) _Deactivated = Streaming.readSmallDateNull(r);
            if ((b & 0x80000) != 0) _Accountant = Streaming.readNum32Null(r);
            _LastInvoice = Streaming.readSmallDateNull(r);
            if ((b & 0x200000) != 0) _BackupFrom = Streaming.readNum32Null(r);
            if ((b & 0x400000) != 0) AttachmentFlags = r.readByte();
            if (SavedWithVersion >= 12)
            {
                _VatPeriod = r.readByte();
                _Id = (b & 0x8) != 0 ? Streaming.readString(r, c._Id, 20) : null;
                _ClientId = (b & 0x100000000) != 0 ? Streaming.readString(r, c._ClientId, 20) : null;
                _EORI = (b & 0x200000000) != 0 ? Streaming.readString(r, c._EORI, 20) : null;
            }
            if (r.readByte() == 0)
                return;

            if (SavedWithVersion >= 11) _Flags2 = r.readNum();
            if (SavedWithVersion >= 10) _TransInYear = (int)r.readNum() * 100;
            _Address1 = (b & 0x1) != 0 ? Streaming.readString(r, c._Address1, 40) : null;
            _Address2 = (b & 0x2) != 0 ? Streaming.readString(r, c._Address2, 40) : null;
            _Address3 = (b & 0x4) != 0 ? Streaming.readString(r, c._Address3, 40) : null;
            if (SavedWithVersion < 12 && (b & 0x8) != 0) _Id = Streaming.readString(r, c._Id, 20);
            _Dim1 = (b & 0x10) != 0 ? Streaming.readString(r, c._Dim1, 15) : null;
            _Dim2 = (b & 0x20) != 0 ? Streaming.readString(r, c._Dim2, 15) : null;
            _Dim3 = (b & 0x40) != 0 ? Streaming.readString(r, c._Dim3, 15) : null;
            _Dim4 = (b & 0x80) != 0 ? Streaming.readString(r, c._Dim4, 15) : null;
            _Dim5 = (b & 0x100) != 0 ? Streaming.readString(r, c._Dim5, 15) : null;
            _Phone = (b & 0x200) != 0 ? Streaming.readString(r, c._Phone, 20) : null;
            _NationalBank = (b & 0x400) != 0 ? Streaming.readString(r, c._NationalBank, 30) : null;
            _SWIFT = (b & 0x800) != 0 ? Streaming.readString(r, c._SWIFT, 11) : null;
            _IBAN = (b & 0x1000) != 0 ? Streaming.readString(r, c._IBAN, 40) : null;
            _FIK = (b & 0x2000) != 0 ? Streaming.readString(r, c._FIK, 10) : null;
            _Duns = (b & 0x4000) != 0 ? Streaming.readString(r, c._Duns, 9) : null;
            _FIKDebtorIdPart = r.readByte();
            _Withholding = (b & 0x20000) != 0 ? Streaming.ReadKeyStr(r, typeof(Withholding)) : null;
            _Created = Streaming.readSmallDate(r);
            _Variant1 = (b & 0x8000) != 0 ? Streaming.readString(r, c._Variant1, 15) : null;
            _Variant2 = (b & 0x10000) != 0 ? Streaming.readString(r, c._Variant2, 15) : null;
            _Director = (b & 0x800000) != 0 ? Streaming.readString(r, c._Director, 100) : null;
            _Chairman = (b & 0x1000000) != 0 ? Streaming.readString(r, c._Chairman, 60) : null;
            _VatNumber = (b & 0x2000000) != 0 ? Streaming.readString(r, c._VatNumber, 20) : null;
            _CreditorIdNumber = (b & 0x4000000) != 0 ? Streaming.readString(r, c._CreditorIdNumber, 20) : null;
            _Www = (b & 0x8000000) != 0 ? Streaming.readString(r, c._Www, 50) : null;
            _Email = (b & 0x10000000) != 0 ? Streaming.readString(r, c._Email, 60) : null;
            _Fax = (b & 0x20000000) != 0 ? Streaming.readString(r, c._Fax, 20) : null;
            _Court = (b & 0x40000000) != 0 ? Streaming.readString(r, c._Court, 40) : null;
            _GLN = (b & 0x80000000) != 0 ? Streaming.readString(r, c._GLN, 13) : null;
            _BankName = (b & 0x400000000) != 0 ? Streaming.readString(r, c._BankName, 50) : null;
            _Variant3 = (b & 0x1000000000) != 0 ? Streaming.readString(r, c._Variant3, 15) : null;
            _Variant4 = (b & 0x2000000000) != 0 ? Streaming.readString(r, c._Variant4, 15) : null;
            _Variant5 = (b & 0x4000000000) != 0 ? Streaming.readString(r, c._Variant5, 15) : null;
            _StartupUrl = (b & 0x8000000000) != 0 ? Streaming.readString(r, c._StartupUrl, 200) : null;
            _MobilePay = (b & 0x10000000000) != 0 ? r.readNum() : 0L;
            _ForwardEmail = (b & 0x20000000000) != 0 ? Streaming.readString(r, c._ForwardEmail, 60) : null;
            if ((b & 0x800000000) != 0)
            {
                bool same;
                _CustomFields = Streaming.readBytes(c._CustomFields, r, out same);
                if (same && !r.InternalUse)
                    userFields = c.userFields;
                else
                    userFields = null;
            }
            else
                _CustomFields = null;
        }
        #endregion

        #region UserFields
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            if (_CustomFields != null)
                return UserField[index];
            return null;
        }

        TableFieldDataRow UserFieldsOrNull { get { return userFields ?? (_CustomFields == null ? null : UserField); } }

        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(UserFieldsOrNull, index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(UserFieldsOrNull, index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(UserFieldsOrNull, index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(UserFieldsOrNull, index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(UserFieldsOrNull, index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(UserFieldsOrNull, index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(UserFieldsOrNull, index); }

        public long GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(string Name, long value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASS_ID; }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_RowId, CLASS_ID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_RowId, CLASS_ID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_RowId, CLASS_ID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_RowId, CLASS_ID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }
        public void SetUserFields(object[] Values) { userFields = new TableFieldDataRow(Values); }
        public TableFieldDataRow UserField
        {
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _RowId, CLASS_ID)); }
            set { userFields = value; }
        }
        #endregion

        #region Keys
        public byte IdKey { get { return _ident; } }
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string PropertyOfKeyStr { get { return "Name"; } }
        public DateTime UpdatedAt { get { return DateTime.MinValue; } set { } }
        public bool HasNotes { get { return (AttachmentFlags & 1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & 2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public string Name { get { return _Name; } }
        public long Rights { get { return _Rights; } }
        public bool Standard { get { return (_FlagsAdmin & 1) != 0; } }
        public bool DemoView { get { return (_FlagsAdmin & 2) != 0; } }
        public bool _DoInvoice { get { return (_FlagsAdmin & 4) != 0; } set { _FlagsAdmin = (byte)((_FlagsAdmin & ~4) | (value ? 4 : 0)); } }
        public bool _Delete { get { return (_FlagsAdmin & 16) != 0; } set { _FlagsAdmin = (byte)((_FlagsAdmin & ~16) | (value ? 16 : 0)); } }
        public bool _Deactive { get { return (_FlagsAdmin & 32) != 0; } set { _FlagsAdmin = (byte)((_FlagsAdmin & ~32) | (value ? 32 : 0)); } }

        public void CopyFunctions(Company FromCompany)
        {
            _Flags = FromCompany._Flags;
        }

        public void SetFlags(byte FlagsAdmin, long Flags, long Flags2)
        {
            _FlagsAdmin = FlagsAdmin;
            _Flags = Flags;
            _Flags2 = Flags2;
        }

        public bool ShowLedger { get { return (menuFlags & 2) == 0; } }
        public bool ShowDebtor { get { return (menuFlags & 4) == 0; } }
        public bool ShowCreditor { get { return (menuFlags & 8) == 0; } }
        public bool ShowInventory { get { return (menuFlags & 16) == 0; } }
        public bool ShowProject { get { return (menuFlags & 32) == 0; } }
        public bool ShowCompany { get { return (menuFlags & 128) == 0; } }
        public bool ShowTools { get { return (menuFlags & 256) == 0; } }
        public bool ShowCrm { get { return (menuFlags & 512) == 0; } }
        public bool ShowDashboard { get { return (menuFlags & 1024) == 0; } }

        public int CountUserFields
        {
            get
            {
                int count = 0;
                if (Fields != null)
                    foreach (var flds in Fields.Values)
                        count += flds.Length;
                return count;
            }
        }

        public void SetUserField(Dictionary<int, TableField[]> Fields)
        {
            if (Fields != null)
            {
                foreach (var flds in Fields.Values)
                {
                    for (int i = 0; i < flds.Length; i++)
                    {
                        var fld = flds[i];
                        if (fld._FieldType == CustomTypeCode.Enum && fld._Format != null)
                        {
                            var oldFlds = GetUserField(fld.TableId);
                            if (oldFlds != null && oldFlds.Length > i)
                            {
                                var oldFld = oldFlds[i];
                                if (oldFld._Format == fld._Format)
                                {
                                    fld._Format = oldFld._Format;
                                    if (oldFld.EnumLst != null)
                                    {
                                        fld.EnumLst = oldFld.EnumLst;
                                        continue;
                                    }
                                }
                            }
                            fld.EnumLst = fld._Format.Split(IdObject.SemicolonArr);
                        }
                    }
                }
            }
            this.Fields = Fields;
            _sortedFields?.Clear();
            if (sorter == null)
                sorter = new sortTableField();
        }

        public TableField[] GetUserField(int TableId)
        {
            TableField[] flds;
            if (Fields != null && Fields.TryGetValue(TableId, out flds))
                return flds;
            return null;
        }

        public int GetUserFieldIndex(int TableId, string Name)
        {
            var sorted = _sortedFields?.Get(TableId);
            if (sorted == null)
            {
                var flds = GetUserField(TableId);
                if (flds != null)
                {
                    sorted = new SortedFields(TableId, flds.Clone() as TableField[]);
                    if (_sortedFields != null)
                        _sortedFields.Add(sorted);
                    else
                    {
                        var newCache = new SQLCacheTemplateRow<SortedFields>(new SortedFields[] { sorted });
                        if (_sortedFields == null)
                            _sortedFields = newCache;
                        else
                            _sortedFields.Add(sorted);
                    }
                }
            }
            if (sorted != null)
            {
                var arr = sorted.Flds;
                int low = 0, high = arr.Length - 1;
                while (low < high)
                {
                    int mid = ((high - low) >> 1) + low;
                    var fld = arr[mid];
                    int cmp = string.Compare(Name, fld._Name);
                    if (cmp < 0)
                        high = mid;
                    else if (cmp > 0)
                        low = mid + 1;
                    else
                        return fld.FieldNo - 1;
                }
                if (high >= 0)
                {
                    var fld = arr[high];
                    if (string.Compare(Name, fld._Name) == 0)
                        return fld.FieldNo - 1;
                }
            }
            return -1;
        }

        public int Key { get { return _RowId; } }
        public string KeyName { get { return _Name; } }
        public object Attachment { get { return null; } set { } }
        #endregion

        #region TemporaryCacheVariables
        public IRowIdCache<DebtorInvoiceClient> DebtorInvoices;
        public IRowIdCache<CreditorInvoiceClient> CreditorInvoices;
        public IRowIdCache<ProductionPostedClient> ProductionsPosted;
        public IRowIdCache<GLDailyJournalPostedClient> GLPosted;
        internal Dictionary<Type, IdKey> EmptyRows;
        Dictionary<Type, TableCache> StandardTableCache;
        Dictionary<int, TableCache> UserTableCache;

        class SortedFields : IRowId
        {
            public readonly TableField[] Flds;
            public int RowId { get; set; }
            public SortedFields(int TableId, TableField[] Flds)
            {
                this.Flds = Flds;
                RowId = TableId;
                Array.Sort(Flds, Company.sorter);
            }
        }

        class sortTableField : IComparer<TableField>
        {
            public int Compare(TableField x, TableField y)
            {
                return String.Compare(x._Name, y._Name);
            }
        }

        class TableCache
        {
            public SQLCache cache;
            public TaskCompletionSource<SQLCache> tcs;
            public TableCache(TaskCompletionSource<SQLCache> tcs)
            {
                this.tcs = tcs;
            }
        }

        #endregion

        #region FreePluginData
        Dictionary<GlobalRowId, WeakReference> _docCache;

        class GlobalRowId
        {
            public int RowId;
            public int TableRowId;
            public string Comments;
            public string UserName;
            public string Url;
            public DateTime Created;
            public bool IsEmpty;
            public FileextensionsTypes DocumentType;
            public GlobalRowId(TableAddOnData doc)
            {
                RowId = doc._RowId;
                DocumentType = doc._DocumentType;
                TableRowId = doc._TableRowId;
                Comments = doc._Text;
                UserName = doc._UserName;
                Url = doc._Url;
                Created = doc._Created;
                IsEmpty = doc.IsEmpty;
            }

            public override bool Equals(object obj)
            {
                var casted = (GlobalRowId)obj;
                return RowId == casted.RowId && TableRowId == casted.TableRowId;
            }

            public override int GetHashCode()
            {
                return RowId * TableRowId;
            }
        }

        public Dictionary<string, object> PluginData
        {
            get { return _FreePluginData ?? (_FreePluginData = new Dictionary<string, object>()); }
        }

        public void SetPluginData(Dictionary<string, object> value)
        {
            _FreePluginData = value;
        }

        public bool HasPluginData { get { return _FreePluginData != null; } }
        public bool HasADControl { get { return _HasADControl; } }
        public Guid ADClientId { get { return _ADClientId; } }
        public Guid ADTenantId { get { return _ADTenantId; } }

        Dictionary<GlobalRowId, WeakReference> DocCache
        {
            get { return _docCache ?? (_docCache = new Dictionary<GlobalRowId, WeakReference>()); }
        }

        public void DocumentCacheClear()
        {
            var cache = _docCache;
            if (cache != null)
                lock (cache)
                    cache.Clear();
        }

        public void AttachmentCacheDelete(TableAddOnData p)
        {
            var cache = _docCache;
            if (cache != null)
                lock (cache)
                    cache.Remove(new GlobalRowId(p));
        }

        public bool AttachmentCacheGet(TableAddOnData p)
        {
            var cache = _docCache;
            if (cache != null)
            {
                lock (cache)
                {
                    WeakReference weakRef;
                    if (cache.TryGetValue(new GlobalRowId(p), out weakRef))
                    {
                        var o = (byte[])weakRef.Target;
                        p._Data = o;
                        foreach (var key in cache.Keys)
                        {
                            if (key.RowId == p._RowId && key.TableRowId == p._TableRowId)
                            {
                                p._DocumentType = key.DocumentType;
                                p._Created = key.Created;
                                p._Text = key.Comments;
                                p._UserName = key.UserName;
                                p._Url = key.Url;
                                p.IsEmpty = key.IsEmpty;
                                break;
                            }
                        }
                        
                        if (o != null || p.IsEmpty || p.IsWebUrl)
                            return true;
                        else
                            cache.Remove(new GlobalRowId(p));
                    }
                }
            }
            return false;
        }

        public void AttachmentCacheSet(TableAddOnData p)
        {
            if (p._RowId == 0 || p._TableRowId == 0)
                return;

            var cache = DocCache;
            lock (cache)
            {
                WeakReference weakRef;
                var globalKey = new GlobalRowId(p);
                if (cache.TryGetValue(globalKey, out weakRef))
                    weakRef.Target = p._Data;
                else
                    cache.Add(globalKey, new WeakReference(p._Data));
            }
        }
        public List<byte[]> AttachmentGetAll()
        {
            var lst = new List<byte[]>();
            var cache = _docCache;
            if (cache != null)
            {
                foreach (var cacheRow in cache.Values)
                {
                    var bytes = (byte[])cacheRow.Target;
                    if (bytes != null)
                        lst.Add(bytes);
                }

            }
            return lst;
        }
        #endregion

        #region StaticConstructor
        public static void Init(bool UseWeekReferenceForCompanyCache)
        {
            if (WfCompanies == null)
            {
                WfCompanies = new Dictionary<int, WeakReference>();
            }
        }

        static Dictionary<int, WeakReference> WfCompanies;
        internal static Company AddCompany(Company Comp)
        {
            WeakReference weakRef;
            if (WfCompanies.TryGetValue(Comp._RowId, out weakRef))
            {
                var C = (Company)weakRef.Target;
                if (C == Comp)
                {
                    LastCompany = C;
                    return C;
                }
                if (C != null)
                {
                    if (C.StandardTableCache != null)
                        Comp.StandardTableCache = C.StandardTableCache;
                    if (C.UserTableCache != null)
                        Comp.UserTableCache = C.UserTableCache;
                    if (C.Logo != null)
                        Comp.Logo = C.Logo;
                    if (C._docCache != null)
                        Comp._docCache = C._docCache;
                }
                weakRef.Target = Comp;
            }
            else
            {
                lock (WfCompanies)
                {
                    if (!WfCompanies.ContainsKey(Comp._RowId))
                    {
                        Comp.EmptyRows = new Dictionary<System.Type, IdKey>();
                        weakRef = new WeakReference(Comp);
                        WfCompanies.Add(Comp._RowId, weakRef);
                    }
                }
            }
            LastCompany = Comp;
            return Comp;
        }
        #endregion

        #region StaticMethods

        public void SetGlobalCompanyId()
        {
            SetGlobalCompanyId(CompanyId);
        }

        public static void SetGlobalCompanyId(int CompanyId)
        {
            GlobalCompanyId = CompanyId;
        }

        public static int GetGlobalCompanyId()
        {
            var id = GlobalCompanyId;
            if (id != 0)
                return id;
            var last = LastCompany;
            if (last != null)
                return last.CompanyId;
            return 0;
        }

        [ThreadStatic]
        static int GlobalCompanyId;

        internal static Company LastCompany;

        public static Company Get(int CompanyId)
        {
            var last = LastCompany;
            if (last != null && last._RowId == CompanyId)
                return last;

            WeakReference weakRef;
            if (WfCompanies.TryGetValue(CompanyId, out weakRef))
            {
                last = weakRef.Target as Company;
                if (last != null)
                {
                    LastCompany = last;
                    return last;
                }
            }
            return null;
        }
        #endregion

        #region Constructor
        public Company()
        {
            StandardTableCache = new Dictionary<Type, TableCache>();
            if (WfCompanies == null)
                Init(false);
        }
        #endregion

        #region StaticCache


        public static IdKey GetRecordFromCache(int CompanyId, Type ObjectType, int Key)
        {
            return Get(CompanyId)?.GetCache(ObjectType)?.Get(Key);
        }

        public static IdKey GetRecordFromCache(int CompanyId, Type ObjectType, string Key)
        {
            return Get(CompanyId)?.GetCache(ObjectType)?.Get(Key);
        }

        public static bool SaveCacheOnBaseType = false;

        /// <summary>
        /// Clears all tables stored in the Standard SQLCache Table. (not the user defined tables)
        /// </summary>
        public void ClearCache()
        {
            StandardTableCache.Clear();
        }
        public void ClearCache(System.Type ObjectType)
        {
            lock (StandardTableCache)
            {
                StandardTableCache.Remove(ObjectType);
            }
        }
        public bool HasCache(System.Type ObjectType)
        {
            return StandardTableCache.ContainsKey(ObjectType);
        }
        public void UpdateCache(Torlatec.Common.TorlatecBaseEntity[] lst)
        {
            if (lst.Length == 0)
                return;


            var first = lst[0];
            var baseType = first.BaseEntityType();
            var ObjectType = baseType;

            TableCache table;
            bool hasCache;
            int tableId;
            if (first.ClassId() == 61)
            {
                var usertable = first as TableDataWithKey;
                if (usertable == null)
                    return;
                tableId = usertable.TableNo;
                if (UserTableCache != null)
                    hasCache = UserTableCache.TryGetValue(tableId, out table);
                else
                {
                    UserTableCache = new Dictionary<int, TableCache>();
                    hasCache = false;
                    table = null;
                }
                ObjectType = typeof(TableDataWithKey);
            }
            else
            {
                hasCache = StandardTableCache.TryGetValue(baseType, out table);
                tableId = 0;
            }

            var cache = table?.cache;
            if (cache != null)
                ObjectType = cache.ArrayType;

            lst = CopyArray(ObjectType, lst);

            if (hasCache)
            {
                if (cache != null)
                    cache.UpdateAllValues((IdKey[])lst);
                else
                    table.cache = new SQLCache((IdKey[])lst, true);
                var tcs = Interlocked.Exchange(ref table.tcs, null);
                if (tcs != null)
                    tcs.TrySetResult(table.cache);
            }
            else
            {
                table = new TableCache(null) { cache = new SQLCache((IdKey[])lst, true) };
                if (tableId == 0)
                {
                    lock (StandardTableCache)
                    {
                        StandardTableCache.Remove(baseType);
                        StandardTableCache.Add(baseType, table);
                    }
                }
                else
                {
                    lock (UserTableCache)
                    {
                        UserTableCache.Remove(tableId);
                        UserTableCache.Add(tableId, table);
                    }
                }
            }
        }

        // Creates a copy of the array, but with its own type. Needed for serilaiztion/deserilization to pass along the correct type
        internal static Torlatec.Common.TorlatecBaseEntity[] CopyArray(Type ObjectType, Torlatec.Common.TorlatecBaseEntity[] records)
        {
            var N = records.Length;
            var newArray = (Torlatec.Common.TorlatecBaseEntity[])Array.CreateInstance(ObjectType, N);
            Array.Copy(records, newArray, N);
            return newArray;
        }

        /// <summary>
        /// returns null if table is already loaded from before
        /// </summary>
        public Task<SQLCache> LoadCacheIfNotLoaded(System.Type ObjectType, QueryAPI api)
        {
            if (!this.HasCache(ObjectType))
                return LoadCache(ObjectType, api);
            else
                return null;
        }

        public Task<SQLCache> LoadCache(System.Type ObjectType, QueryAPI api)
        {
            return LoadCache(ObjectType, api, false);
        }
        public Task<SQLCache> LoadCache(System.Type ObjectType, QueryAPI api, bool force)
        {
            TaskCompletionSource<SQLCache> TCS;
            TableCache tcache;
            Torlatec.Common.TorlatecBaseEntity rec;

            lock(StandardTableCache) 
            {
            retry:
                if (StandardTableCache.TryGetValue(ObjectType, out tcache))
                {
                    TCS = tcache.tcs;
                    if (TCS != null)
                        return TCS.Task;
                    else if (tcache.cache != null && !force)
                    {
                        TCS = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                        TCS.SetResult(tcache.cache);
                        return TCS.Task;
                    }
                }
                else
                    tcache = null;

                var classType = api.CompanyEntity.GetUserTypeNotNull(ObjectType);
                rec = (Torlatec.Common.TorlatecBaseEntity)Activator.CreateInstance(classType);
                if (rec.BaseEntityType() != ObjectType)
                {
                    if (rec.ClassId() == 61)
                    {
                        var row = (TableData)rec;
                        var TCA = LoadUserTableCache(classType, row.TableNo, api);
                        if (TCA != null)
                            return TCA;
                    }
                    else if (SaveCacheOnBaseType) 
                    {
                        ObjectType = rec.BaseEntityType();
                        goto retry;
                    }
                    else if (StandardTableCache.TryGetValue(rec.BaseEntityType(), out tcache))
                    {
                        TCS = tcache.tcs;
                        if (TCS != null)
                            return TCS.Task;
                        else if (tcache.cache != null && !force)
                        {
                            TCS = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                            TCS.SetResult(tcache.cache);
                            return TCS.Task;
                        }
                    }
                }
                TCS = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                if (tcache == null)
                {
                    tcache = new TableCache(TCS);
                    StandardTableCache.Add(ObjectType, tcache);
                }
                else
                    tcache.tcs = TCS;
            }

            loadCache(rec, tcache, TCS, api);

            return TCS.Task;
        }

        public SQLCache GetOrLoadCache(System.Type ObjectType, QueryAPI api)
        {
            TableCache tcache;
            Torlatec.Common.TorlatecBaseEntity rec;

            lock (StandardTableCache)
            {
            retry:
                if (StandardTableCache.TryGetValue(ObjectType, out tcache))
                    return tcache.cache;

                var classType = api.CompanyEntity.GetUserTypeNotNull(ObjectType);
                rec = (Torlatec.Common.TorlatecBaseEntity)Activator.CreateInstance(classType);
                if (rec.BaseEntityType() != ObjectType)
                {
                    if (rec.ClassId() == 61)
                    {
                        var row = (TableData)rec;
                        // Check if its already in cache. If not start loading it
                        var alreadyLoadedUserTable = this.GetUserTableCache(row.TableNo);
                        if (alreadyLoadedUserTable != null)
                            return alreadyLoadedUserTable;
                        LoadUserTableCache(classType, row.TableNo, api);
                        return null;
                    }
                    else if (SaveCacheOnBaseType) 
                    {
                        ObjectType = rec.BaseEntityType();
                        goto retry;
                    }
                }
                if (tcache == null)
                {
                    tcache = new TableCache(new TaskCompletionSource<SQLCache>());
                    StandardTableCache.Add(ObjectType, tcache);
                }
                var cache = new SQLCache(null, ObjectType, true);
                if (tcache.cache == null)
                    tcache.cache = cache;
            }

            loadCache(rec, tcache, tcache.tcs, api);

            return tcache.cache;
        }

        private static void loadCache(Torlatec.Common.TorlatecBaseEntity ObjectType, TableCache tcache, TaskCompletionSource<SQLCache> tcs, QueryAPI api)
        {
            if (!(ObjectType is Torlatec.Common.IdKey))
            {
                tcs.SetResult(null);
                return;
            }
            var updateCacheOnQueryResult = api.UpdateCacheOnQuery;
            api.UpdateCacheOnQuery = false;
            var TCQ = api.Query((Torlatec.Common.TorlatecBaseEntity)ObjectType);
            api.UpdateCacheOnQuery = updateCacheOnQueryResult;
            
            TCQ.ContinueWith((T) =>
            {
                // A failed query is taken as no result, so the cache stays as it is.
                var lst = T.IsFaulted ? null : T.Result;
                if (lst != null)
                {
                    var resultType = ObjectType.ClassId() == 61 ? typeof(TableDataWithKey) : ObjectType.BaseEntityType();
                    if (resultType != ObjectType.GetType())
                        lst = CopyArray(resultType, lst);

                    if (tcache.cache != null)
                        tcache.cache.UpdateAllValues((IdKey[])lst);
                    else
                        tcache.cache = new SQLCache((IdKey[])lst, resultType, true);
                }
                var tcs2 = Interlocked.Exchange(ref tcache.tcs, null);
                if (tcs2 != null && tcs != tcs2)
                    tcs2.TrySetResult(tcache.cache);
                tcs.TrySetResult(tcache.cache);
            });
        }

        public void ClearUserTableCache(int TableId)
        {
            if (UserTableCache != null)
                lock(UserTableCache)
                    UserTableCache.Remove(TableId);
        }
        public SQLCache GetUserTableCache(int TableId)
        {
            TableCache tcache;
            if (UserTableCache != null && UserTableCache.TryGetValue(TableId, out tcache))
                return tcache.cache;
            return null;
        }

        public Task<SQLCache> LoadUserTableCache(int TableId, QueryAPI api)
        {
            return LoadUserTableCache(null, TableId, api);
        }

        public Task<SQLCache> LoadUserTableCache(Type UserType, QueryAPI api)
        {
            return LoadUserTableCache(UserType, 0, api);
        }

        int GetTableId(TableDataWithKey rec)
        {
            var userId = rec.UserDefinedId;
            if (userId == 0)
                return 0;

            var userTables = this.UserTables;
            if (userTables != null)
                for (int i = 0; i < userTables.Count; i++)
                    if (userTables[i]._UserDefinedId == userId)
                        return userTables[i].RowId;
            return 0;
        }

        public Task<SQLCache> LoadUserTableCache(Type UserType, int TableId, QueryAPI api)
        {
            TableDataWithKey rec = null;
            TableCache tcache;
            TaskCompletionSource<SQLCache> tcs;
            if (UserTableCache == null)
                UserTableCache = new Dictionary<int, TableCache>();
            lock (UserTableCache)
            {
                if (TableId == 0)
                {
                    rec = Activator.CreateInstance(UserType) as TableDataWithKey;
                    if (rec == null)
                        return null;      

                    TableId = rec.TableNo;
                    if (TableId == 0)
                        TableId = GetTableId(rec);

                    if (TableId == 0)
                        return null;
                }                

                if (UserTableCache.TryGetValue(TableId, out tcache))
                {
                    var TCS = tcache.tcs;
                    if (TCS != null)
                        return TCS.Task;
                    else if (tcache.cache != null)
                    {
                        TCS = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                        TCS.SetResult(tcache.cache);
                        return TCS.Task;
                    }
                }
                else
                    tcache = null;

                tcs = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                if (tcache == null)
                {
                    tcache = new TableCache(tcs);
                    UserTableCache.Add(TableId, tcache);
                }
                else
                    tcache.tcs = tcs;
            }

            if (UserType == typeof(TableDataWithKey))
            {
                UserType = null;  rec = null;
            }

            if (rec == null)
            {
                if (UserType == null && this.UserTables != null)
                {
                    foreach (var t in this.UserTables)
                    {
                        if (t.RowId == TableId)
                        {
                            UserType = t.UserType;
                            break;
                        }
                    }
                }
                if (UserType == null)
                    rec = new TableDataWithKey(TableId);
                else
                {
                    rec = Activator.CreateInstance(UserType) as TableDataWithKey;
                    if (rec == null)
                        return null;              
                }
            }
            var updateCacheOnQueryResult = api.UpdateCacheOnQuery;
            api.UpdateCacheOnQuery = false;
            var TCQ = api.Query(rec);
            api.UpdateCacheOnQuery = updateCacheOnQueryResult;
            TCQ.ContinueWith((T) =>
            {
                // A failed query is taken as no result, so the cache stays as it is.
                var lst = T.IsFaulted ? null : T.Result;
                if (lst != null)
                    tcache.cache = new SQLCache((IdKey[])lst, typeof(TableDataWithKey), true);
                var tcs2 = Interlocked.Exchange(ref tcache.tcs, null);
                if (tcs2 != null && tcs != tcs2)
                    tcs2.TrySetResult(tcache.cache);
                tcs.TrySetResult(tcache.cache);
            });

            return tcs.Task;
        }

        public static object GetStandardTableCache(int CompanyId)
        {
            return Get(CompanyId)?.StandardTableCache;
        }
        public static SQLCache GetCache(object Cache, System.Type ObjectType)
        {
            TableCache table;
            var dict = Cache as Dictionary<System.Type, TableCache>;
            if (dict != null && dict.TryGetValue(ObjectType, out table))
                return table.cache;
            return null;
        }
        public static SQLCache GetCache(int CompanyId, System.Type ObjectType)
        {
            var comp = Company.Get(CompanyId);
            if (comp != null && comp.StandardTableCache.TryGetValue(ObjectType, out var dict))
                return dict.cache;
            return null;
        }

        public SQLCache GetCache(System.Type ObjectType)
        {
            TableCache table;
            if (StandardTableCache.TryGetValue(ObjectType, out table))
                return table.cache;

            if (ObjectType == typeof(InvWarehouse))
            {
                if (!Warehouse)
                {
                    var lst = new InvWarehouse[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvLocation))
            {
                if (!Location)
                {
                    var lst = new InvLocation[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvItem))
            {
                if (!Inventory)
                {
                    var lst = new InvItem[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(Creditor))
            {
                if (!Creditor)
                {
                    var lst = new Creditor[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(Debtor))
            {
                if (!Debtor)
                {
                    var lst = new Debtor[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(GLDimType1))
            {
                if (NumberOfDimensions < 1)
                {
                    var lst = new GLDimType1[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(GLDimType2))
            {
                if (NumberOfDimensions < 2)
                {
                    var lst = new GLDimType2[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(GLDimType3))
            {
                if (NumberOfDimensions < 3)
                {
                    var lst = new GLDimType3[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(GLDimType4))
            {
                if (NumberOfDimensions < 4)
                {
                    var lst = new GLDimType4[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(GLDimType5))
            {
                if (NumberOfDimensions < 5)
                {
                    var lst = new GLDimType5[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(Project))
            {
                if (!Project)
                {
                    var lst = new Project[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(PrCategory))
            {
                if (!Project)
                {
                    var lst = new PrCategory[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvVariant1))
            {
                if (!ItemVariants || NumberOfVariants < 1)
                {
                    var lst = new InvVariant1[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvVariant2))
            {
                if (!ItemVariants || NumberOfVariants < 2)
                {
                    var lst = new InvVariant2[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvVariant3))
            {
                if (!ItemVariants || NumberOfVariants < 3)
                {
                    var lst = new InvVariant3[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvVariant4))
            {
                if (!ItemVariants || NumberOfVariants < 4)
                {
                    var lst = new InvVariant4[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvVariant5))
            {
                if (!ItemVariants || NumberOfVariants < 5)
                {
                    var lst = new InvVariant5[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvStandardVariant))
            {
                if (!ItemVariants)
                {
                    var lst = new InvStandardVariant[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvItemNameGroup))
            {
                if (!InvClientName)
                {
                    var lst = new InvItemNameGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvUnitGroup))
            {
                if (!UnitConversion)
                {
                    var lst = new InvUnitGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvDutyGroup))
            {
                if (!InvDuty)
                {
                    var lst = new InvDutyGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(DebtorPriceList))
            {
                if (!InvPrice)
                {
                    var lst = new DebtorPriceList[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(ShipmentType))
            {
                if (!Shipments)
                {
                    var lst = new ShipmentType[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(CrmProspect))
            {
                if (!CRM)
                {
                    var lst = new CrmProspect[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(CrmGroup))
            {
                if (!CRM)
                {
                    var lst = new CrmGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(CrmInterest))
            {
                if (!CRM)
                {
                    var lst = new CrmInterest[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(CrmProduct))
            {
                if (!CRM)
                {
                    var lst = new CrmProduct[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(CrmCampaignGroup))
            {
                if (!CRM)
                {
                    var lst = new CrmCampaignGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(CreditorPriceList))
            {
                if (!CreditorPrice)
                {
                    var lst = new CreditorPriceList[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(InvDiscountGroup))
            {
                if (!this.InvPrice && !this.CreditorPrice)
                {
                    var lst = new InvDiscountGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(TMEmpCalendar))
            {
                if (!this.Project || !this.TimeManagement)
                {
                    var lst = new TMEmpCalendar[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(ProjectBudgetGroup))
            {
                if (!this.Project || !this.ProjectBudget)
                {
                    var lst = new ProjectBudgetGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(PrWorkSpace))
            {
                if (!this.Project)
                {
                    var lst = new PrWorkSpace[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(PrTaskGroup))
            {
                if (!this.Project || !this.ProjectTask)
                {
                    var lst = new PrTaskGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(FAM))
            {
                if (!this.FixedAsset)
                {
                    var lst = new FAM[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(FAMGroup))
            {
                if (!this.FixedAsset)
                {
                    var lst = new FAMGroup[0];
                    return new SQLCache(lst);
                }
            }
            else if (ObjectType == typeof(ProjectTask))
            {
                var lst = new ProjectTask[0];
                return new SQLCache(lst);
            }

            return null;
        }

        public SQLCache GetCache(Torlatec.Common.TorlatecBaseEntity rec)
        {
            if (rec.ClassId() == 61)
            {
                var t = rec as TableData;
                return this.GetUserTableCache(t.TableNo);
            }
            else
            {
                TableCache table;
                if (StandardTableCache.TryGetValue(rec.BaseEntityType(), out table))
                    return table.cache;

                if (StandardTableCache.TryGetValue(rec.GetType(), out table))
                    return table.cache;
            }

            return null;
        }

        public SQLCache GetCache(System.Type ObjectType, QueryAPI qapi)
        {
            TableCache table;
            TaskCompletionSource<SQLCache> TCS;
            Task<SQLCache> task = null;
            lock (StandardTableCache)
            {
                if (StandardTableCache.TryGetValue(ObjectType, out table))
                {
                    if (table.cache != null)
                        return table.cache;
                    TCS = table.tcs;
                    if (TCS != null)
                        task = TCS.Task;
                    else
                    {
                        TCS = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                        table.tcs = TCS;
                    }
                }
                else
                {
                    TCS = new TaskCompletionSource<SQLCache>(TaskCreationOptions.None);
                    table = new TableCache(TCS);
                    StandardTableCache.Add(ObjectType, table);
                }
            }

            if (task != null)
                return task.GetAwaiter().GetResult();
            SQLCache cache = null;

            var classType = qapi.CompanyEntity.GetUserTypeNotNull(ObjectType);
            var rec = Activator.CreateInstance(classType);

            if (rec is Torlatec.Common.IdKey)
            {
                var updateCacheOnQueryResult = qapi.UpdateCacheOnQuery;
                qapi.UpdateCacheOnQuery = false;
                Torlatec.Common.TorlatecBaseEntity[] lst;
                try
                {
                    lst = qapi.Query((Torlatec.Common.TorlatecBaseEntity)rec).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    // Callers waiting on the pending entry get the same failure, and the entry is
                    // cleared so a later call loads again.
                    Interlocked.Exchange(ref table.tcs, null)?.TrySetException(ex);
                    TCS.TrySetException(ex);
                    throw;
                }
                finally
                {
                    qapi.UpdateCacheOnQuery = updateCacheOnQueryResult;
                }

                if (lst != null)
                {
                    if (classType != ObjectType)
                        lst = CopyArray(ObjectType, lst);

                    cache = new SQLCache((Torlatec.Common.IdKey[])lst, ObjectType, true);
                    table.cache = cache;
                }
            }

            var tcs = Interlocked.Exchange(ref table.tcs, null);
            if (tcs != null) if (TCS != tcs)
                    tcs.TrySetResult(cache);
            TCS.TrySetResult(cache);

            return cache;
        }

        /// <summary>
        /// Get user type of the BaseType. If the user/client has created a new type with UserfiledEntity
        /// </summary>
        public T CreateUserType<T>() where T : class, Torlatec.Common.TorlatecBaseEntity, new()
        {
            var userType = GetUserType(typeof(T));
            if (userType != null)
                return (T)Activator.CreateInstance(userType);
            return new T();
        }

        public Type GetUserTypeNotNull(System.Type ObjectType)
        {
            return GetUserType(ObjectType) ?? ObjectType;
        }

        public Type GetUserType(System.Type BaseType)
        {
            if (Client2UserTypes != null && Client2UserTypes.TryGetValue(BaseType, out Type userType))
                return userType;
            if (Base2UserTypes != null && Base2UserTypes.TryGetValue(BaseType, out userType))
                return userType;
#if !SILVERLIGHT
            return ClientTools.DataModel.Global.BaseType2ClientRefType(BaseType);
#else
            return null;
#endif
        }
        public IEnumerable<System.Type> GetUserTypes()
        {
            return Base2UserTypes?.Values;
        }
        Dictionary<System.Type, System.Type> Base2UserTypes, Client2UserTypes;
        public void GenerateUserType()
        {
            var l = UserTables;
            if (l != null)
            {
                // first generate the non dependent
                bool generateDependent = true;
                int cnt = 10;
                while (--cnt >= 0 && generateDependent)
                {
                    generateDependent = false;
                    foreach (var r in l)
                    {
                        if (r._generatedType != null || !r._HasPrimaryKey)
                            continue;

                        if (cnt != 0)
                        {
                            var l1 = GetUserField(BaseUserTable.GetClassIdSpecial(r.RowId));
                            if (l1 != null)
                            {
                                var noDependent = false;
                                foreach (var f in l1)
                                {
                                    var T = f._RefTable;
                                    if (T != null)
                                    {
                                        if (l.Where(h => h._generatedType == null && h._Name == T).Any())
                                        {
                                            noDependent = true;
                                            generateDependent = true;
                                            break;
                                        }
                                    }
                                }
                                if (noDependent)
                                    continue;
                            }
                        }

                        var Type = r.UserType;
                    }
                }
            }
            Base2UserTypes = null; Client2UserTypes = null;
            foreach (var tableType in Torlatec.ClientTools.DataModel.Global.Tables)
            {
                Torlatec.Common.TorlatecBaseEntity rec;
                var UserType = Torlatec.ClientTools.DataModel.Global.GetTableWithUserFields(this, tableType, out rec);
                if (UserType != null)
                {
                    if (Base2UserTypes == null)
                    {
                        Base2UserTypes = new Dictionary<Type, Type>();
                        Client2UserTypes = new Dictionary<Type, Type>();
                    }
                    if (!Base2UserTypes.ContainsKey(rec.BaseEntityType()))
                        Base2UserTypes.Add(rec.BaseEntityType(), UserType); // let the first one win. This is for example OrderClient->Order not B2BOrder->order. Other common case DebtorClient/Debtor, not Client/Debtor
                    Client2UserTypes.Add(rec.GetType(), UserType);
                }
            }
        }

        #endregion

        public string GenerateFIK(string Account, long InvoiceNumber)
        {
            var inst = GenerateFIKInstruction(Account, InvoiceNumber);
            if (_CountryId == CountryCode.Denmark || _CountryId == CountryCode.FaroeIslands || _CountryId == CountryCode.Greenland)
            {
                string s;
                switch (_PaymentCodeOption)
                {
                    case 1: s = "+73<"; break;
                    case 2: s = "+75<"; break;
                    case 3: s = "+04<"; break;
                    default:
                    case 0: s = "+71<"; break;
                }
                inst.Insert(0, s);

                inst.Append('+');
                if (_FIK != null)
                    inst.Append(_FIK);
                else
                    inst.Append('0', 8);
                inst.Append('<');
            }
            return inst.ToStringAndRelease();
        }

        public StringBuilderReuse GenerateFIKInstruction(string Account, long InvoiceNumber)
        {
            return GenerateFIKInstruction((int)_FIKDebtorIdPart, _PaymentCodeOption, Account, InvoiceNumber, _CountryId);
        }

        public static StringBuilderReuse GenerateFIKInstruction(int Acclen, int _PaymentCodeOption, string Account, long InvoiceNumber, CountryCode country)
        {
            var inst = StringBuilderReuse.Create();

            if (Acclen > 0 && Account != null)
            {
#pragma warning disable SEC0116 // Unvalidated Redirections and Forwards
                switch (country)
                {
                    case (CountryCode.Denmark):
                    case (CountryCode.FaroeIslands):
                    case (CountryCode.Greenland):
#pragma warning restore SEC0116 // Unvalidated Redirections and Forwards
                        var maxLen = (_PaymentCodeOption <= 1) ? 14 : 15;
                        if (Acclen > maxLen)
                            Acclen = maxLen;
                        break;
                    default:
                        break;
                }

                int i;

                var accLen = Account.Length;

                if (accLen <= Acclen)
                {
                    for (i = accLen; --i >= 0;)
                    {
                        var c = Account[i];
                        if (c < '0' || c > '9')
                            break;
                    }

                    if (i < 0)
                        inst.Append(Account);
                }
            }

            while (inst.Length < Acclen)
                inst.Insert(0, '0');

            inst.AppendNum(InvoiceNumber);
            switch (country)
            {
                case (CountryCode.Denmark):
                case (CountryCode.FaroeIslands):
                case (CountryCode.Greenland):
                    var maxLen = (_PaymentCodeOption <= 1) ? 14 : 15;
                    if (inst.Length > maxLen)
                        inst.Length = maxLen;
                    else
                        while (inst.Length < maxLen)
                            inst.Insert(Acclen, '0');

                    var sum = 0;
                    int prod = 1;
                    for (int j = maxLen; --j >= 0;)
                    {
                        var t = ((inst[j] - '0') << prod);
                        if (t > 9)
                            t -= 9;
                        sum += t;
                        prod = 1 - prod;
                    }

                    var chk = 10 - (sum % 10);
                    if (chk == 10)
                        chk = 0;
                    inst.Append((char)('0' + chk));
                    break;

                case (CountryCode.Norway):
                    sum = 0;
                    prod = 1;
                    for (int j = inst.Length; --j >= 0;)
                    {
                        var t = ((inst[j] - '0') << prod);
                        if (t > 9)
                            t -= 9;
                        sum += t;
                        prod = 1 - prod;
                    }

                    var nextTen = ((sum / 10) + 1) * 10;
                    chk = (nextTen - sum) % 10;
                    inst.Append((char)('0' + chk));
                    break;
            }

            return inst;
        }

        public Task LoadTableValues(QueryAPI api)
        {
            var query = api.Query<TableValue>();
            query.ContinueWith(T =>
            {
                if (!T.IsFaulted)
                {
                    TableValues = T.Result;
                    if (TableValues != null)
                        Array.Sort(TableValues, new ClientTools.DataModel.TableValueSort());
                }
            });
            return query;
        }

        public TableValue[] TableValues;

        public static ClientTools.DataModel.TableValueReader GetTableValues(QueryAPI api, object rec, int ClassId, Company comp = null)
        {
            var c = comp;
            if (api != null)
                c = api.CompanyEntity;

            if (c == null)
                return null;

            if (c.TableValues != null)
            {
                if (ClassId == 61)
                    ClassId = ((TableData)rec).GetClassIdSpecial();
                else if (ClassId == 400)
                    ClassId = ((TableTrans)rec).GetClassIdSpecial();

                var lst = c.TableValues;
                for (int cnt = lst.Length, x = 0; x < cnt; x++)
                    if (lst[x].TableId == ClassId)
                        return new ClientTools.DataModel.TableValueReader(lst, x, ClassId);
                return null;
            }
            if (api != null)
                c.LoadTableValues(api);

            return null;
        }

        public static string CheckTableValueMandatoryFields(object rec, int ClassId, QueryAPI api, System.Reflection.PropertyInfo[] properties)
        {
            var tableValues = GetTableValues(api, rec, ClassId);
            if (tableValues == null)
                return null;

            try
            {
                foreach (var tv in tableValues)
                {
                    if (tv._Mandatory)
                    {
                        var propName = tv._Property;
                        var prop = properties.Where(i => i.Name == propName).FirstOrDefault();
                        if (prop != null)
                        {
                            var val = prop.GetValue(rec, null);
                            Type x = prop.PropertyType;

                            if (x == typeof(string))
                            {
                                var str = val as string;
                                if (!String.IsNullOrEmpty(str))
                                    continue;
                                else
                                {
                                    if (propName.StartsWith("Dim"))
                                        propName = GetDimensionDisplayName(propName, api.CompanyEntity);

                                    return propName;
                                }
                            }
                            else if (x == typeof(DateTime))
                            {
                                if (DateTime.TryParse(Convert.ToString(val), out DateTime dat) && dat != DateTime.MinValue)
                                    continue;
                                else
                                    return propName;
                            }
                            else if (x == typeof(DateTime?))
                            {
                                var dat = (DateTime?)val;
                                if (!dat.HasValue || dat.Value == DateTime.MinValue)
                                {
                                    return propName;
                                }
                                else
                                    continue;
                            }
                            else if (x == typeof(int))
                            {
                                if (int.TryParse(Convert.ToString(val), out int num) && num != 0)
                                    continue;
                                else
                                    return propName;
                            }
                            else if (x == typeof(int?))
                            {
                                var num = (int?)val;
                                if (!num.HasValue)
                                    return propName;
                                else if (num == 0)
                                    return propName;
                                else
                                    continue;
                            }
                            else if (x == typeof(double))
                            {
                                if (double.TryParse(Convert.ToString(val), out double num) && num != 0)
                                    continue;
                                else
                                    return propName;
                            }
                            else if (x == typeof(double?))
                            {
                                var num = (double?)val;
                                if (num == null)
                                    return propName;
                                else if (num == 0)
                                    return propName;
                                else
                                    continue;
                            }

                            return null;  // Mandatory at this type not supported yet
                        }
                    }
                }

                return null;  // No problems found
            }
            catch (Exception)
            {
                return null;  // Exception must mean error. No blocking.
            }

        }

        private static string GetDimensionDisplayName(string dimProp, Company comp)
        {
            var res = string.Empty;
            switch (dimProp.Substring(dimProp.Length - 1, 1))
            {
                case "1":
                    res = comp._Dim1;
                    break;
                case "2":
                    res = comp._Dim2;
                    break;
                case "3":
                    res = comp._Dim3;
                    break;
                case "4":
                    res = comp._Dim4;
                    break;
                case "5":
                    res = comp._Dim5;
                    break;
                default:
                    res = dimProp;
                    break;
            }
            return res;
        }
    }
}
