/*
 * DebtorPaymentFormat is a DCPaymentFormat with type 1. Its setup byte is exposed as a
 * DebtorPaymFormatType, and __SetupType converts that back to the byte that gets saved.
 */
namespace Torlatec.DataModel
{
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

public class DebtorPaymentFormat : DCPaymentFormat, TorlatecBaseEntity
{
    public const int CLASSID = 158;

    public override byte __DCType() { return 1; }

    public Type BaseEntityType() { return typeof(DebtorPaymentFormat); }

    public virtual DebtorPaymFormatType __DebtorSetupType() { return (DebtorPaymFormatType)_SetupType; }
    public sealed override byte __SetupType() { return (byte)__DebtorSetupType(); }
}
}
