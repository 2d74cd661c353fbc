namespace Torlatec.DataModel
{
    /// <summary>
    /// Plain properties over the backing fields; InvWarehouseClient overrides them to notify.
    /// </summary>
    public partial class InvWarehouse
    {
        public virtual string Warehouse { get { return _Warehouse; } set { _Warehouse = value; } }
        public virtual string Name { get { return _Name; } set { _Name = value; } }
        public virtual int Sorting { get { return _Sorting; } set { _Sorting = value; } }
    }
}
