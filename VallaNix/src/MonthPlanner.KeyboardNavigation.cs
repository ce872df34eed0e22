/*
 * Handles mouse and keyboard interaction on the month grid of a planner canvas. It builds the day
 * cells and their header strips, turns mouse drags and arrow or paging keys into a selected date
 * range, moves between months, and selects or deletes planner items. Each cell is named by the
 * control's Name, then "RectangleCELL" or "RectangleCANV", then column, "X" and row. Most handlers
 * recover the grid position by removing the Name, cutting off the 13-character tag and splitting
 * the rest on 'X'. A mouse press sets startDragID, stopDragID and startKeyBID and turns on
 * _trackingMouseMove, mouse moves extend the range through SelectStartEnd, and release ends
 * tracking. Key handling reads startKeyBID as the cursor cell and calls UpdateSelection, NextMonth
 * or PreviousMonth, which rebuild the grid and reload bound data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Input;

namespace VallaNix
{
    public partial class MonthPlanner : Canvas, VallaNix.IPlanner
    {
        #region Drawing db cells 

        /// <summary>
        /// Builds the strip shown at the top of a day cell: a canvas 16 units high holding the
        /// label, placed by its left and top margin on the parent canvas. It gets the same three
        /// mouse handlers as the cell rectangle, so a press on the label also starts, extends or
        /// ends a selection.
        /// </summary>
        private System.Windows.Controls.Canvas MakeHeaderCanvas(string text, double width, double height, int iColumn, int iRow, Brush bTxtForeground, Brush bCBackground)
        {
            System.Windows.Controls.Canvas MyHeaderCell = new System.Windows.Controls.Canvas();
            MyHeaderCell.Background = bCBackground;
            System.Windows.Controls.TextBlock MyTextblock = new System.Windows.Controls.TextBlock();
            MyTextblock.Text = text;
            // The label uses the same column-X-row suffix as its cell, so it can be found by name
            // in the same way.
            SetNameProperty(MyTextblock, "TextBlockCELL" + iColumn + "X" + iRow);
            MyTextblock.Padding = new System.Windows.Thickness(2, 0, 0, 0);
            MyTextblock.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            MyTextblock.Foreground = bTxtForeground;
            // ZIndex 10 keeps the label above the cell rectangle, which MakeRectangle draws at
            // ZIndex 0.
            MyTextblock.SetValue(Canvas.ZIndexProperty, 10);
            MyTextblock.Height = 16;
            MyHeaderCell.Height = MyTextblock.Height;
            MyHeaderCell.Width = width;
            MyHeaderCell.Margin = new System.Windows.Thickness(1, 1, 1, 0);
            if (iColumn == 6)
            {
                MyHeaderCell.Margin = new System.Windows.Thickness(1, 1, 4, 0);
            }
            // This assignment sets the margin that is kept. Example with width 100 and height 80:
            // column 2, row 1 gives a left of 2*100+3 = 203 and a top of 81, while MakeRectangle
            // puts that cell's rectangle at 202, 80, so the strip sits one unit inside the cell's
            // corner.
            MyHeaderCell.Margin = new System.Windows.Thickness((iColumn * width) + (iColumn + 1), (iRow * height) + 1, 0,0);
            MyHeaderCell.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            MyHeaderCell.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            MyHeaderCell.Children.Add(MyTextblock);
			// "RectangleCANV" has the same 13 characters as "RectangleCELL", so the Substring(13)
			// parsing in the handlers works on either name.
			SetNameProperty(MyHeaderCell, "RectangleCANV" + iColumn + "X" + iRow);
			MyHeaderCell.MouseMove += new System.Windows.Input.MouseEventHandler(rect_MouseMove);
            MyHeaderCell.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(rect_MouseLeftButtonDown);
            MyHeaderCell.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(rect_MouseLeftButtonUp);
            dCanvasHeaderHeight = MyTextblock.Height;
            return MyHeaderCell;
        }

        /// <summary>
        /// Builds one day cell as a bordered rectangle made 2 units larger than its slot, so the
        /// borders of neighbouring cells overlap. Column c is placed at c*width + c, so each column
        /// steps width+1 to the right, while rows step by height with no extra gap.
        /// </summary>
        private System.Windows.Shapes.Rectangle MakeRectangle(double width, double height, int column, int row, Brush color)
        {
            System.Windows.Shapes.Rectangle MyDBCell = new System.Windows.Shapes.Rectangle();
            MyDBCell.Stroke = DayBorderBrush;
            MyDBCell.StrokeThickness = 1;
            MyDBCell.Width = width + 2;
            MyDBCell.Height = height + 2;
            MyDBCell.Margin = new System.Windows.Thickness((column * width) + column, (row * height), 0, 0);
            MyDBCell.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            MyDBCell.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			MyDBCell.Fill = color;
			MyDBCell.SetValue(Canvas.ZIndexProperty, 0);
			// The handlers read this registered name back to find the column and row of the cell
			// that was pressed or entered.
			SetNameProperty(MyDBCell, "RectangleCELL" + column + "X" + row);
			MyDBCell.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(rect_MouseLeftButtonDown);
            MyDBCell.MouseMove += new System.Windows.Input.MouseEventHandler(rect_MouseMove);
            MyDBCell.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(rect_MouseLeftButtonUp);
            // Records each drawn cell in liRectangles as column, row and brush text joined with no
            // separator.
            liRectangles.Add(column.ToString() + row.ToString() + color.ToString());
            return MyDBCell;
        }

        /// <summary>
        /// Underlaying mouseclick code
        /// </summary>

        void rect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag started in rect_MouseLeftButtonDown. With AutoCreateOnSelect, an item
            // is inserted for the sender on release.
            _trackingMouseMove = false;
            OnSelectionChanged(null);

            if (AutoCreateOnSelect)
            {
                InsertItem(sender);

            }
        }

        /// <summary>
        /// Underlaying mouseclick code
        /// </summary>

        void rect_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only while a left press on a cell is active, so plain hovering leaves the
            // selection alone.
            if (_trackingMouseMove)
            {
                FrameworkElement fe = sender as FrameworkElement;
                stopDragID = GetNameProperty(fe);
                stopDragID = stopDragID.Replace(this.Name, "");
                // Removes the Name and the 13-character tag. For example, "RectangleCELL4X2" gives
                // "4X2", which is column 4 and row 2.
                string date = stopDragID.Substring(13, stopDragID.Length - 13);
                string[] d = date.Split('X');
                int column = Int32.Parse(d[0]);
                int row = Int32.Parse(d[1]);
                // With SmallWeekend, column 5 is treated as a cell split into DayOne and DayTwo
                // halves. The pointer is hit-tested to find which half lies under it, because the
                // sender's own name only identifies the whole cell.
                if (SmallWeekend & column == 5)
                {
                    System.Windows.Shapes.Rectangle dvRect = new System.Windows.Shapes.Rectangle();
                    System.Windows.Controls.TextBlock dvDay = new System.Windows.Controls.TextBlock();
                    GetHitTest(new System.Windows.Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));
                    foreach (UIElement element in hitsResultList)
                    {
                        if (element.GetType().ToString().Equals("System.Windows.Shapes.Rectangle")) { }
                        else
                        {
                            // Hit elements whose names contain both "Day" and "Rectangle" are the
                            // half-cell strips. After the tag, their suffix has three parts:
                            // column, row, and DayOne or DayTwo.
                            if ((GetNameProperty(element as System.Windows.FrameworkElement).Contains("Day")) & (GetNameProperty(element as System.Windows.FrameworkElement).Contains("Rectangle")))
                            {
                                Canvas dayCanvas = (Canvas)fe.FindName(GetNameProperty(element as System.Windows.FrameworkElement));
                                dayCanvas.Background = SelectionBrush;
                                // Skips the Name and the 13-character tag, so the strip's
                                // registered name is expected to start with the control's Name.
                                string w = dayCanvas.Name.Substring(this.Name.Length + 13, dayCanvas.Name.Length - (this.Name.Length + 13));
                                string[] p = w.Split('X');
                                int wColumn = Int32.Parse(p[0]);
                                int wRow = Int32.Parse(p[1]);
                                string wDay = p[2];
                                if (wDay.Equals("DayTwo"))
                                {
                                    dvRect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + "RectangleCELL" + wColumn + "X" + wRow + "XDayTwo");
                                }
                                else
                                {
                                    dvRect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + "RectangleCELL" + wColumn + "X" + wRow + "XDayOne");
                                }
                            }
                        }
                    }

                    // The drag end becomes the half-cell rectangle under the pointer, and
                    // SelectStartEnd applies the range from startDragID up to it.
                    stopDragID = dvRect.Name;
                    SelectStartEnd(fe, dvRect.Name);
                    OnSelectionChanged(null);
                    return;
                }
                else
                {
                    // In the ordinary case the sender's own column and row give the cell, and its
                    // full registered name becomes the drag end.
                    System.Windows.Shapes.Rectangle rect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                    CheckNextMonth(rect);
                    stopDragID = GetNameProperty(fe);
                    SelectStartEnd(fe, stopDragID);
                    OnSelectionChanging(null);
                    // This runs when activeMonth is the month just before or after today's month
                    // and StartMonth is the current month. activeMonth is switched to now only for
                    // the FindAndColorToday call and then restored, so today's cell is marked
                    // while the rest of the planner still sees the displayed month.
                    if (ShowToday & ((activeMonth.Month == DateTime.Now.AddMonths(1).Month | (activeMonth.Month == DateTime.Now.AddMonths(-1).Month))))
                    {
                        if ((StartMonth.Month == DateTime.Now.Month))
                        {
                            DateTime dtTemp = activeMonth;
                            activeMonth = DateTime.Now;
                            FindAndColorToday(this);
                            activeMonth = dtTemp;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Underlaying mouseclick code
        /// </summary>

        void rect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a selection on a left press. ClickedInsideWeekend records whether the hit
            // test found a half-cell; if it did, the whole-cell path below is skipped.
            // IsItemInsert is set on every press.
            FrameworkElement fe = sender as FrameworkElement;
            ClickedInsideWeekend = false;
            IsItemInsert = true;
            if (fe != null)
            {
                if (SmallWeekend)
                {
                    GetHitTest(new System.Windows.Point(e.GetPosition(GetPositionElement).X, e.GetPosition(GetPositionElement).Y));
                    foreach (UIElement element in hitsResultList)
                    {
                        if ((GetNameProperty(element as System.Windows.FrameworkElement).Contains("Day")) & (GetNameProperty(element as System.Windows.FrameworkElement).Contains("Rectangle")))
                        {
                            System.Windows.Shapes.Rectangle rRect = new System.Windows.Shapes.Rectangle();
                            ClickedInsideWeekend = true;
                            // Clears earlier selection colouring before the half-cell is painted
                            // with SelectionBrush.
                            RecolorRectangles(this);
                            string date = GetNameProperty(element as System.Windows.FrameworkElement).Replace(this.Name, "");
                            date = date.Substring(13, date.Length - 13);
                            string[] d = date.Split('X');
                            string x = d[0];
                            string y = d[1];
                            string z = d[2];

                            // The third suffix part picks which of the two half-cell rectangles at
                            // that column and row is filled and focused.
                            if (z.Equals("DayTwo"))
                            {
                                rRect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + "RectangleCELL" + x + "X" + y + "XDayTwo");
                                rRect.Fill = SelectionBrush;
                                SetFocusIndicator(rRect);
                            }
                            else
                            {
                                rRect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + "RectangleCELL" + x + "X" + y + "XDayOne");
                                rRect.Fill = SelectionBrush;
                                SetFocusIndicator(rRect);
                            }
                            // The start date comes from the half-cell's name, and a DayTwo half is
                            // moved one day later by the AddDays(1) below.
                            SelectionStartDate = CalculateDate(rRect.Name, fe);
                            _trackingMouseMove = true;
                            startDragID = rRect.Name;
                            stopDragID = startDragID;
                            // startKeyBID keeps the full name, so keyboard navigation continues
                            // from the clicked cell.
                            startKeyBID = startDragID;
                            if (z.Equals("DayTwo")) { SelectionStartDate = SelectionStartDate.AddDays(1); }
                        }
                    }
                }
                // Whole-cell press: used always without SmallWeekend, and with it whenever no
                // half-cell was hit.
                if (!ClickedInsideWeekend)
                {
                    _trackingMouseMove = true;
                    startDragID = GetNameProperty(fe);
                    stopDragID = startDragID;
                    startKeyBID = startDragID;
                    // The prefix is removed only from startDragID. stopDragID and startKeyBID keep
                    // the full registered name.
                    startDragID = startDragID.Replace(this.Name, "");
                    string date = startDragID.Substring(13, startDragID.Length - 13);
                    string[] d = date.Split('X');
                    int column = Int32.Parse(d[0]);
                    int row = Int32.Parse(d[1]);
                    System.Windows.Shapes.Rectangle rect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + "RectangleCELL" + column + "X" + row);
                    Canvas canv = (Canvas)fe.FindName(this.Name + "RectangleCANV" + column + "X" + row);
                    // The header strip is made transparent so the selection brush on the rectangle
                    // beneath shows through.
                    canv.Background = new SolidColorBrush(Colors.Transparent);
                    rect.Fill = SelectionBrush;
                    CheckNextMonth(rect);
                    SelectionStartDate = CalculateDate(rect.Name, fe);
                    // A press selects a single day, so start and end dates are equal until the
                    // drag extends them.
                    SelectionEndDate = SelectionStartDate;
                    RecolorRectangles(this);
                    // stopDragID still equals the pressed cell here, so the range starts as that
                    // one cell.
                    SelectStartEnd(fe, stopDragID);
                }
            }
        }

        #endregion Drawing db cells

        #region Exposed Methods

        /// <summary>
        /// Shifts StartMonth back one month and rereads bound data, without the grid rebuild that
        /// PreviousMonth performs.
        /// </summary>
        private void hbPrevious_Click(object sender, RoutedEventArgs e)
        {
            StartMonth = StartMonth.AddMonths(-1);
            if (Databinding != null)
            {
                Databinding.Read();
            }
        }

        /// <summary>
        /// Moves the view one month back and rebuilds it. It clears the selection, the drag start,
        /// all children and the displayed items, then draws the grid for the new StartMonth. When a
        /// data binding exists, Items are cleared and reread with the UI disabled. Today is
        /// coloured only after EndUpdate, once the new cells exist.
        /// </summary>
        public void PreviousMonth()
        {
            BeginUpdate();
            StartMonth = StartMonth.AddMonths(-1);
            activeMonth = StartMonth;
            ResetSelection();
            this.Children.Clear();
            // With startDragID cleared, keyboard movement stays inactive until a cell is selected
            // again, which is why the key handlers call UpdateSelection right after changing
            // month.
            startDragID = null;
            DisplayList.Clear();

            DrawMonthPlanner();
            SetStartAndEndTime();
            if (Databinding != null)
            {
                DisableUI();
                Items.Clear();
                Databinding.Read();
                EnableUI();
                EndUpdate();
            }
            else
            {
                EndUpdate();
            }
            if (ShowToday) FindAndColorToday(this);
        }

        private void hbNext_Click(object sender, RoutedEventArgs e)
        {
            StartMonth = StartMonth.AddMonths(1);
            if (Databinding != null)
            {
                Databinding.Read();
            }
        }

        /// <summary>
        /// Same steps as PreviousMonth, but one month forward.
        /// </summary>
        public void NextMonth()
        {
            BeginUpdate();
            StartMonth = StartMonth.AddMonths(1);
            activeMonth = StartMonth;
            ResetSelection();
            this.Children.Clear();
            startDragID = null;
            DisplayList.Clear();

            DrawMonthPlanner();
            SetStartAndEndTime();

            if (Databinding != null)
            {
                DisableUI();
                Items.Clear();
                Databinding.Read();
                EnableUI();											  
                EndUpdate();
            }
            else
            {
                EndUpdate();
            }
            if (ShowToday) FindAndColorToday(this);
        }

        /// <summary>
        /// Makes the cell at Col, Row the single selected day and the keyboard cursor. Coordinates
        /// outside the drawn grid find no rectangle and leave the selection unchanged; the key
        /// handling relies on this when it asks for row -1 or row 6.
        /// </summary>
        private void UpdateSelection(int Col, int Row)
        {
            System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
            System.Windows.Controls.Canvas canv = new System.Windows.Controls.Canvas();
            rect = (System.Windows.Shapes.Rectangle)this.FindName(this.Name + "RectangleCELL" + Col + "X" + Row);
            if (rect != null)
            {
                SelectionStartDate = CalculateDate(rect.Name, this);
                SelectionEndDate = CalculateDate(rect.Name, this);
                RecolorRectangles(this);
                rect.Fill = SelectionBrush;
                SetFocusIndicator(rect);
                // A header strip is looked up for every cell that has a rectangle, and its
                // background is cleared so the selection fill shows.
                canv = (System.Windows.Controls.Canvas)this.FindName(this.Name + "RectangleCANV" + Col + "X" + Row);
                canv.Background = new SolidColorBrush(Colors.Transparent);
                startKeyBID = rect.Name;
                startDragID = rect.Name;
            }
        }

        /// <summary>
        /// Handles Arrow, Home, End, PageUp, PageDown and Insert. Without Shift, arrows move a
        /// single-cell selection; with Shift held, they extend it through CellSelectionChange.
        /// Nothing moves until a click or UpdateSelection has set startDragID, which a month change
        /// clears.
        /// </summary>
        private void MonthPlanner_KeyDown(object sender, KeyEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (!ShiftKeyDown)
            {
                if (startDragID != null && !startDragID.Equals(""))
                {
                    #region Non-Month-Boundary keyup, down, left & right

                    // startKeyBID holds the cursor cell's registered name. Removing the Name and
                    // the 13-character tag gives its column and row.
                    startKeyBID = startKeyBID.Replace(this.Name, "");
                    string date = startKeyBID.Substring(13, startKeyBID.Length - 13);
                    string[] d = date.Split('X');
                    int col = Int32.Parse(d[0]);
                    int row = Int32.Parse(d[1]);

                    System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                    System.Windows.Controls.Canvas canv = new System.Windows.Controls.Canvas();

                    // With days of neighbouring months shown, the grid is a full block of
                    // numberOfDays columns by six rows (rows 0 to 5), so only the edges of that
                    // block cause a month change.
                    if (ShowDaysAfterMonth & ShowDaysBeforeMonth)
                    {

                        if (e.Key == Key.Down)
                        {
                            if (CheckKeyMovement(col, row + 1)) { UpdateSelection(col, row + 1); }
                            else
                            {
                                // Leaving the bottom row goes to the next month and keeps the same
                                // column in row 0.
                                NextMonth(); UpdateSelection(col, 0);
                            }
                        }
                        if (e.Key == Key.Up)
                        {
                            if (CheckKeyMovement(col, row - 1)) { UpdateSelection(col, row - 1); }
                            else
                            {
                                // Leaving the top row goes to the previous month and keeps the
                                // same column in row 5.
                                PreviousMonth(); UpdateSelection(col, 5);
                            }
                        }
                        if (e.Key == Key.Left)
                        {
                            if (CheckKeyMovement(col - 1, row)) { UpdateSelection(col - 1, row); }
                            else
                            {
                                // At column 0 the cursor wraps to the last column of the row
                                // above. At row 0 that call asks for row -1, finds no cell and
                                // does nothing; the next line then goes to the previous month and
                                // selects its last column in row 5. With 7 columns, (0,3) goes to
                                // (6,2), and (0,0) goes to (6,5) of the previous month.
                                if (col - 1 == -1) { UpdateSelection(numberOfDays - 1, row - 1); }
                                if ((row == 0) & (col - 1 == -1)) { PreviousMonth(); UpdateSelection(numberOfDays - 1, 5); }
                            }
                        }
                        if (e.Key == Key.Right)
                        {
                            if (CheckKeyMovement(col + 1, row)) { UpdateSelection(col + 1, row); }
                            else
                            {
                                // Mirror of the left case: with 7 columns, (6,2) goes to (0,3). At
                                // (6,5), UpdateSelection(0,6) finds no cell, and the next line
                                // moves to the next month at (0,0).
                                if ((col + 1) == numberOfDays) { UpdateSelection(0, row + 1); }
                                if ((row == 5) & ((col + 1) == numberOfDays)) { NextMonth(); UpdateSelection(0, 0); }
                            }
                        }
                    }
                    #endregion Non-Month-Boundary keyup, down, left & right

                    #region Month-Boundary keyup, down, left & right

                    //*************************************************************************************
                    // ***********************************  Key DOWN UP LEFT RIGHT  *************************
                    //*************************************************************************************

                    else if (!ShowDaysAfterMonth & !ShowDaysBeforeMonth)
                    {
                        // With neighbouring days hidden, only cells from the month's first day to
                        // its last day are valid. Their cell names are parsed here for the
                        // boundary tests below.
                        string fDayOfMonth = firstDayOfMonthID.Replace(this.Name, "");
                        string lDayOfMonth = lastDayOfMonthID.Replace(this.Name, "");
                        string[] fd;
                        string[] ld;
                        string fdate = fDayOfMonth.Substring(13, fDayOfMonth.Length - 13);
                        fd = fdate.Split('X');
                        string ldate = lDayOfMonth.Substring(13, lDayOfMonth.Length - 13);
                        ld = ldate.Split('X');

                        int fdCol = Int32.Parse(fd[0]);
                        int fdRow = Int32.Parse(fd[1]);
                        int ldCol = Int32.Parse(ld[0]);
                        int ldRow = Int32.Parse(ld[1]);
                        if (e.Key == Key.Down)
                        {

                            if (CheckKeyMovementOutsideNotVisible(col, row + 1)) { UpdateSelection(col, row + 1); }
                            else
                            {
                                // firstDayOfMonthID is read again after NextMonth, so the
                                // selection lands on the first day of the newly drawn month rather
                                // than at the old fdCol and fdRow.
                                NextMonth();
                                string _fDayOfMonth = firstDayOfMonthID.Replace(this.Name, "");
                                string _fdate = _fDayOfMonth.Substring(13, _fDayOfMonth.Length - 13);
                                string[] _fd = _fdate.Split('X');
                                int fdCol1 = Int32.Parse(_fd[0]);
                                int fdRow1 = Int32.Parse(_fd[1]);
                                UpdateSelection(fdCol1, fdRow1);
                            }
                        }
                        if (e.Key == Key.Up)
                        {

                            if (CheckKeyMovementOutsideNotVisible(col, row - 1)) { UpdateSelection(col, row - 1); }
                            else
                            {
                                // Moving up from the first row goes to the last day of the
                                // previous month, read from lastDayOfMonthID after the redraw.
                                PreviousMonth();
                                string _lDayOfMonth = lastDayOfMonthID.Replace(this.Name, "");
                                string _ldate = _lDayOfMonth.Substring(13, _lDayOfMonth.Length - 13);
                                string[] _ld = _ldate.Split('X');
                                int ldCol1 = Int32.Parse(_ld[0]);
                                int ldRow1 = Int32.Parse(_ld[1]);
                                UpdateSelection(ldCol1, ldRow1);
                            }
                        }
                        if (e.Key == Key.Left)
                        {

                            if (CheckKeyMovementOutsideNotVisible((col - 1), row))
                            {
                                UpdateSelection((col - 1), row);
                            }
                            else
                            {
                                // Column 0 below the first day's row wraps to the last column of
                                // the row above. Moving left of the first day within its row goes
                                // to the last day of the previous month.
                                if ((col - 1 == -1) & (row > fdRow))
                                {
                                    UpdateSelection(numberOfDays - 1, row - 1);
                                }
                                if (((row == fdRow) & (col - 1) < fdCol))
                                {
                                    PreviousMonth();
                                    string _lDayOfMonth = lastDayOfMonthID.Replace(this.Name, "");
                                    string _ldate = _lDayOfMonth.Substring(13, _lDayOfMonth.Length - 13);
                                    string[] _ld = _ldate.Split('X');
                                    int ldCol1 = Int32.Parse(_ld[0]);
                                    int ldRow1 = Int32.Parse(_ld[1]);
                                    UpdateSelection(ldCol1, ldRow1);
                                }
                            }
                        }
                        if (e.Key == Key.Right)
                        {

                            if (CheckKeyMovementOutsideNotVisible(col + 1, row)) { UpdateSelection(col + 1, row); }
                            else
                            {
                                // Past the last column the cursor wraps to column 0 of the next
                                // row. Past the last day within its row, it goes to the first day
                                // of the next month.
                                if (col + 1 == numberOfDays) { UpdateSelection(0, row + 1); }
                                if ((row == ldRow) & (col + 1) > ldCol)
                                {
                                    NextMonth();
                                    string _fDayOfMonth = firstDayOfMonthID.Replace(this.Name, "");
                                    string _fdate = _fDayOfMonth.Substring(13, _fDayOfMonth.Length - 13);
                                    string[] _fd = _fdate.Split('X');
                                    int fdCol1 = Int32.Parse(_fd[0]);
                                    int fdRow1 = Int32.Parse(_fd[1]);
                                    UpdateSelection(fdCol1, fdRow1);
                                }
                            }
                        }
                    }
                    #endregion Month-Boundary keyup, down, left & right

                    #region Non Shift keydown

                    // Insert creates an item for the current selection.
                    if (e.Key == Key.Insert) { InsertItem(sender); }
                    // ShiftKeyDown stays set until MonthPlanner_KeyUp sees Shift released. It can
                    // only be set here once a cell is selected, because this block sits inside
                    // that check.
                    if ((e.Key == Key.LeftShift) | (e.Key == Key.RightShift)) { ShiftKeyDown = true; }

                    //*************************************************************************************
                    // ***********************************  Key END OR HOME OR PAGEDOWN OR PAGEUP  ************
                    //*************************************************************************************
                    if (e.Key == Key.End)
                    {
                        // End finds the month's last day by adding the Name prefix to
                        // lastDayOfMonthID. It then makes that day the single selection and
                        // keyboard cursor, using the same steps as UpdateSelection.
                        rect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + lastDayOfMonthID);

                        if (rect != null)
                        {
                            SelectionStartDate = CalculateDate(rect.Name, this);
                            SelectionEndDate = CalculateDate(rect.Name, this);
                            RecolorRectangles(this);
                            rect.Fill = SelectionBrush;
                            SetFocusIndicator(rect);
                            startKeyBID = rect.Name;
                            startDragID = rect.Name;
                        }
                    }
                    if (e.Key == Key.Home)
                    {
                        // Home does the same with the month's first day.
                        rect = (System.Windows.Shapes.Rectangle)fe.FindName(this.Name + firstDayOfMonthID);
                        if (rect != null)
                        {
                            SelectionStartDate = CalculateDate(rect.Name, this);
                            SelectionEndDate = SelectionStartDate;
                            RecolorRectangles(this);
                            rect.Fill = SelectionBrush;
                            SetFocusIndicator(rect);
                            startKeyBID = rect.Name;
                            startDragID = rect.Name;
                        }
                    }

                    // PageUp and PageDown change month and keep the column and row parsed before
                    // the change, but only when CheckKeyMovement accepts that position in the new
                    // grid.
                    if (e.Key == Key.PageUp)
                    {
                        PreviousMonth();
                        if (CheckKeyMovement(col, row)) { UpdateSelection(col, row); }
                    }
                    if (e.Key == Key.PageDown)
                    {
                        NextMonth();
                        if (CheckKeyMovement(col, row)) { UpdateSelection(col, row); }
                    }

                    #endregion Non Shift keydown
                }

            }

            #region Shift keydown

            // Also runs in the same call that set ShiftKeyDown above, so the Shift press itself
            // passes through here and only sets the flag again. Each movement key sets
            // IsItemInsert and extends the range through CellSelectionChange in the matching
            // Direction.
            if (ShiftKeyDown && startDragID != null && !startDragID.Equals(""))
            {
                if (e.Key == Key.Down) { IsItemInsert = true; CellSelectionChange(Direction.Down, sender); }
                if (e.Key == Key.Up) { IsItemInsert = true; CellSelectionChange(Direction.Up, sender); }
                if (e.Key == Key.Left) { IsItemInsert = true; CellSelectionChange(Direction.Left, sender); }
                if (e.Key == Key.Right) { IsItemInsert = true; CellSelectionChange(Direction.Right, sender); }
                if (e.Key == Key.Insert) { InsertItem(sender); }
                if ((e.Key == Key.LeftShift) | (e.Key == Key.RightShift)) { ShiftKeyDown = true; }
                if (e.Key == Key.End) { IsItemInsert = true; CellSelectionChange(Direction.End, sender); }
                if (e.Key == Key.Home) { IsItemInsert = true; CellSelectionChange(Direction.Home, sender); }
                if (e.Key == Key.PageUp) { IsItemInsert = true; CellSelectionChange(Direction.PageUp, sender); }
                if (e.Key == Key.PageDown) { IsItemInsert = true; CellSelectionChange(Direction.PageDown, sender); }
            }

            #endregion Shift keydown

            // Arrow keys are marked handled so WPF does not also use them to move keyboard focus
            // to another element.
            if ((e.Key == Key.Down) | (e.Key == Key.Up) | (e.Key == Key.Left) | (e.Key == Key.Right))
            {
                e.Handled = true;
            }
        }




        /// <summary>
        /// Tells whether (col, row) is a cell of the current month when neighbouring days are
        /// hidden, using the positions of the first and last day. Example with 7 columns, first day
        /// at (3,0) and last day at (1,4): (2,4) is after the last day, (2,0) is before the first
        /// day, row 5 is past the last row, and columns outside 0..6 or rows outside 0..5 are off
        /// the grid, so all of these return false; (0,1) returns true.
        /// </summary>
        private bool CheckKeyMovementOutsideNotVisible(int col, int row)
        {

            string fDayOfMonth = firstDayOfMonthID.Replace(this.Name, "");
            string lDayOfMonth = lastDayOfMonthID.Replace(this.Name, "");
            string[] fd;
            string[] ld;
            string fdate = fDayOfMonth.Substring(13, fDayOfMonth.Length - 13);
            fd = fdate.Split('X');
            string ldate = lDayOfMonth.Substring(13, lDayOfMonth.Length - 13);
            ld = ldate.Split('X');
            int fdCol = Int32.Parse(fd[0]);
            int fdRow = Int32.Parse(fd[1]);
            int ldCol = Int32.Parse(ld[0]);
            int ldRow = Int32.Parse(ld[1]);
            //movement in last row of last day date
            if ((col > ldCol) & (row >= ldRow)) { return false; }
            //movement in first row of first day
            if ((col < fdCol) & (row == fdRow)) { return false; }
            //row & col 
            if (row > ldRow) { return false; }

            if ((col > (numberOfDays - 1)) | (col < 0)) { return false; }
            if ((row > 5) | (row < 0)) { return false; }
            return true;
        }

        #region KeyUP and catching mouseevents

        /// <summary>
        /// Releasing Shift ends range extension. Delete passes the item at _selectedIndexDL to
        /// DeleteAnimation only when that index lies inside DisplayList, so an index outside that
        /// range makes Delete do nothing.
        /// </summary>
        private void MonthPlanner_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.LeftShift) | (e.Key == Key.RightShift))
            {
                ShiftKeyDown = false;
            }
            //*************************************************************************************
            // ***********************************  Key DELETE    *************************
            //*************************************************************************************
            if ((e.Key == Key.Delete) && (_selectedIndexDL >= 0 && (_selectedIndexDL < DisplayList.Count)))
            {
                PlannerItem plit = DisplayList[_selectedIndexDL];
                DeleteAnimation(plit);
            }
            // Arrow key releases are marked handled, matching MonthPlanner_KeyDown.
            if ((e.Key == Key.Down) | (e.Key == Key.Up) | (e.Key == Key.Left) | (e.Key == Key.Right))
            {
                e.Handled = true;
            }

        }

        private void pi_KeyUp(object sender, KeyEventArgs e)
        {

        }



        /// <summary>
        /// Selects a planner item on a left press, unless a delete, a resize on either side or a
        /// move is already being tracked. Every display piece sharing the item's Key is switched
        /// together, so those pieces highlight and return to normal as one.
        /// </summary>
        private void pi_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!isDeleteButtonDown && !isTrackingSizeLeft && !isTrackingSizeRight && !isTrackingMouse)
            {
                BeginUpdate();
                // The press position is stored, and the mouse is captured so mouse events keep
                // reaching this item while the button is held.
                beginX = e.GetPosition(GetPositionElement).X;
                beginY = e.GetPosition(GetPositionElement).Y;
                isTrackingMouse = false;

                FrameworkElement fe = sender as FrameworkElement;
                PlannerItem plitem = sender as PlannerItem;
                plitem.Focus();

                if (fe != null)
                {
                    fe.CaptureMouse();
                }
                if (fe != null)
                {
                    int index = DisplayList.IndexOf((PlannerItem)fe);

                    // Pressing the item that is already selected marks it for editing and keeps
                    // its selected look. Pressing another item first returns the old selection to
                    // normal.
                    if (_selectedIndexDL == index)
                    {
                        isItemEdit = true;
                    }
                    else
                    {
                        isItemEdit = false;
                    }

                    if ((_selectedIndexDL >= 0) && (_selectedIndexDL < DisplayList.Count))
                    {
                        PlannerItem item = DisplayList[_selectedIndexDL];
                        if (!isItemEdit)
                        {
                            item.GotoNormalState(true, true);
                        }
                        BeginUpdate();
                        foreach (PlannerItem pli in DisplayList)
                        {
                            if ((item.Key == pli.Key) & (!pli.Equals(item)))
                            {
                                pli.GotoNormalState(true, true);
                            }
                        }
                        StopUpdate();
                    }
                    // The new index is stored only after the old selection's pieces have been
                    // reset.
                    _selectedIndexDL = index;

                    foreach (PlannerItem pli in DisplayList)
                    {
                        if ((plitem.Key == pli.Key) & (!pli.Equals(plitem)))
                        {
                            pli.GoToSelectedState(true, true);
                        }
                    }
                    plitem.GoToSelectedState(true, true);
                    if (ItemSelected != null)
                    {
                        // The event carries the entry of Items at the same index as the pressed
                        // piece's position in DisplayList.
                        OnItemSelected(new MonthPlannerItemEventArgs(Items[index]));
                    }
                }

                StopUpdate();
            }
        }
        #endregion KeyUP and catching mouseevents
        #endregion Exposed methods
    }
}
