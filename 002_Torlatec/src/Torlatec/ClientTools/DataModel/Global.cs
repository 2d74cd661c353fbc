using System;
using Torlatec.Common;
using System.Collections.Generic;
using System.Linq;
using Torlatec.DataModel;
#if !SILVERLIGHT && !__MOBILE__
using Microsoft.Win32;
#endif
using Torlatec.ClientTools.DataModel;
using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel
{
    public static class Global
    {
        public static CompanyClient CompanyRef(int CompanyId)
        {
            return Company.Get(CompanyId) as CompanyClient;
        }

        public static Type GetType(string Name)
        {
            return Type.GetType(Name);
        }

        public static List<Type> GetTables(Company Comp)
        {
            return GetTables(Comp, false);
        }

        public static List<Type> GetTables(Company Comp, bool OnlyATableOnce)
        {
            int count = _Tables.Length;
            var tables = new List<Type>(count + 10);
            for (int i = 0; i < count; i++)
            {
                var table = _Tables[i];
                if (table == null)
                    continue;
                if (!OnlyATableOnce)
                    tables.Add(table);
                var usertable = GetTableWithUserFields(Comp, table, false);
                if (usertable != null)
                    tables.Add(usertable);
                else if (OnlyATableOnce)
                    tables.Add(table);
            }
            return tables;
        }

        public static Type GetTableWithUserFields(Company Comp, Type ClientTable, bool force)
        {
            var usertable = Comp.GetUserType(ClientTable);
            if (usertable == null)
            {
                if (force == false)
                    return null;
                usertable = ClientTable;
            }
            return usertable;
        }

        public static Type GetTableWithUserFields(Company Comp, Type ClientTable, out TorlatecBaseEntity BaseType)
        {
            return TableUserTypes.GetTableWithUserFields(Comp, ClientTable, out BaseType, Torlatec.ClientTools.Localization.lookup("Name"));
        }

        public static List<Type> GetUserTables(Company Comp)
        {
            var tables = Comp.UserTables;
            if (tables != null)
            {
                var list = new List<Type>(tables.Count);
                foreach (var tbl in tables)
                {
                    var UserType = tbl.UserType;
                    if (UserType != null)
                        list.Add(UserType);
                }
                return list;
            }
            return new List<Type>();
        }

        public static Type GetUserTable(Company Comp, TableHeader tbl)
        {
            return TableUserTypes.GetUserTable(Comp, tbl, Torlatec.ClientTools.Localization.lookup("Name"));
        }

        public static Type GetClientTableType(string Name)
        {
            return Type.GetType("Torlatec.ClientTools.DataModel." + Name);
        }

        public static Type GetTableType(string Name)
        {
            return Type.GetType("Torlatec.DataModel." + Name);
        }

        public static Type GetClientTableType(string Name, IEnumerable<Type> types)
        {
            foreach (var typ in types)
            {
                int ix = Name.Length - 1;
                var tblName = typ.ToString();
                int i = tblName.Length;
                while (--i >= 0)
                {
                    if (tblName[i] != Name[ix])
                        break;
                    if (--ix < 0)
                    {
                        if ((i == 0) || ((i > 0) && (tblName[i - 1] == '.')))
                            return typ;
                        break;
                    }
                }
            }
            return null;
        }

        public static IEnumerable<Type> GetStandardRefTables()
        {
            return ClientRefTypes.Keys;
        }

        public static IEnumerable<Type> GetStandardUserRefTables()
        {
            return ClientRefTypes.Values;
        }

        public static Type BaseType2ClientRefType(Type baseType)
        {
            Type f;
            if (ClientRefTypes.TryGetValue(baseType, out f))
                return f;
            return null;
        }

        public static Type ClassId2BaseType(int TableId)
        {
            Type found;
            if (_TableId2Type.TryGetValue(TableId, out found))
                return found;
            return null;
        }

        public static Type ClassId2BaseType(int CompanyId, int TableId)
        {
            // user tables
            if (TableId >= 65536)
            {
                var tables = Company.Get(CompanyId)?.UserTables;
                if (tables != null)
                {
                    TableId -= 65536;
                    for (int i = 0; i < tables.Count; i++)
                    {
                        if (tables[i].RowId == TableId)
                            return tables[i].UserType;
                    }
                }
            }
            else
            {
                Type found;
                if (_TableId2Type.TryGetValue(TableId, out found))
                    return found;
            }
            return null;
        }

        public static System.Type[] _Tables = 
        {
            typeof(UserClient),
            typeof(UserLabelClient),
            typeof(UserProfileClient),
            typeof(UserProfileUserClient),
            typeof(UserProfileControlClient),

            typeof(CompanyClient),
            typeof(DistributorClient),
            typeof(ResellerClient),
            typeof(AccountantClient),
            #region Department
            typeof(UserDocsClient),
            typeof(UserNotesClient),
            typeof(NoteGroupClient),
            typeof(VouchersClient),
            typeof(DocumentFolderClient),
            typeof(AttachmentGroupClient),
            #endregion
            #region DC
            typeof(ContactClient),
            typeof(CreditorClient),
            typeof(DebtorClient),
            typeof(DebtorLayoutGroupClient),
            typeof(DebtorGroupClient),
            typeof(CreditorGroupClient),
            typeof(CreditorInvoiceClient),
            typeof(CreditorDeliveryNoteClient),
            typeof(CreditorLayoutGroupClient),
            typeof(DebtorInvoiceClient),
            typeof(DebtorDeliveryNoteClient),
            typeof(CreditorOrderClient),
            typeof(CreditorOrderGroupClient),
            typeof(DebtorOfferClient),
            typeof(DebtorOrderClient),
            typeof(DebtorOrderGroupClient),
            typeof(CreditorOrderLineClient),
            typeof(DebtorOfferLineClient),
            typeof(DebtorOrderLineClient),
            typeof(CreditorTransClient),
            typeof(DebtorTransClient),
            typeof(CreditorTransOpenClient),
            typeof(DebtorTransOpenClient),
            #region payment
            typeof(ShipmentTypeClient),
            typeof(DeliveryTermClient),
            typeof(PaymentTermClient),
            typeof(BankImportFormatClient),
            typeof(CreditorPaymentFormatClient),
            typeof(DebtorPaymentFormatClient),
            #endregion
            typeof(CreditorOrderCostClient),
            typeof(CreditorOrderCostLineClient),
            typeof(DCGroupPostingClient),
            typeof(DebtorPaymentMandateClient),
            typeof(DCPreviousAddressClient),
            typeof(DebtorProjTaskGroupClient),
            #endregion
            #region CRM
            typeof(CrmFollowUpClient),
            typeof(CrmFollowUpGroupClient),
            typeof(CrmProductClient),
            typeof(CrmInterestClient),
            typeof(CrmProspectClient),
            typeof(CrmGroupClient),
            typeof(CrmCampaignClient),
            typeof(CrmCampaignGroupClient),
            typeof(CrmCampaignMemberClient),
            #endregion
            #region gls
            typeof(GLAccountClient),
            typeof(GLTransClient),
            typeof(GLTransSumClient),
            typeof(GLTransDCSumClient),
            typeof(GLTransLogClient),
            typeof(GLClosingSheetClient),
            typeof(GLClosingSheetLineClient),
            typeof(GLBudgetClient),
            typeof(GLBudgetBudgetClient),
            typeof(GLBudgetLineClient),
            typeof(GLDailyJournalClient),
            typeof(GLDailyJournalLineClient),
            typeof(GLDailyJournalPostedClient),
            typeof(GLOffsetAccountTemplateClient),
            typeof(GLOffsetAccountLineClient),
            typeof(GLTransTypeClient),
            typeof(GLReportLineClient),
            typeof(GLReportTemplateClient),
            typeof(GLSplitLineClient),
            typeof(GLSplitAccountClient),
            typeof(GLSplitTemplateClient),
            typeof(GLVatClient),
            typeof(GLDimType1Client),
            typeof(GLDimType2Client),
            typeof(GLDimType3Client),
            typeof(GLDimType4Client),
            typeof(GLDimType5Client),
            typeof(GLStandardCharOfAccountClient),
            typeof(CompanyFinanceYearClient),
            #endregion
            #region faam
            typeof(FamClient),
            typeof(FAMGroupClient),
            typeof(FAMTransClient),
            typeof(FAMTransSumClient),
            #endregion
            #region banking
            typeof(BankStatementClient),
            typeof(BankStatementLineClient),
            #endregion
            #region inventory
            typeof(InvGroupClient),
            typeof(InvItemClient),
            typeof(InvTransClient),
            typeof(DebtorInvoiceLines),
            typeof(CreditorInvoiceLines),
            typeof(InvTransProject),
            typeof(InvJournalClient),
            typeof(InvJournalPostedClient),
            typeof(InvJournalLineClient),
            typeof(InvBOMClient),
            typeof(InvVariant1Client),
            typeof(InvVariant2Client),
            typeof(InvVariant3Client),
            typeof(InvVariant4Client),
            typeof(InvVariant5Client),
            typeof(InvVariantCombiClient),
            typeof(InvStandardVariantClient),
            typeof(InvStandardVariantCombiClient),
            typeof(InvVariantDetailClient),
            typeof(InvWarehouseClient),
            typeof(InvLocationClient),
            typeof(InvItemNameGroupClient),
            typeof(InvItemTextClient),
            typeof(InvUnitGroupClient),
            typeof(InvUnitGroupLineClient),
            typeof(InvDiscountGroupClient),
            typeof(InvDutyGroupClient),
            typeof(InvDutyGroupLineClient),
            typeof(InvBrandGroupClient),
            typeof(InvCategoryGroupClient),
            typeof(InvPurchaseAccountClient),
            typeof(DebtorPriceListClient),
            typeof(CreditorPriceListClient),
            typeof(InvPriceListLineClient),
            typeof(InvSerieBatchClient),
            typeof(InvSerieBatchStorageClient),
            typeof(InvItemStorageClient),
            #region production
            typeof(ProductionOrderClient),
            typeof(ProductionOrderLineClient),
            typeof(ProductionPostedClient),
            typeof(ProductionPostedTransClient),
            typeof(ProductionOrderGroupClient),
            #endregion
            #region stat
            typeof(EmployeeInvSales),
            typeof(EmployeeDebSales),
            typeof(EUInvStat),
            typeof(InvSumDate),
            typeof(InvSumClient),
            typeof(InvStockStatus),
            #endregion
            #endregion
            #region PROJECT
            typeof(ProjectClient),
            typeof(ProjectCategoryClient),
            typeof(ProjectBudgetClient),
            typeof(ProjectBudgetLineClient),
            typeof(ProjectBudgetGroupClient),
            typeof(ProjectCategoryChargeClient),
            typeof(ProjectEmployeeClient),
            typeof(ProjectTransClient),
            typeof(ProjectGroupClient),
            typeof(ProjectJournalClient),
            typeof(ProjectJournalLineClient),
            typeof(ProjectJournalPostedClient),
            typeof(ProjectOnAccountInvoiceLineClient),
            typeof(ProjectTaskClient),
            typeof(PrTaskGroupClient),
            typeof(PrWorkSpaceClient),
            typeof(WorkInstallationClient),
            typeof(WorkInstallationGroupClient),
            typeof(TMEmpCalendarClient),
            typeof(TMEmpCalendarLineClient),
            typeof(TMEmpCalendarSetupClient),
            typeof(TMApprovalSetupClient),
            typeof(TMJournalLineClient),
            typeof(ProjectInvoiceProposalClient),
            typeof(ProjectInvoiceProposalLineClient),
            typeof(ProjectOrderClient),
            typeof(ProjectBudgetCategorySumClient),
            typeof(ProjectBudgetCategoryTypeSumClient),
            typeof(ProjectTransCategorySumClient),
            typeof(ProjectTransCategoryTypeSumClient),
            #endregion

            //payroll
            typeof(PrCategoryClient),
            typeof(PrTypeClient),
            typeof(PrStandardClient),
            typeof(PrStandardCategoryClient),
            typeof(PrStandardCategoryChargeClient),

            #region EMPLOYEES
            typeof(EmployeeClient),
            typeof(EmployeeCommissionClient),
            typeof(EmployeePriceClient),
            typeof(EmployeeGroupClient),
            typeof(EmployeeJournalLineClient),
            typeof(EmpPayrollCategoryClient),
            typeof(EmpPayrollCategoryEmployeeClient),
            #endregion
            #region server
            typeof(CreditorPriceClient),
            typeof(CompanyDocumentLayoutClient),
            typeof(CompanyDocumentClient),
            typeof(CompanySettingsClient),
            typeof(CompanySMTPClient),
            typeof(CompanyUserAccessClient),
            typeof(ExchangeRateClient),
            typeof(NumberSerieClient),
            typeof(PartnerInvoiceClient),
            typeof(SubscriptionClient),
            typeof(SubscriptionInvoiceClient),
            typeof(SubscriptionInvoiceLineClient),
            typeof(SubscriptionChargeClient),
            typeof(SubscriptionPricelistClient),
            typeof(SubscriptionPricelistLineClient),
            #endregion
            typeof(ExchangeRateClient),
            typeof(ExchangeRateCompanyClient),

            typeof(TableValueClient),
            typeof(TablePropertyClient),
        };

        public static Type[] Tables = _Tables;

        #region Domain
        static Dictionary<Type, Type> ClientRefTypes;
        #endregion

        #region private variabels
        static Dictionary<int, Type> _TableId2Type;
        #endregion

        public static void InitTypes()
        {
            if (ClientRefTypes != null)
                return;

            var tables = Tables;
            int c = tables.Length;

            ClientRefTypes = new Dictionary<Type, Type>(c >> 1);
            _TableId2Type = new Dictionary<int, Type>(c + 5);

            for (int i = 0; i < c; i++)
            {
                var CliTyp = tables[i];
                var inst = Activator.CreateInstance(CliTyp) as TorlatecBaseEntity;
                if (inst == null)
                    continue;
                if (inst is IdKey)
                    ClientRefTypes.Add(inst.BaseEntityType(), CliTyp);
                var TableId = inst.ClassId();
                if (!_TableId2Type.ContainsKey(TableId))
                    _TableId2Type.Add(TableId, inst.BaseEntityType());
            }
            _TableId2Type.Add((int)CompanyEntities.UserLayout, typeof(UserLayout));
            _TableId2Type.Add((int)CompanyEntities.TableChangeLog, typeof(TableChangeLog));
            _TableId2Type.Add((int)CompanyEntities.UserReport, typeof(UserReport));
            _TableId2Type.Add((int)CompanyEntities.Userfields, typeof(TableData));
            _TableId2Type.Add((int)CompanyEntities.Usertab, typeof(TableTrans));
            _TableId2Type.Add((int)CompanyEntities.Column, typeof(TableField));
        }
    }
}
