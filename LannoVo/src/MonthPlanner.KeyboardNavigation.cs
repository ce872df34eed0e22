/*
 * Handles keyboard and mouse input for the month planner: arrow, Home, End, PageUp and PageDown
 * keys move a single highlighted day cell, and with Shift held they go to MoveSelection to extend
 * a selection instead. Cell positions are read from cell names ending in two numbers separated by
 * 'X', a day index within the week and a week line. The handlers share the anchorName,
 * movingEndCellName, firstDayCellName and lastDayCellName cell names, and the isModifierHeld flag,
 * which a Shift press sets and the key-up handler clears. Clicking a planner item selects it
 * together with every displayed item that has the same Key, and clicking the already selected item
 * sets IsEditRequested.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

/// <summary>
/// Month planner to plan on month bases.
/// </summary>
namespace LannoVo
{
    /// <summary>
    /// Month planner to plan on month bases.
    /// </summary>
    public partial class MonthPlanner : Canvas, IPlanner
    {
        /// <summary>
        /// PreviewKeyDown Handler 
        /// </summary>
        private void MonthPlanner_KeyDown(object sender, KeyEventArgs e)
        {
            // fe is only used by End and Home, which look the target cell up by name through it.
            FrameworkElement fe = sender as FrameworkElement;

            // Plain navigation moves one highlighted day and sets both selection ends to it, so
            // nothing stays extended.
            if (isModifierHeld == false)
            {
                // A missing anchor, or the bare prefix with no coordinates, means no cell has been
                // chosen yet, so no key does anything.
                if (anchorName != null && !anchorName.Equals("PART_SlotTextBlock"))
                {
                    // movingEndCellName is rewritten from the control-prefixed name to the slot name
                    // form so both can be parsed the same way.
                    movingEndCellName = movingEndCellName.Replace(this.Name, "PART_SlotTextBlock");

                    // The first 13 characters are dropped and the rest is expected to hold two
                    // numbers joined by 'X'; int.Parse throws a FormatException if either part is
                    // not a number.
                    string s_areaVal = movingEndCellName.Substring(13, movingEndCellName.Length - 13);

                    string[] s_xy = s_areaVal.Split('X');

                    // row is the day index within the week (0 to columnCount - 1) and col is the
                    // week line (0 to 5), as the arrow keys below use them: Left and Right change
                    // row, Up and Down change col.
                    int row = int.Parse(s_xy[0]);
                    int col = int.Parse(s_xy[1]);
                    Rectangle rect = new Rectangle();

                    // With leading and trailing days shown, any cell of the six week lines can be
                    // a target, so moves check only IsValidCell. If just one of the two flags is
                    // true, neither branch runs and the arrow keys do not move the highlight.
                    if (ShowDaysAfterMonth == true && ShowDaysBeforeMonth == true)
                    {
                        if (e.Key == Key.Down)
                        {
                            if (IsValidCell(row, col + 1))
                            {
                                HighlightDay(row, col + 1);
                            }
                            else
                            {
                                NextMonth();
                                HighlightDay(row, 0);
                            }
                        }
                        if (e.Key == Key.Up)
                        {
                            if (IsValidCell(row, col - 1))
                            {
                                HighlightDay(row, col - 1);
                            }
                            else
                            {
                                PreviousMonth();
                                HighlightDay(row, 5);
                            }
                        }
                        if (e.Key == Key.Left)
                        {
                            if (IsValidCell(row - 1, col))
                            {
                                HighlightDay(row - 1, col);
                            }
                            else
                            {
                                // Left from day index 0 wraps to the last day index of the
                                // previous week line; with columnCount 7, (0,3) goes to (6,2).
                                // When col is 0 both ifs run in order, and the second one switches
                                // month and highlights (6,5) last.
                                if (row - 1 == -1)
                                {
                                    HighlightDay(columnCount - 1, col - 1);
                                }
                                if (col == 0 && row - 1 == -1)
                                {
                                    PreviousMonth();
                                    HighlightDay(columnCount - 1, 5);
                                }
                            }
                        }
                        if (e.Key == Key.Right)
                        {
                            if (IsValidCell(row + 1, col))
                            {
                                HighlightDay(row + 1, col);
                            }
                            else
                            {
                                if (row + 1 == columnCount)
                                {
                                    HighlightDay(0, col + 1);
                                }
                                if (col == 5 && row + 1 == columnCount)
                                {
                                    NextMonth();
                                    HighlightDay(0, 0);
                                }
                            }
                        }
                    }
                    else if ((ShowDaysAfterMonth == false) && (ShowDaysBeforeMonth == false))
                    {
                        // Without leading and trailing days, only the month's own days can be
                        // targets, so the first and last day cell names are parsed the same way to
                        // give the bounds that IsDayInRange and the wrap rules below check.
                        string startRectName = firstDayCellName.Replace(this.Name, "PART_SlotTextBlock");

                        string endRectName = lastDayCellName.Replace(this.Name, "PART_SlotTextBlock");

                        string startArea = startRectName.Substring(13, startRectName.Length - 13);

                        string[] s_startXY = startArea.Split('X');

                        string endArea = endRectName.Substring(13, endRectName.Length - 13);

                        string[] s_endXY = endArea.Split('X');

                        int startRow = int.Parse(s_startXY[0]), startCol = int.Parse(s_startXY[1]);
                        int endRow = int.Parse(s_endXY[0]), endCol = int.Parse(s_endXY[1]);

                        if (e.Key == Key.Down)
                        {
                            if (IsDayInRange(row, col + 1))
                            {
                                HighlightDay(row, col + 1);
                            }
                            else
                            {
                                // NextMonth changes the grid, so firstDayCellName is parsed again
                                // afterwards to find the new month's first day.
                                NextMonth();
                                string nextstartRectName = firstDayCellName.Replace(this.Name, "PART_SlotTextBlock");
                                string nextstartArea = nextstartRectName.Substring(13, nextstartRectName.Length - 13);
                                string[] nextstartXY = nextstartArea.Split('X');
                                int nextstartRow = int.Parse(nextstartXY[0]), nextstartCol = int.Parse(nextstartXY[1]);
                                HighlightDay(nextstartRow, nextstartCol);
                            }
                        }
                        if (e.Key == Key.Up)
                        {
                            if (IsDayInRange(row, col - 1))
                            {
                                HighlightDay(row, col - 1);
                            }
                            else
                            {
                                // PreviousMonth changes the grid, so lastDayCellName is parsed again
                                // afterwards to find that month's last day.
                                PreviousMonth();
                                string previousendRectName = lastDayCellName.Replace(this.Name, "PART_SlotTextBlock");
                                string previousendArea = previousendRectName.Substring(13, previousendRectName.Length - 13);
                                string[] previousendXY = previousendArea.Split('X');
                                int previousendRow = int.Parse(previousendXY[0]), previousendCol = int.Parse(previousendXY[1]);
                                HighlightDay(previousendRow, previousendCol);
                            }
                        }
                        if (e.Key == Key.Left)
                        {
                            if (IsDayInRange(row - 1, col))
                            {
                                HighlightDay(row - 1, col);
                            }
                            else
                            {
                                // Wrapping to the previous week line is only allowed when the
                                // current line comes after the first day's line.
                                if (row - 1 == -1 && col > startCol)
                                {
                                    HighlightDay(columnCount - 1, col - 1);
                                }
                                // Stepping left from the first day's line before the first day
                                // leaves the month and lands on the previous month's last day.
                                if (col == startCol && row - 1 < startRow)
                                {
                                    PreviousMonth();
                                    string previousendRectName = lastDayCellName.Replace(this.Name, "PART_SlotTextBlock");
                                    string previousendArea = previousendRectName.Substring(13, previousendRectName.Length - 13);
                                    string[] previousendXY = previousendArea.Split('X');
                                    int previousendRow = int.Parse(previousendXY[0]), previousendCol = int.Parse(previousendXY[1]);
                                    HighlightDay(previousendRow, previousendCol);
                                }
                            }
                        }
                        if (e.Key == Key.Right)
                        {
                            if (IsDayInRange(row + 1, col))
                            {
                                HighlightDay(row + 1, col);
                            }
                            else
                            {
                                if (row + 1 == columnCount)
                                {
                                    HighlightDay(0, col + 1);
                                }
                                // Stepping right past the last day on its week line leaves the
                                // month and lands on the next month's first day.
                                if (col == endCol && row + 1 > endRow)
                                {
                                    NextMonth();
                                    string nextstartRectName = firstDayCellName.Replace(this.Name, "PART_SlotTextBlock");
                                    string nextstartArea = nextstartRectName.Substring(13, nextstartRectName.Length - 13);
                                    string[] nextstartXY = nextstartArea.Split('X');
                                    int nextstartRow = int.Parse(nextstartXY[0]), nextstartCol = int.Parse(nextstartXY[1]);
                                    HighlightDay(nextstartRow, nextstartCol);
                                }
                            }
                        }
                    }

                    // Insert calls ApplyDataSource in both plain and Shift-held mode.
                    if (e.Key == Key.Insert)
                    {
                        ApplyDataSource(sender);
                    }

                    // Because the Shift-held block below is a separate if and not an else, it runs
                    // in this same call. With Shift as the key, only its Shift branch matches.
                    if (e.Key == Key.Shift)
                    {
                        isModifierHeld = true;
                    }

                    if (e.Key == Key.End)
                    {
                        // The End cell is looked up through fe by joining this.Name and
                        // lastDayCellName, and nothing happens if no element has that name.
                        rect = (Rectangle)fe.FindName(this.Name + lastDayCellName);

                        if (rect != null)
                        {
                            // Start and end are both set to the cell's date, so the visible range
                            // is that one day.
                            VisibleStartDate = GetCellDate(rect.Name, this);
                            VisibleEndDate = GetCellDate(rect.Name, this);
                            // ApplyCellStyles runs before the selection fill is set, so the fill
                            // is the last style written to this cell.
                            ApplyCellStyles(this);
                            rect.Fill = SelectionBrush;
                            SyncHighlight(rect);

                            // Setting the moving end and the anchor to the same cell starts any
                            // later Shift extension from here.
                            movingEndCellName = rect.Name;
                            anchorName = rect.Name;
                        }
                    }

                    // Home does the same for the cell named by firstDayCellName, collapsing the visible
                    // range to that single date.
                    if (e.Key == Key.Home)
                    {
                        rect = (Rectangle)fe.FindName(this.Name + firstDayCellName);
                        if (rect != null)
                        {
                            VisibleStartDate = GetCellDate(rect.Name, this);
                            VisibleEndDate = VisibleStartDate;
                            ApplyCellStyles(this);
                            rect.Fill = SelectionBrush;
                            SyncHighlight(rect);

                            movingEndCellName = rect.Name;
                            anchorName = rect.Name;
                        }
                    }

                    if (e.Key == Key.PageUp)
                    {
                        PreviousMonth();
                        // PageUp keeps the same grid position in the previous month; if
                        // IsValidCell rejects it, this code highlights nothing.
                        if (IsValidCell(row, col))
                        {
                            HighlightDay(row, col);
                        }
                    }

                    if (e.Key == Key.PageDown)
                    {
                        NextMonth();
                        if (IsValidCell(row, col))
                        {
                            HighlightDay(row, col);
                        }
                    }
                }
            }
            // In Shift-held mode each navigation key sets isKeyboardDragging before passing its
            // NavigationKey and the sender to MoveSelection, which extends the selection rather
            // than moving a single highlight.
            if (isModifierHeld == true)
            {
                if (anchorName != null && !anchorName.Equals("PART_SlotTextBlock"))
                {
                    #region Extending

                    if (e.Key == Key.Down)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.Down, sender);
                    }

                    if (e.Key == Key.Up)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.Up, sender);
                    }

                    if (e.Key == Key.Left)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.Left, sender);
                    }

                    if (e.Key == Key.Right)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.Right, sender);
                    }

                    if (e.Key == Key.Insert)
                    {
                        ApplyDataSource(sender);
                    }

                    if (e.Key == Key.Shift)
                    {
                        isModifierHeld = true;
                    }

                    // End, Home, PageUp and PageDown also extend the selection here rather than
                    // jumping.
                    if (e.Key == Key.End)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.End, sender);
                    }

                    if (e.Key == Key.Home)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.Home, sender);
                    }

                    if (e.Key == Key.PageUp)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.PageUp, sender);
                    }

                    if (e.Key == Key.PageDown)
                    {
                        isKeyboardDragging = true;
                        MoveSelection(NavigationKey.PageDown, sender);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns whether the grid cell (x = index within the week, y = week line) lies inside the
        /// month, between the firstDayCellName and lastDayCellName cells.
        /// </summary>
        private bool IsDayInRange(int x, int y)
        {
            // Same name parsing as in the key handler: the first and last day cells give
            // startRow/startCol and endRow/endCol.
            string startRectName = firstDayCellName.Replace(this.Name, "PART_SlotTextBlock");

            string endRectName = lastDayCellName.Replace(this.Name, "PART_SlotTextBlock");

            string startArea = startRectName.Substring(13, startRectName.Length - 13);

            string[] s_startXY = startArea.Split('X');

            string endArea = endRectName.Substring(13, endRectName.Length - 13);

            string[] s_endXY = endArea.Split('X');

            int startRow = int.Parse(s_startXY[0]), startCol = int.Parse(s_startXY[1]);
            int endRow = int.Parse(s_endXY[0]), endCol = int.Parse(s_endXY[1]);

            // Example with columnCount 7, first day at (3,0) and last day at (5,4): (6,4) fails
            // here, (2,0) fails the next check, (1,5) fails on y > endCol, and (1,2) passes every
            // check.
            if (x > endRow && y >= endCol)
            {
                return false;
            }

            if (x < startRow && y == startCol)
            {
                return false;
            }

            if (y > endCol)
            {
                return false;
            }

            // These plain bounds checks come after the month checks, so out-of-grid values can
            // also be rejected earlier.
            if (x > columnCount - 1 || x < 0)
            {
                return false;
            }

            if (y > 5 || y < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// PreviewKeyUp Handler 
        /// </summary>
        private void MonthPlanner_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing Shift ends extend mode, so the next arrow key moves a single highlight
            // again.
            if (e.Key == Key.Shift)
            {
                isModifierHeld = false;
            }

            // Delete acts on key release, and only when selectedIndex points into DisplayList; -1
            // or an out-of-range index is ignored.
            if (e.Key == Key.Delete && selectedIndex >= 0 && selectedIndex < DisplayList.Count)
            {
                PlannerItem pi = DisplayList[selectedIndex];
                DinamicOpacity(pi);
            }
        }

        private void pi_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void pi_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click is ignored while a delete-button press, a start or end resize, or another
            // press is in progress.
            if (IsDeleteButtonPressed == false && isResizingStart == false && isResizingEnd == false && IsPressed == false)
            {
                // This BeginUpdate is paired with the StopUpdate at the end of the block, and the
                // reset loop below nests its own pair inside it.
                BeginUpdate();
                // The click position is stored relative to positionReference as the last mouse
                // position.
                lastMouseX = e.GetPosition(positionReference).X;
                lastMouseY = e.GetPosition(positionReference).Y;

                IsPressed = false;

                FrameworkElement fe = sender as FrameworkElement;

                PlannerItem pi = sender as PlannerItem;

                pi.Focus();

                if (fe != null)
                {
                    // CaptureMouse keeps mouse events going to this item until capture is
                    // released, even when the pointer leaves it.
                    fe.CaptureMouse();
                }

                int index;
                PlannerItem pi1;
                if (fe != null)
                {
                    index = DisplayList.IndexOf((PlannerItem)fe);
                    // Clicking the item that is already selected requests an edit, and clicking
                    // any other item clears that request.
                    if (selectedIndex == index)
                    {
                        IsEditRequested = true;
                    }
                    else
                    {
                        IsEditRequested = false;
                    }
                    // This range check also covers -1, which means no item was selected before.
                    if (selectedIndex >= 0 && selectedIndex < DisplayList.Count)
                    {
                        //reset the previously selected item
                        pi1 = DisplayList[selectedIndex];
                        // When an edit is requested, the clicked item is the previous selection,
                        // so it is not reset to the normal state.
                        if (!IsEditRequested)
                            pi1.GotoNormalState(true, true);

                        BeginUpdate();
                        //reset the other items sharing its key
                        foreach (PlannerItem pli in DisplayList)
                        {
                            // Other displayed items with the same Key as the previous selection
                            // are reset too. On a repeat click they are the clicked item's
                            // siblings, and the next loop selects them again.
                            if (pi1.Key == pli.Key && !(pli == pi1))
                                pli.GotoNormalState(true, true);
                        }
                        StopUpdate();
                    }

                    // selectedIndex becomes the clicked item's DisplayList index, and IndexOf
                    // gives -1 if the item is not in the list.
                    selectedIndex = index;
                    //select the items sharing the key
                    foreach (PlannerItem pli in DisplayList)
                    {
                        if (pi.Key == pli.Key && !(pli == pi))
                            pli.GoToSelectedState(true, true);
                    }
                    pi.GoToSelectedState(true, true);
                    // Items is indexed with the DisplayList index, so the code relies on the two
                    // lists lining up by position.
                    if (itemSelectedHandler != null)
                        RaiseItemSelected(new MonthPlannerItemEventArgs(Items[index]));
                }
                StopUpdate();
            }
        }
    }
}
