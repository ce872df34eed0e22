/*
 * Sets up the default state of a canvas-based scheduling grid and exposes the hooks that host code
 * uses to customize cells, time-axis labels and times, and to approve item inserts and deletes.
 * The constructor does all its setup between BeginUpdate and StopUpdate. It sets defaults for a
 * one-day view with hourly rows, adds a single position, builds the gradient brushes, then derives
 * the row count and column width and subscribes to Loaded and SizeChanged. Each On... helper
 * raises its event only when a handler is attached. The value-returning helpers hand back whatever
 * the args object holds afterward, so a handler changes the result by writing into the args, and
 * with no handler the preset value passes through unchanged.
 */
namespace VallaNix
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Media;
	using System.Windows.Threading;


	public partial class Planner : Canvas, IPlanner
	{
		PlannerDatabinding _databinding;
		double ItemWidth;
		double ItemHeight;
		/// <summary>
		/// Subtracted from the control width when the constructor computes the default column
		/// width.
		/// </summary>
		private double ScrollBarSize = 20;
		private bool ScrollBarHorizontal = true;
		private bool ScrollBarVertical = true;
		/// <summary>
		/// Selection bounds and position use -1 to mean that no cell is selected.
		/// </summary>
		private int _selectionStart = -1;
		private int _selectionEnd = -1;
		private int _selectionPosition = -1;
		/// <summary>
		/// -1 means no item is currently in edit.
		/// </summary>
		private int _editIndex = -1;
		private int PrevIndex =- 1;
		private bool _autoInsDel = true;
		private bool _autoEditOnCreate = true;
		private bool _autoCreateOnSelect = true;
		private string _completions = string.Empty;
		private bool _multiCellSelect = true;
		private string _fieldFirstEndTime = string.Empty;
		private string _fieldFirstStartTime = string.Empty;
		private string _fieldEndTime = string.Empty;
		private string _fieldKey = string.Empty;
		private string _fieldNotes = string.Empty;
		private string _fieldRecurrency = string.Empty;
		private string _fieldResource = string.Empty;
		private string _fieldStartTime = string.Empty;
		private string _fieldSubject = string.Empty;
		private string _recurrencyGlyph = string.Empty;
		System.Windows.Style _itemStyle;
		/// <summary>
		/// Confirmation prompt texts, kept as fields so each can be replaced per instance.
		/// </summary>
		private string MsgConfirmDelete = "Are you sure you want to delete this item?";
		private string MsgConfirmInsert = "Are you sure you want to insert an item?";
		private DispatcherTimer selectionScrollTimer;
		private DispatcherTimer checkIfDirtyTimer;
		private bool useScrollPos = true;
		private double selectionScrollValue = 0;
		private double beginX;
		private double beginY;
		/// <summary>
		/// Mouse-tracking flags all start false, so no drag, resize or edit gesture is in progress
		/// at construction.
		/// </summary>
		private bool trackingMouseMove = false;
		private bool trackingItemMove = false;
		private bool itemMoveStarted = false;
		private string startDragID;
		private bool trackingSizeTop = false;
		private bool trackingSizeBottom = false;
		private bool trackingSizeLeft = false;
		private bool trackingSizeRight = false;
		private bool trackingItemEdit = false;
		private bool DelButtonDown = false;
		private bool RecButtonDown = false;
		private double _tempOpacity = 1;
		private PlannerItem itemIsMoving;
		private Planner.EditModes _editMode;
		private int _detailEditHeight;
		private int _detailEditWidth;
		private System.Windows.Controls.TextBox currentEdit;
		private long _layer;
		/// <summary>
		/// The constructor computes _colWidth only while _colWidthSet is false.
		/// </summary>
		private double _colWidth;
		private bool _colWidthSet;
		private bool _isEnabled = true;
		private double _rowHeight;
		private int _colCount;
		private int _rowCount;
		private Planner.SelectionMode _mode;
		private double _gap;
		private bool _showCurrent;
		private System.Windows.Media.Brush _currentBrush;
		private System.Windows.Media.Brush _currentBackBrush;
		private System.Windows.Media.Brush _occupiedBrush;
		private System.Windows.Media.Brush _occupiedBackBrush;
		private System.Windows.Media.Brush _activeRowBrush;
		private System.Windows.Media.Brush _activeRowSecondaryBrush;
		private System.Windows.Media.Brush _inactiveRowBrush;
		private System.Windows.Media.Brush _inactiveRowSecondaryBrush;
		private System.Windows.Media.Brush _selectionBrush;
		private System.Windows.Media.Brush _borderBrush;
		private System.Windows.Media.Brush _eventsInHeaderBackground;
		private Planner.Position _completionPosition;
		private Planner.Range _completionRange;
		private int _completionSize;
		private System.Windows.Media.Brush _completionBrush;
		private string _displayFormat;
		private string _headerDisplayFormat;
		private System.TimeSpan _interval;
		private System.DateTime _startTime;
		private System.DateTime _endTime;
		private System.DateTime _activeStartTime;
		private System.DateTime _activeEndTime;
		private System.DateTime _periodStartDate;
		private System.DateTime _periodEndDate;
		double ScrollHorizontal = 0;
		double ScrollVertical = 0;
		private System.Windows.Media.Brush _headerBackBrush;
		private System.Windows.Media.Brush _headerBorderBrush;
		private System.Windows.Media.Brush _headerBrush;
		private Planner.Position _headerPosition;
		private bool _headerRotate;
		private double _headerSize;
		private double _fullHeaderSize;
		private bool _inHeaderEvents;
		private System.Windows.Media.Brush _timeAxisBackBrush;
		private System.Windows.Media.Brush _timeAxisBorderBrush;
		private System.Windows.Media.Brush _timeAxisBrush;
		private Planner.Position _timeAxisPosition;
		private double _timeAxisSize;
		private bool _timeAxisRotate;
		private bool _timeAxisRepeat;
		private int _selectedIndex;
		private bool _multiSelect;
		private bool _ctrlKeyDown;
		private bool ShiftKeyDown;
		private System.DateTime _day;
		private Planner.DayMapType _dayMapping;
		private int _numberOfDays;
		private System.Windows.DataTemplate _itemContent;
		private System.Windows.DataTemplate _itemEditingContent;
		private System.Windows.DataTemplate _captionContent;
		private System.Windows.UIElement GetPositionElement;
		private object _tempToolTip;
		private bool _multiUser;
		private bool _hasFocus;
		private string _uniqueID;
		private bool _isUpdating;
		private int _updateCount;
		private int _disableCount;
		private int _multiUserInterval = 5;
		private string _focusRectangle = string.Empty;
		private bool _isLoaded;
		/// <summary>
		/// Applied to Height and Width in the constructor, giving a 500 by 500 control.
		/// </summary>
		private double _defaultHeight = 500;
		private double _defaultWidth = 500;
		System.Collections.ArrayList hitsResultList = new System.Collections.ArrayList();
		private double originalTop;
		private double originalLeft;

		#region Planner Constructor

		public Planner()
		{
			// Defaults the position reference element to the control itself, so the field is not
			// null after construction.
			this.GetPositionElement = this;

			// Opens the update bracket that StopUpdate closes at the end of this constructor;
			// every default below is set inside it, and the two calls must stay paired.
			BeginUpdate();
			this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 227, 237, 247));
			this.Height = this._defaultHeight;
			this.Width = this._defaultWidth;
			this._timeAxisSize = 50D;
			this._rowHeight = 50D;
			this._detailEditHeight = 300;
			this._detailEditWidth = 300;
			this._editMode = Planner.EditModes.InPlace;
			this._mode = Planner.SelectionMode.Vertical;
			this._interval = new System.TimeSpan(1, 0, 0);
			// Start of the visible range is midnight today, and the end is 24 hours later, i.e.
			// midnight of the next day.
			this._startTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 0, 0, 0);
			this._endTime = this._startTime.AddHours(24);

			// Moves the active window four intervals in from each end. With a one-hour interval
			// over a midnight-to-midnight range, 00:00 + 4h gives 04:00 and 24:00 − 4h gives
			// 20:00. The int cast truncates, so an interval under one hour, such as 30 minutes,
			// becomes (int)0.5 = 0 and the active window equals the full range.
			_activeStartTime = StartTime.AddHours((int)Interval.TotalHours * 4);
			_activeEndTime = EndTime.AddHours(-(int)Interval.TotalHours * 4);
			// Each collection receives this control as its owner.
			Items = new PlannerItemList(this);
			Groups = new PlannerGroupList(this);
			Positions = new PlannerPositionList(this);
			_displayFormat = "HH:mm";
			_headerDisplayFormat = "dddd dd MMMM";
			_day = System.DateTime.Today;
			_dayMapping = DayMapType.MultiResource;
			_numberOfDays = 1;
			// Period start combines today's date with the clock time of StartTime.
			_periodStartDate = new DateTime(_day.Year, _day.Month, _day.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
			// Period end first moves forward numberOfDays − 1 days, so a one-day view stays on the
			// same date.
			_periodEndDate = _periodStartDate.AddDays(_numberOfDays - 1);
			// Takes the clock time from one second before EndTime. With EndTime at the next
			// midnight this gives 23:59:59 on the same date. Using EndTime directly would give
			// 00:00 and place the period end before its start.
			_periodEndDate = new DateTime(_periodEndDate.Year, _periodEndDate.Month, _periodEndDate.Day, EndTime.AddSeconds(-1).Hour, EndTime.AddSeconds(-1).Minute, EndTime.AddSeconds(-1).Second);
			// Adds a single default position with ID "0", named with today's date in the header
			// format (weekday, day number and full month name).
			PlannerPosition _Position = new PlannerPosition(this);
			_Position.ID = "0";
			_Position.Name = _day.ToString(this.HeaderDisplayFormat);
			this.Positions.Add(_Position);

			// Vertical gradient for selected cells, yellow at the top fading to orange at the
			// bottom.
			LinearGradientBrush _SelectionBrush = new LinearGradientBrush();
			_SelectionBrush.StartPoint = new System.Windows.Point(0, 0);
			_SelectionBrush.EndPoint = new System.Windows.Point(0, 1);
			GradientStop gs = new GradientStop();
			gs.Color = System.Windows.Media.Colors.Yellow;
			gs.Offset = Convert.ToDouble(0);
			_SelectionBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Colors.Orange;
			gs.Offset = Convert.ToDouble(1);
			_SelectionBrush.GradientStops.Add(gs);

			// The two stops sharing offset 0.4 create a hard color break at 40% of the height
			// instead of a blend, giving a two-tone look. The same pattern is used in the current
			// and header brushes below.
			LinearGradientBrush _OccupiedBackBrush = new LinearGradientBrush();
			_OccupiedBackBrush.StartPoint = new System.Windows.Point(0, 0);
			_OccupiedBackBrush.EndPoint = new System.Windows.Point(0, 1);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 253, 216, 172);
			gs.Offset = 0;
			_OccupiedBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 255, 221, 145);
			gs.Offset = 1;
			_OccupiedBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 255, 187, 117);
			gs.Offset = 0.4;
			_OccupiedBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 250, 178, 76);
			gs.Offset = 0.4;
			_OccupiedBackBrush.GradientStops.Add(gs);

			LinearGradientBrush _CurrentBackBrush = new LinearGradientBrush();
			_CurrentBackBrush.StartPoint = new System.Windows.Point(0, 0);
			_CurrentBackBrush.EndPoint = new System.Windows.Point(0, 1);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 241, 174, 116);
			gs.Offset = 0;
			_CurrentBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 253, 159, 76);
			gs.Offset = 1;
			_CurrentBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 243, 145, 67);
			gs.Offset = 0.4;
			_CurrentBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 241, 115, 16);
			gs.Offset = 0.4;
			_CurrentBackBrush.GradientStops.Add(gs);

			LinearGradientBrush _HeaderBackBrush = new LinearGradientBrush();
			_HeaderBackBrush.StartPoint = new System.Windows.Point(0, 0);
			_HeaderBackBrush.EndPoint = new System.Windows.Point(0, 1);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 226, 238, 254);
			gs.Offset = 0;
			_HeaderBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 204, 221, 241);
			gs.Offset = 0.4;
			_HeaderBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 168, 202, 238);
			gs.Offset = 0.4;
			_HeaderBackBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 185, 215, 248);
			gs.Offset = 1;
			_HeaderBackBrush.GradientStops.Add(gs);

			// Runs left to right, from (0, 0.5) to (1, 0.5), with darker green at both edges and a
			// flat lighter band between 10% and 90%.
			LinearGradientBrush _CompletionBrush = new LinearGradientBrush();
			_CompletionBrush.StartPoint = new System.Windows.Point(0, 0.5);
			_CompletionBrush.EndPoint = new System.Windows.Point(1, 0.5);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 18, 190, 41);
			gs.Offset = 0;
			_CompletionBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 21, 217, 55);
			gs.Offset = 0.1;
			_CompletionBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 21, 217, 55);
			gs.Offset = 0.9;
			_CompletionBrush.GradientStops.Add(gs);
			gs = new GradientStop();
			gs.Color = System.Windows.Media.Color.FromArgb(255, 18, 190, 41);
			gs.Offset = 1;
			_CompletionBrush.GradientStops.Add(gs);

			// Called once the time range, interval and row height have their defaults.
			CalculateRowCount();
			// Column divisor is the position count but never less than 1, so the division below
			// cannot be by zero. With only the default position it stays 1.
			int _Count = 1;
			if (Positions.Count > 1)
			{
				_Count = Positions.Count;
			}

			if (!_colWidthSet)
			{
				// The cast applies to the whole numerator and _Count is an int, so this is integer
				// division. For a 500-wide control with the 50 time axis and one position, (500 −
				// 20 − 50) / 1 = 430. With three positions the result would be 430 / 3 = 143, not
				// 143.33.
				_colWidth = (int)(this.GetWidth() - ScrollBarSize - TimeAxisSize) / (_Count);
			}
			// Remaining visual defaults: a 15-unit gap, layer 0, and current-time highlighting on.
			_gap = 15;
			_layer = 0;
			_showCurrent = true;
			_currentBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
			_currentBackBrush = _CurrentBackBrush;
			_occupiedBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
			_occupiedBackBrush = _OccupiedBackBrush;
			_timeAxisBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 88, 143, 200));
			_timeAxisBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 88, 143, 200));
			_activeRowBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 213));
			_inactiveRowBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 244, 188));
			// Secondary row brushes reuse the primary row colors at alpha 175 instead of 255, so
			// they are partly transparent.
			_activeRowSecondaryBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(175, 255, 255, 213));
			_inactiveRowSecondaryBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(175, 255, 244, 188));
			_selectionBrush = _SelectionBrush;
			_borderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 82, 135, 201));
			_eventsInHeaderBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 153, 187, 225));
			_headerBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 88, 143, 200));
			_headerBackBrush = _HeaderBackBrush;
			_headerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 88, 143, 200));
			// Transparent by default, so the control's own background shows behind the time axis.
			_timeAxisBackBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
			_headerPosition = Planner.Position.First;
			_timeAxisPosition = Planner.Position.First;

			_completionBrush = _CompletionBrush;
			_completionPosition = Planner.Position.None;
			_completionRange = Planner.Range.Full;
			_completionSize = 20;
			_headerSize = 30;
			// Called after the header size default of 30 is in place.
			CalculateFullHeaderSize();
			_headerRotate = false;
			_timeAxisRotate = false;
			// -1 means no item is selected initially.
			_selectedIndex = -1;
			// Closes the update bracket opened by BeginUpdate at the start of the constructor.
			this.StopUpdate();

			// Layout-dependent work is left to these handlers, which run after construction.
			this.Loaded += new System.Windows.RoutedEventHandler(Planner_Loaded);
			
			this.SizeChanged += new System.Windows.SizeChangedEventHandler(Planner_SizeChanged);
		}

		#endregion

		public event System.EventHandler<CellEventArgs> CellClick;

		/// <summary>
		/// Invokes CellClick only when at least one handler is subscribed; otherwise the click is
		/// ignored.
		/// </summary>
		private void OnCellClick(CellEventArgs e)
		{
			if ((CellClick != null))
			{
				this.CellClick(this, e);
			}
		}

		public event EventHandler<CellBackgroundEventArgs> GetCellBackground;

		/// <summary>
		/// A handler overrides the background by assigning e.Background. With no handler, the
		/// caller's preset background is returned as is.
		/// </summary>
		private System.Windows.Media.Brush OnGetCellBackground(CellBackgroundEventArgs e)
		{
			if ((GetCellBackground != null))
			{
				this.GetCellBackground(this, e);
			}

			return e.Background;
		}

		public event EventHandler<CellTextEventArgs> GetCellText;

		/// <summary>
		/// Text flows back through e.Text. With several handlers, each sees the same args object,
		/// so the last one to assign wins.
		/// </summary>
		private string OnGetCellText(CellTextEventArgs e)
		{
			if ((GetCellText != null))
			{
				this.GetCellText(this, e);
			}

			return e.Text;
		}

		public event EventHandler<TimeAxisTextEventArgs> GetTimeAxisText;

		/// <summary>
		/// Same pass-through pattern as OnGetCellText, but for time-axis labels.
		/// </summary>
		private string OnGetTimeAxisText(TimeAxisTextEventArgs e)
		{
			if ((GetTimeAxisText != null))
			{
				this.GetTimeAxisText(this, e);
			}

			return e.Text;
		}

		public event EventHandler<TimeAxisTimeEventArgs> GetTimeAxisTime;

		/// <summary>
		/// Lets a handler substitute the timestamp shown for a time-axis slot by setting
		/// e.TimeStamp.
		/// </summary>
		private System.DateTime OnGetTimeAxisTime(TimeAxisTimeEventArgs e)
		{
			if ((GetTimeAxisTime != null))
			{
				this.GetTimeAxisTime(this, e);
			}

			return e.TimeStamp;
		}

		public event System.EventHandler<PlannerItemEventArgs> ItemCaptionClick;

		/// <summary>
		/// Raised for clicks on an item's caption area; does nothing if no handler is attached.
		/// </summary>
		private void OnItemCaptionClick(PlannerItemEventArgs e)
		{
			if ((ItemCaptionClick != null))
			{
				this.ItemCaptionClick(this, e);
			}
		}

		public event System.EventHandler<PlannerItemEventArgs> ItemRecurrencyClick;

		/// <summary>
		/// Raised for clicks on an item's recurrency marker; does nothing if no handler is
		/// attached.
		/// </summary>
		private void OnItemRecurrencyClick(PlannerItemEventArgs e)
		{
			if ((ItemRecurrencyClick != null))
			{
				this.ItemRecurrencyClick(this, e);
			}
		}

		public event System.EventHandler<PlannerItemAllowEventArgs> ItemInserted;

		/// <summary>
		/// Returns e.Allow after all handlers run, so a handler can veto or approve the insert.
		/// Without a handler, the Allow value set by the caller is returned unchanged.
		/// </summary>
		private Planner.AllowType OnItemInserted(PlannerItemAllowEventArgs e)
		{
			if ((ItemInserted != null))
			{

				this.ItemInserted(this, e);
			}

			return e.Allow;
		}

		public event System.EventHandler<PlannerItemAllowEventArgs> ItemDeleted;

		/// <summary>
		/// Same veto mechanism as OnItemInserted, applied to deletions through e.Allow.
		/// </summary>
		private Planner.AllowType OnItemDeleted(PlannerItemAllowEventArgs e)
		{
			if ((ItemDeleted != null))
			{
				this.ItemDeleted(this, e);
			}

			return e.Allow;
		}
	}

}
