/*
 * Holds a start and end date pair and a nested collection of such pairs. The collection wraps a
 * private List and raises CollectionChanged after every add, insert, replace, single remove and
 * clear, passing the affected item and its index. The non-generic IList members cast their
 * argument to SEDate and hand it to the typed members, so checks and notifications live in one
 * place. Null items are rejected on every write path, so the list never holds null.
 */
namespace LannoVo
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.Specialized;
 
  public class SEDate
  {
    /// <summary>
    /// Field initializers run on each construction, so a new instance starts and ends at midnight
    /// of the day it was created. The setters store any value and do not keep StartDate before
    /// EndDate.
    /// </summary>
    private DateTime _StartDate = DateTime.Today;
    private DateTime _EndDate = DateTime.Today;
 
    public SEDate()
    {
    }
 
    public DateTime StartDate
    {
      get { return _StartDate; }
      set { _StartDate = value; }
    }
 
    public DateTime EndDate
    {
      get { return _EndDate; }
      set { _EndDate = value; }
    }
 
    public class SEDateCollection : ICollection, IEnumerable, IList, ICollection<SEDate>, IEnumerable<SEDate>
    {
      private List<SEDate> _items;
      public SEDateCollection()
      {
        _items = new List<SEDate>();
      }
      public SEDateCollection(Planner Planner)
      {
        _items = new List<SEDate>();
       
      }
 
      public event NotifyCollectionChangedEventHandler CollectionChanged;
      
      /// <summary>
      /// Casts to ICollection to reach the List's Array-typed CopyTo overload.
      /// </summary>
      public void CopyTo(Array array, int index)
      {
        ((ICollection)_items).CopyTo(array, index);
      }
 
      public bool IsSynchronized
      {
        get { return false; }
      }
 
      /// <summary>
      /// The collection itself is the lock object, and IsSynchronized reports false, so the
      /// collection does no locking of its own.
      /// </summary>
      public object SyncRoot
      {
        get { return this; }
      }
 
      public IEnumerator<SEDate> GetEnumerator()
      {
        return (IEnumerator<SEDate>)_items.GetEnumerator();
      }
 
      public bool IsFixedSize
      {
        get { return false; }
      }
 
      public bool IsReadOnly
      {
        get { return false; }
      }
 
      #region IList Members
      object IList.this[int index]
      {
        get
        {
          return _items[index];
        }
        set
        {
          // Setting through the non-generic indexer goes through the typed indexer, which raises
          // CollectionChanged.
          SEDate _SEDate = value as SEDate;
          if (_SEDate == null)
            throw new ArgumentException();
          this[index] = _SEDate;
        }
      }
 
      /// <summary>
      /// Delegates to the typed Add and returns Count - 1, the index just appended. For example,
      /// adding to a collection of 2 items returns 2.
      /// </summary>
      public int Add(object value)
      {
        SEDate _SEDate = value as SEDate;
        if (_SEDate == null)
        {
          throw new ArgumentException("value");
        }
        Add(_SEDate);
        return this.Count - 1;
      }
 
      /// <summary>
      /// A non-null value of another type returns false instead of throwing, unlike IndexOf, Insert
      /// and Remove below.
      /// </summary>
      public bool Contains(object value)
      {
        if (value == null)
          throw new ArgumentNullException("value");
        return value is SEDate && Contains((SEDate)value);
      }
 
      public int IndexOf(object value)
      {
        if (value == null)
          throw new ArgumentNullException("value");
        // The as-cast turns a value of another type into null, so the typed overload throws
        // ArgumentNullException for it.
        return IndexOf(value as SEDate);
      }
 
      public void Insert(int index, object value)
      {
        // Same as-cast pattern: a value of another type reaches the typed Insert as null and
        // throws ArgumentNullException.
        Insert(index, value as SEDate);
      }
 
      public void Remove(object value)
      {
        // A value of another type becomes null here, so the typed Remove throws rather than
        // returning false.
        Remove(value as SEDate);
      }
 
      #endregion
 
      #region IList<SEDate> Members
 
      public int IndexOf(SEDate item)
      {
        if (item == null)
          throw new ArgumentNullException("item");
        return _items.IndexOf(item);
      }
 
      public void Insert(int index, SEDate item)
      {
        if (item == null)
          throw new ArgumentNullException("item");
        _items.Insert(index, item);
        // The event is raised after the item is in the list and carries the insertion index.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
      }
 
      public void RemoveAt(int index)
      {
        // Reads the item before removing it, so the Remove event can report it. An out-of-range
        // index throws here, before anything changes.
        SEDate SEDate = _items[index];
        _items.RemoveAt(index);
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, SEDate, index));
      }
 
      public SEDate this[int index]
      {
        get
        {
          return _items[index];
        }
        set
        {
          // Compares by reference, so assigning the same instance raises no event. Stored items
          // are never null, so a null value passes this test and then throws.
          if (_items[index] != value)
          {
            if (value == null)
              throw new ArgumentNullException("value");
            SEDate oldItem = _items[index];
            _items[index] = value;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
          }
        }
      }
      #endregion
 
      #region ICollection<SEDate> Members
 
      public void Add(SEDate item)
      {
        if (item == null)
        {
          throw new ArgumentNullException("item");
        }
        _items.Add(item);
        // Count - 1 is read after appending, so it is the new item's index.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, this.Count - 1));
      }
 
      public void Clear()
      {
        _items.Clear();
        // Reset carries no items and is raised even when the list was already empty.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }
 
      public bool Contains(SEDate item)
      {
        if (item == null)
        {
          throw new ArgumentNullException("item");
        }
        return _items.Contains(item);
      }
 
      public void CopyTo(SEDate[] array, int arrayIndex)
      {
        _items.CopyTo(array, arrayIndex);
      }
 
      public int Count
      {
        get { return _items.Count; }
      }
 
      public bool Remove(SEDate SEDate)
      {
        if (SEDate == null)
        {
          throw new ArgumentNullException();
        }
        // Finds only the first occurrence, so an instance added twice leaves one copy behind. A
        // missing item returns false and raises no event.
        int index = _items.IndexOf(SEDate);
        if (index > -1)
        {
          _items.RemoveAt(index);
          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, SEDate, index));
          return true;
        }
        return false;
      }
 
      #endregion
 
      /// <summary>
      /// Handlers run synchronously, after the list has already changed. With no subscribers
      /// nothing happens.
      /// </summary>
      private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
      {
        if (CollectionChanged != null)
        {
          CollectionChanged(this, args);
        }
      }
 
      IEnumerator IEnumerable.GetEnumerator()
      {
        return (IEnumerator)_items.GetEnumerator();
      }
    }
  }
}
