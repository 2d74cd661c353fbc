/*
 * Debtor is a DCAccount with __DCType 1, the type Contact uses to read a debtor key.
 */
namespace Torlatec.DataModel
{
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

public class Debtor : DCAccount, TorlatecChildEntity
{
    public const int CLASSID = 50;

    public override byte __DCType() { return 1; }
    public Type BaseEntityType() { return typeof(Debtor); }
}
}
