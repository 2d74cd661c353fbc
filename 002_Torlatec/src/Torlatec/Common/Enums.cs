using System;
using Torlatec.Common;

namespace Torlatec.Common
{
    /// <summary>
    /// Each member has an explicit number, so the numeric value, not the name or position,
    /// identifies a product. Keep existing numbers when adding or reordering members, and give new
    /// members a fresh value after 35.
    /// </summary>
    public enum SubscriptionProduct {
        None = 0,
        NormalCompany = 1,
        DeactivatedCompany = 2,
        UnivisorCompany = 3,
        NormalUser = 4,
        AccessUser = 5,
        ServerUser = 6,
        UnivisorUser = 7,
        BasePackage = 8,
        BusinessPackage = 9,
        BusinessPackagePlus = 10,
        LogisticModule = 11,
        ProjectModule = 12,
        CRM = 13,
        OrderPurchase = 14,
        /// <summary>
        /// This member keeps value 15 taken, so the members after it keep their numbers. Do not
        /// reuse 15 for a new product.
        /// </summary>
        Unused = 15,
        Production = 16,
        DatabaseLevel1 = 17,
        FreeDatabase = 18,
        FirstUser = 19,
        Charge = 20,
        DatabaseLevel2 = 21,
        DatabaseLevelUnlimited = 22,
        UsersPlus100 = 23,
        UnlimitedSpeed = 24,
        InvoiceUser = 25,
        DataEntryUser = 26,
        EntendedSecurity = 27,
        FixedAssets = 28,
        UserProfiles = 29,
        TraceFieldChanges = 30,
        DirectDebit = 31,
        ProjectTime = 32,
        ProjectFixedPrice = 33,
        ReactiveCompany = 34,
        MinUnivisorPrice = 35,
    }

    /// <summary>
    /// A record that belongs to one company. It can be streamed through TorlatecStreamableEntity and
    /// exposes its CompanyId.
    /// </summary>
    public interface TorlatecBaseEntity : TorlatecStreamableEntity {
        System.Type BaseEntityType();
        int CompanyId { get; set; }
    }

    /// <summary>
    /// A record that also hangs under a master record. SetMaster attaches it, MasterIsSet reports
    /// whether that has happened, and GetMaster returns a Type rather than the master instance.
    /// </summary>
    public interface TorlatecChildEntity : TorlatecBaseEntity, TorlatecStreamableEntity {
        void SetMaster(TorlatecBaseEntity MasterEntity);
        Boolean MasterIsSet();
        Type GetMaster();
    }

    /// <summary>
    /// The contract for writing a record through CustomWriter and reading it back through
    /// CustomReader. Both calls take a version number, so one class can handle more than one field
    /// layout.
    /// </summary>
    public interface TorlatecStreamableEntity {
        /// <summary>
        /// SavedWithVersion is the version the data was written with. It can be older than the
        /// current layout, so reading must follow the field list for that version.
        /// </summary>
        void loadFields(CustomReader r, Int32 SavedWithVersion);
        /// <summary>
        /// SaveVersion selects which field layout to write. A reader given the same number must
        /// consume exactly these fields, in the same order.
        /// </summary>
        void saveFields(CustomWriter w, Int32 SaveVersion);
        /// <summary>
        /// Maps the client's API version to the streaming version used for this class. That is how
        /// both sides agree on the SaveVersion and SavedWithVersion passed above.
        /// </summary>
        Int32 Version(Int32 ClientAPIVersion);
        /// <summary>
        /// Each streamable class reports a numeric id. It should stay unique and unchanged once
        /// data has been written with it.
        /// </summary>
        Int32 ClassId();
    }

    public enum UserType {
        Standard = 0,
        Server = 1,
    }
}

namespace Torlatec.Common.User
{
    public enum CompanyPermissions {
        NoAccess = 0,
        Readonly = 1,
        Modify = 2,
        Full = 3,
    }

    /// <summary>
    /// Values run without gaps from 0 to 21, then jump to 28. Values 22 to 27 are unassigned, so
    /// any new task needs a value that is not already in use.
    /// </summary>
    public enum CompanyTasks {
        AsOwner = 0,
        BaseData = 1,
        FinancialYear = 2,
        Ledger = 3,
        LedgerDailyJournal = 4,
        LedgerDocuments = 5,
        Debtor = 6,
        Sales = 7,
        Inventory = 8,
        Project = 9,
        ProjectJournal = 10,
        SetupUserTables = 11,
        RunUserTableGroup1 = 12,
        RunUserTableGroup2 = 13,
        RunUserTableGroup3 = 14,
        Crm = 15,
        InventoryJournal = 16,
        Creditor = 17,
        Purchase = 18,
        Production = 19,
        Tools = 20,
        Company = 21,
        /// <summary>
        /// Its value 28 sits apart from the 0 to 21 block. Adding members in between must not
        /// collide with it.
        /// </summary>
        FixedProfile = 28,
    }

