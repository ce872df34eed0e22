/*
 * Holds one planner position: an ID and a name that start as empty strings, a size, an internal
 * changed flag, and the owning IPlanner, which the second constructor or the internal Owner setter
 * assigns.
 */
namespace VallaNix {
using System.Windows.Controls;
using System.Windows;

public class PlannerPosition 
{
  bool _changed;
  int _size;
  IPlanner _owner;
  string _ID = string.Empty;
  string _name = string.Empty;

  public PlannerPosition()
  {    
  }

  public PlannerPosition(IPlanner Owner)
	:this()
  {
	_owner = Owner;
  }

  public string ID
  {
	get { return _ID; }
	set { _ID =value; }
  }

  public string Name
  {
	get { return _name; }
	set { _name = value; }
  }

  public int Size
  {
	get { return _size; }
	set { _size = value; }
  }

  internal bool Changed
  {
	get { return _changed; }
	set { _changed = value; }
  }

  internal IPlanner Owner
  {
	get { return _owner; }
	set { _owner = value; }
  }
}
}
