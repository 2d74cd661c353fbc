/*
 * CreditorPaymentFormat is a DCPaymentFormat with type 2. Its setup byte is exposed as an
 * ExportFormatType, and __SetupType converts that back to the byte that gets saved.
 */
namespace Torlatec.DataModel
{
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

public class CreditorPaymentFormat : DCPaymentFormat, TorlatecBaseEntity
{
    public const int CLASSID = 159;

    public override byte __DCType() { return 2; }

    public Type BaseEntityType() { return typeof(CreditorPaymentFormat); }

    public virtual ExportFormatType __CreditorSetupType() { return (ExportFormatType)_SetupType; }
    public sealed override byte __SetupType() { return (byte)__CreditorSetupType(); }
}
}
