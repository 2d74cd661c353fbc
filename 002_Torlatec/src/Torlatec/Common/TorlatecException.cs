using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Thrown by the API classes when they are used wrongly (wrong company, arguments that do not
    /// match). Session.ReportException does not report these.
    /// </summary>
    public class TorlatecException : Exception
    {
        public TorlatecException(string message) : base(message)
        {
        }
    }
}
