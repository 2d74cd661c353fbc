/*
 * Presents one inventory summary row as a read-only grid and report record. The ClientTable
 * attribute turns off insert, update and delete, and every property only reads the inherited
 * InvSum fields or values derived from them. Related item, debtor or creditor, and VAT records are
 * fetched on demand through ClientHelper and kept in per-instance fields; names, groups, units and
 * VAT operations come from those records. Variant codes and names are joined into single strings,
 * margins are computed from sales and cost, and equality adds the two group override fields to the
 * base comparison.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "ItemAccountStat", CanDelete = false, CanUpdate = false, CanInsert = false, Backup = false)]
    public class InvSumClient : InvSum
    {
        /// <summary>
        /// Item record behind the row, filled by the itemRec getter on first read. A null lookup
        /// result is not stored, so a missing item is looked up again on every later read.
        /// </summary>
        InvItem _itemRec;
        InvItem itemRec { get { return _itemRec ?? (_itemRec = ClientHelper.GetRefClient<InvItem>(_CompanyId, typeof(InvItem), _Item)); } }

        DCAccount _dcRec;
        /// <summary>
        /// Picks the Creditor table when _DCType is Creditor and the Debtor table for any other
        /// value. The as-cast gives null when the returned record is not a DCAccount, and as with
        /// itemRec a null result is retried on the next read.
        /// </summary>
        DCAccount dcRec { get { return _dcRec ?? (_dcRec = ClientHelper.GetRef(_CompanyId, _DCType == DCTypes.Creditor ? typeof(Creditor) : typeof(Debtor), _Account) as DCAccount); } }

        GLVat _vatRec;
        /// <summary>
        /// VAT code record, resolved and cached the same way as the item and account records.
        /// </summary>
        GLVat vatRec { get { return _vatRec ?? (_vatRec = ClientHelper.GetRef(_CompanyId, typeof(GLVat), _Vat) as GLVat); } }

        [Display(Name = "Date", ResourceType = typeof(InvSumsText)), Key]
        public DateTime Date { get { return _Date; } }

        [Display(Name = "ItemNumber", ResourceType = typeof(InvSumsText)), ForeignKey(ForeignKeyTable = typeof(InvItem)), Key]
        public string Item { get { return _Item; } }

        [Display(Name = "ItemName", ResourceType = typeof(InvSumsText))]
        public string ItemName { get { return itemRec?._Name; } }

        [Display(Name = "Unit", ResourceType = typeof(InventoryText))]
        [AppEnum(EnumName = "ItemUnit")]
        public string Unit { get { var iItem = itemRec; return iItem == null ? null : AppEnums.ItemUnit.ToString((int)iItem._Unit); } }

        [Display(Name = "ItemType", ResourceType = typeof(InventoryText)), Key]
        [AppEnum(EnumName = "ItemType")]
        public string ItemType { get { if (_Item != null) { var iItem = itemRec; if (iItem != null) return AppEnums.ItemType.ToString((int)iItem._ItemType); } return AppEnums.ItemType.ToString((int)_ItemType); } }

        [Display(Name = "ItemGroup", ResourceType = typeof(InvSumsText)), Key]
        public string ItemGroup { get { return _invGroup ?? itemRec?._Group; } }

        [Display(Name = "Variant1", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(InvVariant1))]
        public string Variant1 { get { return _Variant1; } }

        [Display(Name = "Variant2", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(InvVariant2))]
        public string Variant2 { get { return _Variant2; } }

        [Display(Name = "Variant3", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(InvVariant3)), Key]
        public string Variant3 { get { return _Variant3; } }

        [Display(Name = "Variant4", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(InvVariant4)), Key]
        public string Variant4 { get { return _Variant4; } }

        [Display(Name = "Variant5", ResourceType = typeof(InvVariantClientsText)), ForeignKey(ForeignKeyTable = typeof(InvVariant5)), Key]
        public string Variant5 { get { return _Variant5; } }

        [Display(Name = "Variant", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant
        {
            get
            {
                // Tests from the fifth variant downward, so the first non-null code found decides
                // how many positions are joined with ';'. Lower positions are included even when
                // they are null, which keeps each code at a fixed position.
                if (_Variant5 != null)
                    return StringBuilderReuse.Create(_Variant1).Append(';').Append(_Variant2).Append(';').Append(_Variant3).Append(';').Append(_Variant4).Append(';').Append(_Variant5).ToStringAndRelease();
                if (_Variant4 != null)
                    return StringBuilderReuse.Create(_Variant1).Append(';').Append(_Variant2).Append(';').Append(_Variant3).Append(';').Append(_Variant4).ToStringAndRelease();
                if (_Variant3 != null)
                    return StringBuilderReuse.Create(_Variant1).Append(';').Append(_Variant2).Append(';').Append(_Variant3).ToStringAndRelease();
                // With two positions, Variant1 "RED" and Variant2 "XL" give "RED;XL", and a null
                // Variant1 gives ";XL" because string concatenation treats null as empty.
                if (_Variant2 != null)
                    return _Variant1 + ';' + _Variant2;
                return _Variant1;
            }
        }

        [Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string VariantName
        {
            get
            {
                // Same layout as Variant, but over the looked-up names. Each name getter calls
                // ClientHelper.GetName on every read, so the tested name is fetched twice and
                // nothing is cached.
                if (Variant5Name != null)
                    return StringBuilderReuse.Create(Variant1Name).Append(';').Append(Variant2Name).Append(';').Append(Variant3Name).Append(';').Append(Variant4Name).Append(';').Append(Variant5Name).ToStringAndRelease();
                if (Variant4Name != null)
                    return StringBuilderReuse.Create(Variant1Name).Append(';').Append(Variant2Name).Append(';').Append(Variant3Name).Append(';').Append(Variant4Name).ToStringAndRelease();
                if (Variant3Name != null)
                    return StringBuilderReuse.Create(Variant1Name).Append(';').Append(Variant2Name).Append(';').Append(Variant3Name).ToStringAndRelease();
                if (Variant2Name != null)
                    return Variant1Name + ';' + Variant2Name;
                return Variant1Name;
            }
        }

        [Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant1Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant1), _Variant1); } }

        [Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant2Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant2), _Variant2); } }

        [Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant3Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant3), _Variant3); } }

        [Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant4Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant4), _Variant4); } }

        [Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant5Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant5), _Variant5); } }

        [Display(Name = "Account", ResourceType = typeof(InvTransText)), ForeignKey(ForeignKeyTable = typeof(Debtor)), Key]
        public string Account { get { return _Account; } }

        [Display(Name = "AccountName", ResourceType = typeof(InvTransText))]
        public string AccountName { get { return dcRec?._Name; } }

        [Display(Name = "Group", ResourceType = typeof(InvSumsText)), Key]
        public string Group { get { return _debGroup ?? dcRec?._Group; } }

        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText))]
        [NoSQL]
        public string CompanyRegNo { get { return dcRec?._LegalIdent; } }

        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public CountryCode Country { get { var rec = dcRec; return rec != null ? rec._Country : CountryCode.Unknown; } }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName { get { return UtilFunctions.CountryName(Country); } }

        [Display(Name = "VatZone", ResourceType = typeof(DCAccountText))]
        [AppEnum(EnumName = "VatZones")]
        public string VatZone { get { var iDCAccount = dcRec; return iDCAccount != null ? AppEnums.VatZones.ToString((int)iDCAccount._VatZone) : null; } }

        [Display(Name = "Vat", ResourceType = typeof(GLDailyJournalText)), ForeignKey(ForeignKeyTable = typeof(GLVat)), Key]
        public string Vat { get { return _Vat; } }

        [Display(Name = "VatName", ResourceType = typeof(InvSumsText))]
        public string VatName { get { return vatRec?._Name; } }

        [Display(Name = "VatOperation", ResourceType = typeof(GLDailyJournalText)), ForeignKey(ForeignKeyTable = typeof(GLVatType)), Key]
        public string VatOperation { get { GLVat vat = vatRec; return vat == null ? null : vat._TypeSales ?? vat._TypeBuy; } }

        [Display(Name = "VatOperationName", ResourceType = typeof(GLVatText))]
        [NoSQL]
        public string VatOperationName { get { return ClientHelper.GetName(_CompanyId, typeof(GLVatType), VatOperation); } }

        [Display(Name = "Qty", ResourceType = typeof(InvSumsText))]
        public double Qty { get { return _Qty; } }

        [Display(Name = "CostValue", ResourceType = typeof(InvSumsText))]
        [NoSQL]
        public double CostValue { get { return _Cost; } }

        [Display(Name = "SalesValue", ResourceType = typeof(InvSumsText))]
        [NoSQL]
        public double SalesValue { get { return _Sales; } }

        [Display(Name = "Margin", ResourceType = typeof(DCInvoiceText))]
        [NoSQL]
        public double Margin { get { return _Sales - _Cost; } }

        [Display(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText))]
        [NoSQL]
        public double MarginRatio { get { return _Sales != 0 ? Math.Round((_Sales - _Cost) * 100 / _Sales, 2) : 0; } }

        /// <summary>
        /// Item's decimal count, falling back to 2 when there is no item code or the item can't be
        /// resolved.
        /// </summary>
        public int Decimals { get { if (_Item != null) { var iItem = itemRec; if (iItem != null) return iItem._Decimals; } return 2; } }

        /// <summary>
        /// Unlike itemRec, this calls ClientHelper on every read and asks for the InvItemClient
        /// type.
        /// </summary>
        [Reporting]
        public InvItemClient InvItem { get { return ClientHelper.GetRefClient<InvItemClient>(_CompanyId, typeof(InvItem), _Item); } }

        [Reporting]
        public GLVatClient VatRef { get { return ClientHelper.GetRefClient<GLVatClient>(_CompanyId, typeof(GLVat), _Vat); } }

        [Reporting]
        public DebtorClient Debtor
        {
            get
            {
                // Only debtor rows return a DebtorClient; creditor rows give null here and return
                // their record through Creditor.
                if (_DCType == DCTypes.Debtor)
                    return ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Debtor), _Account);
                return null;
            }
        }

        [Reporting]
        public CreditorClient Creditor
        {
            get
            {
                if (_DCType == DCTypes.Creditor)
                    return ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Creditor), _Account);
                return null;
            }
        }

        /// <summary>
        /// Always null; only the foreign key attribute ties the column to the GLDimType1 table, and
        /// the same holds for the four dimensions below.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return null; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return null; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return null; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return null; } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return null; } }

        /// <summary>
        /// Public group overrides, read by ItemGroup and Group before the looked-up record groups,
        /// and compared in Equals and GetHashCode.
        /// </summary>
        public string _invGroup, _debGroup;

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }

        public override bool Equals(object obj)
        {
            // Two InvSumClient rows are equal only when both group overrides match and the base
            // InvSum comparison also holds. For any other object, other is null in the else
            // branch, so the result is a comparison of this instance with null.
            var other = obj as InvSumClient;
            if (other != null)
                return _invGroup == other._invGroup && _debGroup == other._debGroup && base.Equals(obj);
            else
                return this == other;
        }
        public override int GetHashCode()
        {
            // Multiplies the two group hashes with the base hash so the group fields take part
            // here as they do in Equals; overflow wraps in C#'s default unchecked context.
            return Torlatec.Common.Utility.Util.GetHashCode(_invGroup) * Torlatec.Common.Utility.Util.GetHashCode(_debGroup) * base.GetHashCode();
        }
    }
}
