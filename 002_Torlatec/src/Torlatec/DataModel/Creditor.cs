/*
 * Creditor is a DCAccount with __DCType 2, the type Contact uses to read a creditor key.
 */
namespace Torlatec.DataModel
{
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

public class Creditor : DCAccount, TorlatecChildEntity
{
    public const int CLASSID = 51;

    public override byte __DCType() { return 2; }
    public Type BaseEntityType() { return typeof(Creditor); }
}
}
