namespace Torlatec.Common {
    /// <summary>
    /// Serial/batch kind of an item, at its index in the AppEnums.SerieBatch labels
    /// ("None", "SerialNumber", "BatchNumber").
    /// </summary>
    public enum InvSerieBatchType : byte {
        BatchNumber = 2
    }
}
