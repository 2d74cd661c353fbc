namespace Torlatec.Common
{
    /// <summary>
    /// Node of a UniLinkedList; an object keeps its own node, so it can be moved between lists
    /// without allocating. A node is in at most one list at a time.
    /// </summary>
    public class UniLinkedListNode<T>
    {
        public T item;
        public UniLinkedListNode<T> next, prev;
        internal UniLinkedList<T> list;

        public UniLinkedListNode(T value)
        {
            item = value;
        }

        public T Value { get { return item; } }
    }
}
