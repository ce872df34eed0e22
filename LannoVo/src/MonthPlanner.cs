/*
 * Sets up a month-view planner canvas: the field block holds layout sizes, brushes, edit and drag
 * flags, selection indices and dates, data-field keys and event delegates that the rest of the
 * partial class reads and writes, and the constructor gives them their starting values. The
 * constructor first wires a PlannerItemLoader and the Loaded and SizeChanged handlers. Then,
 * between BeginUpdate and StopUpdate, it assigns default brushes, builds four gradients, sets the
 * displayed period to the whole month of StartMonth, applies fallback sizes, copies the culture's
 * month names and creates the Items and DisplayList collections. Two dependency properties,
 * ItemsSource and Items, send their changes to static callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using App.Text.Decoding;
namespace LannoVo
{
  public partial class MonthPlanner:Canvas,IPlanner
  {
    #region "private variables"
    int numberOfDays = 0;
    /// <summary>
    /// Editing starts in the InPlace mode unless another mode is assigned.
    /// </summary>
    MonthPlanner.EditModes editMode = MonthPlanner.EditModes.InPlace;
    int DayOffset;
    int itemCounter;
    /// <summary>
    /// Seven columns, one per weekday, matching the seven entries of dayNames below.
    /// </summary>
    int columnCount = 7;
    double colWeekNumbersWidth = 0;
    double headerHeight = 0;
    /// <summary>
    /// -1 means no selection. The same rule applies to activeEditIndex, editIndex and
    /// editDisplayIndex.
    /// </summary>
    int selectedIndex = -1;
    int activeEditIndex = -1;
    int editIndex = -1;
    int editDisplayIndex = -1;
    double dayNamesHeight = 0;
    double SavedItemWidth = 0;
    double SavedItemHeight = 0;
    double dayNumberHeight;
    double cellSlotHeight;
    double minItemWidth;
    double dayRowHeight;
    double lastMouseX;
    double lastMouseY;
    double savedTop;
    double savedLeft;
    double clipRightPadding = 0.0;
    double clipBottomPadding;
    /// <summary>
    /// The detail editor size defaults to 200 by 200.
    /// </summary>
    int detailEditHeight = 200;
    int detailEditWidth = 200;
    double todayStrokeThickness = 1;
    bool smallWeekend;
    bool IsDragging;
    bool autoCreateOnSelect;
    bool headerVisible = true;
    bool colWeekNumbersVisible = true;
    bool nextMonthButtonVisible = true;
    bool previousMonthButtonVisible = true;
    bool isDragging = false;
    bool isModifierHeld;
    bool isKeyboardDragging;
    bool IsMovePending;
    bool IsEditRequested;
    bool isRecurrencyPressed;
    bool showSelectionPreview;
    bool IsInPlaceEditActive;
    bool IsPressed;
    bool IsDeleteButtonPressed;
    bool isResizingEnd;
    bool rotateWeekNumbers = true;
    bool showDaysAfterMonth = true;
    bool isResizingStart;
    bool showDaysBeforeMonth = true;
    bool showToday;
    bool IsMoveMode;
    bool isBindingSuspended;
    bool isCalendarLoaded;
    bool isInitialized;
    DateTime startMonth = DateTime.Now;
    DateTime firstDisplayedDate;
    DateTime endTime;
    DateTime anchorDate = DateTime.Now;
    /// <summary>
    /// Both start at DateTime.MinValue, which is the value of new DateTime().
    /// </summary>
    DateTime selectionStart = new DateTime();
    DateTime selectionEnd = new DateTime();
    DateTime periodEndDate;
    DateTime periodStartDate;
    /// <summary>
    /// Monday matches the first entry of dayNames, which is also ordered Monday first.
    /// </summary>
    DayOfWeek firstDayOfWeek = DayOfWeek.Monday;
    Brush activeMonthBackBrush;
    Brush inactiveMonthBackBrush;
    Brush activeMonthTextBrush;
    Brush inactiveMonthTextBrush;
    Brush dayNamesTextBrush;
    Brush headerTextBrush;
    Brush weekNumberTextBrush;
    Brush dayNamesBackBrush;
    Brush selectionBrush;
    Brush todayFillBrush;
    Brush todayStrokeBrush;
    Brush activeMonthHeaderBackBrush;
    Brush inactiveMonthHeaderBackBrush;
    Brush dayBorderBrush;
    Brush headerBackBrush;
    Brush colWeekNumbersBackBrush;
    /// <summary>
    /// Filled in the constructor from the current culture's month names, with one slot per month.
    /// </summary>
    string[] monthNames = new string[12];
    /// <summary>
    /// Built from enum names, so these are the English day names whatever the culture, ordered
    /// Monday to Sunday.
    /// </summary>
    string[] dayNames = new string[] { DayOfWeek.Monday.ToString(), DayOfWeek.Tuesday.ToString(), DayOfWeek.Wednesday.ToString(), DayOfWeek.Thursday.ToString(), DayOfWeek.Friday.ToString(), DayOfWeek.Saturday.ToString(), DayOfWeek.Sunday.ToString() };
    double fallbackHeight = 500;
    double fallbackWidth = 500;
    string anchorName;
    string currentName;
    string movingEndCellName;
    string lastPlacedCellName;
    string firstDayCellName;
    string lastDayCellName;
    string filterText = string.Empty;
    string fieldKey;
    string fieldSubject;
    string fieldNotes;
    string fieldStartTime;
    string fieldEndTime;
    string fieldResource;
    string fieldRecurrency;
    string fieldFirstStartTime;
    string fieldFirstEndTime;
    [EditorBrowsable(EditorBrowsableState.Never)]
    string displayFormat;
    [EditorBrowsable(EditorBrowsableState.Never)]
    Style itemStyle;
    UIElement positionReference = null;
    TextBox activeEditor;
    DataTemplate captionContent;
    DataTemplate itemEditingContent;
    DataTemplate itemContent;
    FrameworkElement contentHost;
    PlannerDatabinding binding;
    PlannerItemLoader binder;
    [EditorBrowsable(EditorBrowsableState.Never)]
    string recurrencyGlyph = string.Empty;
    List<string> cellKeys = new List<string>();
    List<string> filledCellKeys = new List<string>();
    /// <summary>
    /// The property is registered under the decoded name, and any change to it runs
    /// OnItemsSourceChanged.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(StringDecoder.Decode(313114923), typeof(IEnumerable), typeof(MonthPlanner), new PropertyMetadata(new PropertyChangedCallback(OnItemsSourceChanged)));
    /// <summary>
    /// Typed as PlannerItemList, and any change to it runs OnItemsChanged.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(StringDecoder.Decode(313114922), typeof(PlannerItemList), typeof(MonthPlanner), new PropertyMetadata(new PropertyChangedCallback(OnItemsChanged)));
    int updateDepth;
    string generatedName;
    /// <summary>
    /// Kept apart from Items: the constructor creates both as separate PlannerItemList instances,
    /// each given this planner.
    /// </summary>
    public PlannerItemList DisplayList;
    /// <summary>
    /// These are the backing delegates for the planner's events, and each stays null until a
    /// handler is attached.
    /// </summary>
    EventHandler<MonthPlannerItemEventArgs> itemSelectedHandler;
    EventHandler<MonthPlannerItemEventArgs> itemAddedHandler;
    EventHandler<MonthPlannerItemEventArgs> itemDeletedHandler;
    EventHandler<MonthPlannerItemEventArgs> itemMovedHandler;
    EventHandler<MonthPlannerItemEventArgs> itemResizedHandler;
    EventHandler<MonthPlannerItemOffsetEventArgs> itemEditingHandler;
    EventHandler<MonthPlannerItemEventArgs> itemEditedHandler;
    EventHandler<EventArgs> refreshedHandler;
    EventHandler<MonthPlannerItemEventArgs> selectionChangingHandler;
    EventHandler<MonthPlannerItemEventArgs> selectionChangedHandler;
    EventHandler<MonthPlannerItemEventArgs> itemRecurrencyClickHandler;
    IEnumerable hitElements;
    EventHandler<MonthPlannerItemEventArgs> itemRetrievedHandler;
    EventHandler<EventArgs> itemsRetrievedHandlers;
    #endregion "private variables"
    #region "MonthPlanner"
    /// <summary>
    /// Order matters here: the loader and event wiring come first, then every default is assigned
    /// between BeginUpdate at the start and StopUpdate at the very end, after both item lists
    /// exist.
    /// </summary>
    public MonthPlanner()
    {
      positionReference = null;
      // The loader is given a reference to this planner.
      ItemsBinder = new PlannerItemLoader(this);
      Loaded += new RoutedEventHandler(MonthPlanner_Loaded);
      SizeChanged += new SizeChangedEventHandler(MonthPlanner_SizeChanged);
      BeginUpdate();
      //
      // defaults for all appearance colors
      //
      ActiveMonthBackBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 213));
      ActiveMonthTextBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
      InactiveMonthBackBrush = new SolidColorBrush(Color.FromArgb(255, 255, 244, 188));
      InactiveMonthTextBrush = new SolidColorBrush(Color.FromArgb(255, 150, 150, 150));
      DayNamesTextBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
      HeaderTextBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
      WeekNumberTextBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
      TodayFillBrush = new SolidColorBrush(Color.FromArgb(255, 217, 207, 160));
      TodayStrokeBrush = new SolidColorBrush(Color.FromArgb(255, 82, 135, 201));
      DayBorderBrush = new SolidColorBrush(Color.FromArgb(255, 82, 135, 201));
      // Transparent backgrounds let the canvas Background show through the week-number column and
      // the header.
      ColWeekNumbersBackBrush = new SolidColorBrush(Colors.Transparent);
      HeaderBackBrush = new SolidColorBrush(Colors.Transparent);
      //
      // gradient color for the active month header
      //
      LinearGradientBrush ActiveMonthLinearGradientBrush = new LinearGradientBrush();
      ActiveMonthLinearGradientBrush.StartPoint = new Point(0, 0);
      ActiveMonthLinearGradientBrush.EndPoint = new Point(0, 1);
      GradientStop ActiveMonthGradientStop = new GradientStop();
      ActiveMonthGradientStop.Color = Color.FromArgb(255, 226, 238, 254);
      ActiveMonthGradientStop.Offset = 0;
      ActiveMonthLinearGradientBrush.GradientStops.Add(ActiveMonthGradientStop);
      ActiveMonthGradientStop = new GradientStop();
      ActiveMonthGradientStop.Color = Color.FromArgb(255, 204, 221, 241);
      ActiveMonthGradientStop.Offset = 0.4;
      ActiveMonthLinearGradientBrush.GradientStops.Add(ActiveMonthGradientStop);
      ActiveMonthGradientStop = new GradientStop();
      ActiveMonthGradientStop.Color = Color.FromArgb(255, 168, 202, 238);
      ActiveMonthGradientStop.Offset = 0.4;
      ActiveMonthLinearGradientBrush.GradientStops.Add(ActiveMonthGradientStop);
      ActiveMonthGradientStop = new GradientStop();
      ActiveMonthGradientStop.Color = Color.FromArgb(255, 185, 215, 248);
      ActiveMonthGradientStop.Offset = 1;
      ActiveMonthLinearGradientBrush.GradientStops.Add(ActiveMonthGradientStop);
      ActiveMonthHeaderBackBrush = ActiveMonthLinearGradientBrush;
      //
      // gradient color for the inactive month header
      //
      LinearGradientBrush InactiveMonthLinearGradientBrush = new LinearGradientBrush();
      InactiveMonthLinearGradientBrush.StartPoint = new Point(0, 0);
      InactiveMonthLinearGradientBrush.EndPoint = new Point(0, 1);
      GradientStop InactiveMonthGradientStop = new GradientStop();
      InactiveMonthGradientStop.Color = Color.FromArgb(150, 226, 238, 254);
      InactiveMonthGradientStop.Offset = 0;
      InactiveMonthLinearGradientBrush.GradientStops.Add(InactiveMonthGradientStop);
      InactiveMonthGradientStop = new GradientStop();
      InactiveMonthGradientStop.Color = Color.FromArgb(150, 204, 221, 241);
      InactiveMonthGradientStop.Offset = 0.4;
      InactiveMonthLinearGradientBrush.GradientStops.Add(InactiveMonthGradientStop);
      InactiveMonthGradientStop = new GradientStop();
      InactiveMonthGradientStop.Color = Color.FromArgb(150, 168, 202, 238);
      InactiveMonthGradientStop.Offset = 0.4;
      InactiveMonthLinearGradientBrush.GradientStops.Add(InactiveMonthGradientStop);
      InactiveMonthGradientStop = new GradientStop();
      InactiveMonthGradientStop.Color = Color.FromArgb(150, 185, 215, 248);
      InactiveMonthGradientStop.Offset = 1;
      InactiveMonthLinearGradientBrush.GradientStops.Add(InactiveMonthGradientStop);
      InactiveMonthHeaderBackBrush = InactiveMonthLinearGradientBrush;
      //
      // gradient color for the day names
      //
      LinearGradientBrush DayNamesLinearGradientBrush = new LinearGradientBrush();
      DayNamesLinearGradientBrush.StartPoint = new Point(0, 0);
      DayNamesLinearGradientBrush.EndPoint = new Point(0, 1);
      GradientStop DayNamesGradientStop = new GradientStop();
      DayNamesGradientStop.Color = Color.FromArgb(255, 226, 238, 254);
      DayNamesGradientStop.Offset = 0;
      DayNamesLinearGradientBrush.GradientStops.Add(DayNamesGradientStop);
      DayNamesGradientStop = new GradientStop();
      DayNamesGradientStop.Color = Color.FromArgb(255, 204, 221, 241);
      DayNamesGradientStop.Offset = 0.4;
      DayNamesLinearGradientBrush.GradientStops.Add(DayNamesGradientStop);
      DayNamesGradientStop = new GradientStop();
      DayNamesGradientStop.Color = Color.FromArgb(255, 168, 202, 238);
      DayNamesGradientStop.Offset = 0.4;
      DayNamesLinearGradientBrush.GradientStops.Add(DayNamesGradientStop);
      DayNamesGradientStop = new GradientStop();
      DayNamesGradientStop.Color = Color.FromArgb(255, 185, 215, 248);
      DayNamesGradientStop.Offset = 1;
      DayNamesLinearGradientBrush.GradientStops.Add(DayNamesGradientStop);
      DayNamesBackBrush = DayNamesLinearGradientBrush;
      //
      // gradient color for the selection
      //
      LinearGradientBrush SelectionLinearGradientBrush = new LinearGradientBrush();
      SelectionLinearGradientBrush.StartPoint = new Point(0, 0);
      SelectionLinearGradientBrush.EndPoint = new Point(0, 1);
      GradientStop SelectionGradientStop = new GradientStop();
      SelectionGradientStop.Color = Colors.Yellow;
      SelectionGradientStop.Offset = Convert.ToDouble(0);
      SelectionLinearGradientBrush.GradientStops.Add(SelectionGradientStop);
      SelectionGradientStop = new GradientStop();
      SelectionGradientStop.Color = Colors.Orange;
      SelectionGradientStop.Offset = Convert.ToDouble(1);
      SelectionLinearGradientBrush.GradientStops.Add(SelectionGradientStop);
      SelectionBrush = SelectionLinearGradientBrush;
      // The period covers the whole month of StartMonth, from day 1 at 00:00:00 to the last day at
      // 23:59:59. DaysInMonth supplies 28 to 31 days, for example 30 for April or 29 for February
      // in a leap year.
      periodStartDate = new DateTime(StartMonth.Year, StartMonth.Month, 1, 0, 0, 0);
      periodEndDate = new DateTime(StartMonth.Year, StartMonth.Month, DateTime.DaysInMonth(StartMonth.Year, StartMonth.Month), 23, 59, 59);
      // Each fallback applies only while the value is still unset, meaning a null Background or a
      // NaN Width or Height.
      if (Background == null)
      {
        Background = new SolidColorBrush(Color.FromArgb(255, 227, 237, 247));
      }
      if (Double.IsNaN(Width))
      {
        Width = 800;
      }
      if (Double.IsNaN(Height))
      {
        Height = 600;
      }
      // Zero counts as unset for these three sizes, giving 20 for the day names, 30 for the header
      // and 40 for the week-number column.
      if (DayNamesHeight == 0)
      {
        DayNamesHeight = 20;
      }
      if (HeaderHeight == 0)
      {
        HeaderHeight = 30;
      }
      if (ColWeekNumbersWidth == 0)
      {
        ColWeekNumbersWidth = 40;
      }
      // iCounter advances only for kept names, so the kept names fill monthNames from index 0 with
      // no gaps. Because monthNames has 12 slots, more than 12 kept names would throw
      // IndexOutOfRangeException.
      int iCounter = 0;
      foreach (object obj in System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthNames)
      {
        // Entries equal to the decoded comparison string are skipped and not stored.
        if (!(obj.ToString().Equals(StringDecoder.Decode(313114943))))
        {
          monthNames[iCounter] = obj.ToString();
          iCounter++;
        }
      }
      // Both lists are created after the defaults, so they exist before StopUpdate closes the
      // update pair opened above.
      Items = new PlannerItemList(this);
      DisplayList = new PlannerItemList(this);
      StopUpdate();
    }
    #endregion "MonthPlanner"
  }
}
