/*
 * Defines attribute classes that attach metadata to data-model classes and properties: enum choice
 * limits, input defaults and mandatory flags, reporting markers, price display masks, and
 * table-level permissions with a label key. DefaultValuesFiller carries a CrudAPI and a loose
 * parameter.
 */
using ZenmeTor.System;
using Torlatec.Common;
using System;

namespace Torlatec.ClientTools.DataModel
{
    public class AppEnumAttribute : System.Attribute
    {
        public string EnumName { get; set; }
        public Type Enumtype { get; set; }
        /// <summary>
        /// The backing field starts at -1, not 0, so MinSelectedIndex reads -1 unless the attribute
        /// usage sets it.
        /// </summary>
        int minSelIndex = -1;
        public int MinSelectedIndex { get { return minSelIndex; } set { minSelIndex = value; } }
        public int[] ValidIndexes { get; set; }
    }
    public class InputFieldDataAttribute : System.Attribute
    {
        public object DefaultValue { get; set; }
        public bool Mandatory { get; set; }
    }
    public class ReportingAttribute : System.Attribute
    {
    }

    public class PriceAttribute : System.Attribute
    {
        /// <summary>
        /// The parameterless constructor falls back to this mask.
        /// </summary>
        public const string DEFAULT_PRICE_ATTRIBUTE = "##,##,##,##,##,##,##0.00###";
        public string Mask { get; set; }
        public PriceAttribute(string maskformat)
        {
            Mask = maskformat;
        }
        public PriceAttribute()
        {
            Mask = DEFAULT_PRICE_ATTRIBUTE;
        }
    }

    public class ClientTableAttribute : Attribute
    {
        /// <summary>
        /// All four flags start true, so [ClientTable(LabelKey = ...)] alone leaves update, insert,
        /// delete and backup enabled. A flag must be set to false explicitly to turn it off.
        /// </summary>
        public ClientTableAttribute()
        {
            CanDelete = true;
            CanInsert = true;
            CanUpdate = true;
            Backup = true;
        }

        public bool CanUpdate { get; set; }
        public bool CanInsert { get; set; }
        public bool CanDelete { get; set; }
        public bool Backup { get; set; }
        public string LabelKey { get; set; }
    }

    public class DefaultValuesFiller
    {
        /// <summary>
        /// The api is readonly and is fixed by the constructor, while Parm stays public and
        /// writable after construction.
        /// </summary>
        public readonly CrudAPI api;
        public object Parm;
        public DefaultValuesFiller(CrudAPI api) { this.api = api; }
    }
}
