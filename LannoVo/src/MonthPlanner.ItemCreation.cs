/*
 * Lays out planner items as blocks on a month grid of 6 or 7 columns and 6 rows. Refresh clears
 * the canvas, rebuilds the grid and date range, empties DisplayList, and calls CopyItem for every
 * item in Items that overlaps the period. CopyItem puts a display copy in DisplayList, copies its
 * look and data, and clamps its times to the planner range. It then finds the start and end cells
 * by name, reads column and row numbers from those names, and sets the Margin from them. An item
 * spanning several rows also gets extra segments for the middle and last rows, all sharing one
 * Key. CreateItem adds a new item for the visible date selection to Items; the shared itemCounter
 * keeps element names distinct, and BeginUpdate and StopUpdate calls bracket the changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using LannoVo;
using System.Collections.Generic;
using App.Text.Decoding;

namespace LannoVo
{
    /// <summary>
    /// A canvas which shows a month overview of planner items at a specific location using a start and end date.
    /// </summary>
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// Adds a new Planner item to the Planner.
        /// </summary>
        void CreateItem(FrameworkElement source)
        {
            // Each of the two BeginUpdate calls here is paired with one of the two StopUpdate
            // calls at the end of the method.
            BeginUpdate();
            DisplayList.Add(new PlannerItem(this));
            BeginUpdate();
            // The new item is read back from the end of DisplayList, so its index is Count - 1,
            // and that index goes into its name and Key.
            PlannerItem at = DisplayList[DisplayList.Count - 1];
            // The name joins a decoded prefix, the DisplayList index, a separator and itemCounter,
            // so two items at the same index still get different names.
            SetElementName(at, StringDecoder.Decode(313114937) + DisplayList.IndexOf(at) + StringDecoder.Decode(313114917) + itemCounter);
            // A Key is generated only without Databinding, by joining index and counter as text;
            // for example, index 3 and counter 12 give "312".
            if (Databinding == null)
                at.Key = DisplayList.IndexOf(at).ToString() + itemCounter.ToString();

            // The counter advances only after the name and Key have used it.
            itemCounter++;

            // The earlier visible date becomes StartTime, and EndTime is pushed 23:59:59 past the
            // later one, so a selection from the 5th to the 3rd becomes the 3rd to the end of the
            // 5th; equal dates take the else branch and cover one day.
            if (VisibleStartDate < VisibleEndDate)
            {
                at.StartTime = VisibleStartDate;
                at.EndTime = VisibleEndDate.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            else
            {
                at.StartTime = VisibleEndDate;
                at.EndTime = VisibleStartDate.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            // The item goes into Items, the collection Refresh scans to build displayed copies; it
            // is not added to Children here.
            Items.Add(at);

            // The event fires after the item is in Items and has its times set.
            RaiseItemInserted(new MonthPlannerItemEventArgs(at));

            StopUpdate();
            StopUpdate();
        }
        /// <summary>
        /// Sets layout properties for a single Planner item based on another existing Planner item.
        /// </summary>
        /// <param name="item">An existing Planner item.</param>
        /// <returns>The new Planner item with all layout properties set.</returns>
        PlannerItem CopyItem(PlannerItem item) // sets the properties of an existing item
        {
            // Returns the first-row segment, which is not added to Children here; the extra
            // segments for later rows are added to both DisplayList and Children inside this
            // method.
            DisplayList.Add(new PlannerItem(this));
            PlannerItem SetItem = DisplayList[DisplayList.Count - 1];
            BeginUpdate();

            ToolTipService.SetToolTip(SetItem, item.ToolTip);

            // Uses a different separator code from CreateItem, but still the shared itemCounter.
            SetElementName(SetItem, StringDecoder.Decode(313114937) + DisplayList.IndexOf(SetItem) + StringDecoder.Decode(313114918) + itemCounter);
            SetItem.Background = item.Background;
            SetItem.CaptionBrush = item.CaptionBrush;
            SetItem.BorderBrush = item.BorderBrush;
            SetItem.ShadowBrush = item.ShadowBrush;
            SetItem.Stroke = item.Stroke;
            SetItem.Foreground = item.Foreground;
            SetItem.FontSize = item.FontSize;
            SetItem.FontFamily = item.FontFamily;
            SetItem.FontWeight = item.FontWeight;
            SetItem.FontStretch = item.FontStretch;

            SetItem.Recurrency = item.Recurrency;
            SetItem.CaptionType = item.CaptionType;
            SetItem.Text = item.Text;
            // CaptionText is copied only when the new item's own CaptionText differs from the
            // decoded value.
            if (SetItem.CaptionText != StringDecoder.Decode(313114910))
                SetItem.CaptionText = item.CaptionText;
            if (item.DataContext != null)
                SetItem.DataContext = item.DataContext;
            // An empty or null Key is written back onto the source item in Items, so later
            // refreshes reuse it; for example, index 0 and counter 7 give "07".
            if (item.Key == string.Empty || item.Key == null)
                item.Key = DisplayList.IndexOf(SetItem).ToString() + itemCounter.ToString();
            // Every segment built below takes this same Key, and Refresh uses it to select all
            // segments of one item together.
            SetItem.Key = item.Key;

            itemCounter++;

            SetItem.StartTime = item.StartTime;
            SetItem.EndTime = item.EndTime;

            // Times are clamped to the planner's StartTime and EndTime; the end is clamped only
            // when the start already lies before EndTime.
            if (SetItem.StartTime < StartTime)
                SetItem.StartTime = StartTime;
            if (SetItem.EndTime > EndTime)
                if (SetItem.StartTime < EndTime)
                    SetItem.EndTime = EndTime;

            // p holds the start cell's name; in SmallWeekend mode, when it equals the decoded
            // marker, the day before the source item's unclamped start is used.
            string p = FindCellForDate(SetItem.StartTime);
            if ((p.Equals(StringDecoder.Decode(313114917))) & SmallWeekend)
                p = FindCellForDate(item.StartTime.AddDays(-1));
            // With days before the month hidden, a matching start cell falls back to the first day
            // cell of the month.
            if ((p.Equals(StringDecoder.Decode(313114916))) & !ShowDaysBeforeMonth)
                p = firstDayCellName;
            string q = FindCellForDate(SetItem.EndTime);
            if ((q.Equals(StringDecoder.Decode(313114916))) & SmallWeekend)
                q = FindCellForDate(item.EndTime.AddDays(-1));

            bool alternateStart = false;

            // Year*12+Month turns dates into month numbers that compare across years: month 12 of
            // year 10 is 132 and month 1 of year 11 is 133. When the source starts before and ends
            // after the planner's month, the end cell becomes one in the last column and
            // alternateStart is set.
            if (item.StartTime.Year * 12 + item.StartTime.Month < StartTime.Year * 12 + StartTime.Month & item.EndTime.Year * 12 + item.EndTime.Month > StartTime.Year * 12 + StartTime.Month)
            {
                q = StringDecoder.Decode(313114942) + (columnCount - 1) + StringDecoder.Decode(313114916);
                alternateStart = true;
            }

            // With days after the month hidden, q becomes the last day cell when the source's
            // start day of month matches that cell's day.
            if (!ShowDaysAfterMonth & (item.StartTime.Day == GetCellDate(lastDayCellName, this).Day))
                q = lastDayCellName;

            // r is the start cell's rectangle; its size is used below for the item slot and
            // segment heights.
            Rectangle r = (Rectangle)FindName(this.Name + p);
            // After the planner's name is removed, the text past the first 13 characters must read
            // columnXrow; for example, "3X2" gives column 3, row 2, and int.Parse throws on any
            // other form.
            p = p.Replace(this.Name, StringDecoder.Decode(313114910));
            q = q.Replace(this.Name, StringDecoder.Decode(313114943));
            string s = p.Substring(13, p.Length - 13);
            string[] s1 = s.Split('X');
            string t = q.Substring(13, q.Length - 13);
            string[] t1 = t.Split('X');

            // waardes die de opslag van de posities regelen
            int startCol = int.Parse(s1[0]);
            int startRow = int.Parse(s1[1]);
            int endCol = int.Parse(t1[0]);
            int endRow = int.Parse(t1[1]);
            int count = 0;
            int actstart = 0;
            int actend = 0;

            // als hij op dezelfde lijn begint als dat hij eindigt, doe dan dit
            if (startRow == endRow)
            {
                // On a single row, actstart and actend are the smaller and larger column; columns
                // 5 and 2 give actstart 2 and actend 5.
                if (startCol > endCol)
                {
                    count = startCol - endCol + 1;
                    actstart = endCol;
                    actend = startCol;
                }
                else
                {
                    count = endCol - startCol + 1;
                    actstart = startCol;
                    actend = endCol;
                }
            }

            // als hij op verschillende lijnen begint en eindigt, doe dan dit
            if (startRow > endRow)
            {
                // If the start row lies below the end row, the rows are swapped, and the columns
                // too when the start column is greater, so the loop below always runs from top to
                // bottom.
                int temp = startRow;
                startRow = endRow;
                endRow = temp;

                actstart = endCol;
                actend = startCol;

                if (startCol > endCol)
                {
                    actstart = endCol;
                    actend = startCol;
                    int swap = startCol;
                    startCol = endCol;
                    endCol = swap;
                }
                else
                {
                    actstart = startCol;
                    actend = endCol;
                }

                count = columnCount - startCol;

            }
            else if (startRow != endRow)
            {
                // For the usual span over several rows, the start column opens the first segment
                // and the end column closes the last one.
                actstart = startCol;
                actend = endCol;

                count = columnCount - startCol;
            }

            // The X offset is the week-number column plus actstart cell widths plus a 1.5 inset;
            // for width 700, week column 20 and 7 columns, actstart 2 gives 20 + 2*97.14 + 1.5 ≈
            // 215.8.
            double insertX = ColWeekNumbersWidth + ((GetSafeWidth() - ColWeekNumbersWidth) / columnCount) * actstart + 1.5;
            // Rows divide the height below the header and day names into 6; for height 600 with 40
            // + 20 above, row 3 gives 60 + 3*90 + 1.5 = 331.5.
            double insertY = HeaderHeight + DayNamesHeight + ((GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6) * startRow + 1.5;

            // These shared fields take the start cell's size on each call, so the last copied item
            // sets them.
            minItemWidth = r.Width;
            cellSlotHeight = r.Height;

            SetItem.Margin = new Thickness(insertX, insertY, 0, 0);

            // The suppress-refresh flag is set once the handlers are attached, so a second pass
            // over the same item does not subscribe them twice.
            if (!SetItem.GetSuppressRefresh())
            {
                SetItem.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseUp);
                SetItem.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseDown);
                SetItem.MouseLeftButtonDown += new MouseButtonEventHandler(pi_MouseLeftButtonDown);
                SetItem.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(pi_CaptionMouseDown);
                SetItem.MouseLeftButtonUp += new MouseButtonEventHandler(pi_MouseLeftButtonUp);
                SetItem.MouseMove += new MouseEventHandler(pi_MouseMove);
                SetItem.ResizeLeft += new EventHandler<MouseButtonEventArgs>(pi_ResizeLeft);
                SetItem.ResizeRight += new EventHandler<MouseButtonEventArgs>(pi_ResizeRight);
                SetItem.RecurrencyMouseUp += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseUp);
                SetItem.RecurrencyMouseDown += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseDown);
                SetItem.KeyUp += new KeyEventHandler(pi_KeyUp);
                SetItem.LostFocus += new RoutedEventHandler(pi_LostFocus);
                SetItem.SetSuppressRefresh(true);
            }

            // RectWidth is one column's width, and every segment width is a multiple of it.
            double RectWidth = (GetSafeWidth() - ColWeekNumbersWidth) / columnCount;

            // StartPos, EndPos and ResPos hold grid positions in columns and rows, not pixels.
            SetItem.StartPos = actstart;
            SetItem.EndPos = actend;
            SetItem.ResPos = startRow;

            string g = FindCellForDate(item.StartTime);

            if ((g.Equals(StringDecoder.Decode(313114916))) & SmallWeekend)
                g = FindCellForDate(item.StartTime.AddDays(-1));

            g = g.Replace(this.Name, StringDecoder.Decode(313114910));
            string u = g.Substring(13, g.Length - 13);

            string[] u1 = u.Split('X');

            // ResPos is set again from the start cell's row, replacing the value taken from startRow,
            // which may have been swapped above.
            int itemStartRow = int.Parse(s1[1]);
            SetItem.ResPos = itemStartRow;

            // ItemStyle is applied only to items that have no style of their own.
            if (SetItem.Style == null && ItemStyle != null)
                SetItem.Style = ItemStyle;
            SetItem.ApplyTemplate();
            BeginUpdate();
            StopUpdate();

            /////////////////////////////////////////////////////////////////////
            // als het over meer dan 1 weken gaat
            bool first = false;
            // middleRow starts one row above endRow and goes down once per middle row, so the
            // middle segments take rows from the bottom up while i goes from the top down.
            int middleRow = endRow - 1;

            if (endRow != startRow)
            {
                for (int i = startRow; i <= endRow; i++)
                {
                    if (i == startRow)
                    {
                        // The first-row segment runs from actstart to the last column; with 7
                        // columns and actstart 4, it is 3 columns wide.
                        SetItem.Width = RectWidth * (columnCount - actstart);
                        first = true;
                    }
                    else if (i == endRow)
                    {
                        // The last-row segment is a new item in DisplayList and Children; it
                        // starts at column 0, spans endCol + 1 columns, and shares SetItem's Key.
                        DisplayList.Add(new PlannerItem(this));
                        BeginUpdate();
                        PlannerItem start = DisplayList[DisplayList.Count - 1];
                        SetElementName(start, StringDecoder.Decode(313114937) + DisplayList.IndexOf(start) + StringDecoder.Decode(313114918) + itemCounter);
                        itemCounter++;

                        start.Text = SetItem.Text;
                        start.Key = SetItem.Key;
                        start.Background = SetItem.Background;
                        ToolTipService.SetToolTip(start, item.ToolTip);
                        if (start.Style == null && ItemStyle != null)
                            start.Style = ItemStyle;
                        start.CaptionText = item.CaptionText;
                        start.CaptionType = item.CaptionType;
                        if (SetItem.DataContext != null)
                            start.DataContext = SetItem.DataContext;

                        start.StartPos = 0;
                        start.EndPos = endCol;
                        start.ResPos = i;
                        start.EndTime = item.EndTime;

                        start.Height = r.Height;
                        start.Width = RectWidth * (endCol + 1);

                        // The segment's start is offset by whole rows minus the start column; rows
                        // 1 to 3 with 7 columns and startCol 3 give 14 - 3 = 11 days after
                        // SetItem's start.
                        int lp = (endRow - startRow) * columnCount;

                        start.StartTime = SetItem.StartTime.AddDays(lp - startCol);

                        // For a source that spans months and starts outside the planner's start
                        // month, the start is instead read from the column-0 cell of row i.
                        if (item.StartTime.Year * 12 + item.StartTime.Month < item.EndTime.Year * 12 + item.EndTime.Month)
                        {
                            if (item.StartTime.Month != StartTime.Month)
                            {
                                Rectangle x = (Rectangle)FindName(this.Name + StringDecoder.Decode(313114942) + 0 + StringDecoder.Decode(313114934) + i);
                                DateTime z = GetCellDate(x.Name, this);
                                start.StartTime = z;
                            }

                        }

                        // anchorDate is saved before SetMonthFromCell and restored afterwards, so
                        // whatever that call does to it is undone, and the segment then covers
                        // columnCount days from that cell's date.
                        if (alternateStart)
                        {
                            Rectangle x = (Rectangle)FindName(this.Name + StringDecoder.Decode(313114933) + 0 + StringDecoder.Decode(313114916));
                            DateTime bf = anchorDate;
                            SetMonthFromCell(x);
                            DateTime tue = GetCellDate(x.Name, this);
                            anchorDate = bf;
                            start.StartTime = tue;
                            start.EndTime = tue.AddDays(columnCount - 1);
                        }

                        // The last segment always begins at column 0 of endRow.
                        insertX = ColWeekNumbersWidth + 1.5;
                        insertY = HeaderHeight + DayNamesHeight + ((GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6) * endRow + 1.5;
                        // This segment gets ResizeRight but no ResizeLeft, MouseMove-free handling
                        // is not applied, and it has no KeyUp handler, unlike the first segment.
                        if (!start.GetSuppressRefresh())
                        {
                            start.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseUp);
                            start.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseDown);
                            start.MouseLeftButtonDown += new MouseButtonEventHandler(pi_MouseLeftButtonDown);
                            start.MouseLeftButtonUp += new MouseButtonEventHandler(pi_MouseLeftButtonUp);
                            start.ResizeRight += new EventHandler<MouseButtonEventArgs>(pi_ResizeRight);
                            start.MouseMove += new MouseEventHandler(pi_MouseMove);
                            start.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(pi_CaptionMouseDown);
                            start.RecurrencyMouseUp += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseUp);
                            start.RecurrencyMouseDown += new EventHandler<MouseButtonEventArgs>(pi_RecurrencyMouseDown);
                            start.LostFocus += new RoutedEventHandler(pi_LostFocus);
                            start.SetSuppressRefresh(true);
                        }
                        start.Margin = new Thickness(insertX, insertY, 0, 0);

                        StopUpdate();

                        start.ApplyTemplate();
                        BeginUpdate();

                        StopUpdate();

                        Children.Add(start);

                    }
                    else
                    {
                        // Middle rows get a full-width segment from column 0 to the last column.
                        DisplayList.Add(new PlannerItem(this));
                        BeginUpdate();
                        PlannerItem pi = DisplayList[DisplayList.Count - 1];
                        SetElementName(pi, StringDecoder.Decode(313114937) + DisplayList.IndexOf(pi) + StringDecoder.Decode(313114917) + itemCounter);
                        itemCounter++;
                        pi.Key = SetItem.Key;

                        pi.Background = SetItem.Background;
                        if (pi.Style == null && ItemStyle != null)
                            pi.Style = ItemStyle;
                        pi.Text = SetItem.Text;
                        pi.CaptionText = item.CaptionText;
                        pi.CaptionType = item.CaptionType;

                        if (SetItem.DataContext != null)
                            pi.DataContext = SetItem.DataContext;

                        pi.StartPos = 0;
                        pi.EndPos = columnCount - 1;
                        pi.ResPos = middleRow;
                        pi.CaptionText = SetItem.CaptionText;
                        pi.Height = r.Height;
                        pi.Width = RectWidth * columnCount;

                        // The start is SetItem's start plus (endRow - i) rows of days minus
                        // startCol; the end is columnCount days later, less one hour.
                        int lp = (endRow - i) * columnCount;

                        pi.StartTime = SetItem.StartTime.AddDays(lp - startCol);
                        pi.EndTime = pi.StartTime.AddDays(columnCount).AddHours(-1);

                        // For a source spanning months that starts outside the planner's start
                        // month, the dates come from the column-0 cell of middleRow instead.
                        if (item.StartTime.Year * 12 + item.StartTime.Month < item.EndTime.Year * 12 + item.EndTime.Month)
                        {
                            if (item.StartTime.Month != StartTime.Month)
                            {
                                Rectangle x = (Rectangle)FindName(this.Name + StringDecoder.Decode(313114933) + 0 + StringDecoder.Decode(313114934) + middleRow);
                                DateTime z = GetCellDate(x.Name, this);
                                pi.StartTime = z;
                                pi.EndTime = z.AddDays(columnCount - 1);
                            }
                        }

                        insertX = ColWeekNumbersWidth + 1.5;
                        insertY = HeaderHeight + DayNamesHeight + ((GetSafeHeight() - HeaderHeight - DayNamesHeight) / 6) * pi.ResPos + 1.5;

                        pi.Margin = new Thickness(insertX, insertY, 0, 0);

                        // Middle segments get only the delete, click, caption and focus handlers:
                        // no resize, move or recurrency handlers.
                        if (!pi.GetSuppressRefresh())
                        {
                            pi.DeleteButtonMouseUp += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseUp);
                            pi.DeleteButtonMouseDown += new EventHandler<MouseButtonEventArgs>(pi_DeleteButtonMouseDown);
                            pi.MouseLeftButtonDown += new MouseButtonEventHandler(pi_MouseLeftButtonDown);
                            pi.MouseLeftButtonUp += new MouseButtonEventHandler(pi_MouseLeftButtonUp);
                            pi.CaptionMouseDown += new EventHandler<MouseButtonEventArgs>(pi_CaptionMouseDown);
                            pi.LostFocus += new RoutedEventHandler(pi_LostFocus);
                            pi.SetSuppressRefresh(true);
                        }

                        StopUpdate();

                        pi.ApplyTemplate();
                        BeginUpdate();

                        StopUpdate();

                        // Decremented after use, so the next middle segment sits one row higher.
                        middleRow--;

                        Children.Add(pi);
                    }
                }
            }

            // A row-spanning first segment ends at the end of its row; with 7 columns and startCol
            // 4, that is 3 days after its start, minus one hour.
            if (first)
                SetItem.EndTime = SetItem.StartTime.AddDays(columnCount - startCol).AddHours(-1);

            // Closes the BeginUpdate called near the top of the method.
            StopUpdate();

            return SetItem;
        }
        /// <summary>
        /// Refreshes the planner and all items.
        /// </summary>
        public void Refresh()
        {
            
            // Refresh does nothing while binding is suspended or before initialization.
            if (isBindingSuspended)
                return;
            if (!isInitialized)
                return;

            BeginUpdate();
            DisableUI();

            // The selected index is saved before DisplayList is rebuilt, and afterwards it refers
            // to a position in the new list.
            int SI = selectedIndex;

            Children.Clear();
            // SmallWeekend gives a 6-column grid and otherwise the grid has 7 columns. The width and
            // position math in CopyItem depends on this value.
            if (SmallWeekend)
                columnCount = 6;
            else
                columnCount = 7;

            // The grid is built before items are copied, because CopyItem looks cells up by name
            // with FindName.
            BuildMonthView();
            UpdateDateRange();
            DisplayList.Clear();

            PeriodEndDate = EndTime;
            PeriodStartDate = StartTime;

            foreach (PlannerItem pi in Items)
            {
                // An item is copied if it covers the period start, spans the whole period, lies
                // inside it, or crosses its end; an item starting at or after PeriodEndDate is
                // skipped.
                if ((pi.StartTime <= PeriodStartDate && pi.EndTime >= PeriodStartDate) ||
                (pi.StartTime <= PeriodStartDate && pi.EndTime >= PeriodEndDate) ||
                (pi.StartTime >= PeriodStartDate && pi.EndTime < PeriodEndDate) ||
                (pi.StartTime < PeriodEndDate && pi.EndTime >= PeriodEndDate))
                CopyItem(pi);
            }
            // PlannerItem children are collected first and removed in a second loop, since
            // Children cannot be changed while it is being enumerated; this also removes segments
            // CopyItem added.
            PlannerItemList ChildrenToDelete = new PlannerItemList(this);
            foreach (UIElement child in Children)
            {
                PlannerItem t = new PlannerItem(this);
                // The exact-type comparison matches only PlannerItem itself, not subclasses.
                if (child.GetType() == t.GetType())
                {
                    t = (PlannerItem)child;
                    ChildrenToDelete.Add(t);
                }
            }
            foreach (PlannerItem p in ChildrenToDelete)
                Children.Remove(p);

            BuildUI(this);
            checkCaption();

            if (ShowToday)
                RenderDayCells(this);

            PlannerItem selecteditem;
            // The item at the saved index, and every other entry with the same Key, goes to the
            // selected state, so all segments of one item highlight together.
            if (SI > -1 & SI < DisplayList.Count)
            {
                selecteditem = DisplayList[SI];
                selecteditem.GoToSelectedState(true, true);
                foreach (PlannerItem pi in DisplayList)
                {
                    if (selecteditem.Key == pi.Key & pi != selecteditem)
                        pi.GoToSelectedState(true, true);
                }
            }

            // Drag and press state is reset, because the elements they referred to have just been
            // rebuilt.
            IsDragging = false;
            IsPressed = false;

            // A default DateTime means the date is unset, so both dates give a range selection and
            // the start alone gives a single date.
            if (VisibleStartDate != new DateTime() && VisibleEndDate != new DateTime())
                SelectDates(VisibleStartDate, VisibleEndDate);
            else if (VisibleStartDate != new DateTime())
                SelectDate(VisibleStartDate);

            EnableUI();
            StopUpdate();
            // Refreshed is raised after StopUpdate, and only once the calendar has loaded.
            if (isCalendarLoaded)
                RaiseRefreshed(new EventArgs());
        }
    }
}
