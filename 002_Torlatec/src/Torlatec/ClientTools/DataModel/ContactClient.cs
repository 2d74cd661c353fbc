/*
 * Helpers for contact records: a case-insensitive name comparer, a cache filter that keeps
 * contacts of one account kind and account, and caption text for contact fields. The comparer and
 * the filter both cast their untyped input to Contact, so they only work over collections holding
 * Contact records.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using System;
using Torlatec.Common.Utility;
using System.Collections.Generic;
using Torlatec.ClientTools.Util;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using System.Collections;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Orders contacts by _Name ignoring case, so "anna" and "Anna" compare equal (0) and "anna"
    /// sorts before "Bjorn". A non-Contact argument throws on the cast, and a null argument throws
    /// when its _Name is read. Null names sort before any other name.
    /// </summary>
    public class ContactClientSort : IComparer
    {
        public int Compare(object x, object y)
        {
            Contact xt = (Contact)x;
            Contact yt = (Contact)y;
            return String.Compare(xt._Name, yt._Name, true);
        }
    }
    public class ContactCacheFilter : SQLCacheFilter
    {
        readonly byte DCType;
        readonly string DCAccount;

        public ContactCacheFilter(SQLCache cache, byte DCType, string DCAccount) : base(cache)
        {
            this.DCType = DCType;
            this.DCAccount = DCAccount;
        }

        /// <summary>
        /// Keeps a record when its _DCType equals the filter's and its _DCAccount is null or
        /// matches exactly. With a filter of (1, "100"), the records (1, null) and (1, "100") pass,
        /// while (1, "200") and (2, "100") fail.
        /// </summary>
        public override bool IsValid(object rec)
        {
            var Cn = (Contact)rec;
            return (Cn._DCType == DCType && (Cn._DCAccount == null || Cn._DCAccount == DCAccount));
        }
    }

    public class ContactClientText
    {
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Mobil { get { return Torlatec.ClientTools.Localization.lookup("MobilPhone"); } }
        /// <summary>
        /// Alias of Mobil, so both captions come from the MobilPhone key.
        /// </summary>
        public static string Mobile { get { return Mobil; } }
        public static string Title { get { return Torlatec.ClientTools.Localization.lookup("WorkPosition"); } }
        public static string Invoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
        public static string InterestNote { get { return Torlatec.ClientTools.Localization.lookup("InterestNote"); } }
        public static string AccountStatement { get { return Torlatec.ClientTools.Localization.lookup("AccountStatement"); } }
        public static string CollectionLetter { get { return Torlatec.ClientTools.Localization.lookup("CollectionLetter"); } }
        public static string Packnote { get { return Torlatec.ClientTools.Localization.lookup("Packnote"); } }
        public static string Confirmation { get { return Torlatec.ClientTools.Localization.lookup("Confirmation"); } }
        public static string Offer { get { return Torlatec.ClientTools.Localization.lookup("Offer"); } }
        public static string Contact { get { return Torlatec.ClientTools.Localization.lookup("Contact"); } }
        public static string ReferenceId { get { return Torlatec.ClientTools.Localization.lookup("ReferenceId"); } }
        public static string DocumentContact { get { return Torlatec.ClientTools.Localization.lookup("DocumentContact"); } }
    }
}
