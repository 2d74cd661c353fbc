/*
 * Gives budgets a string key taken from their name, plus an update time and an attachment object.
 * Two attachment bits, notes and docs, are packed in one byte that GLBudget's format 2 saves and
 * loads.
 */
using System;
using Torlatec.Common;
namespace Torlatec.DataModel
{
    public partial class GLBudget : TorlatecBaseEntity, IdKey, IRowId
    {
        byte AttachmentFlags;

        #region IdKey members
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string KeyName { get { return string.Empty; } }
        public string PropertyOfKeyStr { get { return "Name"; } }
        #endregion

        public DateTime UpdatedAt { get; set; }
        public Boolean HasNotes { get { return (AttachmentFlags & (byte)1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~(byte)1) | ((value ? 1 : 0))); } }
        public Boolean HasDocs { get { return (AttachmentFlags & (byte)2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~(byte)2) | ((value ? 2 : 0))); } }
        public object Attachment { get; set; }
    }
}
