namespace Torlatec.Common {
    /// <summary>
    /// A record that exposes its user-defined fields as one property; its name is the one raised in
    /// property-changed notifications when user fields are copied.
    /// </summary>
    public interface IPropertyGet {
        object UserField { get; }
    }
}
