/*
 * A start and end date pair, both defaulting to today, and a nested collection that wraps a List
 * of these pairs and raises CollectionChanged for every add, insert, remove, replace and clear.
 * The collection implements both the generic ICollection and the non-generic IList. Its
 * non-generic members convert their argument and forward to the typed members, so null checks and
 * events live in one place. Null items are rejected, and reads and CopyTo raise no event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace VallaNix
{
    public class SEDate
    {
        /// <summary>
        /// Each change goes through the typed members below, so each one raises CollectionChanged
        /// after the list has changed, with the affected item and index.
        /// </summary>
        public class SEDateCollection : ICollection<SEDate>, System.Collections.IList
        {
            private List<SEDate> _seDates;

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public SEDateCollection()
            {
                _seDates = new List<SEDate>();
            }

            public SEDateCollection(Planner Planner)
            {
                _seDates = new List<SEDate>();
            }

            #region IEnumerable<SEDate> Implementation
            public void CopyTo(System.Array array, int index)
            {
                ((System.Collections.ICollection)_seDates).CopyTo(array, index);
            }

            public bool IsSynchronized
            {
                get { return false; }
            }

            /// <summary>
            /// SyncRoot is the collection itself, and IsSynchronized reports false; the class does
            /// no locking of its own.
            /// </summary>
            public object SyncRoot
            {
                get { return this; }
            }

            public System.Collections.Generic.IEnumerator<SEDate> GetEnumerator()
            {
                return _seDates.GetEnumerator();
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
            /// The non-generic setter rejects non-SEDate values and goes through the typed indexer,
            /// which raises the change event.
            /// </summary>
            object System.Collections.IList.this[int index]
            {
                get
                {
                    return _seDates[index];
                }
                set
                {
                    SEDate sedate = value as SEDate;
                    if (sedate == null)
                    {
                        throw new ArgumentException();
                    }
                    this[index] = sedate;
                }
            }

            /// <summary>
            /// A null or non-SEDate value throws ArgumentException. The return value is the new
            /// item's index, which is the last one: adding to a three-item collection returns 3.
            /// </summary>
            public int Add(object value)
            {
                SEDate se = value as SEDate;
                if (se == null)
                {
                    throw new ArgumentException("value");
                }
                this.Add(se);
                return this.Count - 1;
            }

            /// <summary>
            /// A null value throws, but a value of another type returns false instead of throwing.
            /// </summary>
            public bool Contains(object value)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                return value is SEDate && this.Contains((SEDate)value);
            }

            /// <summary>
            /// A value that is not an SEDate turns into null, and the typed IndexOf then throws
            /// ArgumentNullException for it.
            /// </summary>
            public int IndexOf(object value)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                return this.IndexOf(value as SEDate);
            }

            /// <summary>
            /// As with IndexOf, a value that is not an SEDate becomes null and is rejected by the
            /// typed overload; Remove below discards the typed result.
            /// </summary>
            public void Insert(int index, object value)
            {
                this.Insert(index, value as SEDate);
            }

            public void Remove(object value)
            {
                this.Remove(value as SEDate);
            }

            public int IndexOf(SEDate item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");

                }
                return _seDates.IndexOf(item);
            }

            /// <summary>
            /// As with List.Insert, index may equal Count, which appends; the event reports the
            /// index used.
            /// </summary>
            public void Insert(int index, SEDate item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                _seDates.Insert(index, item);
                this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            }

            /// <summary>
            /// The item is read before removal so the Remove event can carry it; an out-of-range
            /// index throws before anything changes.
            /// </summary>
            public void RemoveAt(int index)
            {
                SEDate item = _seDates[index];
                _seDates.RemoveAt(index);
                this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }

            /// <summary>
            /// The setter compares references, so assigning the same instance is a no-op with no
            /// event, and a new item raises Replace with both the new and the old item.
            /// </summary>
            public SEDate this[int index]
            {
                get
                {
                    return _seDates[index];
                }
                set
                {
                    if (_seDates[index] != value)
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException("value");
                        }
                        SEDate oldItem = _seDates[index];
                        _seDates[index] = value;
                        this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
                    }
                }
            }

            public void Add(SEDate item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                _seDates.Add(item);
                // After the append, Count - 1 is the new item's index, which is what the event
                // reports.
                this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1));
            }

            public void Clear()
            {
                _seDates.Clear();
                // Reset lists no removed items, and it is raised even when the collection was
                // already empty.
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            public bool Contains(SEDate item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("value");
                }
                return _seDates.Contains(item);
            }

            public void CopyTo(SEDate[] array, int arrayIndex)
            {
                _seDates.CopyTo(array, arrayIndex);
            }

            public int Count
            {
                get { return _seDates.Count; }
            }

            /// <summary>
            /// Removes the first entry that List.IndexOf matches; an item that is not present
            /// returns false and raises no event.
            /// </summary>
            public bool Remove(SEDate SEDate)
            {
                if (SEDate == null)
                {
                    throw new ArgumentNullException();
                }

                int index = _seDates.IndexOf(SEDate);
                if (index > -1)
                {
                    _seDates.RemoveAt(index);
                    this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, SEDate, index));
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Nothing is raised when no handler is attached.
            /// </summary>
            private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, e);
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _seDates.GetEnumerator();
            }
            #endregion
        }

        /// <summary>
        /// Both dates take DateTime.Today when the object is created, and nothing here keeps
        /// EndDate on or after StartDate.
        /// </summary>
        private DateTime _startDate = DateTime.Today;
        private DateTime _endDate = DateTime.Today;

        public SEDate()
        {
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
    }
}
