/*
 * Turns an enumerable of data objects into PlannerItem entries on an IPlanner owner, and offers
 * basic list access and edit helpers over that source. PlannerDatabinding is a base class whose
 * virtual Insert, Update, Delete and Read hooks are empty here. PlannerDataConnection holds the
 * source and the owner. WireEvents stores the source, subscribes to its change notifications and
 * has the owner clear its database items. It then builds one planner item per source object, or
 * one per visible occurrence for recurring ones, by matching property names to the owner's
 * configured field names. The other members answer count, index, item and property questions,
 * using IList when the source is one and a full enumeration otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Reflection;

namespace VallaNix
{
    // Zugriffsklasse zum Lesen, Ändern, Schreiben und löschen von Datenwerten 
    public class PlannerDatabinding
    {
        public PlannerDatabinding()
        {
        }

        /// <summary>
        /// Each of these virtual hooks is empty here, so nothing is stored unless a subclass
        /// overrides it.
        /// </summary>
        public virtual void Insert(PlannerItem plannerItem)
        {
        }

        public virtual void Update(PlannerItem plannerItem)
        {
        }

        public virtual void UpdateDetailEdit(PlannerItem plannerItem)
        {
        }

        public virtual void Delete(PlannerItem plannerItem)
        {
        }

        public virtual void Read()
        {
        }

        public virtual void IsDirty()
        {
        }
    }

    //very simplified data Connection. Maintains a cache of property and field info
    internal class PlannerDataConnection
    {

        /// <summary>
        /// Public instance properties of the first data item's runtime type, filled lazily by
        /// DataProperties and reset only by ClearDataProperties.
        /// </summary>
        private PropertyInfo[] _dataProperties;
        /// <summary>
        /// Public instance fields of the first item's type, filled lazily by DataFields;
        /// ClearDataProperties leaves this cache untouched.
        /// </summary>
        private FieldInfo[] _dataFields;
        private IEnumerable _dataSource;
        /// <summary>
        /// Planner that receives the generated items and supplies the field names, visible period
        /// and day span used by WireEvents.
        /// </summary>
        IPlanner _owner;
        
        public PlannerDataConnection(IPlanner owner)
        {
            _owner = owner;
        }

        public bool AllowEdit
        {
            get
            {
                // A source that is not an IList counts as editable; a list is editable unless its
                // IsReadOnly is true.
                if (this.List == null)
                    return true;
                return !this.List.IsReadOnly;
            }
        }

        public int Count
        {
            get
            {
                IList list = this.List;
                if (list != null)
                    return list.Count;
                // Without IList the whole sequence is enumerated, so a source of 500 items costs
                // 500 MoveNext calls on every read.
                int count = 0;
                IEnumerable enu = this.DataSource;
                if (enu != null)
                {
                    System.Collections.IEnumerator enumerator = enu.GetEnumerator();
                    if (enumerator != null)
                        while (enumerator.MoveNext())
                            count++;
                }
                return count;
            }
        }

        public bool DataIsPrimitive
        {
            get
            {
                object first = GetFirstDataItem();
                return DataItemIsPrimitive(first);
            }
        }

        public PropertyInfo[] DataProperties
        {
            get
            {
                // The cache is filled only once a non-primitive first item exists. While the
                // source is empty or its first item is null or primitive, the field stays null and
                // the check runs again on each read. Later items of other types are not reflected.
                if (_dataProperties == null && DataSource != null)
                {
                    object first = GetFirstDataItem();
                    if (first != null && !DataItemIsPrimitive(first))
                    {
                        _dataProperties = first.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    }
                    else
                    {
                        _dataProperties = null;
                    }
                }
                return _dataProperties;
            }
        }

        public FieldInfo[] DataFields
        {
            get
            {
                if (_dataFields == null && DataSource != null)
                {
                    object first = GetFirstDataItem();
                    if (first != null && !DataItemIsPrimitive(first))
                    {
                        _dataFields = first.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    }
                    else
                    {
                        _dataFields = null;
                    }
                }
                return _dataFields;
            }
        }

        public IEnumerable DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
            }
        }

        public Type DataType
        {
            get
            {
                // Null when there is no source, the source is empty or its first element is null.
                object first = GetFirstDataItem();
                if (first != null)
                    return first.GetType();
                return null;
            }
        }

        public IList List
        {
            get
            {
                // Null for sources that are only IEnumerable, which sends callers into the
                // enumerating branches.
                return this.DataSource as IList;
            }
        }

        public bool BeginEdit(object dataItem)
        {
            // Null is the only input that yields false; any other item returns true whether or not
            // it implements IEditableObject.
            if (dataItem == null)
                return false;
            IEditableObject editable = dataItem as IEditableObject;
            if (editable != null)
            {
                editable.BeginEdit();
                return true;
            }
            return true;
        }

        public bool CancelEdit(object dataItem)
        {
            // Returns true for every input, including null, which simply fails the IEditableObject
            // test; EndEdit below follows the same rule.
            IEditableObject editable = dataItem as IEditableObject;
            if (editable != null)
            {
                editable.CancelEdit();
                return true;
            }
            return true;
        }

        public bool EndEdit(object dataItem)
        {
            IEditableObject editable = dataItem as IEditableObject;
            if (editable != null)
            {
                editable.EndEdit();
                return true;
            }
            return true;
        }

        public object GetDataItem(int index)
        {
            IList list = this.List;
            if (list != null)
            {
                // On a list, out-of-range indexes give null instead of throwing.
                if (index >= list.Count || index < 0)
                    return null;
                return list[index];
            }
            IEnumerable enu = this.DataSource;
            if (enu != null)
            {
                IEnumerator enumerator = enu.GetEnumerator();
                // Calls MoveNext index + 1 times without checking its result, so index 2 lands on
                // the third element.
                for (int i = 0; i <= index; i++)
                    enumerator.MoveNext();
                return enumerator.Current;
            }
            return null;
        }

        public bool GetPropertyIsReadOnly(string propertyName)
        {
            if (this.DataProperties != null)
            {
                // Names match case-insensitively, so "starttime" finds StartTime. A matching
                // property is read-only when it has no setter or the source is not editable, and
                // unknown names give false.
                foreach (PropertyInfo info in _dataProperties)
                    if (string.Compare(propertyName, info.Name, StringComparison.OrdinalIgnoreCase) == 0)
                        return !info.CanWrite || !this.AllowEdit;
            }
            return false;
        }

        public int IndexOf(object dataItem)
        {
            IList list = this.List;
            if (list != null)
                return list.IndexOf(dataItem);
            IEnumerable enu = this.DataSource;
            if (enu != null)
            {
                int index = 0;
                foreach (object item in enu)
                {
                    // Null matches only null and other items are compared with Equals, so the
                    // first equal element's position is returned.
                    if ((dataItem == null && item == null) || (dataItem != null && dataItem.Equals(item)))
                        return index;
                    index++;
                }
            }
            return -1;
        }

        internal void ClearDataProperties()
        {
            _dataProperties = null;
        }

        internal void UnWireEvents(IEnumerable value)
        {
            INotifyCollectionChanged notify = value as INotifyCollectionChanged;
            if (notify != null)
            {
                // Removing a newly created delegate works because delegates with the same target
                // and method compare equal; DataSource itself is left as it is.
                notify.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.NotifyingDataSource_CollectionChanged);
            }
        }

        internal void WireEvents(IEnumerable value)
        {
            // Owner updates are bracketed by BeginUpdate here and StopUpdate after the loop; an
            // exception part way, such as a failed cast below, skips StopUpdate.
            _owner.BeginUpdate();
            this.DataSource = value;
            INotifyCollectionChanged notify = value as INotifyCollectionChanged;
            if (notify != null)
            {
                notify.CollectionChanged += new NotifyCollectionChangedEventHandler(this.NotifyingDataSource_CollectionChanged);
            }
            _owner.ClearDBItems();
            DateTime firstStartTime = default(DateTime);
            DateTime firstEndTime = default(DateTime);
            foreach (var t in value)
            {
                PlannerItem item = new PlannerItem(_owner);
                // GetProperties() without flags returns public properties. Each readable one with
                // a non-null value is matched by exact, case-sensitive name against the owner's
                // field names, and a property that matches none is ignored.
                foreach (PropertyInfo p in t.GetType().GetProperties())
                {
                    if (p.CanRead)
                    {
                        var v = p.GetValue(t, null);
                        if (v != null)
                        {
                            // DBItem is set as soon as any property is non-null, even one that
                            // matches no field name.
                            item.DBItem = true;
                            // Time values are unboxed directly, so a start or end property of
                            // another type, such as string, throws InvalidCastException.
                            if (p.Name == _owner.FieldStartTime)
                                item.StartTime = (DateTime)v;
                            else if (p.Name == _owner.FieldEndTime)
                                item.EndTime = (DateTime)v;
                            else if (p.Name == _owner.FieldNotes)
                                item.Text = v.ToString();
                            else if (p.Name == _owner.FieldSubject)
                                item.CaptionText = v.ToString();
                            else if (p.Name == _owner.FieldResource)
                            {
                                // Unboxing needs an exact int, so a boxed long or a string throws;
                                // the same number also becomes the ResourceID text, e.g. 3 gives
                                // ResPos 3 and ResourceID "3".
                                item.ResPos = (int)v;
                                item.ResourceID = v.ToString();
                            }
                            else if (p.Name == _owner.FieldKey)
                                item.Key = v.ToString();
                            else if (p.Name == _owner.FieldRecurrency)
                                item.Recurrency = v.ToString();
                            else if (p.Name == _owner.FieldFirstEndTime)
                                firstEndTime = (DateTime)v;
                            else if (p.Name == _owner.FieldFirstStartTime)
                                firstStartTime = (DateTime)v;
                        }
                    }
                }
                // The source object stays attached to the item as its DataContext.
                item.DataContext = t;
                            
                            
                // A recurring record is never added itself; it only serves as a template for the
                // occurrence items built below.
                if (item.Recurrency.Length > 0)
                {
                    // Occurrences are generated from the first-occurrence times read into
                    // firstStartTime and firstEndTime, not from the record's own start and end.
                    item.StartTime = firstStartTime;
                    item.EndTime = firstEndTime;
                    PlanRecurr rec = new PlanRecurr();
                    rec.TimeSpan = _owner.PeriodEndDate;
                    rec.StartTime = firstStartTime;
                    rec.EndTime = firstEndTime;
                    
                    rec.Generate(item.Recurrency);
                    bool firstitem = true;
                    PlannerItem parentitem = null;
                    foreach (SEDate dt in rec.Dates)
                    {
                        DateTime startdate = dt.StartDate;
                        DateTime enddate = dt.EndDate;
                        // Keeps occurrences that overlap the visible period. With a period from
                        // the 1st to the 8th, an occurrence from the 3rd to the 4th passes the
                        // third test and one from the 7th to the 9th passes the fourth. One
                        // starting exactly on the 8th fails every test.
                        if (startdate <= _owner.PeriodStartDate && enddate >= _owner.PeriodStartDate ||
                            startdate <= _owner.PeriodStartDate && enddate >= _owner.PeriodEndDate ||
                            startdate >= _owner.PeriodStartDate && enddate < _owner.PeriodEndDate ||
                            startdate < _owner.PeriodEndDate && enddate >= _owner.PeriodEndDate)
                        {
                            PlannerItem itemdate = new PlannerItem(_owner);
                            // The first occurrence inside the period becomes the parent and every
                            // later one points to it; if none overlaps, nothing is added for this
                            // record.
                            if (firstitem)
                            {
                                itemdate.IsParent = true;
                                parentitem = itemdate;
                                firstitem = false;
                            }
                            else
                            {
                                itemdate.ParentItem = parentitem;
                            }
                            itemdate.DBItem = true;
                            itemdate.Key = item.Key;
                            itemdate.StartTime = dt.StartDate;
                            itemdate.EndTime = dt.EndDate;
                            itemdate.RecurrencyStartTimeFirst = rec.StartTime;
                            itemdate.RecurrencyEndTimeFirst = rec.EndTime;
                            itemdate.RecurrencyEndTime = rec.MaxTime;
                            itemdate.RecurrencyStartTime = rec.MinTime;
                            itemdate.Recurrency = item.Recurrency;
                            itemdate.CaptionText = item.CaptionText;
                            itemdate.Text = item.Text;
                            itemdate.ResourceID = item.ResourceID;
                            itemdate.DataContext = t;
                            // The length test uses the first occurrence's duration for every
                            // occurrence. With the owner's StartTime at 08:00 and EndTime at
                            // 18:00, a 12-hour item goes into the header.
                            if (item.EndTime - item.StartTime > _owner.EndTime - _owner.StartTime)  // if item is longer than one day, set in header
                                itemdate.InHeader = true;
                            _owner.Items.Add(itemdate);
                            _owner.PlannerItemRetrieved(itemdate);
                            itemdate.Update();
                        }
                    }
                }
                else
                {
                    if (item.EndTime - item.StartTime > _owner.EndTime - _owner.StartTime)  // if item is longer than one day, set in header
                        item.InHeader = true;
                    _owner.Items.Add(item);
                    _owner.PlannerItemRetrieved(item);
                    item.Update();
                }


            }
            // PlannerItemsRetrieved is raised only after StopUpdate, once every record has been
            // turned into items.
            _owner.StopUpdate();
            _owner.PlannerItemsRetrieved();
        }

        private static bool DataItemIsPrimitive(object dataItem)
        {
            if (dataItem != null)
            {
                Type type = dataItem.GetType();
                // Primitive here means a .NET primitive such as int or bool, or string, DateTime
                // or decimal; a null item counts as non-primitive, so DataIsPrimitive is false for
                // an empty source.
                return type.IsPrimitive || type == typeof(string) ||
                    type == typeof(DateTime) || type == typeof(decimal);
            }
            return false;
        }

        private object GetFirstDataItem()
        {
            if (this.DataSource == null)
                return null;
            // A fresh enumerator is taken on each call, so every lazy property and DataType
            // re-reads the source's first element.
            var enu = DataSource.GetEnumerator();
            if (!enu.MoveNext())
                return null;
            return enu.Current;
        }

        private void NotifyingDataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
    
    }
}
