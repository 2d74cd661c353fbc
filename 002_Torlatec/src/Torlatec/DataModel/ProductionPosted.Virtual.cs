namespace Torlatec.DataModel
{
    /// <summary>
    /// Plain properties over the backing fields; ProductionPostedClient overrides them (read-only
    /// ones stay read-only there).
    /// </summary>
    public partial class ProductionPosted
    {
        public virtual string Item { get { return _Item; } set { _Item = value; } }
        public virtual double Qty { get { return _Qty; } set { _Qty = value; } }
        public virtual int JournalPostedId { get { return _JournalPostedId; } }
        public virtual string BatchNumber { get { return _BatchNumber; } set { _BatchNumber = value; } }
        public virtual string Account { get { return _Account; } set { _Account = value; } }
        public virtual string Remark { get { return _Remark; } set { _Remark = value; } }
        public virtual int RelatedOrder { get { return _RelatedOrder; } }
    }
}
