/*
 * Keeps planner groups, each with a caption, a position count, an internal changed flag and an
 * owning Planner, in an ordered list usable as both IList<PlannerGroup> and non-generic IList.
 * Every change through Add, Insert, Remove, RemoveAt, the typed indexer's setter and Clear raises
 * CollectionChanged with the item and its index, or Reset for Clear. Members taking a group reject
 * null, and the non-generic members convert their argument and call the typed ones.
 */
namespace VallaNix {
using System;

using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

public class PlannerGroup 
{
  bool _changed;
  Planner _owner;
  int _positions;
  string _text = string.Empty;

  public PlannerGroup()
  {    
  }

  public PlannerGroup(Planner Owner)
	: this()
  {
	_owner = Owner;
  }

  public string Text
  {
	get { return _text; }
	set { _text = value; }
  }

  public int Positions
  {
	get { return _positions; }
	set { _positions = value; }
  }

  internal bool Changed
  {
	get { return _changed;}
	set { _changed = value; } 
  }

  internal Planner Owner
  {
	get {return _owner; }
	set { _owner = value; }
  }
}

public class PlannerGroupList : System.Collections.Generic.IList<PlannerGroup>, IList, INotifyCollectionChanged
{
  List<PlannerGroup> _groups;

  public PlannerGroupList()
  {
    _groups = new List<PlannerGroup>();
  }

  public PlannerGroupList(Planner Planner)
  {
	_groups = new List<PlannerGroup>();
  }

#region IList, IList<TItemType>

#region ICollection, ICollection<TItemType>

#region IEnumerable, IEnumerable<TItemType>

  IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
	return _groups.GetEnumerator();
  }

  public IEnumerator<PlannerGroup> GetEnumerator()
  {
	return _groups.GetEnumerator();
  }

#endregion // IEnumerable, IEnumerable<TItemType>

  public void CopyTo(Array array, int index)
  {
	((ICollection)_groups).CopyTo(array, index);
  }

  public bool IsSynchronized
  {
	get { return false; }
  }

  /// <summary>
  /// The list itself serves as the lock object. IsSynchronized reports that no locking is done
  /// here.
  /// </summary>
  public object SyncRoot
  {
	get { return this; }
  }

  public int Count
  {
    get
    {
      return _groups.Count;
    }
  }

  public void CopyTo(PlannerGroup[] array, int arrayIndex)
  {
    _groups.CopyTo(array, arrayIndex);
  }

  /// <summary>
  /// Looks up the index first so the Remove event can report where the group was. Only the first
  /// occurrence of a group added twice is removed.
  /// </summary>
  public bool Remove(PlannerGroup group)
  {
    if (group == null)
    {
      throw new ArgumentNullException();
    }

    int i = _groups.IndexOf(group);

    if (i > -1)
    {
      _groups.RemoveAt(i);
      RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, group, i));
      return true;
    }

    return false;
  }

  public void Clear()
  {
    _groups.Clear();
    // Reset carries no items, so handlers must re-read the whole list.
    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
  }

  public bool Contains(PlannerGroup item)
  {
    if (item == null)
    {
      throw new ArgumentNullException("value");
    }

    return _groups.Contains(item);
  }



  public void Add(PlannerGroup item)
  {
    if (item == null)
    {
      throw new ArgumentNullException("item");
    }

    _groups.Add(item);
    // Count - 1 is the appended item's index.
    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1));
  }

#endregion // ICollection, ICollection<TItemType>

  #region IList

  object IList.this[int index]
  {
    get
    {
	  return _groups[index];
	}

    // Assigning through the non-generic indexer goes through the typed indexer below, which
    // raises CollectionChanged.
    set
    {
	  PlannerGroup planner = value as PlannerGroup;

	  if (planner == null)
	  {
	    throw new ArgumentException();
	  }

	  this[index] = planner;
    }
  }

  /// <summary>
  /// Returns the new item's index, as IList.Add expects. A value that is not a PlannerGroup throws
  /// ArgumentException.
  /// </summary>
  public int Add(object value)
  {
    PlannerGroup group = value as PlannerGroup;

    if (group == null)
    {
	  throw new ArgumentException("value");
    }

    this.Add(group);

    return this.Count - 1;
  }

  /// <summary>
  /// Returns false when value is not a PlannerGroup.
  /// </summary>
  public bool Contains(object value)
  {
    if (value == null)
	{
	  throw new ArgumentNullException("value");
	}

    return value is PlannerGroup && Contains((PlannerGroup)value);
  }

  public int IndexOf(object value)
  {
    if (value == null)
	{
	  throw new ArgumentNullException("value");
	}

    // A value of another type becomes null, so the typed IndexOf throws ArgumentNullException.
    return IndexOf(value as PlannerGroup); 
  }

  /// <summary>
  /// Values that are not a PlannerGroup arrive as null, and the typed Insert throws
  /// ArgumentNullException. Remove below behaves the same.
  /// </summary>
  public void Insert(int index, object value)
  {
    Insert(index, value as PlannerGroup);
  }

  public void Remove(object value)
  {
    Remove(value as PlannerGroup);
  }

#endregion IList

  public int IndexOf(PlannerGroup item)
  {
    if (item == null)
	  throw new ArgumentNullException("item");

    return _groups.IndexOf(item);
  }

  public void Insert(int index, PlannerGroup item)
  {
    if (item == null)
	{
	  throw new ArgumentNullException("item");
	}

    _groups.Insert(index, item);
    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
  }

  public void RemoveAt(int index)
  {
    // The item is read before removal so the event can carry it. A bad index throws here, before
    // anything changes.
    PlannerGroup plannerGroup = _groups[index];
    _groups.RemoveAt(index);
    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, plannerGroup, index));
  }

  public PlannerGroup this[int index]
  {
    get
    {
	  return _groups[index];
	}

    set
    {
	  // Assigning the group already in the slot, compared by reference, raises no event. Since the
	  // list never holds null, assigning null always reaches the throw.
	  if (_groups[index] != value)
      {
		if (value == null)
	    {
		  throw new ArgumentNullException("value");
	    }

		PlannerGroup oldGroup = _groups[index];
		_groups[index] = value;
		RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldGroup, index));
      }
    }
  }

  public bool IsFixedSize
  {
    get { return false;}
  }

  public bool IsReadOnly
  { 
    get { return false;}
  }
#endregion IList, IList<TItemType>

  #region INotifyCollectionChanged

  public event NotifyCollectionChangedEventHandler CollectionChanged;

  /// <summary>
  /// Handlers run synchronously, before the changing method returns.
  /// </summary>
  void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
  {
	if (CollectionChanged != null)
	{
	  CollectionChanged(this, e);
	}
  }

  #endregion // INotifyCollectionChanged
}
}
