/*
 * Defines the data model's enumerations, which name fixed sets of states, kinds and options. Each
 * underlying type is set explicitly, byte for some and int for others, so changing it changes the
 * numeric width each value is stored or passed as. A member without an initializer takes the
 * previous value plus one, starting at zero, so reordering or inserting a member renumbers every
 * member after it.
 */
using System;

namespace Torlatec.DataModel
{
    /// <summary>
    /// None is the first member, so it is value 0 and also default(PaymentStatusLevel).
    /// </summary>
    public enum PaymentStatusLevel : byte
    {
        None,
        FileSent,
        Processed,
        Unsubscribed,
        Rejected,
        Reversed,
        Error,
        PaymentReceived,
        Resend,
        StopPayment,
        OnHold,
        PaymentReceivedDiff,
        Information
    }

    /// <summary>
    /// None is last here, at value 6, so default(PaymentTypes) is VendorBankAccount (0), not None.
    /// </summary>
    public enum PaymentTypes : byte
    {
        VendorBankAccount,
        IBAN,
        PaymentMethod3,
        PaymentMethod4,
        PaymentMethod5,
        PaymentMethod6,
        None
    }

    public enum PayrollType : int
    {
        MiscCharges,
        Salery,
        Piecework,
        AdvancePayment
    }

    public enum PluginControlType : int
    {
        Dll,
        Event,
        Page
    }

    public enum PrCategoryChargeType : int
    {
        PctOnCost,
        PctOnSales,
        AmountOnCost,
        AmountOnSales
    }

    public enum ProjectPhase : int
    {
        Created,
        Offer,
        Accepted,
        InProgress,
        ReportedAsFinished,
        Completed,
        Paused
    }

    public enum ProjectPostedJournalType : int
    {
        Journal,
        Time,
        /// <summary>
        /// The explicit 2 equals the implicit value after Journal 0 and Time 1, and keeps Project
        /// at 2 even if a member is inserted before it.
        /// </summary>
        Project = 2
    }

    /// <summary>
    /// Values are positions, not month counts: Month6 is 5 and Month12 is 6.
    /// </summary>
    public enum RecurringMethod : int
    {
        Never,
        Month1,
        Month2,
        Month3,
        Month4,
        Month6,
        Month12,
        Month24,
        Month36
    }

    public enum RegistrationType : int
    {
        Hours,
        Mileage
    }

    public enum RevenueRecognitionType : int
    {
        NonBillable,
        Billable,
        BillableSubtotals
    }

    public enum SenderProvidor : int
    {
        Default,
        Microsoft,
        EmailManager
    }

    public enum SettleValueType : int
    {
        Invoice,
        Voucher,
        RowId
    }

    public enum StorageRegister : int
    {
        None,
        Register,
        Move,
        /// <summary>
        /// Warehouse = 3 matches the implicit sequence None 0, Register 1, Move 2.
        /// </summary>
        Warehouse = 3
    }

    public enum SupportType : int
    {
        Question,
        Help,
        Remark,
        Suggestion,
        Error
    }

    /// <summary>
    /// Blank is 0 and therefore the default; None is 1.
    /// </summary>
    public enum SystemAccountTypes : byte
    {
        Blank,
        None,
        EndYearResultTransfer,
        OtherTax,
        SalesTaxPayable,
        SalesTaxReceiveable,
        ExchangeDif,
        PennyDif,
        VatRounding,
        InvRevaluation,
        InvLossProfit,
        WithholdingSales,
        WithholdingBuy,
        SalesTaxOffset,
        ExpenseFixedAssets,
        ErrorAccount,
        /// <summary>
        /// ErrorAccount is implicitly 15, so the explicit values 16 to 19 continue the sequence and
        /// hold these four members at fixed numbers.
        /// </summary>
        Rounding = 16,
        Payment = 17,
        Payment1 = 18,
        Money = 19
    }

    public enum TableBaseType : byte
    {
        Standard,
        Transaction
    }

    public enum TransLogActions : byte
    {
        Cancel,
        Reverse,
        ChangeAccount,
        DeleteVoucher,
        DeleteJournal,
        ChangeDate,
        RemoveVAT,
        AddVAT,
        ChangeDC
    }

    public enum TriggerType : int
    {
        Init,
        PageClose,
        PageLoad,
        OnEnter,
        OnLeave,
        OnDelete,
        OnInsert,
        OnUpdate
    }

    public enum UseAlternativeItem : int
    {
        Never,
        Always,
        ZeroOnStock
    }

    public enum VatOptions : byte
    {
        Optional,
        Mandatory,
        Fixed,
        NoVat
    }

    public enum VatZones : byte
    {
        Domestic,
        EU,
        Foreign,
        NoVatReg,
        VatFree
    }

    public enum WarehouseType : int
    {
        Normal,
        PickingLocation,
        Quarantine,
        Buffer,
        EnvironmentCold,
        ReducedDurability,
        Bonded,
        TransitWarehouse
    }
}
