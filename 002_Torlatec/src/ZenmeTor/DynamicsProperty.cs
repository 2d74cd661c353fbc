namespace ZenmeTor
{
    /// <summary>
    /// Holder for the user properties of a company (Company.UserProps).
    /// </summary>
    public class DynamicsProperty
    {
    }
}
