/*
 * Implements a Canvas-based planner control that lays out items on a grid of time slots against
 * resource or day columns. The constructor sets every default inside a BeginUpdate/StopUpdate
 * bracket: the time span, the item, group and position lists, one starting position for the
 * selected date, the brushes and the default cell width. It then hooks Loaded and SizeChanged.
 * Public events keep their handlers in private delegate fields through explicit add and remove
 * accessors, and several Raise helpers return a value from their event arguments so a handler can
 * supply a background, a text, a time or a permission. ApplyItemMove turns an item's new grid
 * position back into a resource and times, shifts any recurrence pattern, writes the change to the
 * data binding and then raises ItemMoved.
 */
namespace LannoVo {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using App.Text.Decoding;
    public partial class Planner : Canvas, IPlanner {
        PlannerDatabinding databinding;
        double savedWidth;
        double savedHeight;
        Style itemStyle;
        DispatcherTimer selectionScrollTimer;
        DispatcherTimer refreshTimer;
        double scrollOffset;
        /// <summary>
        /// Space kept for a scroll bar; the constructor subtracts it from the control width when it
        /// works out the default cell width.
        /// </summary>
        double scrollBarThickness = 20d;
        bool horizontalScrollVisible = true;
        bool verticalScrollVisible = true;
        double lastPointerX;
        double lastPointerY;
        bool isDragging;
        bool isMovingItem;
        bool itemWasMoved;
        string selectionStartCellName;
        /// <summary>
        /// Bounds and resource column of the current cell selection; all three start at -1.
        /// </summary>
        int selectionStart = -1;
        int selectionEnd = -1;
        int selectionResource = -1;
        bool isResizingTop;
        bool isResizingBottom;
        bool isResizingLeft;
        bool isResizingRight;
        bool isReclickOnSelectedItem;
        bool isDeleteButtonPressed;
        bool isRecurrenceGlyphPressed;
        PlannerItem activeItem;
        /// <summary>
        /// Index of the item being edited and of the one edited before it; both start at -1.
        /// </summary>
        int editIndex = -1;
        int lastEditIndex = -1;
        EditModes editMode;
        int detailEditHeight;
        int detailEditWidth;
        TextBox editTextBox;
        bool autoInsDel = true;
        bool autoEditOnCreate = true;
        bool autoCreateOnSelect = true;
        long layer;
        double DefaultCellWidth;
        /// <summary>
        /// When true, the constructor keeps DefaultCellWidth as it is instead of deriving it from
        /// the control width.
        /// </summary>
        bool hasCustomSize;
        double cellHeight;
        int columnCount;
        int rowCount;
        SelectionMode selectionMode;
        double gap;
        bool highlightCurrentTime;
        Brush currentTimeForeground;
        Brush currentBackBrushValue;
        Brush occupiedBrushValue;
        Brush occupiedBackBrush;
        Brush activeRowBrushValue;
        Brush activeRowSecondaryBrushValue;
        Brush inactiveRowBrushValue;
        Brush inactiveRowSecondaryBrushValue;
        Brush selectionBrush;
        Brush borderBrush;
        Brush eventsInHeaderBackground;
        Position completionPosition;
        Range completionRange;
        int completionSize;
        Brush barBrush;
        string completionPercentages = string.Empty;
        string displayFormatValue;
        string headerDisplayFormat;
        TimeSpan intervalSpan;
        DateTime spanStart;
        DateTime spanEnd;
        DateTime activeStart;
        DateTime activeEnd;
        DateTime periodStartDate;
        DateTime periodEndDate;
        double scrollOffsetHorizontal;
        double scrollOffsetVertical;
        Brush headerBackBrush;
        Brush headerBorderBrush;
        Brush headerBrush;
        Position headerPosition;
        bool headerRotate;
        double headerSize;
        double fullHeaderSize;
        bool hasVisibleHeaderItem;
        Brush timeAxisBackBrush;
        Brush timeAxisBorderBrush;
        Brush timeAxisBrush;
        Position timeAxisPosition;
        double timeAxisSize;
        bool timeAxisRotate;
        bool timeAxisRepeat;
        int selectedIndex;
        bool multiSelect;
        bool isCtrlDown;
        bool extendingSelection;
        bool multiCellSelect = true;
        string fieldFirstEndTime = string.Empty;
        string fieldFirstStartTime = string.Empty;
        string fieldEndTime = string.Empty;
        string fieldKey = string.Empty;
        string fieldNotes = string.Empty;
        string fieldRecurrency = string.Empty;
        string fieldResource = string.Empty;
        string fieldStartTime = string.Empty;
        string fieldSubject = string.Empty;
        string recurrencyGlyph = string.Empty;
        /// <summary>
        /// Both texts are produced by StringDecoder when the control is created.
        /// </summary>
        string confirmationText = StringDecoder.Decode(313114915);
        string confirmMessage = StringDecoder.Decode(313115003);
        DateTime selectedDate;
        DayMapType activeDayMap;
        int dayCount;
        DataTemplate itemTemplate;
        DataTemplate itemEditingContent;
        DataTemplate captionContent;
        UIElement headerElement;
        object savedToolTip;
        bool multiUser;
        bool hasFocus;
        bool isFirstMoveStep = true;
        double originalOpacity = 1d;
        bool isUIEnabled = true;
        int multiUserInterval = 5;
        string markedCellName = string.Empty;
        /// <summary>
        /// Initial Height and Width that the constructor assigns to the control.
        /// </summary>
        double defaultHeight = 500d;
        double defaultWidth = 500d;
        string namePrefix;
        bool isUpdating;
        int updateDepth;
        int disableDepth;
        bool isLoaded;
        EventHandler<PlannerItemOffsetEventArgs> itemEditingHandler;
        EventHandler<PlannerItemEventArgs> itemEditedHandler;
        EventHandler<PlannerItemEventArgs> itemRetrievedHandler;
        EventHandler<EventArgs> itemsRetrievedHandler;
        EventHandler<EventArgs> refreshHandler;
        EventHandler<EventArgs> selectionChangingHandler;
        EventHandler<EventArgs> selectionChangedHandler;
        IEnumerable hitElements;
        double savedTop;
        double savedLeft;
        PlannerItemLoader itemLoader;
        /// <summary>
        /// Builds the control's default state. Later steps depend on values set earlier: the active
        /// limits use the interval and span, the period uses the selected date and day count, and
        /// the cell width uses the position count.
        /// </summary>
        public Planner() {
            headerElement = null;
            // Opens an update bracket that StopUpdate closes at the end of the constructor, so
            // every assignment below, the size and list setters included, runs inside it.
            BeginUpdate();
            this.Background = new SolidColorBrush(Color.FromArgb(255, 227, 237, 247));
            this.Height = defaultHeight;
            this.Width = defaultWidth;
            timeAxisSize = 50d;
            cellHeight = 50d;
            detailEditHeight = 300;
            detailEditWidth = 300;
            editMode = EditModes.InPlace;
            selectionMode = SelectionMode.Vertical;
            intervalSpan = new TimeSpan(1, 0, 0);
            DateTime now = DateTime.Now;
            // The span starts at midnight of the current day and ends 24 hours later at the next
            // midnight.
            spanStart = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            spanEnd = spanStart.AddHours(24d);
            // The cast truncates to whole hours. With the default 1 hour interval the active start
            // is 4 hours after StartTime and the active end 4 hours before EndTime. An interval
            // under one hour gives 0, and the limits then equal StartTime and EndTime.
            int intervalHours = (int)Interval.TotalHours;
            activeStart = StartTime.AddHours(intervalHours * 4);
            activeEnd = EndTime.AddHours(-intervalHours * 4);
            // Each list is given this planner as its owner when it is created.
            Items = new PlannerItemList(this);
            Groups = new PlannerGroupList(this);
            Positions = new PlannerPositionList(this);
            displayFormatValue = StringDecoder.Decode(313114983);
            headerDisplayFormat = StringDecoder.Decode(313114982);
            selectedDate = DateTime.Today;
            activeDayMap = DayMapType.MultiResource;
            dayCount = 1;
            // Takes the date of selectedDate and the time of day of StartTime. If StartTime is
            // midnight, the period starts at 00:00:00 today.
            periodStartDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
            DateTime lastDay = periodStartDate.AddDays(dayCount - 1);
            // One second is taken off EndTime so the period ends inside the last slot, not at its
            // boundary. With an EndTime of the next midnight, this gives 23:59:59.
            DateTime lastSecond = EndTime.AddSeconds(-1d);
            // Takes the date of the last shown day and the time of day of lastSecond. With
            // dayCount 1 and a midnight EndTime, the period ends at 23:59:59 on the same day it
            // starts.
            periodEndDate = new DateTime(lastDay.Year, lastDay.Month, lastDay.Day, lastSecond.Hour, lastSecond.Minute, lastSecond.Second);
            // Adds one default column whose name is the selected date written with the header
            // format, so the grid has a resource before any are supplied.
            PlannerPosition position = new PlannerPosition(this);
            position.ID = StringDecoder.Decode(313114947);
            position.Name = selectedDate.ToString(HeaderDisplayFormat);
            Positions.Add(position);

            // Vertical gradient from top to bottom; it becomes the selection brush.
            LinearGradientBrush gridGradient = CreateGradient(new Point(0d, 0d), new Point(0d, 1d));
            AddStop(gridGradient, Colors.Yellow, 0d);
            AddStop(gridGradient, Colors.Orange, 1d);

            // The stops are added out of offset order. The two stops at 0.4 meet with no blend, so
            // the colour changes sharply there. This gradient becomes the occupied background.
            LinearGradientBrush dayGradient = CreateGradient(new Point(0d, 0d), new Point(0d, 1d));
            AddStop(dayGradient, Color.FromArgb(255, 253, 216, 172), 0d);
            AddStop(dayGradient, Color.FromArgb(255, 255, 221, 145), 1d);
            AddStop(dayGradient, Color.FromArgb(255, 255, 187, 117), 0.4);
            AddStop(dayGradient, Color.FromArgb(255, 250, 178, 76), 0.4);

            // Same sharp split at 0.4 as the day gradient. This one is the background for the
            // current time.
            LinearGradientBrush currentGradient = CreateGradient(new Point(0d, 0d), new Point(0d, 1d));
            AddStop(currentGradient, Color.FromArgb(255, 241, 174, 116), 0d);
            AddStop(currentGradient, Color.FromArgb(255, 253, 159, 76), 1d);
            AddStop(currentGradient, Color.FromArgb(255, 243, 145, 67), 0.4);
            AddStop(currentGradient, Color.FromArgb(255, 241, 115, 16), 0.4);

            // Four stops with a sharp change at 0.4; this gradient becomes the header background.
            LinearGradientBrush cellGradient = CreateGradient(new Point(0d, 0d), new Point(0d, 1d));
            AddStop(cellGradient, Color.FromArgb(255, 226, 238, 254), 0d);
            AddStop(cellGradient, Color.FromArgb(255, 204, 221, 241), 0.4);
            AddStop(cellGradient, Color.FromArgb(255, 168, 202, 238), 0.4);
            AddStop(cellGradient, Color.FromArgb(255, 185, 215, 248), 1d);

            // Horizontal gradient from left to right, used as the completion bar brush. It is
            // darker at the edges and holds the lighter colour from 10% to 90%.
            LinearGradientBrush barGradient = CreateGradient(new Point(0d, 0.5), new Point(1d, 0.5));
            AddStop(barGradient, Color.FromArgb(255, 18, 190, 41), 0d);
            AddStop(barGradient, Color.FromArgb(255, 21, 217, 55), 0.1);
            AddStop(barGradient, Color.FromArgb(255, 21, 217, 55), 0.9);
            AddStop(barGradient, Color.FromArgb(255, 18, 190, 41), 1d);

            ItemLoader = new PlannerItemLoader(this);
            RecalculateGridSize();
            // Falls back to one column unless there are more than one position. With no positions
            // at all, this also keeps the divisor below from being zero.
            int columns = 1;
            if (Positions.Count > 1) {
                columns = Positions.Count;
            }
            if (!hasCustomSize) {
                // The cast applies to the whole width, and the division is then integer division.
                // Take a width of 500, a 20 wide scroll bar and a 50 wide time axis: 430 for one
                // column, or 430 / 3 = 143 for three columns, with the remainder dropped.
                DefaultCellWidth = (int)(GetWidthOrDefault() - scrollBarThickness - TimeAxisSize) / columns;
            }
            gap = 15d;
            layer = 0L;
            highlightCurrentTime = true;
            currentTimeForeground = new SolidColorBrush(Colors.Black);
            currentBackBrushValue = currentGradient;
            occupiedBrushValue = new SolidColorBrush(Colors.Black);
            occupiedBackBrush = dayGradient;
            timeAxisBrush = new SolidColorBrush(Color.FromArgb(255, 88, 143, 200));
            timeAxisBorderBrush = new SolidColorBrush(Color.FromArgb(255, 88, 143, 200));
            activeRowBrushValue = new SolidColorBrush(Color.FromArgb(255, 255, 255, 213));
            inactiveRowBrushValue = new SolidColorBrush(Color.FromArgb(255, 255, 244, 188));
            activeRowSecondaryBrushValue = new SolidColorBrush(Color.FromArgb(175, 255, 255, 213));
            inactiveRowSecondaryBrushValue = new SolidColorBrush(Color.FromArgb(175, 255, 244, 188));
            selectionBrush = gridGradient;
            borderBrush = new SolidColorBrush(Color.FromArgb(255, 82, 135, 201));
            eventsInHeaderBackground = new SolidColorBrush(Color.FromArgb(255, 153, 187, 225));
            headerBorderBrush = new SolidColorBrush(Color.FromArgb(255, 88, 143, 200));
            headerBackBrush = cellGradient;
            headerBrush = new SolidColorBrush(Color.FromArgb(255, 88, 143, 200));
            timeAxisBackBrush = new SolidColorBrush(Colors.Transparent);
            headerPosition = Position.First;
            timeAxisPosition = Position.First;
            barBrush = barGradient;
            completionPosition = Position.None;
            completionRange = Range.Full;
            completionSize = 20;
            headerSize = 30d;
            RecalculateHeaderExtent();
            headerRotate = false;
            timeAxisRotate = false;
            // No item is selected when the control starts.
            selectedIndex = -1;
            // Closes the update bracket opened at the start of the constructor.
            StopUpdate();
            // Both handlers are attached only after the defaults are in place.
            this.Loaded += new RoutedEventHandler(Planner_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(Planner_SizeChanged);
        }
        /// <summary>
        /// Makes an empty linear gradient running from start to end in relative coordinates, where
        /// 0 to 1 covers the painted area.
        /// </summary>
        static LinearGradientBrush CreateGradient(Point start, Point end) {
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = start;
            brush.EndPoint = end;
            return brush;
        }
        /// <summary>
        /// Appends a stop to the brush. The gradient places stops by offset, so the order in which
        /// they are added only matters for stops that share an offset.
        /// </summary>
        static void AddStop(GradientBrush brush, Color color, double offset) {
            GradientStop stop = new GradientStop();
            stop.Color = color;
            stop.Offset = offset;
            brush.GradientStops.Add(stop);
        }
        /// <summary>
        /// Each registration names a static callback that runs when that property's value changes.
        /// </summary>
        public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register("Groups", typeof(PlannerGroupList), typeof(Planner), new PropertyMetadata(new PropertyChangedCallback(OnGroupsChanged)));
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(PlannerItemList), typeof(Planner), new PropertyMetadata(new PropertyChangedCallback(OnItemsChanged)));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(Planner), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback(OnItemsSourceChanged)));
        public static readonly DependencyProperty PositionsProperty = DependencyProperty.Register("Positions", typeof(PlannerPositionList), typeof(Planner), new PropertyMetadata(new PropertyChangedCallback(OnPositionsChanged)));
        /// <summary>
        /// Delegate field that holds the CellClick subscribers; the add and remove accessors
        /// combine delegates into it and take them out again.
        /// </summary>
        private EventHandler<CellEventArgs> cellClickHandler;
        public event EventHandler<CellEventArgs> CellClick {
            add {
                cellClickHandler += value;
            }
            remove {
                cellClickHandler -= value;
            }
        }
        /// <summary>
        /// Copies the field to a local first, so a handler removed between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        void RaiseCellClick(CellEventArgs args) {
            EventHandler<CellEventArgs> handler = this.cellClickHandler;
            if (handler != null) {
                handler(this, args);
            }
        }
        private EventHandler<CellBackgroundEventArgs> cellBackgroundHandler;
        public event EventHandler<CellBackgroundEventArgs> GetCellBackground {
            add {
                cellBackgroundHandler += value;
            }
            remove {
                cellBackgroundHandler -= value;
            }
        }
        /// <summary>
        /// Handlers may set args.Background. The method returns whatever the args hold after every
        /// handler has run, or the value the caller put in when no handler is attached.
        /// </summary>
        Brush RaiseCellBackground(CellBackgroundEventArgs args) {
            if (this.cellBackgroundHandler != null) {
                EventHandler<CellBackgroundEventArgs> handler = this.cellBackgroundHandler;
                if (handler != null) {
                    handler(this, args);
                }
            }
            return args.Background;
        }
        private EventHandler<CellTextEventArgs> cellTextHandler;
        public event EventHandler<CellTextEventArgs> GetCellText {
            add {
                cellTextHandler += value;
            }
            remove {
                cellTextHandler -= value;
            }
        }
        /// <summary>
        /// Returns args.Text after the handlers run, so a subscriber can replace the text the
        /// caller proposed.
        /// </summary>
        string RaiseCellText(CellTextEventArgs args) {
            if (this.cellTextHandler != null) {
                EventHandler<CellTextEventArgs> handler = this.cellTextHandler;
                if (handler != null) {
                    handler(this, args);
                }
            }
            return args.Text;
        }
        private EventHandler<TimeAxisTextEventArgs> timeAxisTextHandler;
        public event EventHandler<TimeAxisTextEventArgs> GetTimeAxisText {
            add {
                timeAxisTextHandler += value;
            }
            remove {
                timeAxisTextHandler -= value;
            }
        }
        /// <summary>
        /// Same pattern as RaiseCellText, for the text of a time axis label.
        /// </summary>
        string RaiseTimeAxisText(TimeAxisTextEventArgs args) {
            if (this.timeAxisTextHandler != null) {
                EventHandler<TimeAxisTextEventArgs> handler = this.timeAxisTextHandler;
                if (handler != null) {
                    handler(this, args);
                }
            }
            return args.Text;
        }
        private EventHandler<TimeAxisTimeEventArgs> timeAxisTimeHandler;
        public event EventHandler<TimeAxisTimeEventArgs> GetTimeAxisTime {
            add {
                timeAxisTimeHandler += value;
            }
            remove {
                timeAxisTimeHandler -= value;
            }
        }
        /// <summary>
        /// Returns args.TimeStamp after the handlers run; with no subscriber, the caller's time
        /// comes back unchanged.
        /// </summary>
        DateTime RaiseTimeAxisTime(TimeAxisTimeEventArgs args) {
            if (this.timeAxisTimeHandler != null) {
                EventHandler<TimeAxisTimeEventArgs> handler = this.timeAxisTimeHandler;
                if (handler != null) {
                    handler(this, args);
                }
            }
            return args.TimeStamp;
        }
        private EventHandler<PlannerItemEventArgs> itemCaptionClickHandler;
        public event EventHandler<PlannerItemEventArgs> ItemCaptionClick {
            add {
                itemCaptionClickHandler += value;
            }
            remove {
                itemCaptionClickHandler -= value;
            }
        }
        void RaiseItemCaptionClick(PlannerItemEventArgs args) {
            EventHandler<PlannerItemEventArgs> handler = this.itemCaptionClickHandler;
            if (handler != null) {
                handler(this, args);
            }
        }
        private EventHandler<PlannerItemEventArgs> itemRecurrencyClickHandler;
        public event EventHandler<PlannerItemEventArgs> ItemRecurrencyClick {
            add {
                itemRecurrencyClickHandler += value;
            }
            remove {
                itemRecurrencyClickHandler -= value;
            }
        }
        void RaiseItemRecurrencyClick(PlannerItemEventArgs args) {
            EventHandler<PlannerItemEventArgs> handler = this.itemRecurrencyClickHandler;
            if (handler != null) {
                handler(this, args);
            }
        }
        private EventHandler<PlannerItemAllowEventArgs> itemInsertedHandler;
        public event EventHandler<PlannerItemAllowEventArgs> ItemInserted {
            add {
                itemInsertedHandler += value;
            }
            remove {
                itemInsertedHandler -= value;
            }
        }
        /// <summary>
        /// The returned AllowType is whatever the handlers left in args.Allow, or its initial value
        /// when no handler is attached.
        /// </summary>
        AllowType RaiseItemInserted(PlannerItemAllowEventArgs args) {
            if (this.itemInsertedHandler != null) {
                EventHandler<PlannerItemAllowEventArgs> handler = this.itemInsertedHandler;
                if (handler != null) {
                    handler(this, args);
                }
            }
            return args.Allow;
        }
        private EventHandler<PlannerItemAllowEventArgs> itemDeletedHandler;
        public event EventHandler<PlannerItemAllowEventArgs> ItemDeleted {
            add {
                itemDeletedHandler += value;
            }
            remove {
                itemDeletedHandler -= value;
            }
        }
        /// <summary>
        /// Works like RaiseItemInserted: handlers may change args.Allow, and that value is
        /// returned.
        /// </summary>
        AllowType RaiseItemDeleted(PlannerItemAllowEventArgs args) {
            if (this.itemDeletedHandler != null) {
                EventHandler<PlannerItemAllowEventArgs> handler = this.itemDeletedHandler;
                if (handler != null) {
                    handler(this, args);
                }
            }
            return args.Allow;
        }
        private EventHandler<PlannerItemEventArgs> itemSelectedHandler;
        public event EventHandler<PlannerItemEventArgs> ItemSelected {
            add {
                itemSelectedHandler += value;
            }
            remove {
                itemSelectedHandler -= value;
            }
        }
        void RaiseItemSelected(PlannerItemEventArgs args) {
            EventHandler<PlannerItemEventArgs> handler = this.itemSelectedHandler;
            if (handler != null) {
                handler(this, args);
            }
        }
        private EventHandler<PlannerItemEventArgs> itemMovedHandler;
        public event EventHandler<PlannerItemEventArgs> ItemMoved {
            add {
                itemMovedHandler += value;
            }
            remove {
                itemMovedHandler -= value;
            }
        }
        /// <summary>
        /// Serves as the ItemMoved raiser. Before the event fires, it writes the item's grid
        /// position (ResPos, StartPos, EndPos) back into its resource ID, its times and any
        /// recurrence pattern.
        /// </summary>
        void ApplyItemMove(PlannerItemEventArgs args) {
            // The resource and time changes are made inside an update bracket. The data binding
            // and the handlers only run after StopUpdate, so they see the finished values.
            this.BeginUpdate();
            {
                // The times from before the move are kept so the shift can be applied to the first
                // recurrence.
                DateTime st = args.Item.StartTime;
                DateTime e = args.Item.EndTime;
                // Columns repeat the positions once per day, so the column index wraps around.
                // With 3 positions, column 4 maps to position 4 % 3 = 1.
                if (this.DayMapping == DayMapType.MultiResourceDay) {
                    args.Item.ResourceID = this.Positions[args.Item.ResPos % this.Positions.Count].ID;
                } else if (this.DayMapping == DayMapType.MultiDayResource) {
                    // Each position covers NumberOfDays adjacent columns. With 2 days, column 3
                    // maps to position 3 / 2 = 1.
                    args.Item.ResourceID = this.Positions[args.Item.ResPos / this.NumberOfDays].ID;
                } else {
                    // In any other mapping, each column is one position, and ResPos indexes
                    // Positions directly.
                    args.Item.ResourceID = this.Positions[args.Item.ResPos].ID;
                }
                // The grid positions go to PosToTimeStamp one past their stored value; the last
                // argument is false for the start and true for the end.
                args.Item.StartTime = this.PosToTimeStamp(args.Item.StartPos + 1, args.Item.ResPos, args.Item, false);
                args.Item.EndTime = this.PosToTimeStamp(args.Item.EndPos + 1, args.Item.ResPos, args.Item, true);
                // A non-empty Recurrency string marks a recurring item, whose first occurrence
                // must move by the same amount.
                if (args.Item.Recurrency.Length > 0) {
                    // Applies the same shift to the first occurrence. If the item moved from
                    // 09:00–10:00 to 11:00–12:00, both first times move 2 hours later.
                    args.Item.RecurrencyStartTimeFirst = args.Item.RecurrencyStartTimeFirst.Add(args.Item.StartTime - st);
                    args.Item.RecurrencyEndTimeFirst = args.Item.RecurrencyEndTimeFirst.Add(args.Item.EndTime - e);
                    // Rebuilds the pattern from the shifted first occurrence. This recomputes the
                    // overall earliest and latest times and the composed recurrence string.
                    PlanRecurr pr = new PlanRecurr();
                    pr.StartTime = args.Item.RecurrencyStartTimeFirst;
                    pr.EndTime = args.Item.RecurrencyEndTimeFirst;
                    pr.Generate(args.Item.Recurrency);
                    args.Item.RecurrencyStartTime = pr.MinTime;
                    args.Item.RecurrencyEndTime = pr.MaxTime;
                    args.Item.Recurrency = pr.Compose();
                }
                this.StopUpdate();
                // Only items that came from the data binding are written back to it.
                if (this.Databinding != null && args.Item.DBItem) {
                    this.Databinding.Update(args.Item);
                }
                // Subscribers are told last, after the item and its bound data already hold the
                // new values.
                if (this.itemMovedHandler != null) {
                    EventHandler<PlannerItemEventArgs> handler = this.itemMovedHandler;
                    if (handler != null) {
                        handler(this, args);
                    }
                }
            }
        }
        private EventHandler<PlannerItemEventArgs> itemSizedHandler;
        public event EventHandler<PlannerItemEventArgs> ItemSized {
            add {
                itemSizedHandler += value;
            }
            remove {
                itemSizedHandler -= value;
            }
        }
    }
}
