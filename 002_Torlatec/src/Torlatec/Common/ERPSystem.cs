/*
 * ERP system identifiers with Unknown fixed at 0 and the rest numbered in order from Other (1) to
 * Unit4 (24); appending new systems keeps stored numbers unchanged.
 */
namespace Torlatec.Common {
    public enum ERPSystem {
        Unknown = 0,
        Other,
        Legacy,
        C4,
        C5,
        Economic,
        Dinero,
        Dynamics_NAV,
        Dynamics_AX,
        Visma,
        Sage100,
        Sage300,
        Sage,
        Aspect4,
        DK,
        Afas,
        AGP,
        Exact,
        King,
        Logic4,
        Minox,
        Oracle_Netsuite,
        SAP,
        Snelstart,
        Unit4
    }
}
