/*
 * Keeps planner items in a private List and exposes it through both generic and non-generic IList,
 * raising CollectionChanged after each change to the list. Adding, inserting or removing an item
 * raises an event carrying its index, replacing one raises Replace, and clearing raises Reset.
 * Non-generic members cast their argument and forward to the typed members, which reject null.
 * When the list is built with a planner, Add and Add(object) set each item's Owner and may fill in
 * its Style from the planner's ItemStyle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace VallaNix
{
    public class PlannerItemList : IList <PlannerItem>, IList, INotifyCollectionChanged
    {
        //This is a implementation of the IList<PlannerItem>

        #region Private fields
        private List<PlannerItem> _plannerItems;
        /// <summary>
        /// Null when the parameterless constructor was used; Add then leaves Owner and Style
        /// untouched.
        /// </summary>
        private IPlanner _owner;
        #endregion

        #region Constructor, IList implementation, and CollectionChanged
        public PlannerItemList()
        {
            this._plannerItems = new List<PlannerItem>();
        }

        public PlannerItemList(IPlanner Planner)
        {
            this._owner = Planner;
            this._plannerItems = new List<PlannerItem>();
        }

        #region ICollection
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this._plannerItems).CopyTo(array, index);
        }

        public Boolean IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Locking uses the list itself, not the inner List.
        /// </summary>
        public Object SyncRoot
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region IList
        public Boolean IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public Boolean IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A replacement through the non-generic indexer goes through the typed indexer, which raises
        /// CollectionChanged.
        /// </summary>
        Object IList.this[int index]
        {
            get
            {
                return this._plannerItems[index];
            }
            // Any value that is not a PlannerItem, null included, throws ArgumentException before
            // the list is touched.
            set
            {
                var Item = value as PlannerItem;
                if (Item == null)
                {
                    throw new ArgumentException();
                }

                this[index] = Item;
            }
        }
        /// <summary>
        /// Returns the appended index: with three items already present, the new one lands at 3 and
        /// 3 is returned.
        /// </summary>
        public Int32 Add(Object value)
        {
            var Item = value as PlannerItem;
            if (Item == null)
            {
                throw new ArgumentException("value");
            }

            Add(Item);
            return this.Count - 1;
        }

        /// <summary>
        /// A non-null value of another type returns false instead of throwing.
        /// </summary>
        public Boolean Contains(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return value is PlannerItem && Contains((PlannerItem)value);
        }

        /// <summary>
        /// A value of another type becomes null through the cast, so the typed IndexOf throws
        /// ArgumentNullException.
        /// </summary>
        public Int32 IndexOf(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return IndexOf(value as PlannerItem);
        }

        /// <summary>
        /// A value of another type becomes null here, so the typed Insert throws
        /// ArgumentNullException.
        /// </summary>
        public void Insert(Int32 index, Object value)
        {
            Insert(index, value as PlannerItem);
        }

        /// <summary>
        /// A value of another type becomes null here, so the typed Remove throws
        /// ArgumentNullException.
        /// </summary>
        public void Remove(Object value)
        {
            Remove(value as PlannerItem);
        }

        public Int32 IndexOf(PlannerItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return this._plannerItems.IndexOf(item);
        }

        /// <summary>
        /// The Add event carries the given index. Unlike Add, this sets neither Owner nor Style.
        /// </summary>
        public void Insert(int index, PlannerItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            this._plannerItems.Insert(index, item);

            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(Int32 index)
        {
            // The item is read before removal so the Remove event can carry it; an out-of-range
            // index throws here, before any change.
            var oldItem = this._plannerItems[index];
            this._plannerItems.RemoveAt(index);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem, index));
        }

        public PlannerItem this[int index]
        {
            get
            {
                // A negative index yields null instead of throwing, but an index at or past Count
                // still throws.
                if (index >= 0)
                {
                    return this._plannerItems[index];
                }
                return null;
            }
            set
            {
                //Do not trigger any logic if the
                //same item is set for the same index.
                if (this._plannerItems[index] != value)
                {
                    // The null check runs only after the comparison, so an out-of-range index
                    // throws first.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    var oldItem = this._plannerItems[index];
                    this._plannerItems[index] = value;
                    // The Replace event carries both the new item and the old one.
                    this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
                }
            }
        }
        #endregion

        #region ICollection<T>
        /// <summary>
        /// The event index is Count - 1 read after the append: the first item into an empty list
        /// reports 0.
        /// </summary>
        public void Add(PlannerItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Owner is set only when the list has a planner, and the planner's style is copied
            // only if the item has none.
            if (this._owner != null)
            {
                item.Owner = _owner;

                if (this._owner.ItemStyle != null && item.Style == null)
                    item.Style = this._owner.ItemStyle;
            }

            this._plannerItems.Add(item);
            
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1));
        }

        /// <summary>
        /// Reset carries no items, so listeners must re-read the whole list.
        /// </summary>
        public void Clear()
        {
            this._plannerItems.Clear();

            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(PlannerItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("value");
            }

            return this._plannerItems.Contains(item);
        }

        public void CopyTo(PlannerItem[] array, int arrayIndex)
        {
            this._plannerItems.CopyTo(array, arrayIndex);
        }

        public Int32 Count
        {
            get
            {
                return this._plannerItems.Count;
            }
        }

        #endregion

        #region CollectionChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

        #region IEnumerable<T>
        public IEnumerator<PlannerItem> GetEnumerator()
        {
            return this._plannerItems.GetEnumerator();
        }
        #endregion

        #region IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._plannerItems.GetEnumerator();
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Only the first occurrence is removed; when the item is absent, false is returned and no
        /// event is raised.
        /// </summary>
        public Boolean Remove(PlannerItem plannerItem)
        {
            if (plannerItem == null)
            {
                throw new ArgumentNullException();
            }

            var Index = this._plannerItems.IndexOf(plannerItem);
            if (Index > -1)
            {
                this._plannerItems.RemoveAt(Index);
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, plannerItem, Index));
                return true;
            }

            return false;
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Handlers run synchronously, after the inner list has already changed, so they see the
        /// new state.
        /// </summary>
        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }
#endregion
    }
}