    /// <summary>
    /// Each member name carries a dialling code after the underscore, but the value is only a
    /// running index from 0 to 220. For example, _7 is 2 and _1876 is 220. Never cast the value to
    /// get the code; use the member name instead.
    /// </summary>
    public enum CountryPhoneCode {
        /// <summary>
        /// The index values follow the order of this list. Insert new codes only with fresh values
        /// so stored indexes keep their meaning.
        /// </summary>
        _000 = 0,
        _1 = 1,
        _7 = 2,
        _30 = 3,
        _31 = 4,
        _32 = 5,
        _33 = 6,
        _34 = 7,
        _36 = 8,
        _39 = 9,
        _40 = 10,
        _41 = 11,
        _43 = 12,
        _44 = 13,
        _45 = 14,
        _46 = 15,
        _47 = 16,
        _48 = 17,
        _49 = 18,
        _51 = 19,
        _52 = 20,
        _53 = 21,
        _54 = 22,
        _55 = 23,
        _56 = 24,
        _57 = 25,
        _58 = 26,
        _60 = 27,
        _61 = 28,
        _62 = 29,
        _63 = 30,
        _64 = 31,
        _65 = 32,
        _66 = 33,
        _81 = 34,
        _82 = 35,
        _84 = 36,
        _86 = 37,
        _90 = 38,
        _91 = 39,
        _92 = 40,
        _93 = 41,
        _94 = 42,
        _95 = 43,
        _98 = 44,
        _212 = 45,
        _213 = 46,
        _216 = 47,
        _218 = 48,
        _220 = 49,
        _221 = 50,
        _222 = 51,
        _223 = 52,
        _224 = 53,
        _225 = 54,
        _226 = 55,
        _227 = 56,
        _228 = 57,
        _229 = 58,
        _230 = 59,
        _231 = 60,
        _232 = 61,
        _233 = 62,
        _234 = 63,
        _235 = 64,
        _236 = 65,
        _237 = 66,
        _238 = 67,
        _239 = 68,
        _240 = 69,
        _241 = 70,
        _242 = 71,
        _243 = 72,
        _244 = 73,
        _245 = 74,
        _248 = 75,
        _249 = 76,
        _250 = 77,
        _251 = 78,
        _252 = 79,
        _253 = 80,
        _254 = 81,
        _255 = 82,
        _256 = 83,
        _257 = 84,
        _258 = 85,
        _260 = 86,
        _261 = 87,
        _262 = 88,
        _263 = 89,
        _264 = 90,
        _265 = 91,
        _266 = 92,
        _267 = 93,
        _268 = 94,
        _269 = 95,
        _290 = 96,
        _291 = 97,
        _297 = 98,
        _298 = 99,
        _299 = 100,
        _350 = 101,
        _351 = 102,
        _352 = 103,
        _353 = 104,
        _354 = 105,
        _355 = 106,
        _356 = 107,
        _357 = 108,
        _358 = 109,
        _359 = 110,
        _370 = 111,
        _371 = 112,
        _372 = 113,
        _373 = 114,
        _374 = 115,
        _375 = 116,
        _376 = 117,
        _377 = 118,
        _378 = 119,
        _380 = 120,
        _381 = 121,
        _382 = 122,
        _385 = 123,
        _386 = 124,
        _387 = 125,
        _389 = 126,
        _420 = 127,
        _421 = 128,
        _423 = 129,
        _500 = 130,
        _501 = 131,
        _502 = 132,
        _503 = 133,
        _504 = 134,
        _505 = 135,
        _506 = 136,
        _507 = 137,
        _508 = 138,
        _509 = 139,
        _590 = 140,
        _591 = 141,
        _592 = 142,
        _593 = 143,
        _595 = 144,
        _597 = 145,
        _598 = 146,
        _599 = 147,
        _670 = 148,
        _672 = 149,
        _673 = 150,
        _674 = 151,
        _675 = 152,
        _676 = 153,
        _677 = 154,
        _678 = 155,
        _679 = 156,
        _680 = 157,
        _681 = 158,
        _682 = 159,
        _683 = 160,
        _685 = 161,
        _686 = 162,
        _687 = 163,
        _688 = 164,
        _689 = 165,
        _690 = 166,
        _691 = 167,
        _692 = 168,
        _850 = 169,
        _852 = 170,
        _853 = 171,
        _855 = 172,
        _856 = 173,
        _870 = 174,
        _880 = 175,
        _886 = 176,
        _960 = 177,
        _961 = 178,
        _963 = 179,
        _964 = 180,
        _965 = 181,
        _966 = 182,
        _967 = 183,
        _968 = 184,
        _970 = 185,
        _971 = 186,
        _972 = 187,
        _973 = 188,
        _974 = 189,
        _975 = 190,
        _976 = 191,
        _977 = 192,
        _992 = 193,
        _993 = 194,
        _994 = 195,
        _995 = 196,
        _996 = 197,
        _998 = 198,
        _1242 = 199,
        _1246 = 200,
        _1264 = 201,
        _1268 = 202,
        _1284 = 203,
        _1340 = 204,
        _1345 = 205,
        _1441 = 206,
        _1473 = 207,
        _1599 = 208,
        _1649 = 209,
        _1664 = 210,
        _1670 = 211,
        _1671 = 212,
        _1684 = 213,
        _1758 = 214,
        _1767 = 215,
        _1784 = 216,
        _1809 = 217,
        _1868 = 218,
        _1869 = 219,
        _1876 = 220,
    }

