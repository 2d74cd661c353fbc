/*
 * Contract for an item with five variant slots: each slot has a settable value and a read-only
 * name, plus read-only Item and Variant strings.
 */
using ZenmeTor.GeneralLedger;
using ZenmeTor.Inventory;
using ZenmeTor.System;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.ClientTools.DataModel {
    public interface IVariant {
        string Variant1 { get; set; }
        string Variant2 { get; set; }
        string Variant3 { get; set; }
        string Variant4 { get; set; }
        string Variant5 { get; set; }
        /// <summary>
        /// Names are get-only here, so only the five values can be assigned through this interface.
        /// </summary>
        string Variant1Name { get; }
        string Variant2Name { get; }
        string Variant3Name { get; }
        string Variant4Name { get; }
        string Variant5Name { get; }
        string Item { get; }
        string Variant { get; }
    }
}
