using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace Torlatec.Common
{
    /// <summary>
    /// A linked list specifically designed for object reuse.
    /// </summary>
    /// <remarks>
    /// This class promotes object reuse by not dereferencing it's elements when they are removed from the linked list.
    /// This allows garbage collection to clean up objects that would otherwise be deemed uncollectable.
    /// </remarks>
    public class ReuseList<T> : UniLinkedList<T> where T : class, IReuseClass<T>, new()
    {
        /// <summary>
        /// A weak reference that points to the leftover items in the linked list.
        /// </summary>
        readonly WeakReference wf;

        /// <summary>
        /// Creates a new instance of the <see cref="ReuseList<T>"/> class.
        /// </summary>
        public ReuseList()
        {
            // The pooled list is held only weakly, so the garbage collector may drop all released
            // objects at any time.
            wf = new WeakReference(null);
        }

        public void ClearDisposed()
        {
            wf.Target = null;
        }

        /// <summary>
        /// Create a new Object in the Reuse class, recycled or created.
        /// </summary>
        public T Create()
        {
            var reuseList = (UniLinkedList<T>)wf.Target;
            if (reuseList?.head != null)
            {
                bool lockTaken = false;
                try
                {
                    // TryEnter does not wait; under contention a new object is created instead of
                    // reusing one.
                    Monitor.TryEnter(wf, ref lockTaken);
                    if (lockTaken)
                    {
                        var linkedListNode = reuseList.RemoveFirst();
                        if (linkedListNode != null)
                            return linkedListNode.Value;
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(wf);
                }
            }
            var t = new T();
            // A fresh object gets its own node; Release later links that node into the weak pool.
            t.node = new UniLinkedListNode<T>(t);
            return t;
        }

        /// <summary>
        /// Add the object to the reuse list.
        /// </summary>
        /// <param name="t">The object being added to the reuse list.</param>
        public void Add(T t)
        {
            lock (this)
                this.AddLast(t.node);
        }

        /// <summary>
        /// Get Object from reuse linked List
        /// </summary>
        public T Get()
        {
            if (head != null)
            {
                lock (this)
                {
                    var linkedListNode = this.RemoveFirst();
                    if (linkedListNode == null)
                        return null;
                    else
                        return linkedListNode.Value;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Release the object back to the reuse List.
        /// </summary>
        /// <param name="t">The object being released to the reuse List.</param>
        public void Release(T t)
        {
            // setup reuse in subclass.
            t.Clear();
            // Store in weakref.
            bool lockTaken = false;
            try
            {
                // If the lock is busy, the released object is not pooled and is just left for the
                // garbage collector.
                Monitor.TryEnter(wf, ref lockTaken);
                if (lockTaken)
                {
                    var reuseList = (UniLinkedList<T>)wf.Target;
                    if (reuseList == null)
                        reuseList = new UniLinkedList<T>();
                    reuseList.AddLast(t.node);
                    wf.Target = reuseList;
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(wf);
            }
        }
    }

    public class ReuseObjectMatch<T> : ReuseObject<T> where T : class, IDisposable, IReuseClassMatch<T>, new()
    {
        public ReuseObjectMatch(bool keepUseList, bool AutoAddToUsed) : base(keepUseList, AutoAddToUsed)
        {
        }

        public T Take(object obj)
        {
            bool lockTaken = false;
            try
            {
                // Waits at most 10 ms for the lock; on timeout null is returned just as if nothing
                // matched.
                Monitor.TryEnter(disposed, 10, ref lockTaken);
                if (lockTaken)
                {
                    // Linear search for the first disposed object whose Match accepts obj; it is
                    // moved to the in-use list when one is kept.
                    for (var node = disposed.head; node != null; node = node.next)
                    {
                        var item = node.item;
                        if (item.Match(obj))
                        {
                            disposed.Remove(item);
                            if (InUsed != null)
                                InUsed.AddFirst(node);
                            return item;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(disposed);
            }

            return null;
        }
    }

    /// <summary>
    /// Class used to reuse objects.
    /// </summary>
    /// <typeparam name="T">The type being of objects being reused.</typeparam>
    public class ReuseObject<T> where T : class, IDisposable, IReuseClass<T>, new()
    {
        /// <summary>
        /// The collection storing disposed objects.
        /// </summary>
        protected internal readonly UniLinkedList<T> disposed;
        /// <summary>
        /// The collection of in use objects.
        /// </summary>
        protected internal readonly UniLinkedList<T> InUsed;
        /// <summary>
        /// boolean to indicate whether or not objects should automatically be added to the used list
        /// </summary>
        protected internal readonly bool AutoAddToUsed;
        /// <summary>
        /// Value passed into the constructor of an object being created.
        /// </summary>
        public object UsrParm;

        /// <summary>
        /// The internal collection used for locking.
        /// </summary>
        public Object LockObject { get { return disposed; } }

        /// <summary>
        /// The collection of in use objects.
        /// </summary>
        public UniLinkedList<T> UseList { get { return InUsed; } }

        /// <summary>
        /// The count of disposed objects in the internal collection.
        /// </summary>
        public int CountDisposed { get { return disposed.count; } }

        /// <summary>
        /// The count of objects in use.
        /// </summary>
        public int CountInUse { get { return InUsed == null ? 0 : InUsed.count; } }

        /// <summary>
        /// The start of the link list containing in use objects.
        /// </summary>
        public UniLinkedListNode<T> FirstInUse { get { return InUsed.head; } }

        /// <summary>
        /// The end of the linked list containing in use objects.
        /// </summary>
        public UniLinkedListNode<T> LastInUse { get { return InUsed.tail; } }


        /// <summary>
        /// Initilizes a new instance of the <see cref="ReuseObject<T>"/>class.
        /// </summary>
        /// <param name="keepUseList">boolean value indicating whether we are to keep a ref to objects in this sink</param>
        /// <param name="AutoAddToUsed">boolean value indicating whether objects are to be added to the used list automatically or we would like to manage this ourselves</param>
        public ReuseObject(bool keepUseList, bool AutoAddToUsed = true)
        {
            // The disposed list also serves as the lock for both lists (see LockObject).
            disposed = new UniLinkedList<T>();
            if (keepUseList)
            {
                InUsed = new UniLinkedList<T>();
                this.AutoAddToUsed = AutoAddToUsed;
            }
            else
                this.AutoAddToUsed = true;
        }

        /// <summary>
        /// Clears all disposed objects.
        /// </summary>
        /// <remarks>
        /// This method will call Dispose on all of the objects currently marked as disposed.
        /// </remarks>
        public void ClearDisposed()
        {
            lock (disposed)
            {
                for (var node = disposed.head; node != null; node = node.next)
                    node.item.Dispose();
                disposed.Clear();
            }
        }

        public void ClearInUsed()
        {
            if (InUsed != null && InUsed.head != null)
            {
                lock (disposed)
                {
                    for (var node = InUsed.head; node != null; node = node.next)
                        node.item.Dispose();
                    InUsed.Clear();
                }
            }

            if (disposed.head != null)
                ClearDisposed();
        }

        public bool ClearOne()
        {
            if (disposed.head != null)
            {
                UniLinkedListNode<T> dispObj;
                lock (disposed)
                {
                    dispObj = disposed.RemoveLast();
                    if (dispObj == null)
                        return false;
                }
                // Dispose runs outside the lock once the node has been unlinked, so a slow Dispose
                // does not block other callers.
                dispObj.Value.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a new instance of <see cref="T"/> from the disposed list.
        /// </summary>
        /// <returns>A <see cref="T"/> or null.</returns>
        public T CreateConditional()
        {
            bool lockTaken = false;
            try
            {
                // Gives up after 10 ms so Create falls back to CreateForce rather than blocking.
                Monitor.TryEnter(disposed, 10, ref lockTaken);

                if (lockTaken)
                {
                    // Reuses the object at the tail, which Release filled most recently from the
                    // head, so the oldest is reused first.
                    var node = disposed.RemoveLast();
                    if (node != null)
                    {
                        if (InUsed != null)
                            InUsed.AddFirst(node);
                        return node.item;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(disposed);
            }

            return null;
        }

        /// <summary>
        /// Create a new instance of the <see cref="T"/> class.
        /// </summary>
        /// <returns>A new instance of <see cref="T"/>.</returns>
        public T Create()
        {
            if (AutoAddToUsed)
            {
                var t = CreateConditional();
                if (t == null)
                    t = CreateForce();
                return t;
            }
            else
                return CreateForce();
        }

        public T CreateForce()
        {
            T retObj;
            if (UsrParm != null)
                retObj = (T)Activator.CreateInstance(typeof(T), this, UsrParm);
            else
                retObj = new T();

            if (AutoAddToUsed)
                AddToUsed(retObj);
            return retObj;
        }

        public void AddToUsed(T t)
        {
            // An object that already has a node is treated as tracked and is not added again.
            if (t.node != null)
                return;

            t.node = new UniLinkedListNode<T>(t);
            if (InUsed != null)
            {
                lock (disposed)
                    InUsed.AddFirst(t.node);
            }
        }

        /// <summary>
        /// Releases an object back into the sink to be reused.
        /// </summary>
        /// <param name="t">The object to release for reusage.</param>
        public void Release(T t, bool disposeObject)
        {
            t.Clear();

            lock (disposed)
            {
                // Objects that were never added to the in-use list rely on Remove to tolerate a
                // node it does not hold.
                if (InUsed != null && InUsed.head != null)
                    InUsed.Remove(t.node);
                if (!disposeObject)
                    disposed.AddFirst(t.node);
            }

            if (disposeObject)
                t.Dispose();
        }

        public T Release(T t, int Limit)
        {
            t.Clear();

            lock (disposed)
            {
                if (InUsed != null && InUsed.head != null)
                    InUsed.Remove(t.node);
                disposed.AddFirst(t.node);
                // Once the pool exceeds Limit, the oldest disposed object is returned to the
                // caller to dispose; it is not disposed here.
                if (disposed.count > Limit)
                    return disposed.RemoveLast().item;
            }

            return null;
        }

        /// <summary>
        /// Deletes the object from the in use list.
        /// </summary>
        /// <param name="t"></param>
        public void Delete(T t)
        {
            t.Clear();
            if (InUsed != null)
            {
                lock (disposed)
                    InUsed.Remove(t.node);
            }
            t.Dispose();
        }
    }

}
