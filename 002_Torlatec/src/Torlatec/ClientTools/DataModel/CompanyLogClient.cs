/*
 * Presents company log records for client display. CompanyLogClient exposes the inherited log
 * fields as read-only properties, with captions found through CompanyLogClientText. It also turns
 * the stored log type into display text and the stored time into local time. LogTimeSort orders
 * log records with the newest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Each caption is looked up again on every read, using the property's own name as the key. The
    /// Display attributes below find these properties by that same name.
    /// </summary>
    public static class CompanyLogClientText
    {
        public static string UserName { get { return Torlatec.ClientTools.Localization.lookup("UserName"); } }
        public static string MailServer { get { return Torlatec.ClientTools.Localization.lookup("MailServer"); } }
        public static string SendTo { get { return Torlatec.ClientTools.Localization.lookup("SendTo"); } }
        public static string Message { get { return Torlatec.ClientTools.Localization.lookup("Message"); } }
        public static string Invoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
        public static string Time { get { return Torlatec.ClientTools.Localization.lookup("Time"); } }
        public static string IpAddress { get { return Torlatec.ClientTools.Localization.lookup("IpAddress"); } }
    }

    public class LogTimeSort : IComparer
    {
        /// <summary>
        /// Compares y with x rather than x with y, which reverses the order. For x at 10:00 and y
        /// at 11:00 the result is positive, so x sorts after y and the newest entry comes first.
        /// Arguments that are not CompanyLog throw InvalidCastException at the cast, and a null
        /// argument throws when its _Time is read.
        /// </summary>
        public int Compare(object _x, object _y)
        {
            return DateTime.Compare(((CompanyLog)_y)._Time, ((CompanyLog)_x)._Time);
        }
    }
    public class CompanyLogClient : Torlatec.DataModel.CompanyLog
    {
        [Display(Name = "UserName", ResourceType = typeof(CompanyLogClientText))]
        public string UserName
        {
            get
            {
                return _UserName;
            }
        }

        [Display(Name = "MailServer", ResourceType = typeof(CompanyLogClientText))]
        public string MailServer
        {
            get
            {
                return _MailServer;
            }
        }

        [Display(Name = "SendTo", ResourceType = typeof(CompanyLogClientText))]
        public string SendTo
        {
            get
            {
                return _SendTo;
            }
        }

        /// <summary>
        /// The caption comes from the DAccount property of DCTransText, and the ForeignKey
        /// attribute ties the account to the Debtor table.
        /// </summary>
        [Display(Name = "DAccount", ResourceType = typeof(DCTransText))]
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        public string Account
        {
            get
            {
                return _Account;
            }
        }

        [Display(Name = "Message", ResourceType = typeof(CompanyLogClientText))]
        public string Message
        {
            get
            {
                return _Message;
            }
        }

        [Display(Name = "Invoice", ResourceType = typeof(CompanyLogClientText))]
        public long Invoice
        {
            get
            {
                return _Invoice;
            }
        }

        [Display(Name = "DocumentUseFor", ResourceType = typeof(CompanyDocumentLayoutText))]
        public string DocumentType
        {
            get
            {
                // Types below 13 take their text from the AppEnums.CompanyDocLayout list by index.
                // For 13 and above, the CompanyLayoutType member name becomes a localization key;
                // a value with no enum member gives its digits as the key.
                if (_LogType < 13)
                    return AppEnums.CompanyDocLayout.ToString(_LogType);
                else
                    return ClientTools.Localization.lookup(((CompanyLayoutType)_LogType).ToString());
            }
        }
        /// <summary>
        /// Also marked as the key. ToLocalTime converts from UTC unless _Time already has Local
        /// kind, so a time with Unspecified kind is treated as UTC.
        /// </summary>
        [Display(Name = "Time", ResourceType = typeof(CompanyLogClientText))]
        [Key]
        public DateTime LogTime { get { return _Time.ToLocalTime(); } }
    }
}
