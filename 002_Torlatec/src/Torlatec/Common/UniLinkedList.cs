namespace Torlatec.Common
{
    /// <summary>
    /// Intrusive doubly linked list of UniLinkedListNode; not thread safe (callers lock).
    /// </summary>
    public class UniLinkedList<T>
    {
        public UniLinkedListNode<T> head, tail;
        public int count;

        /// <summary>
        /// A node still linked in another list is taken out of that list first.
        /// </summary>
        public void AddFirst(UniLinkedListNode<T> node)
        {
            if (node.list != null)
                node.list.Remove(node);
            node.list = this;
            node.prev = null;
            node.next = head;
            if (head != null)
                head.prev = node;
            else
                tail = node;
            head = node;
            count++;
        }

        public void AddLast(UniLinkedListNode<T> node)
        {
            if (node.list != null)
                node.list.Remove(node);
            node.list = this;
            node.next = null;
            node.prev = tail;
            if (tail != null)
                tail.next = node;
            else
                head = node;
            tail = node;
            count++;
        }

        public UniLinkedListNode<T> RemoveFirst()
        {
            var node = head;
            if (node != null)
                Remove(node);
            return node;
        }

        public UniLinkedListNode<T> RemoveLast()
        {
            var node = tail;
            if (node != null)
                Remove(node);
            return node;
        }

        /// <summary>
        /// Returns false when the node is not in this list (nothing changes).
        /// </summary>
        public bool Remove(UniLinkedListNode<T> node)
        {
            if (node == null || node.list != this)
                return false;
            if (node.prev != null)
                node.prev.next = node.next;
            else
                head = node.next;
            if (node.next != null)
                node.next.prev = node.prev;
            else
                tail = node.prev;
            node.next = node.prev = null;
            node.list = null;
            count--;
            return true;
        }

        /// <summary>
        /// Removes the first node holding item.
        /// </summary>
        public bool Remove(T item)
        {
            for (var node = head; node != null; node = node.next)
                if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(node.item, item))
                    return Remove(node);
            return false;
        }

        public void Clear()
        {
            var node = head;
            while (node != null)
            {
                var next = node.next;
                node.next = node.prev = null;
                node.list = null;
                node = next;
            }
            head = tail = null;
            count = 0;
        }
    }
}
