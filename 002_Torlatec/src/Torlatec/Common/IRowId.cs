/*
 * Exposes a read-only 32-bit RowId that implementers supply and callers cannot set.
 */
using Torlatec.Common.Utility;
using System;
using Torlatec.Common;
using System.Dynamic;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.Common {
    public interface IRowId {
        Int32 RowId { get; }
    }
}
