/*
 * Queues update objects in one process-wide linked list. SummitList appends the instance under a
 * lock, and GetList removes instances one at a time in the order they were added, returning null
 * when none are queued.
 */
using Torlatec.Common.Utility;

namespace Torlatec.Common.Utility
{
    public abstract class UpdateList 
    {
        public int Uid;
        public UpdateList Next;
        static UniLinkedList<UpdateList> GlobalList;

        public abstract int CompanyId { get; }
        public abstract long Ident { get; }
        public abstract bool RunOnCommit { get; }
        public abstract void Update();

        public void SummitList()
        {
            if (GlobalList == null)
                GlobalList = new UniLinkedList<UpdateList>();

            UniLinkedListNode<UpdateList> node = new UniLinkedListNode<UpdateList>(this);
            lock (GlobalList)
            {
                GlobalList.AddLast(node);
            }
        }
        public static UpdateList GetList()
        {
            // An unlocked look at head returns null early when the list was never created or is
            // empty; the removal itself still happens under the lock.
            if (GlobalList?.head == null)
                return null;
            lock (GlobalList)  {
                var n = GlobalList.RemoveFirst();
                if (n != null)
                    return n.Value;
            }
            return null;
        }
    }

    }
