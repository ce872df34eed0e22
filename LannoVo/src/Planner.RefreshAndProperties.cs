/*
 * Rebuilds the planner's whole visual tree and holds its settable properties. Refresh is the
 * central routine. It works out the period and each item's column through SetPositions, then sizes
 * the cells and lays out the items. It then clears and rebuilds the header and sheet canvases,
 * reapplies the saved scroll offsets and places each displayable item. Last, it replays header
 * animations, adds a top overlay and restarts the multi-user polling timer. Nearly every property
 * setter stores its field and calls Refresh. Refresh returns at once while isUpdating is set,
 * which StopUpdate clears only when the update depth returns to zero.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Browser;
using App.Text.Decoding;

namespace LannoVo
{
    public partial class Planner : Canvas, IPlanner
    {
        #region External Methods

        #region public void Refresh()
        /// <summary>
        /// Ignored while isUpdating is set. BeginUpdate here is balanced by StopUpdate at the
        /// end, so every return after this point must pass through StopUpdate.
        /// </summary>
        public void Refresh()
        {
            // Setters reached during this refresh call Refresh again; the EndTime assignment below
            // is one. Those inner calls end here while isUpdating is set, so the rebuild runs
            // once.
            if (isUpdating)
                return;
            BeginUpdate();
            // Read before DisableUI, which may change isUIEnabled. The editor is reopened
            // further down only if it was showing when the refresh began.
            bool isViewed = isUIEnabled;
            DisableUI();
            
            // An empty or inverted window is widened to one Interval so at least one slot exists.
            // For example, StartTime 08:00, EndTime 08:00 and Interval 30 minutes give EndTime
            // 08:30. The EndTime setter also clears database items when Databinding is set.
            if (DateTime.Compare(StartTime, EndTime) >= 0)
                EndTime = StartTime.Add(Interval);

            // Must run before Positions.Count is read below, because in MultiDay mode SetPositions
            // replaces Positions with one entry per day.
            SetPositions();

            // iMultiP is the number of columns to share the width. For example, 3 positions and
            // NumberOfDays 5 in either multi-day-resource mode give 15 columns. With no positions
            // it stays 1, so the division below never divides by zero.
            int iMultiP = 1;
            if (Positions.Count >= 1)
            {
                iMultiP = Positions.Count;
                if (DayMapping == DayMapType.MultiDayResource || DayMapping == DayMapType.MultiResourceDay)
                    iMultiP = (Positions.Count * NumberOfDays);
            }
            // Automatic column width applies only until ColWidth has been set, since that setter
            // sets hasCustomSize and nothing here clears it.
            if (!hasCustomSize)
            {
                // Use this as Denominator for proper autozoom column width calculation
                double AutoSizingDenominator;
                // Width left for columns after the scroll bar and the time axis are taken off.
                AutoSizingDenominator = GetWidthOrDefault() - scrollBarThickness - TimeAxisSize;
                // The cast to int makes this integer division, so the remainder is dropped. For
                // example, width 1000, scroll bar 17 and time axis 60 leave 923; 923 / 15 = 61.
                DefaultCellWidth = (int)(AutoSizingDenominator) / iMultiP;
            }
            // Grid size is recomputed after DefaultCellWidth may have changed.
            RecalculateGridSize();
            
            // Each item refreshes its own state before the layout passes use it.
            foreach (PlannerItem pi in Items)
            {
                pi.Update(); 
            }
            // Both layout passes run, the false pass before the true pass.
            LayoutItems(false);

            LayoutItems(true);

            // The header and sheet canvases are looked up by names built from this.Name. Each
            // holds its scrolled content in an inner canvas at child index 0, and that canvas is
            // emptied here.
            Canvas c = (Canvas)this.FindName(this.Name + "HeaderCanvas");
            if (c != null)
            {
                Canvas c2 = (Canvas)c.Children[0];
                if (c2 != null)
                {
                    c2.Children.Clear();
                }
            }
            
            Canvas c3 = (Canvas)this.FindName(this.Name + "SheetCanvas");
            if (c3 != null)
            {
                Canvas c4 = (Canvas)c3.Children[0];
                if (c4 != null)
                {
                    c4.Children.Clear();
                }
            }
            // Every direct child of the planner is removed and BuildLayout creates the layout
            // again. Any element added straight to the planner is therefore lost on each refresh.
            this.Children.Clear();
            RecalculateHeaderExtent();
            BuildLayout();
            //scroll to correct position
            this.SetScrollPositionHorizontal(this.scrollOffsetHorizontal);
            this.SetScrollPositionVertical(this.scrollOffsetVertical);


            // Only items whose CanBeDisplayed returns true get a visual; the rest stay in Items
            // without one.
            foreach (PlannerItem pi in this.Items)
            {
                if (pi.CanBeDisplayed())
                {
                    this.PlaceItem(pi);
                }
            }


            // The editor is reopened only when AutoEditOnCreate is on and the UI was enabled when
            // this refresh began.
            if (AutoEditOnCreate == true)
            {
                if (isViewed == true)
                {
                    this.BeginEditing();
                }
            }
            // Links are drawn after the items are placed.
            DrawLinks(false);

            // The scale-in animation runs only when CompletionPosition is First. Inside this block
            // the check for Both or Last can therefore never be true.
            if (this.CompletionPosition == Position.First)
            {
                // Header elements are found by index, such as HeaderRect0 and HeaderPanel0, for
                // each position. Each element's current Width is passed to the scale-in animation.
                if (this.HeaderPosition == Position.First || this.HeaderPosition == Position.Both)
                {
                    UIElement uiElement = null;
                    for (int i = 0; i < this.Positions.Count; i++)
                    {
                        uiElement = (UIElement)this.FindName(this.Name + "HeaderRect" + i);
                        if (uiElement != null)
                        {
                            PlayScaleInAnimation(uiElement, (double)uiElement.GetValue(FrameworkElement.WidthProperty));
                        }

                        uiElement = (UIElement)this.FindName(this.Name + "HeaderPanel" + i);
                        if (uiElement != null)
                        {
                            PlayScaleInAnimation(uiElement, (double)uiElement.GetValue(FrameworkElement.WidthProperty));
                        }
                        if (this.CompletionPosition == Position.Both || this.CompletionPosition == Position.Last)
                        {
                            uiElement = (UIElement)this.FindName(this.Name + "HeaderRect2" + i);
                            if (uiElement != null)
                            {
                                PlayScaleInAnimation(uiElement, (double)uiElement.GetValue(FrameworkElement.WidthProperty));
                            }

                            uiElement = (UIElement)this.FindName(this.Name + "HeaderPanel2" + i);
                            if (uiElement != null)
                            {
                                PlayScaleInAnimation(uiElement, (double)uiElement.GetValue(FrameworkElement.WidthProperty));
                            }
                        }
                    }
                }
            }

            // Called with CursorDirection.None after the rebuild.
            this.MoveSelection(CursorDirection.None);

            // Full-size rectangle at opacity 0 and z-index 9999, added last so it sits above the
            // rebuilt layout and the placed items.
            Rectangle rectOverlay = new Rectangle();
            rectOverlay.Width = GetWidthOrDefault();
            rectOverlay.Height = GetHeightOrDefault();
            rectOverlay.Fill = new SolidColorBrush(Colors.Orange);
            rectOverlay.Opacity = 0.0;
            rectOverlay.SetValue(Canvas.ZIndexProperty, 9999);
            rectOverlay.Visibility = Visibility.Visible;
            SetElementName(rectOverlay, StringDecoder.Decode(313114918));
            this.Children.Add(rectOverlay);

            // The previous timer is stopped and dropped on every refresh, so at most one polling
            // timer is running.
            if (refreshTimer != null)
            {
                refreshTimer.Stop();
                refreshTimer = null;
            }
            // MultiUserInterval is in seconds. For example, 5 gives a tick every 5000 ms, and each
            // tick runs checkIfDirtyTimer_Tick.
            if (MultiUser)
            {
                refreshTimer = new DispatcherTimer();
                refreshTimer.Interval = TimeSpan.FromMilliseconds(MultiUserInterval * 1000);                    
                refreshTimer.Tick += checkIfDirtyTimer_Tick;
                refreshTimer.Start();
            }
            // Closes the DisableUI and BeginUpdate opened at the top. This pair is reached only
            // when the guard at the top did not return.
            EnableUI();
            StopUpdate();
            
            // The Refreshed event is raised only when isLoaded is set.
            if (isLoaded)
                RaiseRefreshed(new EventArgs());
        }
        #endregion

        #region private void DisplayReferenceData()
        /// <summary>
        /// Adds a hyperlink button inside a grid near the lower-left of the planner, 35 pixels
        /// above the bottom edge. It uses z-index 99999, so it sits above the 9999 overlay that
        /// Refresh adds.
        /// </summary>
        private void DisplayReferenceData()
        {
            string CompanyURL = "http://www.dorbenia.co.uk";
            HyperlinkButton linkButton = new HyperlinkButton();
            linkButton.NavigateUri = new Uri(CompanyURL);
            linkButton.Content = "elnodor software";
            linkButton.Foreground = new SolidColorBrush(Colors.Black);

            double canvLeft = 0;
            Grid grd = new Grid();

            // Top is fixed from the control height, so a later size change leaves the grid where
            // it was until it is built again.
            grd.SetValue(Canvas.TopProperty, GetHeightOrDefault() - 35);
            // The left offset skips the leading strip. In Vertical mode it is TimeAxisSize when
            // the time axis is at First or Both. In other modes it is HeaderSize when the header
            // is at First or Both. Otherwise it stays 0.
            if (this.Mode == SelectionMode.Vertical)
            {
                if (this.TimeAxisPosition == Position.First || this.TimeAxisPosition == Position.Both)
                {
                    canvLeft = (double)this.TimeAxisSize;
                }
            }
            else
            {
                if (this.HeaderPosition == Position.First || this.HeaderPosition == Position.Both)
                {
                    canvLeft = (double)this.HeaderSize;
                }
            }
            grd.SetValue(Canvas.LeftProperty, canvLeft);
            grd.SetValue(Canvas.ZIndexProperty, 99999);

            grd.Margin = new Thickness(1);

            grd.Children.Add(linkButton);
            this.Children.Add(grd);
        }
        #endregion

        #region private void DisplaySelectedCell()
        /// <summary>
        /// Moves the dashed selection marker. It first removes the marker from the cell last
        /// marked, then draws a new one in the grid of the current selected cell.
        /// </summary>
        private void DisplaySelectedCell()
        {

            // An empty markedCellName means no marker is on screen. If the old cell grid no longer
            // exists, as after a rebuild, only the name is cleared.
            if (markedCellName.Length > 0)
            {
                Grid g = (Grid)this.FindName(this.Name + markedCellName);
                if (g != null)
                    g.Children.Remove((FrameworkElement)this.FindName(this.Name + "CompRect" + markedCellName));
                else
                    markedCellName = string.Empty;
            }
            // No marker is drawn when the control lacks focus or selectionEnd is negative, meaning
            // nothing is selected.
            if (this.hasFocus && selectionEnd >= 0)
            {
                // Cell grids are named with the column index first. In Vertical mode resource 2
                // and slot 5 give sheetRect2x5; in other modes they give sheetRect5x2.
                if (this.Mode == SelectionMode.Vertical)
                    markedCellName = "sheetRect" + selectionResource + "x" + selectionEnd;
                else
                    markedCellName = "sheetRect" + selectionEnd + "x" + selectionResource;

                // Dash pattern of 2 units drawn and 2 units blank.
                DoubleCollection dashes = new DoubleCollection();
                dashes.Add(2.0);
                dashes.Add(2.0);

                // The grey dashed rectangle stretches over the cell with a 2-pixel margin and a
                // transparent fill, so the cell content stays visible.
                Rectangle rectSelected = new Rectangle();
                SetElementName(rectSelected, "CompRect" + markedCellName);
                rectSelected.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                rectSelected.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                rectSelected.Margin = new System.Windows.Thickness(2);
                rectSelected.Stroke = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
                rectSelected.Fill = new SolidColorBrush(Colors.Transparent);
                rectSelected.StrokeThickness = 1;
                rectSelected.StrokeDashArray = dashes;
                rectSelected.SetValue(Canvas.ZIndexProperty, 0);
                Grid grd = (Grid)this.FindName(this.Name + markedCellName);
                if (grd != null)
                {
                    ((Grid)this.FindName(this.Name + markedCellName)).Children.Add(rectSelected);

                }
                else
                {
                    // markedCellName is kept only when the marker was actually added, so the next call
                    // removes exactly what was drawn.
                    markedCellName = string.Empty;
                }
            }
        }
        #endregion

        #region public void SetPositions()
        /// <summary>
        /// Sets the visible period, periodStartDate to periodEndDate, and gives each item its
        /// column index ResPos according to DayMapping.
        /// </summary>
        public void SetPositions()
        {
            DateTime lastDay;
            switch (DayMapping)
            {
                case DayMapType.MultiDayResource:
                case DayMapType.MultiResourceDay:
                    // Multi-day periods start on Day at StartTime's clock time. They end
                    // NumberOfDays after StartTime at EndTime's clock time.
                    periodStartDate = new DateTime(Day.Year, Day.Month, Day.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
                    lastDay = StartTime.AddDays(NumberOfDays);
                    periodEndDate = new DateTime(lastDay.Year, lastDay.Month, lastDay.Day, EndTime.Hour, EndTime.Minute, EndTime.Second);
                    break;
                case DayMapType.MultiDay:
                    periodStartDate = new DateTime(Day.Year, Day.Month, Day.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
                    lastDay = StartTime.AddDays(NumberOfDays);
                    periodEndDate = new DateTime(lastDay.Year, lastDay.Month, lastDay.Day, EndTime.Hour, EndTime.Minute, EndTime.Second);
                    // MultiDay mode throws away the existing positions and creates one per day.
                    // IDs run "0" to NumberOfDays-1, and names are the dates in
                    // HeaderDisplayFormat.
                    Positions.Clear();
                    for (int i = 0; i < NumberOfDays; i++)
                    {
                        PlannerPosition position = new PlannerPosition(this);
                        position.ID = i.ToString();
                        position.Name = Day.AddDays(i).ToString(HeaderDisplayFormat);
                        Positions.Add(position);
                    }
                    break;
                default:
                    periodStartDate = StartTime;
                    periodEndDate = EndTime;
                    break;
            }
            // One second is taken off so the end is exclusive; for example, 18:00 becomes
            // 17:59:59.
            periodEndDate = periodEndDate.AddSeconds(-1);

            foreach (PlannerItem pi in Items)
            {
                // TimeSpan.Days counts whole days and truncates. An item that starts before
                // StartTime but is still running at it is pulled onto day 0.
                int dayOffset = (pi.StartTime - StartTime).Days;
                if (pi.StartTime < StartTime && pi.EndTime >= StartTime)
                    dayOffset = 0;

                switch (DayMapping)
                {
                    // Days are grouped inside each resource: column = dayOffset + NumberOfDays ×
                    // resource index. For example, 3 days, resource index 2 and day 1 give column
                    // 7. If no position ID matches, ResPos keeps its previous value before the
                    // formula is applied.
                    case DayMapType.MultiDayResource:
                        foreach (PlannerPosition position in Positions)
                        {
                            if (position.ID == pi.ResourceID)
                            {
                                pi.ResPos = Positions.IndexOf(position);
                                break;
                            }
                        }
                        pi.ResPos = dayOffset + NumberOfDays * pi.ResPos;
                        break;
                    // Resources are grouped inside each day: column = resource index +
                    // Positions.Count × dayOffset. For example, 4 resources, index 2 and day 1
                    // give column 6.
                    case DayMapType.MultiResourceDay:
                        foreach (PlannerPosition position in Positions)
                        {
                            if (position.ID == pi.ResourceID)
                            {
                                pi.ResPos = Positions.IndexOf(position);
                                break;
                            }
                        }
                        pi.ResPos = pi.ResPos + Positions.Count * dayOffset;
                        break;
                    // One column per day, so the column is the day offset itself.
                    case DayMapType.MultiDay:
                        pi.ResPos = dayOffset;
                        break;
                    // One column per resource. An item whose ResourceID matches no position keeps
                    // its previous ResPos.
                    default:
                        foreach (PlannerPosition position in Positions)
                        {
                            if (position.ID == pi.ResourceID)
                            {
                                pi.ResPos = Positions.IndexOf(position);
                                break;
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region public void SetScrollPositionVertical(double Value)
        /// <summary>
        /// Scrolls the content vertically by moving two inner canvases up by Value. It does nothing
        /// when the named scroll bar is not found, and the saved offset is then left unchanged.
        /// </summary>
        public void SetScrollPositionVertical(double Value)
        {
            ScrollBar scrollBar = (ScrollBar)this.FindName(this.Name + StringDecoder.Decode(313114945));
            if (scrollBar != null)
            {
                // Clamped to the range 0 to Maximum. The upper bound is checked first, so a
                // negative Maximum still ends at 0.
                if (scrollBar.Maximum < Value)
                    Value = scrollBar.Maximum;
                if (Value < 0)
                    Value = 0;
                scrollBar.Value = Value;

                // Each named outer canvas holds its scrolled content at child index 0. Setting Top
                // to -Value shifts that content up.
                Canvas outerCanvas = (Canvas)this.FindName(this.Name + StringDecoder.Decode(313114889));
                Canvas innerCanvas = (Canvas)outerCanvas.Children[0];
                innerCanvas.SetValue(Canvas.TopProperty, -Value);

                // The second canvas scrolled with the sheet depends on Mode. In non-Vertical modes
                // the header canvas moves vertically with the sheet.
                if (this.Mode == SelectionMode.Vertical)
                    outerCanvas = (Canvas)this.FindName(this.Name + StringDecoder.Decode(313114953));
                else
                    outerCanvas = (Canvas)this.FindName(this.Name + "HeaderCanvas");
                innerCanvas = (Canvas)outerCanvas.Children[0];
                innerCanvas.SetValue(Canvas.TopProperty, -Value);

                // Stored so Refresh can restore this offset after it rebuilds the layout.
                scrollOffsetVertical = Value;
            }
        }
        #endregion

        #region public void SetScrollPositionHorizontal(double Value)
        /// <summary>
        /// Horizontal version of the vertical scroll setter. It shifts inner canvases left by
        /// setting Left to -Value, and the sheet canvas always moves.
        /// </summary>
        public void SetScrollPositionHorizontal(double Value)
        {
            ScrollBar scrollBar = (ScrollBar)this.FindName(this.Name + StringDecoder.Decode(313114958));
            if (scrollBar != null)
            {
                if (scrollBar.Maximum < Value)
                    Value = scrollBar.Maximum;
                if (Value < 0)
                    Value = 0;
                scrollBar.Value = Value;

                // The sheet canvas's inner content always scrolls horizontally.
                Canvas outerCanvas = (Canvas)this.FindName(this.Name + "SheetCanvas");
                Canvas innerCanvas = (Canvas)outerCanvas.Children[0];
                innerCanvas.SetValue(Canvas.LeftProperty, -Value);

                // In Vertical mode the header canvas scrolls horizontally with the sheet. In other
                // modes a different named canvas does.
                if (this.Mode == SelectionMode.Vertical)
                    outerCanvas = (Canvas)this.FindName(this.Name + "HeaderCanvas");
                else
                    outerCanvas = (Canvas)this.FindName(this.Name + StringDecoder.Decode(313114953));
                innerCanvas = (Canvas)outerCanvas.Children[0];
                innerCanvas.SetValue(Canvas.LeftProperty, -Value);

                // Saved for Refresh to reapply after the rebuild.
                scrollOffsetHorizontal = Value;
            }
        }
        #endregion

        #region private void EnsureUniqueName()
        /// <summary>
        /// Runs only once, while namePrefix is empty. The name suffix becomes the index of this
        /// control among its parent's children, or 0 if it is not found.
        /// </summary>
        private void EnsureUniqueName()
        {
            // An empty namePrefix marks the first call; the assignment at the end makes later
            // calls do nothing.
            if (namePrefix.Length == 0)
            {
                int index = 0;
                // The parent's type name is upper-cased and compared with two fixed strings to
                // choose a Grid or Canvas cast. Any other parent leaves index at 0.
                string parentType = this.Parent.GetType().ToString().ToUpper();
                Panel parentPanel = null;
                if (parentType.Contains(StringDecoder.Decode(313115001)))
                    parentPanel = this.Parent as Grid;
                else if (parentType.Contains(StringDecoder.Decode(313115000)))
                    parentPanel = this.Parent as Canvas;

                if (parentPanel != null)
                {
                    // Children are matched by full type name. Index becomes the position where
                    // this control is found among its parent's children.
                    for (int i = 0; i < parentPanel.Children.Count; i++)
                    {
                        string childType = parentPanel.Children[i].GetType().ToString();
                        if (childType == StringDecoder.Decode(313115006) || childType == StringDecoder.Decode(313115005))
                        {
                            if (parentPanel.Children[i] == this)
                                index = i;
                        }
                    }
                }
                // The final name is a fixed prefix followed by the index.
                this.Name = StringDecoder.Decode(313115004) + index;
                namePrefix = this.Name;
            }
        }
        #endregion

        #region public void StopUpdate()
        /// <summary>
        /// Must be paired with BeginUpdate. isUpdating is cleared only when the outermost update
        /// ends.
        /// </summary>
        public void StopUpdate()
        {
            // Nesting example: with depth 2 a call leaves isUpdating set, and the next call, from
            // 1 to 0, clears it. StopUpdate does not refresh, so changes made during the update
            // show at the next Refresh.
            updateDepth--;
            if (updateDepth == 0)
                isUpdating = false;
        }
        #endregion

        #region public int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime)
        /// <summary>
        /// Converts a time to a slot index counted from the start of the given column's day, in
        /// Interval-sized steps.
        /// </summary>
        public int TimeStampToPos(DateTime TimeStamp, int Resource, bool isEndTime)
        {
            DateTime dayStart = StartTime;
            // MultiDayResource takes the column modulo NumberOfDays to get the day within its
            // resource group, matching the layout in SetPositions. MultiResourceDay uses the
            // timestamp's own date at StartTime's clock time. In MultiDay the column is the day
            // index. Other modes count from StartTime.
            switch (DayMapping)
            {
                case DayMapType.MultiDayResource:
                    dayStart = StartTime.AddDays(Resource % NumberOfDays);
                    break;
                case DayMapType.MultiResourceDay:
                    dayStart = new DateTime(TimeStamp.Year, TimeStamp.Month, TimeStamp.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
                    break;
                case DayMapType.MultiDay:
                    dayStart = StartTime.AddDays(Resource);
                    break;
            }
            TimeSpan offset = TimeStamp - dayStart;
            // Integer division in whole milliseconds, so Interval must be at least 1 ms. For
            // example, Interval 30 minutes, day start 08:00 and TimeStamp 09:10 give 4,200,000 /
            // 1,800,000 = 2 with a remainder.
            int pos = (int)offset.TotalMilliseconds / (int)Interval.TotalMilliseconds;
            // A remainder pushes end times into the next slot, so the 09:10 example ends at slot 3
            // while a start stays at slot 2. A time before the day start gives a non-positive
            // remainder and is not rounded.
            if ((int)offset.TotalMilliseconds % (int)Interval.TotalMilliseconds > 0)
            {
                if (isEndTime)
                    pos++;
            }
            return pos;
        }
        #endregion

        #region internal PlannerItemLoader ItemLoader{set;get}
        /// <summary>
        /// Only code inside Planner can replace the loader; OnItemsSourceChanged uses it to rebuild
        /// Items.
        /// </summary>
        internal PlannerItemLoader ItemLoader
        {
            get
            {
                return itemLoader;
            }
            private set
            {
                itemLoader = value;
            }
        }
        #endregion

        #region public double FullHeaderSize - read only
        /// <summary>
        /// Read-only view of fullHeaderSize, which is maintained by other Planner code.
        /// </summary>
        public double FullHeaderSize
        {
            get
            {
                return fullHeaderSize;
            }
        }
        #endregion

        #region public bool CtrlKeyDown - read only
        /// <summary>
        /// Reports whether the Ctrl key is currently held, as tracked in isCtrlDown.
        /// </summary>
        public bool CtrlKeyDown
        {
            get
            {
                return isCtrlDown;
            }
        }
        #endregion

        #region public DateTime ActiveStartTime{set;get}
        /// <summary>
        /// Like most setters below, it stores the value and calls Refresh. Setting several
        /// properties therefore rebuilds the view each time unless it is done between BeginUpdate
        /// and StopUpdate.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime ActiveStartTime
        {
            get
            {
                return activeStart;
            }
            set
            {
                activeStart = value;
                Refresh();
            }
        }
        #endregion

        #region public DateTime ActiveEndTime{set;get}
        /// <summary>
        /// Stores the end of the active range and rebuilds the view.
        /// </summary>
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime ActiveEndTime
        {
            get
            {
                return activeEnd;
            }
            set
            {
                activeEnd = value;
                Refresh();
            }
        }
        #endregion

        #region public Boolean AutoInsDel{set;get}
        /// <summary>
        /// AutoInsDel: Determines whether rows may automatically be added/deleted (provided a writable Databinding is set)
        /// </summary>
        public bool AutoInsDel
        {
            // Returns the stored flag; the setter rebuilds the view.
            get
            {
                return autoInsDel;
            }
            set
            {
                autoInsDel = value;
                Refresh();
            }
        }
        #endregion

        #region public Boolean AutoEditOnCreate{set;get}
        /// <summary>
        /// If true the rectangle is in edit mode after double click.
        /// </summary>
        public bool AutoEditOnCreate
        {
            // Read by Refresh to decide whether to reopen the editor after rebuilding.
            get
            {
                return autoEditOnCreate;
            }
            set
            {
                autoEditOnCreate = value;
                Refresh();
            }
        }
        #endregion

        #region public Boolean AutoCreateOnSelect{set;get}
        public bool AutoCreateOnSelect
        {
            // Returns the stored flag; the setter rebuilds the view.
            get
            {
                return autoCreateOnSelect;
            }
            set
            {
                autoCreateOnSelect = value;
                Refresh();
            }
        }
        #endregion

        #region public Brush BorderBrush{set;get}
        /// <summary>
        /// The color of border of the clickable columns.
        /// </summary>
        public Brush BorderBrush
        {
            // Brush applied when the layout is rebuilt; replacing it triggers a full Refresh.
            get
            {
                return borderBrush;
            }
            set
            {
                borderBrush = value;
                Refresh();
            }
        }
        #endregion

        #region public System.Windows.DataTemplate CaptionContent{set;get}
        /// <summary>
        /// The standard data template used for each item.
        /// </summary>
        public System.Windows.DataTemplate CaptionContent
        {
            get
            {
                // Template stored for item captions; setting it rebuilds all visuals.
                return captionContent;
            }
            set
            {
                captionContent = value;
                Refresh();
            }
        }
        #endregion

        #region public double ColWidth{set;get}
        /// <summary>
        /// The colWith of columns.
        /// </summary>
        public double ColWidth
        {
            // Returns the current cell width, whether it was set here or computed by Refresh.
            get
            {
                return DefaultCellWidth;
            }
            // Setting a width turns off Refresh's automatic width for good; nothing in this file
            // clears hasCustomSize again.
            set
            {
                DefaultCellWidth = value;
                hasCustomSize = true;
                Refresh();
            }
        }
        #endregion

        #region public double ColCount - read only?
        /// <summary>
        /// Gets the number of columns. (Read only)
        /// </summary>
        public double ColCount
        {
            get
            {
                // columnCount is an int, exposed here as a double.
                return (double)columnCount;
            }
        }
        #endregion

        #region public Position CompletionPosition{set;get}
        /// <summary>
        /// Refresh runs the header scale-in animation only when this is First.
        /// </summary>
        public Position CompletionPosition
        {
            get
            {
                return completionPosition;
            }
            set
            {
                completionPosition = value;
                Refresh();
            }
        }
        #endregion

        #region public Range CompletionRange{set;get}
        /// <summary>
        /// Set this to decide whether to highlight all items, or just the latest one
        /// </summary>
        public Range CompletionRange
        {
            get
            {
                // Returns the stored range; the setter rebuilds the view.
                return completionRange;
            }
            set
            {
                completionRange = value;
                Refresh();
            }
        }
        #endregion

        #region public string ConfirmDeleteText{set;get}
        /// <summary>
        /// Supply text to be displayed prior to deleting a planner item
        /// </summary>
        public string ConfirmDeleteText
        {
            get
            {
                // Stored text for the delete prompt; setting it also triggers a Refresh.
                return confirmationText;
            }
            set
            {
                confirmationText = value;
                Refresh();
            }
        }
        #endregion

        #region public string ConfirmInsertText{set;get}
        /// <summary>
        /// Supply text to be displayed prior to inserting a planner item
        /// </summary>
        public string ConfirmInsertText
        {
            get
            {
                // Stored text for the insert prompt; setting it also triggers a Refresh.
                return confirmMessage;
            }
            set
            {
                confirmMessage = value;
                Refresh();
            }
        }
        #endregion

        #region public PlannerDatabinding Databinding{set;get}
        /// <summary>
        /// Databinding: Determines what database tables to utilise
        /// </summary>
        public PlannerDatabinding Databinding
        {
            get
            {
                return this.databinding;
            }
            set
            {
                // Setting null only stores it, with no read and no refresh.
                databinding = value;
                if (Databinding != null)
                {                    
                    // The data is read while the UI is disabled, then the view is rebuilt from the
                    // loaded items.
                    DisableUI();
                    Databinding.Read();
                    EnableUI();
                    Refresh();
                }
            }
        }
        #endregion

        #region public DateTime Day{set;get}
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime Day
        {
            get
            {
                return selectedDate;
            }
            // Day anchors the multi-day period and the day columns built by SetPositions.
            set
            {
                selectedDate = value;
                Refresh();
            }
        }
        #endregion

        #region public DayMapType DayMapping{set;get}
        /// <summary>
        /// How resource or day period from start time to end time is mapped
        /// </summary>
        public DayMapType DayMapping
        {
            get
            {
                return activeDayMap;
            }
            set
            {
                // Changing the mapping changes the column count and every item's ResPos at the
                // next Refresh.
                activeDayMap = value;
                Refresh();
            }
        }
        #endregion

        #region public int DetailEditHeight{set;get}
        /// <summary>
        /// The height of the new item/edit panel.
        /// </summary>
        public int DetailEditHeight
        {
            get
            {
                // Stored height of the edit panel; setting it rebuilds the view.
                return detailEditHeight;
            }
            set
            {
                detailEditHeight = value;
                Refresh();
            }
        }
        #endregion

        #region public int DetailEditWidth{set;get}
        /// <summary>
        /// The width of the new item/edit panel.
        /// </summary>
        public int DetailEditWidth
        {
            get
            {
                // Stored width of the edit panel; setting it rebuilds the view.
                return detailEditWidth;
            }
            set
            {
                detailEditWidth = value;
                Refresh();
            }
        }
        #endregion

        #region public int EditIndex{set;get}
        /// <summary>
        /// Sets the index of item that is currently edited (-1 = none)
        /// </summary>
        public int EditIndex
        {
            get
            {
                return editIndex;
            }
            set
            {
                // When editing ends, moving from a valid index to -1, the edited item becomes the
                // selected item. This happens inside an update, so any Refresh reached from
                // SelectedIndex returns early and only the Refresh below runs.
                if (value == -1 && editIndex > -1)
                {
                    BeginUpdate();
                    SelectedIndex = editIndex;
                    StopUpdate();
                }
                editIndex = value;
                Refresh();
            }
        }
        #endregion

        #region public EditModes EditMode{set;get}
        public EditModes EditMode
        {
            get
            {
                // Returns the stored mode; the setter rebuilds the view.
                return editMode;
            }
            set
            {
                editMode = value;
                Refresh();
            }
        }
        #endregion

        #region public DateTime EndTime{set;get}
        [TypeConverter(typeof(DateTypeConverter))]
        public DateTime EndTime
        {
            get
            {
                return spanEnd;
            }
            set
            {
                // With a Databinding, items loaded from the database are cleared first. The grid
                // is sized for the new window before the Refresh.
                spanEnd = value;
                if (Databinding != null)
                {
                    ClearDBItems();
                }
                RecalculateGridSize();
                Refresh();
            }
        }
        #endregion

        #region public string FieldFirstEndTime{set;get}
        /// <summary>
        /// EndTime: Mapping field name in Database
        /// </summary>
        public string FieldFirstEndTime
        {
            get
            {
                // Field-name setters below only store the name and rebuild the view; the mapping
                // is read elsewhere.
                return fieldFirstEndTime;
            }
            set
            {
                fieldFirstEndTime = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldFirstStartTime{set;get}
        /// <summary>
        /// StartTime: MApping field name in Database
        /// </summary>
        public string FieldFirstStartTime
        {
            get
            {
                // Returns the mapped field name; the setter rebuilds the view.
                return fieldFirstStartTime;
            }
            set
            {
                fieldFirstStartTime = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldEndTime{set;get}
        /// <summary>
        /// EndTime: Mapping field name in Database
        /// </summary>
        public string FieldEndTime
        {
            get
            {
                // Returns the mapped field name; the setter rebuilds the view.
                return fieldEndTime;
            }
            set
            {
                fieldEndTime = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldKey{set;get}
        /// <summary>
        /// Key: MApping field name in Database
        /// </summary>
        public string FieldKey
        {
            get
            {
                // Returns the mapped key field name; the setter rebuilds the view.
                return fieldKey;
            }
            set
            {
                fieldKey = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldNotes{set;get}
        /// <summary>
        /// Notes: MApping field name in Database
        /// </summary>
        public string FieldNotes
        {
            get
            {
                // Returns the mapped notes field name; the setter rebuilds the view.
                return fieldNotes;
            }
            set
            {
                fieldNotes = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldRecurrency {set;get}
        /// <summary>
        /// Recurrency: MApping field name in Database
        /// </summary>
        public string FieldRecurrency
        {
            get
            {
                // Returns the mapped recurrence field name; the setter rebuilds the view.
                return fieldRecurrency;
            }
            set
            {
                fieldRecurrency = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldResource{set;get}
        /// <summary>
        /// Resource: MApping field name in Database
        /// </summary>
        public string FieldResource
        {
            get
            {
                // Returns the mapped resource field name; the setter rebuilds the view.
                return fieldResource;
            }
            set
            {
                fieldResource = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldStartTime{set;get}
        /// <summary>
        /// StartTime: MApping field name in Database
        /// </summary>
        public string FieldStartTime
        {
            get
            {
                // Returns the mapped start-time field name; the setter rebuilds the view.
                return fieldStartTime;
            }
            set
            {
                fieldStartTime = value;
                Refresh();
            }
        }
        #endregion

        #region public string FieldSubject{set;get}
        /// <summary>
        /// Subject: Mapping field name in Database
        /// </summary>
        public string FieldSubject
        {
            get
            {
                // Returns the mapped subject field name; the setter rebuilds the view.
                return fieldSubject;
            }
            set
            {
                fieldSubject = value;
                Refresh();
            }
        }
        #endregion

        #region public double Gap{set;get}
        /// <summary>
        /// Gap: Number of pixels allowed between the top of a column and the top of an entry made into it
        /// </summary>
        public double Gap
        {
            get
            {
                // Pixel gap stored for the layout; setting it rebuilds the view.
                return gap;
            }
            set
            {
                gap = value;
                Refresh();
            }
        }
        #endregion

        #region public PlannerGroupList Groups{set;get}
        /// <summary>
        /// Collection of Groups
        /// </summary>
        public PlannerGroupList Groups
        {
            get
            {
                // Backed by a dependency property, so replacing the collection runs
                // OnGroupsChanged instead of a Refresh call in the setter.
                return (PlannerGroupList)GetValue(GroupsProperty);
            }
            set
            {
                SetValue(GroupsProperty, value);
            }
        }

        /// <summary>
        /// Dependency-property callback: replacing the Groups collection rebuilds the view.
        /// </summary>
        private static void OnGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Planner planner = d as Planner;
            planner.Refresh();
        }
        #endregion

        #region public Brush HeaderBackBrush{set;get}
        /// <summary>
        /// Brush for background of header.
        /// </summary>
        [Category("Header")]
        public Brush HeaderBackBrush
        {
            get
            {
                // Returns the header background brush; the setter rebuilds the view.
                return headerBackBrush;
            }
            set
            {
                headerBackBrush = value;
                Refresh();
            }
        }
        #endregion

        #region public Brush HeaderBorderBrush{set;get}
        /// <summary>
        /// Headers border brush.
        /// </summary>
        [Category("Header")]
        public Brush HeaderBorderBrush
        {
            get
            {
                // Returns the header border brush; the setter rebuilds the view.
                return headerBorderBrush;
            }
            set
            {
                headerBorderBrush = value;
                Refresh();
            }
        }
        #endregion

        #region public Brush HeaderBrush{set;get}
        /// <summary>
        /// The color of header which contains the resource names.
        /// </summary>
        [Category("Header")]
        public Brush HeaderBrush
        {
            get
            {
                // Returns the header brush; the setter rebuilds the view.
                return headerBrush;
            }
            set
            {
                headerBrush = value;
                Refresh();
            }
        }
        #endregion

        #region public string HeaderDisplayFormat{set;get}
        /// <summary>
        /// DefaultValue only informs designers and serializers and does not set the field.
        /// SetPositions uses this format to name the day columns in MultiDay mode.
        /// </summary>
        [DefaultValue("dddd dd MMMM")]
        [Category("Header")]
        public string HeaderDisplayFormat
        {
            get
            {
                return headerDisplayFormat;
            }
            set
            {
                headerDisplayFormat = value;
                Refresh();
            }
        }
        #endregion

        #region public Position HeaderPosition{set;get}
        /// <summary>
        /// Refresh and DisplayReferenceData both check whether the header is at First or Both.
        /// </summary>
        [Category("Header")]
        public Position HeaderPosition
        {
            set
            {
                headerPosition = value;
                Refresh();
            }
            get
            {
                return headerPosition;
            }
        }
        #endregion

        #region public bool HeaderRotate{set;get}
        [Category("Header")]
        public bool HeaderRotate
        {
            // Stores the rotation flag and rebuilds the view.
            set
            {
                headerRotate = value;
                Refresh();
            }
            get
            {
                return headerRotate;
            }
        }
        #endregion

        #region public double HeaderSize{set;get}
        /// <summary>
        /// The height/width of header.
        /// </summary>
        [Category("Header")]
        public double HeaderSize
        {
            // DisplayReferenceData uses this size as its left offset when the header leads.
            set
            {
                headerSize = value;
                Refresh();
            }
            get
            {
                return headerSize;
            }
        }
        #endregion

        #region public Brush EventsInHeaderBackGround{set;get}
        public Brush EventsInHeaderBackGround
        {
            // Returns the stored background brush; the setter rebuilds the view.
            get
            {
                return eventsInHeaderBackground;
            }
            set
            {
                eventsInHeaderBackground = value;
                Refresh();
            }
        }
        #endregion

        #region public TimeSpan Interval{set;get}
        public TimeSpan Interval
        {
            set
            {
                // The same sequence as the EndTime setter: clear database items when bound, resize
                // the grid, then Refresh. TimeStampToPos divides by this value in whole
                // milliseconds.
                intervalSpan = value;
                if (Databinding != null)
                {
                    ClearDBItems();
                }
                RecalculateGridSize();
                Refresh();
            }
            get
            {
                return intervalSpan;
            }
        }
        #endregion

        #region public PlannerItemList Items{set;get}
        /// <summary>
        /// Collection of Item
        /// </summary>
        public PlannerItemList Items
        {
            get
            {
                // Dependency-property backed; replacing the collection runs OnItemsChanged.
                return (PlannerItemList)GetValue(ItemsProperty);
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        /// <summary>
        /// Replacing the Items collection rebuilds the view.
        /// </summary>
        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Planner planner = d as Planner;
            planner.Refresh();
        }
        #endregion

        #region public System.Collections.IEnumerable ItemsSource{set;get}
        public System.Collections.IEnumerable ItemsSource
        {
            // Changes run OnItemsSourceChanged, which rebuilds Items through ItemLoader.
            get { return GetValue(ItemsSourceProperty) as System.Collections.IEnumerable; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Planner planner = d as Planner;
            System.Collections.IEnumerable newValue = (System.Collections.IEnumerable)e.NewValue;
            System.Collections.IEnumerable oldValue = (System.Collections.IEnumerable)e.OldValue;
            // The loader stops listening to the old collection and clears its property cache. It
            // rebuilds items only from a non-null new collection.
            if (planner.ItemLoader != null)
            {
                planner.ItemLoader.DetachCollectionChanged(oldValue);
                planner.ItemLoader.ResetPropertyCache();
                if (newValue != null)
                    planner.ItemLoader.RebuildItems(newValue);
            }
            // Active-item and move flags are cleared so a drag begun on the old items does not
            // carry over to the rebuilt ones.
            planner.DisableUI();
            planner.activeItem = null;
            planner.isMovingItem = false;
            planner.itemWasMoved = false;
            planner.EnableUI();
            planner.Refresh();
        }
        #endregion

        #region public Style ItemStyle{set;get}
        /// <summary>
        /// Supply a style for the clickable items
        /// </summary>
        public Style ItemStyle
        {
            get
            {
                // Returns the stored item style; the setter rebuilds the view.
                return itemStyle;
            }
            set
            {
                itemStyle = value;
                Refresh();
            }
        }
        #endregion

        #region public System.Windows.DataTemplate ItemContent{set;get}
        /// <summary>
        /// Standard data template used for each item
        /// </summary>
        public System.Windows.DataTemplate ItemContent
        {
            get
            {
                // Returns the item template; the setter rebuilds every item visual.
                return itemTemplate;
            }
            set
            {
                itemTemplate = value;
                Refresh();
            }
        }
        #endregion

        #endregion
    }
}
