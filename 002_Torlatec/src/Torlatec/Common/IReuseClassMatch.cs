/*
 * Extends IReuseClass with Match, which takes any object and returns a bool.
 */
namespace Torlatec.Common {
    public interface IReuseClassMatch<T> : IReuseClass<T> {
        bool Match(object obj);

    }
}
