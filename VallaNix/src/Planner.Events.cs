/*
 * Raises the planner's events and handles its mouse and keyboard input. Moved or resized items
 * have their positions turned back into resource IDs and times, with any recurrence rule shifted
 * to match, before the change goes to Databinding and subscribers. Pressing a cell records its
 * name in startDragID and sets trackingMouseMove. Mouse moves repaint the dragged span of cells,
 * and release commits it into _selectionStart, _selectionEnd and _selectionPosition. In Vertical
 * mode these hold rows and a column; otherwise they hold columns and a row, and -1 in all three
 * means no cell selection.
 */
namespace VallaNix
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    #endregion Using Directives

    public partial class Planner : Canvas, IPlanner
    {
        public event EventHandler<PlannerItemEventArgs> ItemSelected;
        private void OnItemSelected(PlannerItemEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            EventHandler<PlannerItemEventArgs> handler = ItemSelected;
            if (handler != null)
                handler(this, e);
        }

        public event EventHandler<PlannerItemEventArgs> ItemMoved;
        /// <summary>
        /// Applies a finished drag: picks the resource from the item's ResPos, recomputes start and
        /// end from its grid positions, shifts its recurrence rule by the same amounts, then
        /// updates the data source and raises ItemMoved.
        /// </summary>
        private void OnItemMoved(PlannerItemEventArgs e)
        {
            this.BeginUpdate();

            // The old times are captured before the item is changed, because the recurrence shift
            // below is the difference between new and old.
            DateTime oldStartTime = e.Item.StartTime;
            DateTime oldEndTime = e.Item.EndTime;

            // ResPos counts columns across the whole grid, so it is folded back to a Positions
            // index. MultiResourceDay takes the remainder: with 3 positions, ResPos 5 gives index
            // 2. MultiDayResource divides by the day count: with 7 days, ResPos 9 gives index 1.
            // Any other mapping uses ResPos directly.
            if (this.DayMapping == DayMapType.MultiResourceDay)
                e.Item.ResourceID = this.Positions[e.Item.ResPos % this.Positions.Count].ID;
            else if (this.DayMapping == DayMapType.MultiDayResource)
                e.Item.ResourceID = this.Positions[e.Item.ResPos / this.NumberOfDays].ID;
            else
                e.Item.ResourceID = this.Positions[e.Item.ResPos].ID;

            // Start and end are both converted from positions, with the last argument false for
            // the start and true for the end.
            e.Item.StartTime = PosToTimeStamp(e.Item.StartPos + 1, e.Item.ResPos, e.Item, false);
            e.Item.EndTime = PosToTimeStamp(e.Item.EndPos + 1, e.Item.ResPos, e.Item, true);

            // Only items with a recurrence string are adjusted. The first occurrence moves by the
            // same delta as the item. For example, a move from 10:00 to 11:30 adds 1h30 to both
            // first-occurrence times, and PlanRecurr then regenerates the series to refresh the
            // overall min and max times and the composed string.
            if (e.Item.Recurrency.Length > 0)
            {
                e.Item.RecurrencyStartTimeFirst = e.Item.RecurrencyStartTimeFirst.Add(e.Item.StartTime - oldStartTime);
                e.Item.RecurrencyEndTimeFirst = e.Item.RecurrencyEndTimeFirst.Add(e.Item.EndTime - oldEndTime);

                PlanRecurr recurr = new PlanRecurr();
                recurr.StartTime = e.Item.RecurrencyStartTimeFirst;
                recurr.EndTime = e.Item.RecurrencyEndTimeFirst;
                recurr.Generate(e.Item.Recurrency);
                e.Item.RecurrencyStartTime = recurr.MinTime;
                e.Item.RecurrencyEndTime = recurr.MaxTime;
                e.Item.Recurrency = recurr.Compose();
            }

            // The update ends before Databinding and subscribers are told, so they see the
            // finished times.
            this.StopUpdate();

            // Only items flagged DBItem are written back to the data source.
            if (this.Databinding != null && e.Item.DBItem)
                this.Databinding.Update(e.Item);

            if (ItemMoved != null)
            {
                EventHandler<PlannerItemEventArgs> handler = ItemMoved;
                if (handler != null) handler(this, e);
            }
        }

        public event EventHandler<PlannerItemEventArgs> ItemSized;
        /// <summary>
        /// Applies a finished resize of one edge. isStartResize picks which edge is recomputed.
        /// isLinkedItem suppresses reselecting, so only the directly dragged item becomes the
        /// selection.
        /// </summary>
        private void OnItemSized(PlannerItemEventArgs e, bool isStartResize, bool isLinkedItem)
        {
            this.BeginUpdate();

            if (!isLinkedItem)
            {
                // A resized item becomes the selected one, and ItemSelected fires before the times
                // change.
                this.SelectedIndex = this.Items.IndexOf(e.Item);
                if (this.ItemSelected != null)
                    this.OnItemSelected(new PlannerItemEventArgs(e.Item));
            }

            DateTime oldStartTime = e.Item.StartTime;
            DateTime oldEndTime = e.Item.EndTime;

            // Only the dragged edge changes, so the other delta below is zero. Stretching the end
            // by 30 minutes moves RecurrencyEndTimeFirst by 30 minutes and leaves
            // RecurrencyStartTimeFirst alone. Unlike a move, no item is passed to PosToTimeStamp
            // here.
            if (isStartResize)
                e.Item.StartTime = PosToTimeStamp(e.Item.StartPos + 1, e.Item.ResPos, null, false);
            else
                e.Item.EndTime = PosToTimeStamp(e.Item.EndPos + 1, e.Item.ResPos, null, true);

            // Same recurrence rebuild as a move, driven by whichever edge changed.
            if (e.Item.Recurrency.Length > 0)
            {
                e.Item.RecurrencyStartTimeFirst = e.Item.RecurrencyStartTimeFirst.Add(e.Item.StartTime - oldStartTime);
                e.Item.RecurrencyEndTimeFirst = e.Item.RecurrencyEndTimeFirst.Add(e.Item.EndTime - oldEndTime);

                PlanRecurr recurr = new PlanRecurr();
                recurr.StartTime = e.Item.RecurrencyStartTimeFirst;
                recurr.EndTime = e.Item.RecurrencyEndTimeFirst;
                recurr.Generate(e.Item.Recurrency);
                e.Item.RecurrencyStartTime = recurr.MinTime;
                e.Item.RecurrencyEndTime = recurr.MaxTime;
                e.Item.Recurrency = recurr.Compose();
            }

            this.StopUpdate();

            if (this.Databinding != null && e.Item.DBItem)
                this.Databinding.Update(e.Item);

            if (ItemSized != null)
            {
                EventHandler<PlannerItemEventArgs> handler = ItemSized;
                if (handler != null) handler(this, e);
            }
        }


        public event EventHandler<PlannerItemOffsetEventArgs> ItemEditing;
        private void OnItemEditing(PlannerItemOffsetEventArgs e)
        {
            if (ItemEditing != null)
            {
                EventHandler<PlannerItemOffsetEventArgs> handler = ItemEditing;
                if (handler != null) handler(this, e);
            }
        }

        public event EventHandler<PlannerItemEventArgs> ItemEdited;
        /// <summary>
        /// Ends editing of an item: stops cell drag tracking, then writes the item back unless
        /// EditMode is None.
        /// </summary>
        private void OnItemEdited(PlannerItemEventArgs e)
        {
            this.trackingMouseMove = false;

            if (this.Databinding != null && this.EditMode != Planner.EditModes.None && e.Item.DBItem)
                this.Databinding.Update(e.Item);

            if (ItemEdited != null)
            {
                EventHandler<PlannerItemEventArgs> handler = ItemEdited;
                if (handler != null) handler(this, e);
            }
        }

        public event EventHandler<PlannerItemEventArgs> ItemRetrieved;
        private void OnItemRetrieved(PlannerItemEventArgs e)
        {
            if (ItemRetrieved != null)
            {
                EventHandler<PlannerItemEventArgs> handler = ItemRetrieved;
                if (handler != null) handler(this, e);
            }
        }

        /// <summary>
        /// Public entry point that lets callers outside the control raise ItemRetrieved for one
        /// item.
        /// </summary>
        public void PlannerItemRetrieved(PlannerItem PlannerItem)
        {
            OnItemRetrieved(new PlannerItemEventArgs(PlannerItem));
        }

        public event EventHandler<EventArgs> ItemsRetrieved;
        private void OnItemsRetrieved(EventArgs e)
        {
            if (ItemsRetrieved != null)
            {
                EventHandler<EventArgs> handler = ItemsRetrieved;
                if (handler != null) handler(this, e);
            }
        }
        /// <summary>
        /// Public entry point that lets callers raise ItemsRetrieved once a batch has been
        /// delivered.
        /// </summary>
        public void PlannerItemsRetrieved()
        {
            OnItemsRetrieved(new EventArgs());
        }

        public event EventHandler<EventArgs> Refreshed;
        private void OnRefreshed(EventArgs e)
        {
            if (Refreshed != null)
            {
                EventHandler<EventArgs> handler = Refreshed;
                if (handler != null) handler(this, e);
            }
        }

        public event EventHandler<EventArgs> SelectionChanging;
        private void OnSelectionChanging(EventArgs e)
        {
            if (SelectionChanging != null)
            {
                EventHandler<EventArgs> handler = SelectionChanging;
                if (handler != null) handler(this, e);
            }
        }

        public event EventHandler<EventArgs> SelectionChanged;
        private void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
            {
                EventHandler<EventArgs> handler = SelectionChanged;
                if (handler != null) handler(this, e);
            }
        }

        #region control events

        /// <summary>
        /// Polls the data source on each timer tick; the result of IsDirty is not used here.
        /// </summary>
        private void checkIfDirtyTimer_Tick(object sender, EventArgs e)
        {
            if (this.Databinding != null)
                this.Databinding.IsDirty();
        }

        /// <summary>
        /// Marks that a press began on a recurrence element; c_MouseLeftButtonDown checks this flag
        /// and skips cell selection while it is set.
        /// </summary>
        private void rtb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RecButtonDown = true;
        }

        private void rtb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The click only counts if the press was on the same element, and the flag is cleared
            // so one press yields one click. The sender is cast to PlannerItem to find its index
            // in Items.
            if (RecButtonDown)
            {
                RecButtonDown = false;
                FrameworkElement c = sender as FrameworkElement;
                if (c != null)
                {
                    int i = this.Items.IndexOf((PlannerItem)c);

                    if (this.ItemRecurrencyClick != null)
                        this.OnItemRecurrencyClick(new PlannerItemEventArgs(this.Items[i]));
                }
            }
        }

        private void ed_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A click on the planner background moves keyboard focus to the companion control named
        /// Name + "FOCUS". The lookup result is cast and used without a null check.
        /// </summary>
        private void Planner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_isEnabled)
            {
                this.BeginUpdate();

                ContentControl focuscontrol = (ContentControl)this.FindName(this.Name + "FOCUS");
                focuscontrol.Focus();

                // With no selection (all three -1), the first cell becomes the selection so the
                // keyboard has a start point.
                if (_selectionStart == -1 && _selectionEnd == -1 && _selectionPosition == -1)
                {
                    _selectionStart = 0;
                    _selectionEnd = 0;
                    _selectionPosition = 0;
                    CellSelectionChange(Planner.Direction.None);
                }

                // Ends any open editor unless an item edit is being tracked.
                if (!this.trackingItemEdit)
                    this.EndEditing();

                this.StopUpdate();
            }
        }

        /// <summary>
        /// Ends any item drag: releases capture on the moving item and clears all move and cell
        /// tracking flags.
        /// </summary>
        private void Planner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.itemIsMoving != null)
                this.itemIsMoving.ReleaseMouseCapture();

            this.trackingMouseMove = false;
            this.trackingItemMove = false;
            this.itemIsMoving = null;
            this.itemMoveStarted = false;

            FrameworkElement c = sender as FrameworkElement;
            if (c != null)
                c.ReleaseMouseCapture();
        }

        private void Planner_GotFocus(object sender, RoutedEventArgs e)
        {
            _hasFocus = true;

            // Resets to cell 0 if any of the three values is -1, not just all three, then always
            // redraws the selection so focus becomes visible.
            if (_selectionStart == -1 || _selectionEnd == -1 || _selectionPosition == -1)
            {
                _selectionStart = 0;
                _selectionEnd = 0;
                _selectionPosition = 0;
            }

            CellSelectionChange(Planner.Direction.None);
        }

        private void Planner_LostFocus(object sender, RoutedEventArgs e)
        {
            _hasFocus = false;
            SetFocusRectangle();
        }

        /// <summary>
        /// Starts a cell drag. The existing selection is cleared, and nothing more happens while a
        /// delete or recurrence button is pressed.
        /// </summary>
        private void c_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ClearSelection(true);
            if (!DelButtonDown && !RecButtonDown)
            {
                this.beginX = e.GetPosition(GetPositionElement).X;
                this.beginY = e.GetPosition(GetPositionElement).Y;

                trackingMouseMove = true;

                FrameworkElement c = sender as FrameworkElement;

                if (c != null)
                {
                    // The pressed cell's name has the form "RectangleCELL{col}X{row}", so dropping
                    // the 13 characters of "RectangleCELL" leaves "{col}X{row}". An underscore in
                    // a number stands for a minus sign, so "RectangleCELL3X_1" parses to column 3,
                    // row -1.
                    this.startDragID = "Rectangle" + this.GetNameProperty(c);
                    Rectangle r = (Rectangle)c.FindName(this.Name + this.startDragID);
                    r.Fill = this.SelectionBrush;

                    string[] coords = this.startDragID.Substring(13, this.startDragID.Length - 13).Split('X');
                    int col = Int32.Parse(coords[0].Replace("_", "-"));
                    int row = Int32.Parse(coords[1].Replace("_", "-"));

                    if (this.CellClick != null)
                        this.OnCellClick(new CellEventArgs(row, col));

                    if (_mode == Planner.SelectionMode.Vertical)
                    {
                        _selectionStart = row;
                        _selectionEnd = row;
                        _selectionPosition = col;
                    }
                    else
                    {
                        _selectionStart = row;
                        _selectionEnd = row;
                        _selectionPosition = col;
                    }
                }
            }
        }

        /// <summary>
        /// While a cell drag is tracked, repaints the span from the pressed cell to the cell under
        /// the pointer. The span is constrained to one column in Vertical mode and to one row
        /// otherwise, and the selection values are updated to match.
        /// </summary>
        private void c_MouseMove(object sender, MouseEventArgs e)
        {
            if (trackingMouseMove)
            {
                FrameworkElement c = sender as FrameworkElement;
                if (c != null)
                {
                    Rectangle r;

                    // Every cell is first reset to transparent. The loops include _rowCount and
                    // _colCount themselves, and missing names are skipped.
                    for (int j = 0; j <= this._rowCount; j++)
                        for (int i = 0; i <= this._colCount; i++)
                        {
                            r = (Rectangle)this.FindName(this.Name + "RectangleCELL" + i + "X" + j);

                            if (r != null)
                                r.Fill = new SolidColorBrush(Colors.Transparent);
                        }

                    string movePoint = this.GetNameProperty(c);

                    // Without MultiCellSelect the pointer cell is replaced by the pressed cell, so
                    // the span collapses to one cell. Stripping "Rectangle" leaves "CELL…",
                    // matching what the 4-character Substring below expects.
                    if (!MultiCellSelect)
                        movePoint = this.startDragID.Replace("Rectangle", "");

                    string[] coords = this.startDragID.Substring(13, this.startDragID.Length - 13).Split('X');
                    string[] movecoords = movePoint.Substring(4, movePoint.Length - 4).Split('X');

                    int c1 = Int32.Parse(coords[0].Replace("_", "-"));
                    int r1 = Int32.Parse(coords[1].Replace("_", "-"));

                    int c2 = Int32.Parse(movecoords[0].Replace("_", "-"));
                    int r2 = Int32.Parse(movecoords[1].Replace("_", "-"));

                    if (this.Mode == Planner.SelectionMode.Vertical)
                    {
                        c2 = c1;
                        ScrollBar sb = this.FindName(this.Name + "PlannerScrollBarVertical") as ScrollBar;

                        if (sb != null)
                        {
                            // Near the viewport edge a one-row scroll is scheduled after 200 ms.
                            // With RowHeight 20, ViewportSize 400 and ScrollVertical 0, r2 = 18
                            // gives 400 ≥ 400, which scrolls to 20. With ScrollVertical 100, r2 =
                            // 6 gives 100 ≤ 100, which scrolls to 80. Each move replaces the
                            // timer, so only the latest scroll fires.
                            if (MultiCellSelect)
                            {
                                if ((r2 + 2) * this.RowHeight >= sb.ViewportSize + this.ScrollVertical)
                                {
                                    this.selectionScrollValue = this.ScrollVertical + this.RowHeight;

                                    if (selectionScrollTimer != null)
                                        selectionScrollTimer.Stop();

                                    selectionScrollTimer = null;
                                    selectionScrollTimer = new DispatcherTimer();
                                    selectionScrollTimer.Interval = TimeSpan.FromMilliseconds(200);
                                    selectionScrollTimer.Tick += new EventHandler(selectionScrollTimer_Tick);
                                    selectionScrollTimer.Start();
                                }
                                else if ((r2 - 1) * this.RowHeight <= this.ScrollVertical)
                                {
                                    this.selectionScrollValue = this.ScrollVertical - this.RowHeight;

                                    if (selectionScrollTimer != null)
                                        selectionScrollTimer.Stop();

                                    selectionScrollTimer = null;
                                    selectionScrollTimer = new DispatcherTimer();
                                    selectionScrollTimer.Interval = TimeSpan.FromMilliseconds(200);
                                    selectionScrollTimer.Tick += new EventHandler(selectionScrollTimer_Tick);
                                    selectionScrollTimer.Start();
                                }
                            }
                        }


                        // The rows are swapped so the paint loop always runs upward, whichever way
                        // the drag went.
                        if (r2 < r1)
                        {
                            int dummy = r1;
                            r1 = r2;
                            r2 = dummy;
                        }

                        for (int j = r1; j <= r2; j++)
                        {
                            r = (Rectangle)this.FindName(this.Name + "RectangleCELL" + c1 + "X" + j);
                            r.Fill = this._selectionBrush;
                        }
                    }
                    else
                    {
                        // Horizontal mode locks the span to the pressed row and orders the columns
                        // instead.
                        r2 = r1;

                        if (c2 < c1)
                        {
                            int dummy = c1;
                            c1 = c2;
                            c2 = dummy;
                        }

                        for (int i = c1; i <= c2; i++)
                        {
                            r = (Rectangle)this.FindName(this.Name + "RectangleCELL" + i + "X" + r1);
                            r.Fill = this._selectionBrush;
                        }
                    }

                    // The previous values are kept so SelectionChanging fires only when the
                    // selection actually changes.
                    int cs = _selectionStart;
                    int ce = _selectionEnd;
                    int cp = _selectionPosition;

                    if (_mode == Planner.SelectionMode.Vertical)
                    {
                        _selectionStart = r1;

                        if (MultiCellSelect)
                            _selectionEnd = r2;
                        else
                            _selectionEnd = r1;

                        _selectionPosition = c1;
                    }
                    else
                    {
                        _selectionStart = c1;

                        if (MultiCellSelect)
                            _selectionEnd = c2;
                        else
                            _selectionEnd = c1;

                        _selectionPosition = r1;
                    }

                    if (cs != _selectionStart || ce != _selectionEnd || cp != _selectionPosition)
                        this.OnSelectionChanging(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Ends a cell drag: parses the pressed and released cells the same way as the move
        /// handler, orders both axes, commits the selection and redraws the focus rectangle. It
        /// then raises SelectionChanged if the values differ from those already stored, and
        /// optionally creates an item over the selection.
        /// </summary>
        private void c_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.trackingMouseMove = false;

            FrameworkElement c = sender as FrameworkElement;
            if (c != null)
            {
                // startDragID is only set by a press on a cell, so a release with no such press is
                // ignored.
                if (this.startDragID != null)
                {
                    string movePoint = this.GetNameProperty(c);

                    if (!MultiCellSelect)
                        movePoint = this.startDragID.Replace("Rectangle", "");

                    string[] coords = startDragID.Substring(13, this.startDragID.Length - 13).Split('X');
                    string[] movecoords = movePoint.Substring(4, movePoint.Length - 4).Split('X');

                    int c1 = Int32.Parse(coords[0].Replace("_", "-"));
                    int r1 = Int32.Parse(coords[1].Replace("_", "-"));

                    int c2 = Int32.Parse(movecoords[0].Replace("_", "-"));
                    int r2 = Int32.Parse(movecoords[1].Replace("_", "-"));

                    if (_mode == Planner.SelectionMode.Vertical)
                        c2 = c1;
                    else
                        r2 = r1;

                    if (r2 < r1)
                    {
                        int dummy = r1;
                        r1 = r2;
                        r2 = dummy;
                    }

                    if (c2 < c1)
                    {
                        int dummy = c1;
                        c1 = c2;
                        c2 = dummy;
                    }

                    int ss = _selectionStart;
                    int se = _selectionEnd;
                    int sp = _selectionPosition;

                    if (_mode == Planner.SelectionMode.Vertical)
                    {
                        _selectionStart = r1;
                        if (MultiCellSelect)
                            _selectionEnd = r2;
                        else
                            _selectionEnd = r1;
                        _selectionPosition = c1;
                    }
                    else
                    {
                        _selectionStart = c1;
                        if (MultiCellSelect)
                            _selectionEnd = c2;
                        else
                            _selectionEnd = c1;
                        _selectionPosition = r1;
                    }

                    SetFocusRectangle();

                    if (ss != _selectionStart || se != _selectionEnd || sp != _selectionPosition)
                        this.OnSelectionChanged(new EventArgs());

                    // With AutoCreateOnSelect, releasing a selection immediately inserts an item
                    // for it.
                    if (this.AutoCreateOnSelect)
                        this.InsertItem(true);
                }
            }
        }

        /// <summary>
        /// Records modifier keys for multi-select, clears the selection on Escape, and moves the
        /// cell selection with the arrow keys.
        /// </summary>
        private void Planner_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                ShiftKeyDown = true;

            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _ctrlKeyDown = true;

            if (e.Key == Key.Escape)
                ClearSelection(true);

            if (e.Key == Key.Down)
                CellSelectionChange(Planner.Direction.Down);

            if (e.Key == Key.Up)
                CellSelectionChange(Planner.Direction.Up);

            if (e.Key == Key.Left)
                CellSelectionChange(Planner.Direction.Left);

            if (e.Key == Key.Right)
                CellSelectionChange(Planner.Direction.Right);

            // Arrow keys are marked handled so the event stops routing and no other control acts
            // on them.
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
                e.Handled = true;
        }

        private void Planner_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                ShiftKeyDown = false;

            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _ctrlKeyDown = false;

            // Delete only acts when no item is being edited. It first drops the cell selection,
            // then removes the selected items.
            if (e.Key == Key.Delete && EditIndex < 0)
            {
                _selectionStart = -1;
                _selectionEnd = -1;
                _selectionPosition = -1;

                if (MultiSelect)
                {
                    // Selected items are collected into a separate list first, so Items is not
                    // changed while it is being enumerated.
                    List<PlannerItem> items = new List<PlannerItem>();
                    foreach (PlannerItem item in this.Items)
                        if (item.Selected)
                            items.Add(item);

                    foreach (PlannerItem item in items)
                        DeleteItem(item);
                }
                else if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                    DeleteItem(this.Items[SelectedIndex]);
            }

            if (e.Key == Key.Insert)
                InsertItem(false);

            // F2 or Return opens the editor on the selected item.
            if (e.Key == Key.F2 || e.Key == Key.Return)
            {
                EditIndex = this.SelectedIndex;
                GoToEditMode();
            }
        }

        /// <summary>
        /// One-shot tick: the timer stops itself before scrolling, so each scheduled scroll moves
        /// the view by exactly one step.
        /// </summary>
        private void selectionScrollTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
            timer = null;
            this.SetScrollPositionVertical(this.selectionScrollValue);
        }

        #endregion control events
    }
}
