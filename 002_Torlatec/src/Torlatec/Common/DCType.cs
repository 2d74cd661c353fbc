namespace Torlatec.Common {
    /// <summary>
    /// DC type of an inventory transaction, the value __DCType() gives and InvTrans stores in an
    /// empty _MovementType. Matches the DataModel layers: DebtorInvTrans 1, CreditorInvTrans 2,
    /// ProductionPostedTrans 8. None is the plain InvTrans value 0; Transaction is a project
    /// consumption line, stored with the movement type InvMovementType.Project.
    /// </summary>
    public enum DCType : byte {
        None = 0,
        DebtorInvoice = 1,
        CreditorInvoice = 2,
        Production = 8,
        Transaction = 10
    }
}
