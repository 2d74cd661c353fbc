/*
 * Supplies the sort order for CRM follow-up activities and the localized captions used by
 * follow-up and related client views. CrmFollowUpSort compares raw CrmFollowUp records by end
 * date, then follow-up date, then creation time. CrmFollowUpClientText exposes static properties
 * whose values are read from Localization on every access.
 */
using System;
using System.Collections;
using Torlatec.ClientTools;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.ClientTools.Util;
using TorlatecClient.Utilities;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class CrmFollowUpSort : IComparer
    {
        /// <summary>
        /// Both arguments must be CrmFollowUp instances, because the cast throws for any other
        /// type. Each key only breaks ties in the one before: with equal end dates the earlier
        /// follow-up date sorts first, and creation time decides only when both dates match. An end
        /// date equal to DateTime.MinValue sorts before every later date.
        /// </summary>
        public int Compare(object _x, object _y)
        {
            CrmFollowUp x = (CrmFollowUp)_x, y = (CrmFollowUp)_y;
            int dif = DateTime.Compare(x._Ended, y._Ended);
            if (dif != 0)
                return dif;

            dif = DateTime.Compare(x._FollowUp, y._FollowUp);
            if (dif != 0)
                return dif;
            
            return DateTime.Compare(x._Created, y._Created);
        }
    }

    /// <summary>
    /// Each property maps to one localization key of the same name and performs the lookup on each
    /// read, so the text follows the active language. Display attributes reach these properties
    /// through ResourceType. Adding a caption needs a matching key in the localization data.
    /// </summary>
    public class CrmFollowUpClientText
    {
        public static string Group                { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }
        public static string CreateDate           { get { return Torlatec.ClientTools.Localization.lookup("CreateDate"); } }
        public static string FollowUpDate         { get { return Torlatec.ClientTools.Localization.lookup("FollowUpDate"); } }
        public static string EndDate              { get { return Torlatec.ClientTools.Localization.lookup("EndDate"); } }
        public static string FollowUpAction       { get { return Torlatec.ClientTools.Localization.lookup("FollowUpAction"); } }
        public static string Probability          { get { return Torlatec.ClientTools.Localization.lookup("Probability"); } }
        public static string Amount               { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        public static string InActive             { get { return Torlatec.ClientTools.Localization.lookup("InActive"); } }
        public static string CurrentERP           { get { return Torlatec.ClientTools.Localization.lookup("CurrentERP"); } }
        public static string CompanyType          { get { return Torlatec.ClientTools.Localization.lookup("CompanyType"); } }
        public static string Reference            { get { return Torlatec.ClientTools.Localization.lookup("Reference"); } }
        public static string NumberOfUsers        { get { return Torlatec.ClientTools.Localization.lookup("NumberOfUsers"); } }
        public static string Area                 { get { return Torlatec.ClientTools.Localization.lookup("Area"); } }
        public static string LinkedToUid          { get { return Torlatec.ClientTools.Localization.lookup("LinkedToUid"); } }
        public static string LinkedToUserName     { get { return Torlatec.ClientTools.Localization.lookup("LinkedToUserName"); } }
        public static string CreatedUid           { get { return Torlatec.ClientTools.Localization.lookup("CreatedUid"); } }
        public static string UserName             { get { return Torlatec.ClientTools.Localization.lookup("UserName"); } }
        public static string CloseReason          { get { return Torlatec.ClientTools.Localization.lookup("CloseReason"); } }
        public static string Logistic             { get { return Torlatec.ClientTools.Localization.lookup("Logistic"); } }
        public static string Time                 { get { return Torlatec.ClientTools.Localization.lookup("Time"); } }
        public static string Ledger               { get { return Torlatec.ClientTools.Localization.lookup("Ledger"); } }
    }
}
