/*
 * Styles the cells of a month grid, maps cell names to dates, lays planner items out in
 * side-by-side columns and selects date ranges on the grid. Cells are found by name through
 * FindName, trying the planner's Name as a prefix first and then the bare name. Several methods
 * share and rewrite the lastDayCellName and firstDayCellName fields, and they read anchorDate.
 * SelectDates ties the parts together: it restyles every cell, looks up the cells for both dates
 * with FindCellForDate, and hands them to SelectRange. LayoutItems works separately on
 * DisplayList, setting each item's span, overlap count and overlap offset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


namespace LannoVo
{
    public partial class MonthPlanner : Canvas, IPlanner
    {
        #region Private Functions

        /// <summary>
        /// Walks every key in cellKeys and paints the matching "R" rectangle and "H" header canvas
        /// with the active or inactive month brushes. A cell is skipped when either element is
        /// missing. When ShowDaysAfterMonth is false, cells outside the month keep whatever brushes
        /// they already had.
        /// </summary>
        private void ApplyCellStyles(FrameworkElement parent)
        {
            string cCol;
            string cRow;
            Rectangle Active;
            Canvas Header;
            bool Switch;
            int iCRow;
            Rectangle ExtraActive;

            // Each key is read as two characters, column first and then row. "34" means column 3,
            // row 4, so only single-digit columns and rows can be addressed.
            foreach (string item in cellKeys)
            {
                cCol = item.Substring(0, 1);
                cRow = item.Substring(1, 1);

                // The prefixed name is tried first, and the unprefixed one covers elements named
                // without the planner's Name.
                Active = (Rectangle)parent.FindName(Name + "R" + cCol + "C" + cRow);
                if (Active == null) Active = (Rectangle)parent.FindName("R" + cCol + "C" + cRow);
                Header = (Canvas)parent.FindName(Name + "H" + cCol + "C" + cRow);
                if (Header == null) Header = (Canvas)parent.FindName("H" + cCol + "C" + cRow);
                Switch = false;
                // When SmallWeekend is set, column 6 has no cell of its own. Its styling goes to the
                // column 5 "A" and "HDF" elements instead, and the header brush is left alone.
                if (SmallWeekend & int.Parse(cCol) == 6)
                {
                    Switch = true;
                    iCRow = int.Parse(cCol) - 1;
                    Active = (Rectangle)parent.FindName(Name + "A" + iCRow + "C" + cRow) ?? (Rectangle)parent.FindName("A" + iCRow + "C" + cRow);
                    Header = (Canvas)parent.FindName(Name + "HDF" + iCRow + "C" + cRow) ?? (Canvas)parent.FindName("HDF" + iCRow + "C" + cRow);
                }
                // In the SmallWeekend column 6 case these are the column 5 "A" rectangle and "HDF"
                // canvas found above, not the column 6 elements.
                if (Active != null && Header != null)
                {
                    // IsCellInMonth rewrites the two boundary cell name fields each time it runs,
                    // so this call has side effects on every pass through the loop.
                    if (IsCellInMonth(cCol, cRow))
                    {
                        Active.Fill = this.ActiveMonthBackBrush;
                        HideHighlight(Active);
                        // With SmallWeekend off, every cell's header takes the brush. With it on,
                        // column 6 leaves its header alone (Switch is true) and column 5 restyles
                        // its extra "R5" and "HDF" parts instead of the ordinary header.
                        if (!SmallWeekend)
                        {
                            Header.Background = this.ActiveMonthHeaderBackBrush;
                        }
                        else if (int.Parse(cCol) != 5)
                        {
                            if (!Switch)
                            {
                                Header.Background = this.ActiveMonthHeaderBackBrush;
                            }
                        }
                        else
                        {
                            // Column 5 under SmallWeekend has two header canvases, one suffixed
                            // "R5" and one suffixed "HDF". Both get the active header brush, and
                            // the two extra rectangles behind them are made fully transparent in
                            // fill and stroke.
                            Header = (Canvas)parent.FindName(Name + "HDF" + cCol + "C" + cRow + "R5") ?? (Canvas)parent.FindName("HDF" + cCol + "C" + cRow + "R5");
                            Header.Background = this.ActiveMonthHeaderBackBrush;
                            Header = (Canvas)parent.FindName(Name + "H" + cCol + "C" + cRow + "HDF") ?? (Canvas)parent.FindName("H" + cCol + "C" + cRow + "HDF");
                            Header.Background = this.ActiveMonthHeaderBackBrush;
                            ExtraActive = (Rectangle)parent.FindName(Name + "R" + cCol + "C" + cRow + "R5");
                            ExtraActive.Fill = new SolidColorBrush(Colors.Transparent);
                            ExtraActive.Stroke = new SolidColorBrush(Colors.Transparent);
                            ExtraActive = (Rectangle)parent.FindName(Name + "A" + cCol + "C" + cRow + "HDF");
                            ExtraActive.Fill = new SolidColorBrush(Colors.Transparent);
                            ExtraActive.Stroke = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                    else if (this.ShowDaysAfterMonth)
                    {
                        // Days outside the month only get the inactive brushes when
                        // ShowDaysAfterMonth is set. The column 5 branch below repeats the
                        // active-month handling with the inactive header brush.
                        Active.Fill = this.InactiveMonthBackBrush;
                        HideHighlight(Active);
                        if (!SmallWeekend)
                        {
                            Header.Background = this.InactiveMonthHeaderBackBrush;
                        }
                        else if (int.Parse(cCol) != 5)
                        {
                            if (!Switch)
                            {
                                Header.Background = this.InactiveMonthHeaderBackBrush;
                            }
                        }
                        else
                        {
                            Header = (Canvas)parent.FindName(Name + "HDF" + cCol + "C" + cRow + "R5");
                            Header.Background = this.InactiveMonthHeaderBackBrush;
                            Header = (Canvas)parent.FindName(Name + "H" + cCol + "C" + cRow + "HDF");
                            Header.Background = this.InactiveMonthHeaderBackBrush;
                            ExtraActive = (Rectangle)parent.FindName(Name + "R" + cCol + "C" + cRow + "R5");
                            ExtraActive.Fill = new SolidColorBrush(Colors.Transparent);
                            ExtraActive.Stroke = new SolidColorBrush(Colors.Transparent);
                            ExtraActive = (Rectangle)parent.FindName(Name + "A" + cCol + "C" + cRow + "HDF");
                            ExtraActive.Fill = new SolidColorBrush(Colors.Transparent);
                            ExtraActive.Stroke = new SolidColorBrush(Colors.Transparent);
                        }
                    }
                }
            }
            // Runs after all cells are styled, so the day cell rendering draws on top of the month
            // brushes just set.
            if (ShowToday) RenderDayCells(this);
        }

        /// <summary>
        /// Decides from the cell position alone. lastDayCellName encodes the cell of the month's last
        /// day, and firstDayCellName encodes the cell where leading days end. Both fields are rewritten
        /// in place on each call, so the prefix swap must keep the 13-character lead that the
        /// Substring below relies on.
        /// </summary>
        private bool IsCellInMonth(string col, string row)
        {
            // After the swap both names start with a one-letter prefix. The text after the
            // 13-character lead is "colXrow": for example, "…3X4" gives column 3, row 4.
            this.lastDayCellName = this.lastDayCellName.Replace(this.Name, "R");
            this.firstDayCellName = this.firstDayCellName.Replace(this.Name, "H");
            string[] lastDayParts = lastDayCellName.Substring(13, lastDayCellName.Length - 13).Split('X');
            string[] firstDayParts = firstDayCellName.Substring(13, firstDayCellName.Length - 13).Split('X');
            int aCol = int.Parse(col);
            int aRow = int.Parse(row);
            int lastDayCol = int.Parse(lastDayParts[0]);
            int lastDayRow = int.Parse(lastDayParts[1]);
            int firstDayCol = int.Parse(firstDayParts[0]);
            int firstDayRow = int.Parse(firstDayParts[1]);
            // The two row tests together mean the row equals firstDayRow. Only cells left of the
            // first-day cell in that same row count as leading days. Example: with firstDay at
            // column 2, row 0, cell (1,0) returns false but (1,1) does not.
            if (aCol < firstDayCol && aRow >= firstDayRow && aRow <= firstDayRow)
            {
                return false;
            }
            // Cells after the last day in its own row are trailing days. With lastDay at (3,4),
            // cell (4,4) returns false, and so does every cell in row 5 through the next test.
            if (aRow == lastDayRow && aCol > lastDayCol)
            {
                return false;
            }
            if (aRow > lastDayRow)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the first of StartMonth does not fall in the first column. The column
        /// is the first day's index in dayNames, shifted when FirstDayOfWeek is not Monday.
        /// </summary>
        private bool HasLeadingDays()
        {
            bool Switch = false;
            DateTime iDteFirst;
            var loopTo = StartMonth.Year;
            var loopTo1 = StartMonth.Month;
            iDteFirst = new DateTime(loopTo, loopTo1, 1);
            int wkDay0 = Array.IndexOf(dayNames, iDteFirst.DayOfWeek.ToString());
            if (this.FirstDayOfWeek != System.DayOfWeek.Monday)
            {
                // Rotates the index so FirstDayOfWeek becomes 0, adding the array length to stay
                // non-negative. Example with seven names: index 2 and a first-day index of 6 give
                // (2 - 6 + 7) % 7 = 3.
                wkDay0 = (wkDay0 - Array.IndexOf(dayNames, this.FirstDayOfWeek.ToString()) + dayNames.Length) % dayNames.Length;
            }
            // Any value above zero means at least one cell before the 1st, and the later addition
            // only keeps it positive, so the result is true.
            if (wkDay0 > 0)
            {
                wkDay0 += 6;
                if (wkDay0 > 0)
                {
                    Switch = true;
                }
            }
            return Switch;
        }

        private bool IsValidCell(int col, int row)
        {
            // Valid columns run from 0 to columnCount - 1, and rows from 0 to 5, giving six week
            // rows.
            if (col > columnCount - 1 | col < 0)
            {
                return false;
            }
            if (row > 5 | row < 0)
            {
                return false;
            }
            return true;
        }

        private void SetMonthFromCell(Rectangle Active)
        {
            // Sets anchorDate to the month that the clicked cell shows. The cell name and both
            // boundary names are parsed the same way as in IsCellInMonth. Both boundary fields are
            // rewritten in place, with their prefixes swapped the opposite way to IsCellInMonth.
            string strActive = Active.Name;
            strActive = strActive.Replace(Name, "R");
            lastDayCellName = lastDayCellName.Replace(Name, "H");
            firstDayCellName = firstDayCellName.Replace(Name, "R");
            string[] arrCol = strActive.Substring(13, strActive.Length - 13).Split('X');
            string[] arrRow = lastDayCellName.Substring(13, lastDayCellName.Length - 13).Split('X');
            string[] arrCaseRow = firstDayCellName.Substring(13, firstDayCellName.Length - 13).Split('X');
            int col = int.Parse(arrCol[0]);
            int row = int.Parse(arrCol[1]);
            int endCol = int.Parse(arrRow[0]);
            int endRow = int.Parse(arrRow[1]);
            int firstDayCol = int.Parse(arrCaseRow[0]);
            int firstDayRow = int.Parse(arrCaseRow[1]);

            // Defaults to StartMonth. Leading cells in the first-day row move it back one month,
            // and trailing cells after the last day move it forward one, by the same tests as
            // IsCellInMonth.
            this.anchorDate = this.StartMonth;
            if (col < firstDayCol && row >= firstDayRow && row <= firstDayRow)
            {
                this.anchorDate = this.StartMonth.AddMonths(-1);
            }
            if (row == endRow && col > endCol)
            {
                this.anchorDate = this.StartMonth.AddMonths(1);
            }
            if (row > endRow)
            {
                this.anchorDate = this.StartMonth.AddMonths(1);
            }
        }

        private void CollectFilledCells(object refObject)
        {
            // Rebuilds filledCellKeys from scratch over all six rows and every column, so stale
            // keys from an earlier pass never remain.
            filledCellKeys.Clear();
            FrameworkElement parent = refObject as FrameworkElement;
            for (int r = 0; r <= 5; r++)
            {
                for (int c = 0; c <= columnCount - 1; c++)
                {
                    Rectangle Active = (Rectangle)parent.FindName(Name + "A" + c + "C" + r);
                    // A cell counts as filled when the string form of its "A" rectangle's Fill
                    // differs from that fixed text. Missing rectangles are skipped.
                    if (Active != null && !Active.Fill.ToString().Equals("System.Windows.Media.SolidColorBrush"))
                    {
                        // The key is the rectangle's Grid column followed by its Grid row, the
                        // same two-part form that ApplyCellStyles splits by character.
                        filledCellKeys.Add(Active.GetValue(Grid.ColumnProperty).ToString() + Active.GetValue(Grid.RowProperty).ToString());
                    }
                }
            }
        }

        private int GetWeekNumber(DateTime date)
        {
            // RequestedDate is the first of date's month and StartOfYear is 1 January of date's
            // year, so EndOfYear is 31 December.
            DateTime RequestedDate = date.AddDays(-date.Day + 1);
            DateTime StartOfYear = RequestedDate.AddMonths(-date.Month + 1);
            DateTime EndOfYear = StartOfYear.AddYears(1).AddDays(-1);


            int[] Offset = { 6, 7, 8, 9, 10, 4, 5 };

            // Offset is indexed by the DayOfWeek of 1 January, with Sunday as 0. Example: 1
            // January on a Thursday gives offset 10, so 1 January itself gives 10 / 7 = week 1. On
            // a Friday the offset is 4, so 1 January gives 4 / 7 = 0.
            int days = date.Subtract(StartOfYear).Days + Offset[(int)StartOfYear.DayOfWeek];
            int weeks = days / 7;

            switch (weeks)
            {
                case 0:
                    // Week 0 means the date falls before the year's first counted week, so it
                    // takes the week of 31 December of the previous year through recursion.
                    return GetWeekNumber(StartOfYear.AddDays(-1)); // return last week of previous year
                case 53:
                    if (EndOfYear.DayOfWeek < DayOfWeek.Thursday) // if the last day is a wednesday or earlier..firsdt week of next year
                        return 1;
                    else
                        return weeks;
                default:
                    return weeks;
            }

        }

        private DateTime GetCellDate(string itemName, FrameworkElement parent)
        {
            // Reads the date stored in the Tag of the cell's "A" rectangle. The column and row
            // come from the "colXrow" text after the 13-character lead.
            itemName = itemName.Replace(Name, "R");
            string[] rowCol = itemName.Substring(13, itemName.Length - 13).Split('X');
            int col = int.Parse(rowCol[0]);
            int row = int.Parse(rowCol[1]);

            Rectangle rect = (Rectangle)parent.FindName(Name + "A" + col + "C" + row);
            if (rect != null)
            {
                // The cast throws when Tag is null or not a DateTime. In that case, and when the
                // rectangle is missing, the result is default(DateTime), 1 January of year 1.
                try
                {
                    DateTime tm = (DateTime)rect.Tag;
                    return tm;
                }
                catch
                {
                    DateTime parsedDate = default(DateTime);
                    return parsedDate;
                }
            }
            else
            {
                DateTime parsedDate = default(DateTime);
                return parsedDate;
            }
        }

        private DateTime GetDayNumberDate(string itemName, FrameworkElement parent)
        {
            // Takes the date from the cell's "D" text block. The day is the displayed number minus
            // the column index.
            itemName = itemName.Replace(Name, "H");
            string[] rowCol = itemName.Substring(13, itemName.Length - 13).Split('X');
            int col = int.Parse(rowCol[0]);
            int row = int.Parse(rowCol[1]);

            TextBlock tblDate = (TextBlock)parent.FindName(Name + "D" + col + "C" + row);
            if (tblDate != null)
            {
                DateTime iDte = System.DateTime.Now;
                // A day above the length of StartMonth is placed in the previous month. Example:
                // text "33" in column 2 gives day 31, and if StartMonth has 30 days the date is
                // the 31st of the previous month.
                if (DateTime.DaysInMonth(StartMonth.Year, StartMonth.Month) < int.Parse(tblDate.Text) - col)
                {
                    DateTime previousMonth = StartMonth.AddMonths(-1);
                    iDte = new DateTime(previousMonth.Year, previousMonth.Month, int.Parse(tblDate.Text) - col);
                }
                else
                {
                    iDte = new DateTime(StartMonth.Year, StartMonth.Month, int.Parse(tblDate.Text) - col);
                }
                return iDte;
            }
            else if (!this.ShowDaysBeforeMonth)
            {
                DateTime iDte;
                var loopTo = StartMonth.Year;
                var loopTo1 = StartMonth.Month;
                // Without a text block and with ShowDaysBeforeMonth off, the date goes back from
                // the 1st by its dayNames index. Example: index 3 gives three days before the 1st.
                iDte = new DateTime(loopTo, loopTo1, 1);
                int wkDay0 = Array.IndexOf(dayNames, iDte.DayOfWeek.ToString());
                return iDte.AddDays(-wkDay0);
            }
            else
            {
                // Otherwise the missing text block yields default(DateTime).
                DateTime parsedDate = default(DateTime);
                return parsedDate;
            }
        }

        private string FindCellForDate(DateTime dte)
        {
            // Returns the unprefixed name "R{c}C{r}" of the first cell whose date matches dte by
            // year, month and day, or "*NA*" when no cell does.
            string strNode = "*NA*";
            DateTime savedAnchorDate = this.anchorDate;
            DateTime iDteFirst;
            var loopTo = StartMonth.Year;
            var loopTo1 = StartMonth.Month;
            iDteFirst = new DateTime(loopTo, loopTo1, 1);
            int wkDay0 = Array.IndexOf(dayNames, iDteFirst.DayOfWeek.ToString());
            lastPlacedCellName = lastPlacedCellName.Replace(this.Name, "R");
            string EndMonthName = lastDayCellName.Replace(this.Name, "R");
            string RowClm = EndMonthName.Substring(13, EndMonthName.Length - 13);
            string[] arr1 = RowClm.Split('X');
            int endCol = int.Parse(arr1[0]);
            int endRow = int.Parse(arr1[1]);

            bool br = false;
            for (int r = 0; r <= 5; r++)
            {
                for (int c = 0; c <= columnCount - 1; c++)
                {
                    if (!br)
                    {
                        if (c < wkDay0 & r == 0)
                        {
                            this.anchorDate = anchorDate.AddMonths(-1);
                        }
                        if (r == endRow & c > endCol || r > endRow)
                        {
                            this.anchorDate = anchorDate.AddMonths(1);
                        }
                        // The name is built without the planner's Name. The prefix is added only
                        // for the existence check through base.FindName.
                        string nodeOrder = "R" + c + "C" + r;
                        if ((FrameworkElement)base.FindName(Name + nodeOrder) != null)
                        {
                            // Only the calendar date is compared, so any time of day stored in the
                            // cell's Tag is ignored.
                            DateTime getDate = GetCellDate(nodeOrder, this);
                            if (getDate.Year == dte.Year & getDate.Month == dte.Month & getDate.Day == dte.Day)
                            {
                                strNode = nodeOrder;
                                // Stops checking further cells so the earliest cell in row-major
                                // order wins. The loops still run to the end without doing work.
                                br = true;
                            }
                        }
                        this.anchorDate = savedAnchorDate;
                    }
                }
            }
            // Restored once more so callers always see anchorDate as it was on entry.
            this.anchorDate = savedAnchorDate;
            return strNode;
        }

        /// <summary>
        /// Gives each visible item a day span and a side-by-side column. display start and display end
        /// are day offsets from stDate, with the end excluded. For example, stDate Monday and an
        /// item from Wednesday to Thursday give 2 and 4. A value of -1 marks an item that is not
        /// placed.
        /// </summary>
        private void LayoutItems(DateTime stDate, DateTime endDate)
        {
            // With no items the method returns before touching DisplayList.
            if (Items.Count == 0) return;

            int itemX;
            int itemY;
            int maxGroupSize;
            TimeSpan LenghtView = endDate.Subtract(stDate);
            PlannerItem item0;
            PlannerItem item1;

            // First pass: clip each item to the range stDate..endDate. StartPos and EndPos keep
            // the item's own clipped span. display start and display end may be widened later.
            foreach (PlannerItem item in DisplayList)
            {
                // Three cases leave an item unplaced: it lies wholly outside StartTime..EndTime,
                // it starts on a day after endDate, or it ends before stDate. Both span values
                // become -1.
                if (DateTime.Compare(item.EndTime, this.StartTime) < 0 || DateTime.Compare(item.StartTime, this.EndTime) > 0)
                {
                    item.SetDisplayStart(-1);
                    item.SetResourceIndex(-1);
                }
                else if (DateTime.Compare(endDate.Date, item.StartTime.Date) < 0)
                {
                    item.SetDisplayStart(-1);
                    item.SetResourceIndex(-1);
                }
                else if (DateTime.Compare(item.EndTime, stDate.Date) < 0)
                {
                    item.SetDisplayStart(-1);
                    item.SetResourceIndex(-1);
                }
                else
                {
                    // The four branches clip at either end. Example: stDate Monday the 1st and
                    // endDate Sunday the 7th (6 days). An item from the previous Friday to
                    // Wednesday the 3rd gets 0 and 3. One from Thursday the 4th to the next
                    // Tuesday gets 3 and 7.
                    if (DateTime.Compare(item.StartTime.Date, stDate.Date) >= 0 && DateTime.Compare(item.EndTime.Date, endDate.Date) <= 0)
                    {
                        item.SetDisplayStart((int)item.StartTime.Date.Subtract(stDate.Date).TotalDays);
                        item.SetResourceIndex((int)item.EndTime.Date.Subtract(stDate.Date).TotalDays + 1);
                    }
                    else if (DateTime.Compare(item.StartTime.Date, stDate.Date) <= 0 && DateTime.Compare(item.EndTime.Date, endDate.Date) <= 0)
                    {
                        item.SetDisplayStart((int)0);
                        item.SetResourceIndex((int)item.EndTime.Date.Subtract(stDate.Date).TotalDays + 1);
                    }
                    else if (DateTime.Compare(item.StartTime.Date, stDate.Date) <= 0 && DateTime.Compare(item.EndTime.Date, endDate.Date) >= 0)
                    {
                        item.SetDisplayStart((int)0);
                        item.SetResourceIndex((int)LenghtView.TotalDays + 1);
                    }
                    else if (DateTime.Compare(item.StartTime.Date, stDate.Date) >= 0 && DateTime.Compare(item.EndTime.Date, endDate.Date) >= 0)
                    {
                        item.SetDisplayStart((int)item.StartTime.Date.Subtract(stDate.Date).TotalDays);
                        item.SetResourceIndex((int)LenghtView.TotalDays + 1);
                    }
                }
                // StartPos and EndPos freeze the clipped span before the second pass widens the
                // display values. Unplaced items keep -1 here and so never occupy a day.
                item.StartPos = item.GetDisplayStart();
                item.EndPos = item.GetResourceIndex();
            }

            // Second pass: each pair of items that share a day widens both display start..display end
            // to the union of their spans. overlap count becomes 1 plus the number of other items
            // overlapping this one. The result depends on list order, because spans widened
            // earlier affect later comparisons.
            for (itemX = 0; itemX <= DisplayList.Count - 1; itemX++)
            {
                // Counts how many other items share at least one day of item0's own clipped span.
                int items = 0;
                item0 = DisplayList[itemX];
                if (item0.GetDisplayStart() != -1 && item0.GetResourceIndex() != -1)
                {
                    for (itemY = 0; itemY <= DisplayList.Count - 1; itemY++)
                    {
                        item1 = DisplayList[itemY];
                        if (itemX != itemY)
                        {
                            // Walks only item0's original days, StartPos..EndPos, not its widened
                            // span.
                            for (int i = item0.StartPos; i < item0.EndPos; i++)
                            {
                                // The break below makes each other item count at most once,
                                // however many days it shares.
                                if (ItemOccupiesCell(item1, i))
                                {
                                    // The display start of both items moves to the earlier of the
                                    // two starts, and the display end moves to the later of the
                                    // two ends.
                                    if (item1.GetDisplayStart() < item0.GetDisplayStart())
                                    {
                                        item0.SetDisplayStart(item1.GetDisplayStart());
                                    }
                                    else
                                    {
                                        item1.SetDisplayStart(item0.GetDisplayStart());
                                    }
                                    if (item1.GetResourceIndex() > item0.GetResourceIndex())
                                    {
                                        item0.SetResourceIndex(item1.GetResourceIndex());
                                    }
                                    else
                                    {
                                        item1.SetResourceIndex(item0.GetResourceIndex());
                                    }
                                    items += 1;
                                    break;
                                }
                            }
                        }
                    }
                    // Only placed items get a count here. Unplaced ones are handled in the final
                    // pass.
                    item0.SetOverlapCount(items + 1);
                }
            }

            TimeSpan nrOfDays = endDate.Subtract(stDate);
            // One slot per day from stDate to endDate inclusive. That matches the largest display
            // end of LenghtView + 1 set in the first pass.
            int loopTo = (int)nrOfDays.TotalDays + 1;
            // Any exception in the column pass, such as an index outside the day slots, is caught
            // and discarded, leaving the items as far as they were laid out.
            try
            {
                // Each day's ColorChannels is used as three byte counters, all starting at zero.
                // Red holds the widest group, Green the next free column, and Blue a second column
                // counter.
                Planner.ColorChannels[] arrayPosition = new Planner.ColorChannels[loopTo];
                for (var calcPos = 0; calcPos <= loopTo - 1; calcPos++)
                {
                	arrayPosition[calcPos] = new Planner.ColorChannels();
                    arrayPosition[calcPos].Red((byte)0);
                    arrayPosition[calcPos].Green((byte)0);
                    arrayPosition[calcPos].Blue((byte)0);
                }
                // Red for each day becomes the largest overlap count of any item whose widened span
                // covers that day.
                foreach (PlannerItem item2 in DisplayList)
                {
                    if (item2.GetDisplayStart() != -1 && item2.GetResourceIndex() != -1)
                    {
                        for (var nSwitch = item2.GetDisplayStart(); nSwitch <= (item2.GetResourceIndex() ) - 1; nSwitch++)
                        {
                            if (item2.GetOverlapCount() > (int)arrayPosition[nSwitch].Red())
                            {
                                arrayPosition[nSwitch].Red((byte)item2.GetOverlapCount());
                            }
                        }
                    }
                }
                foreach (PlannerItem item3 in DisplayList)
                {
                    if (item3.GetDisplayStart() != -1 && item3.GetResourceIndex() != -1)
                    {
                        // itemX becomes the highest Green over the item's own days, which is the
                        // first column not yet used there, and itemY becomes the highest Blue over
                        // the same days.
                        itemX = 0;
                        itemY = 0;
                        for (var nSwitch = item3.StartPos; nSwitch <= (item3.EndPos ) - 1; nSwitch++)
                        {
                            if ((int)arrayPosition[nSwitch].Green() > itemX)
                            {
                                itemX = arrayPosition[nSwitch].Green();
                            }
                            if (arrayPosition[nSwitch].Blue() > (int)itemY)
                            {
                                itemY = arrayPosition[nSwitch].Blue();
                            }
                        }
                        // When both counters agree, Blue gives no separate position, so the
                        // fallback column restarts at 0.
                        if (itemY == itemX)
                        {
                            itemY = 0;
                        }
                        // overlap count is reset to the widest group over the widened span. This is
                        // the number of columns the item's group needs.
                        maxGroupSize = 0;
                        for (var nSwitch = item3.GetDisplayStart(); nSwitch <= (item3.GetResourceIndex() ) - 1; nSwitch++)
                        {
                            if ((int)arrayPosition[nSwitch].Red() > maxGroupSize)
                            {
                                maxGroupSize = arrayPosition[nSwitch].Red();
                            }
                        }
                        item3.SetOverlapCount(maxGroupSize);
                        // If a column is still free within the group width, the item takes it.
                        // Otherwise it falls back to the Blue counter. Example: three items
                        // sharing a day with a count of 3 take offsets 0, 1 and 2 in list order.
                        if (itemX < (int)item3.GetOverlapCount())
                        {
                            item3.SetOverlapOffset(itemX);
                        }
                        else
                        {
                            item3.SetOverlapOffset(itemY);
                        }
                        // Only an item that found no free column advances Blue on its days, so the
                        // next such item takes the following fallback column.
                        if (itemX >= (int)item3.GetOverlapCount())
                        {
                            itemY += 1;
                            for (var nSwitch = item3.StartPos; nSwitch <= (item3.EndPos ) - 1; nSwitch++)
                            {
                                arrayPosition[nSwitch].Blue((byte)itemY);
                            }
                        }
                        if (itemX < (int)item3.GetOverlapCount())
                        {
                            itemX += 1;
                        }
                        // Green is written back over the item's own days, which marks the column
                        // taken for later items in DisplayList order.
                        for (var nSwitch = item3.StartPos; nSwitch <= (item3.EndPos ) - 1; nSwitch++)
                        {
                            arrayPosition[nSwitch].Green((byte)itemX);
                        }
                    }
                }
                // Last pass caps each placed item's overlap count at the highest column count reached
                // on any day. Unplaced items get one full-width column.
                foreach (PlannerItem item4 in DisplayList)
                {
                    // The cap uses the largest Green on any day in the range, not just on the
                    // item's own days.
                    if ((item4.GetDisplayStart() != -1) & (item4.GetResourceIndex() != -1))
                    {
                        itemX = 0;
                        for (var nSwitch = 0; nSwitch <= loopTo - 1; nSwitch++)
                        {
                            if (arrayPosition[nSwitch].Green() > itemX)
                            {
                                itemX = arrayPosition[nSwitch].Green();
                            }
                        }
                        if (item4.GetOverlapCount() > itemX)
                        {
                            item4.SetOverlapCount(itemX);
                        }
                    }
                    else
                    {
                        item4.SetOverlapCount(1);
                        item4.SetOverlapOffset(0);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        private bool ItemOccupiesCell(PlannerItem item, int pos)
        {
            // An item occupies a day only when its own clipped span covers it, it allows overlap,
            // and it is not a background item. Other items never take part in grouping.
            return ((item.StartPos <= pos) && (item.EndPos > pos) && item.AllowOverlap && !item.BackgroundItem);
        }
        #endregion

        #region Public Functions
        private void RefreshMonth()
        {
            // Both visible dates are set to the 1st of StartMonth.
            VisibleStartDate = new DateTime(this.StartMonth.Year, this.StartMonth.Month, 1);
            VisibleEndDate = VisibleStartDate;
        }

        public void SelectDate(DateTime dtStart)
        {
            // A single-day selection with the same start and end date.
            this.SelectDates(dtStart, dtStart);
        }

        /// <summary>
        /// Dates outside StartTime..EndTime are replaced by one day: the date of the firstDayCellName
        /// cell, or StartTime if that cell is missing.
        /// </summary>
        public void SelectDates(DateTime dtFrom, DateTime dtTo)
        {
            if (dtFrom < StartTime || dtFrom > EndTime || dtTo < StartTime || dtTo > EndTime)
            {
                Rectangle rect = (Rectangle)base.FindName(Name + firstDayCellName);
                if (rect != null)
                {
                    dtFrom = GetCellDate(rect.Name, this);
                }
                else
                {
                    dtFrom = this.StartTime;
                }
                dtTo = dtFrom;
            }
            // Restyles every cell first, so earlier selection or highlight brushes are cleared
            // before the new range is applied.
            this.ApplyCellStyles(this);
            // FindCellForDate returns a bare cell name or "*NA*", so the start name becomes Name
            // followed by that result.
            string currentStrt = FindCellForDate(dtFrom);
            // anchorName keeps the prefixed name for SelectRange, while movingEndCellName is overwritten
            // below with the end cell.
            this.anchorName = Name + currentStrt;
            movingEndCellName = currentStrt;
            string currentEnd = FindCellForDate(dtTo);
            this.currentName = Name + currentEnd;
            this.movingEndCellName = currentName;
            // SelectRange receives both names with the prefix, start first and then end.
            this.SelectRange(anchorName, currentName);
            // The visible range records the dates actually selected, including the replacement day
            // when the input was out of range.
            this.VisibleStartDate = dtFrom;
            this.VisibleEndDate = dtTo;
        }

        #endregion
    }
}
