using ZenmeTor.System;
using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Base interface on all table Id models
    /// </summary>
    public interface IdKey : IRowId
    {
        /// <summary>
        /// Key which can be used for unique identification. If more then 1 field is constrcuting the unique key,
        /// the keys must be concat with ';'
        /// </summary>
        String KeyStr { get; set; }

        /// <summary>
        /// Contians a nevercached string format for display purpose.
        /// </summary>
        String KeyName { get; }

        /// <summary>
        /// CompanyId is part of the preoperty which makes the key unique
        /// </summary>
        Int32 CompanyId { get; }
        
        /// <summary>
        /// Contains a never cached string which can be used by the mobile api to show which file the KeyStr is part of; It can start with a small letter.
        /// </summary>
        String PropertyOfKeyStr { get; }

        /// <summary>
        /// Field UpdatedAt
        /// </summary>
        DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Field HasNotes
        /// </summary>
        Boolean HasNotes { get; set; }

        /// <summary>
        /// Field HasDocs
        /// </summary>
        Boolean HasDocs { get; set; }

        /// <summary>
        /// Attachment is typed as object, so callers must cast it themselves.
        /// </summary>
        object Attachment { get; set; }
    }
}
