using System.Collections.Generic;

namespace Torlatec.Common
{
    /// <summary>
    /// List of different subscription paths on the entity group of torlatec subscriptions.<br/>
    /// </summary>
    public enum SubscriptionPackage
    {
        /// <summary>Torlatec Starter Package</summary>
        Starter,
        /// <summary>Torlatec Business Package</summary>
        Business,
        /// <summary>Torlatec Entreprise Package</summary>
        Enterprise,
        /// <summary>Torlatec Entreprise Package - with access to many companies.</summary>
        Univisor
    }
}
