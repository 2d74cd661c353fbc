using System;
using Torlatec.DataModel;

// Callers in ZenmeTor.Project name it as Attributes.GLTransDate.
namespace ZenmeTor.Attributes
{
    /// <summary>
    /// Ledger transactions as a table of their own; named in [TypeKey] on the project invoice API
    /// parameters.
    /// </summary>
    public class GLTransDate : GLTrans
    {
        public override Type BaseEntityType() { return typeof(GLTransDate); }
    }
}
