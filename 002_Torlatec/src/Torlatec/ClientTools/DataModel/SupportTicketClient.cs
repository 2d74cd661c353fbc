/*
 * Provides caption texts and a bindable wrapper for a support ticket. Title, TicketType and Closed
 * write base fields and raise PropertyChanged. Created is derived on read, and UserName and Lines
 * are filled by the caller without notification.
 */
using System;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Torlatec.ClientTools.DataModel
{
    public class SupportTicketClientText
    {
        public static string Title { get { return Torlatec.ClientTools.Localization.lookup("Title"); } }
        public static string Created { get { return Torlatec.ClientTools.Localization.lookup("Created"); } }
        public static string TicketType { get { return Torlatec.ClientTools.Localization.lookup("TicketType"); } }
        public static string Closed { get { return Torlatec.ClientTools.Localization.lookup("Closed"); } }

    }

    public class SupportTicketClient : SupportTicket, INotifyPropertyChanged
    {
        /// <summary>
        /// The 100-character limit is validation metadata; the setter stores a title of any length.
        /// </summary>
        [StringLength(100)]
        [Display(Name = nameof(Title), ResourceType = typeof(SupportTicketClientText))]
        public string Title { get { return _Title; } set { _Title = value; NotifyPropertyChanged("Title"); } }
        /// <summary>
        /// The stored creation time is shown in local time and is converted again on each read.
        /// </summary>
        [Display(Name = nameof(Created), ResourceType = typeof(SupportTicketClientText))]
        public DateTime Created { get { return _Created.ToLocalTime(); } }
        /// <summary>
        /// TicketType is shown as its enum name through AppEnums.SupportType. The setter maps the
        /// text back with IndexOf and casts the index to SupportType, and it ignores null without
        /// raising an event.
        /// </summary>
        [AppEnum(EnumName = "SupportType", Enumtype = typeof(Torlatec.DataModel.SupportType))]
        [Display(Name = nameof(TicketType), ResourceType = typeof(SupportTicketClientText))]
        public string TicketType { get { return AppEnums.SupportType.ToString((int)_TicketType); } set { if (value == null) return; _TicketType = (Torlatec.DataModel.SupportType)AppEnums.SupportType.IndexOf(value); NotifyPropertyChanged("TicketType"); } }
        public string UserName { get; set; }
        [Display(Name = nameof(Closed), ResourceType = typeof(SupportTicketClientText))]
        public bool Closed { get { return _Closed; } set { _Closed = value; NotifyPropertyChanged("Closed"); } }

        /// <summary>
        /// Lines holds SupportLineClient entries supplied by the caller; replacing it raises no
        /// PropertyChanged.
        /// </summary>
        public IEnumerable<SupportLineClient> Lines { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
