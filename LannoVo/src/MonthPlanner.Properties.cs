using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using App.Text.Decoding;

namespace LannoVo
{
    /// <summary>
    /// Implements the Silverlight MonthPlanner Control
    /// </summary>
    public partial class MonthPlanner : Canvas, IPlanner
    {
        #region Internal Variables

        /// <summary>
        /// Prevents the control from redrawing until <see cref="EndUpdate"/> is called. Can be nested.
        /// </summary>
        public void BeginUpdate()
        {
            // Each BeginUpdate must be paired with exactly one EndUpdate or StopUpdate; the
            // counter tracks nesting depth, so binding stays suspended until the outermost call
            // ends.
            updateDepth++;
            isBindingSuspended = true;
        }

        /// <summary>
        /// Ends a call to <see cref="BeginUpdate"/>
        /// </summary>
        public void EndUpdate()
        {
            // Only the call that brings the nesting counter back to zero lifts the suspension and
            // redraws; inner calls just unwind one level. An extra call drives the counter below
            // zero, and after that no later call reaches zero again.
            updateDepth--;
            if (updateDepth == 0)
            {
                isBindingSuspended = false;
                Refresh();
            }
        }


        /// <summary>
        /// Ends a call to <see cref="BeginUpdate"/> without refreshing the control.
        /// </summary>
        public void StopUpdate()
        {
            // Same unwinding rule as EndUpdate, but the redraw is skipped, so the caller must
            // refresh later if the display has to reflect changes made while suspended.
            updateDepth--;
            if (updateDepth == 0)
            {
                isBindingSuspended = false;
            }
        }



        /// <summary>
        /// Gets the unit width of the column that shows the week numbers
        /// </summary>
        public double ColWeekNumbersWidth { get { return colWeekNumbersWidth; } set { colWeekNumbersWidth = value; Refresh(); } }


        /// <summary>
        /// Gives the control a Name only once, when none has been generated yet. The number is the
        /// control's own child index in a Grid or Canvas parent, or 0 when it is not found there,
        /// so planners in the same parent get different generated names.
        /// </summary>
        private void AssignGeneratedName()
        {
            // A non-empty generated name means this already ran, so an existing name is never
            // overwritten.
            if (generatedName.Length == 0)
            {
                int j = 0;

                // The parent type is matched by the text of its type name, and only a parent whose
                // type name contains GRID and that is a Grid goes down this branch. A null Parent
                // throws here, so this must run only after the control is placed in the tree.
                if (this.Parent.GetType().ToString().ToUpper().Contains("GRID") && this.Parent is Grid)
                {
                    Grid g = this.Parent as Grid;
                    for (int i = 0; i < g.Children.Count; i++)
                    {
                        // Types are compared by full name, so only these two exact types count;
                        // subclasses with other names are ignored.
                        if (g.Children[i].GetType().ToString() == "LannoVo.TaskPlannerControl" || g.Children[i].GetType().ToString() == "LannoVo.MonthPlanner")
                        {
                            if (g.Children[i] == this)
                            {
                                j = i;
                            }
                        }
                    }
                }
                else if (this.Parent.GetType().ToString().ToUpper().Contains("CANVAS") && this.Parent is Canvas)
                {
                    Canvas c = this.Parent as Canvas;
                    for (int i = 0; i < c.Children.Count; i++)
                    {
                        if (c.Children[i].GetType().ToString() == "LannoVo.TaskPlannerControl" || c.Children[i].GetType().ToString() == "LannoVo.MonthPlanner")
                        {
                            if (c.Children[i] == this)
                            {
                                j = i;
                            }
                        }
                    }
                }

                Name = "phoenix" + j;
                generatedName = Name;
            }
        }

        /// <summary>
        /// Before layout has run, ActualHeight is 0, so the fallback height keeps size calculations
        /// from working with a zero or negative height.
        /// </summary>
        private double GetSafeHeight()
        {
            double h = ActualHeight;
            if (h <= 0)
            { h = fallbackHeight; }
            else
            {
                h = ActualHeight;
            }
            return h;
        }


        /// <summary>
        /// Same rule as GetSafeHeight for the width: a zero or negative ActualWidth falls back to
        /// the stored width.
        /// </summary>
        private double GetSafeWidth()
        {
            double w = ActualWidth;
            if (w <= 0)
            { w = fallbackWidth; }
            else
            {
                w = ActualWidth;
            }
            return w;
        }


        #endregion





        #region Properties

