/*
 * Holds the grid arithmetic and settings for a month view. Its day cells are rectangles and text
 * blocks named with the control name, then "RectangleCELL" or "TextBlockCELL", then column + "X" +
 * row, and they are found again with FindName. The methods parse those names into column and row,
 * read a cell's date from its Tag, map a date back to a cell, and set the shared activeMonth field
 * to the previous, current or next month for a cell. SetConflicts places overlapping items of
 * DisplayList into lanes over a day range, using day offsets and a per-day matrix. Most property
 * setters store a value and call Refresh, and BeginUpdate/EndUpdate count nesting so that Refresh
 * runs at the outermost end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using System.Xaml;

using VallaNix;

namespace VallaNix
{
  public partial class MonthPlanner : Canvas, IPlanner
  {		
    /// <summary>
    /// Sets activeMonth by comparing the cell's column and row with those of the first-day and
    /// last-day cells. It also strips the control name from the lastDayOfMonthID and
    /// firstDayOfMonthID fields themselves, so those fields stay in short form afterwards.
    /// </summary>
    private void CheckNextMonth(System.Windows.Shapes.Rectangle r)
    {
      string ID = r.Name;

      ID = ID.Replace(this.Name, "");
      lastDayOfMonthID = lastDayOfMonthID.Replace(this.Name, "");
      firstDayOfMonthID = firstDayOfMonthID.Replace(this.Name, "");

      // "RectangleCELL" has 13 characters, so Substring(13) leaves "columnXrow"; for example "4X2"
      // splits into column 4 and row 2.
      string cellCoords = ID.Substring(13, (ID.Length - 13));
      string[] cellParts = cellCoords.Split('X');

      string lastDayCoords = lastDayOfMonthID.Substring(13, (lastDayOfMonthID.Length - 13));
      string[] lastDayParts = lastDayCoords.Split('X');

      string firstDayCoords = firstDayOfMonthID.Substring(13, (firstDayOfMonthID.Length - 13));
      string[] firstDayParts = firstDayCoords.Split('X');

      int column, row, lastDayColumn, lastDayRow, firstDayColumn, firstDayRow;
      column = int.Parse(cellParts[0]);
      row = int.Parse(cellParts[1]);
      lastDayColumn = int.Parse(lastDayParts[0]);
      lastDayRow = int.Parse(lastDayParts[1]);
      firstDayColumn = int.Parse(firstDayParts[0]);
      firstDayRow = int.Parse(firstDayParts[1]);

      this.activeMonth = StartMonth;
      // The two row tests together mean the row equals firstDayRow. Example: with the first day at
      // 3X0, cell 1X0 belongs to the month before, while 1X1 stays in StartMonth.
      if ((column < firstDayColumn) && (row >= firstDayRow) && (row <= firstDayRow))
      {
        this.activeMonth = StartMonth.AddMonths(-1);
      }

      // Cells after the last day on its row, or on any lower row, belong to the next month. With
      // the last day at 2X4, both 5X4 and 0X5 count as next-month cells.
      if ((row == lastDayRow) && (column > lastDayColumn))
      {
        this.activeMonth = StartMonth.AddMonths(1);
      }
      if (row > lastDayRow)
      {
        this.activeMonth = StartMonth.AddMonths(1);
      }
		}
		
		/// <summary>
		/// Rebuilds liSelection from the cells found through the sender, 6 rows by numberOfDays
		/// columns. A cell is added when the string form of its Fill differs from that exact
		/// type-name text. Each entry is the Grid column and row joined as text, so column 3, row 2
		/// gives "32".
		/// </summary>
		private void CheckSelection(object sender)
    {
      liSelection.Clear();
      FrameworkElement me = sender as FrameworkElement;
      for (int r = 0; r < 6; r++)
      {
        for (int c = 0; c < numberOfDays; c++)
        {
          System.Windows.Shapes.Rectangle rect = me.FindName(this.Name + "RectangleCELL" + c + "X" + r) as System.Windows.Shapes.Rectangle;

          if (rect != null && !rect.Fill.ToString().Equals("System.Windows.Media.SolidColorBrush"))
          {
            liSelection.Add(rect.GetValue(Grid.ColumnProperty).ToString() + rect.GetValue(Grid.RowProperty).ToString());
          }
        }
      }
    }
		
		#region numberOf Weeks
    /// <summary>
    /// Returns the ISO 8601 week number of fromDate. Jan 1 is reached by stepping back to the 1st
    /// of the month, then back to January.
    /// </summary>
    private int weekNumber(DateTime fromDate)
    {
      // Get jan 1st of the year
      DateTime startOfYear = fromDate.AddDays(-fromDate.Day + 1).AddMonths(-fromDate.Month + 1);

      DateTime endOfYear = startOfYear.AddYears(1).AddDays(-1);

      // ISO 8601 weeks start with Monday 
      // The week number is the same as for the preceding Thursday 
      int[] iso8601Correction = { 6, 7, 8, 9, 10, 4, 5 };
      // The correction table is indexed by DayOfWeek, where Sunday is 0. Example: if Jan 1 is a
      // Thursday the correction is 10, so Jan 1 gives 10/7 = week 1. If Jan 1 is a Friday the
      // correction is 4, so Jan 1 gives 0 and falls through to the previous year.
      int nds = fromDate.Subtract(startOfYear).Days + iso8601Correction[(int)(startOfYear.DayOfWeek)];
      int wk = nds / 7;
      switch (wk)
      {
        // Zero occurs only for the first days of a year whose Jan 1 is a Friday, Saturday or
        // Sunday. Dec 31 of the prior year is at least 364 days in, so the recursion stops after
        // one step.
        case 0:
          // Return weeknumber of dec 31st of the previous year
          return weekNumber(startOfYear.AddDays(-1));
        // DayOfWeek counts Sunday as 0, so week 53 is kept only when Dec 31 falls on Thursday,
        // Friday or Saturday. A Sunday Dec 31 returns 1.
        case 53:
          // If dec 31st falls before thursday it is week 01 of next year 
          if ((int)endOfYear.DayOfWeek < 4)
            return 1;
          else
            return wk;
        default: return wk;
      }
    }
    #endregion

    /// <summary>
    /// Returns the date stored in the Tag of the rectangle at the parsed column and row;
    /// rectangleID may come with or without the control-name prefix. If the cell is missing, or its
    /// Tag does not unbox to DateTime, the method returns default(DateTime) instead of throwing.
    /// Callers must therefore treat that value as "no date".
    /// </summary>
    private DateTime CalculateDate(string rectangleID, FrameworkElement fe)
    {
      rectangleID = rectangleID.Replace(this.Name, "");

      string numbers = rectangleID.Substring(13, (rectangleID.Length - 13));
      string[] takeapart = numbers.Split('X');

      int c = int.Parse(takeapart[0]);
      int r = int.Parse(takeapart[1]);

      System.Windows.Shapes.Rectangle rect = fe.FindName(this.Name + "RectangleCELL" + c + "X" + r) as System.Windows.Shapes.Rectangle;
      if (rect == null)
      {
        return default(DateTime);
      }

      try
      {
        return (DateTime)rect.Tag;
      }
      catch
      {
        return default(DateTime);
      }
    }

    /// <summary>
    /// Derives the date in the first column of a cell's row: the day number shown in the cell's
    /// TextBlock minus the cell's column. For example, text "10" in column 3 gives day 7 of
    /// StartMonth. When that number is larger than the length of StartMonth, the date is built in
    /// the month before instead.
    /// </summary>
    private DateTime CalculateStartOfWeek(string sStart, FrameworkElement fe)
    {
      sStart = sStart.Replace(this.Name, "");

      string numbers = sStart.Substring(13, (sStart.Length - 13));
      string[] takeapart = numbers.Split('X');

      int c = int.Parse(takeapart[0]);
      int r = int.Parse(takeapart[1]);

      TextBlock tb = fe.FindName(this.Name + "TextBlockCELL" + c + "X" + r) as TextBlock;
      if (tb != null)
      {
        DateTime start;
        if (DateTime.DaysInMonth(StartMonth.Year, StartMonth.Month) < int.Parse(tb.Text) - c)
        {
          start = new DateTime(StartMonth.Year, StartMonth.Month - 1, int.Parse(tb.Text) - c);
        }
        else
        {
          start = new DateTime(StartMonth.Year, StartMonth.Month, int.Parse(tb.Text) - c);
        }
        return start;
      }

      // With no TextBlock and leading days hidden, the method steps back from the 1st by the
      // position of its weekday name in days. If that name is at index 2, the result is two days
      // before the 1st. In every other case it returns default(DateTime).
      if (!ShowDaysBeforeMonth)
      {
        DateTime firstOfMonth = new DateTime(StartMonth.Year, StartMonth.Month, 1);
        int dayIndex = Array.IndexOf(days, firstOfMonth.DayOfWeek.ToString());
        return firstOfMonth.AddDays(-dayIndex);
      }

      return default(DateTime);
    }

    /// <summary>
    /// Finds the cell whose Tag date has the same year, month and day as dDate, scanning row by row
    /// and stopping at the first match. The returned ID has no control-name prefix, so callers must
    /// prepend this.Name before using FindName. If no cell matches, it returns the top-left ID
    /// "RectangleCELL0X0".
    /// </summary>
    private string CalculateRectangleIDFromDate(DateTime dDate)
    {
      string rectangleID = "RectangleCELL0X0";
      DateTime savedMonth = activeMonth;

      DateTime firstOfMonth = new DateTime(StartMonth.Year, StartMonth.Month, 1);
      int firstDayIndex = Array.IndexOf(days, firstOfMonth.DayOfWeek.ToString());

      // As a side effect, this rewrites the lastDrawnCellName field to its unprefixed form.
      lastDrawnCellName = lastDrawnCellName.Replace(this.Name, "");
      string lastID = lastDayOfMonthID.Replace(this.Name, "");

      string numbers = lastID.Substring(13, (lastID.Length - 13));
      string[] takeapart = numbers.Split('X');

      int lastCol = int.Parse(takeapart[0]);
      int lastRow = int.Parse(takeapart[1]);

      bool found = false;
      for (int r = 0; r < 6; r++)
      {
        for (int c = 0; c < numberOfDays; c++)
        {
          // activeMonth is shifted back for leading row-0 cells and forward for cells after the
          // last day. It is restored to savedMonth at the end of every cell, so shifts never build
          // up across cells.
          if (!found)
          {
            if ((c < firstDayIndex) && (r == 0))
            {
              activeMonth = activeMonth.AddMonths(-1);
            }
            if (((r == lastRow) && (c > lastCol)) || (r > lastRow))
            {
              activeMonth = activeMonth.AddMonths(1);
            }

            string id = "RectangleCELL" + c + "X" + r;
            if (this.FindName(this.Name + id) != null)
            {
              DateTime date = CalculateDate(id, this);
              // Only the date parts are compared, so the time of day in dDate or in a Tag makes no
              // difference.
              if (date.Year == dDate.Year && date.Month == dDate.Month && date.Day == dDate.Day)
              {
                rectangleID = id;
                found = true;
              }
            }
            activeMonth = savedMonth;
          }
        }
      }

      activeMonth = savedMonth;
      return rectangleID;
    }

    /// <summary>
    /// Lays out the items of DisplayList over the days from `from` to `to`. Pass one gives each
    /// item day offsets from from.Date, with the end exclusive, or -1 when the item is hidden. Pass
    /// two widens overlapping items to a shared extent and counts them. The matrix passes then give
    /// each item a lane (ConflictPos) and a lane count (Conflicts).
    /// </summary>
    private void SetConflicts(DateTime from, DateTime to)
    {
      // Nothing is recomputed when Items is empty; every item keeps its previous values.
      if (Items.Count == 0)
        return;

      TimeSpan span = to.Subtract(from);

      foreach (PlannerItem item in DisplayList)
      {
        // Items outside the control's StartTime..EndTime, items starting after the last day and
        // items ending before the first day get -1 in both fields. Later passes treat -1 as not
        // shown.
        if (item.EndTime < StartTime || item.StartTime > EndTime)
        {
          item.BeginExt = -1;
          item.EndExt = -1;
        }
        else if (DateTime.Compare(to.Date, item.StartTime.Date) < 0)
        {
          item.BeginExt = -1;
          item.EndExt = -1;
        }
        else if (DateTime.Compare(item.EndTime, from.Date) < 0)
        {
          item.BeginExt = -1;
          item.EndExt = -1;
        }
        else
        {
          DateTime startDate = item.StartTime.Date;
          DateTime endDate = item.EndTime.Date;

          // Example: with from on the 5th, an item from the 7th to the 8th gets BeginExt 2 and
          // EndExt 4. Any part outside the range is clipped to 0 or to span days + 1.
          if (startDate >= from.Date && endDate <= to.Date)
          {
            item.BeginExt = (int)startDate.Subtract(from.Date).TotalDays;
            item.EndExt = (int)endDate.Subtract(from.Date).TotalDays + 1;
          }
          else if (startDate <= from.Date && endDate <= to.Date)
          {
            item.BeginExt = 0;
            item.EndExt = (int)endDate.Subtract(from.Date).TotalDays + 1;
          }
          else if (startDate <= from.Date && endDate >= to.Date)
          {
            item.BeginExt = 0;
            item.EndExt = (int)span.TotalDays + 1;
          }
          else if (startDate >= from.Date && endDate >= to.Date)
          {
            item.BeginExt = (int)startDate.Subtract(from.Date).TotalDays;
            item.EndExt = (int)span.TotalDays + 1;
          }
        }

        // StartPos/EndPos keep the item's own days, while BeginExt/EndExt may widen in the next
        // pass to cover the whole overlapping group.
        item.StartPos = item.BeginExt;
        item.EndPos = item.EndExt;
      }

      // For each shown item, this counts the other items that cover any of its own days and that
      // allow overlap and are not background. Each other item counts once, and both extents widen
      // to their union. Hidden items have EndPos -1, so they never match. Example: A on days 0..2
      // and B on days 2..4 both end up with extent 0..5 and Conflicts 2.
      for (int i = 0; i < DisplayList.Count; i++)
      {
        int conflicts = 0;
        PlannerItem item = DisplayList[i];
        if (item.BeginExt != -1)
        {
          for (int j = 0; j < DisplayList.Count; j++)
          {
            PlannerItem other = DisplayList[j];
            if (i != j)
            {
              for (int pos = item.StartPos; pos < item.EndPos; pos++)
              {
                if (IsOverlapping(other, pos))
                {
                  if (other.BeginExt < item.BeginExt)
                    item.BeginExt = other.BeginExt;
                  else
                    other.BeginExt = item.BeginExt;

                  if (other.EndExt > item.EndExt)
                    item.EndExt = other.EndExt;
                  else
                    other.EndExt = item.EndExt;

                  conflicts++;
                  break;
                }
              }
            }
          }
          item.Conflicts = conflicts + 1;
        }
      }

      // dayCount includes both ends, so a 6-day difference gives 7 slots. Any exception inside the
      // block, such as an offset at or past dayCount, ends the layout quietly and keeps the values
      // set so far.
      int dayCount = (int)to.Subtract(from).TotalDays + 1;

      try
      {
        Planner.ConflictsMatrixItem[] matrix = new Planner.ConflictsMatrixItem[dayCount];
        for (int r = 0; r < dayCount; r++)
        {
          matrix[r] = new Planner.ConflictsMatrixItem();
          matrix[r].X = 0;
          matrix[r].Y = 0;
          matrix[r].Z = 0;
        }

        // A day's X becomes the largest Conflicts among the items whose widened extent covers that
        // day.
        foreach (PlannerItem item in DisplayList)
        {
          if (item.BeginExt != -1 && item.EndExt != -1)
          {
            for (int r = item.BeginExt; r < item.EndExt; r++)
            {
              if (item.Conflicts > matrix[r].X)
                matrix[r].X = (byte)item.Conflicts;
            }
          }
        }

        // Items are placed in DisplayList order. Over the item's own days, maxY is the highest Y
        // already written. While maxY is below the group size, the item takes lane maxY and writes
        // maxY + 1 over its days. Otherwise it takes lane maxZ (reset to 0 when equal to maxY) and
        // raises Z. Continuing the example: A takes lane 0 and writes Y=1 on days 0..2; B then
        // sees Y=1 on day 2, takes lane 1 and writes Y=2 on days 2..4.
        foreach (PlannerItem item in DisplayList)
        {
          if (item.BeginExt != -1 && item.EndExt != -1)
          {
            int maxY = 0;
            int maxZ = 0;
            for (int r = item.StartPos; r < item.EndPos; r++)
            {
              if (matrix[r].Y > maxY)
                maxY = matrix[r].Y;
              if (matrix[r].Z > maxZ)
                maxZ = matrix[r].Z;
            }

            if (maxZ == maxY)
              maxZ = 0;

            int maxX = 0;
            for (int r = item.BeginExt; r < item.EndExt; r++)
            {
              if (matrix[r].X > maxX)
                maxX = matrix[r].X;
            }

            item.Conflicts = maxX;

            if (maxY < item.Conflicts)
              item.ConflictPos = maxY;
            else
              item.ConflictPos = maxZ;

            if (maxY >= item.Conflicts)
            {
              maxZ++;
              for (int r = item.StartPos; r < item.EndPos; r++)
                matrix[r].Z = (byte)maxZ;
            }

            if (maxY < item.Conflicts)
              maxY++;

            for (int r = item.StartPos; r < item.EndPos; r++)
              matrix[r].Y = (byte)maxY;
          }
        }

        // The final pass caps each shown item's Conflicts at the largest Y over the whole range.
        // Hidden items get a single lane at position 0.
        foreach (PlannerItem item in DisplayList)
        {
          if (item.BeginExt != -1 && item.EndExt != -1)
          {
            int maxY = 0;
            for (int r = 0; r < dayCount; r++)
            {
              if (matrix[r].Y > maxY)
                maxY = matrix[r].Y;
            }

            if (item.Conflicts > maxY)
              item.Conflicts = maxY;
          }
          else
          {
            item.Conflicts = 1;
            item.ConflictPos = 0;
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Returns the largest Conflicts across all of Items. It returns 1 when Items is empty or when
    /// every value is lower than 1.
    /// </summary>
    private int MaxEventsInWeek(DateTime from, DateTime to)
    {
      int max = 1;
      for (int i = 0; i < Items.Count; i++)
      {
        PlannerItem item = Items[i];
        if (max < item.Conflicts)
          max = item.Conflicts;
      }
      return max;
    }

    /// <summary>
    /// Positions are end-exclusive, so StartPos 2 and EndPos 4 cover days 2 and 3 but not 4. An
    /// item that disallows overlap, or that is a background item, never counts.
    /// </summary>
    private bool IsOverlapping(PlannerItem plannerEvent, int eventBegin)
    {
      return (plannerEvent.StartPos <= eventBegin) && (plannerEvent.EndPos > eventBegin) && plannerEvent.AllowOverlap && !plannerEvent.BackgroundItem;
    }

    /// <summary>
    /// Collapses the selection to the single day on the 1st of StartMonth.
    /// </summary>
    private void ResetSelection()
    {
      SelectionStartDate = new DateTime(StartMonth.Year, StartMonth.Month, 1);
      SelectionEndDate = SelectionStartDate;
    }

    public void SelectDate(DateTime dtStart)
    {
      SelectDates(dtStart, dtStart);
    }

    /// <summary>
    /// If either bound falls outside StartTime..EndTime, both bounds collapse to the date of the
    /// first-day cell, or to StartTime when that cell can't be found. RecolorRectangles runs before
    /// the new start and end cells are handed to SelectStartEnd.
    /// </summary>
    public void SelectDates(DateTime dtFrom, DateTime dtTo)
    {
      if (dtFrom < StartTime || dtFrom > EndTime || dtTo < StartTime || dtTo > EndTime)
      {
        System.Windows.Shapes.Rectangle rect = this.FindName(this.Name + firstDayOfMonthID) as System.Windows.Shapes.Rectangle;
        if (rect != null)
          dtFrom = CalculateDate(rect.Name, this);
        else
          dtFrom = StartTime;

        dtTo = dtFrom;
      }

      RecolorRectangles(this);

      // CalculateRectangleIDFromDate returns unprefixed IDs, so the drag IDs get this.Name
      // prepended before they are used as full cell names.
      string fromID = CalculateRectangleIDFromDate(dtFrom);
      startDragID = this.Name + fromID;
      startKeyBID = fromID;

      string toID = CalculateRectangleIDFromDate(dtTo);
      stopDragID = this.Name + toID;
      startKeyBID = stopDragID;

      SelectStartEnd(startDragID, stopDragID);

      SelectionStartDate = dtFrom;
      SelectionEndDate = dtTo;
    }

    /// <summary>
    /// Update calls nest. Each BeginUpdate needs a matching EndUpdate or StopUpdate, and only the
    /// call that brings the count back to zero clears _isUpdating. Example: two BeginUpdate calls
    /// followed by two EndUpdate calls refresh once, on the second EndUpdate.
    /// </summary>
    public void BeginUpdate()
    {
      _updateCount++;
      _isUpdating = true;
    }

    public void EndUpdate()
    {
      _updateCount--;
      if (_updateCount == 0)
      {
        _isUpdating = false;
        Refresh();
      }
    }

    /// <summary>
    /// Uses the same counting as EndUpdate but skips Refresh when the count reaches zero.
    /// </summary>
    public void StopUpdate()
    {
      _updateCount--;
      if (_updateCount == 0)
      {
        _isUpdating = false;
      }
    }

    /// <summary>
    /// Gives the control a name only once. The name is used as the prefix of every cell name looked
    /// up with FindName. The index is the control's own position among the parent's children, and
    /// 0 otherwise.
    /// </summary>
    private void SetUniqueID()
    {
      if (_uniqueID.Length == 0)
      {
        int index = 0;
        // The parent is checked both by type-name text and with `is`. Only a child that is this
        // control, and whose type name is one of the two listed strings, sets index.
        if (this.Parent.GetType().ToString().ToUpper().Contains(".GRID") && this.Parent is Grid)
        {
          Grid grid = this.Parent as Grid;
          for (int i = 0; i < grid.Children.Count; i++)
          {
            string typeName = grid.Children[i].GetType().ToString();
            if ((typeName == "LannoVo.MonthPlanner" || typeName == "VallaNix.MonthPlanner") && grid.Children[i] == this)
            {
              index = i;
            }
          }
        }
        else if (this.Parent.GetType().ToString().ToUpper().Contains(".CANVAS") && this.Parent is Canvas)
        {
          Canvas canvas = this.Parent as Canvas;
          for (int i = 0; i < canvas.Children.Count; i++)
          {
            string typeName = canvas.Children[i].GetType().ToString();
            if ((typeName == "LannoVo.MonthPlanner" || typeName == "VallaNix.MonthPlanner") && canvas.Children[i] == this)
            {
              index = i;
            }
          }
        }

        // For example, the fourth child gets index 3 and the name "BRIRENEXMonthPlanner3". Once
        // _uniqueID holds a name, later calls keep that name even if the control moves.
        this.Name = "BRIRENEXMonthPlanner" + index;
        _uniqueID = this.Name;
      }
    }

    /// <summary>
    /// ActualHeight is 0 before the first layout, so _defaultHeight stands in to keep sizes
    /// computed earlier from being zero.
    /// </summary>
    private double GetHeight()
    {
      double height = this.ActualHeight;
      if (height <= 0)
        height = _defaultHeight;
      return height;
    }

    private double GetWidth()
    {
      double width = this.ActualWidth;
      if (width <= 0)
        width = _defaultWidth;
      return width;
    }

    /// <summary>
    /// This property and most of those below call Refresh on every assignment, so setting several
    /// in a row redraws once per assignment.
    /// </summary>
    public double ColWeekNumbersWidth
    {
      get { return _colWeekNumbersWidth; }
      set { _colWeekNumbersWidth = value; Refresh(); }
    }

    public int EditIndex
    {
      get { return _editIndex; }
      set { _editIndex = value; Refresh(); }
    }

    [Category("Header")]
    public double HeaderHeight
    {
      get { return _headerHeight; }
      set { _headerHeight = value; Refresh(); }
    }

    [Category("Header")]
    public double DayNamesHeight
    {
      get { return _dayNamesHeight; }
      set { _dayNamesHeight = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public double TodayStrokeThickness
    {
      get { return _todayStrokeThickness; }
      set { _todayStrokeThickness = value; Refresh(); }
    }

    public bool RotateWeekNumbers
    {
      get { return _rotateWeekNumbers; }
      set { _rotateWeekNumbers = value; Refresh(); }
    }

    public bool ShowSelectionPreview
    {
      get { return _showSelectionPreview; }
      set { _showSelectionPreview = value; Refresh(); }
    }

    private bool IsSelectedMode
    {
      get { return isSelectedMode; }
      set { isSelectedMode = value; Refresh(); }
    }

    private bool IsEditMode
    {
      get { return isEditMode; }
      set { isEditMode = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public bool ShowDaysBeforeMonth
    {
      get { return _showDaysBeforeMonth; }
      set { _showDaysBeforeMonth = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public bool ShowDaysAfterMonth
    {
      get { return _showDaysAfterMonth; }
      set { _showDaysAfterMonth = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public bool ShowToday
    {
      get { return _showToday; }
      set { _showToday = value; Refresh(); }
    }

    public bool AutoCreateOnSelect
    {
      get { return _autoCreateOnSelect; }
      set { _autoCreateOnSelect = value; Refresh(); }
    }

    public bool PreviousMonthButtonVisible
    {
      get { return _previousMonthButtonVisible; }
      set { _previousMonthButtonVisible = value; Refresh(); }
    }

    public bool NextMonthButtonVisible
    {
      get { return _nextMonthButtonVisible; }
      set { _nextMonthButtonVisible = value; Refresh(); }
    }

    public bool HeaderVisible
    {
      get { return _headerVisible; }
      set { _headerVisible = value; Refresh(); }
    }

    public bool ColWeeknumbersVisible
    {
      get { return _colWeeknumbersVisible; }
      set { _colWeeknumbersVisible = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush TodayFillBrush
    {
      get { return _todayFillBrush; }
      set { _todayFillBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush TodayStrokeBrush
    {
      get { return _todayStrokeBrush; }
      set { _todayStrokeBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush InactiveMonthBackBrush
    {
      get { return _inactiveMonthBackBrush; }
      set { _inactiveMonthBackBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush ActiveMonthBackBrush
    {
      get { return _activeMonthBackBrush; }
      set { _activeMonthBackBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush ActiveMonthTextBrush
    {
      get { return _activeMonthTextBrush; }
      set { _activeMonthTextBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush InactiveMonthTextBrush
    {
      get { return _inactiveMonthTextBrush; }
      set { _inactiveMonthTextBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush InactiveMonthHeaderBackBrush
    {
      get { return _inactiveMonthHeaderBackBrush; }
      set { _inactiveMonthHeaderBackBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush ActiveMonthHeaderBackBrush
    {
      get { return _activeMonthHeaderBackBrush; }
      set { _activeMonthHeaderBackBrush = value; Refresh(); }
    }

    [Category("Header")]
    public Brush DayNamesBackBrush
    {
      get { return _dayNamesBackBrush; }
      set { _dayNamesBackBrush = value; Refresh(); }
    }

    [Category("WeekNumbers")]
    public Brush WeekNumberTextBrush
    {
      get { return _weekNumberTextBrush; }
      set { _weekNumberTextBrush = value; Refresh(); }
    }

    [Category("Header")]
    public Brush HeaderTextBrush
    {
      get { return _headerTextBrush; }
      set { _headerTextBrush = value; Refresh(); }
    }

    [Category("Header")]
    public Brush DayNamesTextBrush
    {
      get { return _dayNamesTextBrush; }
      set { _dayNamesTextBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    public Brush SelectionBrush
    {
      get { return _selectionBrush; }
      set { _selectionBrush = value; Refresh(); }
    }

    public Brush ColWeekNumbersBackBrush
    {
      get { return _colWeekNumbersBackBrush; }
      set { _colWeekNumbersBackBrush = value; Refresh(); }
    }

    public Brush HeaderBackBrush
    {
      get { return _headerBackBrush; }
      set { _headerBackBrush = value; Refresh(); }
    }

    public Brush DayBorderBrush
    {
      get { return _dayBorderBrush; }
      set { _dayBorderBrush = value; Refresh(); }
    }

    [Category("DaysGrid")]
    [TypeConverter(typeof(DateTypeConverter))]
    public DayOfWeek FirstDayOfWeek
    {
      get { return _firstDayOfWeek; }
      set { _firstDayOfWeek = value; Refresh(); }
    }

    [Category("DaysGrid")]
    [TypeConverter(typeof(DateTypeConverter))]
    public DateTime StartMonth
    {
      get { return _startMonth; }
      // When Databinding is set, the items loaded from it are cleared before Refresh runs for the
      // new month.
      set
      {
        _startMonth = value;
        if (Databinding != null)
        {
          ClearDBItems();
        }
        Refresh();
      }
    }

    /// <summary>
    /// Unlike most properties here, the selection dates only store their value and do not call
    /// Refresh.
    /// </summary>
    [TypeConverter(typeof(DateTypeConverter))]
    private DateTime SelectionStartDate
    {
      get { return _selectionStartDate; }
      set { _selectionStartDate = value; }
    }

    [TypeConverter(typeof(DateTypeConverter))]
    private DateTime SelectionEndDate
    {
      get { return _selectionEndDate; }
      set { _selectionEndDate = value; }
    }

    public EditModes EditMode
    {
      get { return _editMode; }
      set { _editMode = value; Refresh(); }
    }

    public event EventHandler<MonthPlannerItemEventArgs> ItemRetrieved;

    private void OnItemRetrieved(MonthPlannerItemEventArgs e)
    {
      // Copying the delegate to a local first means a handler removed after the null check cannot
      // turn the call into a null invocation.
      EventHandler<MonthPlannerItemEventArgs> handler = ItemRetrieved;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Public entry point that raises ItemRetrieved for one item, wrapped in
    /// MonthPlannerItemEventArgs.
    /// </summary>
    public void PlannerItemRetrieved(PlannerItem plannerItem)
    {
      OnItemRetrieved(new MonthPlannerItemEventArgs(plannerItem));
    }

    public void PlannerItemsRetrieved()
    {
      OnItemsRetrieved(new EventArgs());
    }

    public event EventHandler<EventArgs> ItemsRetrieved;

    private void OnItemsRetrieved(EventArgs e)
    {
      EventHandler<EventArgs> handler = ItemsRetrieved;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    public IEnumerable ItemsSource
    {
      get { return GetValue(ItemsSourceProperty) as IEnumerable; }
      set { SetValue(ItemsSourceProperty, value); }
    }

    /// <summary>
    /// Moves DataConnection's event wiring from the old collection to the new one and clears its
    /// data properties in between; a null new value leaves nothing wired. EnableUI and Refresh run
    /// whether or not DataConnection exists.
    /// </summary>
    private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MonthPlanner planner = d as MonthPlanner;
      IEnumerable newValue = e.NewValue as IEnumerable;
      IEnumerable oldValue = e.OldValue as IEnumerable;

      if (planner.DataConnection != null)
      {
        planner.DataConnection.UnWireEvents(oldValue);
        planner.DataConnection.ClearDataProperties();
        if (newValue != null)
        {
          planner.DataConnection.WireEvents(newValue);
        }
      }

      planner.EnableUI();
      planner.Refresh();
    }

    /// <summary>
    /// Can only be assigned from inside this class.
    /// </summary>
    internal PlannerDataConnection DataConnection { get; private set; }

    /// <summary>
    /// The Field* properties only store column names and, unlike the display properties, do not
    /// call Refresh.
    /// </summary>
    public string FieldKey
    {
      get { return _fieldKey; }
      set { _fieldKey = value; }
    }

    public string FieldSubject
    {
      get { return _fieldSubject; }
      set { _fieldSubject = value; }
    }

    public string FieldNotes
    {
      get { return _fieldNotes; }
      set { _fieldNotes = value; }
    }

    public string FieldStartTime
    {
      get { return _fieldStartTime; }
      set { _fieldStartTime = value; }
    }
		
  }
}
