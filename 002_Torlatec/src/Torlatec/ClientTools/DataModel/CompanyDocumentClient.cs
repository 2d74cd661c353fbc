/*
 * Adapts the company document model for client data binding. Each settable property writes the
 * inherited field or enum and raises PropertyChanged. The usage enum is exposed as text through
 * AppEnums.CompanyDoc, and DocSuggestion guards against positions past its values.
 */
using Torlatec.DataModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.ComponentModel.DataAnnotations;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.Common.User;

namespace Torlatec.ClientTools.DataModel
{
    public class CompanyDocumentClient : Torlatec.DataModel.CompanyDocument, INotifyPropertyChanged
    {
        [Display(Name = "CompanyDocument", ResourceType = typeof(CompanyDocumentClientText))]
        public byte[] DocumentData { get { return _Data; } set { _Data = value; NotifyPropertyChanged("DocumentData"); } }

        /// <summary>
        /// The setter turns text back into the enum by its position in CompanyDoc. It also notifies
        /// DocSuggestion, because that property derives from the same UseFor.
        /// </summary>
        [Display(Name = nameof(DocumentUseFor), ResourceType = typeof(CompanyDocumentClientText))]
        [Key]
        public string DocumentUseFor { get { return AppEnums.CompanyDoc.ToString(((int)UseFor)); } set { UseFor = (CompanyDocumentUse)AppEnums.CompanyDoc.IndexOf(value); NotifyPropertyChanged("DocumentUseFor"); NotifyPropertyChanged("DocSuggestion"); } }

        [Display(Name = "DocumentMimeType", ResourceType = typeof(CompanyDocumentClientText))]
        public FileextensionsTypes DocumentType { get { return _Fileextension; } set { _Fileextension = value; NotifyPropertyChanged("DocumentType"); } }

        public string DocSuggestion
        {
            get
            {
                // With three CompanyDoc values, a UseFor of 3 or more yields an empty string
                // instead of a lookup.
                if (AppEnums.CompanyDoc.Values.Count() <= (int)UseFor)
                    return string.Empty;
                return AppEnums.CompanyDoc.ToString(((int)UseFor));
            } 
        }

        /// <summary>
        /// Declared with new, so it hides the inherited member, and handlers attached through a
        /// base-type reference do not receive these notifications.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The event is raised only when at least one handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