    public enum FixedProfiles {
        None = 0,
        Invoice = 1,
        DataEntry = 2,
    }

    public enum LoginType {
        PC_Silver = 0,
        MAC_Silver = 1,
        PC_OOB = 2,
        MAC_OOB = 3,
        PC_Portal = 4,
        MAC_Portal = 5,
        PC_Windows = 6,
        Android = 7,
        IPhone = 8,
        IPad = 9,
        WindowsPhone = 10,
        HTML = 11,
        API = 12,
        WPFClient = 13,
        UniversalWindows = 14,
        StregkodescannerApp = 15,
    }

    public enum UserNotificationType {
        Info = 0,
        Warning = 1,
        Error = 2,
        Exception = 3,
        NotLoggedIn = 4,
    }

    /// <summary>
    /// Stored as a byte, so any value must fit in 0 to 255.
    /// </summary>
    public enum UserRoles : byte {
        Standard = 0,
        CompanyAdmin = 1,
        Accountant = 2,
        Reseller = 3,
        Distributor = 4,
        Admin = 5,
        SystemAdmin = 6,
    }

    public enum UserStatus {
        Open = 0,
        Blocked = 1,
        Deleted = 2,
    }
}

namespace Torlatec.DataModel
{
    /// <summary>
    /// The byte-based enums in this namespace (this one, Bank, ItemUnit, GLAccountTypes and others)
    /// must keep every value within 0 to 255, and the existing numbers must not change.
    /// </summary>
    public enum AssetDepreciationMethod : byte {
        StraightLinePct = 0,
        StraightLineLife = 1,
        ReducingBalancePct = 2,
        ReducingBalanceLife = 3,
        ReducingBalanceMonthPct = 4,
        ImmediateWriteDown = 5,
        Manual = 6,
        FullyDepreciated = 7,
    }

    public enum AssetStatusType : byte {
        Created = 0,
        InUse = 1,
        Hold = 2,
        Sold = 3,
        Disposed = 4,
        WrittenOff = 5,
    }

    public enum BOMMoveType {
        SalesAndBuy = 0,
        SalesOnly = 1,
        BuyOnly = 2,
        ReportAsFinished = 3,
    }

    public enum BOMQtyType {
        Propertional = 0,
        Fixed = 1,
        PerUnit = 2,
    }

    public enum BalanceColumnFormat {
        Decimal2 = 0,
        Decimal1 = 1,
        Decimal0 = 2,
        Thousand = 3,
    }

    public enum BalanceColumnMethod {
        FromTrans = 0,
        FromBudget = 1,
        ColAMinusColB = 2,
        ColAMinusColBDivColB = 3,
        ColAMinusColBDivColBPct = 4,
        Account100 = 5,
        ColAPlusColB = 6,
        SumAtoB = 7,
        OnlyJournals = 8,
        TransQty = 9,
        BudgetQty = 10,
    }

    /// <summary>
    /// Values run from 0 to 62 without gaps. None (0) means no bank is chosen.
    /// </summary>
    public enum Bank : byte {
        None = 0,
        AlmBrandBank = 1,
        AndelskassenFaelleskassen = 2,
        ArbejdernesLandsbank = 3,
        BankNordik = 4,
        Basisbank = 5,
        NordoyaSparikassi = 6,
        BroagerSparekasse = 7,
        DanskeAndelskassersBank = 8,
        DenJyskeSparekasse = 9,
        DjurslandsBank = 10,
        DragsholmSparekasse = 11,
        DronninglundSparekasse = 12,
        Betri = 13,
        FanoeSparekasse = 14,
        FasterAndelskasse = 15,
        Folkesparekassen = 16,
        FroerupAndelskasse = 17,
        FroesSparekasse = 18,
        FroeslevMollerupSparekasse = 19,
        FynskeBank = 20,
        Groenlandsbanken = 21,
        Handelsbanken = 22,
        HvidbjergBank = 23,
        IkanoBank = 24,
        JutlanderBank = 25,
        JyskeBank = 26,
        KlimSparekasse = 27,
        KoebenhavnsAndelskasse = 28,
        Kreditbanken = 29,
        LangaaSparekasse = 30,
        LollandsBank = 31,
        LaegernesBank = 32,
        LaanogSparBank = 33,
        MerkurAndelskasse = 34,
        MiddelfartSparekasse = 35,
        MoensBank = 36,
        NordfynsBank = 37,
        NykreditBank = 38,
        RingkjoebingLandbobank = 39,
        RiseFlemloeseSparekasse = 40,
        RoendeSparekasse = 41,
        SallingBank = 42,
        SaxoPrivatbank = 43,
        SkjernBank = 44,
        SparNordBank = 45,
        SparekassenBalling = 46,
        SparekassenBredebro = 47,
        SparekassenDenLilleBikube = 48,
        SparekassenDjursland = 49,
        SpksforNrNebelogOmegn = 50,
        SparekassenFyn = 51,
        SparekassenKronjylland = 52,
        SparekassenSjaelland = 53,
        SparekassenThy = 54,
        SparekassenVendsyssel = 55,
        SuduroyarSparikassi = 56,
        Swedbank = 57,
        Sydbank = 58,
        SoenderhaaHoerstedSparekasse = 59,
        Totalbanken = 60,
        VestjyskBANK = 61,
        NordJyskeBank = 62,
    }

