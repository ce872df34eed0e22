/*
 * Keeps an ordered list of PlannerGroup objects and exposes it through both the generic and
 * non-generic IList interfaces, raising CollectionChanged after each add, insert, remove, replace
 * or clear. The non-generic members cast their argument and forward to the typed members, so null
 * rejection and event raising happen in one place. Null entries are never stored, and every event
 * is raised only after the backing list has already changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LannoVo
{
    public class PlannerGroupList : System.Collections.Generic.IList<PlannerGroup>, IList, INotifyCollectionChanged
    {
        /// <summary>
        /// Backing store for every member; each mutation updates it first and only then notifies
        /// listeners.
        /// </summary>
        private List<PlannerGroup> m_wrapped;
        public PlannerGroupList(Planner Planner)
        {
            m_wrapped = new List<PlannerGroup>();
        }
        public PlannerGroupList()
        {
            m_wrapped = new List<PlannerGroup>();
        }
        // Support event handling
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Handlers run synchronously, and only when at least one is attached, so a handler that
        /// reads the list sees the state after the change.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        // IList
        public void CopyTo(Array array, int index)
        {
            ((ICollection)m_wrapped).CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// The list itself is the lock object for callers that synchronize on SyncRoot.
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Setting through the non-generic indexer rejects anything that is not a PlannerGroup and
        /// goes through the typed indexer, which raises CollectionChanged.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return m_wrapped[index];
            }
            set
            {
                PlannerGroup Pos = value as PlannerGroup;
                if (Pos == null)
                {
                    throw new ArgumentException();
                }
                this[index] = Pos;
            }
        }
        /// <summary>
        /// Returns the new item's position: with 3 groups present, the added one lands at index 3.
        /// A value that is not a PlannerGroup throws ArgumentException and leaves the list
        /// unchanged.
        /// </summary>
        public int Add(object value)
        {
            PlannerGroup Group = value as PlannerGroup;
            if (Group == null)
            {
                throw new ArgumentException("value");
            }
            this.Add(Group);
            return this.Count - 1;
        }
        /// <summary>
        /// Only null throws here; a non-null value of another type returns false.
        /// </summary>
        public bool Contains(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return value is PlannerGroup && this.Contains((PlannerGroup)value);
        }
        /// <summary>
        /// A value of another type becomes null through the cast, so the typed overload throws
        /// ArgumentNullException rather than returning -1.
        /// </summary>
        public int IndexOf(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return this.IndexOf(value as PlannerGroup);
        }
        /// <summary>
        /// As with IndexOf, a value of another type is turned into null and rejected by the typed
        /// Insert.
        /// </summary>
        public void Insert(int index, object value)
        {
            this.Insert(index, value as PlannerGroup);
        }

        /// <summary>
        /// A value of another type is turned into null, so the typed Remove throws instead of
        /// returning quietly.
        /// </summary>
        public void Remove(object value)
        {
            this.Remove(value as PlannerGroup);
        }
        // IList<PlannerGroup>
        public int IndexOf(PlannerGroup item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return m_wrapped.IndexOf(item);
        }
        public void Insert(int index, PlannerGroup item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // List.Insert rejects an index outside 0..Count before any event is raised.
            m_wrapped.Insert(index, item);
            this.OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add,
                    item,
                    index));
        }
        public void RemoveAt(int index)
        {
            // The old item is read before removal so the Remove event can report it; an
            // out-of-range index throws here, before any change.
            PlannerGroup oldPos = m_wrapped[index];
            m_wrapped.RemoveAt(index);
            this.OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove,
                    oldPos,
                    index));
        }
        public PlannerGroup this[int index]
        {
            get
            {
                return m_wrapped[index];
            }
            set
            {
                // Assigning the reference already stored is a no-op with no event. Since stored
                // entries are never null, assigning null always passes this check and is then
                // rejected.
                if (m_wrapped[index] != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    PlannerGroup oldGroup = m_wrapped[index];
                    m_wrapped[index] = value;
                    this.OnCollectionChanged(
                        new NotifyCollectionChangedEventArgs(
                            NotifyCollectionChangedAction.Replace,
                            value,
                            oldGroup,
                            index));
                }
            }
        }
            // ICollection<PlannerGroup>
        public void Add(PlannerGroup item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            m_wrapped.Add(item);
            // Count is read after the add, so the reported index is the new item's slot.
            this.OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add,
                    item,
                    this.Count - 1));
        }
        public void Clear()
        {
            m_wrapped.Clear();
            // Reset carries no items, so listeners must re-read the whole list.
            this.OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
        }
        public bool Contains(PlannerGroup item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return m_wrapped.Contains(item);
        }
        public void CopyTo(PlannerGroup[] array, int arrayIndex)
        {
            m_wrapped.CopyTo(array, arrayIndex);
        }
        public int Count
        {
            get { return m_wrapped.Count; }
        }
        public bool Remove(PlannerGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException();
            }
            int index = m_wrapped.IndexOf(group);
            // A group that is not in the list returns false without raising an event.
            if (index > -1)
            {
                m_wrapped.RemoveAt(index);
                this.OnCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove,
                        group,
                        index));
                return true;
            }
            return false;
        }
    
    
        // IEnumerable<PlannerGroup>
        public IEnumerator<PlannerGroup> GetEnumerator()
        {
            // The enumerator comes straight from List, so changing the list while enumerating
            // throws InvalidOperationException on the next step.
            return m_wrapped.GetEnumerator();
        }
   

        // IEnumerable
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_wrapped.GetEnumerator();
        }
   
    }
}
