/*
 * Three levels for a dimension, with NotActive fixed at 0 as the default.
 */
namespace Torlatec.ClientTools.DataModel {
    public enum DimActive {
        NotActive = 0,
        Active,
        Mandatory
    }
}
