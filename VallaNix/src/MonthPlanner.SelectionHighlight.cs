using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VallaNix
{
  public partial class MonthPlanner : Canvas, IPlanner
  {
    /// <summary>
    /// Highlights every cell from the drag start to the cell named by stopDragID and sets
    /// SelectionEndDate. Cell names are this.Name + a 13-character prefix ("RectangleCELL" or
    /// "RectangleCANV") + "YxX", with an optional third part "DayOne" or "DayTwo" for the two
    /// halves of a folded weekend cell. Cell names give the day column first and the week row second.
    /// </summary>
    private void SelectStartEnd(FrameworkElement fe, string stopDragID)
    {
      if (fe != null)
      {
        string secondStatus = "";

        // The end date is taken from the drop cell before any recoloring, so it does not depend on
        // the highlight loops below.
        SelectionEndDate = CalculateDate(stopDragID, fe);

        //First reset rectangles
        RecolorRectangles(this);

        //Calculate the starting ID
        String stringStartDateIDStart = startDragID.Replace(this.Name, "");
        // Removing the 13-character prefix leaves only the coordinates. For example,
        // "RectangleCELL3X2" becomes "3X2", which gives column 3 and row 2.
        String stringStartDateIDEnd = stringStartDateIDStart.Substring(13, stringStartDateIDStart.Length - 13);
        string[] splitStartDate = stringStartDateIDEnd.Split('X');
        int startColumnNumber = Int32.Parse(splitStartDate[0]);
        int startRowNumber = Int32.Parse(splitStartDate[1]);

        //Check for parameter after the rectangle find
        string stringStartDateIDEndTrim = startDragID.Substring(13, startDragID.Length - 13);
        string[] startCheckArray = stringStartDateIDEndTrim.Split('X');

        //If we find the parameter, this is the second day, we store it for later
        if (startCheckArray.GetLength(0) > 2)
        {
          secondStatus = startCheckArray[2];
        }

        //Check for Small Week End Mode, the min point is always X = 5, if we are at point y=5, we just use one day
        Rectangle startCellRect = new Rectangle();
        Canvas startCellCanvas = new Canvas();
        // In compact weekend mode, column 5 holds two half cells, so the start cell is filled here
        // only when it is not that column. When SmallWeekend is false, startCellRect stays the unattached
        // Rectangle created above.
        if (SmallWeekend == true && startColumnNumber != 5)
        {
          startCellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + startColumnNumber + "X" + startRowNumber);

          startCellRect.Fill = SelectionBrush;
          SetFocusIndicator(startCellRect);

          startCellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + startColumnNumber + "X" + startRowNumber);
          startCellCanvas.Background = new SolidColorBrush(Colors.Transparent);
        }

        //Visibly hide our netface
        startCellRect.Stroke = new SolidColorBrush(Colors.Transparent);

        //Calculate the Starring ID
        String stringStartDateID = startDragID.Replace(this.Name, "");
        String stringStartDateIDTrim = stringStartDateID.Substring(13, stringStartDateID.Length - 13);
        string[] splitStartDateID = stringStartDateIDTrim.Split('X');

        //Calculate the ending ID
        String stringStopDateID = stopDragID.Replace(this.Name, "");
        String stringStopDateIDTrim = stringStopDateID.Substring(13, stringStopDateID.Length - 13);
        string[] splitStopDateID = stringStopDateIDTrim.Split('X');


        //What are the start values
        int startColumn = Int32.Parse(splitStartDateID[0]);
        int startRow = Int32.Parse(splitStartDateID[1]);

        //What are the ending values
        int stopColumn = Int32.Parse(splitStopDateID[0]);
        int stopRow = Int32.Parse(splitStopDateID[1]);

        //Possible extra we added hte day two source
        string addedEnding = "";

        // A stop ID without a third part leaves addedEnding empty, so the half-cell branches below
        // take their else path.
        if (splitStopDateID.GetLength(0) > 2)
        {
          addedEnding = splitStopDateID[2];
        }

        //Here we select backwards over several weeks
        if (startRow > stopRow)
        {
          // The stop week comes before the start week here. The stop week is filled from the stop
          // day to the end of the week, the start week from day 0 up to the start day, and each
          // week in between is filled completely.
          for (int row = stopRow; row <= startRow; row++)
          {
            if (row == stopRow)
            {
              for (int column = stopColumn; column < numberOfDays; column++)
              {
                //This is the rectangle
                Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                // The original fill is kept so that the folded weekend cell can get it back below,
                // while its DayOne and DayTwo halves carry the selection.
                Brush rectangleFill = cellRect.Fill;
                cellRect.Fill = SelectionBrush;

                //This is the wrapper rectangle
                Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                if (SmallWeekend == true && column == 5)
                {
                  cellRect.Fill = rectangleFill;

                  if (addedEnding.Equals("DayTwo"))
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                  else
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                }
              }
            }
            else if (row == startRow)
            {
              // This is the last row of a backward drag, and it runs from column 0 through the
              // start column inclusive.
              for (int column = 0; column <= startColumn; column++)
              {
                //This is the rectangle
                Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                Brush rectangleFill = cellRect.Fill;
                cellRect.Fill = SelectionBrush;

                //This is the wrapper rectangle
                Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                if (SmallWeekend == true && column == 5)
                {
                  cellRect.Fill = rectangleFill;

                  if (secondStatus.Equals("DayTwo"))
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                  else
                  {
                    // Only DayOne is filled on this row unless the start cell was a DayTwo half.
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;
                  }
                }
              }
            }
            else
            {
              for (int column = 0; column < numberOfDays; column++)
              {
                //This is the rectangle
                Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                Brush rectangleFill = cellRect.Fill;
                cellRect.Fill = SelectionBrush;

                //This is the wrapper rectangle
                Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                if (SmallWeekend == true && column == 5)
                {
                  var wat = cellRect.Fill = rectangleFill;

                  if (addedEnding.Equals("DayTwo"))
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                  else
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                }
              }
            }
          }
        }
        else if (startRow == stopRow) //In this case we stay in the same week
        {
          // Within one week the loop always goes from the lower column to the higher one. When
          // start equals stop, the else branch fills just that single cell.
          if (startColumn < stopColumn)
          {
            for (int column = startColumn; column <= stopColumn; column++)
            {
              //This is the rectangle
              Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + startRow);
              Brush rectangleFill = cellRect.Fill;
              cellRect.Fill = SelectionBrush;

              //This is the wrapper rectangle
              Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + startRow);
              cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

              if (SmallWeekend == true && column == 5)
              {
                cellRect.Fill = rectangleFill;

                if (addedEnding.Equals("DayTwo"))
                {
                  Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + startRow + "XDayOne");
                  dayOneRect.Fill = SelectionBrush;

                  Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + startRow + "XDayTwo");
                  dayTwoRect.Fill = SelectionBrush;
                }
                else
                {
                  Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + startRow + "XDayOne");
                  dayOneRect.Fill = SelectionBrush;
                }
              }
            }
          }
          else
          {
            // This path only clears the backgrounds of the wrapper canvases of the two halves. It
            // does not refill their rectangles.
            for (int column = stopColumn; column <= startColumn; column++)
            {
              startCellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + startRow);
              startCellRect.Fill = SelectionBrush;

              startCellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + startRow);
              startCellCanvas.Background = new SolidColorBrush(Colors.Transparent);

              //Insert Day One and Day Two as well
              if (SmallWeekend == true && column == 5)
              {
                startCellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + startRow + "XDayOne");
                // If no half-cell canvas is found under the name with the control-name prefix, the
                // lookup retries with the bare name.
                if (startCellCanvas == null)
                {
                  startCellCanvas = (Canvas)fe.FindName("RectangleCANV" + column + "X" + startRow + "XDayOne");
                }

                startCellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                startCellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + startRow + "XDayTwo");
                if (startCellCanvas == null)
                {
                  startCellCanvas = (Canvas)fe.FindName("RectangleCANV" + column + "X" + startRow + "XDayTwo");
                }

                startCellCanvas.Background = new SolidColorBrush(Colors.Transparent);
              }
            }
          }
        }
        else //we have two different weeks
        {
          // For a forward drag over several weeks, the start week is filled from the start day to
          // its end, the middle weeks completely, and the stop week from day 0 through the stop
          // day.
          for (int row = startRow; row <= stopRow; row++)
          {
            if (row == startRow)
            {
              for (int column = startColumn; column < numberOfDays; column++)
              {
                //This is the rectangle
                Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                Brush rectangleFill = cellRect.Fill;
                cellRect.Fill = SelectionBrush;

                //This is the wrapper rectangle
                Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                if (SmallWeekend == true && column == 5)
                {
                  var wat = cellRect.Fill = rectangleFill;

                  if (addedEnding.Equals("DayTwo"))
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                  else
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                }
              }
            }
            else if (row == stopRow)
            {
              // The last week stops at the stop column inclusive. Columns after it keep the fill
              // that RecolorRectangles gave them.
              for (int column = 0; column <= stopColumn; column++)
              {
                //This is the rectangle
                Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                Brush rectangleFill = cellRect.Fill;
                cellRect.Fill = SelectionBrush;

                //This is the wrapper rectangle
                Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                if (SmallWeekend == true && column == 5)
                {
                  var wat = cellRect.Fill = rectangleFill;

                  if (addedEnding.Equals("DayTwo"))
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                  else
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;
                  }
                }
              }
            }
            else
            {
              for (int column = 0; column < numberOfDays; column++)
              {
                //This is the rectangle
                Rectangle cellRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                Brush rectangleFill = cellRect.Fill;
                cellRect.Fill = SelectionBrush;

                //This is the wrapper rectangle
                Canvas cellCanvas = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                cellCanvas.Background = new SolidColorBrush(Colors.Transparent);

                if (SmallWeekend == true && column == 5)
                {
                  var wat = cellRect.Fill = rectangleFill;

                  if (addedEnding.Equals("DayTwo"))
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                  else
                  {
                    Rectangle dayOneRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayOne");
                    dayOneRect.Fill = SelectionBrush;

                    Rectangle dayTwoRect = (Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row + "XDayTwo");
                    dayTwoRect.Fill = SelectionBrush;
                  }
                }
              }
            }
          }
        }

        // This reassigns only the local parameter. It is stripped again so the focus indicator
        // goes on the plain cell at the drop coordinates, without any half-cell suffix.
        stopDragID = stopDragID.Replace(this.Name, "");
        String stringStopDateIDEnd = stopDragID.Substring(13, stopDragID.Length - 13);
        string[] splitStopDate = stringStopDateIDEnd.Split('X');

        // This looks the cell up through this.FindName, while the loops above use fe.FindName.
        startCellRect = (Rectangle)this.FindName(this.Name + "RectangleCELL" + splitStopDate[0] + "X" + splitStopDate[1]);
        SetFocusIndicator(startCellRect);

        //Calcuate the values in smallWeekMode
        if (addedEnding.Equals("DayTwo") && SmallWeekend == true)
        {
          // In compact weekend mode, a drag that ended on the DayTwo half moves the end date one
          // day later. For example, if CalculateDate returned a Saturday, the end date becomes the
          // Sunday.
          SelectionEndDate = SelectionEndDate.AddDays(1);
        }
      }
    }

  }

}
