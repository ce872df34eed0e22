/*
 * Holds an ordered list of PlannerPosition items in a private List and raises CollectionChanged
 * after each change so bound views can follow it. The typed Add, Insert, Remove, RemoveAt and
 * indexer setter report Add, Remove or Replace with the affected index, while Clear reports Reset.
 * The non-generic IList members forward to the typed ones and so share their events and null
 * checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;

namespace VallaNix
{
    /// <summary>
    /// 프로그램에서 표현해야 하는 Positions을 정의하고 처리하는 IList<PlannerPosition>
    /// </summary>
    public class PlannerPositionList : IList<PlannerPosition>, IList, INotifyCollectionChanged
    {
        private List<PlannerPosition> _positions;
        public PlannerPositionList()
        {
            _positions = new List<PlannerPosition>();
        }
        public PlannerPositionList(IPlanner Planner)
        {
            _positions = new List<PlannerPosition>();
        }
        #region ICollection<PlannerPosition> 멤버


        public void CopyTo(PlannerPosition[] array, int arrayIndex)
        {
            _positions.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _positions.Count; }
        }

        /// <summary>
        /// Finds the first equal item, removes it and reports its old index; in [A, B, A],
        /// Remove(A) removes index 0 and the event carries 0. When the item is absent, it returns
        /// false and raises no event.
        /// </summary>
        public bool Remove(PlannerPosition position)
        {
            if (position == null) { throw new ArgumentNullException(); }

            int index = _positions.IndexOf(position);
            if (index > -1)
            {
                _positions.RemoveAt(index);
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, position, index));
                return true;
            }
            return false;
        }
        #endregion

        #region IList<PlannerPosition> 멤버

        public int IndexOf(PlannerPosition item)
        {
            if (item == null) { throw new ArgumentNullException("item"); }
            return _positions.IndexOf(item);
        }

        public void Insert(int index, PlannerPosition item)
        {
            if (item == null) { throw new ArgumentNullException("item"); }

            _positions.Insert(index, item);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal because the Remove event must carry the removed
            // element.
            PlannerPosition item = _positions[index];
            _positions.RemoveAt(index);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        /// <summary>
        /// 특정 순서에 있는 Position을 가져온다.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public PlannerPosition this[int index]
        {
            get
            {
                return _positions[index];
            }
            set
            {
                // When != is false for the new value, no event is raised and the null check is
                // skipped.
                if (_positions[index] != value) {
                    if (value == null) { throw new ArgumentNullException("value"); }

                    PlannerPosition oldItem = _positions[index];
                    _positions[index] = value;
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
                }
            }
        }
        #endregion
      
        public void Add(PlannerPosition item)
        {
            if (item == null) { throw new ArgumentNullException("item"); }

            _positions.Add(item);
            // After appending, Count - 1 is the new item's index: with 3 items, the item goes to
            // index 3 and the event reports 3.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1));
        }

        public void Clear()
        {
            _positions.Clear();
            // Reset is used because a cleared list has no single item or index to report.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(PlannerPosition item)
        {
            if (item == null) { throw new ArgumentNullException("value"); }

            return _positions.Contains(item);
        }

        #region IEnumerable<PlannerPosition> 멤버

        public IEnumerator<PlannerPosition> GetEnumerator()
        {
            return _positions.GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged 멤버

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region IEnumerable 멤버

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _positions.GetEnumerator();
        }

        #endregion

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The event is null when nobody has subscribed, so it is checked before invoking.
            if (CollectionChanged != null) { CollectionChanged(this, e); }
        }

        #region IList 멤버
        public void CopyTo(Array array, int index)
        {
            ((ICollection)_positions).CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // Returns the list itself as the lock object; the class takes no locks of its own.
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
        /// The setter goes through the typed indexer, which raises CollectionChanged.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return _positions[index];
            }
            set
            {
                // Null and other types are rejected with ArgumentException before the typed setter
                // runs.
                if (!(value is PlannerPosition)) { throw new ArgumentException(); }
                this[index] = (PlannerPosition)value;
            }
        }

        public int Add(object value)
        {
            if (!(value is PlannerPosition)) { throw new ArgumentException("value"); }

            Add((PlannerPosition)value);
            // The typed Add appends, so Count - 1 is the index of the value just added.
            return Count - 1;
        }

        public bool Contains(object value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }

            // A value of another type gives false instead of an exception.
            return value is PlannerPosition && Contains((PlannerPosition)value);
        }

        public int IndexOf(object value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }

            // A value of another type becomes null through as, so the typed IndexOf throws
            // ArgumentNullException instead of returning -1.
            return IndexOf(value as PlannerPosition);
        }

        public void Insert(int index, object value)
        {
            // A null or wrong-typed value becomes null here, so the typed Insert throws
            // ArgumentNullException.
            Insert(index, value as PlannerPosition);
        }

        public void Remove(object value)
        {
            // A null or wrong-typed value reaches the typed Remove as null and throws
            // ArgumentNullException; the bool result is not returned.
            Remove(value as PlannerPosition);
        }

        #endregion
    }
}
