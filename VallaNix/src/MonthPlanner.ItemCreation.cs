/*
 * Builds and places the item controls of a month grid made of six week rows, each numberOfDays
 * cells wide. Rows of a DataView become PlannerItems, and a recurring row is expanded into one
 * item per occurrence that overlaps the visible period. A user's selection becomes a new item
 * through InsertItem and then CreatePlannerItem. CreatePlannerItemDisplay maps an item's start and
 * end to cells by parsing names of the form "RectangleCELL{column}X{row}", positions it in pixels,
 * and splits an item that crosses week rows into one piece per row. The shared fields
 * firstDayOfMonthID and lastDayOfMonthID use the same naming, and SetStartAndEndTime and
 * FindAndColorToday parse them the same way.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Diagnostics;
using System.Data;

namespace VallaNix
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        #region General

        /// <summary>
        /// Returns the element's Name with the _uniqueID prefix removed, which undoes what
        /// SetNameProperty adds.
        /// </summary>
        private string GetNameProperty(FrameworkElement fe)
        {
            string s = (string)fe.GetValue(FrameworkElement.NameProperty);
            // For example, with _uniqueID "P1" a stored name "P1PlannerItem3_7" comes back as
            // "PlannerItem3_7"; when _uniqueID is empty, or the name lacks the prefix, the name is
            // returned unchanged.
            if ((_uniqueID.Length > 0) && s.StartsWith(_uniqueID))
                s = s.Substring(_uniqueID.Length);
            return s;
        } 

        /// <summary>
        /// Gives the element the name _uniqueID + ElementName and registers it in this planner's
        /// name scope, so FindName can later return it.
        /// </summary>
        private void SetNameProperty(FrameworkElement fe, string ElementName)
        {
            fe.SetValue(FrameworkElement.NameProperty, _uniqueID + ElementName);
            // WPF's RegisterName throws when the name is already registered, so an earlier holder
            // of the same name is unregistered first and the new element replaces it.
            if (FindName(fe.Name) != null)
                UnregisterName(fe.Name);
            RegisterName(fe.Name, fe);
        }

        /// <summary>
        /// Rebuilds every database-backed item from a DataView held in DataContext, while items
        /// flagged as not DBItem stay in Items.
        /// </summary>
        public void RefreshSQLPlannerDataBinding()
        {
            if (DataContext != null)
            {
                // DB items are cleared before the type check, so a DataContext that is not a
                // DataView still leaves the planner with no DB items and returns without
                // BeginUpdate or EndUpdate.
                ClearDBItems();
                PlannerItem pi;
                DataView dv = this.DataContext as DataView;
                if (dv == null)
                    return;
                this.BeginUpdate();

                for (int rec = 0; rec < dv.Count; rec++)
                {
                    pi = new PlannerItem(this);
                    DataRowView drvsub = dv[rec];
                    // Each row is read inside its own try, so a row whose field casts fail is
                    // dropped and the loop goes on with the next row.
                    try
                    {
                        pi.DBItem = true;
                        // The direct casts need the start and end columns to hold DateTime values;
                        // a DBNull there throws and the row is skipped.
                        pi.StartTime = (DateTime)drvsub[FieldStartTime];
                        pi.EndTime = (DateTime)drvsub[FieldEndTime];
                        pi.CaptionText = drvsub[FieldSubject].ToString();
                        pi.Text = drvsub[FieldNotes].ToString();
                        pi.Key = drvsub[FieldKey].ToString();
                        // The resource column must hold a boxed int for this unboxing cast;
                        // ResourceID stores the same value as text.
                        pi.ResPos = (int)drvsub[FieldResource];
                        pi.ResourceID = drvsub[FieldResource].ToString();
                        pi.DataContext = dv[rec];
                        pi.Recurrency = drvsub[FieldRecurrency].ToString();
                        // A non-empty recurrence string marks a series, and pi then acts only as a
                        // template whose fields are copied into one new item per occurrence.
                        if (pi.Recurrency.Length > 0)
                        {
                            // When the first-occurrence columns have text, they replace the row's
                            // own start and end, so the series is generated from its first
                            // occurrence.
                            if (drvsub[FieldFirstStartTime].ToString().Length > 0)
                                pi.StartTime = (DateTime)drvsub[FieldFirstStartTime];
                            if (drvsub[FieldFirstEndTime].ToString().Length > 0)
                                pi.EndTime = (DateTime)drvsub[FieldFirstEndTime];

                            PlanRecurr pr = new PlanRecurr();
                            // The generator is given PeriodEndDate through its TimeSpan property,
                            // and the first occurrence's times seed the series that Generate fills
                            // into pr.Dates.
                            pr.TimeSpan = this.PeriodEndDate;
                            pr.StartTime = pi.StartTime;
                            pr.EndTime = pi.EndTime;
                            pr.Generate(pi.Recurrency);

                            // Only occurrences that pass the period test below take part, so the
                            // parent is the first visible occurrence, not the first occurrence
                            // generated.
                            Boolean isFirst = true;
                            PlannerItem parentItem = null;

                            foreach (SEDate se in pr.Dates)
                            {
                                DateTime tSED = se.StartDate;
                                DateTime tSE = se.EndDate;

                                // Keeps an occurrence that overlaps the visible period in any way.
                                // With a period from day 1 to day 31, an occurrence from day 0 to
                                // day 2 passes the first test, day 5 to day 6 the third, and day
                                // 30 to day 33 the fourth, while one ending before day 1 fails
                                // every test.
                                if (((tSED <= this.PeriodStartDate) && (tSE >= this.PeriodStartDate)) ||
                                   ((tSED <= this.PeriodStartDate) && (tSE >= this.PeriodEndDate)) ||
                                   ((tSED >= this.PeriodStartDate) && (tSE < this.PeriodEndDate)) ||
                                   ((tSED < this.PeriodEndDate) && (tSE >= this.PeriodEndDate)))
                                {
                                    PlannerItem pi1 = new PlannerItem(this);
                                    if (isFirst)
                                    {
                                        // The first visible occurrence becomes the parent, and
                                        // each later one points back to it through ParentItem.
                                        pi1.IsParent = true;
                                        parentItem = pi1;
                                        isFirst = false;
                                    }
                                    else
                                    {
                                        pi1.ParentItem = parentItem;
                                    }

                                    pi1.DBItem = true;
                                    pi1.Key = pi.Key;
                                    pi1.StartTime = se.StartDate;
                                    pi1.EndTime = se.EndDate;

                                    // Every occurrence keeps the series' first times and the range
                                    // pr.MinTime to pr.MaxTime besides its own start and end.
                                    pi1.RecurrencyStartTimeFirst = pr.StartTime;
                                    pi1.RecurrencyEndTimeFirst = pr.EndTime;

                                    pi1.RecurrencyEndTime = pr.MaxTime;
                                    pi1.RecurrencyStartTime = pr.MinTime;
                                    pi1.Recurrency = pi.Recurrency;
                                    pi1.CaptionText = pi.CaptionText;
                                    pi1.Text = pi.Text;
                                    pi1.ResourceID = pi.ResourceID;
                                    pi1.DataContext = dv[rec];

                                    // The template's duration, not this occurrence's, is compared
                                    // with the span the planner shows. An item longer than that
                                    // whole span goes into the header area.
                                    if ((pi.EndTime - pi.StartTime) > (this.EndTime - this.StartTime))
                                        pi1.InHeader = true;

                                    // The item is added to Items first, then PlannerItemRetrieved
                                    // is raised, and Update runs last, so a handler can still
                                    // change the item before it is laid out.
                                    this.Items.Add(pi1);
                                    this.PlannerItemRetrieved(pi1);
                                    pi1.Update();
                                }
                            }
                        }
                        else
                        {
                            // A non-recurring row follows the same header rule and the same add,
                            // notify and update order as an occurrence.
                            if ((pi.EndTime - pi.StartTime) > (this.EndTime - this.StartTime))
                                pi.InHeader = true;

                            this.Items.Add(pi);
                            this.PlannerItemRetrieved(pi);
                            pi.Update();
                        }
                    }
                    catch
                    {
                        
                    }
                }

                // PlannerItemsRetrieved is raised once, after all rows are processed and before
                // EndUpdate closes the BeginUpdate above.
                PlannerItemsRetrieved();
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Replaces Items with a new list that holds only the items not flagged as DBItem, instead
        /// of removing entries while the list is being enumerated.
        /// </summary>
        public void ClearDBItems()
        {
            PlannerItemList pl = new PlannerItemList();
            foreach (PlannerItem pi in this.Items)
            {
                if (!pi.DBItem)
                    pl.Add(pi);
            }
            this.Items = pl;
        }

        /// <summary>
        /// The mirror of ClearDBItems: only items flagged as DBItem are kept.
        /// </summary>
        public void ClearNonDBItems()
        {
            PlannerItemList pl = new PlannerItemList();
            foreach (PlannerItem pi in this.Items)
            {
                if (pi.DBItem)
                    pl.Add(pi);
            }
            this.Items = pl;
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Adds a borderless hand-cursor button in a Grid placed 35 pixels above the planner's
        /// bottom and to the right of the week-number column.
        /// </summary>
        private void SetDemoMsg()
        {
            Button demoMsgButton = new Button();
            demoMsgButton.Background = null;
            demoMsgButton.BorderBrush = null;
            demoMsgButton.Cursor = Cursors.Hand;
            demoMsgButton.Click += new RoutedEventHandler(demoMsg_Click);
            demoMsgButton.Content = "BRIRENEX Software WPF MonthPlanner Demo";
            demoMsgButton.IsTabStop = false;
            demoMsgButton.Foreground = new SolidColorBrush(Colors.Black);

            Double tw = this.ColWeekNumbersWidth;
            Grid gDemo = new Grid();
            gDemo.SetValue(Canvas.TopProperty, this.GetHeight() - 35);
            gDemo.SetValue(Canvas.LeftProperty, tw);

			// Make sure that you are on the top of the zindex pecking order.  
            gDemo.SetValue(Canvas.ZIndexProperty, 99999);

            gDemo.Margin = new Thickness(1);
            gDemo.Children.Add(demoMsgButton);
            this.Children.Add(gDemo);
        }

        /// <summary>
        /// Passes the fixed address to Process.Start when the message button is clicked.
        /// </summary>
        private void demoMsg_Click(object sender, RoutedEventArgs e)
        {
            String url = "http://www.planner-vendor.example/site/slplanner.asp";
            Process.Start(url);
        }
        #endregion

        #region GetItemID

        /// <summary>
        /// Sets StartTime and EndTime to the visible range: the whole StartMonth, widened by the
        /// grid cells of the previous and next month when those are shown.
        /// </summary>
        private void SetStartAndEndTime()
        {
            String lastDayOfMonth = lastDayOfMonthID.Replace(this.Name, "");
            String firstDayOfMonth = firstDayOfMonthID.Replace(this.Name, "");

            // 13 is the length of "RectangleCELL", so the rest reads "{column}X{row}" and the
            // split gives the column and then the row.
            String left = lastDayOfMonth.Substring(13, (lastDayOfMonth.Length - 13));
            String[] lastDayPos = left.Split('X');

            String right = firstDayOfMonth.Substring(13, (firstDayOfMonth.Length - 13));
            String[] firstDayPos = right.Split('X');

            Int32 firstDayColumn = int.Parse(firstDayPos[0]);
            Int32 firstDayRow = int.Parse(firstDayPos[1]);

            Int32 lastDayColumn = int.Parse(lastDayPos[0]);
            Int32 lastDayRow = int.Parse(lastDayPos[1]);

            // The first day's column equals the number of earlier-month cells in front of it in
            // its row.
            Int32 daysBefore = firstDayColumn;
            Int32 trailingRowDays = 0;
            if (lastDayRow < 5)
            {
                // The grid has rows 0 to 5, so each whole row below the last day's row adds
                // numberOfDays cells. With 7 days per row and the last day at column 2 of row 4,
                // this gives 7, and daysAfter = 7 + (7 - 2) - 1 = 11.
                trailingRowDays = (5 - lastDayRow) * this.numberOfDays;
            }
            Int32 daysAfter = trailingRowDays + (this.numberOfDays - lastDayColumn) - 1;

            StartTime = new DateTime(StartMonth.Year, StartMonth.Month, 1);
            // EndTime is one hour before the first of the next month, which is 23:00 on the
            // month's last day.
            EndTime = StartTime.AddMonths(1).AddHours(-1);

            if (ShowDaysBeforeMonth) StartTime = StartTime.AddDays(-daysBefore);
            if (ShowDaysAfterMonth) EndTime = EndTime.AddDays(daysAfter);
        }

        #endregion

        #region Mouseevents
        /// <summary>
        /// Moves the planner's FocusIndicator rectangle 1 pixel inside the margin of r, makes it 2
        /// pixels smaller than r in both width and height, and shows it; nothing happens if no
        /// indicator is registered.
        /// </summary>
        private void SetFocusIndicator(Rectangle r)
        {
            Rectangle rFocusIndicator = (Rectangle)FindName(this.Name + "FocusIndicator");
            if (rFocusIndicator != null)
            {
                rFocusIndicator.Margin = new Thickness(r.Margin.Left + 1, r.Margin.Top + 1, r.Margin.Right, r.Margin.Bottom);
                rFocusIndicator.Width = r.Width - 2.0;
                rFocusIndicator.Height = r.Height - 2.0;
                rFocusIndicator.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Collapses the FocusIndicator when it is registered.
        /// </summary>
        private void HideFocusIndicator(Rectangle r)
        {
            Rectangle rFocusIndicator = (Rectangle)FindName(this.Name + "FocusIndicator");
            if (rFocusIndicator != null)
                rFocusIndicator.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Paints the cell at Col and Row with the today brushes when its date is today and
        /// isColored is false, and returns true only when it painted the cell.
        /// </summary>
        private bool FillToday(int Col, int Row, bool isColored)
        {
            string CellName = "RectangleCELL" + Col + "X" + Row;
            // The date comes from the cell's name, and the cell's rectangle is found under the
            // planner's Name plus that name.
            DateTime dt = CalculateDate(CellName, this);
            DateTime TheDay = DateTime.Now;

            Rectangle rTheDayCalRect = (Rectangle)FindName(this.Name + CellName);

            if (rTheDayCalRect != null && dt.Year == TheDay.Year && dt.Month == TheDay.Month && dt.Day == TheDay.Day && !isColored)
            {
                rTheDayCalRect.Fill = TodayFillBrush;
                rTheDayCalRect.Stroke = TodayStrokeBrush;
                rTheDayCalRect.StrokeThickness = TodayStrokeThickness;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks for today's cell within the month's cells and paints it with the today brushes.
        /// </summary>
        private void FindAndColorToday(FrameworkElement fe)
        {
            // When today lies inside the current selection, the method returns at once and leaves
            // that cell with the selection coloring.
            if (SelectionStartDate.CompareTo(DateTime.Today) <= 0 &&
               SelectionEndDate.CompareTo(DateTime.Today) >= 0)
            {
                return;
            }

            Boolean isColored = false;
            String firstDayId = firstDayOfMonthID.Replace(this.Name, "");
            String lastDayId = lastDayOfMonthID.Replace(this.Name, "");

            // Cell IDs are parsed as in SetStartAndEndTime: the text after the 13-character prefix
            // gives "{column}X{row}".
            String left = firstDayId.Substring(13, (firstDayId.Length - 13));

            String[] startPos = left.Split('X');

            String right = lastDayId.Substring(13, (lastDayId.Length - 13));
            String[] endPos = right.Split('X');

            Int32 startDay = int.Parse(startPos[0]);
            Int32 startRes = int.Parse(startPos[1]);

            Int32 endDay = int.Parse(endPos[0]);
            Int32 endRes = int.Parse(endPos[1]);

            // With the following month's days hidden, only rows from the first day's row to the
            // last day's row are walked.
            if (!ShowDaysAfterMonth)
            {
                for (int Row = startRes; Row <= endRes; Row++)
                {
                    if (Row == startRes)
                    {
                        // The first row starts at the first day's column and runs to the row's
                        // end.
                        for (int Col = startDay; Col < this.numberOfDays; Col++)
                        {
                            isColored = FillToday(Col, Row, isColored);
                        }
                    }
                    else
                    {
                        // Middle rows are walked in full. The last row stops at columns below
                        // endDay, since the limit is exclusive.
                        int limit = numberOfDays;
                        if (Row == endRes)
                        {
                            limit = endDay;
                        }
                        for (int Col = 0; Col < limit; Col++)
                        {
                            isColored = FillToday(Col, Row, isColored);
                        }
                    }
                }
                return;
            }

            // With the following month's days shown, all six rows are scanned, and only cells from
            // the first day's cell through the last day's cell, endDay included, are passed to
            // FillToday.
            for (int Row = 0; Row < 6; Row++)
            {
                for (int Col = 0; Col < this.numberOfDays; Col++)
                {
                    if (Row >= startRes & Row <= endRes)
                    {
                        if (Row == startRes)
                        {
                            if (Col >= startDay)
                            {
                                isColored = FillToday(Col, Row, isColored);
                            }
                        }
                        else if (Row == endRes)
                        {
                            if (Col <= endDay)
                            {
                                isColored = FillToday(Col, Row, isColored);
                            }
                        }
                        else
                        {
                            isColored = FillToday(Col, Row, isColored);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables user interaction
        /// </summary>
        public void EnableUI()
        {
            // Hides the overlay registered under the planner's Name plus "DisablePlanner"; when no
            // such overlay exists, the cursor also stays unchanged.
            FrameworkElement overlayPlanner = FindName(this.Name + "DisablePlanner") as FrameworkElement;
            if (overlayPlanner != null)
            {
                overlayPlanner.Visibility = Visibility.Collapsed;
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Disables user interaction
        /// </summary>
        public void DisableUI()
        {
            // Shows the same overlay, which covers the planner, and sets the wait cursor; nothing
            // happens when the overlay is missing.
            FrameworkElement overlayPlanner = FindName(this.Name + "DisablePlanner") as FrameworkElement;
            if (overlayPlanner != null)
            {
                overlayPlanner.Visibility = Visibility.Visible;
                this.Cursor = Cursors.Wait;
            }
        }
        #endregion

        #region InsertItem

        /// <summary>
        /// Turns the current selection into a new item, then clears the mouse and keyboard
        /// selection state so that the next drag starts fresh.
        /// </summary>
        private void InsertItem(object sender)
        {
            this.BeginUpdate();

            FrameworkElement fe = sender as FrameworkElement;
            _fe = fe;
            // CheckSelection is given the sender before the dates are read, and the element is
            // kept in _fe.
            CheckSelection(sender);

            // A selection dragged backwards has its end before its start, so the two are swapped
            // to keep start before end.
            if (SelectionEndDate < SelectionStartDate)
            {
                DateTime DateHelper = SelectionStartDate;
                SelectionStartDate = SelectionEndDate;
                SelectionEndDate = DateHelper;
            }
            
            // The cells are recolored before the item is created, while the selection dates are
            // still set.
            RecolorRectangles(this);
            CreatePlannerItem(fe);

            this.BeginUpdate();
            // Ends mouse tracking, moves activeMonth back to StartMonth and clears the drag and
            // keyboard start IDs and the insert flag.
            this._trackingMouseMove = false;
            this.activeMonth = this.StartMonth;
            startDragID = "";
            startKeyBID = "";
            IsItemInsert = false;
            this.StopUpdate();
            this.EndUpdate();
        }

        /// <summary>
        /// Creates a full-day item for the selected days, adds it to Items and raises the
        /// item-inserted event with it.
        /// </summary>
        private void CreatePlannerItem(FrameworkElement fe)
        {
            this.BeginUpdate();
            this.DisplayList.Add(new PlannerItem(this));
            this.BeginUpdate();
            var pi = this.DisplayList[this.DisplayList.Count - 1];

            // The name joins the item's DisplayList index and iPlannerItemsCounter. The counter is
            // raised afterwards, so later items get different names even when an index is reused.
            SetNameProperty(pi, "PlannerItem" + DisplayList.IndexOf(pi) + "_" + iPlannerItemsCounter);

            if (this.Databinding == null)
            {
                // Without data binding, the key is the index text followed by the counter text;
                // index 3 with counter 12 gives "312".
                pi.Key = this.DisplayList.IndexOf(pi).ToString() + iPlannerItemsCounter.ToString();
            }

            iPlannerItemsCounter++;

            if (this.SelectionStartDate < this.SelectionEndDate)
            {
                pi.StartTime = this.SelectionStartDate;
                // The end is pushed to 23:59:59 of the last selected day. A selection from day 4
                // to day 6, both at midnight, becomes day 4 at 00:00 to day 6 at 23:59:59.
                pi.EndTime = this.SelectionEndDate.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            else
            {
                // When start and end are equal, as with a single day, this branch gives that same
                // day from 00:00 to 23:59:59.
                pi.StartTime = this.SelectionEndDate;
                pi.EndTime = this.SelectionStartDate.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            
            this.Items.Add(pi);
            OnItemInserted(new MonthPlannerItemEventArgs(pi));
            this.StopUpdate();
            this.StopUpdate();
        }

        /// <summary>
        /// Builds the on-grid control for plannerItem: a first piece that is returned, and for an
        /// item crossing week rows, one more piece per extra row, which is added to Children here.
        /// </summary>
        private PlannerItem CreatePlannerItemDisplay(PlannerItem plannerItem)
        {
            this.DisplayList.Add(new PlannerItem(this));
            var pi = this.DisplayList[this.DisplayList.Count - 1];

            this.BeginUpdate();

            // Tooltip, brushes, font, recurrence, caption type and text are copied from the
            // source, so the piece looks like the item it shows.
            ToolTipService.SetToolTip(pi, plannerItem.ToolTip);

            SetNameProperty(pi, "PlannerItem" + DisplayList.IndexOf(pi) + "_" + iPlannerItemsCounter);
            pi.Background = plannerItem.Background;
            pi.CaptionBrush = plannerItem.CaptionBrush;
            pi.BorderBrush = plannerItem.BorderBrush;
            pi.ShadowBrush = plannerItem.ShadowBrush;
            pi.Stroke = plannerItem.Stroke;
            pi.Foreground = plannerItem.Foreground;
            pi.FontSize = plannerItem.FontSize;
            pi.FontFamily = plannerItem.FontFamily;
            pi.FontWeight = plannerItem.FontWeight;
            pi.FontStretch = plannerItem.FontStretch;
            pi.Recurrency = plannerItem.Recurrency;
            pi.CaptionType = plannerItem.CaptionType;
            pi.Text = plannerItem.Text;

            if (pi.CaptionText != "")
                pi.CaptionText = plannerItem.CaptionText;

            if (plannerItem.DataContext != null)
                pi.DataContext = plannerItem.DataContext;

            // A missing key is generated like in CreatePlannerItem and written back to the source
            // as well, so the source and all of its pieces share one key.
            if (plannerItem.Key == string.Empty || plannerItem.Key == null)
            {
                plannerItem.Key = this.DisplayList.IndexOf(pi).ToString() + iPlannerItemsCounter.ToString();
            }
            pi.Key = plannerItem.Key;

            iPlannerItemsCounter++;

            pi.StartTime = plannerItem.StartTime;
            pi.EndTime = plannerItem.EndTime;

            // The piece is clipped to the visible range. An item starting before StartTime begins
            // at StartTime, and one that starts inside the range but ends after EndTime stops at
            // EndTime.
            if (pi.StartTime < this.StartTime)
                pi.StartTime = this.StartTime;
            if (((pi.EndTime > this.EndTime) && pi.StartTime < this.EndTime))
                pi.EndTime = this.EndTime;

            String rectName = CalculateRectangleIDFromDate(pi.StartTime);

            // When the start maps to the top-left cell and SmallWeekend is on, the cell is looked
            // up again from the source start minus one day.
            if (rectName.Equals("RectangleCELL0X0") & this.SmallWeekend)
            {
                rectName = CalculateRectangleIDFromDate(plannerItem.StartTime.AddDays(-1));
            }

            // With the previous month's days hidden, a start that still maps to the top-left cell
            // moves to the first day of the month.
            if (rectName.Equals("RectangleCELL0X0") & !this.ShowDaysBeforeMonth)
            {
                rectName = this.firstDayOfMonthID;
            }

            String rectIDend = CalculateRectangleIDFromDate(pi.EndTime);

            if (rectIDend.Equals("RectangleCELL0X0") & this.SmallWeekend)
            {
                rectIDend = CalculateRectangleIDFromDate(plannerItem.EndTime.AddDays(-1));
            }

            // Year * 12 + Month gives a month index that keeps year order, since December of year
            // y gives y*12+12 and January of year y+1 gives y*12+13. An item that starts before
            // the visible StartTime's month and ends after it gets its end cell set to the
            // bottom-right cell.
            Boolean foundRectEnd = false;
            if (plannerItem.StartTime.Year * 12 + plannerItem.StartTime.Month < this.StartTime.Year * 12 + this.StartTime.Month &
                plannerItem.EndTime.Year * 12 + plannerItem.EndTime.Month > this.StartTime.Year * 12 + this.StartTime.Month)
            {
                rectIDend = "RectangleCELL" + ((this.numberOfDays - 1).ToString()) + "X5";
                foundRectEnd = true;
            }

            // With the next month's days hidden, an item whose source start has the same day
            // number as the month's last day ends in the last day's cell.
            if (!this.ShowDaysAfterMonth & plannerItem.StartTime.Day == CalculateDate(lastDayOfMonthID, this).Day)
            {
                rectIDend = this.lastDayOfMonthID;
            }

            // The start cell's rectangle gives the cell size used for dayCellWidth, dayCellHeight
            // and the copies' height.
            Rectangle r = (Rectangle)FindName(this.Name + rectName);

            rectName = rectName.Replace(this.Name, "");
            rectIDend = rectIDend.Replace(this.Name, "");

            // Both cell IDs are split into column and row after the 13-character "RectangleCELL"
            // prefix.
            String left = rectName.Substring(13, (rectName.Length - 13));

            String[] startPos = left.Split('X');

            String right = rectIDend.Substring(13, (rectIDend.Length - 13));

            String[] endPos = right.Split('X');

            int startDay = int.Parse(startPos[0]);
            int startRes = int.Parse(startPos[1]);

            int endDay = int.Parse(endPos[0]);
            int endRes = int.Parse(endPos[1]);

            int realEndDay = 0;
            int endColumn = 0;
            int startColumn = 0;

            // On a single row, the columns are ordered so that startColumn is the smaller one;
            // realEndDay is the cell count, for example 4 for columns 2 to 5.
            if (startRes == endRes)
            {
                if (startDay > endDay)
                {
                    realEndDay = startDay - endDay + 1;
                    startColumn = endDay;
                    endColumn = startDay;
                }
                else
                {
                    realEndDay = endDay - startDay + 1;
                    startColumn = startDay;
                    endColumn = endDay;
                }
            }

            // A start row below the end row is swapped so that startRes is the upper row, and the
            // day columns are swapped with it when they are out of order too.
            if (startRes > endRes)
            {
                int tempendDay = endRes;
                endRes = startRes;
                startRes = tempendDay;
                
                startColumn = endDay;
                endColumn = startDay;
                
                if (startDay > endDay)
                {
                    startColumn = endDay;
                    endColumn = startDay;

                    int tt = startDay;
                    startDay = endDay;
                    endDay = tt;
                }
                else
                {
                    startColumn = startDay;
                    endColumn = endDay;
                }

                realEndDay = numberOfDays - startDay;
            }
            else if (startRes != endRes)
            {
                // For the usual case of a start row above the end row, the columns are taken as
                // parsed.
                startColumn = startDay;
                endColumn = endDay;
                realEndDay = numberOfDays - startDay;
            }

            Double rh = r.Height;
            // Column width is the grid width minus the week-number column, divided by
            // numberOfDays, and row height is the space under the header and day names divided by
            // 6. A grid 730 wide with a week column of 30 and 7 days gives x = 30 + 100 * 3 + 1.5
            // = 331.5 for column 3.
            Double x = this.ColWeekNumbersWidth + (this.GetWidth() - this.ColWeekNumbersWidth) / numberOfDays * (startColumn) + 1.5;
            Double y = this.HeaderHeight + this.DayNamesHeight + (this.GetHeight() - this.HeaderHeight - this.DayNamesHeight) / 6 * ((startRes)) + 1.5;
            dayCellWidth = r.Width;
            dayCellHeight = r.Height;

            pi.Margin = new Thickness(x, y, 0, 0);

            // EventsAssigned stops a piece from being subscribed to the same handlers twice.
            if (!pi.EventsAssigned)
            {
                pi.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseUp);
                pi.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseDown);
                pi.MouseLeftButtonDown +=new MouseButtonEventHandler(pi_MouseLeftButtonDown);
                pi.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(pi_CaptionMouseDown);
                pi.MouseLeftButtonUp += new MouseButtonEventHandler(pi_MouseLeftButtonUp);
                pi.MouseMove += new MouseEventHandler(pi_MouseMove);
                pi.ResizeLeft += new EventHandler<MouseButtonEventArgs>(pi_ResizeLeft);
                pi.ResizeRight += new EventHandler<MouseButtonEventArgs>(pi_ResizeRight);
                pi.RecurrencyMouseUp += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseUp);
                pi.RecurrencyMouseDown += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseDown);
                pi.KeyUp +=new KeyEventHandler(pi_KeyUp);
                pi.LostFocus += new RoutedEventHandler(pi_LostFocus);
                pi.EventsAssigned = true;
            }
 
            double dayWidth = (this.GetWidth() - this.ColWeekNumbersWidth) / numberOfDays;
            pi.StartPos = startColumn;
            pi.EndPos = endColumn;
            pi.ResPos = startRes;

            String rectEndName = CalculateRectangleIDFromDate(plannerItem.StartTime);

            if (rectEndName.Equals("RectangleCELL0X0") & this.SmallWeekend)
            {
                rectEndName = CalculateRectangleIDFromDate(plannerItem.StartTime.AddDays(-1));
            }

            rectEndName = rectEndName.Replace(this.Name, "");
            String left1 = rectEndName.Substring(13, (rectEndName.Length - 13));

            String[] startPos1 = left1.Split('X');

            // ResPos ends up as the row parsed from the start cell ID, taken from startPos before
            // any row swap above.
            int tempEndRes = int.Parse(startPos[1]);
            pi.ResPos = tempEndRes;

            // ItemStyle is applied only when the piece has no style of its own, and ApplyTemplate
            // then builds the template parts before sizing.
            if (pi.Style == null && ItemStyle != null)
                pi.Style = ItemStyle;

            pi.ApplyTemplate();

            this.BeginUpdate();
            StopUpdate();

            Boolean firstDay = false;
            // Middle-row copies are placed from endRes - 1 upward while i goes downward from
            // startRes + 1, and each row's start date is worked out from endRes - i, so the row
            // and its date match. With rows 1 to 4, i = 2 fills row 3 and i = 3 fills row 2.
            int newResPos = endRes - 1;

            if (endRes != startRes)
            {
                for (int i = startRes; i <= endRes; i++)
                {
                    if (i == startRes)
                    {
                        // The first piece runs from its start column to the end of its row;
                        // firstDay makes its EndTime get trimmed to match after the loop.
                        pi.Width = dayWidth * (numberOfDays - startColumn);
                        firstDay = true;
                    }
                    else if (i == endRes)
                    {
                        // The last row's piece starts at column 0 and ends at endDay, and it keeps
                        // the source's real end time.
                        DisplayList.Add(new PlannerItem(this));
                        this.BeginUpdate();
                        PlannerItem piCopy = (PlannerItem)DisplayList[DisplayList.Count - 1];
                        SetNameProperty(piCopy, "PlannerItem" + DisplayList.IndexOf(piCopy) + "_" + iPlannerItemsCounter);
                        iPlannerItemsCounter++;
                        piCopy.Text = pi.Text;
                        piCopy.Key = pi.Key;
                        piCopy.Background = pi.Background;

                        ToolTipService.SetToolTip(piCopy, plannerItem.ToolTip);
                        if (piCopy.Style == null && ItemStyle != null)
                            piCopy.Style = ItemStyle;
                        piCopy.CaptionText = plannerItem.CaptionText;
                        piCopy.CaptionType = plannerItem.CaptionType;

                        if (pi.DataContext != null)
                            piCopy.DataContext = pi.DataContext;


                        piCopy.StartPos = 0;
                        piCopy.EndPos = endDay;
                        piCopy.ResPos = i;
                        piCopy.EndTime = plannerItem.EndTime;
                        piCopy.Height = rh;
                        // It covers columns 0 through endDay, which is endDay + 1 cells.
                        piCopy.Width = dayWidth * (endDay + 1);
                        int add = (endRes - startRes) * numberOfDays;
                        // Moving (endRes - startRes) rows forward and then startDay days back
                        // reaches column 0 of the last row. With 7 days, a start at column 4 of
                        // row 1 and an end on row 3, this is 14 - 4 = 10 days later.
                        piCopy.StartTime = pi.StartTime.AddDays(add - startDay);

                        // For an item spanning months that starts outside the visible StartTime's
                        // month, the piece's start is read from the date of column 0 in its row
                        // instead.
                        if (plannerItem.StartTime.Year * 12 + plannerItem.StartTime.Month < plannerItem.EndTime.Year * 12 + plannerItem.EndTime.Month)
                        {
                            if (plannerItem.StartTime.Month != this.StartTime.Month)
                            {
                                string cellRectName = this.Name + "RectangleCELL0X" + i;
                                Rectangle fRect = (Rectangle)this.FindName(cellRectName);
                                DateTime dt = CalculateDate(fRect.Name, this);
                                piCopy.StartTime = dt;
                            }
                        }

                        // An item that runs past the grid gets a piece starting at column 0 of row
                        // 5 and covering the whole row.
                        if (foundRectEnd)
                        {
                            String cellRectNameEnd = this.Name + "RectangleCELL0X5";
                            Rectangle fRectEnd = (Rectangle)this.FindName(cellRectNameEnd);
                            // activeMonth is saved before CheckNextMonth and restored after the
                            // date lookup, so this lookup leaves it as it was.
                            DateTime currentDate = this.activeMonth;

                            this.CheckNextMonth(fRectEnd);
                            DateTime dtEnd = CalculateDate(fRectEnd.Name, this);
                            this.activeMonth = currentDate;

                            piCopy.StartTime = dtEnd;
                            piCopy.EndTime = dtEnd.AddDays(numberOfDays - 1);
                        }

                        x = this.ColWeekNumbersWidth + 1.5;
                        y = this.HeaderHeight + this.DayNamesHeight + (this.GetHeight() - this.HeaderHeight - this.DayNamesHeight) / 6 * ((endRes)) + 1.5;

                        // The last piece can be resized only at its right edge, since its left
                        // edge continues the piece on the row above.
                        if (!piCopy.EventsAssigned)
                        {
                            piCopy.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseUp);
                            piCopy.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseDown);
                            piCopy.MouseLeftButtonDown +=new MouseButtonEventHandler(pi_MouseLeftButtonDown);
                            piCopy.MouseLeftButtonUp +=new MouseButtonEventHandler(pi_MouseLeftButtonUp);
                            piCopy.ResizeRight += new EventHandler<MouseButtonEventArgs>(pi_ResizeRight);
                            piCopy.MouseMove += new MouseEventHandler(pi_MouseMove);
                            piCopy.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(pi_CaptionMouseDown);
                            piCopy.RecurrencyMouseUp += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseUp);
                            piCopy.RecurrencyMouseDown += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseDown);
                            piCopy.LostFocus += new RoutedEventHandler(pi_LostFocus);
                            piCopy.EventsAssigned = true;
                        }

                        piCopy.Margin = new Thickness(x, y, 0, 0);

                        this.StopUpdate();
                        piCopy.ApplyTemplate();
                        this.BeginUpdate();
                        this.StopUpdate();
                        this.Children.Add(piCopy);
                    }
                    else
                    {
                        // Each middle row gets a piece that fills the whole row, from column 0 to
                        // numberOfDays - 1.
                        DisplayList.Add(new PlannerItem(this));
                        this.BeginUpdate();
                        PlannerItem piCopy = (PlannerItem)DisplayList[DisplayList.Count - 1];
                        SetNameProperty(piCopy, "PlannerItem" + DisplayList.IndexOf(piCopy) + "_" + iPlannerItemsCounter);
                        iPlannerItemsCounter++;
                        piCopy.Key = pi.Key;
                        piCopy.Background = pi.Background;
                        if (piCopy.Style == null && ItemStyle != null)
                            piCopy.Style = ItemStyle;
                        piCopy.Text = pi.Text;
                        piCopy.CaptionText = plannerItem.CaptionText;
                        piCopy.CaptionType = plannerItem.CaptionType;

                        if (pi.DataContext != null)
                            piCopy.DataContext = pi.DataContext;


                        piCopy.StartPos = 0;
                        piCopy.EndPos = numberOfDays - 1;
                        piCopy.ResPos = newResPos;
                        piCopy.CaptionText = pi.CaptionText;
                        piCopy.Height = rh;
                        piCopy.Width = dayWidth * numberOfDays;
                        int add = (endRes - i) * numberOfDays;
                        // The start is found like the last row's, counted from (endRes - i) rows,
                        // and the end is one hour before the start of the next row.
                        piCopy.StartTime = pi.StartTime.AddDays(add - startDay);
                        piCopy.EndTime = piCopy.StartTime.AddDays(numberOfDays).AddHours(-1);

                        if (plannerItem.StartTime.Year * 12 + plannerItem.StartTime.Month < plannerItem.EndTime.Year * 12 + plannerItem.EndTime.Month)
                        {
                            if (plannerItem.StartTime.Month != this.StartTime.Month)
                            {
                                // For a month-spanning item starting outside the visible month,
                                // the row's column-0 date gives the start, and the end is
                                // numberOfDays - 1 days later.
                                string cellRectName = this.Name + "RectangleCELL0X" + newResPos;
                                Rectangle fRect = (Rectangle)this.FindName(cellRectName);
                                DateTime dt = CalculateDate(fRect.Name, this);
                                piCopy.StartTime = dt;
                                piCopy.EndTime = dt.AddDays(numberOfDays - 1);
                            }
                        }

                        x = this.ColWeekNumbersWidth + 1.5;
                        y = this.HeaderHeight + this.DayNamesHeight + (this.GetHeight() - this.HeaderHeight - this.DayNamesHeight) / 6 * ((piCopy.ResPos)) + 1.5;
                        piCopy.Margin = new Thickness(x, y, 0, 0);

                        // Middle pieces get no resize, move, key or recurrence handlers, only
                        // delete, click, caption and lost-focus handlers.
                        if (!piCopy.EventsAssigned)
                        {
                            piCopy.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseUp);
                            piCopy.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseDown);
                            piCopy.MouseLeftButtonDown += new MouseButtonEventHandler(pi_MouseLeftButtonDown);
                            piCopy.MouseLeftButtonUp += new MouseButtonEventHandler(pi_MouseLeftButtonUp);
                            piCopy.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(pi_CaptionMouseDown);
                            piCopy.LostFocus += new RoutedEventHandler(pi_LostFocus);
                            piCopy.EventsAssigned = true;
                        }

                        this.StopUpdate();
                        piCopy.ApplyTemplate();
                        this.BeginUpdate();
                        this.StopUpdate();
                        newResPos = newResPos - 1;
                        this.Children.Add(piCopy);
                    }
                }
            }

            if (firstDay)
            {
            	// The first piece's end is trimmed to one hour before the day after its row's last
            	// column. With 7 days and startDay 4, that is the start plus 3 days minus one
            	// hour.
            	pi.EndTime = pi.StartTime.AddDays(numberOfDays - startDay).AddHours(-1);
			}
						
            this.StopUpdate();
            
            // The first piece is returned without being added to Children here, while the copies
            // for the later rows were added inside the loop.
            return pi;
        }
        #endregion
    }
}