    public enum BankImportFormatType : byte {
        CSV = 0,
        PBS_Danmark_FIK = 1,
        MT940 = 2,
        CAMT053 = 3,
        LANDSBANKINN = 4,
        ISLANDSBANKI = 5,
        ARION = 6,
        CAMT054 = 7,
        CAMT052 = 8,
    }

    public enum CampaignStatus {
        Created = 0,
        Planned = 1,
        Started = 2,
        Running = 3,
        Finished = 4,
        Evaluating = 5,
        Terminated = 6,
    }

    public enum CampaignType {
        Other = 0,
        Telephony = 1,
        Email = 2,
        Mail = 3,
        Exhibition = 4,
        Television = 5,
        Seminar = 6,
    }

    public enum CategoryType : byte {
        Sum = 0,
        Revenue = 1,
        Materials = 2,
        ExternalWork = 3,
        Labour = 4,
        Expenses = 5,
        Miscellaneous = 6,
        Other = 7,
        Header = 8,
        Adjustment = 9,
        OnAccountInvoicing = 10,
    }

#if DUPLICATE_CHARGETYPENAMES
    public enum ChargeTypeNames {
        Admin = 0,
        Distributor = 1,
        Reseller = 2,
    }
#endif

    public enum CloseReasonType {
        Open = 0,
        Bought_Torlatec = 1,
        Bought_Other = 2,
        Bought_Nothing = 3,
        Canceled = 4,
        ChangeToUnivisor = 5,
    }

    public enum CompanyDocumentUse {
        TopBarLogo = 0,
        Icon = 1,
        CompanyLogo = 2,
        BodyOfEmail = 3,
        AccountStatement = 4,
        InterestNote = 5,
        CollectionLetter1 = 6,
        CollectionLetter2 = 7,
        CollectionLetter3 = 8,
        Collection = 9,
    }

    public enum CompanyLayoutType : byte {
        Invoice = 0,
        Creditnote = 1,
        Packnote = 2,
        OrderConfirmation = 3,
        Offer = 4,
        PurchaseOrder = 5,
        Requisition = 6,
        PurchaseInvoice = 7,
        PurchasePacknote = 8,
        PickingList = 9,
        /// <summary>
        /// Values 10 to 12 are placeholders, so AccountStatement and the members after it keep
        /// their numbers from 13 up. Do not renumber or remove them.
        /// </summary>
        unused1 = 10,
        unused2 = 11,
        unused3 = 12,
        AccountStatement = 13,
        CollectionLetter = 14,
        Interest = 15,
        CrmEmail = 16,
        DocumentApproval = 17,
    }

    /// <summary>
    /// Each value selects a separate numbering series. The series names as written, including
    /// PurchaceOrder, are what callers refer to, so rename a member only together with every use of
    /// it.
    /// </summary>
    public enum CompanyNumberType {
        NoRefRowId = 0,
        SalesOrder = 1,
        PurchaceOrder = 2,
        SalesOffer = 3,
        SalesInvoice = 4,
        InvTrans = 5,
        DefRowId = 6,
        GLJournalRowId = 7,
        InvJournalRowId = 8,
        InvPricelistRowId = 9,
        ProjectTransRowId = 10,
        DCOrderRowId = 11,
        ContactRowId = 12,
        /// <summary>
        /// A second no-reference series kept apart from NoRefRowId (0). The two have different
        /// values and are not interchangeable.
        /// </summary>
        NoRefRowId2 = 13,
        DCTransRowId = 14,
        InvRowId = 15,
        TableDataRowId = 16,
        FrmFollowUpRowId = 17,
        ProjectTaskRowId = 18,
        ProspectRowId = 19,
        PackNote = 20,
        ProductionOrder = 21,
        DeliveryNoteLineId = 22,
        ParameterRowId = 23,
        PaymentId = 24,
    }

    public enum CompanyTypeType : byte {
        Client = 0,
        Evaluation = 1,
        Test = 2,
        Partner = 3,
        Training = 4,
        Demo = 5,
    }

