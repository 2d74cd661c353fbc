namespace Torlatec.Common {
    /// <summary>
    /// Movement types compared with the byte InvTrans._MovementType, so these are byte constants
    /// (usable as case labels), not an enum. Normal, ProductionReceived and Production equal
    /// InvMovementType.Movement, ReportAsFinished and IncludedInBOM; the others have no
    /// InvMovementType counterpart and take free numbers.
    /// </summary>
    public static class ItemMovType {
        public const byte Normal = 0;
        public const byte ProductionReceived = 7;
        public const byte Production = 8;
        public const byte ProductionDelivery = 20;
        public const byte CostItem = 21;
        public const byte ManualWIP = 22;
    }
}
