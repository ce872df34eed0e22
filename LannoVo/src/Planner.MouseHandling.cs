/*
 * Turns mouse, keyboard and focus input on the planner canvas into cell selections, item
 * selection, item moves and resizes, and raises the public events that report them. The cell
 * handlers c_MouseLeftButtonDown, c_MouseMove and c_MouseLeftButtonUp share isDragging,
 * selectionStartCellName and the selectionStart/selectionEnd/selectionResource fields, and read
 * cell coordinates out of element names. The item press handlers set isMovingItem or one of the
 * isResizing flags and record lastPointerX/Y. item_MouseMove then moves or sizes the element by
 * the pointer delta, and Planner_MouseLeftButtonUp clears the move state. The delete-button and
 * recurrence-glyph handlers set press flags, and the cell, caption and item press handlers skip
 * any press made while those flags are set. Most visual changes are wrapped in
 * BeginUpdate/StopUpdate pairs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Browser;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

#region "Planner control"
namespace LannoVo
{
    /// <summary>
    /// implements the Planner UI element
    /// </summary>
    public partial class Planner : System.Windows.Controls.Canvas, IPlanner
    {
        /// <summary>
        /// Converts the item's StartPos or EndPos back into a time and shifts any recurrence
        /// pattern by the same amount, then writes the item to Databinding and raises ItemSized.
        /// starttime chooses which end is recomputed. silent skips re-selecting the item and
        /// raising ItemSelected, but ItemSized is still raised.
        /// </summary>
        private void CommitItemChange(PlannerItemEventArgs e, bool starttime, bool silent)
        {
            // Pairs with StopUpdate below. The Databinding write and the ItemSized raise happen
            // after StopUpdate.
            BeginUpdate();
            if (!silent)
            {
                SelectedIndex = this.Items.IndexOf(e.Item);
                if (itemSelectedHandler != null)
                {
                    RaiseItemSelected(new PlannerItemEventArgs(e.Item));
                }
            }

            // The old times are kept so the change can be applied to the first occurrence of the
            // recurrence. For example, if StartTime goes from 9:00 to 10:30, the 1.5-hour
            // difference is added to RecurrencyStartTimeFirst.
            DateTime ostime = e.Item.StartTime;
            DateTime oetime = e.Item.EndTime;

            // PosToTimeStamp gets one more than the stored position. Its last argument is false
            // when converting a start and true when converting an end.
            if (starttime)
                e.Item.StartTime = PosToTimeStamp(e.Item.StartPos + 1, e.Item.ResPos, null, false);
            else
                e.Item.EndTime = PosToTimeStamp(e.Item.EndPos + 1, e.Item.ResPos, null, true);

            // A non-empty Recurrency string marks a recurring item. An empty string skips all
            // recurrence bookkeeping.
            if (e.Item.Recurrency.Length > 0)
            {
                e.Item.RecurrencyStartTimeFirst = e.Item.RecurrencyStartTimeFirst.Add(e.Item.StartTime - ostime);
                e.Item.RecurrencyEndTimeFirst = e.Item.RecurrencyEndTimeFirst.Add(e.Item.EndTime - oetime);

                // The pattern is regenerated from the shifted first occurrence. MinTime and
                // MaxTime become the new recurrence range, and Compose rebuilds the Recurrency
                // string to match.
                PlanRecurr r = new PlanRecurr();
                r.StartTime = e.Item.RecurrencyStartTimeFirst;
                r.EndTime = e.Item.RecurrencyEndTimeFirst;
                r.Generate(e.Item.Recurrency);
                e.Item.RecurrencyStartTime = r.MinTime;
                e.Item.RecurrencyEndTime = r.MaxTime;
                e.Item.Recurrency = r.Compose();
            }

            StopUpdate();
            // Only items flagged DBItem are written back, and only when a Databinding is attached.
            if (Databinding != null)
            {
                if (e.Item.DBItem) Databinding.Update(e.Item);
            }


            // ItemSized receives the same event args this method was given.
            if (itemSizedHandler != null)
                this.itemSizedHandler(this, e);
        }        

        /// <summary>
        /// event generated when a planned item is edited
        /// </summary>
        public event EventHandler<PlannerItemOffsetEventArgs> ItemEditing
        {
            // Each public event stores its handlers in a private delegate field, and the matching
            // Raise method invokes that field only when it is non-null.
            add { itemEditingHandler += value; }
            remove { itemEditingHandler -= value; }
        }
        void RaiseItemEditing(PlannerItemOffsetEventArgs e)
        {
            if (itemEditingHandler != null)
            {
                itemEditingHandler(this, e);
            }
        }

        /// <summary>
        /// event that is triggerened after a planner item is edited
        /// </summary>
        public event EventHandler<PlannerItemEventArgs> ItemEdited
        {
            add { itemEditedHandler += value; }
            remove { itemEditedHandler -= value; }
        }
        /// <summary>
        /// Raising ItemEdited also ends any cell drag by clearing isDragging. When an edit mode is
        /// active, a DBItem is written to Databinding before the ItemEdited handlers run.
        /// </summary>
        void RaiseItemEdited(PlannerItemEventArgs e)
        {
            isDragging = false;
            if (Databinding != null && EditMode != EditModes.None)
            {
                if (e.Item.DBItem) Databinding.Update(e.Item);
            }

            if (itemEditedHandler != null)
            {
                itemEditedHandler(this, e);
            }
        }

        /// <summary>
        /// event that is triggerened after a planner item is retrieved
        /// </summary>
        public event EventHandler<PlannerItemEventArgs> ItemRetrieved
        {
            add { itemRetrievedHandler += value; }
            remove { itemRetrievedHandler -= value; }
        }

        /// <summary>
        /// event that is triggerened when the planner item is retrieved
        /// </summary>
        /// <param name="e">PlannerItemEventArgs</param>
        void RaiseItemRetrieved(PlannerItemEventArgs e)
        {
            if (itemRetrievedHandler != null)
            {
                itemRetrievedHandler(this, e);
            }
        }

        /// <summary>
        /// notify the Planner that the item is retrieved
        /// </summary>
        public void PlannerItemRetrieved(PlannerItem PlannerItem)
        {
            // Only wraps the item in event args and raises ItemRetrieved; the planner state is not
            // changed.
            RaiseItemRetrieved(new PlannerItemEventArgs(PlannerItem));
        }

        /// <summary>
        /// event that is triggerend when the planned items are retrieved
        /// </summary>
        public event EventHandler<EventArgs> ItemsRetrieved
        {
            // The host raises ItemsRetrieved through PlannerItemsRetrieved once its own load has
            // finished.
            add { itemsRetrievedHandler += value; }
            remove { itemsRetrievedHandler -= value; }
        }

        /// <summary>
        /// event that is triggerened when the planner items are retrieved
        /// </summary>
        /// <param name="e">EventsArg</param>
        void RaiseItemsRetrieved(EventArgs e)
        {
            if (itemsRetrievedHandler != null)
            {
                itemsRetrievedHandler(this, e);
            }
        }

        /// <summary>
        /// notify the planner that the planner items are retrieved
        /// </summary>
        public void PlannerItemsRetrieved()
        {
            // Raises ItemsRetrieved with an empty EventArgs, so handlers get no data with it.
            RaiseItemsRetrieved(new EventArgs());
        }

        /// <summary>
        /// event that is triggerened when the planner is refreshed
        /// </summary>
        public event EventHandler<EventArgs> Refreshed
        {
            add { refreshHandler += value; }
            remove { refreshHandler -= value; }
        }
        void RaiseRefreshed(EventArgs e)
        {
            if (refreshHandler != null)
            {
                refreshHandler(this, e);
            }
        }

        /// <summary>
        /// event that is triggerened when the selection is about to change
        /// </summary>
        public event EventHandler<EventArgs> SelectionChanging
        {
            // SelectionChanging fires while the selection is still being dragged out, and
            // SelectionChanged fires on release.
            add { selectionChangingHandler += value; }
            remove { selectionChangingHandler -= value; }
        }

        /// <summary>
        /// event that is triggerened when the selection is changing
        /// </summary>
        void RaiseSelectionChanging(EventArgs e)
        {
            // RaiseSelectionChanging is called only from c_MouseMove, and only when the selection
            // fields actually changed.
            if (selectionChangingHandler != null)
            {
                selectionChangingHandler(this, e);
            }

        }

        /// <summary>
        /// event that is triggerened when the selection has changed
        /// </summary>
        public event EventHandler<EventArgs> SelectionChanged
        {
            add { selectionChangedHandler += value; }
            remove { selectionChangedHandler -= value; }
        }

        /// <summary>
        /// event that is triggerened when the selection has changed
        /// </summary>
        void RaiseSelectionChanged(EventArgs e)
        {
            // RaiseSelectionChanged is called from c_MouseLeftButtonUp, and likewise only on a
            // real change.
            if (selectionChangedHandler != null)
            {
                selectionChangedHandler(this, e);
            }

        }

        #region Support routines
        #region Events procedures
        /// <summary>
        /// On each timer tick, asks Databinding.IsDirty when both a Databinding and an ItemsSource
        /// are set. The result is not used here.
        /// </summary>
        void checkIfDirtyTimer_Tick(object sender, EventArgs e)
        {
            if (null != Databinding && null != ItemsSource)
            {
                this.Databinding.IsDirty(); 
            }
        }

        /// <summary>
        /// A press and a release on the same element together count as a recurrence click. The
        /// isRecurrenceGlyphPressed flag set here is cleared on release.
        /// </summary>
        void rtb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While this flag is set, c_MouseLeftButtonDown, caption_MouseLeftButtonDown and
            // item_MouseLeftButtonDown ignore presses.
            isRecurrenceGlyphPressed = true;
        }

        void rtb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // A release counts only when the press flag is set. A release that follows a press
            // elsewhere does nothing.
            if (isRecurrenceGlyphPressed)
            {
                isRecurrenceGlyphPressed = false;
                FrameworkElement ev = sender as FrameworkElement;
                if (ev != null)
                {
                    // The sender is cast directly to PlannerItem, and its index is used to fetch
                    // it back from Items for the event args.
                    int index = this.Items.IndexOf((PlannerItem)ev);
                    if (itemRecurrencyClickHandler != null)
                    {
                        RaiseItemRecurrencyClick(new PlannerItemEventArgs(this.Items[index]));
                    }

                }

            }
        }

        void ed_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// A click on the planner itself while the editor is open moves focus away from the editor.
        /// It closes the editor unless the press was a second click on the already selected item,
        /// which sets isReclickOnSelectedItem.
        /// </summary>
        void Planner_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // When the UI is disabled, presses on the planner are ignored entirely.
            if (isUIEnabled)
            {
                BeginUpdate();
                // The control named Name + "control" is cast directly and given focus, which moves
                // focus off an open editor.
                ContentControl control = (ContentControl)this.FindName(Name + "control");
                control.Focus();
                // All three fields being -1 means there is no selection. In that case the cursor
                // is placed at cell 0,0, and MoveSelection(None) redraws it there without moving.
                if (selectionStart == -1 && selectionEnd == -1 && selectionResource == -1)
                {
                    selectionStart = 0;
                    selectionEnd = 0;
                    selectionResource = 0;
                    MoveSelection(Planner.CursorDirection.None);
                }

                // EndEditing runs unless the last item press set isReclickOnSelectedItem.
                if (!isReclickOnSelectedItem)
                {
                    EndEditing();
                }
                StopUpdate();
            }


        }

        /// <summary>
        /// Ends an item move. Mouse capture is released on both the active item and the sender, and
        /// isDragging, isMovingItem, activeItem and itemWasMoved are cleared.
        /// </summary>
        void Planner_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (activeItem != null)
            {
                activeItem.ReleaseMouseCapture();
            }

            isDragging = false;

            isMovingItem = false;
            activeItem = null;
            itemWasMoved = false;
            FrameworkElement item = sender as FrameworkElement;
            if (item != null)
            {
                item.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Unlike the press handler, which needs all three fields at -1, this resets all three to 0
        /// when any one of them is -1. MoveSelection(None) then redraws the cursor in place.
        /// </summary>
        void Planner_GotFocus(object sender, RoutedEventArgs e)
        {
            hasFocus = true;

            if (selectionStart == -1 || selectionEnd == -1 || selectionResource == -1)
            {
                selectionStart = 0;
                selectionEnd = 0;
                selectionResource = 0;
            }

            MoveSelection(CursorDirection.None);
        }

        void Planner_LostFocus(object sender, RoutedEventArgs e)
        {
            // hasFocus is cleared before DisplaySelectedCell runs, so the redraw sees the
            // unfocused state.
            hasFocus = false;
            DisplaySelectedCell();
        }

        /// <summary>
        /// Starts a drag selection on a cell. It clears earlier highlights, records the pointer
        /// relative to headerElement, sets isDragging and marks the pressed cell as both start and
        /// end.
        /// </summary>
        void c_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResetCellFills(true);
            // Presses on the delete button or recurrence glyph also reach this handler, and the
            // flags keep them from starting a selection.
            if (!isDeleteButtonPressed && !isRecurrenceGlyphPressed)
            {
                lastPointerX = e.GetPosition(headerElement).X;
                lastPointerY = e.GetPosition(headerElement).Y;
                isDragging = true;

                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    selectionStartCellName = "cellselect" + GetElementName(element);
                    // The highlight rectangle is looked up under base.Name plus the stored cell
                    // name and cast directly.
                    Rectangle cellSelect = (Rectangle)element.FindName(base.Name + selectionStartCellName);
                    cellSelect.Fill = SelectionBrush;
                    // The first 13 characters of selectionStartCellName are skipped, and the rest is split on
                    // 'X' into the column and row numbers.
                    string s1 = selectionStartCellName.Substring(13, selectionStartCellName.Length - 13);
                    string[] s2 = s1.Split('X');
                    // For example, a remainder of "3X5" splits into "3" and "5", giving orgX 3 and
                    // orgY 5.
                    int orgX = int.Parse(s2[0].Replace("row", ""));
                    int orgY = int.Parse(s2[1].Replace("row", ""));

                    if (cellClickHandler != null)
                    {
                        // CellEventArgs gets the row value first and the column value second.
                        RaiseCellClick(new CellEventArgs(orgY, orgX));
                    }

                    // In vertical mode the row is the position along the time axis and the column
                    // is the resource. Horizontal mode swaps the two, so selectionStart and
                    // selectionEnd always run along time.
                    if (selectionMode == SelectionMode.Vertical)
                    {
                        // Start and end are set to the same value, so a plain click selects a
                        // single cell.
                        selectionStart = orgY;
                        selectionEnd = orgY;
                        selectionResource = orgX;
                    }
                    else
                    {
                        selectionStart = orgX;
                        selectionEnd = orgX;
                        selectionResource = orgY;
                    }

                }
            }
        }

        /// <summary>
        /// While a cell drag is active, clears every highlight, repaints the range from the start
        /// cell to the cell under the pointer, and schedules an auto-scroll near the viewport
        /// edges. SelectionChanging is raised when the selection fields change.
        /// </summary>
        void c_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                FrameworkElement sourceElement = sender as FrameworkElement;
                if (sourceElement != null)
                {
                    // Both loops include rowCount and columnCount themselves. Names that match no
                    // rectangle are skipped by the null check.
                    for (int ai = 0; ai <= rowCount; ai++)
                    {
                        for (int bi = 0; bi <= columnCount; bi++)
                        {
                            Rectangle cellSelect = (Rectangle)this.FindName(Name + "cellselect" + "row" + bi.ToString() + "X" + ai.ToString());
                            if (cellSelect != null) cellSelect.Fill = new SolidColorBrush(Colors.Transparent);
                        }
                    }

                    string endcell = GetElementName(sourceElement);
                    // Without MultiCellSelect, the end cell name is built from the start cell
                    // name, so the painted range collapses to the start cell.
                    if (!MultiCellSelect)
                        endcell = selectionStartCellName.Replace("cellselect", "cellseltop");
                    string s1 = selectionStartCellName.Substring(13, selectionStartCellName.Length - 13);
                    string[] s2 = s1.Split('X');
                    // The end cell name drops its first 4 characters before being split on 'X'.
                    string[] s3 = endcell.Substring(4, endcell.Length - 4).Split('X');
                    int orgX = int.Parse(s2[0].Replace("ROW", ""));
                    int orgY = int.Parse(s2[1].Replace("ROW", ""));
                    int destX = int.Parse(s3[0].Replace("ROW", ""));
                    int destY = int.Parse(s3[1].Replace("ROW", ""));
                    // Vertical mode pins the column to the start column, so only the row range
                    // varies.
                    if (this.Mode == SelectionMode.Vertical)
                    {
                        destX = orgX;
                        int destY2 = destY;

                        ScrollBar vBar = this.FindName(Name + "VerticalScroller") as ScrollBar;
                        if (null != vBar && MultiCellSelect)
                        {
                            // If the row two past the pointer row reaches the bottom of the
                            // viewport, the target offset is one row lower. If the row above the
                            // pointer is at or above the top, it is one row higher. Example: with
                            // RowHeight 20, ViewportSize 400, offset 0 and destY2 18, 20*20 = 400
                            // >= 400, so the target becomes 20.
                            if ((destY2 + 2) * RowHeight >= vBar.ViewportSize + scrollOffsetVertical)
                            {
                                scrollOffset = scrollOffsetVertical + RowHeight;
                                // Any pending timer is stopped and a new 200 ms timer is started.
                                // A stream of moves keeps postponing the scroll, and only the
                                // latest scrollOffset is applied.
                                if (selectionScrollTimer != null)
                                    selectionScrollTimer.Stop();
                                selectionScrollTimer = null;
                                selectionScrollTimer = new DispatcherTimer();
                                selectionScrollTimer.Interval = TimeSpan.FromMilliseconds(200);
                                selectionScrollTimer.Tick += new EventHandler(selectionScrollTimer_Tick);
                                selectionScrollTimer.Start();

                            }
                            else if ((destY2 - 1) * RowHeight <= scrollOffsetVertical)
                            {
                                scrollOffset = scrollOffsetVertical - RowHeight;
                                if (selectionScrollTimer != null)
                                    selectionScrollTimer.Stop();
                                selectionScrollTimer = null;
                                selectionScrollTimer = new DispatcherTimer();
                                selectionScrollTimer.Interval = TimeSpan.FromMilliseconds(200);
                                selectionScrollTimer.Tick += new EventHandler(selectionScrollTimer_Tick);
                                selectionScrollTimer.Start();
                            }
                        }

                        // The two ends are swapped so the painting loop always runs from the lower
                        // row to the higher one.
                        if (destY < orgY)
                        {
                            int x = orgY;
                            orgY = destY;
                            destY = x;
                        }

                        for (int v = orgY; v <= destY; v++)
                        {
                            Rectangle rc = (Rectangle)this.FindName(Name + "cellselectrowX" + destX.ToString() + "X" + v.ToString());
                            if (rc != null) rc.Fill = selectionBrush;
                        }

                    }
                    else
                    {
                        // Horizontal mode pins the row, so only the column range varies.
                        destY = orgY;

                        if (destX < orgX)
                        {
                            int x = orgX;
                            orgX = destX;
                            destX = x;
                        }

                        for (int v = orgX; v <= destX; v++)
                        {
                            Rectangle rc = (Rectangle)this.FindName(Name + "cellselectrowX" + v.ToString() + "X" + destY.ToString());
                            if (rc != null) rc.Fill = selectionBrush;
                        }
                    }

                    // The previous values are kept so SelectionChanging fires only on an actual
                    // change, not on every mouse move within one cell.
                    int oldSelectionStart = selectionStart;
                    int oldSelectionEnd = selectionEnd;
                    int oldSelectionResource = selectionResource;

                    if (selectionMode == SelectionMode.Vertical)
                    {
                        selectionStart = orgY;
                        if (MultiCellSelect)
                            selectionEnd = destY;
                        else
                            selectionEnd = orgY;
                        selectionResource = orgX;
                    }
                    else
                    {
                        selectionStart = orgX;
                        if (MultiCellSelect)
                            selectionEnd = destX;
                        else
                            selectionEnd = orgX;
                        selectionResource = orgY;
                    }

                    if (oldSelectionStart != selectionStart || oldSelectionEnd != selectionEnd ||
                        oldSelectionResource != selectionResource)
                        RaiseSelectionChanging(new EventArgs());


                }
            }
        }

        /// <summary>
        /// Finishes a cell drag. It recomputes the range from the start cell and the release cell,
        /// puts the ends in order, stores and draws the selection, raises SelectionChanged if it
        /// changed, and can auto-create an item.
        /// </summary>
        void c_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            FrameworkElement sourceElement = sender as FrameworkElement;
            // A null start name means no cell press started this drag. The release then only
            // clears isDragging.
            if (sourceElement != null && selectionStartCellName != null)
            {
                string endcell = GetElementName(sourceElement);


                string s1 = selectionStartCellName.Substring(13, selectionStartCellName.Length - 13);
                string[] s2 = s1.Split('X');
                string[] s3 = endcell.Substring(4, endcell.Length - 4).Split('X');
                int orgX = int.Parse(s2[0].Replace("row", ""));
                int orgY = int.Parse(s2[1].Replace("row", ""));
                int destX = int.Parse(s3[0].Replace("row", ""));
                int destY = int.Parse(s3[1].Replace("row", ""));

                // Without multi-cell select, the release cell is the start cell, as the move
                // handler paints it.
                if (!MultiCellSelect)
                {
                    destX = orgX;
                    destY = orgY;
                }

                // One axis is pinned to the start cell, as during the move, so the stored
                // selection matches what was painted.
                if (selectionMode == SelectionMode.Vertical)
                {
                    destX = orgX;
                }
                else
                {
                    destY = orgY;
                }

                // Both axes are ordered so the start is never after the end, whichever direction
                // the drag went.
                if (destY < orgY)
                {
                    int x = destY;
                    destY = orgY;
                    orgY = x;
                }
                if (destX < orgX)
                {
                    int x = destX;
                    destX = orgX;
                    orgX = x;
                }

                int oldSelectionStart = selectionStart;
                int oldSelectionEnd = selectionEnd;
                int oldSelectionResource = selectionResource;

                if (selectionMode == SelectionMode.Vertical)
                {
                    selectionStart = orgY;
                    if (MultiCellSelect)
                        selectionEnd = destY;
                    else
                        selectionEnd = orgY;
                    // After pinning and ordering, destX equals orgX in vertical mode, so the
                    // resource is the start column.
                    selectionResource = destX;
                }
                else
                {
                    selectionStart = orgX;
                    if (MultiCellSelect)
                        selectionEnd = destX;
                    else
                        selectionEnd = orgX;
                    selectionResource = destY;
                }

                DisplaySelectedCell();

                if (oldSelectionStart != selectionStart || oldSelectionEnd != selectionEnd ||
                    oldSelectionResource != selectionResource)
                    RaiseSelectionChanged(new EventArgs());

                // ProcessAutoInsertDelete(true) runs after every release on a cell while
                // AutoCreateOnSelect is set, even when the selection did not change.
                if (AutoCreateOnSelect)
                    ProcessAutoInsertDelete(true);
            }
        }

        /// <summary>
        /// The key checks are independent ifs. Shift and Ctrl set flags that Planner_KeyUp clears,
        /// Escape clears cell highlights, and the arrow keys move the selection cursor.
        /// </summary>
        void Planner_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Shift)
            {
                extendingSelection = true;
            }

            if (e.Key == Key.Ctrl)
            {
                isCtrlDown = true;
            }

            if (e.Key == Key.Escape)
            {
                ResetCellFills(true);
            }

            if (e.Key == Key.Down)
                MoveSelection(CursorDirection.Down);

            if (e.Key == Key.Up)
                MoveSelection(CursorDirection.Up);

            if (e.Key == Key.Left)
                MoveSelection(CursorDirection.Left);

            if (e.Key == Key.Right)
                MoveSelection(CursorDirection.Right);

        }

        void Planner_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Shift)
                extendingSelection = false;

            if (e.Key == Key.Ctrl)
            {
                isCtrlDown = false;
            }

            // Delete acts only while no item is being edited. It clears the cell selection first,
            // so the cursor shows no cell afterwards.
            if (e.Key == Key.Delete && EditIndex < 0)
            {
                selectionStart = -1;
                selectionEnd = -1;
                selectionResource = -1;
                if (MultiSelect)
                {
                    // The selected items are collected into a separate list first, so Items is not
                    // being enumerated while DeleteItemWithConfirmation runs on each one.
                    List<PlannerItem> itms = new List<PlannerItem>();
                    foreach (PlannerItem item in Items)
                    {
                        if (item.Selected) itms.Add(item);
                    }
                    foreach (PlannerItem item in itms)
                    {
                        DeleteItemWithConfirmation(item);
                    }
                }
                else
                {
                    // The bounds check makes Delete do nothing when SelectedIndex is -1 or past
                    // the end of Items.
                    if (this.SelectedIndex >= 0 && this.SelectedIndex < Items.Count)
                    {
                        DeleteItemWithConfirmation(Items[this.SelectedIndex]);
                    }
                }
            }

            // Insert calls ProcessAutoInsertDelete with false, while a cell release with
            // AutoCreateOnSelect passes true.
            if (e.Key == Key.Insert)
                ProcessAutoInsertDelete(false);

            if (e.Key == Key.F2 || e.Key == Key.Enter)
            {
                // F2 and Enter copy SelectedIndex into EditIndex before BeginEditing, so editing
                // opens on the selected item.
                this.EditIndex = this.SelectedIndex;
                BeginEditing();
            }
 
        }

        /// <summary>
        /// A one-shot tick: the timer stops itself and applies the scrollOffset that c_MouseMove
        /// stored last. Clearing t affects only the local variable.
        /// </summary>
        void selectionScrollTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer t = sender as DispatcherTimer;
            t.Stop();
            t = null;
            SetScrollPositionVertical(scrollOffset);
        }

        /// <summary>
        /// Shared by the four edge handles. It records the pointer relative to headerElement, as
        /// item_MouseMove does, and captures the mouse so moves keep arriving when the pointer
        /// leaves the handle.
        /// </summary>
        void dragger_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lastPointerX = e.GetPosition(headerElement).X;
            lastPointerY = e.GetPosition(headerElement).Y;
            FrameworkElement s = sender as FrameworkElement;
            if (s != null)
            {
                s.CaptureMouse();
            }
        }

        void draggerTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each edge handler sets its own resize flag before the shared press logic.
            // item_MouseMove reads these flags to choose what to change.
            isResizingTop = true;
            dragger_MouseLeftButtonDown(sender, e);
        }

        void draggerBottom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isResizingBottom = true;
            dragger_MouseLeftButtonDown(sender, e);
        }

        void draggerLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isResizingLeft = true;
            dragger_MouseLeftButtonDown(sender, e);
        }

        void draggerRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isResizingRight = true;
            dragger_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Deletes only when the press flag was set by delb_MouseLeftButtonDown. The sender is cast
        /// to PlannerItem, and it is deleted only when its Name contains "item". The flag is
        /// cleared whether or not a deletion happened.
        /// </summary>
        void delb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDeleteButtonPressed)
            {
                FrameworkElement source = sender as FrameworkElement;
                PlannerItem itm = (PlannerItem)source;
                string name = (string)itm.GetValue(FrameworkElement.NameProperty);
                if (name.Contains("item"))
                {
                    DeleteItemWithConfirmation(itm);
                }
            }
            isDeleteButtonPressed = false;

        }

        void delb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag makes the cell, caption and item press handlers skip this press, and it
            // lets the release handler confirm the press began on the delete button.
            isDeleteButtonPressed = true;
        }

        /// <summary>
        /// A press on an item's caption starts a move by setting isMovingItem and isFirstMoveStep
        /// and capturing the mouse. Background items can be moved this way but are not selected,
        /// and no caption or selection events are raised for them.
        /// </summary>
        void caption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            ResetCellFills(true);
            // Ignored while any delete, glyph or resize press is in progress, so those gestures
            // are not turned into moves.
            if (!isDeleteButtonPressed && !isRecurrenceGlyphPressed && !isResizingTop && !isResizingBottom && !isResizingLeft && !isResizingRight)
            {
                BeginUpdate();
                lastPointerX = e.GetPosition(headerElement).X;
                lastPointerY = e.GetPosition(headerElement).Y;
                isMovingItem = true;
                // isFirstMoveStep marks the first move of this drag, and that first move subtracts
                // the clip margins once.
                isFirstMoveStep = true;
                FrameworkElement s = sender as FrameworkElement;
                if (s != null)
                {
                    s.CaptureMouse();
                }

                if (s != null)
                {
                    PlannerItem ss = (PlannerItem)s;
                    if (!ss.BackgroundItem)
                    {

                        int idx = Items.IndexOf(ss);
                        SelectedIndex = idx;
                        if (itemCaptionClickHandler != null)
                        {
                            // ItemCaptionClick is raised before ItemSelected, after SelectedIndex
                            // has already changed.
                            RaiseItemCaptionClick(new PlannerItemEventArgs(ss));
                        }

                        if (itemSelectedHandler != null)
                        {
                            RaiseItemSelected(new PlannerItemEventArgs(ss));
                        }
                    }
                }
                StopUpdate();
            }
        }

        /// <summary>
        /// Selects the pressed item and captures the mouse without starting a move. It is skipped
        /// entirely while a move or any other press gesture is under way.
        /// </summary>
        void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResetCellFills(true);

            // A body press selects the item but does not start a move, because isMovingItem stays
            // false. Pressing the item that is already selected sets isReclickOnSelectedItem, which keeps the
            // editor open.
            if (!isDeleteButtonPressed && !isRecurrenceGlyphPressed && !isResizingTop && !isResizingBottom && !isResizingLeft && !isResizingRight && !isMovingItem)
            {
                BeginUpdate();
                lastPointerX = e.GetPosition(headerElement).X;
                lastPointerY = e.GetPosition(headerElement).Y;
                isMovingItem = false;
                isFirstMoveStep = true;
                FrameworkElement s = sender as FrameworkElement;
                if (s != null)
                {
                    s.CaptureMouse();
                }

                if (s != null)
                {
                    PlannerItem ss = (PlannerItem)s;
                    if (!ss.BackgroundItem)
                    {
                        int idx = Items.IndexOf(ss);
                        // The comparison must happen before SelectedIndex is reassigned.
                        // Afterwards it would always match.
                        if (SelectedIndex == idx)
                        {
                            isReclickOnSelectedItem = true;

                        }
                        else
                            isReclickOnSelectedItem = false;
                        SelectedIndex = idx;
                        if (itemSelectedHandler != null)
                        {
                            RaiseItemSelected(new PlannerItemEventArgs(Items[idx]));
                        }
                    }
                }

                StopUpdate();
            }
        }


        /// <summary>
        /// Applies the pointer movement since the last event to the captured item. Each branch
        /// updates lastPointerX/Y, so every delta is incremental. The branches are separate ifs, so
        /// more than one can apply in a single event.
        /// </summary>
        void item_MouseMove(object sender, MouseEventArgs e)
        {
            Point pos = e.GetPosition(headerElement);
            double curX = pos.X;
            double curY = pos.Y;
            if (isResizingRight || isResizingBottom || isResizingTop || isResizingLeft || isMovingItem)
            {
                BeginUpdate();
                FrameworkElement fe = sender as FrameworkElement;
                if (isResizingRight)
                {
                    if (fe != null)
                    {
                        // Each kind of drag raises ZIndex to keep the item above its neighbours,
                        // and opacity drops to 0.4 while it is dragged.
                        fe.SetValue(Canvas.ZIndexProperty, 99999);
                        // The width grows by the horizontal delta and never falls below
                        // DefaultCellWidth. Example: width 100, pointer from 250 to 230 gives 80,
                        // which becomes 90 if DefaultCellWidth is 90.
                        double w = fe.Width + curX - lastPointerX;
                        if (w < this.DefaultCellWidth)
                        {
                            w = this.DefaultCellWidth;
                        }
                        fe.Width = w;

                        PlannerItem item = (PlannerItem)fe;
                        item.Opacity = 0.4;
                        lastPointerX = curX;
                        lastPointerY = curY;
                    }
                }

                if (isResizingBottom)
                {
                    if (fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 9999);

                        // The height grows by the vertical delta, with cellHeight as the minimum.
                        double h = fe.Height + curY - lastPointerY;
                        if (h < this.cellHeight)
                        {
                            h = this.cellHeight;
                        }
                        fe.Height = h;
                        PlannerItem item = (PlannerItem)fe;
                        item.Opacity = 0.4;
                        lastPointerX = curX;
                        lastPointerY = curY;
                    }
                }

                if (isResizingTop)
                {
                    if (fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 9999);
                        PlannerItem item = (PlannerItem)fe;
                        // The top edge follows the pointer and the height shrinks by the same
                        // amount, keeping the bottom edge fixed. Example: top 40, height 60,
                        // pointer 10 down gives top 50, height 50. If the height would fall below
                        // cellHeight, it clamps and the top stays where it was.
                        double t = Convert.ToDouble(item.GetValue(Canvas.TopProperty).ToString()) + curY - lastPointerY;
                        double h = fe.Height - curY + lastPointerY;
                        if (h < this.cellHeight)
                        {
                            h = this.cellHeight;
                            t = Convert.ToDouble(item.GetValue(Canvas.TopProperty).ToString());
                        }
                        fe.Height = h;
                        item.SetValue(Canvas.TopProperty, t);
                        item.Opacity = 0.4;
                        lastPointerX = curX;
                        lastPointerY = curY;
                    }
                }

                if (isResizingLeft)
                {
                    if (fe != null)
                    {
                        fe.SetValue(Canvas.ZIndexProperty, 99999);
                        PlannerItem item = (PlannerItem)fe;
                        // Mirrors the top-edge case horizontally. The left edge follows the
                        // pointer, the width absorbs the change, and at the DefaultCellWidth
                        // minimum the left edge does not move.
                        double l = Convert.ToDouble(item.GetValue(Canvas.LeftProperty).ToString()) + curX - lastPointerX;
                        double w = fe.Width - curX + lastPointerX;
                        if (w < this.DefaultCellWidth)
                        {
                            w = this.DefaultCellWidth;
                            l = Convert.ToDouble(item.GetValue(Canvas.LeftProperty).ToString());
                        }
                        fe.Width = w;
                        item.SetValue(Canvas.LeftProperty, l);
                        item.Opacity = 0.4;
                        lastPointerX = curX;
                        lastPointerY = curY;
                    }
                }

                if (isMovingItem)
                {
                    itemWasMoved = true;
                    if (fe != null)
                    {
                        PlannerItem item = fe as PlannerItem;
                        if (item != null)
                        {
                            // If a different item receives the move than the one already being
                            // moved, the whole move is abandoned and its flags are cleared.
                            if (activeItem != null && activeItem != item)
                            {
                                activeItem = null;
                                itemWasMoved = false;
                                isMovingItem = false;
                                StopUpdate();
                                return;
                            }

                            // The tooltip is stored aside on the first move step and removed so
                            // that it does not show during the move.
                            if (activeItem != item)
                                savedToolTip = item.ToolTip;
                            item.ToolTip = null;

                            activeItem = item;
                            fe.SetValue(Canvas.ZIndexProperty, 999);
                            double l = Convert.ToDouble(fe.GetValue(Canvas.LeftProperty));
                            double t = Convert.ToDouble(fe.GetValue(Canvas.TopProperty));
                            double nl = l + curX - lastPointerX;
                            double nt = t + curY - lastPointerY;
                            // On the first step only, the current scroll offsets are subtracted.
                            // Example: left 300, pointer delta 5, scrollOffsetHorizontal 100 gives
                            // 205.
                            if (isFirstMoveStep)
                            {
                                isFirstMoveStep = false;
                                nl = nl - scrollOffsetHorizontal;
                                nt = nt - scrollOffsetVertical;
                            }

                            fe.SetValue(Canvas.LeftProperty, nl);
                            fe.SetValue(Canvas.TopProperty, nt);
                            item.Opacity = 0.4;
                            lastPointerX = curX;
                            lastPointerY = curY;
                            // The item is taken out of its parent canvas and added to the planner
                            // canvas. On later steps its parent is already this canvas, so it is
                            // only re-added to the end of the Children list.
                            Canvas parentCanvas = (Canvas)fe.Parent;
                            if (parentCanvas != null)
                            {
                                parentCanvas.Children.Remove(fe);
                                this.Children.Add(fe);
                            }
                            // Links are redrawn on every move step so they follow the item.
                            DrawLinks(true);
                        }
                    }
                }

                StopUpdate();
            }
        }


        #endregion
        #endregion
    }
}
#endregion