    public enum ContactTitle : byte {
        Contact = 0,
        Sales = 1,
        Purchase = 2,
        Finance = 3,
        Support = 4,
        Legal = 5,
        Marketing = 6,
        Secretary = 7,
        Director = 8,
        Owner = 9,
        Supervisor = 10,
        Employee = 11,
        Technician = 12,
        Apprentice = 13,
        ProjectResponsible = 14,
        Freelance = 15,
        Management = 16,
        ProjectManager = 17,
        CEO = 18,
        Chairman = 19,
        BoardMember = 20,
        SkilledWorker = 21,
        UnskilledWorker = 22,
        Foreman = 23,
        ProductionManager = 24,
        Member = 25,
        Accountant = 26,
        CertifiedAccountant = 27,
        CharteredAccountant = 28,
    }

    public enum ContentTypes {
        Unknown = 0,
        BankStatement = 1,
        Invoice = 2,
        Receipt = 3,
        Statement = 4,
        HourStatement = 5,
        YearlyDeclaration = 6,
        TravelExpense = 7,
        EmployeeExpense = 8,
        PersonalExpense = 9,
        Documentation = 10,
        Documents = 11,
        Hotel = 12,
        Restaurant = 13,
        Expenses = 14,
        PurchaseInvoice = 15,
        CreditNote = 16,
        CreditCardExpense = 17,
        CashPaid = 18,
        SalaryExpense = 19,
        CashSales = 20,
        CollectionLetter = 21,
    }

    public enum ConvertFromType : byte {
        NotConverted = 0,
        Other = 1,
        C5 = 2,
        Eco = 3,
        eCtrl = 4,
        Nav = 5,
        dk_Iceland = 6,
    }

    public enum CostRecognitionType {
        DirectExpense = 0,
        WIP = 1,
    }

    public enum CostType : byte {
        Fixed = 0,
        Average = 1,
        FIFO = 2,
    }

    public enum CrmCampaignMemberType : byte {
        None = 0,
        Debtor = 1,
        Creditor = 2,
        Prospect = 3,
        Contact = 4,
        Project = 5,
        ProjectTask = 6,
    }

    /// <summary>
    /// Tells which typed value a custom field holds. Empty (0) means no type. Money, Date and
    /// DateTime are separate codes, so handle them separately and do not treat them as
    /// interchangeable with Double or DateTime.
    /// </summary>
    public enum CustomTypeCode : byte {
        Empty = 0,
        String = 1,
        Boolean = 2,
        Integer = 3,
        Money = 4,
        Date = 5,
        DateTime = 6,
        Double = 7,
        Single = 8,
        Enum = 9,
        AppEnum = 10,
        Percentage = 11,
        FreeSize = 12,
        NumericAutoIncrement = 13,
    }

    public enum DCPostType : byte {
        Other = 0,
        Payment = 1,
        Prepayment = 2,
        PartialPayment = 3,
        Invoice = 4,
        Creditnote = 5,
        Fee = 6,
        Discount = 7,
        InterestFee = 8,
        CollectionLetter = 9,
        Collection = 10,
        WriteOff = 11,
        Rounding = 12,
        ExchangeRateDif = 13,
        PennyDif = 14,
        VatRounding = 15,
        Cancellation = 16,
        PaymentCharge = 17,
        Primo = 18,
    }

    public enum DebitCreditPreference : byte {
        None = 0,
        Debet = 1,
        Credit = 2,
    }

    public enum DebtorEmailType {
        Invoice = 0,
        AccountStatement = 1,
        InterestNote = 2,
        CollectionLetter1 = 3,
        CollectionLetter2 = 4,
        CollectionLetter3 = 5,
        Collection = 6,
        Packnote = 7,
        OrderConfirmation = 8,
        Offer = 9,
        PurchaseOrder = 10,
        Requisition = 11,
        PurchaseInvoice = 12,
        PaymentReminder = 13,
        PurchasePacknote = 14,
    }

    public enum DebtorPaymFormatType {
        NetsLS = 0,
        NetsBS = 1,
        Iceland = 2,
        SEPA = 3,
    }

    public enum DebtorPaymentStatus {
        Pending = 0,
        Ok = 1,
        Error = 2,
    }

    public enum DirectDebitScheme {
        None = 0,
        CORE = 1,
        B2B = 2,
    }

    public enum DistributeType {
        Cost = 0,
        Weight = 1,
        Volume = 2,
        Cartons = 3,
    }

    public enum DutyCalculateType {
        AmountPerQty = 0,
        FixedAmount = 1,
        PctSalesValue = 2,
        PctCostValue = 3,
        Weight = 4,
        Volume = 5,
    }

    public enum DutyShowOnInvoice {
        AsOrderLine = 0,
        IncludeInPrice = 1,
        Invisible = 2,
        OnceOnly = 3,
    }

