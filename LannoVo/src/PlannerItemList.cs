/*
 * Keeps PlannerItem objects in a private List and exposes them through both the generic and the
 * non-generic list interfaces. It raises CollectionChanged after every change so that bound views
 * can follow it. The object-typed members cast their argument and forward it to the typed members,
 * which reject null, so the list never holds a null entry. When the list was built with a planner,
 * Add attaches each item to that planner and gives it the planner's default style if it has none;
 * Insert and the indexer setter do neither. Events fire only after the inner list has changed, so
 * handlers see the new state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Collections;
using System.Windows.Printing;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace LannoVo
{
    /// <summary>
    /// Duplicates are allowed, because neither Add nor Insert checks whether the item is already
    /// present.
    /// </summary>
    public class PlannerItemList : ICollection, IEnumerable, IList, INotifyCollectionChanged, IList<PlannerItem>
    {
        private List<PlannerItem> FItems;
        /// <summary>
        /// Planner that Add passes to SetOwner and reads ItemStyle from; it stays null after the
        /// parameterless constructor, and then Add does neither.
        /// </summary>
        private IPlanner FPlanner;

        public PlannerItemList()
            : base()
        {
            FItems = new List<PlannerItem>();
        }

        public PlannerItemList(IPlanner Planner)
            : base()
        {
            FPlanner = Planner;
            FItems = new List<PlannerItem>();
        }

        /// <summary>
        /// Backing delegate for CollectionChanged; the add and remove accessors are marked
        /// Synchronized, so combining or removing handlers locks on the instance.
        /// </summary>
        private NotifyCollectionChangedEventHandler m_eventHandler;
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { m_eventHandler += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { m_eventHandler -= value; }
        }

        /// <summary>
        /// Calls the handlers synchronously on the calling thread, and does nothing when no handler
        /// is subscribed.
        /// </summary>
        private void DoCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (m_eventHandler != null)
                m_eventHandler(this, e);
        }

        /// <summary>
        /// Goes through the inner list's non-generic ICollection.CopyTo, so the target can be any
        /// compatible array type, such as object[].
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.FItems).CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the list itself, so callers that lock on SyncRoot share one lock with the
        /// Synchronized event accessors.
        /// </summary>
        public Object SyncRoot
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
        /// The setter goes through the typed indexer, which raises the Replace notification. It
        /// neither sets an owner nor applies a style.
        /// </summary>
        Object IList.this[int index]
        {
            get
            {
                return this.FItems[index];
            }
            set
            {
                PlannerItem item = value as PlannerItem;
                if (item == null)
                    throw new ArgumentException();

                this[index] = item;
            }
        }

        /// <summary>
        /// The item is appended, so the returned index is the old Count; with three items the new
        /// one lands at index 3 and 3 is returned.
        /// </summary>
        public int Add(Object value)
        {
            PlannerItem item = value as PlannerItem;
            if (item == null)
                throw new ArgumentException("value");
            this.Add(item);
            return this.Count - 1;
        }

        /// <summary>
        /// A non-null value of another type gives false rather than an exception; only null throws.
        /// </summary>
        public Boolean Contains(Object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return value is PlannerItem && Contains((PlannerItem)value);
        }

        /// <summary>
        /// A value of another type becomes null through the as cast, so the typed overload throws
        /// ArgumentNullException for it.
        /// </summary>
        public Int32 IndexOf(Object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return IndexOf(value as PlannerItem);
        }

        /// <summary>
        /// As with IndexOf, a value that is not a PlannerItem ends in ArgumentNullException from
        /// the typed overload.
        /// </summary>
        public void Insert(Int32 index, Object value)
        {
            this.Insert(index, value as PlannerItem);
        }

        /// <summary>
        /// A value that is not a PlannerItem throws ArgumentNullException instead of being ignored.
        /// </summary>
        public void Remove(Object value)
        {
            this.Remove(value as PlannerItem);
        }

        #region IList<PlannerItem> Members

        public int IndexOf(PlannerItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            return this.FItems.IndexOf(item);
        }

        /// <summary>
        /// Unlike Add, the item is neither attached to the planner nor given its default style; the
        /// index may range from 0 to Count, and the inner list throws outside that range before any
        /// event is raised.
        /// </summary>
        public void Insert(int index, PlannerItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this.FItems.Insert(index, item);
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the Remove event can report it together with its
            // former index.
            PlannerItem item = this.FItems[index];
            this.FItems.RemoveAt(index);
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        #endregion

        #region IList<PlannerItem> Members

        public PlannerItem this[int index]
        {
            get
            {
                // A negative index returns null instead of throwing, while an index at or past
                // Count still throws from the inner list.
                if (index < 0)
                    return null;

                return this.FItems[index];
            }
            set
            {
                // Assigning the item already stored in that slot changes nothing and raises no
                // event. Since the list holds no nulls, a null value always differs from the
                // stored item and so reaches the null check below.
                if (this.FItems[index] != value)
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    PlannerItem oldItem = this.FItems[index];
                    this.FItems[index] = value;
                    this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
                }
            }
        }

        #endregion

        #region ICollection<PlannerItem> Members

        public void Add(PlannerItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Owner and style are set before the item enters the list, so Add-event handlers see
            // it already attached. Example: with planner style S, an item without a style gets S,
            // and an item with its own style keeps it.
            if (FPlanner != null)
            {
                item.SetOwner(FPlanner);
                if ((FPlanner.ItemStyle != null) && (item.Style == null))
                    item.Style = FPlanner.ItemStyle;
            }

            this.FItems.Add(item);
            // Count is read after appending, so Count - 1 is the new item's index.
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1));
        }

        public void Clear()
        {
            this.FItems.Clear();
            // Reset carries no list of removed items, so handlers have to re-read the whole list.
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(PlannerItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            return this.FItems.Contains(item);
        }

        public void CopyTo(PlannerItem[] array, int arrayIndex)
        {
            this.FItems.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.FItems.Count; }
        }

        /// <summary>
        /// Only the first match is removed when an item was added more than once; if the item is
        /// absent, the method returns false and raises no event.
        /// </summary>
        public bool Remove(PlannerItem plannerItem)
        {
            if (plannerItem == null)
                throw new ArgumentNullException();
            int index = this.FItems.IndexOf(plannerItem);
            if (index > -1)
            {
                this.FItems.RemoveAt(index);
                this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, plannerItem, index));
                return true;
            }
            else
                return false;
        }

        #endregion

        #region IEnumerable<PlannerItem> Members

        /// <summary>
        /// The inner list's enumerator throws InvalidOperationException if the list is changed
        /// while it is being enumerated.
        /// </summary>
        public IEnumerator<PlannerItem> GetEnumerator()
        {
            return this.FItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.FItems.GetEnumerator();
        }

        #endregion
    }
}
