/*
 * Objects exposing Clear and a settable UniLinkedListNode<T> node property.
 */
namespace Torlatec.Common {
    public interface IReuseClass<T> {
        void Clear();
        UniLinkedListNode<T> node { get; set; }
    }
}
