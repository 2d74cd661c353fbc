/*
 * Holds a CrudAPI together with the ids of a stored photo or document row and, optionally, its
 * table. LoadDocument is virtual and returns null here, so callers get bytes only from a derived
 * class that overrides it.
 */
using System;
using ZenmeTor.System;
using ZenmeTor.DebtorCreditor;


namespace Torlatec.ClientTools.DataModel
{
    public class DocumentHelper
    {
        public CrudAPI Api;
        public int PhotoId;
        public int TableRowId;
        public string WebUrl;
        public int TableId;

        public DocumentHelper(CrudAPI api, int photoId, int tableRowId)
        {
            Api = api;
            PhotoId = photoId;
            TableRowId = tableRowId;
        }
        /// <summary>
        /// Chains to the three-argument constructor and then sets TableId. With that shorter form,
        /// TableId stays 0 and WebUrl stays null.
        /// </summary>
        public DocumentHelper(CrudAPI api, int photoId, int tableRowId, int tableId)
       : this(api, photoId, tableRowId)
        {
            TableId = tableId;
        }
        public virtual Byte[] LoadDocument()
        {
            return null;
        }
    }
}