    public enum ExportFormatType {
        CSV = 0,
        NETS_Norge = 1,
        ISO20022_DK = 2,
        ISO20022_NO = 3,
        ISO20022_NL = 4,
        DanskeBank_CSV = 5,
        Nordea_CSV = 6,
        BankData = 7,
        BEC_CSV = 8,
        SDC = 9,
        ISO20022_DE = 10,
        ISO20022_EE = 11,
        BankConnect = 12,
        ISO20022_SE = 13,
        ISO20022_UK = 14,
        ISO20022_LT = 15,
        ISO20022_CH = 16,
    }

    public enum FAMTransCodes : byte {
        None = 0,
        Depreciation = 1,
        WriteUp = 2,
        WriteDown = 3,
        WriteOff = 4,
        Acquisition = 5,
        Sale = 6,
        ReversedDepreciation = 7,
    }

    public enum FinancePeriodeState {
        NotOpen = 0,
        Open = 1,
        Blocked = 2,
        Closed = 3,
    }

    public enum FolderType {
        Inbox = 0,
        ToApprove = 1,
        Approved = 2,
        Rejected = 3,
        Waiting = 4,
    }

    public enum FollowUpAction {
        None = 0,
        Waiting = 1,
        PhoneCall = 2,
        Meeting = 3,
        Visit = 4,
        Demonstration = 5,
        Negotiation = 6,
        Renegotiation = 7,
        Offer = 8,
        Sales = 9,
        Email = 10,
        Lost = 11,
        Won = 12,
    }

    /// <summary>
    /// The members form a flat list. Any grouping by number, such as PL types after 3 or
    /// balance-sheet types after 10, exists only in the numbering itself. Keep the values fixed if
    /// code depends on those ranges.
    /// </summary>
    public enum GLAccountTypes : byte {
        Header = 0,
        Sum = 1,
        CalculationExpression = 2,
        PL = 3,
        Revenue = 4,
        Income = 5,
        Cost = 6,
        CostOfGoodSold = 7,
        Expense = 8,
        Depreciasions = 9,
        BalanceSheet = 10,
        Asset = 11,
        FixedAssets = 12,
        CurrentAsset = 13,
        Inventory = 14,
        Debtor = 15,
        LiquidAsset = 16,
        Bank = 17,
        Liability = 18,
        Equity = 19,
        Creditor = 20,
        ShareCapital = 21,
        LongTermDebt = 22,
        ShortTermDebt = 23,
        Provisions = 24,
        /// <summary>
        /// The last layout-row type: types at or below it take no postings.
        /// </summary>
        Blanks = CalculationExpression,
        BalancePosting = 25,
        ProjractCost = 26,
        ProjractCommission = 27,
    }

    public enum GLDailyJournalPostedReference {
        External = 0,
        DailyJournal = 1,
        DebtorInvoice = 2,
        CreditorInvoice = 3,
        ClosingSheet = 4,
        InventoryJournal = 5,
        ProjectJournal = 6,
        RestateInventory = 7,
        Production = 8,
        TimeRegistration = 9,
        FixedAsset = 10,
        ProjectWIP = 11,
        ProjectOrder = 12,
    }

    public enum GLJournalAccountType : byte {
        Finans = 0,
        Debtor = 1,
        Creditor = 2,
    }

    public enum GLJournalDate {
        Free = 0,
        Today = 1,
        Fixed = 2,
        System = 3,
    }

    public enum GLTransRefType : byte {
        Finans = 0,
        Debtor = 1,
        Creditor = 2,
        Asset = 3,
    }

    public enum GLVatCalculationMethod {
        Brutto = 0,
        Netto = 1,
        Automatic = 2,
    }

    public enum GLVatSaleBuy {
        Sales = 0,
        Buy = 1,
    }

    /// <summary>
    /// Gives each record access to its custom user fields, both by name and by index. The typed
    /// getters and setters come in pairs with the same behaviour for each lookup style.
    /// </summary>
    public interface ITableFieldData {
        TableFieldDataRow UserField { get; }
        /// <summary>
        /// Returns the custom field definitions. The index form of the accessors below takes a
        /// position into this set.
        /// </summary>
        TableField[] UserFieldDef();
        /// <summary>
        /// Turns a field name into the index that the index-based accessors use. Resolve the index
        /// once when reading many rows.
        /// </summary>
        int GetUserFieldIndex(string Name);
        object GetUserField(string Name);
        object GetUserFieldIdx(int index);
        /// <summary>
        /// Unlike the other setters, this one returns a bool, so a caller can tell whether the
        /// named value was applied.
        /// </summary>
        bool SetUserField(string Name, object value);
        void SetUserFieldIdx(int index, object value);
        /// <summary>
        /// Sets all custom field values in one call. The array is a list of positional values.
        /// </summary>
        void SetUserFields(object[] Values);
        long GetUserFieldInt64(int index);
        DateTime GetUserFieldDateTime(int index);
        /// <summary>
        /// The nullable form lets an unset date come back as null instead of a default DateTime.
        /// </summary>
        DateTime? GetUserFieldDateTimeNull(int index);
        double GetUserFieldDouble(int index);
        float GetUserFieldSingle(int index);
        bool GetUserFieldBoolean(int index);
        string GetUserFieldString(int index);
        long GetUserFieldInt64(string Name);
        DateTime GetUserFieldDateTime(string Name);
        DateTime? GetUserFieldDateTimeNull(string Name);
        double GetUserFieldDouble(string Name);
        float GetUserFieldSingle(string Name);
        bool GetUserFieldBoolean(string Name);
        string GetUserFieldString(string Name);
        void SetUserFieldInt64(string Name, long value);
        void SetUserFieldDateTime(string Name, DateTime value);
        void SetUserFieldDateTimeNull(string Name, DateTime? value);
        void SetUserFieldDouble(string Name, double value);
        void SetUserFieldSingle(string Name, float value);
        void SetUserFieldBoolean(string Name, bool value);
        void SetUserFieldString(string Name, string value);
        void SetUserFieldInt64(int index, long value);
        void SetUserFieldDateTime(int index, DateTime value);
        void SetUserFieldDateTimeNull(int index, DateTime? value);
        void SetUserFieldSingle(int index, float value);
        void SetUserFieldDouble(int index, double value);
        void SetUserFieldBoolean(int index, bool value);
        void SetUserFieldString(int index, string value);
        /// <summary>
        /// Has the same signature as TorlatecChildEntity.SetMaster, so one method can satisfy both
        /// interfaces.
        /// </summary>
        void SetMaster(TorlatecBaseEntity MasterEntity);
        int UserFieldTableId();
        int CompanyId { get; set; }
    }