        /// <summary>
        /// Gets or sets the index of the PlannerItem that is under edit
        /// </summary>
        public int EditIndex
        { get { return editIndex; } set { editIndex = value; Refresh();} }

        /// <summary>
        /// Gets or sets the height of the MonthPlanner Header layer
        /// </summary>
        [Category("Header")]
        public double HeaderHeight { get { return headerHeight; } set { headerHeight = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the height DayNamesPanel
        /// </summary>
        [Category("Header")]
        public double DayNamesHeight { get { return dayNamesHeight; } set { dayNamesHeight = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the width of the border around the Today day
        /// </summary>
        [Category("DaysGrid")]
        public double TodayStrokeThickness { get { return todayStrokeThickness; } set { todayStrokeThickness = value; Refresh(); } }

        public bool RotateWeekNumbers { get { return rotateWeekNumbers; } set { rotateWeekNumbers = value; Refresh(); } }



        /// <summary>
        /// Shows preview of any changes made to the selection
        /// </summary>
        public bool ShowSelectionPreview { get { return showSelectionPreview; } set { showSelectionPreview = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the boolean value that indicates if the days that belong to the month before the current one must be displayed
        /// </summary>
        [Category("DaysGrid")]
        public bool ShowDaysBeforeMonth { get { return showDaysBeforeMonth; } set { showDaysBeforeMonth = value; Refresh(); } }
        
        /// <summary>
        /// Gets or sets the boolean value that indicates if the days that belong to the month after the current one must be displayed
        /// </summary>
        [Category("DaysGrid")]
        public bool ShowDaysAfterMonth { get { return showDaysAfterMonth; } set { showDaysAfterMonth = value; Refresh(); } }

        [Category("DaysGrid")]
        public bool ShowToday { get { return showToday; } set { showToday = value; Refresh(); } }

        public bool AutoCreateOnSelect { get { return autoCreateOnSelect; } set { autoCreateOnSelect = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the boolean value that indicates if the button used to show the menu hosting the PreviousMonthButton is visible
        /// </summary>
        public bool PreviousMonthButtonVisible { get { return previousMonthButtonVisible; } set { previousMonthButtonVisible = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the boolean value that indicates if the button used to show the menu hosting the NextMonthButton is visible
        /// </summary>
        public bool NextMonthButtonVisible { get { return nextMonthButtonVisible; } set { nextMonthButtonVisible = value; Refresh(); } }


        /// <summary>
        /// Gets or sets the boolean value that indicates if the Header is visible
        /// </summary>
        public bool HeaderVisible { get { return headerVisible; } set { headerVisible = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the boolean value that indicates if the column containing the week numbers is visible
        /// </summary>
        public bool ColWeeknumbersVisible { get { return colWeekNumbersVisible; } set { colWeekNumbersVisible = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the Brush for the background of the cell representing the today if visible
        /// </summary>
        [Category("DaysGrid")]
        public Brush TodayFillBrush { get { return todayFillBrush; } set { todayFillBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the Brush for the border of the cell representing the today if visible
        /// </summary>
        [Category("DaysGrid")]
        public Brush TodayStrokeBrush { get { return todayStrokeBrush; } set { todayStrokeBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the cells on the DaysGrid representing the days inside the displayed months which are NOT the current month
        /// </summary>
        [Category("DaysGrid")]
        public Brush InactiveMonthBackBrush { get { return inactiveMonthBackBrush; } set { inactiveMonthBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the cells on the DaysGrid representing the days of the current displayed month
        /// </summary>
        [Category("DaysGrid")]
        public Brush ActiveMonthBackBrush { get { return activeMonthBackBrush; } set { activeMonthBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the brush used to draw the text of the cells on the DaysGrid representing the days of the current displayed month
        /// </summary>
        [Category("DaysGrid")]
        public Brush ActiveMonthTextBrush { get { return activeMonthTextBrush; } set { activeMonthTextBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the brush used to draw the text of the cells on the DaysGrid representing the days inside the displayed months which are NOT the current month
        /// </summary>
        [Category("DaysGrid")]
        public Brush InactiveMonthTextBrush { get { return inactiveMonthTextBrush; } set { inactiveMonthTextBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the cells of the HeaderLayer showing an overview of the displayed months and which are NOT the current month
        /// </summary>
        [Category("DaysGrid")]
        public Brush InactiveMonthHeaderBackBrush { get { return inactiveMonthHeaderBackBrush; } set { inactiveMonthHeaderBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the cells of the HeaderLayer showing an overview of the displayed months and which are the current month
        /// </summary>
        [Category("DaysGrid")]
        public Brush ActiveMonthHeaderBackBrush { get { return activeMonthHeaderBackBrush; } set { activeMonthHeaderBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the DayNames panel located just under the HeaderLayer
        /// </summary>
        [Category("Header")]
        public Brush DayNamesBackBrush { get { return dayNamesBackBrush; } set { dayNamesBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the brush used to write the week numbers on the column at the leftside of the DaysGrid
        /// </summary>
        [Category("WeekNumbers")]
        public Brush WeekNumberTextBrush { get { return weekNumberTextBrush; } set { weekNumberTextBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the brush of the text on the Header
        /// </summary>
        [Category("Header")]
        public Brush HeaderTextBrush { get { return headerTextBrush; } set { headerTextBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the text color used to show the short day names in the DayNames panel
        /// </summary>
        [Category("Header")]
        public Brush DayNamesTextBrush { get { return dayNamesTextBrush; } set { dayNamesTextBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the brush used to represent the selected days
        /// </summary>
        [Category("DaysGrid")]
        public Brush SelectionBrush { get { return selectionBrush; } set { selectionBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the column at the left side of the DaysGrid which is showing the weeks numbers
        /// </summary>
        public Brush ColWeekNumbersBackBrush { get { return colWeekNumbersBackBrush; } set { colWeekNumbersBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the back ground color of the Header area behind the HeaderLayer
        /// </summary>
        public Brush HeaderBackBrush { get { return headerBackBrush; } set { headerBackBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the border used around the grid on the DaysGrid representing the days
        /// </summary>
        public Brush DayBorderBrush { get { return dayBorderBrush; } set { dayBorderBrush = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the DayOfWeek which must be used as the first day of the Week
        /// </summary>
        [Category("DaysGrid")]
        [TypeConverter(typeof(DateTypeConverter))]
        public DayOfWeek FirstDayOfWeek { get { return firstDayOfWeek; } set { firstDayOfWeek = value; Refresh(); } }

        /// <summary>
        /// Gets or sets the DateTime which must be used as the first month which can be viewed inside the MonthPlanner, at the moment of intialization
        /// </summary>
        [Category("DaysGrid")]
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime StartMonth
        {
            get
            { return startMonth; }
            set
            {
                // Changing the first month while a data binding exists clears the items loaded so
                // far, so items from the old range are not shown against the new month.
                startMonth = value;
                if (this.Databinding != null)
                {
                    this.ClearDBItems();
                }
                Refresh();
            }
        }

        private DateTime VisibleStartDate { get { return selectionStart; } set { selectionStart = value; } }

        private DateTime VisibleEndDate { get { return selectionEnd; } set { selectionEnd = value; } }
        
        /// <summary>
        /// Gets or sets the EditMode of the MonthPlanner in user interaction
        /// </summary>
        public EditModes EditMode { get { return editMode; } set { editMode = value; Refresh(); } }



        #region Events

        /// <summary>
        /// Raised after each item is retrieved through the databinding.
        /// </summary>
        public event EventHandler<MonthPlannerItemEventArgs> ItemRetrieved
        {
            add { itemRetrievedHandler += value; }
            remove { itemRetrievedHandler -= value; }
        }

        private void OnItemRetrieved(MonthPlannerItemEventArgs e)
        {
            // The delegate is copied to a local first, so a handler that is removed between the
            // null check and the call cannot cause a null call.
            EventHandler<MonthPlannerItemEventArgs> handler = itemRetrievedHandler;
            if (handler != null)
            { handler(this, e); };
        }

        /// <summary>
        /// Used in the <see cref="Databinding"/> mode to be able to respond to the event generated by the control when a single item is retrieved from the Resource 
        /// </summary>
        /// <param name="plannerItem">Item retrieved from the Resource (through the interface or directly through the Databinding)</param>
        public void PlannerItemRetrieved(PlannerItem plannerItem)
        {
            // This raises ItemRetrieved once for each item the binding delivers, before
            // ItemsRetrieved is raised at the end.
            OnItemRetrieved(new MonthPlannerItemEventArgs(plannerItem));
        }

        /// <summary>
        /// Used in the <see cref="Databinding"/> mode to be able to respond to the event generated by the control when all items are retrieved from the Resource 
        /// </summary>
        public void PlannerItemsRetrieved()
        {
            OnItemsRetrieved(new EventArgs());
        }

        /// <summary>
        /// Raised after the databinding is complettely loaded
        /// </summary>
        public event EventHandler<EventArgs> ItemsRetrieved
        {
            add { itemsRetrievedHandlers += value; }
            remove { itemsRetrievedHandlers -= value; }
        }

        private void OnItemsRetrieved(EventArgs e)
        {
            // The handler is copied to a local before the null check, for the same reason as in
            // OnItemRetrieved.
            EventHandler<EventArgs> handler = itemsRetrievedHandlers;
            if (handler != null)
            { handler(this, e); }
        }

        #endregion
        #region ItemSource property

        /// <summary>
        /// Gets or sets the IEnumerable providing the data for the MonthPlanner.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IEnumerable; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// This is the callback for the ItemsSource dependency property. The cast assumes the
        /// property is only registered on MonthPlanner, otherwise c is null and the first access
        /// throws.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MonthPlanner c = d as MonthPlanner;
            IEnumerable newValue = e.NewValue as IEnumerable;
            IEnumerable oldValue = e.OldValue as IEnumerable;

            // The binder stops listening to the old collection and drops its cached property
            // lookups before reading the new one, so the old source cannot keep pushing changes
            // and the cache cannot hold details of the old item type.
            if (c.ItemsBinder != null)
            {
                c.ItemsBinder.DetachCollectionChanged(oldValue);
                c.ItemsBinder.ResetPropertyCache();
                // A null source leaves the binder detached and rebuilds nothing; the UI is still
                // re-enabled and the control still redraws.
                if (newValue != null)
                {
                    c.ItemsBinder.RebuildItems(newValue);
                }
            }

            // The UI is enabled again here because assigning Databinding disables it while the
            // data loads.
            c.EnableUI();
            c.Refresh();
        }

        internal PlannerItemLoader ItemsBinder
        {
            get { return binder; }
            private set { binder = value; }
        }

        public string FieldKey { get { return fieldKey; } set { fieldKey = value; } }

        public string FieldSubject { get { return fieldSubject; } set { fieldSubject = value; } }

        public string FieldNotes { get { return fieldNotes; } set { fieldNotes = value; } }

        public string FieldStartTime { get { return fieldStartTime; } set { fieldStartTime = value; } }

        public string FieldEndTime { get { return fieldEndTime; } set { fieldEndTime = value; } }

        public string FieldResource { get { return fieldResource; } set { fieldResource = value; } }

        public string FieldRecurrency { get { return fieldRecurrency; } set { fieldRecurrency = value; } }

        public string FieldFirstEndTime { get { return fieldFirstEndTime; } set { fieldFirstEndTime = value; } }

        public string FieldFirstStartTime { get { return fieldFirstStartTime; } set { fieldFirstStartTime = value; } }

        #endregion

        #region Private DataBinding Code

        /// <summary>
        ///  Gets or sets the DateTime representing the end of the interval which must be retrieved from the registred ResourceID, when using the Databinding, if no specific intervals are specified in the PlannerDatabinding declaration, this values are being used to determine what intervals of time must be retrieved.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime PeriodEndDate
        {
            get
            {
                return periodEndDate;
            }
            set
            {
                periodEndDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the DateTime representing the start of the interval which must be retrieved from the registred ResourceID, when using the Databinding, if no specific intervals are specified in the PlannerDatabinding declaration, this values are being used to determine what intervals of time must be retrieved.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime PeriodStartDate
        {
            get
            {
                return periodStartDate;
            }
            set
            {
                periodStartDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the dialog box generated for edit item in DialogMode
        /// </summary>
        public int DetailEditWidth { get { return detailEditWidth; } set { detailEditWidth = value; } }

        /// <summary>
        ///  Gets or sets the height of the dialog box generated for edit item in DialogMode
        /// </summary>
        public int DetailEditHeight { get { return detailEditHeight; } set { detailEditHeight = value; } }

        #endregion

        #region External properties

        /// <summary>
        /// Gets or sets the Datatemplate used to represent the visual custom item of the PlannerItem in the caption layer
        /// </summary>
        public DataTemplate CaptionContent { get { return captionContent; } set { captionContent = value; } }

        /// <summary>
        /// Gets or sets the Datatemplate used to represent the the PlannerItem in the skin layer, when in editing mode
        /// </summary>
        public DataTemplate ItemEditingContent { get { return itemEditingContent; } set { itemEditingContent = value; } }

        /// <summary>
        /// Gets the boolean value indicating if the Ctrl key is down; always false for the MonthPlanner
        /// </summary>
        public bool CtrlKeyDown { get { return false; } }

        public PlannerDatabinding Databinding
        {
            get
            {
                return binding;
            }
           
            set
            {
                // The order matters: the month view and date range have to be built first, so that
                // StartTime and EndTime hold the visible range before they are copied into the
                // period the binding reads.
                binding = value;
                if (this.Databinding != null)
                {
                    this.DisableUI();
                    BuildMonthView();
                    UpdateDateRange();
                    // PeriodStartDate and PeriodEndDate are set to the visible range, so the read
                    // below fetches only items for the days on screen.
                    PeriodStartDate = this.StartTime;
                    PeriodEndDate = this.EndTime;
                    // Assigning null stores the binding but does not read, rebuild or re-enable
                    // anything.
                    Databinding.Read();
                }
            }
        }

        /// <summary>
        /// Gets or sets the DateTime value representing the most right ending point for this MonthPlanner. This value can be used when mapping pixel scale to date use the MapXToDate or MapDateToX methods
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime EndTime { get { return endTime; } set { endTime = value; } }

        /// <summary>
        /// Gets or sets the PlannerItemList containing the PlannerItems used as the source to the representation in the MonthPlanner
        /// </summary>
        public PlannerItemList Items
        {
            get { return (PlannerItemList)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Any replacement of the Items list triggers a full redraw. Changes made inside the same
        /// list do not pass through here.
        /// </summary>
        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MonthPlanner c = d as MonthPlanner;
            c.Refresh();
        }

        /// <summary>
        /// Gets or sets the Datatemplate used to represent the visual custom item of the PlannerItem
        /// </summary>
        public DataTemplate ItemContent { get { return itemContent; } set { itemContent = value; } }

        /// <summary>
        /// Gets or sets the number of days shown in a week
        /// </summary>
        public int NumberOfDays
        {
            get
            { return numberOfDays; }
            set
            {
                numberOfDays = value;
            }
        }


        /// <summary>
        /// Gets or sets the index of the selected and displayed item (displayed means: not hidden by a filter or removed from de DisplayList)
        /// </summary>
        public int SelectedIndex
        {
            // selectedIndex is a position in DisplayList; the getter turns it into the position of
            // the item with the same Key in Items. The result is -1 when the index is out of range
            // or no item in Items has that key.
            get
            {
                int j = -1;
                // Bounds are checked first, so a stale index after DisplayList shrinks returns -1
                // instead of throwing.
                if (selectedIndex >= 0 && selectedIndex < DisplayList.Count)
                {
                    foreach (PlannerItem item in Items)
                    {
                        if (item.Key == DisplayList[selectedIndex].Key)
                        {
                            j = Items.IndexOf(item);
                            break;
                        }
                    }
                }

                return j;
            }
            set
            {
                // The value is treated as a DisplayList position, and a matching Key is looked up
                // in Items. The stored index is that item's DisplayList position, or -1 when the
                // item is not in DisplayList. Out-of-range values are stored unchanged.
                int j = value;

                if (j >= 0 && j < DisplayList.Count)
                {
                    foreach (PlannerItem item in Items)
                    {
                        if (item.Key == DisplayList[j].Key)
                        {
                            // IndexOf matches the Items object itself against DisplayList, so this
                            // gives -1 when DisplayList holds a different object with the same
                            // Key.
                            j = DisplayList.IndexOf(item);
                            break;
                        }
                    }
                }

                selectedIndex = j;
            }
        }

        /// <summary>
        /// Gets or sets the DateTime value representing the most left starting point for this MonthPlanner. This value can be used when mapping pixel scale to date use the MapXToDate or MapDateToX methods
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime StartTime { get { return firstDisplayedDate; } set { firstDisplayedDate = value; } }

        /// <summary>
        /// Gets or sets the object (tooltip) which must be shown when the user hover over the MonthPlannersurface
        /// </summary>
        public object ToolTip
        {
            get
            {
                return ToolTipService.GetToolTip(this);
            }
            set
            {
                ToolTipService.SetToolTip(this, value);
            }
        }

        private bool SmallWeekend
        {
            get { return smallWeekend; }
        }

        #endregion


        #region Not applicable Properties and Methods
        /// <summary>
        /// The members in this region come with the interface and do not apply to a single-month
        /// view. Most throw NotImplementedException, so callers that work through the interface
        /// must not touch them on a MonthPlanner.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double ColWidth
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.DayMapType DayMapping
        {
            // Reading DayMapping always returns MultiDay, while setting it throws.
            get { return Planner.DayMapType.MultiDay; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets or sets the string used to show the date on the tooltips or when notifications are triggered based on items being selected. This also includes the info text shown on the InfoPanel when items are being edited
        /// </summary>
        public string DisplayFormat { get { return displayFormat; } set { displayFormat = value; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double FullHeaderSize
        {
            get {
                throw new NotImplementedException(); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Gap
        {
            get {
                throw new NotImplementedException();
            }
            set {
                throw new NotImplementedException();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.Position HeaderPosition
        {
            get {
                throw new NotImplementedException();
            }
            set {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// This always returns 0, whatever date or resource is passed in.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime)
        { return 0; }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.Position TimeAxisPosition
        {
            get {
                throw new NotImplementedException();}
            set {
                throw new NotImplementedException();}
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TimeAxisRepeat
        {
            get {
                throw new NotImplementedException();}
            set {
                throw new NotImplementedException();}
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double TimeAxisSize
        {
            get {
                throw new NotImplementedException();}
            set {
                throw new NotImplementedException(); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double RowHeight
        {
            get {
                throw new NotImplementedException();
            }
            set {
                throw new NotImplementedException();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PlannerPositionList Positions
        {
            // This always returns null and ignores any value assigned.
            get { return null; }
            set { }
        }
        #endregion

        /// <summary>
        /// Gets or sets the string used for the circular icon (e.g. HTML or XAML). This value can be set to show instead on the recurrency icon within the PlannerItem object
        /// </summary>
        public string RecurrencyGlyph
        {
            get { return recurrencyGlyph; }
            set { recurrencyGlyph = value; }
        }

        /// <summary>
        /// Gets or sets the custom ItemStyle associated with in this MonthPlanner's PlannerItems
        /// </summary>
        public Style ItemStyle
        {
            get { return itemStyle; }
            set { itemStyle = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public long Layer
        {
            get {
                throw new NotImplementedException(); }
            set {
                throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the selection mode; always horizontal for the MonthPlanner
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Planner.SelectionMode Mode
        {
            // Reading Mode always returns Horizontal, while setting it throws.
            get { return Planner.SelectionMode.Horizontal; }
            set { throw new NotImplementedException(); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool MultiSelect
        {
            get {
                throw new NotImplementedException(); }
            set {
                throw new NotImplementedException(); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TimeSpan Interval
        {
            get {
                throw new NotImplementedException(); }
            set {
                throw new NotImplementedException(); }
        }

        #endregion

        #region EventArgs

        /// <summary>
        /// Boilerplate EventArgs for MonthPlanner with an Item member.
        /// </summary>
        public class MonthPlannerItemEventArgs : RoutedEventArgs
        {
            private PlannerItem item;

            /// <summary>
            /// The constructor is internal, so only this assembly can create these arguments.
            /// </summary>
            internal MonthPlannerItemEventArgs(PlannerItem item)
            {
                Item = item;
            }

            public PlannerItem Item
            {
                get { return item; }
                private set { item = value; }
            }
        }

        /// <summary>
        /// Boilerplate EventArgs for MonthPlanner with an Item and Offset member.
        /// </summary>
        public class MonthPlannerItemOffsetEventArgs : RoutedEventArgs
        {
            private PlannerItem item;
            private Point offset;
            /// <summary>
            /// Offset is a Point copied in at construction and read-only afterwards.
            /// </summary>
            internal MonthPlannerItemOffsetEventArgs(PlannerItem item, Point offset)
            {
                Item = item;
                Offset = offset;
            }

            public PlannerItem Item
            {
                get { return item; }
                private set { item = value; }
            }

            public Point Offset
            {
                get
                {
                    return offset;
                }
                private set
                {
                    offset = value;
                }
            }
        }


        #endregion

        #region Enumerations

        /// <summary>
        /// Defines if the Detail function of the control or a dialog box must be used to edit an item
        /// </summary>

        public enum EditModes
        {
            /// <summary>
            /// Detail mode
            /// </summary>
            Detail,

            /// <summary>
            /// In-place mode
            /// </summary>
            InPlace,

            /// <summary>
            /// Dialog mode
            /// </summary>
            PopupDetail,

            /// <summary>
            /// No editing
            /// </summary>
            None
        }

        private enum NavigationKey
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

        #endregion
    }

}
