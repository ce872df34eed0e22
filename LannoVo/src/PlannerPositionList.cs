/*
 * Defines a plain position record with ID, Name and Size, and an observable list that stores such
 * positions. PlannerPositionList keeps them in a private List and forwards the object-typed IList
 * members to the typed ones after a cast. It raises CollectionChanged after each Add, Insert,
 * Remove, RemoveAt, replacement or Clear. The typed members reject null, so the list never
 * contains a null entry, while the same position may be added more than once. Add stores a
 * position exactly as given, without attaching an owner or applying a style.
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
    /// Holds no logic of its own: ID and Name start as empty strings and Size starts as 0. Every
    /// setter stores its value unchecked, including null strings or negative sizes.
    /// </summary>
    public class PlannerPosition
    {
        private int FSize;
        private IPlanner FOwner;
        private string FID = string.Empty;
        private string FName = string.Empty;

        public PlannerPosition()
        {

        }

        public PlannerPosition(IPlanner Owner)
            : this()
        {
            FOwner = Owner;
        }

        public string ID
        {
            get
            {
                return FID;
            }
            set
            {
                FID = value;
            }
        }

        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        public int Size
        {
            get
            {
                return FSize;
            }
            set
            {
                FSize = value;
            }
        }
    }

    public class PlannerPositionList : ICollection, IEnumerable, IList, INotifyCollectionChanged, IList<PlannerPosition>
    {
        private List<PlannerPosition> FItems;

        public PlannerPositionList()
            : base()
        {
            FItems = new List<PlannerPosition>();
        }

        public PlannerPositionList(IPlanner Planner)
            : base()
        {
            FItems = new List<PlannerPosition>();
        }

        /// <summary>
        /// Delegate field behind CollectionChanged; the accessors are Synchronized, so adding and
        /// removing handlers lock on the instance.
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
        /// Invokes the handlers in order on the calling thread, and does nothing when none are
        /// subscribed.
        /// </summary>
        private void DoCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (m_eventHandler != null)
                m_eventHandler(this, e);
        }

        /// <summary>
        /// Uses the inner list's non-generic CopyTo, so an object[] or another compatible array
        /// type can be the target; an incompatible array makes the inner list throw.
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
        /// Returns the list itself rather than a private object, so external locks on SyncRoot and
        /// the Synchronized event accessors contend for one lock.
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
        /// The setter passes the position to the typed indexer, which raises the Replace
        /// notification.
        /// </summary>
        Object IList.this[int index]
        {
            get
            {
                return this.FItems[index];
            }
            set
            {
                PlannerPosition item = value as PlannerPosition;
                if (item == null)
                    throw new ArgumentException();

                this[index] = item;
            }
        }

        /// <summary>
        /// Returns the new position's index, which equals the old Count: adding to an empty list
        /// returns 0.
        /// </summary>
        public int Add(Object value)
        {
            PlannerPosition item = value as PlannerPosition;
            if (item == null)
                throw new ArgumentException("value");
            this.Add(item);
            return this.Count - 1;
        }

        /// <summary>
        /// Gives false for non-null values of other types; only null throws.
        /// </summary>
        public Boolean Contains(Object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return value is PlannerPosition && Contains((PlannerPosition)value);
        }

        /// <summary>
        /// A value of another type becomes null through the as cast, and the typed overload then
        /// throws ArgumentNullException.
        /// </summary>
        public Int32 IndexOf(Object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return IndexOf(value as PlannerPosition);
        }

        /// <summary>
        /// As with IndexOf, anything that is not a PlannerPosition ends in ArgumentNullException.
        /// </summary>
        public void Insert(Int32 index, Object value)
        {
            this.Insert(index, value as PlannerPosition);
        }

        /// <summary>
        /// A value that is not a PlannerPosition throws instead of being ignored.
        /// </summary>
        public void Remove(Object value)
        {
            this.Remove(value as PlannerPosition);
        }

        #region IList<PlannerPosition> Members

        public int IndexOf(PlannerPosition item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            return this.FItems.IndexOf(item);
        }

        /// <summary>
        /// The index may range from 0 to Count, where Count appends; outside that range the inner
        /// list throws before any event is raised.
        /// </summary>
        public void Insert(int index, PlannerPosition item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this.FItems.Insert(index, item);
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(int index)
        {
            // The position is read first so the Remove event can report it together with its
            // former index.
            PlannerPosition item = this.FItems[index];
            this.FItems.RemoveAt(index);
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        #endregion

        #region IList<PlannerPosition> Members

        public PlannerPosition this[int index]
        {
            get
            {
                // There is no guard here, so any index outside 0 to Count - 1, negative ones
                // included, throws ArgumentOutOfRangeException from the inner list.
                return this.FItems[index];
            }
            set
            {
                // Storing the same position again changes nothing and raises nothing. A null value
                // always differs from the stored non-null entry, so it reaches the check below and
                // throws.
                if (this.FItems[index] != value)
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    PlannerPosition oldItem = this.FItems[index];
                    this.FItems[index] = value;
                    this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
                }
            }
        }

        #endregion

        #region ICollection<PlannerPosition> Members

        /// <summary>
        /// The position is appended as is, with no owner or default style applied.
        /// </summary>
        public void Add(PlannerPosition item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            this.FItems.Add(item);
            // Count is read after appending, so Count - 1 is the new position's index; with two
            // positions already present, the event reports index 2.
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1));
        }

        public void Clear()
        {
            this.FItems.Clear();
            // Reset names no removed positions, so listeners must rebuild from the list's current
            // contents.
            this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(PlannerPosition item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            return this.FItems.Contains(item);
        }

        public void CopyTo(PlannerPosition[] array, int arrayIndex)
        {
            this.FItems.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.FItems.Count; }
        }

        /// <summary>
        /// When a position appears more than once, only the first match is removed; when it is
        /// absent, the method returns false and no event fires.
        /// </summary>
        public bool Remove(PlannerPosition position)
        {
            if (position == null)
                throw new ArgumentNullException();
            int index = this.FItems.IndexOf(position);
            if (index > -1)
            {
                this.FItems.RemoveAt(index);
                this.DoCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, position, index));
                return true;
            }
            else
                return false;
        }

        #endregion

        #region IEnumerable<PlannerPosition> Members

        /// <summary>
        /// The inner list's enumerator throws InvalidOperationException if the list is changed
        /// while it is being enumerated.
        /// </summary>
        public IEnumerator<PlannerPosition> GetEnumerator()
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