    public enum InternalType {
        None = 0,
        Vacation = 1,
        OtherVacation = 2,
        FlexTime = 3,
        OverTime = 4,
        Sickness = 5,
        OtherAbsence = 6,
        Mileage = 7,
    }

    public enum InvMovementType : byte {
        Movement = 0,
        Debtor = 1,
        Creditor = 2,
        Adjustment = 3,
        Counting = 4,
        ProfitLoss = 5,
        Obsolete = 6,
        ReportAsFinished = 7,
        IncludedInBOM = 8,
        Opening = 9,
        Project = 10,
        WarehouseMovement = 11,
        InputProdcution = 12,
        DebtorPosting = 13,
    }

    public enum ItemPriceCalcMethods {
        GeneralPriceSetup = 0,
        ItemSalesPrice = 1,
        NettoCostPlusExtra = 2,
        BrottoCostPlusExtra = 3,
    }

    /// <summary>
    /// Stored as a byte. Service, BOM and ProductionBOM are told apart only by this value, so keep
    /// the numbers fixed.
    /// </summary>
    public enum ItemType : byte {
        Item = 0,
        Service = 1,
        BOM = 2,
        ProductionBOM = 3,
    }

    /// <summary>
    /// Every value here has a counterpart with the same number in ItemUnitUNCode, for example Pcs =
    /// 1 with EA = 1 and Feet = 101 with FOT = 101. Adding or renumbering a unit requires the
    /// matching change there.
    /// </summary>
    public enum ItemUnit : byte {
        None = 0,
        Pcs = 1,
        Qty = 2,
        Packages = 3,
        Hours = 4,
        Minutes = 5,
        Days = 6,
        Bottle = 7,
        Milliliter = 8,
        Centiliter = 9,
        Deciliter = 10,
        Litre = 11,
        Milligram = 12,
        Kg = 13,
        Pallet = 14,
        Box = 15,
        mm = 16,
        cm = 17,
        Meter = 18,
        km = 19,
        Ton = 20,
        mm2 = 21,
        cm2 = 22,
        m2 = 23,
        mm3 = 24,
        cm3 = 25,
        m3 = 26,
        Pair = 27,
        Roll = 28,
        Pack = 29,
        Set = 30,
        Weeks = 31,
        Months = 32,
        Years = 33,
        Gram = 34,
        Bag = 35,
        Tube = 36,
        Tin = 37,
        Cartons = 38,
        Cone = 39,
        Yard = 40,
        Pound = 41,
        Person = 42,
        Seat = 43,
        CubicFeet = 44,
        Hectolitre = 45,
        Quarter = 46,
        Length = 47,
        MB = 48,
        GB = 49,
        TB = 50,
        aLoad = 51,
        Charges = 52,
        Bundle = 53,
        Dozen = 54,
        Sack = 55,
        Tray = 56,
        Casket = 57,
        Bucket = 58,
        Unit = 59,
        Hectare = 60,
        Inch = 61,
        Watt = 62,
        Kilowatt = 63,
        Megawatt = 64,
        Batch = 65,
        Can = 66,
        Card = 67,
        Container = 68,
        Crate = 69,
        Cup = 70,
        Envelope = 71,
        Jar = 72,
        Rack = 73,
        Jug = 74,
        DisplayUnit = 75,
        Carat = 76,
        Ampoule = 77,
        HectoKg = 78,
        Lot = 79,
        Percent = 80,
        Sheet = 81,
        Tablet = 82,
        Bale = 83,
        Spool = 84,
        Pcs1000 = 85,
        Pcs100 = 86,
        Pcs10 = 87,
        Joule = 88,
        Kjoule = 89,
        Drum = 90,
        Keg = 91,
        Kg10 = 92,
        Kwh = 93,
        Barrel = 94,
        PerThousand = 95,
        CubicMetre = 96,
        Seconds = 97,
        Segment = 98,
        Section = 99,
        Contract = 100,
        Feet = 101,
        Deci = 102,
        Deca = 103,
        Hecto = 104,
        Mega = 105,
        Micro = 106,
        Nano = 107,
        Wh = 108,
    }

