/*
 * A WPF Canvas-based month planner that implements IPlanner, holding its layout, drawing,
 * selection, drag and editing state in private fields and its per-event handlers in delegate
 * fields. The constructor sets up the instance in a fixed order. It wires the data connection and
 * the Loaded and SizeChanged handlers, then, between BeginUpdate and StopUpdate, fills in default
 * brushes, the displayed period, size defaults and localized month names. It creates the two item
 * lists last.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace VallaNix
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        private EditModes _editMode = EditModes.InPlace;
        private int _numberOfDays;
        /// <summary>
        /// Starts at a seven-day week and is kept apart from _numberOfDays above, which starts at
        /// zero.
        /// </summary>
        private int numberOfDays = 7;
        private int iDragExtraDays;
        /// <summary>
        /// Selection and edit indexes start at -1, which lies outside any valid list position until
        /// a real index is stored.
        /// </summary>
        private int _selectedIndexDL = -1;
        private int PrevIndex = -1;
        private int iPlannerItemsCounter;
        private int _editIndex = -1;
        private int _editIndexDL = -1;
        private int _detailEditHeight = 200;
        private int _detailEditWidth = 200;
        private double _colWeekNumbersWidth;
        private double _headerHeight;
        private double _dayNamesHeight;
        private double _todayStrokeThickness = 1;
        private bool _headerVisible = true;
        private bool _colWeeknumbersVisible = true;
        private bool _nextMonthButtonVisible = true;
        private bool _previousMonthButtonVisible = true;
        private bool _showDaysBeforeMonth = true;
        private bool _showDaysAfterMonth = true;
        private bool _smallWeekend;
        private bool _rotateWeekNumbers = true;
        private bool _trackingMouseMove;
        private bool _autoCreateOnSelect;
        /// <summary>
        /// Field initializers run once per instance, so _startMonth and activeMonth each take the
        /// clock reading at construction.
        /// </summary>
        private DateTime _startMonth = DateTime.Now;
        private DateTime activeMonth = DateTime.Now;
        /// <summary>
        /// A parameterless DateTime is DateTime.MinValue, so both selection dates start at the
        /// earliest representable value rather than at a real day.
        /// </summary>
        private DateTime _selectionStartDate = new DateTime();
        private DateTime _selectionEndDate = new DateTime();
        private DayOfWeek _firstDayOfWeek = DayOfWeek.Monday;
        private string _completions = string.Empty;
        private List<string> liRectangles = new List<string>();
        private List<string> liSelection = new List<string>();
        /// <summary>
        /// Enum ToString yields the member name, so these day labels are the English identifiers,
        /// not culture names. The order starts at Monday, matching the _firstDayOfWeek default.
        /// </summary>
        private string[] days = new string[] { DayOfWeek.Monday.ToString(), DayOfWeek.Tuesday.ToString(), DayOfWeek.Wednesday.ToString(), DayOfWeek.Thursday.ToString(), DayOfWeek.Friday.ToString(), DayOfWeek.Saturday.ToString(), DayOfWeek.Sunday.ToString() };
        /// <summary>
        /// Sized for twelve months and filled from the current culture in the constructor.
        /// </summary>
        private string[] months = new string[12];
        private string startDragID = null;
        private string stopDragID = null;
        private string startKeyBID = null;
        private string lastDrawnCellName = null;
        private string firstDayOfMonthID = null;
        private string lastDayOfMonthID = null;
        private double _defaultHeight = 500;
        private double _defaultWidth = 500;
        private double ItemWidth;
        private double ItemHeight;
        private double dCanvasHeaderHeight;
        private double dayCellHeight;
        private double dayCellWidth;
        private double dRowHeight;
        private double beginX;
        private double beginY;
        private double originalTop;
        private double originalLeft;
        private double ScrollHorizontal;
        private double ScrollVertical;
        private DateTime _startTime;
        private DateTime _endTime;
        private DateTime _periodEndDate;
        private DateTime _periodStartDate;
        private Brush _activeMonthBackBrush;
        private Brush _inactiveMonthBackBrush;
        private Brush _activeMonthTextBrush;
        private Brush _inactiveMonthTextBrush;
        private Brush _dayNamesTextBrush;
        private Brush _headerTextBrush;
        private Brush _weekNumberTextBrush;
        private Brush _dayNamesBackBrush;
        private Brush _selectionBrush;
        private Brush _todayFillBrush;
        private Brush _todayStrokeBrush;
        private Brush _activeMonthHeaderBackBrush;
        private Brush _inactiveMonthHeaderBackBrush;
        private Brush _dayBorderBrush;
        private Brush _headerBackBrush;
        private Brush _colWeekNumbersBackBrush;
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string _recurrencyGlyph = string.Empty;
        private string _fieldKey;
        private string _fieldSubject;
        private string _fieldNotes;
        private string _fieldStartTime;
        private string _fieldEndTime;
        private string _fieldResource;
        private string _fieldRecurrency;
        private string _fieldFirstStartTime;
        private string _fieldFirstEndTime;
        private bool ClickedInsideWeekend;
        private bool ShiftKeyDown;
        private bool IsItemInsert;
        private bool itemMoveStarted;
        private bool isItemEdit;
        private bool RecButtonDown;
        private bool _showSelectionPreview;
        private bool isSelectedMode;
        private bool isEditMode;
        private bool isTrackingMouse;
        private bool isDeleteButtonDown;
        private bool isTrackingSizeLeft;
        private bool isTrackingSizeRight;
        private UIElement GetPositionElement;
        private TextBox currentEdit;
        private DataTemplate _itemContent;
        private DataTemplate _captionContent;
        private DataTemplate _itemEditingContent;
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string _displayFormat;
        [EditorBrowsable(EditorBrowsableState.Never)]
        private Style _itemStyle;
        private FrameworkElement _fe;
        private ArrayList hitsResultList = new ArrayList();
        /// <summary>
        /// Public, and created in the constructor as a second PlannerItemList next to Items.
        /// </summary>
        public PlannerItemList DisplayList;
        private PlannerDatabinding _databinding;
        private bool _isUpdating;
        private int _updateCount;
        private string _uniqueID;
        private bool _isLoaded;
        private bool _isSizeChanged;
        private bool _showToday;
        private bool isLastItem;
        /// <summary>
        /// Delegate fields for the planner's notifications, each null until a handler is attached.
        /// Most carry MonthPlannerItemEventArgs, one carries offset arguments, and the double-click
        /// and tooltip-closing ones use plain EventArgs.
        /// </summary>
        private EventHandler<MonthPlannerItemEventArgs> ItemKeyDownEvent;
        private EventHandler<MonthPlannerItemEventArgs> SelectionChangedEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemCreateEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemContentChangingEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemContentClickedEvent;
        private EventHandler<MonthPlannerItemOffsetEventArgs> ItemOffsetChangingEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemClickedEvent;
        private EventHandler<EventArgs> ItemDoubleClickedEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemDeletedEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemEditBeginEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemEditEndEvent;
        private EventHandler<MonthPlannerItemEventArgs> ItemTooltipRequestEvent;
        private EventHandler<EventArgs> ItemTooltipClosingEvent;

        /// <summary>
        /// The order matters: brush and size assignments run after BeginUpdate and before
        /// StopUpdate, and Items and DisplayList are created only after every other default is in
        /// place.
        /// </summary>
        public MonthPlanner()
        {
            // Points are measured relative to the planner itself until this element is replaced.
            this.GetPositionElement = this;
            // The data connection receives this instance, so it can reach the planner it serves.
            this.DataConnection = new PlannerDataConnection(this);
            // Loaded and SizeChanged are attached before any property is set, so both handlers are
            // in place for the planner's first load and resize.
            base.Loaded += new RoutedEventHandler(this.MonthPlanner_Loaded);
            base.SizeChanged += new SizeChangedEventHandler(this.MonthPlanner_SizeChanged);
            // Paired with StopUpdate as the constructor's last statement, so any change that adds
            // an early exit must keep the two calls matched.
            this.BeginUpdate();
            this.ActiveMonthBackBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0xd5));
            this.ActiveMonthTextBrush = new SolidColorBrush(Color.FromArgb(0xff, 0, 0, 0));
            this.InactiveMonthBackBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xf4, 0xbc));
            this.InactiveMonthTextBrush = new SolidColorBrush(Color.FromArgb(0xff, 150, 150, 150));
            this.DayNamesTextBrush = new SolidColorBrush(Color.FromArgb(0xff, 0, 0, 0));
            this.HeaderTextBrush = new SolidColorBrush(Color.FromArgb(0xff, 0, 0, 0));
            this.WeekNumberTextBrush = new SolidColorBrush(Color.FromArgb(0xff, 0, 0, 0));
            this.TodayFillBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xd9, 0xcf, 160));
            this.TodayStrokeBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x52, 0x87, 0xc9));
            this.DayBorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x52, 0x87, 0xc9));
            this.ColWeekNumbersBackBrush = new SolidColorBrush(Colors.Transparent);
            this.HeaderBackBrush = new SolidColorBrush(Colors.Transparent);
            // A vertical gradient: StartPoint (0,0) to EndPoint (0,1) in relative coordinates runs
            // top to bottom. Two stops share offset 0.4, which gives a sharp color change at 40%
            // of the height instead of a smooth blend.
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0.0, 0.0);
            brush.EndPoint = new Point(0.0, 1.0);
            GradientStop item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xe2, 0xee, 0xfe);
            item.Offset = 0.0;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xcc, 0xdd, 0xf1);
            item.Offset = 0.4;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xa8, 0xca, 0xee);
            item.Offset = 0.4;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xb9, 0xd7, 0xf8);
            item.Offset = 1.0;
            brush.GradientStops.Add(item);
            this.ActiveMonthHeaderBackBrush = brush;
            // The inactive header repeats the active header's four colors and offsets, but with
            // alpha 150 of 255, so the same gradient draws partly transparent.
            brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0.0, 0.0);
            brush.EndPoint = new Point(0.0, 1.0);
            item = new GradientStop();
            item.Color = Color.FromArgb(150, 0xe2, 0xee, 0xfe);
            item.Offset = 0.0;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(150, 0xcc, 0xdd, 0xf1);
            item.Offset = 0.4;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(150, 0xa8, 0xca, 0xee);
            item.Offset = 0.4;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(150, 0xb9, 0xd7, 0xf8);
            item.Offset = 1.0;
            brush.GradientStops.Add(item);
            this.InactiveMonthHeaderBackBrush = brush;
            // Day names get their own brush instance with the same stops as the active header, so
            // editing one brush's stops leaves the other unchanged.
            brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0.0, 0.0);
            brush.EndPoint = new Point(0.0, 1.0);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xe2, 0xee, 0xfe);
            item.Offset = 0.0;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xcc, 0xdd, 0xf1);
            item.Offset = 0.4;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xa8, 0xca, 0xee);
            item.Offset = 0.4;
            brush.GradientStops.Add(item);
            item = new GradientStop();
            item.Color = Color.FromArgb(0xff, 0xb9, 0xd7, 0xf8);
            item.Offset = 1.0;
            brush.GradientStops.Add(item);
            this.DayNamesBackBrush = brush;
            // The selection gradient runs from yellow at the top (offset 0) to orange at the
            // bottom (offset 1).
            LinearGradientBrush brush2 = new LinearGradientBrush();
            brush2.StartPoint = new Point(0.0, 0.0);
            brush2.EndPoint = new Point(0.0, 1.0);
            GradientStop stop2 = new GradientStop();
            stop2.Color = Colors.Yellow;
            stop2.Offset = Convert.ToDouble(0);
            brush2.GradientStops.Add(stop2);
            stop2 = new GradientStop();
            stop2.Color = Colors.Orange;
            stop2.Offset = Convert.ToDouble(1);
            brush2.GradientStops.Add(stop2);
            this.SelectionBrush = brush2;
            // The displayed period starts at midnight on the 1st of the StartMonth month.
            this._periodStartDate = new DateTime(this.StartMonth.Year, this.StartMonth.Month, 1, 0, 0, 0);
            // The period ends at 23:59:59 on the month's last day, with DaysInMonth handling month
            // length and leap years. For example, for a February in a leap year DaysInMonth
            // returns 29, so the end becomes the 29th at 23:59:59.
            this._periodEndDate = new DateTime(this.StartMonth.Year, this.StartMonth.Month, DateTime.DaysInMonth(this.StartMonth.Year, this.StartMonth.Month), 0x17, 0x3b, 0x3b);
            // A default background is applied only when none has been set.
            if (base.Background == null)
            {
                base.Background = new SolidColorBrush(Color.FromArgb(0xff, 0xe3, 0xed, 0xf7));
            }
            // A WPF element's Width and Height default to NaN (auto), so an unsized planner
            // becomes 800 by 600.
            if (double.IsNaN(this.Width))
            {
                this.Width = 800.0;
            }
            if (double.IsNaN(this.Height))
            {
                this.Height = 600.0;
            }
            // Zero is treated as unset for these three measures, which start at the field default
            // of 0. They receive 20 for day names, 30 for the header and 40 for the week-number
            // column.
            if (this.DayNamesHeight == 0.0)
            {
                this.DayNamesHeight = 20.0;
            }
            if (this.HeaderHeight == 0.0)
            {
                this.HeaderHeight = 30.0;
            }
            if (this.ColWeekNumbersWidth == 0.0)
            {
                this.ColWeekNumbersWidth = 40.0;
            }
            // num counts only the names actually stored, so it is the next free slot in months.
            int num = 0;
            // MonthNames has 13 entries, and for twelve-month calendars the 13th is empty.
            // Skipping empty entries fills indexes 0 to 11, with January at index 0.
            foreach (object obj2 in DateTimeFormatInfo.CurrentInfo.MonthNames)
            {
                if (!obj2.ToString().Equals(""))
                {
                    this.months[num] = obj2.ToString();
                    num++;
                }
            }
            // The item lists are created last, each given this planner as its owner.
            this.Items = new PlannerItemList(this);
            this.DisplayList = new PlannerItemList(this);
            this.StopUpdate();
        }
    }
}
