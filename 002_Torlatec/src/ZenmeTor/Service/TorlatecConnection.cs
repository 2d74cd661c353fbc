using System;
using Torlatec.Common;
using Torlatec.ClientTools.DataModel;
using Torlatec.Service;

namespace ZenmeTor.Service
{
    /// <summary>
    /// The connection a Session talks through. The server address is the environment setting
    /// TORLATEC_URL; the service is built with InternalCall set and plain http, the route that
    /// does not load the service certificate. The first connection also runs the one-time
    /// start-up the sessions and records need (object pools, session tables, reference lookups).
    /// </summary>
    public class TorlatecConnection
    {
        public const string UrlSetting = "TORLATEC_URL";

        /// <summary>
        /// When set, every new Session uses this connection instead of the one passed to it.
        /// </summary>
        public static TorlatecConnection GlobalConnection;

        /// <summary>
        /// Default for QueryAPI.UpdateCacheOnQuery: a query for a whole table refreshes the
        /// company's cache of that table.
        /// </summary>
        public static bool UpdateCacheOnQuery = true;

        public readonly APITarget Target;
        internal readonly ITorlatecService ServiceConnection;

        /// <summary>
        /// Binary selects the binary message encoding (msbin1); false selects BasicHttp (SOAP 1.1
        /// text). The binding is shared by the whole process, so the first connection decides.
        /// </summary>
        public TorlatecConnection(APITarget Target, bool Binary = true)
        {
            var url = Environment.GetEnvironmentVariable(UrlSetting);
            if (string.IsNullOrEmpty(url))
                throw new TorlatecException("The server address is not set (" + UrlSetting + ")");

            Startup.OnLoad();
            Session.Init();
            ClientHelper.Init();

            this.Target = Target;
            ServiceConnection = new TorlatecRemoteService(url, !Binary, true, false).srv;
        }
    }
}
