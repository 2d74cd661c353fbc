using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Enum which is containing all possible error messages.
    /// Some of the error messages can be used when reading the data or initializing a new record on an object model.
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// Succesfull execution
        /// </summary>
        Succes,

        /// <summary>
        /// Code execution unsuccessful. Reason cannot be defined
        /// </summary>
        NoSucces,

        /// <summary>
        /// User has not those rights.
        /// </summary>
        NoRights,

        /// <summary>
        /// Exception Error on the front end.
        /// </summary>
        Exception,

        /// <summary>
        /// API version is not supported anymore
        /// </summary>
        VersionNoLongerSupported,

        /// <summary>
        /// No summary is given here; the values are implicit, so any insertion renumbers every code
        /// that follows.
        /// </summary>
        InvalidVersion,

        /// <summary>
        /// The implicit value depends on position; keep the order stable because the codes are
        /// exchanged as numbers.
        /// </summary>
        InvalidObject,

        /// <summary>
        /// User failed to supply correct credentials
        /// </summary>
        UserNotLoggedIn,

        /// <summary>
        /// User has been disabled
        /// </summary>
        UserIsBlocked,

        /// <summary>
        /// User or password is wrong
        /// </summary>
        UserOrPasswordIsWrong,

        /// <summary>
        /// Unknown app identification
        /// </summary>
        UnknownAppIdent,

        /// <summary>
        /// Could not load database record
        /// </summary>
        CouldNotLoad,

        /// <summary>
        /// Could not load the original database record
        /// </summary>
        CouldNotLoadOriginal,

        /// <summary>
        /// Could not save the object
        /// </summary>
        CouldNotSave,

        /// <summary>
        /// Can not create this object.
        /// </summary>
        CouldNotCreate,

        /// <summary>
        /// No summary; the position fixes the numeric code.
        /// </summary>
        LineCountMismatch,
        
        /// <summary>
        /// No record is selected
        /// </summary>
        RecordNotSelected,

        /// <summary>
        /// CostPrice cannot be negative
        /// </summary>
        CostPriceCannotBeNegative,

        /// <summary>
        /// Could not find the record
        /// </summary>
        CouldNotFind,

        /// <summary>
        /// Sum of debit lines + credit lines not equals zero
        /// </summary>
        SumNotZero,

        /// <summary>
        /// Account is not found
        /// </summary>
        AccountDoesNotExist,

        /// <summary>
        /// No summary; this comes after AccountDoesNotExist and keeps its place in the numbering.
        /// </summary>
        AccountIsMissing,

        /// <summary>
        /// Account is blocked
        /// </summary>
        AccountIsBlocked,

        /// <summary>
        /// Account is not a posting account
        /// </summary>
        AccountIsNotPostingAccount,

        /// <summary>
        /// Dimension not found
        /// </summary>
        DimensionDoesNotExist,

        /// <summary>
        /// Both value and qty could not have a value in the inventory table (movement)
        /// </summary>
        CostValueAndQtyCannotBothHaveValue,

        /// <summary>
        /// Finance period not found
        /// </summary>
        FinancePeriodDoesNotExist,

        /// <summary>
        /// Finance period is not open
        /// </summary>
        FinancePeriodNotOpen,

        /// <summary>
        /// Number serie does not exist
        /// </summary>
        NumberSerieDoesNotExist,

        /// <summary>
        /// Number serie is blocked
        /// </summary>
        NumberSerieIsBlocked,

        /// <summary>
        /// Cannot find transtype
        /// </summary>
        TransTypeDoesNotExist,

        /// <summary>
        /// Vat type does not exist
        /// </summary>
        VatTypeDoesNotExist,

        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        VatCodeCannotBeUsedOnThisAccount,

        /// <summary>
        /// Split account refer to itself
        /// </summary>
        SplitAccountHasCircularReference,

        /// <summary>
        /// Split account is not a posting account
        /// </summary>
        SplitAccountIsNotPostingAccount,

        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        IdDoesNotExist,

        /// <summary>
        /// Login Id already exists
        /// </summary>
        LoginIdExists,

        /// <summary>
        /// No summary; a similar check exists for inventory cost and quantity in
        /// CostValueAndQtyCannotBothHaveValue.
        /// </summary>
        DebitAndCreditCannotBothHaveValue,
        
        /// <summary>
        /// Debtor or Creditor cannot have vat
        /// </summary>
        DebtorCreditorCannotHaveVat,
        
        /// <summary>
        /// Key cannot be empty
        /// </summary>
        KeyIsEmpty,
        
        /// <summary>
        /// Key already exists
        /// </summary>
        KeyExists,
        
        /// <summary>
        /// Field has invalid value
        /// </summary>
        FieldHasinvalidValue,
        
        /// <summary>
        /// Field cannot be empty
        /// </summary>
        FieldCannotBeBlank,
        
        /// <summary>
        /// Field cannot be changed to a new value 
        /// </summary>
        FieldCannotBeChangedToNewValue,

        /// <summary>
        /// No right to delete that specific record
        /// </summary>
        NoRightsToDelete,
        
        /// <summary>
        /// No summary; this pairs with NoRightsToDelete and NoRightsToInsert.
        /// </summary>
        NoRightsToUpdate,
        
        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        NoRightsToInsert,

        /// <summary>
        /// You are trying to delete a record that is refern by something else
        /// </summary>
        CouldNotDeleteRecordThatIsReferred,

        /// <summary>
        /// Dimension is mandatory
        /// </summary>
        DimensionIsMandatory,
        
        /// <summary>
        /// Voucher cannot be zero.
        /// </summary>
        VoucherCannotBeZero,
        
        /// <summary>
        /// Voucher already canceled
        /// </summary>
        VoucherAllreadyCanceled,
        
        /// <summary>
        /// Account has mandatory vat, specify vat code.
        /// </summary>
        AccountHasMandatoryVat,
        
        /// <summary>
        /// Vat Operation not specified
        /// </summary>
        VatOperationNotSpecified,
        
        /// <summary>
        /// Payment field must have a valid value.
        /// </summary>
        PaymentCannotBeEmpty,
        
        /// <summary>
        /// Cannot find the specified user
        /// </summary>
        UserDoesNotExist,

        /// <summary>
        /// Sum of total debit date + total credit not equals zero
        /// </summary>
        DateSumNotZero,
        
        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        TooManyVatCombinations,
        
        /// <summary>
        /// Vat type must be a Sales Vat type on this product group
        /// </summary>
        VatIsNotSalesVat,
        
        /// <summary>
        /// Vat type must be a Purchase Vat type on this product group
        /// </summary>
        VatIsNotPurchaseVat,
      
        /// <summary>
        /// File type is not supported 
        /// </summary>
        IllegalFiletype,
        
        /// <summary>
        /// Error while executing an SQL statement from the server
        /// </summary>
        SQLException,
        
        /// <summary>
        /// An sync operation is trying to change the primary key which is not allowed (can only insert or delete).
        /// </summary>
        PrimaryKeyCannotBeChanged,

        /// <summary>
        /// Some one is trying to delete an account where transactions exist
        /// </summary>
        CouldNotDeleteRecordThatHasTransactions,
        
        /// <summary>
        /// Amount an amountCur must have the same sign; either positive or negative
        /// </summary>
        AmountAndAmountCurHasDifferentSign,

        /// <summary>
        ///_Currency is marked on the tblGLTrans without having a value of amount in that specified currency, either _Amount is zero or not specified.<br/>so either _Currency must have a zero value or amount should be marked
        /// </summary>
        CurrencyIsSetButAmountHasNoValue,

        /// <summary>
        /// Journal is blocked
        /// </summary>
        JournalIsBlocked,

        /// <summary>
        /// Cannot use Purchase Vat Codes on Sales accounts 
        /// </summary>
        PurchaseVatCannotBeUsedOnSalesAccount,

        /// <summary>
        /// Cannot use Sales Vat Codes on Purchase accounts
        /// </summary>
        SalesVatCannotBeUsedOnPurchaceAccount,

        /// <summary>
        /// Purchase transaction types cannot be used for Sales Vat
        /// </summary>
        PurchaseVatOprCannotBeUsedOnSalesVat,

        /// <summary>
        /// Sales transaction types cannot be used for Purchase Vat
        /// </summary>
        SalesVatOprCannotBeUsedOnPurchaceVat,

        /// <summary>
        /// Withholding cannot find a withdrawal account
        /// </summary>
        WithholdingAccountNotFound,

        /// <summary>
        /// Withholding cannot find a rate
        /// </summary>
        WithholdingRateNotFound,

        /// <summary>
        /// You do not have an active company on your desktop
        /// </summary>
        NoCompanyId,

        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        FileIsTooBig,
        
        /// <summary>
        /// Account is not marked as a bank account
        /// </summary>
        AccountIsNotBankAccount,

        /// <summary>
        /// No summary; this follows AccountIsNotBankAccount.
        /// </summary>
        BankAccountIsMissing,

        /// <summary>
        /// Cannot delete, record has already been deleted
        /// </summary>
        RecordIsAlreadyDeleted,

        /// <summary>
        /// Month is not open
        /// </summary>
        MonthNotOpen,

        /// <summary>
        /// User or server is trying to access an company that is deleted or deactivated
        /// </summary>
        CompanyIsDeactivated,
        
        /// <summary>
        /// Cannot void primo transactions (@see Torlatec.Common.TransType for more information)
        /// If a primo transaction needs to be changed, it must be deleted and a new transaction must be enterred
        /// </summary>
        CannotVoidPrimoTransaction,
       /// <summary>
        /// Project or customer account is blocked
        /// </summary>
        ProjectIsBlocked,

        /// <summary>
        /// Project Category is not specified
        /// </summary>
        PrCategoryCannotBeBlank,

        /// <summary>
        /// Project Category is marked as Revenue but the related account is not marked as revenue
        /// </summary>
        PrCatRevenueAccountNotRevenue,

        /// <summary>
        /// Project Category is not marked as Revenue but the related account is marked as revenue
        /// </summary>
        PrCatNotRevenueAccountRevenue,

        /// <summary>
        /// No lines to update
        /// </summary>
        NoLinesToUpdate,

        /// <summary>
        /// No internet heading available
        /// </summary>
        NoInternetHeading,

        /// <summary>
        /// The application that is trying to run is blocked
        /// </summary>
        AppIdentBlocked,

        /// <summary>
        /// User does not have rights to run the specific application
        /// </summary>
        NoRightsToRunApp,

        /// <summary>
        /// Server is busy because of too many requests
        /// </summary>
        SlowDown,

        /// <summary>
        ///Cannot update table...
        /// </summary>
        CannotUpdateRecord,

        /// <summary>
        ///Cannot delete a record in table...
        /// </summary>
        CannotDeleteRecord,

        /// <summary>
        /// A sequense number is not full filled.
        /// </summary>
        SequenceNumberError,

        /// <summary>
        ///Your server is busy, current queue is: {0}
        /// </summary>
        ServerIsBusy,

        /// <summary>
        /// Cannot have too many creates in one day
        /// </summary>
        ToManyCreatesInOneDay,

        /// <summary>
        /// Number was used before as a debtor number
        /// </summary>
        NumberIsUsedBefore,

        /// <summary>
        /// Creditor is stopped or blocked
        /// </summary>
        CreditorIsStopped,

        /// <summary>
        /// Debtor is stopped or blocked
        /// </summary>
        DebtorIsStopped,

        /// <summary>
        /// Item is on hold (cannot edit or be included in new documents)
        /// </summary>.
        ItemIsOnHold,

        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        AmountDoesNotMatchEnteredAmount,

        /// <summary>
        /// Project is mandatory but not specified
        /// </summary>
        ProjectCannotBeBlank,

        /// <summary>
        /// You cannot void a transaction it either has next voucher that is belongs to a subledger or the next voucher number belongs to a new month or financial year
        /// </summary>
        CannotCancelVoucher,

        /// <summary>
        /// Cost field must be zero when movement type is Transferred To, Transferred From or Inventory count
        /// </summary>
        MovementCannotHaveCost,

        /// <summary>
        /// Cannot void a voucher that belongs to another module; ex: the voucher is a creditor invoice or a credit note
        /// </summary>
        CannotCancelVoucherFromOtherModule,

        /// <summary>
        /// File does not exist anymore.
        /// </summary>
        FileDoesNotExist,

        /// <summary>
        /// This univisor company already has a subscription, please contact UBS to add a new subscription to the univisor company.
        /// </summary>
        UnivisorHasSubscription,

        /// <summary>
        /// The account marked on the customer ledger cannot be used with the specified currency. Validation of account setup and number series must be made
        /// </summary>
        AccountDoesNotAllowCurrency,
        
        /// <summary>
        /// The item have mandatory choice of variants, you must select one of the choice on the field
        /// </summary>
        ItemHasMandatoryVariant,
        
        /// <summary>
        /// The sales order is higher than the credit limit setup for the debtor
        /// </summary>
        CreditLimitExceeded,
        
        /// <summary>
        /// The record is already invocied, cannot update.
        /// </summary>
        CannotUpdateInvoicedRecord,
        
        /// <summary>
        /// Country has to be set on the company
        /// </summary>
        CountryNotSet,
        
        /// <summary>
        /// Cannot find specified Serie/Batch number on an item or warehouse; either setup serie/batch number on item or warehouse
        /// </summary>
        SerieBatchDoesNotExist,
        
        /// <summary>
        /// Item is mandary on product group and Serie/Batch must be setup at hand on item or warehouse 
        /// </summary>
        MandatorySerialBatch,
        
        /// <summary>
        /// Item has a BOM Calculation group without any BOM lines.
        /// </summary>
        BomNotSpecified,

        /// <summary>The specified currency cannot be used because there is already amounts posted in an other currency.</summary>
        CurrencyCannotBeChanged,

        /// <summary>The user is not member of any entity group that have an active subscription.</summary>
        CannotChangeToUserWithNoSubscription,

        /// <summary>
        /// No summary; this is separate from SumNotZero and DateSumNotZero.
        /// </summary>
        VoucherSumNotZero,
        /// <summary>The account cannot be deleted/modified</summary>
        AccountIsReconciled,
        /// <summary>The entered invoice number exist</summary>
        InvoiceWasUsed,
        /// <summary>Cannot find entered invoice number</summary>
        InvoiceNumberMissing,
        /// <summary>On this G/L account it is not posible to enter an account number to counter account. Either do not enter the account number or enter the account as a diff. posting account</summary>
        CannotHaveOffsetAccount,
        /// <summary>
        /// No summary for this code or the next one; position fixes their numbers.
        /// </summary>
        CompanyIsPosting,
        ErrorInJournal,
        /// <summary>The user do not have an active subscription</summary>
        NoSubscription,
        /// <summary>The user have an subscription that is blocked</summary>
        SubscriptionBlocked,
        /// <summary>The amount or number of the specified record is too high/long to be allowed. Please check that the amount entered is reasonable</summary>
        RecordTooLarge,
        /// <summary>No lines found</summary>
        NoLinesFound,
        /// <summary>Storage cannot be changed to a negative number</summary>
        StorageCannotBeNegative,
        /// <summary>Debtor can not have debtor as the offset account; Creditor can not have creditor as the offset account</summary>
        AccountAndOffsetCannnotBeEqual,
        /// <summary>Reversed field must be Blank</summary>
        FieldMustBeBlank,
        /// <summary>The specified company is either deleted or deactivated</summary>
        CompanyDoesNotExist,
        /// <summary>You cannot have more then 9 calls opened per user</summary>
        TooManyCallsOpen,
        /// <summary>The Operator is blocked, please notify system administrator. also id needed please talk in the support channel.</summary>
        OperatorBlocked,
        /// <summary>Query timed out</summary>
        QueryTimeout,
        /// <summary>The document have lines that are marked as delivered</summary>
        ContainsLinesDelivered,
        /// <summary>Qty cannot be at a negative number</summary>
        QtyNotNegative,
        /// <summary>User is not a Univisor administrator, please talk to the administrator to change the settings</summary>
        UserIsNotServerUser,
        /// <summary>You cannot make Univisor administrator if you already have the role for any univision company</summary>
        UserIsServerUser,
        /// <summary>You cannot update or delete fields on a order that is marked as deleted</summary>
        OrderIsDeleted,
        /// <summary>An error has occured when looking up the exchange rate.</summary>
        ExchangeRateError,
        /// <summary>There are too many arguments in a function</summary>
        TooManyArguments,
        /// <summary>Only positive number</summary>
        OnlyPositiveNumber,
        /// <summary>Cannot find exchange rate</summary>
        NoExchangeRate,
        /// <summary>Inventory account cannot have a credit or debit balance</summary>
        InventoryAccountMisuse,
        /// <summary>The cost price is too high </summary>
        CostPriceTooBig,
        /// <summary>Movement qty cannot be zero to avoid accociation problems </summary>
        QtyCannotBeZero,
        /// <summary>Email limit is exceeded</summary>
        EmailLimitExceeded,
        /// <summary>Either miss a unit conversion or the movement unit does not match the stock unit</summary>
        NoUnitConversionToStock,
        /// <summary>Dimension is marked as blocked and cannot be used</summary>
        DimensionIsBlocked,
        /// <summary>Cannot update record, but update will take some time and will be sent to the server receiver email</summary>
        UpdateInBackground,
        /// <summary>Only service items can be entered in this context</summary>
        OnlyServiceAllowed,
        /// <summary>BOM lines have a recursive reference.</summary>
        RecursiveBOM,
        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        AccountNotDCSummery,
        /// <summary>The server is busy, too many open connections. Try closing connections.</summary>
        NoMoreSQLConnections,
        /// <summary>Please supply a company for the user on the company tab.</summary>
        UserHasNoCompany,
        /// <summary>Cannot make a new user, there already exist a user with the specified name</summary>
        UserIdExists,
        /// <summary>It is not allowed to edit the fields on a serie/batch when there is movements for this serie/batch on the movement document</summary>
        NotAllowedToEditSerieBatch,
        /// <summary>Date field not set</summary>
        DateNotSet,
        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        IgnoreUpdate,
        /// <summary>The IPAddress you are using is disencted from making username/apikey logins, you may still use the user/password login option.</summary>
        IPAddressNotAllowed,
        /// <summary>Too many wrong logins has been registered using your IPAddress, Please contact us if you wanne get access again.</summary>
        TooManyLoginAttempts,
        /// <summary>Invalid Project Category</summary>
        InvalidCategory,
        /// <summary>Too many lines has been selected, only 1000 lines can be selected at a type. if you need more, create a filter that can only select 1000 lines and run the same query again</summary>
        TooManyLinesSelected,
        /// <summary>You are limited to have 100 Serie/Batch on a single item, warehouse or in a single stock request update.</summary>
        TooManySerialBatch,
        /// <summary>The journal is already posted and cannot be changed</summary>
        JournalIsAlreadyPosted,
        /// <summary>The selected day has no time-line records, so makes no sense to send any report!</summary>
        DayIsNotReportedReady,
        /// <summary>
        /// No summary; position fixes the number.
        /// </summary>
        MandatoryItem,
        /// <summary>Not available for Invoicing. Please contact system administrator </summary>
        NotInvoiceable,
        /// <summary>You must specify the employee number on the User using Company option!</summary>
        EmployeeNoSpecified,
        /// <summary>Email address is missing</summary>
        NoEmail,
        /// <summary>The project category must be "Invoice"!</summary>
        CategoryMustBeInvoice,
        /// <summary>This prospect call or invoice has not been approved!</summary>
        NotApproved,
        /// <summary>Record already exist with this key and field values</summary>
        RecordExists,
        /// <summary>You do not have access to this company, please contact your system administrator to solve the problem!</summary>
        UserNoAccessToCompany,
        /// <summary>The amount or value you are trying to save is too high</summary>
        NumberTooBig,
        /// <summary>Could not send the invoice in UBL format.</summary>
        ErrorSendingUBL,
        /// <summary>Unknown receiver endpoint. Please specify in account</summary>
        UknownReceiverEndPoint,
        /// <summary>Country is not setup to receive UBL</summary>
        ReceiverCountryNoUBL,
        /// <summary>Server does not allow to send UBL</summary>
        UBLSendOnServerBlocked,
        /// <summary>Unknown senderID (CVR or GLN number not specified on company)</summary>
        UknownSenderId,
        /// <summary>The transaction misses a VAT code</summary>
        TransHasNoVat,
        /// <summary>Missing Receiver Endpoint</summary>
        MissingReceiverEndPoint,
        /// <summary>Not changed. Is already up to date</summary>
        NoChange,
        /// <summary>"The operation will be run at night</summary>
        WillBeRunAtNight,
        /// <summary>You need to login into AD to be able to access this ImageSection</summary>
        ADNotLoggedIn,
        /// <summary>The table is readonly. It is now allowed to write data to the table by API.</summary>
        TableIsReadonly,
        /// <summary>Vat Code cannot be removed when account has values or cumulative accounts exists</summary>
        CannotRemoveVat,
        /// <summary>Budget group is missing</summary>
        BudgetGroupIsMissing,
        /// <summary>Budget owner is blocked from using Torlatec Budget</summary>
        BudgetIsBlocked,
        /// <summary>
        /// These last three codes have no summary. New codes must be appended after
        /// WorkspaceIsMissing so that existing numbers stay the same.
        /// </summary>
        ProjectIsMissing,
        CannotMakeQueryOnNoneIndexFields,
        WorkspaceIsMissing,

        /// <summary>
        /// Same value as Succes (0).
        /// </summary>
        Succeeded = Succes,

        /// <summary>
        /// Same value as Succes (0): the call reported no errors.
        /// </summary>
        NoErrors = Succes,

        /// <summary>
        /// The device has no internet connection, so the server was not called.
        /// </summary>
        NoInternetConnection = 191,

        /// <summary>
        /// The login is already logged in on another session.
        /// </summary>
        LoginAlreadyLoggedIn = 192,

        /// <summary>
        /// A transaction or journal without lines cannot be posted.
        /// </summary>
        EmptyTransactionNotAllowed = 193,

        /// <summary>
        /// A lock needed for the operation could not be taken.
        /// </summary>
        LockFailed = 194
    }
}
