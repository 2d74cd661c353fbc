/*
 * Cache change kinds; add is fixed at 0, and none is last at 3.
 */
namespace Torlatec.Common {
    public enum CacheUpdateAction {
        add = 0,
        update,
        delete,
        none
    }
}
