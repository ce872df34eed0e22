/*
 * Paints and restores the colors of a month grid made of named Rectangle cells and Canvas headers.
 * Each cell is addressed by a name of the form Name + "RectangleCELL" + col + "X" + row, with
 * columns 0 to numberOfDays - 1 and rows 0 to 5. SelectStartEnd fills every cell between two such
 * names, in reading order, with SelectionBrush. CellSelectionChange moves a keyboard cursor held
 * in startKeyBID, switches months at the top and bottom edges, and updates startDragID, stopDragID
 * and SelectionEndDate. RecolorRectangles resets the month colors, asking IsInsideMonth, which
 * reads firstDayOfMonthID and lastDayOfMonthID. All id parsing removes Name and then skips a
 * 13-character prefix.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Xaml;
using System.Windows.Media.Effects;



namespace VallaNix
{
  public partial class MonthPlanner : Canvas,IPlanner
  {
    #region "Methods"

    #region "Selection color handling for drag, keyboard nav"

    /// <summary>
    /// handles the selection start and stop sending the selection brush color to the rectangles within the bounding box area
    /// </summary>
    /// <param name="startDrag">the start of the drag operation must be passed here</param>
    /// <param name="stopDrag">the end of the drag operation must be passed here </param>
    private void SelectStartEnd(String startDrag, String stopDrag)
    {
      // The start cell is looked up by the name exactly as passed, before Name is stripped, so
      // startDrag must be the full element name. A missing start element is skipped rather than
      // causing a failure.
      Rectangle rect = (Rectangle)this.FindName(startDrag);
      if (rect != null)
      {
        rect.Fill = SelectionBrush;
      }
      // Name is removed from both ids so that each begins with the 13-character "RectangleCELL"
      // prefix. Substring(13) then leaves "colXrow": for example "RectangleCELL3X2" gives "3X2",
      // which splits into column 3 and row 2. An id in any other form makes Substring or int.Parse
      // throw.
      stopDrag = stopDrag.Replace(this.Name, "");
      startDrag = startDrag.Replace(this.Name, "");
      String startCoords = startDrag.Substring(13, startDrag.Length - 13);
      String[] valuesStart = startCoords.Split(new[] { 'X' });
      String stopCoords = stopDrag.Substring(13, stopDrag.Length - 13);
      String[] valuesStop = stopCoords.Split(new[] { 'X' });
      int colStart = int.Parse(valuesStart[0]);
      int rowStart = int.Parse(valuesStart[1]);
      int colStop = int.Parse(valuesStop[0]);
      int rowStop = int.Parse(valuesStop[1]);
      // The start cell's header canvas is cleared here because the backward case below stops
      // before colStart and never visits the start cell.
      Canvas cnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + colStart + "X" + rowStart);
      if (cnvCanvas != null)
      {
        cnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
      }
      // Selection ends above its start, so cells are filled from the stop cell forward to the
      // start cell. For example, with seven columns, start 2X3 and stop 5X1: row 1 gets columns
      // 5–6, row 2 gets all of 0–6, and row 3 gets columns 0–1. Column 2 of row 3 was already
      // filled at the top of the method.
      if (rowStart > rowStop)
      {
        for (int i = rowStop; i <= rowStart; i++)
        {
          if (i == rowStop)
          {
            for (int j = colStop; j < numberOfDays; j++)
            {
              // Unlike the start cell, these lookups have no null check, so every cell in the
              // range must exist under its Name-prefixed name.
              Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + j + "X" + i);
              innerRect.Fill = SelectionBrush;
              Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + j + "X" + i);
              innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
            }
          }
          else
            if (i == rowStart)
            {
              // The bound is exclusive because the start cell itself was painted before any of the
              // branches run.
              for (int j = 0; j < colStart; j++)
              {
                Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + j + "X" + i);
                innerRect.Fill = SelectionBrush;
                Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + j + "X" + i);
                innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);

              }
            }
            else
            {
              // Rows strictly between the stop row and the start row are selected across their
              // full width.
              for (int j = 0; j < numberOfDays; j++)
              {
                Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + j + "X" + i);
                innerRect.Fill = SelectionBrush;
                Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + j + "X" + i);
                innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
              }
            }
        }
      }
      else
        if (rowStart == rowStop)
        {
          // On a single row, the loop always runs from the smaller column to the larger one,
          // including both ends, whichever way the drag went.
          if (colStart < colStop)
          {
            for (int i = colStart; i <= colStop; i++)
            {
              Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + i + "X" + rowStart);
              innerRect.Fill = SelectionBrush;
              Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + i + "X" + rowStart);
              innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
            }
          }
          else
          {
            for (int i = colStop; i <= colStart; i++)
            {
              Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + i + "X" + rowStart);
              innerRect.Fill = SelectionBrush;
              Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + i + "X" + rowStart);
              innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
            }

          }
        }
        else
          if (rowStart < rowStop)
          {
            // Forward selection: the first row runs from colStart to the last column, the last row
            // from column 0 through colStop, and the rows between are filled in full. For example,
            // with seven columns, start 4X0 and stop 1X2: row 0 gets columns 4–6, row 1 gets all
            // columns, and row 2 gets columns 0–1.
            for (int i = rowStart; i <= rowStop; i++)
            {
              if (i == rowStart)
              {
                for (int j = colStart; j < numberOfDays; j++)
                {
                  Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + j + "X" + i);
                  innerRect.Fill = SelectionBrush;
                  Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + j + "X" + i);
                  innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
                }
              }
              else
                if (i == rowStop)
                {
                  for (int j = 0; j <= colStop; j++)
                  {
                    Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + j + "X" + i);
                    innerRect.Fill = SelectionBrush;
                    Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + j + "X" + i);
                    innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);

                  }
                }
                else
                {
                  for (int j = 0; j < numberOfDays; j++)
                  {
                    Rectangle innerRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + j + "X" + i);
                    innerRect.Fill = SelectionBrush;
                    Canvas innerCnvCanvas = (Canvas)this.FindName(this.Name + "RectangleCANV" + j + "X" + i);
                    innerCnvCanvas.Background = new SolidColorBrush(Colors.Transparent);
                  }
                }
            }
          }
    }

    /// <summary>
    /// cell selection change via keyboard, this method will flip to the previous or next month when leaving the grid up or down
    /// </summary>
    /// <param name="direction">the direction user is pressing</param>
    private void CellSelectionChange(Direction direction, object sender)
    {
      // A sender that is not a FrameworkElement gives null here, and the FindName calls below then
      // throw.
      FrameworkElement sP = sender as FrameworkElement;
      Rectangle rt = ((Rectangle)sP.FindName(this.Name + startDragID));
      // The Name prefix is stripped and written back into startKeyBID, then the id is parsed with
      // the same 13-character rule that SelectStartEnd uses.
      startKeyBID = startKeyBID.Replace(this.Name, "");
      String startCoords = startKeyBID.Substring(13, startKeyBID.Length - 13);
      String[] values = startCoords.Split(new[] { 'X' });
      int col = int.Parse(values[0]);
      int row = int.Parse(values[1]);
      switch (direction)
      {
        case Direction.Down:
          // Down inside the grid moves one row. The new cell's full name becomes both the cursor
          // and stopDragID, and SelectionEndDate is recalculated from it.
          if (this.CheckKeyMovement(col, row + 1))
          {
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + col + "X" + (row + 1));
            this.CheckNextMonth(rt);
            this.SelectStartEnd(sP, rt.Name);
            startKeyBID = rt.Name;
            SelectionEndDate = this.CalculateDate(startKeyBID, sP);
            stopDragID = startKeyBID;
          }
          else
          {
            // Leaving the bottom row: after NextMonth the cursor lands on the same column in row
            // 0, the drag anchor becomes cell 0X0, and cells 0 through col of row 0 are painted
            // one by one. For example, col 3 paints 0X0, 1X0, 2X0 and 3X0.
            NextMonth();
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + col + "X" + 0);
            startKeyBID = rt.Name;
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + 0 + "X" + 0);
            startDragID = rt.Name;
            for (int i = 0; i < numberOfDays; i++)
            {
              if (i <= col)
              {
                rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + i + "X" + 0);
                this.SelectStartEnd(sP, rt.Name);
              }
            }
            // startDragID is set to the 0X0 cell again after the painting loop, so it holds that
            // value whatever happened during the SelectStartEnd calls.
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + 0 + "X" + 0);
            startDragID = rt.Name;
            SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          }
          break;
        case Direction.Left:
          // Left and Right never wrap to another row or month. At a grid edge, CheckKeyMovement
          // fails and the key does nothing.
          if (this.CheckKeyMovement(col - 1, row))
          {
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + (col - 1) + "X" + row);
            this.CheckNextMonth(rt);
            this.SelectStartEnd(sP, rt.Name);
            startKeyBID = rt.Name;
            SelectionEndDate = this.CalculateDate(startKeyBID, sP);
            stopDragID = startKeyBID;
          }
          break;
        case Direction.Right:
          if (this.CheckKeyMovement(col + 1, row))
          {
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + (col + 1) + "X" + row);
            this.CheckNextMonth(rt);
            this.SelectStartEnd(sP, rt.Name);
            startKeyBID = rt.Name;
            SelectionEndDate = this.CalculateDate(startKeyBID, sP);
            stopDragID = startKeyBID;
          }
          break;
        case Direction.Up:
          // Up inside the grid works like Down, except that this branch leaves stopDragID as it
          // was.
          if (this.CheckKeyMovement(col, row - 1))
          {
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + col + "X" + (row - 1));
            this.CheckNextMonth(rt);
            this.SelectStartEnd(sP, rt.Name);
            startKeyBID = rt.Name;
            SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          }
          else
          {
            // Leaving the top row: after PreviousMonth the cursor is the same column in row 5, and
            // cells col through the last column of row 5 are painted. The drag anchor ends on the
            // last cell of row 5. For example, with seven columns and col 2, cells 2X5 to 6X5 are
            // painted and the anchor is 6X5.
            PreviousMonth();
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + col + "X" + 5);
            startKeyBID = rt.Name;
            startDragID = rt.Name;
            for (int i = 0; i < numberOfDays; i++)
            {
              if (i >= col)
              {
                rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + i + "X" + 5);
                this.SelectStartEnd(sP, rt.Name);
              }
            }
            rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + (numberOfDays - 1) + "X" + 5);
            startDragID = rt.Name;
            SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          }
          break;
        case Direction.Home:
          // Home and End add Name back onto firstDayOfMonthID and lastDayOfMonthID, because
          // IsInsideMonth stores those fields without the prefix.
          rt = (Rectangle)sP.FindName(this.Name + firstDayOfMonthID);
          this.SelectStartEnd(sP, rt.Name);
          startKeyBID = rt.Name;
          SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          break;
        case Direction.End:
          rt = ((Rectangle)sP.FindName(this.Name + lastDayOfMonthID));
          this.SelectStartEnd(sP, rt.Name);
          startKeyBID = rt.Name;
          SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          break;
        case Direction.PageUp:
          // PageUp switches to the previous month and keeps the cursor at the same col and row.
          // The painted run and the final drag anchor still use row 5, covering col through the
          // last column.
          PreviousMonth();
          rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + col + "X" + row);
          startKeyBID = rt.Name;
          startDragID = rt.Name;
          for (int i = 0; i < numberOfDays; i++)
          {
            if (i >= col)
            {
              rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + i + "X" + 5);
              this.SelectStartEnd(sP, rt.Name);
            }
          }
          rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + (numberOfDays - 1) + "X" + 5);
          startDragID = rt.Name;
          SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          break;
        case Direction.PageDown:
          // PageDown switches to the next month and keeps the cursor at col and row, with the
          // anchor at 0X0. It paints columns 0 through col of the cursor's own row.
          NextMonth();
          rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + col + "X" + row);
          startKeyBID = rt.Name;
          rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + 0 + "X" + 0);
          startDragID = rt.Name;
          for (int i = 0; i < numberOfDays; i++)
          {
            if (i <= col)
            {
              rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + i + "X" + row);
              this.SelectStartEnd(sP, rt.Name);
            }
          }
          rt = (Rectangle)sP.FindName(this.Name + "RectangleCELL" + 0 + "X" + 0);
          startDragID = rt.Name;
          SelectionEndDate = this.CalculateDate(startKeyBID, sP);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// informs the user if the first cell is outside of the month or not
    /// </summary>
    /// <returns>bool if cell is outside</returns>
    private Boolean IsFirstCellOutSideMonth()
    {
      Boolean res = false;
      // The first day of StartMonth is the day whose weekday fixes the month's starting column.
      DateTime date = new DateTime(StartMonth.Year, StartMonth.Month, 1);
      // This gives the index of the month's first weekday within the days array, counted from the
      // index of FirstDayOfWeek so that the first day of the week maps to 0.
      int ii = Array.IndexOf(days, ((DayOfWeek)date.DayOfWeek).ToString());
      ii -= Array.IndexOf(days, ((DayOfWeek)FirstDayOfWeek).ToString());
      // Wraps the difference into 0 to 6. For example, if the first of the month sits at index 1
      // of days and FirstDayOfWeek at index 3, then 1 - 3 = -2, and adding 7 gives 5.
      if (ii < 0)
      {
        ii += 7;
      }
      // Adding 6 to a positive value keeps it positive, so the result is true exactly when ii > 0,
      // that is, when the month does not start in column 0. When ii is 0 the result is false.
      if (ii > 0)
      {
        ii = ii + 6;
        if (ii > 0)
        {
          res = true;
        }
      }
      return res;
    }

    /// <summary>
    /// checks to see if caleander movment is in bounds
    /// </summary>
    /// <param name="col">the column to check</param>
    /// <param name="row">the row to check</param>
    /// <returns>true if the cell lies within the calendar grid</returns>
    private Boolean CheckKeyMovement(int col, int row)
    {
      // The non-short-circuit | evaluates both comparisons. Valid columns are 0 through
      // numberOfDays - 1.
      if (col > (numberOfDays - 1) | col < 0)
      {
        return false;
      }
      // Only rows 0 to 5 exist. CellSelectionChange treats a failure on Up or Down as the signal
      // to change month.
      if (row > 5 | row < 0)
      {
        return false;
      }
      return true;
    }

    #endregion

    #region "Month display"

    #region "Recolor Cells"

    /// <summary>
    /// recolors the rectangles to what the user would expect
    /// </summary>
    /// <param name="fe">the grid the controls re contained in</param>
    private void RecolorRectangles(FrameworkElement fe)
    {
      // Each id is read as two single characters, column then row: "52" means column 5, row 2. An
      // id with a multi-digit coordinate would be split at the wrong place.
      foreach (String id in liRectangles)
      {
        String col = id.Substring(0, 1);
        String row = id.Substring(1, 1);
        // Each element is looked up first with the Name prefix and then without it.
        Rectangle tempRec = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + col + "X" + row);
        if (tempRec == null)
        {
          tempRec = (Rectangle)fe.FindName("RectangleCELL" + col + "X" + row);
        }
        Canvas tempCanv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + col + "X" + row);
        if (tempCanv == null)
        {
          tempCanv = (Canvas)fe.FindName("RectangleCANV" + col + "X" + row);
        }
        Boolean isSmallWeekend = false;
        // With SmallWeekend, a column-6 entry is redirected to the column-5 elements while col
        // stays "6" for IsInsideMonth. The column-5 rectangle's fill is therefore written by both
        // entries, and whichever comes later in liRectangles decides it.
        if (this.SmallWeekend & int.Parse(col) == 6)
        {
          isSmallWeekend = true;
          int tempco = int.Parse(col)-1;
          tempRec = (Rectangle)fe.FindName(this.Name + "RectangleCELL" +  tempco + "X" + row);
          if (tempRec == null)
          {
            tempRec = (Rectangle)fe.FindName("RectangleCELL" + tempco + "X" + row);
          }
          tempCanv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + tempco + "X" + row);
          if (tempCanv == null)
          {
            tempCanv = (Canvas)fe.FindName("RectangleCANV" + tempco + "X" + row);
          }
        }

        // An entry with no matching rectangle or canvas is skipped entirely.
        if (tempRec != null && tempCanv != null)
        {
          if (this.IsInsideMonth(col, row))
          {
            tempRec.Fill = ActiveMonthBackBrush;
            this.HideFocusIndicator(tempRec);
            if (!this.SmallWeekend)
            {
              tempCanv.Background = ActiveMonthHeaderBackBrush;
            }
            else
              if (int.Parse(col) != 5)
              {
                // A redirected column-6 entry changes only the fill and leaves the column-5 header
                // background untouched.
                if (!isSmallWeekend)
                {
                  tempCanv.Background = ActiveMonthHeaderBackBrush;
                }
              }
              else
              {
                // Under SmallWeekend, column 5 also has XDayOne and XDayTwo parts. Both of their
                // header canvases get the header brush, and both sub-rectangles get a transparent
                // fill and stroke.
                tempCanv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + col + "X" + row + "XDayOne");
                if (tempCanv == null)
                {
                  tempCanv = (Canvas)fe.FindName("RectangleCANV" + col + "X" + row + "XDayOne");
                }
                tempCanv.Background = ActiveMonthHeaderBackBrush;
                tempCanv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + col + "X" + row + "XDayTwo");
                if (tempCanv == null)
                {
                  tempCanv = (Canvas)fe.FindName("RectangleCANV" + col + "X" + row + "XDayTwo");
                }
                tempCanv.Background = ActiveMonthHeaderBackBrush;
                tempRec = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + col + "X" + row + "XDayOne");
                tempRec.Fill = new SolidColorBrush(Colors.Transparent);
                tempRec.Stroke = new SolidColorBrush(Colors.Transparent); 
                tempRec = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + col + "X" + row + "XDayTwo");
                tempRec.Fill = new SolidColorBrush(Colors.Transparent);
                tempRec.Stroke = new SolidColorBrush(Colors.Transparent); 
              }
          }
          else if (ShowDaysAfterMonth)
          {
            tempRec.Fill = InactiveMonthBackBrush;
            this.HideFocusIndicator(tempRec);
            if (!this.SmallWeekend)
            {
              tempCanv.Background = InactiveMonthHeaderBackBrush;
            }
            else
              if (int.Parse(col) != 5)
              {
                if (!isSmallWeekend)
                {
                  tempCanv.Background = InactiveMonthHeaderBackBrush;
                }
              }
              else
              {

                tempCanv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + col + "X" + row + "XDayOne");
                tempCanv.Background = InactiveMonthHeaderBackBrush;
                tempCanv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + col + "X" + row + "XDayTwo");
                tempCanv.Background = InactiveMonthHeaderBackBrush;
                tempRec = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + col + "X" + row + "XDayOne");
                tempRec.Fill = new SolidColorBrush(Colors.Transparent);
                tempRec.Stroke = new SolidColorBrush(Colors.Transparent);
                tempRec = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + col + "X" + row + "XDayTwo");
                tempRec.Fill = new SolidColorBrush(Colors.Transparent);
                tempRec.Stroke = new SolidColorBrush(Colors.Transparent);
              }
          }
        }
      }
      // This runs after the loop, so the loop does not repaint whatever FindAndColorToday colors.
      // It searches this control rather than fe.
      if (ShowToday)
      {
        this.FindAndColorToday(this);
      }
    }

    #endregion

    #region "computation"

    /// <summary>
    /// booling function for if we are in bounds of the selected month
    /// </summary>
    /// <param name="sColumn">the column to check</param>
    /// <param name="sRow">the row to check</param>
    /// <returns>boolean value</returns>
    private Boolean IsInsideMonth(String sColumn, String sRow)
    {
      // The Name prefix is removed and written back into both fields, so after the first call they
      // hold unprefixed ids. Each id then parses to "colXrow" after the 13-character prefix.
      this.lastDayOfMonthID = this.lastDayOfMonthID.Replace(this.Name, "");
      this.firstDayOfMonthID = this.firstDayOfMonthID.Replace(this.Name, "");
      String lastDayCoords = this.lastDayOfMonthID.Substring(13, this.lastDayOfMonthID.Length - 13);
      String[] valuesLast = lastDayCoords.Split(new[] { 'X' });
      String firstDayCoords = this.firstDayOfMonthID.Substring(13, this.firstDayOfMonthID.Length - 13);
      String[] valuesFirst = firstDayCoords.Split(new[] { 'X' });
      int curColumn = int.Parse(sColumn);
      int curRow = int.Parse(sRow);
      int column = int.Parse(valuesLast[0]);
      int row = int.Parse(valuesLast[1]);
      int firstColumn = int.Parse(valuesFirst[0]);
      int firstRow = int.Parse(valuesFirst[1]);
      //check if first cell is outside of the month
      if (curColumn < firstColumn & (curRow >= firstRow && curRow <= firstRow))
      {
        return false;
      }
      if (curRow == row && curColumn > column)
      {
        return false;
      }
      // Any row after the last day's row is outside the month. No check rejects rows above
      // firstRow.
      if (curRow > row)
      {
        return false;
      }
      return true;
    }

    #endregion

    #endregion

    #endregion
  }
}
