/*
 * Exposes the item key, five variant keys, EAN, cost price and photo of a variant detail as
 * virtual get/set properties. Each one reads and writes the partial class's backing field
 * directly, with no checks or side effects, and any of them can be overridden in a subclass.
 */
namespace Torlatec.DataModel
{
    /// <summary>
    /// Plain properties over the backing fields; InvVariantDetailClient overrides them to notify.
    /// </summary>
    public partial class InvVariantDetail
    {
        public virtual string Item { get { return _Item; } set { _Item = value; } }
        public virtual string Variant1 { get { return _Variant1; } set { _Variant1 = value; } }
        public virtual string Variant2 { get { return _Variant2; } set { _Variant2 = value; } }
        public virtual string Variant3 { get { return _Variant3; } set { _Variant3 = value; } }
        public virtual string Variant4 { get { return _Variant4; } set { _Variant4 = value; } }
        public virtual string Variant5 { get { return _Variant5; } set { _Variant5 = value; } }
        public virtual string EAN { get { return _EAN; } set { _EAN = value; } }
        public virtual double CostPrice { get { return _CostPrice; } set { _CostPrice = value; } }
        public virtual int Photo { get { return _Photo; } set { _Photo = value; } }
    }
}
