/*
 * Exposes the month planner's settings and the members it must supply as an IPlanner. Most
 * properties are plain accessors over backing fields, and setting them does not redraw anything.
 * Assigning Databinding starts the work: it redraws the grid, sets the shown range, copies that
 * range into the period dates and then reads data. Assigning a new list to Items refreshes the
 * view. SelectedIndex converts between a position in Items and a position in the displayed pieces,
 * matching them by key. The grid members that IPlanner asks for return fixed values or values
 * based on the month grid, and they ignore assignment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Timers;

namespace VallaNix
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// The Field* strings are stored exactly as given. Nothing here reads or checks them, so
        /// null or empty values pass through unchanged.
        /// </summary>
        public string FieldEndTime
        {
            get { return this._fieldEndTime; }
            set { this._fieldEndTime = value; }
        }

        public string FieldResource
        {
            get { return this._fieldResource; }
            set { this._fieldResource = value; }
        }

        public string FieldRecurrency
        {
            get { return _fieldRecurrency; }
            set { _fieldRecurrency = value; }
        }

        public string FieldFirstEndTime
        {
            get { return _fieldFirstEndTime; }
            set { _fieldFirstEndTime = value; }
        }

        public string FieldFirstStartTime
        {
            get { return _fieldFirstStartTime; }
            set { _fieldFirstStartTime = value; }
        }

        /// <summary>
        /// The Databinding setter fills this from EndTime. Setting it directly triggers no redraw
        /// or reload.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime PeriodEndDate
        {
            get { return this._periodEndDate; }
            set { this._periodEndDate = value; }
        }

        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime PeriodStartDate
        {
            get { return this._periodStartDate; }
            set { this._periodStartDate = value; }
        }

        /// <summary>
        /// The edit sizes are stored with no range check, so zero or negative values are kept as
        /// given.
        /// </summary>
        public int DetailEditWidth
        {
            get { return _detailEditWidth; }
            set { this._detailEditWidth = value; }
        }
        public int DetailEditHeight
        {
            get { return _detailEditHeight; }
            set { this._detailEditHeight = value; }
        }

        /// <summary>
        /// The template is only stored; changing it does not redraw items that are already drawn.
        /// </summary>
        public DataTemplate CaptionContent
        {
            get
            {
                return this._captionContent;
            }

            set
            {
                this._captionContent = value;
            }
        }

        public DataTemplate ItemEditingContent
        {
            get { return this._itemEditingContent; }
            set { this._itemEditingContent = value; }
        }

        /// <summary>
        /// This is fixed at false, so holding Ctrl never adds items to a selection in this view.
        /// </summary>
        public bool CtrlKeyDown
        {
            get { return false; }
        }

        public enum EditModes
        {
            Detail,
            InPlace,
            PopupDetail,
            None
        }

        private enum Direction
        {
            Down,
            Left,
            Right,
            Up,
            Home,
            End,
            PageUp,
            PageDown,
            None
        }
        /// <summary>
        /// The constructor is internal, so only this assembly creates these arguments, and the
        /// private setters keep Item and Offset fixed after construction.
        /// </summary>
        public class MonthPlannerItemOffsetEventArgs : RoutedEventArgs
        {
            internal MonthPlannerItemOffsetEventArgs(PlannerItem item, Point offset)
            {
                Item = item;
                Offset = offset;
            }
            public PlannerItem Item { get; private set; }
            public Point Offset { get; private set; }
        }
        /// <summary>
        /// Carries a single item, fixed at construction just like the offset variant above.
        /// </summary>
        public class MonthPlannerItemEventArgs : RoutedEventArgs
        {
            internal MonthPlannerItemEventArgs(PlannerItem item)
            {
                Item = item;
            }
            public PlannerItem Item { get; private set; }
        }
        /// <summary>
        /// Any change to ItemsSource is routed to OnItemsSourcePropertyChanged through the property
        /// metadata.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(MonthPlanner), new PropertyMetadata(OnItemsSourcePropertyChanged));

        public PlannerDatabinding Databinding
        {
            get
            {
                return this._databinding;
            }
            set
            {
                this._databinding = value;
                // The getter is read here, so the field must already be stored. Assigning null
                // only clears the field and leaves the current drawing and period as they were.
                if (Databinding != null)
                {
                    // The order matters. PeriodStartDate and PeriodEndDate copy StartTime and
                    // EndTime, so they must follow SetStartAndEndTime. Read runs last, once the
                    // grid and the period are in place.
                    this.DisableUI();
                    this.DrawMonthPlanner();
                    SetStartAndEndTime();
                    this.PeriodStartDate = this.StartTime;
                    this.PeriodEndDate = this.EndTime;
                    _databinding.Read();
                }

            }
        }

        /// <summary>
        /// This is a plain field; the Databinding setter copies it into PeriodEndDate after
        /// SetStartAndEndTime has run.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime EndTime
        {
            get
            {
                return this._endTime;
            }

            set
            {
                this._endTime = value;
            }
        }

        /// <summary>
        /// The callback runs when Items is given a value that differs from the current one. Adding
        /// to or removing from the current PlannerItemList does not invoke it.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(PlannerItemList),
                                                      typeof(MonthPlanner), new PropertyMetadata(OnItemAdded));
        public PlannerItemList Items
        {
            get
            {
                return (PlannerItemList)GetValue(ItemsProperty);
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        /// <summary>
        /// The property is registered on MonthPlanner rather than as an attached property, so d is
        /// the MonthPlanner whose Items list changed. That planner then refreshes from the new
        /// list.
        /// </summary>
        private static void OnItemAdded(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            MonthPlanner i = d as MonthPlanner;
            i.Refresh();
        }

        public DataTemplate ItemContent
        {
            get
            {
                return this._itemContent;
            }

            set
            {
                this._itemContent = value;
            }
        }

        public int NumberOfDays
        {
            get
            {
                return this._numberOfDays;
            }

            set
            {
                this._numberOfDays = value;
            }
        }

        /// <summary>
        /// The selection is stored as an index into DisplayList (_selectedIndexDL), and the getter
        /// maps it back to Items by key. For example, if _selectedIndexDL is 3, DisplayList[3].Key
        /// is "A" and Items holds keys "X" then "A", the result is 1. An out-of-range stored index
        /// returns -1, and so does a key that has no match in Items.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                int result = -1;
                if ((this._selectedIndexDL >= 0) && (this._selectedIndexDL < this.DisplayList.Count))
                {
                    // The scan finds the first Items entry with a matching key. With duplicate
                    // keys in Items, the earliest one wins.
                    foreach (PlannerItem i in Items)
                    {
                        if (i.Key == DisplayList[this._selectedIndexDL].Key)
                        {
                            result = Items.IndexOf(i);
                            break;
                        }
                    }
                }
                return result;
            }

            set
            {
                int selection = value;
                // The incoming Items index becomes the index of the first DisplayList piece with the
                // same key, or -1 when none is shown. A value outside Items' bounds is stored
                // unchanged, so a negative value keeps the selection empty.
                if ((selection >= 0) && (selection < this.Items.Count))
                {
                    string key = Items[selection].Key;
                    selection = -1;
                    foreach (PlannerItem i in DisplayList)
                    {
                        if (i.Key == key)
                        {
                            selection = DisplayList.IndexOf(i);
                            break;
                        }
                    }
                }
                this._selectedIndexDL = selection;
            }
        }

        /// <summary>
        /// This is a plain field; the Databinding setter copies it into PeriodStartDate after
        /// SetStartAndEndTime has run.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime StartTime
        {
            get
            {
                return this._startTime;
            }

            set
            {
                this._startTime = value;
            }
        }
        [Category("DaysGrid")]
        private bool SmallWeekend
        {
            get
            {
                return this._smallWeekend;
            }

            set
            {
                this._smallWeekend = value;
            }
        }

        /// <summary>
        /// Fixed at MultiDay, because the month view always spans several days; hidden from the
        /// editor since setting it has no effect.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.DayMapType DayMapping
        {
            get
            {
                return Planner.DayMapType.MultiDay;
            }

            set
            {
            }
        }

        /// <summary>
        /// The format string is stored as given and is not checked here.
        /// </summary>
        public string DisplayFormat
        {
            get { return _displayFormat; }
            set { _displayFormat = value; }
        }

        /// <summary>
        /// This always returns 0 whatever its arguments are, because the month view does not map
        /// timestamps to positions along an axis.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime)
        {
            return 0;
        }
        /// <summary>
        /// Always returns null and ignores assignment, since this view keeps no position list;
        /// callers must handle null.
        /// </summary>
        /// <summary>
        /// The grid members of IPlanner follow the month grid: a column is one day of the drawn
        /// width, a row is one week, and there is no resource header, time axis, gap or layer
        /// filter. Like Positions, they ignore assignment.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double ColWidth
        {
            // The drawn width, minus the week-number column, is split evenly across the days. For
            // example, a width of 735 with a 35-wide week-number column and 7 days gives (735 -
            // 35) / 7 = 100.
            get { return (this.GetWidth() - this.ColWeekNumbersWidth) / numberOfDays; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double RowHeight
        {
            // This returns the stored week-row height dRowHeight. Assignment through this property
            // is ignored.
            get { return dRowHeight; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TimeSpan Interval
        {
            // One grid cell always spans a single day, whatever value is assigned.
            get { return TimeSpan.FromDays(1); }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double FullHeaderSize
        {
            // This is read-only and zero, because no header area is reserved above the grid.
            get { return 0; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Gap
        {
            get { return 0; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.Position HeaderPosition
        {
            get { return Planner.Position.None; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.Position TimeAxisPosition
        {
            get { return Planner.Position.None; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TimeAxisRepeat
        {
            get { return false; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double TimeAxisSize
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 0 shows every layer (see PlannerItem.CanBeDisplayed).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long Layer
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// False, like CtrlKeyDown: this view selects one item at a time.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool MultiSelect
        {
            get { return false; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PlannerPositionList Positions
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// The glyph string is stored unchanged; nothing here decides where it is shown.
        /// </summary>
        public string RecurrencyGlyph
        {
            get
            {
                return _recurrencyGlyph;
            }

            set
            {
                _recurrencyGlyph = value;
            }
        }

        /// <summary>
        /// The style is only stored; assigning it does not restyle items that are already drawn.
        /// </summary>
        public Style ItemStyle
        {
            get
            {
                return _itemStyle;
            }

            set
            {
                _itemStyle = value;
            }
        }

        /// <summary>
        /// This is fixed at Horizontal and ignores assignment.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.SelectionMode Mode
        {
            get
            {
                return Planner.SelectionMode.Horizontal;
            }

            set
            {
            }
        }

        /// <summary>
        /// This explicit IPlanner member forwards to the element's own DataContext, so reading or
        /// writing it through the interface uses the same value that WPF passes down to child
        /// elements.
        /// </summary>
        object IPlanner.DataContext
        {
            get
            {
                return DataContext;
            }

            set
            {
                DataContext = value;
            }
        }
    }
}
