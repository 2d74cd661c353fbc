/*
 * Supplies localized captions for project categories, plus four cache filters that choose category
 * records based only on the record's _CatType. Several captions are composed by formatting a
 * "PerOBJ" or "CopyOBJ" template with another looked-up word. Each filter casts its input to
 * PrCategory, so passing any other record type throws an InvalidCastException.
 */
using System;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel
{
    public class PrCategoryText
    {
        /// <summary>
        /// The Number caption is looked up under the key "Category", not "Number".
        /// </summary>
        public static string Number { get { return Torlatec.ClientTools.Localization.lookup("Category"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string CatType { get { return Torlatec.ClientTools.Localization.lookup("Type"); } }
        public static string CategoryName { get { return Torlatec.ClientTools.Localization.lookup("CategoryName"); } }
        public static string InvoicingItemNumber { get { return Torlatec.ClientTools.Localization.lookup("InvoicingItemNumber"); } }
        public static string ExpenseAccount { get { return Torlatec.ClientTools.Localization.lookup("ExpenseAccount"); } }
        public static string CostRecognition { get { return Torlatec.ClientTools.Localization.lookup("Cost"); } }
        public static string RevenueRecognition { get { return Torlatec.ClientTools.Localization.lookup("Revenue"); } }
        public static string CanAggregate { get { return Torlatec.ClientTools.Localization.lookup("Aggregate"); } }
        /// <summary>
        /// The "PerOBJ" text is a format template whose placeholder receives the localized word for
        /// payroll.
        /// </summary>
        public static string AggregatePayroll { get {return string.Format(Torlatec.ClientTools.Localization.lookup("PerOBJ"), Torlatec.ClientTools.Localization.lookup("Payroll")); } }
        public static string AggregateItem { get { return string.Format(Torlatec.ClientTools.Localization.lookup("PerOBJ"), Torlatec.ClientTools.Localization.lookup("Item")); } }
        public static string AggregateEmployee { get { return string.Format(Torlatec.ClientTools.Localization.lookup("PerOBJ"), Torlatec.ClientTools.Localization.lookup("Employee")); } }
        public static string Summation { get { return Torlatec.ClientTools.Localization.lookup("AutoAggregate"); } }
        public static string ProjectOrder { get { return string.Format(Torlatec.ClientTools.Localization.lookup("CopyOBJ"), Torlatec.ClientTools.Localization.lookup("ProjectOrder")); } }

    }
    /// <summary>
    /// The filters hold no state beyond the cache passed to the base constructor.
    /// </summary>
    public class PrCategoryRevenueFilter : SQLCacheFilter
    {
        public PrCategoryRevenueFilter(SQLCache cache)
            : base(cache)
        {
        }
        /// <summary>
        /// Accepts revenue categories and on-account invoicing categories.
        /// </summary>
        public override bool IsValid(object rec)
        {
            var cat = ((PrCategory)rec)._CatType;
            return cat == CategoryType.Revenue || cat == CategoryType.OnAccountInvoicing;
        }
    }
    public class PrCategoryRevenueOnlyFilter : SQLCacheFilter
    {
        public PrCategoryRevenueOnlyFilter(SQLCache cache)
            : base(cache)
        {
        }
        /// <summary>
        /// Narrower than PrCategoryRevenueFilter, because on-account invoicing categories are
        /// rejected here.
        /// </summary>
        public override bool IsValid(object rec)
        {
            return ((PrCategory)rec)._CatType == CategoryType.Revenue;
        }
    }
    public class PrCategoryCostFilter : SQLCacheFilter
    {
        public PrCategoryCostFilter(SQLCache cache)
            : base(cache)
        {
        }
        /// <summary>
        /// Accepts every type except Revenue and Sum, so OnAccountInvoicing and Adjustment
        /// categories also pass. An OnAccountInvoicing category is therefore accepted by both this
        /// filter and PrCategoryRevenueFilter.
        /// </summary>
        public override bool IsValid(object rec)
        {
            var cat = ((PrCategory)rec)._CatType;
            return cat != CategoryType.Revenue && cat != CategoryType.Sum;
        }
    }
    public class PrCategoryRegulationFilter : SQLCacheFilter
    {
        public PrCategoryRegulationFilter(SQLCache cache)
            : base(cache)
        {
        }
        /// <summary>
        /// Keeps only Adjustment categories, which also pass PrCategoryCostFilter.
        /// </summary>
        public override bool IsValid(object rec)
        {
            return ((Torlatec.DataModel.PrCategory)rec)._CatType == CategoryType.Adjustment;
        }
    }
}
