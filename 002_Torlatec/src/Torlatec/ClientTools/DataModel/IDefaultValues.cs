/*
 * Declares a contract with two hooks, OnInit and PostImport, each given the same
 * DefaultValuesFiller parameter and returning nothing.
 */
using ZenmeTor.DebtorCreditor;
using ZenmeTor.GeneralLedger;
using ZenmeTor.Inventory;
using ZenmeTor.Project;
using ZenmeTor.System;
using Torlatec.ClientTools.Util;
using Torlatec.Common.Utility;
using Torlatec.Common;

#nullable enable

namespace Torlatec.ClientTools.DataModel {
    public interface IDefaultValues {
        void OnInit(DefaultValuesFiller parm);
        void PostImport(DefaultValuesFiller parm);
    }
}
