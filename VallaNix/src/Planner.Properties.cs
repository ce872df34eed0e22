/*
 * Defines the configuration surface of the Planner canvas: three dependency properties hold the
 * group, item and position lists, and the other public properties are plain fields wrapped by
 * setters. Each setter stores its value and then calls Refresh, so every single assignment
 * triggers its own redraw. Interval, StartTime, Mode and a Positions change also call
 * CalculateRowCount before Refresh, so the redraw sees the new row count. Interval and StartTime
 * first call ClearDBItems when Databinding is set. The file also declares the routed event
 * argument classes, a three-byte record and the enums these properties and events use.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace VallaNix
{
    public partial class Planner : Canvas, IPlanner
    {
        #region Dependency properties

        /// <summary>
        /// WPF calls OnGroupAdded when the Groups value itself changes, for example when a new list
        /// is assigned. Adding entries to an existing list does not change the property value, so
        /// it does not run the callback.
        /// </summary>
        public static readonly DependencyProperty GroupsProperty =
            DependencyProperty.Register("Groups", typeof(PlannerGroupList), typeof(Planner), new PropertyMetadata(OnGroupAdded));

        /// <summary>
        /// The change callback only redraws; unlike Positions, replacing the item list does not
        /// recompute the row count.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(PlannerItemList), typeof(Planner), new PropertyMetadata(OnItemAdded));

        /// <summary>
        /// Replacing the position list can change how many rows exist, so its callback recomputes
        /// rows before redrawing.
        /// </summary>
        public static readonly DependencyProperty PositionsProperty =
            DependencyProperty.Register("Positions", typeof(PlannerPositionList), typeof(Planner), new PropertyMetadata(OnPositionAdded));

        #endregion
        #region Declarations

        #region Header

        /// <summary>
        /// Every header setter follows the same pattern of storing the value and then calling
        /// Refresh. Setting five header properties in a row therefore redraws five times.
        /// </summary>
        [Category("Header")]
        public Brush HeaderBackBrush
        {
            set { _headerBackBrush = value; Refresh(); }
            get { return _headerBackBrush; }
        }
        [Category("Header")]
        public Brush HeaderBorderBrush
        {
            set { _headerBorderBrush = value; Refresh(); }
            get { return _headerBorderBrush; }
        }
        [Category("Header")]
        public Brush HeaderBrush
        {
            set { _headerBrush = value; Refresh(); }
            get { return _headerBrush; }
        }
        /// <summary>
        /// DefaultValue only tells designers and serializers which value counts as the default. It
        /// does not initialise _headerDisplayFormat.
        /// </summary>
        [Category("Header"), DefaultValue("dddd dd MMMM")]
        public string HeaderDisplayFormat
        {
            set { _headerDisplayFormat = value; Refresh(); }
            get { return _headerDisplayFormat; }
        }
        [Category("Header")]
        public Position HeaderPosition
        {
            set { _headerPosition = value; Refresh(); }
            get { return _headerPosition; }
        }
        [Category("Header")]
        public bool HeaderRotate
        {
            set { _headerRotate = value; Refresh(); }
            get { return _headerRotate; }
        }
        [Category("Header")]
        public double HeaderSize
        {
            set { _headerSize = value; Refresh(); }
            get { return _headerSize; }
        }
        /// <summary>
        /// This property has no Category attribute, unlike its neighbours, so a property grid lists
        /// it outside the Header group.
        /// </summary>
        public Brush EventsInHeaderBackGround
        {
            set { _eventsInHeaderBackground = value; Refresh(); }
            get { return _eventsInHeaderBackground; }
        }

        #endregion

        #region Interval

        public TimeSpan Interval
        {
            // Steps run in a fixed order: store the interval, drop data-bound items when a binding
            // exists, recompute rows, then redraw. Refresh depends on the row count, so calling it
            // before CalculateRowCount would draw with the row count from the old interval.
            set
            {
                _interval = value;
                if (Databinding != null) ClearDBItems();

                CalculateRowCount();
                Refresh();
            }
            get { return _interval; }
        }
        #endregion

        public PlannerItemList Items
        {
            set { SetValue(ItemsProperty, value); }
            get { return (PlannerItemList)GetValue(ItemsProperty); }
        }
        /// <summary>
        /// The callback is registered only on Planner's own properties, so d is the Planner whose
        /// Items value changed.
        /// </summary>
        private static void OnItemAdded(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var planner = d as Planner;
            planner.Refresh();

        }
        public Style ItemStyle
        {
            set { _itemStyle = value; Refresh(); }
            get { return _itemStyle; }
        }

        public DataTemplate ItemContent
        {
            set { _itemContent = value; Refresh(); }
            get { return _itemContent; }
        }
        public DataTemplate ItemEditingContent
        {
            set { _itemEditingContent = value; Refresh(); }
            get { return _itemEditingContent; }
        }

        [DefaultValue(0), Description("The layer displayed in the Planner. The value 0 means all layers are displayed.")]
        public long Layer
        {
            set { _layer = value; Refresh(); }
            get { return _layer; }
        }
        public bool MultiCellSelect
        {
            set { _multiCellSelect = value; Refresh(); }
            get { return _multiCellSelect; }
        }
        public bool MultiSelect
        {
            set { _multiSelect = value; Refresh(); }
            get { return _multiSelect; }
        }
        public bool MultiUser
        {
            set { _multiUser = value; Refresh(); }
            get { return _multiUser; }
        }

        /// <summary>
        /// Values below 1 are clamped, so assigning 0 or -5 stores 1. Larger values are stored
        /// unchanged.
        /// </summary>
        public int MultiUserInterval
        {
            set { _multiUserInterval = value < 1 ? 1 : value; Refresh(); }
            get { return _multiUserInterval; }
        }

        /// <summary>
        /// The selection mode takes part in the row calculation, so changing it recomputes rows
        /// before the redraw.
        /// </summary>
        public SelectionMode Mode
        {
            set { _mode = value; CalculateRowCount(); Refresh(); }
            get { return _mode; }
        }

        #region NumberOfDays

        /// <summary>
        /// NumberOfDays is clamped to at least 1, the same way as MultiUserInterval. Unlike
        /// Interval, its setter only redraws and does not call CalculateRowCount.
        /// </summary>
        public int NumberOfDays
        {
            set { _numberOfDays = value < 1 ? 1 : value; Refresh(); }
            get { return _numberOfDays; }
        }
        #endregion

        /// <summary>
        /// PeriodEndDate and PeriodStartDate have no setters, so only the class's own code can
        /// change _periodEndDate and _periodStartDate.
        /// </summary>
        public DateTime PeriodEndDate
        {
            get { return _periodEndDate; }
        }
        public DateTime PeriodStartDate
        {
            get { return _periodStartDate; }
        }

        public PlannerPositionList Positions
        {
            set { SetValue(PositionsProperty, value); }
            get { return (PlannerPositionList)GetValue(PositionsProperty); }
        }

        private static void OnPositionAdded(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var planner = d as Planner;
            planner.CalculateRowCount();
            planner.Refresh();
        }
        
        public string RecurrencyGlyph
        {
            set { _recurrencyGlyph = value; Refresh(); }
            get { return _recurrencyGlyph; }
        }
        public double RowHeight
        {
            set { _rowHeight = value; Refresh(); }
            get { return _rowHeight; }
        }
        /// <summary>
        /// RowCount is read-only and returns the stored _rowCount, a double. The shown code calls
        /// CalculateRowCount from the Interval, StartTime, Mode and Positions changes.
        /// </summary>
        public double RowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// The setter does no range check, so any int, including a negative one, is stored and then
        /// redrawn.
        /// </summary>
        public int SelectedIndex
        {
            set { _selectedIndex = value; Refresh(); }
            get { return _selectedIndex; }
        }
        public Brush SelectionBrush
        {
            set { _selectionBrush = value; Refresh(); }
            get { return _selectionBrush; }
        }
        /// <summary>
        /// SelectionEnd, SelectionPosition and SelectionStart are read-only from outside; the
        /// class's own code sets them.
        /// </summary>
        public int SelectionEnd
        {
            get { return _selectionEnd; }
        }
        public int SelectionPosition
        {
            get { return _selectionPosition; }
        }
        public int SelectionStart
        {
            get { return _selectionStart; }
        }
        /// <summary>
        /// Both scroll positions forward to the ScrollHorizontal and ScrollVertical members and
        /// redraw after each write. No clamping happens here.
        /// </summary>
        public double ScrollPositionHorizontal
        {
            set { ScrollHorizontal = value; Refresh(); }
            get { return ScrollHorizontal; }
        }
        public double ScrollPositionVertical
        {
            set { ScrollVertical = value; Refresh(); }
            get { return ScrollVertical; }
        }

        /// <summary>
        /// The TypeConverter lets StartTime be given as text, for example as a XAML attribute, and
        /// have DateTypeConverter turn that text into a DateTime.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime StartTime
        {
            set
            {
                // This uses the same order as the Interval setter: clear bound items, recompute
                // rows, redraw.
                _startTime = value;
                if (Databinding != null) ClearDBItems();

                CalculateRowCount();
                Refresh();
            }
            get { return _startTime; }
        }

        #region TimeAxis

        [Category("TimeAxis")]
        public Brush ActiveRowBrush
        {
            set { _activeRowBrush = value; Refresh(); }
            get { return _activeRowBrush; }
        }
        [Category("TimeAxis")]
        public Brush ActiveRowSecondaryBrush
        {
            set { _activeRowSecondaryBrush = value; Refresh(); }
            get { return _activeRowSecondaryBrush; }
        }
        [Category("TimeAxis")]
        public Brush TimeAxisBrush
        {
            set { _timeAxisBrush = value; Refresh(); }
            get { return _timeAxisBrush; }
        }
        [Category("TimeAxis")]
        public Brush TimeAxisBackBrush
        {
            set { _timeAxisBackBrush = value; Refresh(); }
            get { return _timeAxisBackBrush; }
        }
        [Category("TimeAxis")]
        public Brush TimeAxisBorderBrush
        {
            set { _timeAxisBorderBrush = value; Refresh(); }
            get { return _timeAxisBorderBrush; }
        }
        /// <summary>
        /// The public name TimeAxisCurrentBrush is backed by the field _currentBrush.
        /// </summary>
        [Category("TimeAxis")]
        public Brush TimeAxisCurrentBrush
        {
            set { _currentBrush = value; Refresh(); }
            get { return _currentBrush; }
        }
        [Category("TimeAxis")]
        public Brush CurrentBackBrush
        {
            set { _currentBackBrush = value; Refresh(); }
            get { return _currentBackBrush; }
        }

        /// <summary>
        /// As with HeaderDisplayFormat, DefaultValue documents "HH:mm" but does not set
        /// _displayFormat.
        /// </summary>
        [Category("TimeAxis"), DefaultValue("HH:mm")]
        public string DisplayFormat
        {
            set { _displayFormat = value; Refresh(); }
            get { return _displayFormat; }
        }
        [Category("TimeAxis")]
        public Brush InactiveRowBrush
        {
            set { _inactiveRowBrush = value; Refresh(); }
            get { return _inactiveRowBrush; }
        }
        [Category("TimeAxis")]
        public Brush InactiveRowSecondaryBrush
        {
            set { _inactiveRowSecondaryBrush = value; Refresh(); }
            get { return _inactiveRowSecondaryBrush; }
        }
        [Category("TimeAxis")]
        public Brush OccupiedBrush
        {
            set { _occupiedBrush = value; Refresh(); }
            get { return _occupiedBrush; }
        }
        [Category("TimeAxis")]
        public Brush OccupiedBackBrush
        {
            set { _occupiedBackBrush = value; Refresh(); }
            get { return _occupiedBackBrush; }
        }
        [Category("TimeAxis")]
        public Position TimeAxisPosition
        {
            set { _timeAxisPosition = value; Refresh(); }
            get { return _timeAxisPosition; }
        }

        /// <summary>
        /// TimeAxisRepeat has no Category attribute, so it does not appear in the TimeAxis group of
        /// a property grid.
        /// </summary>
        public bool TimeAxisRepeat
        {
            set { _timeAxisRepeat = value; Refresh(); }
            get { return _timeAxisRepeat; }
        }
        [Category("TimeAxis")]
        public bool TimeAxisRotate
        {
            set { _timeAxisRotate = value; Refresh(); }
            get { return _timeAxisRotate; }
        }
        [Category("TimeAxis")]
        public bool ShowCurrent
        {
            set { _showCurrent = value; Refresh(); }
            get { return _showCurrent; }
        }

        [Category("TimeAxis")]
        public double TimeAxisSize
        {
            set { _timeAxisSize = value; Refresh(); }
            get { return _timeAxisSize; }
        }
        #endregion

        /// <summary>
        /// This explicit IPlanner implementation forwards to FrameworkElement.DataContext. Values
        /// set through the interface and through the element are the same value, and WPF passes
        /// them on to child elements through DataContext inheritance.
        /// </summary>
        object IPlanner.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Row and Col have private setters and the constructor is internal. Only code in this
        /// assembly can create these arguments, and handlers can only read the cell coordinates.
        /// </summary>
        public class CellEventArgs : RoutedEventArgs
        {
            internal CellEventArgs(int row, int col)
            {
                Row = row;
                Col = col;
            }

            public int Row { private set; get; }
            public int Col { private set; get; }
        }
        /// <summary>
        /// Background has a public setter, unlike Row and Col. A handler can assign a different
        /// brush for the cell.
        /// </summary>
        public class CellBackgroundEventArgs : RoutedEventArgs
        {
            internal CellBackgroundEventArgs(int row, int col, Brush background)
            {
                Row = row;
                Col = col;
                Background = background;
            }

            public int Row { private set; get; }
            public int Col { private set; get; }
            public Brush Background { set; get; }
        }

        /// <summary>
        /// Text is the only writable member, so a handler can replace the text of the given cell.
        /// </summary>
        public class CellTextEventArgs : RoutedEventArgs
        {
            internal CellTextEventArgs(int row, int col, string text)
            {
                Row = row;
                Col = col;
                Text = text;
            }

            public int Row { private set; get; }
            public int Col { private set; get; }
            public string Text { set; get; }

        }

        /// <summary>
        /// Carries one item as a read-only reference; handlers can change the item's own members
        /// but cannot swap the item.
        /// </summary>
        public class PlannerItemEventArgs : RoutedEventArgs
        {
            internal PlannerItemEventArgs(PlannerItem item)
            {
                Item = item;
            }

            public PlannerItem Item { private set; get; }

        }
        /// <summary>
        /// Allow is writable, so a handler can change the starting AllowType, for example to
        /// NotAllowed.
        /// </summary>
        public class PlannerItemAllowEventArgs : RoutedEventArgs
        {
            internal PlannerItemAllowEventArgs(PlannerItem item, AllowType allow)
            {
                Item = item;
                Allow = allow;
            }

            public PlannerItem Item { private set; get; }
            public AllowType Allow { set; get; }
        }

        /// <summary>
        /// Both the item and its offset Point are read-only for handlers.
        /// </summary>
        public class PlannerItemOffsetEventArgs : RoutedEventArgs
        {
            internal PlannerItemOffsetEventArgs(PlannerItem item, Point offset)
            {
                Item = item;
                Offset = offset;
            }

            public PlannerItem Item { private set; get; }
            public Point Offset { private set; get; }

        }

        /// <summary>
        /// Index and Pos are fixed, and handlers may overwrite Text.
        /// </summary>
        public class TimeAxisTextEventArgs : RoutedEventArgs
        {
            internal TimeAxisTextEventArgs(int index, int pos, string text)
            {
                Index = index;
                Pos = pos;
                Text = text;
            }

            public int Index { private set; get; }
            public int Pos { private set; get; }
            public string Text { set; get; }

        }
        /// <summary>
        /// Handlers may replace TimeStamp, while Index and Pos stay as constructed.
        /// </summary>
        public class TimeAxisTimeEventArgs : RoutedEventArgs
        {
            internal TimeAxisTimeEventArgs(int index, int pos, DateTime timestamp)
            {
                Index = index;
                Pos = pos;
                TimeStamp = timestamp;
            }

            public int Index { private set; get; }
            public int Pos { private set; get; }
            public DateTime TimeStamp { set; get; }

        }
        #endregion

        /// <summary>
        /// ConflictsMatrixItem holds three independent byte values, so each of X, Y and Z ranges
        /// from 0 to 255. An int cast to byte without a checked context wraps, so 256 becomes 0.
        /// </summary>
        internal class ConflictsMatrixItem
        {
            byte _x;
            byte _y;
            byte _z;
            public byte X
            {
                get { return _x; }
                set { _x = value; }
            }
            public byte Y
            {
                get { return _y; }
                set { _y = value; }
            }
            public byte Z
            {
                get { return _z; }
                set { _z = value; }
            }
        }

        public enum EditModes
        {
            Detail,
            InPlace,
            PopupDetail,
            None,
        }
        /// <summary>
        /// AllowType is the value type of PlannerItemAllowEventArgs.Allow.
        /// </summary>
        public enum AllowType
        {
            AllowWithConfirmation,
            AllowWithoutConfirmation,
            NotAllowed,
        }
        public enum DayMapType
        {
            MultiDay,
            MultiResource,
            MultiDayResource,
            MultiResourceDay,
            None,
        }
        public enum HeaderType
        {
            Header,
            Group,
        }
        /// <summary>
        /// Position is the type of HeaderPosition and TimeAxisPosition.
        /// </summary>
        public enum Position
        {
            Both,
            First,
            Last,
            None,
        }
        public enum Range
        {
            Active,
            Full,
        }

        /// <summary>
        /// SelectionMode is the type of the Mode property, whose setter recomputes rows.
        /// </summary>
        public enum SelectionMode
        {
            Horizontal,
            Vertical,
        }
        /// <summary>
        /// Direction is private, so only code inside Planner can use it.
        /// </summary>
        private enum Direction
        {
            Down,
            Left,
            Right,
            Up,
            None,
        }
    }
}