    /// <summary>
    /// This enum runs in step with ItemUnit, value for value from 0 to 101, so a unit can be
    /// converted by its numeric value. Several units share base code EA and are told apart by
    /// suffixes such as EA_, EA3 and EA1000.
    /// </summary>
    public enum ItemUnitUNCode {
        na = 0,
        EA = 1,
        XX = 2,
        EA_ = 3,
        HUR = 4,
        MIN = 5,
        DAY = 6,
        BO = 7,
        MLT = 8,
        CLT = 9,
        DLT = 10,
        LTR = 11,
        MGM = 12,
        KGM = 13,
        PF = 14,
        BX = 15,
        MMT = 16,
        CMT = 17,
        MTR = 18,
        KTM = 19,
        TNE = 20,
        MMK = 21,
        CMK = 22,
        MTK = 23,
        MMQ = 24,
        CMQ = 25,
        MTQ = 26,
        PR = 27,
        RO = 28,
        PK = 29,
        SET = 30,
        WEE = 31,
        MON = 32,
        ANN = 33,
        GRM = 34,
        BG = 35,
        TU = 36,
        TN = 37,
        CT = 38,
        CJ = 39,
        YRD = 40,
        LBR = 41,
        IE = 42,
        EA3 = 43,
        FTQ = 44,
        HL = 45,
        QAN = 46,
        LN = 47,
        EA4 = 48,
        EA5 = 49,
        EA6 = 50,
        NL = 51,
        EA7 = 52,
        BE = 53,
        DZN = 54,
        SA = 55,
        PU = 56,
        BB = 57,
        BJ = 58,
        EA8 = 59,
        HAR = 60,
        INH = 61,
        WTT = 62,
        KWT = 63,
        MAW = 64,
        /// <summary>
        /// The leading underscore is only there because a C# identifier cannot start with a digit.
        /// </summary>
        _5B = 65,
        CA = 66,
        CG = 67,
        CH = 68,
        CR = 69,
        CU = 70,
        EV = 71,
        JR = 72,
        RA = 73,
        JG = 74,
        DS = 75,
        EA9 = 76,
        AM = 77,
        HGM = 78,
        LO = 79,
        P1 = 80,
        ST = 81,
        U2 = 82,
        BL = 83,
        SO = 84,
        EA1000 = 85,
        EA100 = 86,
        EA10 = 87,
        JOU = 88,
        KJO = 89,
        DR = 90,
        KG = 91,
        /// <summary>
        /// Pairs with ItemUnit.Kg10 (92).
        /// </summary>
        EAKGM10 = 92,
        KWH = 93,
        B4 = 94,
        NX = 95,
        /// <summary>
        /// Pairs with ItemUnit.CubicMetre (96), separate from MTQ, which pairs with m3 (26).
        /// </summary>
        MTQ2 = 96,
        SEC = 97,
        SG = 98,
        SE = 99,
        EA11 = 100,
        FOT = 101,
        DMT = 102,
        A45 = 103,
        HMT = 104,
        MAM = 105,
        /// <summary>
        /// UN code 4H (micrometre), prefixed because a name cannot start with a digit.
        /// </summary>
        _4H = 106,
        C45 = 107,
        WHR = 108,
    }

    public enum Layouts {
        Unknown = 0,
        Docking = 1,
        Grid = 2,
        Form = 3,
        Report = 4,
        Ribbon = 5,
    }

    public enum MandateStatus {
        None = 0,
        Register = 1,
        Unregister = 2,
        FileSent = 3,
        Registered = 4,
        Unregistered = 5,
        Error = 6,
        Change = 7,
    }

    public enum MapTypeEnum : byte {
        Account = 0,
        Invoice = 1,
    }

    public enum NoneBankDayAction {
        None = 0,
        Before = 1,
        After = 2,
    }

    public enum OrderType {
        Movement = 0,
        SalesOrder = 1,
        PurchaseOrder = 2,
        Offer = 3,
        Production = 4,
        ProjectOrder = 5,
        ProjectInvoiceProposal = 6,
    }

    public enum PaymentGroupingType {
        Invoice = 0,
        Date = 1,
        Week = 2,
        All = 3,
    }

    public enum PaymentMethodTypes {
        NetCash = 0,
        NetDays = 1,
        EndWeek = 2,
        EndMonth = 3,
        PrePayment = 4,
        Creditcard = 5,
        Factoring = 6,
    }
}
